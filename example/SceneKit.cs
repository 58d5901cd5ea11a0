// Helpers that keep the scenes short: children, sprites, texts, buttons, and Fill, which gives a
// component's still-empty object fields new child objects named after the field.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

static class SceneKit
{
    public static GameObject Child(Component parent, string name, float x = 0, float y = 0, bool active = true)
    {
        return Child(parent == null ? null : parent.gameObject, name, x, y, active);
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.SetParent(parent.transform, false); go.layer = parent.layer; }
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static tk2dSprite Sprite(GameObject parent, string name, string sprite = "", float x = 0, float y = 0, bool active = true)
    {
        var s = Child(parent, name, x, y, active).AddComponent<tk2dSprite>();
        s.SetSprite(sprite);
        return s;
    }

    public static TextMeshPro Text(GameObject parent, string name, string text = "", float x = 0, float y = 0)
    {
        var t = Child(parent, name, x, y).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    /// <summary>A button named after its handler, clicked by "tap NAME"; down and up name the
    /// messages a held button sends.</summary>
    public static tk2dUIItem Button(GameObject parent, GameObject target, string click, string down = "", string up = "", string name = null)
    {
        var item = Child(parent, name ?? (click != "" ? click : down)).AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = click;
        item.SendMessageOnDownMethodName = down;
        item.SendMessageOnUpMethodName = up;
        return item;
    }

    /// <summary>Gives each still-empty field of type GameObject, or of a stand-in component or asset
    /// type, a new child of parent (the component's object when null) named after the field; with
    /// names, only those fields.</summary>
    public static T Fill<T>(T component, GameObject parent = null, params string[] names) where T : Component
    {
        foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if ((names.Length > 0 && Array.IndexOf(names, f.Name) < 0) || f.GetValue(component) as UnityEngine.Object) continue;
            Type t = f.FieldType;
            bool standIn = t.Assembly == typeof(GameObject).Assembly;
            if (t == typeof(GameObject)) f.SetValue(component, Child(parent ?? component.gameObject, f.Name));
            else if (t == typeof(Transform)) f.SetValue(component, Child(parent ?? component.gameObject, f.Name).transform);
            else if (standIn && typeof(Component).IsAssignableFrom(t)) f.SetValue(component, Child(parent ?? component.gameObject, f.Name).AddComponent(t));
            else if (standIn && typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(component, Activator.CreateInstance(t));
        }
        return component;
    }
}
