using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene builders: each makes one named object under a parent.
/// </summary>
public static class Build
{
    private static Transform _prefabs;

    public static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        if (parent == null) return go;
        // Everything under a canvas is laid out by a RectTransform.
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static Button Button(Transform parent, string name, string label = null)
    {
        var b = Image(parent, name).gameObject.AddComponent<Button>();
        if (label != null) Text(b.transform, "Text", label);
        return b;
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        var t = Child<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name)
    {
        return Child<Image>(parent, name);
    }

    // Sets a field the inspector shows, public or [SerializeField] private.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Switched off in the scene as built.
    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static T Off<T>(T c) where T : Component
    {
        c.gameObject.SetActive(false);
        return c;
    }

    // The scene's inactive holder of prefabs, made once per build.
    public static Transform Prefabs()
    {
        if (_prefabs == null)
        {
            var go = Child(null, "Prefabs");
            go.SetActive(false);
            _prefabs = go.transform;
        }
        return _prefabs;
    }
}
