using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the notes window as the start does: the menu item opens it and each action goes through
/// the stand-in's EditorApplication.Update; every test begins from an empty editor.
/// </summary>
public class EasyNotesTests
{
    /// <summary>
    /// Note assets are stored here as "&lt;id&gt;.asset"; the constructor deletes only
    /// EasyNotesData assets under this folder.
    /// </summary>
    const string folder = "Assets/CalneVio/Easy Notes/Notes";
    /// <summary>
    /// Holds the last frame from Act; Click reads control numbers from it, so a test must call Open
    /// or Act before its first Click.
    /// </summary>
    string screen;

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test. The window
    /// is closed before assets and objects are removed.
    /// </summary>
    public EasyNotesTests()
    {
        EasyNotes.window?.Close();
        EasyNotes.window = null;
        EasyNotesEditor.CloseWindow();
        foreach (var path in AssetDatabase.FindAssets("t:EasyNotesData", new[] { folder }))
            AssetDatabase.DeleteAsset(path);
        foreach (var gameObject in GameObject.FindObjectsOfType<GameObject>())
            GameObject.DestroyImmediate(gameObject);
        // These are known starting preferences: ids start from 0, and "Tag only" starts ticked,
        // which the search test clicks off.
        EditorPrefs.SetInt("CalneVio_EasyNotes_nextNoteId", 0);
        EditorPrefs.SetBool("CalneVio_EasyNotes_searchTagOnly", true);
        Selection.activeObject = null;
    }

    string Act(string action)
    {
        return screen = EditorApplication.Update(action);
    }

    string Open()
    {
        EditorApplication.ExecuteMenuItem("Window/Easy Notes");
        return Act("");
    }

    string Click(string label, int nth = 0, string text = null)
    {
        // This finds the nth "[N] label" prefix in the frame and sends N, plus any text. For
        // example, "[3] (Edit)" with text "New" sends "3 New". It throws if fewer than nth+1
        // controls match.
        var number = Regex.Matches(screen, @"\[(\d+)\] " + Regex.Escape(label))[nth].Groups[1].Value;
        return Act(text == null ? number : number + " " + text);
    }

