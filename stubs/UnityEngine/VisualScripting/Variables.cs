// Stand-in for Unity Visual Scripting's object variables (no Unity here): named values on a Variables component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.VisualScripting
{
    [Serializable]
    public class VariableDeclaration
    {
        public string name;
        public object value;
    }

    [Serializable]
    public class VariableDeclarations
    {
        public List<VariableDeclaration> declarations = new List<VariableDeclaration>();
        VariableDeclaration Find(string name) => declarations.Find(d => d.name == name);
        public bool IsDefined(string name) => Find(name) != null;
        public object Get(string name) => (Find(name) ?? throw new InvalidOperationException($"Variable not found: '{name}'")).value;
        // Defines the variable, or replaces its value.
        public void Set(string name, object value)
        {
            var d = Find(name);
            if (d == null) declarations.Add(new VariableDeclaration { name = name, value = value });
            else d.value = value;
        }
    }

    public class Variables : MonoBehaviour
    {
        public VariableDeclarations declarations = new VariableDeclarations();

        // The declarations of the object's first Variables component, added if the object has none.
        public static VariableDeclarations Object(GameObject go)
        {
            var v = go.GetComponent<Variables>();
            if (v == null) v = go.AddComponent<Variables>();
            return v.declarations;
        }
        public static VariableDeclarations Object(Component component) => Object(component.gameObject);
    }

    public static class ComponentHolderProtocol
    {
        public static VariableDeclarations Object(this GameObject go) => Variables.Object(go);
        public static VariableDeclarations Object(this Component component) => Variables.Object(component);
        public static T AddComponent<T>(this Component component) where T : Component => component.gameObject.AddComponent<T>();
    }
}
