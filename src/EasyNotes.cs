/*
 * Editor window that lists two kinds of notes: project notes stored as EasyNotesData assets in one
 * folder, and scene notes found as EasyNotesGO components on scene objects. OnEnable sets the
 * folder, prefix and flags and calls Refresh, which rebuilds both lists. On each call, OnGUI
 * filters, draws and handles buttons. A click inside a drawing loop only records an index in
 * moveUp, moveDown, delete or deleteScene; the change is applied after drawing ends and the field
 * is reset to -1. Project note order is saved by writing each drawn note's list index into its
 * order field, which FindAllNotes reads back.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;

public class EasyNotes : EditorWindow
{
    /// <summary>
    /// Static so EasyNotesGO.Reset can reach an open window; OnEnable also sets it, so it points at
    /// a window enabled without going through Init.
    /// </summary>
    public static EasyNotes window;
    /// <summary>
    /// Key prefix for the EditorPrefs entries this window reads and writes.
    /// </summary>
    static string prefix;
    /// <summary>
    /// Folder that is searched for note assets and in which new ones are created, each named after
    /// its id.
    /// </summary>
    string notesFolder;

    List<EasyNotesData> projectNotes = new List<EasyNotesData>();
    List<EasyNotesGO> sceneNotes = new List<EasyNotesGO>();

    Vector2 scrollPosition;

    bool showProjectNotes;
    bool showSceneNotes;
    bool noProjectNotes;
    bool noSceneNotes;
    bool searchTagOnly;

    /// <summary>
    /// Pending actions held as a list index, with -1 meaning none; they are applied at the end of
    /// OnGUI so the lists stay unchanged while the layout is being drawn.
    /// </summary>
    int moveUp;
    int moveDown;
    int delete;
    int deleteScene;

    string filter;

    GUIStyle selectableLabelStyle;

    [MenuItem("Window/Easy Notes")]
    static void Init()
    {
        window = GetWindow<EasyNotes>("Easy Notes");
        window.Show();
        window.minSize = new Vector2(400, 300);
    }

    void OnEnable()
    {
        window = this;
        prefix = "CalneVio_EasyNotes_";
        notesFolder = "Assets/CalneVio/Easy Notes/Notes";
        filter = "";

        moveUp = moveDown = delete = deleteScene = -1;
        showProjectNotes = showSceneNotes = true;

        // Restored from EditorPrefs, defaulting to tag-only search when nothing is stored.
        searchTagOnly = EditorPrefs.GetBool(prefix + "searchTagOnly", true);

        Refresh();
    }

    void OnGUI()
    {
        // Rebuilt on every call because GUI.skin can only be read inside OnGUI.
        selectableLabelStyle = new GUIStyle(GUI.skin.label);
        selectableLabelStyle.wordWrap = true;

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search");
        GUILayout.FlexibleSpace();

        // The preference is written only when the toggle actually changes.
        EditorGUI.BeginChangeCheck();
            searchTagOnly = GUILayout.Toggle(searchTagOnly, "Tag only");
        
        if (EditorGUI.EndChangeCheck())
            EditorPrefs.SetBool(prefix + "searchTagOnly", searchTagOnly);
        
        GUILayout.EndHorizontal();

        filter = GUILayout.TextField(filter);

        // An empty filter shows every note. Otherwise the match is a case-sensitive substring test
        // against the tags string or the note text, depending on searchTagOnly; for example, the
        // filter "ui" matches the tags "gui,menu" but not "UI".
        if(filter == "" || filter == " " || filter == string.Empty)
        {
            foreach (var item in projectNotes)
            {
                item.show = true;
            }

            foreach (var item in sceneNotes)
            {
                item.show = true;
            }
        }
        else
        {
            if (searchTagOnly)
            {
                foreach (var item in projectNotes)
                {
                    if (item.tags.Contains(filter))
                        item.show = true;
                    else
                        item.show = false;
                }

                foreach (var item in sceneNotes)
                {
                    if (item.tags.Contains(filter))
                        item.show = true;
                    else
                        item.show = false;
                }
            }
            else
            {
                foreach (var item in projectNotes)
                {
                    if (item.note.Contains(filter))
                        item.show = true;
                    else
                        item.show = false;
                }

                foreach (var item in sceneNotes)
                {
                    if (item.note.Contains(filter))
                        item.show = true;
                    else
                        item.show = false;
                }
            }
        }
        

        EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
        scrollPosition = EditorGUILayout.BeginScrollView(scrollPosition);

        // Assigning the result keeps the foldout state for the next repaint.
        if (showProjectNotes = EditorGUILayout.Foldout(showProjectNotes, "Project"))
        {
            // Stays true only if no note passes the filter, which selects the placeholder label
            // below.
            noProjectNotes = true;

            for (int i = 0; i < projectNotes.Count; i++)
            {
                if (projectNotes[i] != null && projectNotes[i].show)
                {
                    noProjectNotes = false;

                    var note = projectNotes[i];
                    // Writes the current list position into the asset and marks it dirty so it is
                    // saved; FindAllNotes rebuilds the list from these values. Only notes that are
                    // drawn get updated.
                    note.order = i;
                    EditorUtility.SetDirty(note);

                    // The tint colours only the help box; resetting to white keeps the controls
                    // inside at their default colour.
                    GUI.backgroundColor = note.color;
                    EditorGUILayout.BeginVertical(EditorStyles.helpBox);
                    GUI.backgroundColor = Color.white;

                    // The height is measured with the text-area style at the full window width, so
                    // wrapped text gets enough room.
                    EditorGUILayout.SelectableLabel(note.note != string.Empty ? note.note : "#Empty Note",
                        selectableLabelStyle,
                        GUILayout.ExpandWidth(true),
                        GUILayout.Height(EditorStyles.textArea.CalcHeight(new GUIContent(note.note), position.width)));

                    GUILayout.Space(5);

                    GUILayout.BeginHorizontal();
                    // Reordering is offered only with an empty filter, when every note is listed
                    // and neighbouring indices are the ones on screen.
                    if (filter == string.Empty)
                    {
                        if (GUILayout.Button("Up", EditorStyles.miniButtonLeft, GUILayout.Width(30)))
                        {
                            moveUp = i;
                        }
                        if (GUILayout.Button("Down", EditorStyles.miniButtonRight, GUILayout.Width(40)))
                        {
                            moveDown = i;
                        }
                    }

                    GUILayout.FlexibleSpace();

                    if (GUILayout.Button("Edit", EditorStyles.miniButton, GUILayout.Width(50)))
                    {
                        EasyNotesEditor.Open(note);
                    }

                    if (GUILayout.Button("Delete", EditorStyles.miniButton, GUILayout.Width(50)))
                    {
                        // The dialog is shown during drawing, but only the index is stored here;
                        // the asset is deleted after the loop.
                        if (EditorUtility.DisplayDialog("Delete Note", "Are you sure you want to delete your note?", "Yes", "No"))
                        {
                            delete = i;
                        }
                    }

                    GUILayout.EndHorizontal();
                    EditorGUILayout.EndVertical();
                    GUILayout.Space(10);
                }
            }

            GUILayout.Label(noProjectNotes ? "No project notes" : "");
        }

        if (showSceneNotes = EditorGUILayout.Foldout(showSceneNotes, "Scene"))
        {
            noSceneNotes = true;

            for (int i = 0; i < sceneNotes.Count; i++)
            {
                if (sceneNotes[i] != null && sceneNotes[i].show)
                {
                    noSceneNotes = false;

                    var sceneNote = sceneNotes[i];

                    GUI.backgroundColor = sceneNote.color;
                    EditorGUILayout.BeginVertical(EditorStyles.helpBox);
                    GUI.backgroundColor = Color.white;

                    EditorGUILayout.SelectableLabel(sceneNote.note != string.Empty ? sceneNote.note : "#Empty Note",
                        selectableLabelStyle,
                        GUILayout.ExpandWidth(true),
                        GUILayout.Height(EditorStyles.textArea.CalcHeight(new GUIContent(sceneNote.note), position.width)));

                    EditorGUILayout.BeginHorizontal();

                    GUILayout.FlexibleSpace();

                    if (GUILayout.Button("Game Object", EditorStyles.miniButton, GUILayout.Width(100)))
                    {
                        // Selects and highlights the GameObject that carries this component.
                        Selection.activeObject = sceneNote.gameObject;
                        EditorGUIUtility.PingObject(sceneNote.gameObject);
                    }

                    if (GUILayout.Button("Remove", EditorStyles.miniButton, GUILayout.Width(50)))
                    {
                        if (EditorUtility.DisplayDialog("Delete Note", "Are you sure you want to delete your note?", "Yes", "No"))
                        {
                            deleteScene = i;
                        }
                    }

                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.EndVertical();
                    GUILayout.Space(10);
                }
            }

            GUILayout.Label(noSceneNotes ? "No scene notes" : "");
        }

        EditorGUILayout.EndScrollView();

        GUILayout.Space(5);
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        // Opening the project foldout makes the new note, which is inserted at index 0, visible at
        // the top.
        if (GUILayout.Button("New Note", EditorStyles.miniButton))
        {
            showProjectNotes = true;
            CreateNewNote();
        }
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Refresh List", EditorStyles.miniButton))
        {
            Refresh();
        }
        GUILayout.EndHorizontal();

        GUILayout.Space(5);

        if (moveUp != -1)
        {
            // Index 0 has nothing above it, so the request is dropped; for example, moveUp 2 swaps
            // items 1 and 2.
            if (moveUp != 0)
            {
                var notePrev = projectNotes[moveUp - 1];
                projectNotes[moveUp - 1] = projectNotes[moveUp];
                projectNotes[moveUp] = notePrev;
            }
            moveUp = -1;
        }

        if (moveDown != -1)
        {
            // The last index has nothing below it; for example, with 4 notes, moveDown 3 is
            // ignored, while moveDown 1 swaps items 1 and 2.
            if (moveDown != projectNotes.Count - 1)
            {
                var noteNext = projectNotes[moveDown + 1];
                projectNotes[moveDown + 1] = projectNotes[moveDown];
                projectNotes[moveDown] = noteNext;
            }
            moveDown = -1;
        }

        if (delete != -1)
        {
            // The asset is located by id, since assets are saved as id plus ".asset" in
            // notesFolder.
            var id = projectNotes[delete].id;
            projectNotes.Remove(projectNotes[delete]);
            AssetDatabase.DeleteAsset(notesFolder + "/" + id + ".asset");
            AssetDatabase.Refresh();
            delete = -1;
        }

        if (deleteScene != -1)
        {
            // Goes through Undo, so removing the component can be undone in the editor.
            Undo.DestroyObjectImmediate(sceneNotes[deleteScene]);
            sceneNotes.Remove(sceneNotes[deleteScene]);
            deleteScene = -1;
        }

        // Asking for a repaint on every call keeps the window redrawing, so edits made in the note
        // editor window show up without other input.
        Repaint();
    }

    public void Refresh()
    {
        // Closes any open note editor before the lists are rebuilt.
        EasyNotesEditor.CloseWindow();

        projectNotes = new List<EasyNotesData>();

        foreach (var note in FindAllNotes())
        {
            projectNotes.Add(note);
        }

        sceneNotes = new List<EasyNotesGO>();
        // FindObjectsOfType returns only active objects, so notes on inactive GameObjects are not
        // listed; one object may carry several note components.
        GameObject[] gos = FindObjectsOfType<GameObject>();
        foreach (var go in gos)
        {
            var notes = go.GetComponents<EasyNotesGO>();
            if (notes != null)
            {
                foreach (var note in notes)
                {
                    sceneNotes.Add(note);
                }
            }
        }

        Repaint();
    }

    /// <summary>
    /// Rebuilds the saved order: each note goes to the slot equal to its order field when that slot
    /// is in range and free; otherwise it is appended. Slots never claimed are dropped.
    /// </summary>
    List<EasyNotesData> FindAllNotes()
    {
        // Searches only notesFolder, using a type filter built from the class name.
        string[] guids = AssetDatabase.FindAssets(string.Format("t:{0}", typeof(EasyNotesData)), new string[] { notesFolder });

        List<EasyNotesData> list = new List<EasyNotesData>();
        // One null slot is reserved for each asset found, so orders from 0 to count minus 1
        // address valid positions.
        for (int i = 0; i < guids.Length; i++)
        {
            list.Add(null);
        }

        for (int i = 0; i < guids.Length; i++)
        {
            string path = AssetDatabase.GUIDToAssetPath(guids[i]);
            EasyNotesData note = AssetDatabase.LoadAssetAtPath<EasyNotesData>(path);

            if (note != null)
            {
                // For example, with three assets and orders 0, 0 and 5, the first goes to slot 0
                // and the other two are appended, giving [n0, n1, n2] once the empty slots are dropped.
                if (note.order >= 0 && note.order < guids.Length && list[note.order] == null)
                    list[note.order] = note;
                else
                    list.Add(note);
            }
        }

        list.RemoveAll(note => note == null);
        return list;
    }

    void CreateNewNote()
    {
        // The counter is incremented before use, so ids start at 1. It is kept per machine through
        // EditorPrefs, not per project, so ids whose asset already exists are skipped.
        do
        {
            EditorPrefs.SetInt(prefix + "nextNoteId", EditorPrefs.GetInt(prefix + "nextNoteId", 0) + 1);
        }
        while (AssetDatabase.LoadAssetAtPath<EasyNotesData>(notesFolder + "/" + EditorPrefs.GetInt(prefix + "nextNoteId", 0) + ".asset") != null);

        var note = CreateInstance<EasyNotesData>();

        note.id = EditorPrefs.GetInt(prefix + "nextNoteId", 0);
        // The new note is placed at the front without changing the other notes' order fields; the
        // next OnGUI pass rewrites the order of every shown note from its new index.
        projectNotes.Insert(0, note);
        AssetDatabase.CreateAsset(note, notesFolder + "/" + note.id.ToString() + ".asset");
        AssetDatabase.SaveAssets();
        AssetDatabase.Refresh();

        // Opens the editor window with the title used for a new note.
        EasyNotesEditor.Open(note, true);
    }
}