    string Listed()
    {
        // This keeps lines that start with two spaces and do not then start with '['. That
        // excludes numbered controls and collects the plain labels drawn inside a box.
        return string.Join(",", Regex.Matches(screen, @"^  ([^\[].*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
    }

    static EasyNotesData Note(int id)
    {
        return AssetDatabase.LoadAssetAtPath<EasyNotesData>(folder + "/" + id + ".asset");
    }

    static void MakeNote(int id, string text, string tags = "", int order = -1)
    {
        var note = ScriptableObject.CreateInstance<EasyNotesData>();
        note.id = id;
        note.note = text;
        note.tags = tags;
        note.order = order;
        AssetDatabase.CreateAsset(note, folder + "/" + id + ".asset");
    }

    static GameObject MakeSceneNote(string name, string text = "", string tags = "")
    {
        var gameObject = new GameObject(name);
        var note = gameObject.AddComponent<EasyNotesGO>();
        note.note = text;
        note.tags = tags;
        return gameObject;
    }

    [Fact]
    public void MenuItemOpensTheWindowListingProjectAndSceneNotes()
    {
        Open();
        Assert.StartsWith("# Easy Notes", screen);
        Assert.Contains("No project notes", screen);
        Assert.Contains("No scene notes", screen);

        // Closing and reopening makes the window read the newly seeded note and scene object.
        Click("(x)");
        MakeNote(1, "Project note");
        MakeSceneNote("Player", "Scene note");
        Open();

        Assert.Equal("Project note,Scene note", Listed());
    }

    [Fact]
    public void NewNoteMakesNumberedAssetsOnTopAndOpensTheNoteWindow()
    {
        MakeNote(1, "Kept");
        Open();
        Click("(New Note)");
        Click("(New Note)");

        Assert.Contains("# New Note", screen);
        // Trace: the existing id 1 makes the new ids 2 and 3. The newest takes order 0 and pushes
        // id 2 to order 1.
        Assert.Equal(3, Note(3).id);
        Assert.Equal(0, Note(3).order);
        Assert.Equal(1, Note(2).order);
        Assert.Equal("Kept", Note(1).note);
    }

    [Fact]
    public void EditWritesTextTagsAndColourIntoTheNote()
    {
        MakeNote(1, "Old");
        Open();
        Click("(Edit)");
        Assert.Contains("# Edit Note", screen);

        Click("\"Old\"", text: "New text");
        Click("Tags: ", text: "todo");
        Click("Background Color: ", text: "1 0 0 1");

        Assert.Equal("todo", Note(1).tags);
        Assert.Equal(new Color(1, 0, 0, 1), Note(1).color);
        // BeginVertical prints a non-white background colour after "----", and the note text
        // follows one indent deeper.
        Assert.Contains("---- 1 0 0 1\n  New text\n", screen);
    }

    [Fact]
    public void SearchMatchesTagsOrTextAndKeepsTagOnly()
    {
        MakeNote(1, "Fix jump", "bug");
        MakeSceneNote("Player", "Spawn here", "level");
        Open();

        Click("\"\"", text: "bug");
        Assert.Equal("Fix jump", Listed());

        Click("[x] Tag only");
        Click("\"bug\"", text: "Spawn");
        Assert.Equal("Spawn here", Listed());

        // Reopening shows the unticked box, so the choice outlives the window through EditorPrefs.
        Click("(x)");
        Open();
        Assert.Contains("[ ] Tag only", screen);
    }

    [Fact]
    public void UpAndDownSwapNeighboursAndRefreshKeepsTheOrder()
    {
        MakeNote(1, "A", order: 0);
        MakeNote(2, "B", order: 1);
        MakeNote(3, "C", order: 2);
        Open();

        Click("(Down)", 0);
        // Trace: A,B,C, then Down on A gives B,A,C. The third Up belongs to C, which gives B,C,A,
        // so A ends at order 2.
        Click("(Up)", 2);
        Assert.Equal("B,C,A", Listed());

        Click("(Refresh List)");
        Assert.Equal("B,C,A", Listed());
        Assert.Equal(2, Note(1).order);
    }

    [Fact]
    public void DeleteAnsweredYesDropsTheNoteAndItsAsset()
    {
        MakeNote(1, "Gone");
        Open();
        // DisplayDialog reads these lines in turn. The first, "No", differs from the ok label and
        // keeps the note; the second, "Yes", deletes it.
        Console.SetIn(new StringReader("No\nYes\n"));

        Click("(Delete)");
        Assert.NotNull(Note(1));
        Assert.Equal("Gone", Listed());

        Click("(Delete)");
        Assert.Null(Note(1));
        Assert.Contains("No project notes", screen);
    }

    [Fact]
    public void AddingTheComponentListsItUnderScene()
    {
        Open();
        MakeSceneNote("Player");
        Act("");

        Assert.Contains("v Scene\n----\n  #Empty Note\n", screen);
    }

    [Fact]
    public void GameObjectSelectsAndPingsIt()
    {
        var player = MakeSceneNote("Player");
        Open();
        Click("(Game Object)");

        Assert.Same(player, Selection.activeObject);
        // The click's first Draw queues the ping notice, and the second Draw puts it at the top of
        // the returned frame.
        Assert.StartsWith("ping Player\n", screen);
    }

    [Fact]
    public void RemoveAnsweredYesDestroysTheComponent()
    {
        var player = MakeSceneNote("Player", "Spawn");
        Open();
        Console.SetIn(new StringReader("No\nYes\n"));

        Click("(Remove)");
        Assert.Equal("Spawn", Listed());

        Click("(Remove)");
        Assert.Empty(player.GetComponents<EasyNotesGO>());
        Assert.Contains("No scene notes", screen);
    }

    [Fact]
    public void RefreshListPicksUpNewAssetsAndClosesTheNoteWindow()
    {
        Open();
        Click("(New Note)");
        MakeNote(5, "Later");
        Act("");
        // An asset created after opening stays hidden until Refresh List reloads the folder.
        Assert.DoesNotContain("Later", screen);

        Click("(Refresh List)");
        Assert.Contains("Later", screen);
        Assert.DoesNotContain("# New Note", screen);
    }

    [Fact]
    public void OrderIsRebuiltFromSlotsThenAppended()
    {
        MakeNote(1, "five", order: 5);
        MakeNote(2, "zero", order: 0);
        MakeNote(3, "again", order: 0);
        Open();

        // Note 2 keeps slot 0 and note 1 follows it. Note 3 also asks for slot 0, which is taken,
        // so it is appended last.
        Assert.Equal("zero,five,again", Listed());
    }

    [Fact]
    public void UpOnTopAndDownOnLastStayAndAreHiddenWhileFiltering()
    {
        MakeNote(1, "A", "t", 0);
        MakeNote(2, "B", "t", 1);
        Open();

        Click("(Up)", 0);
        Click("(Down)", 1);
        Assert.Equal("A,B", Listed());

        Click("\"\"", text: "t");
        Assert.Equal("A,B", Listed());
        // While a filter is set, no Up buttons are drawn.
        Assert.DoesNotContain("(Up)", screen);
    }

    [Fact]
    public void OneSpaceShowsAllAndMatchingIsCaseSensitive()
    {
        MakeNote(1, "", "Bug");
        MakeNote(2, "Other", "misc");
        Open();

        Click("\"\"", text: " ");
        // One space lists every note. The next search shows that "bug" does not match the tag
        // "Bug".
        Assert.Equal("#Empty Note,Other", Listed());

        Click("\" \"", text: "bug");
        Assert.Contains("No project notes", screen);
    }
}
