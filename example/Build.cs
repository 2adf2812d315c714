// The example player plays the Unity player's part (see Player.cs). This file holds the small helpers
// its scene builders use to make objects, UI and blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes scene objects the way a Unity scene would hold them.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static Text Text(string name, Transform parent, string value)
    {
        Text text = UI(name, parent, typeof(Text)).GetComponent<Text>();
        text.text = value;
        return text;
    }

    /// <summary>
    /// A button with an image; when a target is given, its click calls that method as the scene's
    /// persistent listener would.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target = null, string method = null, params object[] args)
    {
        Button button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (target != null)
        {
            button.onClick.AddPersistentListener(target, method, args);
        }
        return button;
    }

    /// <summary>
    /// A popup panel with a "Text" and a closing "Button", hidden until the game shows it.
    /// </summary>
    public static GameObject Popup(string name, Transform parent, string text)
    {
        GameObject popup = UI(name, parent, typeof(Image));
        Text("Text", popup.transform, text);
        Button("Button", popup.transform, popup, "SetActive", false);
        popup.SetActive(false);
        return popup;
    }

    public static Sprite Sprite(string name, int width = 100, int height = 100)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
