/*
 * One progress update that ProgressReporter hands to its listeners.
 */
namespace CalviTor.Patch.Core.Client.Progresses
{
    public sealed class UpdateProgress
    {
    }
}
