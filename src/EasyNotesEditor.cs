/*
 * Utility window that edits one EasyNotesData asset in place. Open shows the window and then
 * assigns the note. The static window field lets EasyNotes close it through CloseWindow before its
 * lists are rebuilt.
 */
using UnityEngine;
using UnityEditor;

public class EasyNotesEditor : EditorWindow
{
    static EasyNotesEditor window;
    /// <summary>
    /// Serialized so the window keeps its note when the editor reloads.
    /// </summary>
    [SerializeField] EasyNotesData note;
    Vector2 scrollPosition;

    GUIStyle textAreaStyle;

    public static void Open(EasyNotesData note, bool newNote = false)
    {
        window = GetWindow<EasyNotesEditor>(true, newNote ? "New Note" : "Edit Note");
        window.Show();
        window.note = note;
    }

    void OnEnable()
    {
        // Keeps the static reference valid for a window enabled without Open, so CloseWindow can
        // still find it.
        window = this;
    }

    public static void CloseWindow()
    {
        if (window != null)
            window.Close();
    }

    void OnGUI()
    {
        // Built inside OnGUI because GUI.skin is only available there.
        textAreaStyle = new GUIStyle(GUI.skin.textArea);
        textAreaStyle.wordWrap = true;

        scrollPosition = EditorGUILayout.BeginScrollView(scrollPosition);

        GUILayout.Space(5);
        GUILayout.Label("Note");
        // Fields write straight into the asset object, which is then marked dirty so it is saved.
        note.note = EditorGUILayout.TextArea(note.note, textAreaStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
        note.tags = EditorGUILayout.TextField(new GUIContent("Tags", "Separate tags with a comma"),note.tags, GUILayout.ExpandWidth(true));
        note.color = EditorGUILayout.ColorField(new GUIContent("Background Color"), note.color);
        EditorUtility.SetDirty(note);
        GUILayout.Space(5);
        GUILayout.Label("*All your changes are saved automatically.");
        GUILayout.Label("*You can just close the window when you are done.");
        GUILayout.Space(3);

        EditorGUILayout.EndScrollView();
    }
}
