// The editor's part, on the stand-in in stubs/: runs the menu item Window/Easy Notes, opens an
// Inspector, then takes a line at a time (an action, "add NAME" or "Window/Easy Notes") and prints
// every open window after each.
using UnityEditor;
using UnityEngine;

EditorApplication.ExecuteMenuItem("Window/Easy Notes");
EditorWindow.GetWindow<Inspector>("Inspector");
Console.Write(EditorApplication.Update(""));

string line;
while ((line = Console.ReadLine()) != null)
{
    var action = line;
    if (line.StartsWith("add "))
    {
        var name = line.Substring(4);
        var gameObject = GameObject.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name) ?? new GameObject(name);
        gameObject.AddComponent<EasyNotesGO>();
        Selection.activeObject = gameObject;
        action = "";
    }
    else if (line == "Window/Easy Notes")
    {
        EditorApplication.ExecuteMenuItem(line);
        action = "";
    }
    Console.WriteLine("> " + line);
    Console.Write(EditorApplication.Update(action));
}

/// <summary>
/// The selected game object and, for each Easy Note on it, its note, tags and colour as editable
/// fields.
/// </summary>
class Inspector : EditorWindow
{
    void OnGUI()
    {
        if (Selection.activeObject is not GameObject gameObject)
        {
            GUILayout.Label("Nothing selected");
            return;
        }
        GUILayout.Label(gameObject.name);
        foreach (var easyNote in gameObject.GetComponents<EasyNotesGO>())
        {
            GUILayout.Label("Easy Note");
            easyNote.note = EditorGUILayout.TextArea(easyNote.note, EditorStyles.textArea);
            easyNote.tags = EditorGUILayout.TextField(new GUIContent("Tags"), easyNote.tags);
            easyNote.color = EditorGUILayout.ColorField(new GUIContent("Color"), easyNote.color);
        }
    }
}
