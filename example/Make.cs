/*
 * Static helpers, mostly extension methods, that create objects and attach components in code. Obj
 * and Ui make plain and RectTransform objects under a parent. Add attaches a component and runs an
 * optional setup callback on it. The remaining helpers build on those two.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor does for a scene: make objects, add components and set their fields.
/// </summary>
static class Make
{
    /// <summary>
    /// A single 1 by 1 sprite shared by every Picture.
    /// </summary>
    public static readonly Sprite BlankSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Passing false for worldPositionStays keeps x, y and z local to the parent. A null parent
        // makes a root object.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> setup = null) where T : Component
    {
        // setup runs right after AddComponent and before the component is returned, so chained
        // calls see fields already set.
        var component = go.AddComponent<T>();
        setup?.Invoke(component);
        return component;
    }

    /// <summary>A private serialized field, as the Inspector sets it.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Creates 22050 mono samples at 44100 Hz, half a second of silence, not streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);
    public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // The active flag is applied after parenting, so an inactive node is still placed in the
        // hierarchy.
        go.SetActive(active);
        return go;
    }

    public static Image Picture(string name, Transform parent, bool active = true) => Ui(name, parent, active).Add<Image>(i => i.sprite = BlankSprite);
    public static TextMeshProUGUI Label(string name, Transform parent, string text) => Ui(name, parent).Add<TextMeshProUGUI>(t => t.text = text);

    /// <summary>
    /// A non-null label adds a child Text named Label. A non-null target wires onClick to the named
    /// method through EngineHost.Wire.
    /// </summary>
    public static Button Button(string name, Transform parent, string label, MonoBehaviour target = null, string method = null, bool active = true)
    {
        var button = Picture(name, parent, active).gameObject.Add<Button>();
        if (label != null) Ui("Label", button.transform).Add<Text>(t => t.text = label);
        if (target != null) EngineHost.Wire(button.onClick, target, method);
        return button;
    }

    /// <summary>
    /// Only the y of the center moves, by cy. For example, a height of 2 with cy = 1 spans y = 0 to
    /// 2.
    /// </summary>
    public static BoxCollider Box(this GameObject go, float sx, float sy, float sz, bool trigger = false, float cy = 0) =>
        go.Add<BoxCollider>(b => { b.size = new Vector3(sx, sy, sz); b.center = new Vector3(0, cy, 0); b.isTrigger = trigger; });

    public static Rigidbody Body(this GameObject go, bool kinematic) => go.Add<Rigidbody>(r => r.isKinematic = kinematic);

    public static ParticleSystem Particles(string name, Transform parent, float x = 0, float y = 0, float z = 0) =>
        Obj(name, parent, x, y, z).Add<ParticleSystem>();

    /// <summary>A trap's hidden platform, switched on by its desk button.</summary>
    public static void Platform(Transform parent) => Obj("Platform", parent).Add<PlatformOpen>().gameObject.SetActive(false);
}
