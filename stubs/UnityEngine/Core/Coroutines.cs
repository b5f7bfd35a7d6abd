// Stand-in for Unity's coroutine types (no Unity here): the player loop in EngineHost resumes them.
using System;
using System.Collections;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal IEnumerator it;
    internal MonoBehaviour owner;
    internal object wait;          // what the last yield returned
    internal int frame;            // frame of the last yield
    internal float until;          // WaitForSeconds end (Time.time)
    internal bool done, nested;    // nested: runs a yielded IEnumerator for its parent
    internal Coroutine waiter;     // resumed as soon as this one ends
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// Yielded, it runs as a nested coroutine until keepWaiting turns false.
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
}

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    float end = -1;
    public float waitTime { get; set; }
    public WaitForSecondsRealtime(float time) => waitTime = time;
    public override bool keepWaiting
    {
        get
        {
            if (end < 0) end = Time.realtimeSinceStartup + waitTime;
            if (Time.realtimeSinceStartup < end) return true;
            end = -1;
            return false;
        }
    }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    public override bool keepWaiting => !predicate();
}
