/*
 * Builds UI scene objects in code. Go creates a named GameObject, parents it when a parent is
 * given, and deactivates it on request. Add puts one component on a new object made by Go, and
 * every other builder goes through it. The composite builders make their parts as further children
 * named "Image", "Icon" or "Text", and store them in the owning component's fields, so those
 * fields are already set when the caller gets the component.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for the scene objects the editor's prefabs would hold: a GameObject under a
/// parent, a text, a button with its label.
/// </summary>
public static class Ui
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    public static Image Image(string name, Transform parent)
    {
        return Add<Image>(name, parent);
    }

    public static UIButton Button(string name, Transform parent, UnityEngine.Events.UnityAction click = null)
    {
        var button = Add<UIButton>(name, parent);
        button.text = Text("Text", button.transform);
        // The Image sits on the button's own object, not on a child, so it is the graphic the
        // button's state transitions tint. The label is the child Text made on the line above.
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>A button whose label is its graphic, on the button itself.</summary>
    public static Button TextButton(string name, Transform parent)
    {
        var button = Add<Button>(name, parent);
        button.targetGraphic = button.gameObject.AddComponent<Text>();
        return button;
    }

    public static UILabel Label(string name, Transform parent)
    {
        var label = Add<UILabel>(name, parent);
        label.image = Image("Image", label.transform);
        label.text = Text("Text", label.transform);
        return label;
    }

    public static UIIconText IconText(string name, Transform parent)
    {
        var iconText = Add<UIIconText>(name, parent);
        iconText.icon = Image("Icon", iconText.transform);
        iconText.icon.gameObject.AddComponent<LayoutElement>();
        iconText.text = Text("Text", iconText.transform);
        return iconText;
    }
}
