/*
 * Serialized asset holding one project note's text, tags, tint, order and id.
 */
using UnityEngine;

public class EasyNotesData : ScriptableObject
{
    public int id = -1;
    public int order = -1;
    public string note = "";
    public string tags = "";
    public Color color = Color.white;
    public bool show = true;
}
