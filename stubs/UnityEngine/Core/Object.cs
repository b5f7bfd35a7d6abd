// Stand-in for Unity's object model (no Unity here): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    [NonSerialized] internal string _name = "";
    [NonSerialized] internal bool dead;

    public string name
    {
        get => this is Component c ? c.go?._name : _name;
        set { if (this is Component c) c.go._name = value; else _name = value; }
    }

    // A destroyed object equals null and is false.
    public static bool operator ==(Object a, Object b)
    {
        bool an = !a, bn = !b;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o is not null && !o.dead;
    public override bool Equals(object o) => o is Object x ? this == x : o is null && dead;
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)EngineHost.Clone(original, null, (position, rotation));
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, null);

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) { if (obj) EngineHost.pending.Add(obj); }

    public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
    // Scene objects only; active in hierarchy unless includeInactive.
    public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
        EngineHost.objects.Where(g => !g.asset && !g.dead && (includeInactive || g.activeInHierarchy))
            .SelectMany(g => g is T ? new Object[] { g } : g.comps.ToArray()).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal bool active = true, asset;
    internal List<Component> comps = new();
    internal Transform tr;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name, params Type[] components)
    {
        _name = name;
        comps.Add(tr = new Transform { go = this });
        EngineHost.objects.Add(this);
        foreach (var t in components) AddComponent(t);
    }

    public Transform transform => tr;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (tr._parent == null || tr._parent.go.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (active == value) return;
        bool was = activeInHierarchy;
        active = value;
        if (asset || dead || EngineHost.loading) return;
        if (!was && activeInHierarchy) EngineHost.Activate(this);
        else if (was && !activeInHierarchy) EngineHost.Sleep(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            if (type != tr.GetType()) SetTransform((Transform)Activator.CreateInstance(type, true));
            return tr;
        }
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        EngineHost.Defaults(c, 0);
        comps.Add(c);
        if (!asset && !EngineHost.loading) EngineHost.Wake(this, c);
        return c;
    }

    // A RectTransform replaces the plain Transform, keeping place, parent and children.
    internal void SetTransform(Transform n)
    {
        var o = tr;
        n.go = this;
        (n.localPosition, n.localRotation, n.localScale, n._parent, n.children) = (o.localPosition, o.localRotation, o.localScale, o._parent, o.children);
        foreach (var ch in n.children) ch._parent = n;
        if (o._parent != null) o._parent.children[o._parent.children.IndexOf(o)] = n;
        comps[comps.IndexOf(o)] = tr = n;
        o.dead = true;
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive, new(), true).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive, new(), true).ToArray();
    public T GetComponentInParent<T>()
    {
        // Unity's GetComponentInParent by default returns only components on active GameObjects,
        // but this loop checks this object and every ancestor whatever their active state.
        for (var t = tr; t != null; t = t._parent) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
        return default;
    }

    // This object always, then its children depth-first, skipping inactive subtrees unless includeInactive.
    List<T> Collect<T>(bool includeInactive, List<T> r, bool self)
    {
        // Unity returns components only from GameObjects that are active in the hierarchy unless
        // includeInactive is set. This stub instead always keeps the calling object, even when it
        // is inactive, and tests only each child's own active flag. So an object under an inactive
        // parent still yields its own components and those of its active children.
        if (!self && !active && !includeInactive) return r;
        foreach (var c in comps) if (c is T t) r.Add(t);
        foreach (var ch in tr.children) ch.go.Collect(includeInactive, r, false);
        return r;
    }

    // To every component that has the method; not to inactive objects; exceptions are logged.
    public void SendMessage(string methodName, object value = null)
    {
        if (activeInHierarchy) foreach (var c in comps.ToArray()) EngineHost.Msg(c, methodName, value);
    }
}

public class Component : Object
{
    [NonSerialized] internal GameObject go;
    [NonSerialized] internal bool awoken, live, started;

    public GameObject gameObject => go;
    public Transform transform => go.tr;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    bool _enabled = true;
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (go == null || go.asset || !awoken || !go.activeInHierarchy || live == value) return;
            live = value;
            EngineHost.Msg(this, value ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { it = routine, owner = this };
        EngineHost.routines.Add(c);
        EngineHost.Step(c);
        return c;
    }

    // Only the coroutine started with this very enumerator instance.
    public void StopCoroutine(IEnumerator routine) => Stop(c => c.it == routine);
    public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
    public void StopAllCoroutines() => Stop(c => true);
    void Stop(Func<Coroutine, bool> which)
    {
        foreach (var c in EngineHost.routines.ToArray()) if (ReferenceEquals(c.owner, this) && which(c)) EngineHost.End(c);
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)EngineHost.MakeScriptable(typeof(T), "", null);
}
