// A plain stand-in for the Unity editor's UnityEditor, written from its callers in src/ and example/:
// windows, menu items, preferences and assets in memory, and EditorApplication.Update, which draws
// every open window to text with the user's action applied.
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor;

public class MenuItem : Attribute
{
    public string menuItem;

    public MenuItem(string itemName)
    {
        menuItem = itemName;
    }
}

public static class EditorApplication
{
    public static bool ExecuteMenuItem(string menuItemPath)
    {
        var stub = typeof(MenuItem).Assembly.GetName().Name;
        var method = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stub))
            .SelectMany(a => a.GetTypes())
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == menuItemPath);
        method?.Invoke(null, null);
        return method != null;
    }

    /// <summary>
    /// Draws every open window once with the action applied ("N" clicks control N, "N text" puts
    /// text into it, "" only repaints), then once more, and returns that second frame.
    /// </summary>
    public static string Update(string action)
    {
        var parts = action.Split(' ', 2);
        Frame.target = int.TryParse(parts[0], out var number) ? number : -1;
        Frame.input = parts.Length > 1 ? parts[1] : null;
        Draw();
        Frame.target = -1;
        return Draw();
    }

    static string Draw()
    {
        Frame.text.Clear().Append(Frame.notice);
        Frame.notice = "";
        Frame.count = 0;
        foreach (var window in EditorWindow.open.ToList())
        {
            if (!EditorWindow.open.Contains(window))
                continue;
            GUILayout.BeginHorizontal();
            GUILayout.Label("# " + window.title);
            var close = GUILayout.Button("x");
            GUILayout.EndHorizontal();
            if (close)
                window.Close();
            else
                Object.Call(window, "OnGUI");
        }
        return Frame.text.ToString();
    }
}

public class EditorWindow : ScriptableObject
{
    internal static readonly List<EditorWindow> open = new List<EditorWindow>();
    internal string title;
    public Vector2 minSize;
    public Rect position = new Rect(0, 0, 400, 300);

    public static T GetWindow<T>(string title) where T : EditorWindow
    {
        return GetWindow<T>(false, title);
    }

    /// <summary>
    /// The utility flag is ignored here and an open window of the type is reused, while Unity shows
    /// a utility window when the flag is true.
    /// </summary>
    public static T GetWindow<T>(bool utility, string title) where T : EditorWindow
    {
        var window = open.OfType<T>().FirstOrDefault() ?? CreateInstance<T>();
        window.title = title;
        window.Show();
        return window;
    }

    public void Show()
    {
        if (!open.Contains(this))
            open.Add(this);
    }

    public void Close()
    {
        open.Remove(this);
    }

    /// <summary>
    /// This does nothing in the stub, unlike Unity, which queues a redraw; here every open window
    /// is redrawn on each Update anyway.
    /// </summary>
    public void Repaint()
    {
    }
}

public static class EditorPrefs
{
    /// <summary>
    /// Preferences are kept in memory for this run only, unlike Unity's EditorPrefs, which persist
    /// between editor sessions.
    /// </summary>
    static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

    public static bool GetBool(string key, bool defaultValue) => prefs.TryGetValue(key, out var value) ? (bool)value : defaultValue;
    public static void SetBool(string key, bool value) => prefs[key] = value;
    public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out var value) ? (int)value : defaultValue;
    public static void SetInt(string key, int value) => prefs[key] = value;
}

public static class EditorGUI
{
    static readonly Stack<bool> checks = new Stack<bool>();

    public static void BeginChangeCheck()
    {
        checks.Push(Frame.changed);
        Frame.changed = false;
    }

    public static bool EndChangeCheck()
    {
        var changed = Frame.changed;
        Frame.changed = checks.Pop() || changed;
        return changed;
    }
}

public static class EditorGUILayout
{
    public static void LabelField(string label, GUIStyle style)
    {
        GUILayout.Label(label);
    }

    public static Vector2 BeginScrollView(Vector2 scrollPosition)
    {
        return scrollPosition;
    }

    public static void EndScrollView()
    {
    }

    public static bool Foldout(bool foldout, string content)
    {
        return Frame.Flip(foldout, (foldout ? "v " : "> ") + content);
    }

    public static void BeginVertical(GUIStyle style)
    {
        Frame.Put("----" + (GUI.backgroundColor == Color.white ? "" : " " + GUI.backgroundColor));
        Frame.indent++;
    }

    public static void EndVertical()
    {
        Frame.indent--;
    }

    public static void SelectableLabel(string text, GUIStyle style, params GUILayoutOption[] options)
    {
        GUILayout.Label(text);
    }

    public static void BeginHorizontal()
    {
        GUILayout.BeginHorizontal();
    }

    public static void EndHorizontal()
    {
        GUILayout.EndHorizontal();
    }

    public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
    {
        return GUILayout.TextField(text);
    }

    public static string TextField(GUIContent label, string text, params GUILayoutOption[] options)
    {
        return Frame.Field(label.text + ": \"" + text + "\"") ?? text;
    }

    public static Color ColorField(GUIContent label, Color value)
    {
        var input = Frame.Field(label.text + ": " + value);
        return input == null ? value : Frame.ParseColor(input);
    }
}

public static class EditorStyles
{
    public static GUIStyle helpBox = new GUIStyle();
    public static GUIStyle textArea = new GUIStyle();
    public static GUIStyle miniButton = new GUIStyle();
    public static GUIStyle miniButtonLeft = new GUIStyle();
    public static GUIStyle miniButtonRight = new GUIStyle();
}

public static class EditorUtility
{
    /// <summary>
    /// This marks nothing in the stub; in Unity it flags the object so that its changes are saved.
    /// </summary>
    public static void SetDirty(Object target)
    {
    }

    /// <summary>Writes the dialog to standard output and reads the answer as the next line of input.</summary>
    public static bool DisplayDialog(string title, string message, string ok, string cancel)
    {
        Console.WriteLine(title + ": " + message + " [" + ok + "/" + cancel + "]");
        return Console.ReadLine() == ok;
    }
}

public static class EditorGUIUtility
{
    public static void PingObject(Object obj)
    {
        Frame.notice += "ping " + obj.name + "\n";
    }
}

public static class Selection
{
    public static Object activeObject;
}

/// <summary>Assets in memory by path; the path serves as GUID.</summary>
public static class AssetDatabase
{
    static readonly SortedDictionary<string, Object> assets = new SortedDictionary<string, Object>(StringComparer.Ordinal);

    public static void CreateAsset(Object asset, string path)
    {
        assets[path] = asset;
    }

    public static string[] FindAssets(string filter, string[] searchInFolders)
    {
        return assets.Where(a => "t:" + a.Value.GetType().Name == filter && searchInFolders.Any(f => a.Key.StartsWith(f + "/")))
            .Select(a => a.Key).ToArray();
    }

    public static string GUIDToAssetPath(string guid)
    {
        return guid;
    }

    public static T LoadAssetAtPath<T>(string assetPath) where T : Object
    {
        return assets.GetValueOrDefault(assetPath) as T;
    }

    public static bool DeleteAsset(string path)
    {
        return assets.Remove(path);
    }

    /// <summary>
    /// This is empty because assets live only in memory; Unity writes changed assets to disk.
    /// </summary>
    public static void SaveAssets()
    {
    }

    public static void Refresh()
    {
    }
}

public static class Undo
{
    /// <summary>
    /// This destroys the object at once without recording an undo step, unlike Unity.
    /// </summary>
    public static void DestroyObjectImmediate(Object objectToUndo)
    {
        Object.DestroyImmediate(objectToUndo);
    }
}
