/*
 * Adapts IProgress<UpdateProgress> to a UnityEvent, so each Report call goes straight to the
 * listeners of ProgressChanged on the calling thread.
 */
namespace CalviTor.Patch.Utilities
{
    using CalviTor.Patch.Core.Client.Progresses;
    using System;
    using UnityEngine.Events;

    public sealed class ProgressReporter : IProgress<UpdateProgress>
    {
        public ProgressReporterEvent ProgressChanged;

        public ProgressReporter()
        {
            ProgressChanged = new ProgressReporterEvent();
        }

        private void OnProgressChanged(UpdateProgress progress)
        {
            // Copying to a local guards against the field becoming null between the check and the
            // call. Any exception a listener throws is discarded, so Report always returns
            // normally.
            var handler = ProgressChanged;
            if (null != handler)
            {
                try
                {
                    handler.Invoke(progress);
                }
                catch { }
            }
        }

        public void Report(UpdateProgress value)
        {
            OnProgressChanged(value);
        }
    }

    public sealed class ProgressReporterEvent : UnityEvent<UpdateProgress>
    {
    }
}
