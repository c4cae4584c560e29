/*
 * Loads one song level from JSON into plain fields and a nested tree of Hashtables and ArrayLists.
 * The named constructor reads a local "/Level/" file when ImageDownloader reports that it exists,
 * and otherwise reads a Resources TextAsset. It rewrites short keys to full names before parsing
 * with SimpleJSON. Star scores fall back to GameConfig defaults, and star note counts come from
 * numNote times GameConfig ratios. Each track becomes one listSegments entry holding rows of
 * levels, and each level carries its notes and extra notes as MusicNoteData.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using SimpleJSON;

public class LevelData
{
	
	public int maxLength;
	public float offsetSpeed;
	public int minLength;
	public int numNote;
	public int scoreStar1;
	public int scoreStar2;
	public int scoreStar3;
	public int numberNoteStar1;
	public int numberNoteStar2;
	public int numberNoteStar3;
	public string songName;
	public string singer;
	public string songID;
	/// <summary>
	/// Each element is a Hashtable with start_time, end_time, speed, offset_time, segment_name and
	/// notes. Its notes entry is an ArrayList of rows, and each row is an ArrayList of level
	/// Hashtables holding num, length, size_y, speed, notes and extra_notes.
	/// </summary>
	public ArrayList listSegments = new ArrayList();

	
	/// <summary>
	/// Leaves every field at its default and listSegments empty.
	/// </summary>
	public LevelData()
	{

	}

	public LevelData(string name)
	{
		string JSONString = string.Empty;
        try
        {
		var isLevelFile = ImageDownloader.isFileExist("/Level/"+name+".json");
		if (isLevelFile) {
			JSONString = ImageDownloader.loadText("/Level/"+name+".json");
		} 
		else {
			JSONString = (Resources.Load ("Level/" + name) as TextAsset).text;
		}

		    // These are plain substring replacements over the whole text, run in this order, so a
		    // matching pair inside a value changes too. Keys such as vol, start_time, end_time,
		    // speed and offset_time are not in this map and are read under the same name.
		    JSONString = JSONString.Replace("a1","singer");
			JSONString = JSONString.Replace("b1","songName");
			JSONString = JSONString.Replace("c1","min_length");
			JSONString = JSONString.Replace("d1","max_length");
			JSONString = JSONString.Replace("e1","num_note");
			JSONString = JSONString.Replace("f1","speed_offset");
			JSONString = JSONString.Replace("g1","track_1");
			JSONString = JSONString.Replace("h1","note_id");
			JSONString = JSONString.Replace("i1","sub_size_y");
			JSONString = JSONString.Replace("k1","size_y");
			JSONString = JSONString.Replace("l1","extra_notes");
			JSONString = JSONString.Replace("n1","length");
			JSONString = JSONString.Replace("o1","notes");
			JSONString = JSONString.Replace("p1","num");

		    JSONNode rootNode = JSON.Parse(JSONString);
	        
            minLength = rootNode["min_length"].AsInt;
	        maxLength = rootNode["max_length"].AsInt;

            songID = name;
            songName = (string)rootNode["songName"];
            singer = (string)rootNode["singer"];
            numNote = rootNode["num_note"].AsInt;
            offsetSpeed = rootNode ["speed_offset"].AsFloat;
            // Each star score that is absent takes its default.
            scoreStar1 = rootNode ["score_star_1"] == null ? GameConfig.SCORE_STAR_1 : rootNode ["score_star_1"].AsInt;
            scoreStar2 = rootNode ["score_star_2"] == null ? GameConfig.SCORE_STAR_2 : rootNode ["score_star_2"].AsInt;
            scoreStar3 = rootNode ["score_star_3"] == null ? GameConfig.SCORE_STAR_3 : rootNode ["score_star_3"].AsInt;
            // Each threshold is floored. For example, with a ratio of 0.75 and numNote 150, the
            // product 112.5 becomes 112.
            numberNoteStar1 = Mathf.FloorToInt(numNote * GameConfig.NUMBER_NOTE_STAR_1_RATIO);
            numberNoteStar2 = Mathf.FloorToInt(numNote * GameConfig.NUMBER_NOTE_STAR_2_RATIO);
            numberNoteStar3 = Mathf.FloorToInt(numNote * GameConfig.NUMBER_NOTE_STAR_3_RATIO);

            listSegments.Clear();

            JSONArray tracks = rootNode["track_1"].AsArray;
	        for (int i = 0; i < tracks.Count; i++) {
	            // Get the track
				JSONClass track = tracks[i].AsObject;
				// Tracks
	            Hashtable trackData = new Hashtable ();
	            // The times are stored as int, which MusicController relies on when it casts them
	            // back with (int).
	            trackData.Add ("start_time", track ["start_time"].AsInt);
				trackData.Add ("end_time", track ["end_time"].AsInt);
				trackData.Add ("speed", track ["speed"].AsFloat);
				trackData.Add ("offset_time", track ["offset_time"].AsInt);
	            // Stores the JSONNode itself, not a string.
	            trackData.Add ("segment_name", track ["segment_name"]);

	            // Get Notes
	            ArrayList notesList = new ArrayList ();
	            JSONArray listOfNotes = track ["notes"].AsArray;
	            // Each entry of a track's notes is one row array; each element of that row is a
	            // level object with its own notes and extra_notes arrays.
	            foreach (JSONNode itemNode in listOfNotes) {
	                // NOTE: arr1
	                JSONArray levelOfNotes = itemNode.AsArray;
	                ArrayList levelOfNotesList = new ArrayList ();
	                foreach (JSONClass level in levelOfNotes) {
	                    // NOTE: arr2
	                    ArrayList notesInLevelList = new ArrayList ();
	                    foreach (JSONClass note in level["notes"].AsArray) {
	                        int noteID = note ["note_id"].AsInt;
	                        float noteTime = note ["start_time"].AsFloat;
	                        int noteVol = note ["vol"].AsInt;
	                        float noteLength = note ["length"].AsFloat;
	                        float noteSubSizeY = note ["sub_size_y"].AsFloat;
	                
	                        // Main notes get an offset time of 0; only extra notes read
	                        // offset_time from the JSON.
	                        MusicNoteData musicNoteData = new MusicNoteData (noteID, noteVol, noteTime, noteLength, 0, noteSubSizeY);
	                        notesInLevelList.Add (musicNoteData);
	                    }
	                    // NOTE: arr3
	                    ArrayList extraNotesInLevelList = new ArrayList ();
	                    foreach (JSONClass note in level["extra_notes"].AsArray) {
	                        int noteID = note ["note_id"].AsInt;
	                        float noteTime = note ["start_time"].AsFloat;
	                        int noteVol = note ["vol"].AsInt;
	                        float noteLength = note ["length"].AsFloat;
	                        int noteOffsetTime = note ["offset_time"].AsInt;
	                        float noteSubSizeY = note ["sub_size_y"].AsFloat;

	                        MusicNoteData musicNoteData = new MusicNoteData (noteID, noteVol, noteTime, noteLength, noteOffsetTime, noteSubSizeY);
	                        extraNotesInLevelList.Add (musicNoteData);
	                    }

	                    Hashtable levelData = new Hashtable ();
	                    levelData.Add ("num", level ["num"].AsInt);
	                    levelData.Add ("length", level ["length"].AsFloat);
	                    levelData.Add ("size_y", level ["size_y"].AsFloat);

						// Each level copies its track's speed, so readers of a level need no link
						// back to the track.
						levelData.Add ("speed", track ["speed"].AsFloat);
	                    levelData.Add ("notes", notesInLevelList);
	                    levelData.Add ("extra_notes", extraNotesInLevelList);
	                    levelOfNotesList.Add (levelData);
	                }

	                notesList.Add (levelOfNotesList);
	            }
	            trackData.Add ("notes", notesList);
	    
	            listSegments.Add(trackData);
	        }
        }   
        catch (IOException e)
        {
            // Only an IOException is logged here, and the object keeps whatever fields were filled
            // before the failure.
            Debug.LogError(e.ToString());
        }	
        
	}	

	public void ResetData(int trackID)
	{
		
	}
}
