/*
 * Scene component holding a note that EasyNotes lists; adding it asks any open list window to
 * refresh.
 */
using UnityEngine;

[AddComponentMenu("CalneVio/Easy Note")]
public class EasyNotesGO : MonoBehaviour
{
    [TextArea(10,10)]
    public string note = "";
    public string tags = "";
    public Color color = Color.white;
    [HideInInspector]public bool show = true;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor.
    /// </summary>
    void Reset()
    {
        if (EasyNotes.window != null)
            EasyNotes.window.Refresh();
    }
}
