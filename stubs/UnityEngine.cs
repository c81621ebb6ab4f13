// A plain stand-in for the Unity editor's UnityEngine, written from its callers in src/ and example/:
// objects, one scene in memory, and the immediate-mode GUI drawn as numbered lines of text.
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine;

public class Object
{
    public string name;

    public static void DestroyImmediate(Object obj)
    {
        if (obj is Component component)
            component.gameObject.components.Remove(component);
        GameObject.scene.Remove(obj as GameObject);
    }

    /// <summary>
    /// Only game objects in the scene list are searched, so a component type gives an empty array,
    /// unlike Unity, which finds loaded components of that type.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return GameObject.scene.OfType<T>().ToArray();
    }

    internal static void Call(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        scene.Add(this);
    }

    public T[] GetComponents<T>()
    {
        return components.OfType<T>().ToArray();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        Call(component, "Reset");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
}

public class MonoBehaviour : Component
{
}

public class ScriptableObject : Object
{
    public static ScriptableObject CreateInstance(Type type)
    {
        var instance = (ScriptableObject)Activator.CreateInstance(type, true);
        Call(instance, "OnEnable");
        return instance;
    }

    public static T CreateInstance<T>() where T : ScriptableObject
    {
        return (T)CreateInstance(typeof(T));
    }
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color white => new Color(1, 1, 1, 1);

    /// <summary>
    /// This prints four invariant numbers separated by spaces, which Frame.ParseColor reads back,
    /// unlike Unity's "RGBA(...)" form.
    /// </summary>
    public override string ToString()
    {
        return FormattableString.Invariant($"{r} {g} {b} {a}");
    }
}

public record struct Vector2(float x, float y);

public record struct Rect(float x, float y, float width, float height);

public class GUIContent
{
    public string text;
    public string tooltip;

    public GUIContent(string text, string tooltip = "")
    {
        this.text = text;
        this.tooltip = tooltip;
    }
}

public class GUIStyle
{
    public bool wordWrap;

    public GUIStyle()
    {
    }

    public GUIStyle(GUIStyle other)
    {
        wordWrap = other.wordWrap;
    }

    /// <summary>
    /// This counts 16 per line of text and ignores width and wrapping, unlike Unity, which measures
    /// the text with the style's font.
    /// </summary>
    public float CalcHeight(GUIContent content, float width)
    {
        return 16 * content.text.Split('\n').Length;
    }
}

public class GUISkin
{
    public GUIStyle label = new GUIStyle();
    public GUIStyle horizontalSlider = new GUIStyle();
    public GUIStyle textArea = new GUIStyle();
}

public static class GUI
{
    public static GUISkin skin = new GUISkin();
    public static Color backgroundColor = Color.white;
}

public class GUILayoutOption
{
}

public static class GUILayout
{
    public static void BeginHorizontal()
    {
        Frame.line = new List<string>();
    }

    public static void EndHorizontal()
    {
        var parts = Frame.line;
        Frame.line = null;
        Frame.Put(string.Join("  ", parts));
    }

    public static void Label(string text)
    {
        Frame.Put(text);
    }

    public static void FlexibleSpace()
    {
    }

    public static void Space(float pixels)
    {
    }

    public static bool Toggle(bool value, string text)
    {
        return Frame.Flip(value, (value ? "[x] " : "[ ] ") + text);
    }

    public static string TextField(string text)
    {
        return Frame.Field("\"" + text + "\"") ?? text;
    }

    public static bool Button(string text, GUIStyle style = null, params GUILayoutOption[] options)
    {
        return Frame.Control("(" + text + ")");
    }

    public static GUILayoutOption Width(float width) => new GUILayoutOption();
    public static GUILayoutOption Height(float height) => new GUILayoutOption();
    public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
}

/// <summary>
/// The frame being drawn as text: controls that take input are numbered in drawing order, and the
/// one that the action's number names takes the action.
/// </summary>
internal static class Frame
{
    internal static readonly StringBuilder text = new StringBuilder();
    internal static List<string> line;
    internal static int indent;
    internal static int count;
    internal static int target = -1;
    internal static string input;
    internal static bool changed;
    internal static string notice = "";

    internal static void Put(string shown)
    {
        if (shown == "")
            return;
        if (line != null)
            line.Add(shown);
        else
            text.Append(' ', indent * 2).AppendLine(shown);
    }

    internal static bool Control(string shown)
    {
        Put("[" + count + "] " + shown);
        return count++ == target;
    }

    internal static bool Flip(bool value, string shown)
    {
        if (!Control(shown))
            return value;
        changed = true;
        return !value;
    }

    internal static string Field(string shown)
    {
        if (!Control(shown) || input == null)
            return null;
        changed = true;
        return input;
    }

    internal static Color ParseColor(string rgba)
    {
        var v = rgba.Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        return new Color(v[0], v[1], v[2], v[3]);
    }
}

public class AddComponentMenu : Attribute
{
    public AddComponentMenu(string menuName)
    {
    }
}

public class TextAreaAttribute : Attribute
{
    public TextAreaAttribute(int minLines, int maxLines)
    {
    }
}

public class HideInInspector : Attribute
{
}

public class SerializeField : Attribute
{
}
