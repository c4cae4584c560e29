/*
 * Loads a note sequence from the bg_music_data text resource at start. Each playNextNote call
 * plays the next group of notes through GameController, looping back to the first group after the
 * last.
 */
using System.IO;
using UnityEngine;
using SimpleJSON;

public class BGMusic : MonoBehaviour
{
    const string bg_music_name = "bg_music_data";
    int index = 0;
    JSONArray totalNotes;
    public GameController gameController;

    // Use this for initialization
    void Start()
    {
        index = 0;
        createListNote();
    }

    public void playNextNote()
    {
        JSONArray notes = getNextNotes();
        for (int i = 0; i < notes.Count; i++)
        {
            int noteId = notes[i]["note_id"].AsInt;
            float length = notes[i]["length"].AsFloat;
            gameController.playSound(noteId, length);
        }
    }

    void createListNote()
    {
        string text = string.Empty;
        try
        {
            text = (Resources.Load(bg_music_name) as TextAsset).text;
            JSONNode json = JSON.Parse(text);

            totalNotes = json["notes"].AsArray;
        }
        catch (IOException ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// Example: with three groups, calls return groups 0, 1, 2 and then 0 again; the wrap check
    /// runs before the read, so index never goes past the end.
    /// </summary>
    public JSONArray getNextNotes()
    {
        if (index >= totalNotes.Count)
        {
            index = 0;
        }
        JSONArray notes = totalNotes[index].AsArray;
        index++;
        return notes;
    }
}
