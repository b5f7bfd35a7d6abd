// Stand-in for Unity's engine runtime (no Unity here): scene, player loop, messages, serialization, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine;

public static class EngineHost
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> routines = new();
    internal static readonly List<Object> pending = new();
    static readonly Queue<Action> posted = new();
    internal static bool loading;
    static double last;

    public static bool QuitRequested { get; internal set; }
    public static List<string> Log { get; } = new();
    public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.asset && !g.dead).ToArray();

    public static void Load(Action build)
    {
        foreach (var g in objects) { g.dead = true; g.comps.ForEach(c => c.dead = true); }
        objects.Clear(); routines.Clear(); pending.Clear();
        lock (posted) posted.Clear();
        Input.held.Clear(); Input.next.Clear(); Input.mousePosition = default;
        QuitRequested = false;
        lock (Log) Log.Clear();
        loading = true;
        try { build(); } finally { loading = false; }
        foreach (var g in objects.ToArray()) if (!g.asset) Wake(g, null);
        last = Time.clock.Elapsed.TotalSeconds;
    }

    public static void MakeAsset(GameObject go)
    {
        go.asset = true;
        foreach (var t in go.tr.children) MakeAsset(t.go);
    }

    public static T LoadAsset<T>(string name, Action<T> fill) where T : ScriptableObject => (T)MakeScriptable(typeof(T), name, o => fill?.Invoke((T)o));
    internal static ScriptableObject MakeScriptable(Type type, string name, Action<ScriptableObject> fill)
    {
        var o = (ScriptableObject)Activator.CreateInstance(type, true);
        Defaults(o, 0);
        o.name = name;
        fill?.Invoke(o);
        Msg(o, "Awake");
        Msg(o, "OnEnable");
        return o;
    }

    public static void Send(Object target, string message) => Msg(target, message);
    public static void Post(Action action) { lock (posted) posted.Enqueue(action); }
    public static void Press(params KeyCode[] keys) => Input.next.UnionWith(keys);
    public static void Run(float seconds) => RunUntil(() => false, seconds);
    public static bool RunUntil(Func<bool> done, float timeoutSeconds)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && !QuitRequested && sw.Elapsed.TotalSeconds < timeoutSeconds) { Frame(); Thread.Sleep(5); }
        return done();
    }

    public static void Frame()
    {
        Action[] acts;
        lock (posted) { acts = posted.ToArray(); posted.Clear(); }
        foreach (var a in acts) try { a(); } catch (Exception e) { Debug.LogException(e); }

        double now = Time.clock.Elapsed.TotalSeconds;
        Time.deltaTime = Time.unscaledDeltaTime = (float)Math.Min(now - last, 1 / 3.0);
        Time.time += Time.deltaTime;
        Time.frameCount++;
        last = now;
        (Input.held, Input.next) = (Input.next, Input.held);

        var list = objects.Where(g => !g.asset && !g.dead && g.activeInHierarchy).SelectMany(g => g.comps).ToArray();
        foreach (var c in list) if (c.live && !c.started && !c.dead) { c.started = true; Msg(c, "Start"); }
        foreach (var c in list) if (c.live && c.started && !c.dead) Msg(c, "Update");

        foreach (var c in routines.ToArray())
            if (!c.done && c.frame < Time.frameCount && (c.wait is Coroutine k ? k.done : c.wait is not WaitForSeconds || Time.time >= c.until)) Step(c);
        routines.RemoveAll(c => c.done);

        Reap();
        Input.held.Clear();
    }

    /// <summary>The scene ends, as when the player quits: every scene object gets OnDestroy, then all are gone.</summary>
    public static void Unload()
    {
        var all = SceneObjects.ToArray();
        // Components get no OnDisable or OnApplicationQuit before OnDestroy here, unlike Unity,
        // which sends both first when the player quits.
        foreach (var g in all) foreach (var c in g.comps.ToArray()) if (c.awoken && !c.dead) Msg(c, "OnDestroy");
        foreach (var g in all) { g.dead = true; g.comps.ForEach(c => c.dead = true); }
        objects.Clear(); routines.Clear(); pending.Clear();
    }

    // Pending Destroy calls take effect.
    static void Reap()
    {
        var dying = pending.ToArray();
        pending.Clear();
        // A destroyed object that is neither a GameObject nor a Component, such as a
        // ScriptableObject, is only marked dead, without the OnDisable and OnDestroy that Unity
        // sends. Destroying a Transform is skipped without a word, where Unity logs an error.
        foreach (var o in dying.Where(o => !o.dead))
            if (o is GameObject g)
            {
                if (!g.asset && g.activeInHierarchy) Sleep(g);
                Kill(g);
                g.tr._parent?.children.Remove(g.tr);
            }
            else if (o is Component c) { if (c is not Transform) { Off(c); Kill(c); c.go.comps.Remove(c); } }
            else o.dead = true;
        objects.RemoveAll(g => g.dead);
    }

    internal static void Write(string line)
    {
        lock (Log) Log.Add(line);
        Console.WriteLine(line);
    }

    // Messages are found by name on the class and its bases, any visibility; what they throw is logged.
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();
    internal static void Msg(object target, string name, object arg = null)
    {
        var key = (target.GetType(), name);
        if (!methods.TryGetValue(key, out var m))
            for (var t = key.Item1; t != null && m == null; t = t.BaseType)
                methods[key] = m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
        if (m == null) return;
        try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
        catch (Exception e) { Debug.LogException(e); }
    }

    // Awake (first time only) then OnEnable, for the components of one object (or just `only`).
    internal static void Wake(GameObject g, Component only)
    {
        var cs = only != null ? new[] { only } : g.comps.ToArray();
        foreach (var c in cs) if (!c.awoken && !c.dead && g.activeInHierarchy) { c.awoken = true; Msg(c, "Awake"); }
        foreach (var c in cs)
            if (c.awoken && !c.live && !c.dead && (c is not Behaviour b || b.enabled) && g.activeInHierarchy) { c.live = true; Msg(c, "OnEnable"); }
    }

    internal static void Activate(GameObject g)
    {
        Wake(g, null);
        foreach (var t in g.tr.children.ToArray()) if (t.go.activeInHierarchy) Activate(t.go);
    }

    internal static void Sleep(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) Off(c);
        foreach (var t in g.tr.children.ToArray()) if (t.go.active) Sleep(t.go);
    }

    // OnDisable, and its coroutines end.
    static void Off(Component c)
    {
        if (c.live) { c.live = false; Msg(c, "OnDisable"); }
        if (c is MonoBehaviour m) m.StopAllCoroutines();
    }

    static void Kill(Component c)
    {
        if (c.awoken) Msg(c, "OnDestroy");
        c.dead = true;
    }

    static void Kill(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) Kill(c);
        g.dead = true;
        foreach (var t in g.tr.children.ToArray()) Kill(t.go);
    }

    internal static void Step(Coroutine c)
    {
        bool more;
        try { more = c.it.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); more = false; }
        if (c.done) return;
        if (!more)
        {
            End(c);
            if (c.waiter is { done: false } w) Step(w);
            return;
        }
        var y = c.it.Current;
        c.frame = Time.frameCount;
        if (y is IEnumerator e2 && c.owner.StartCoroutine(e2) is { } n) { n.nested = true; y = n; }
        if (y is Coroutine k) k.waiter = c;
        if (y is WaitForSeconds s) c.until = Time.time + s.seconds;
        c.wait = y;
    }

    internal static void End(Coroutine c)
    {
        c.done = true;
        if (c.wait is Coroutine { nested: true } k) End(k);
    }

    // ---- serialization ----
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly Dictionary<Type, FieldInfo[]> fields = new();
    static bool Mine(Type t) => t.Assembly == typeof(EngineHost).Assembly;
    static bool IsObject(Type t) => typeof(Object).IsAssignableFrom(t);
    // A plain [Serializable] class of the game's: serialized inline.
    static bool Plain(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !Mine(t) && !IsObject(t)
        && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
    static bool Item(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || IsObject(t) || Plain(t) || Mine(t) && !typeof(Delegate).IsAssignableFrom(t);

    // A script's serialized fields (public or [SerializeField], not [NonSerialized] or readonly, of a type Unity serializes);
    // of the stand-in's own types every field but [NonSerialized] ones.
    static FieldInfo[] Fields(Type type)
    {
        if (fields.TryGetValue(type, out var r)) return r;
        var l = new List<FieldInfo>();
        for (var t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                var ft = f.FieldType;
                var ser = Item(ft) || ft.IsArray && Item(ft.GetElementType()) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Item(ft.GetGenericArguments()[0]);
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (Mine(t) || ser && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))
                    l.Add(f);
            }
        return fields[type] = l.ToArray();
    }

    static object New(Type t) => t.GetConstructor(All, Type.EmptyTypes) is { } c ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);

    // As the inspector leaves a new script: serialized fields null after the constructor get "", empty lists and arrays,
    // new plain class instances (filled the same way); Object fields stay null.
    internal static void Defaults(object o, int depth)
    {
        foreach (var f in Fields(o.GetType()).Where(f => !Mine(f.DeclaringType)))
        {
            Type t = f.FieldType;
            object v = f.GetValue(o);
            if (v == null && !IsObject(t) && !t.IsAbstract)
                f.SetValue(o, v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t));
            if (Plain(t) && depth < 10) Defaults(v, depth + 1);
        }
    }

    // A copy of a field value: lists, arrays and plain classes deep; references into the copied hierarchy (also
    // delegate targets and lambda closures) point at the copies.
    static object Copy(object v, Dictionary<object, object> map, int depth)
    {
        if (v == null || v is string) return v;
        if (map.TryGetValue(v, out var r)) return r;
        var ty = v.GetType();
        switch (v)
        {
            case Object: return v;
            case Delegate d:
                return Delegate.Combine(Array.ConvertAll(d.GetInvocationList(), x => x.Target == null || Copy(x.Target, map, depth + 1) is not { } nt
                    || nt == x.Target ? x : Delegate.CreateDelegate(x.GetType(), nt, x.Method)));
            case Array a:
                var na = Array.CreateInstance(ty.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
                return na;
            case IList l when ty.IsGenericType:
                var nl = (IList)Activator.CreateInstance(ty);
                foreach (var x in l) nl.Add(Copy(x, map, depth));
                return nl;
        }
        bool plain = Plain(ty), closure = ty.IsDefined(typeof(CompilerGeneratedAttribute));
        if (ty.IsValueType || depth > 10 || !(plain || closure || Mine(ty))) return v;
        var n = New(ty);
        if (!plain) map[v] = n;
        foreach (var f in closure ? ty.GetFields(All) : Fields(ty)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
        return n;
    }

    // Instantiate: the whole hierarchy of the original's GameObject, into the scene.
    internal static Object Clone(Object original, Transform parent, (Vector3, Quaternion)? place)
    {
        var src = original as GameObject ?? ((Component)original).gameObject;
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = CloneTree(src, map);
        foreach (var (from, to) in map.ToArray())
            if (from is Component) foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        root.name = src.name + "(Clone)";
        if (parent != null) root.tr.SetParent(parent, false);
        else (root.tr.localPosition, root.tr.localRotation) = place ?? (src.tr.position, src.tr.rotation);
        if (!loading && root.activeInHierarchy) Activate(root);
        return (Object)map[original];
    }

    static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
    {
        var g = new GameObject(s.name) { active = s.active };
        if (s.tr is RectTransform) g.SetTransform(new RectTransform());
        map[s] = g;
        foreach (var c in s.comps)
        {
            var n = c is Transform ? g.tr : (Component)Activator.CreateInstance(c.GetType(), true);
            if (n.go == null) { n.go = g; g.comps.Add(n); }
            map[c] = n;
        }
        foreach (var t in s.tr.children) CloneTree(t.go, map).tr.SetParent(g.tr, false);
        return g;
    }
}
