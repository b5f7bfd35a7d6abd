// P1-P4: the CalviTor.Patch utilities, called by a caller.
using System.Threading.Tasks;
using CalviTor.Patch.Core.Client.Progresses;
using CalviTor.Patch.Core.Serializing;
using CalviTor.Patch.Launcher.Scripts;
using CalviTor.Patch.Utilities;
using CalviTor.Patch.Utilities.Serializing;

public class Patch
{
    /// <summary>
    /// Public fields, with Name defaulting to "", are what the serializer writes and fills in.
    /// </summary>
    public class Settings : IJsonSerializable { public int Volume; public string Name = ""; }

    [Fact]
    public async Task P1_dispatcher_runs_on_main_thread_in_order()
    {
        EngineHost.Load(() => { });
        var d = new GameObject("Dispatcher").AddComponent<Dispatcher>();
        var ran = new List<(int, int)>();
        // Queues five actions from a thread-pool thread. Copying i into k gives each action its
        // own index instead of the loop variable's final value.
        await Task.Run(() => { for (int i = 0; i < 5; i++) { int k = i; d.Invoke(() => ran.Add((k, Environment.CurrentManagedThreadId))); } });
        int main = Environment.CurrentManagedThreadId;
        // Nothing runs when an action is queued; the queued actions wait for a frame.
        Empty(ran);
        EngineHost.Frame();
        // A single frame runs all five actions, in the order they were queued, on the thread that
        // drives frames.
        Equal(Enumerable.Range(0, 5).Select(i => (i, main)), ran);
        d.Invoke(() => throw new InvalidOperationException("falhou"));
        d.Invoke(() => ran.Add((5, main)));
        EngineHost.Frame(); // the exception is logged, the rest waits for the next frame
        EngineHost.Frame();
        // After two frames, the error text is in the log and the action queued after the throwing
        // one has run.
        Equal((true, (5, main)), (EngineHost.Log.Contains("InvalidOperationException: falhou"), ran.Last()));
    }

    [Fact]
    public void P2_first_matching_argument_decides()
    {
        var args = Environment.GetCommandLineArgs();
        bool Is(string parameter, string value) => ArgumentChecker.IsLaunchedWithCorrectParameter(parameter, value);
        // The parameter passed is the first argument with its last character removed.
        True(Is(args[0][..^1], args[0])); // no "=value": the whole argument is compared
        False(Is(args[0][..^1], "outro") || Is("--parametro-inexistente", ""));
        True(Is("", args[0].Replace("=", ""))); // "" matches every argument: the first decides
        False(Is("", args[^1]) && args[^1] != args[0].Replace("=", ""));
    }

    [Fact]
    public void P3_report_reaches_listeners_swallows_errors()
    {
        var r = new ProgressReporter();
        var u = new UpdateProgress();
        var got = new List<UpdateProgress>();
        r.ProgressChanged.AddListener(got.Add);
        r.ProgressChanged.AddListener(got.Add);
        // The throwing listener is added last, and Report must still return without throwing.
        r.ProgressChanged.AddListener(_ => throw new InvalidOperationException());
        r.Report(u);
        // Both adding listeners received the same instance, in the order they subscribed.
        Equal(new[] { u, u }, got);
    }

    [Fact]
    public void P4_serialize_deserialize_fill()
    {
        var s = new JsonSerializer();
        string json = s.Serialize(new Settings { Volume = 7, Name = "Ana" });
        // Fields come out in declaration order, with no whitespace.
        Equal("{\"Volume\":7,\"Name\":\"Ana\"}", json);
        var copy = s.Deserialize<Settings>(json);
        var mine = new Settings { Name = "Rui" };
        // DeserializeOn fills the given instance and returns that same object. Fields absent from
        // the JSON, such as Name, keep their current values.
        Same(mine, s.DeserializeOn(mine, "{\"Volume\":3}"));
        Equal((7, "Ana", 3, "Rui"), (copy.Volume, copy.Name, mine.Volume, mine.Name));
    }
}
