/*
 * Walks a LevelData's segments in order and hands out one row of levels per call. The position is
 * kept in currentSegmentIndex and currentNoteIndex. A row is handed out once, marked by isGenerate
 * on the first note of its first level. resetData clears the indices, the bonus count and every
 * note's state for a replay. The time-based getNextNotes waits until that note's start time is
 * reached. The bool overload ignores time, and in bonus mode it builds random bonus rows up to
 * maxNoteBonus.
 */
using System.Collections;
using UnityEngine;

public class MusicController {

	public GameController gameController;
	public LevelData levelData;
	public int currentSegmentIndex;
	public int currentNoteIndex;
	public float currentSpeed;
	public int currentNoteBonus;
	public int maxNoteBonus;

	public MusicController(string name, GameController gameController)
	{
		this.gameController = gameController;
		levelData = new LevelData(name);
		// Example: 300 notes times 10 over 100 gives 30 bonus rounds.
		maxNoteBonus = Mathf.FloorToInt(levelData.numNote * GameController.NUMBER_NOTE_BONUS / GameController.TOTAL_NOTE_ABS_PER_SONG);
		resetData();

	}


	public void resetData()
	{
		currentSegmentIndex = 0;
		currentNoteIndex = 0;
		currentNoteBonus = 0;


		foreach (Hashtable segment in levelData.listSegments) {
			ArrayList notes = (ArrayList)segment ["notes"];
			foreach (ArrayList level in notes) {
				foreach (Hashtable lv in level) {
					ArrayList levelNotes = (ArrayList)lv ["notes"];
					foreach (MusicNoteData note in levelNotes) {
						note.reset ();
					}
					ArrayList extraNotes = (ArrayList)lv ["extra_notes"];
					foreach (MusicNoteData note in extraNotes) {
						note.reset ();
					}	
				}

			}		
			
		}

	}

	public ArrayList getNextNotes(bool isBonusTime = false)
	{
		if (isBonusTime)
			return getNextNotesBonusTime ();
		if (currentSegmentIndex >= levelData.listSegments.Count) {
			return null;
		}
		Hashtable segment = (Hashtable)levelData.listSegments[currentSegmentIndex];
		ArrayList levelOfNotes = ((ArrayList)segment ["notes"]);
		// Expects every row to hold at least one level, and that level at least one note, because
		// only element 0 is read.
		ArrayList notes = (ArrayList)levelOfNotes [currentNoteIndex];
		Hashtable note = (Hashtable)notes[0];
		ArrayList noteArr = (ArrayList)note["notes"];
		MusicNoteData noteInfo = (MusicNoteData)noteArr[0];
		if (!noteInfo.isGenerate) {
			noteInfo.isGenerate = true;
			currentNoteIndex++;

			// With three rows in a segment, the index goes 0, 1, 2, then wraps to 0 and the
			// segment index advances.
			if (currentNoteIndex >= levelOfNotes.Count) {
				currentNoteIndex = 0;
				currentSegmentIndex ++;
			}
			return notes;
		} 
		return null;
	}

	public ArrayList getNextNotesBonusTime()
	{
		if (currentNoteBonus >= maxNoteBonus)
			return null;
		currentNoteBonus++;
		ArrayList ret = new ArrayList ();
		// The int overload of Random.Range excludes its maximum, so each call builds one or two
		// bonus rows.
		int i = Random.Range (1, 3);
		for (int j = 0; j < i; ++j) {
			Hashtable note = new Hashtable();
			note.Add("num", GameController.BOX_SQUARE_BONUS);
			note.Add("speed", 1);
			note.Add("length", 240);
			note.Add("size_y", GameController.DEFAULT_BOX_SIZE);
			note.Add("extra_notes", new ArrayList());
			ArrayList notesInlevel = new ArrayList ();
			MusicNoteData bonusNote = new MusicNoteData (-GameController.BOX_SQUARE_BONUS, 1, 0, 240, 0, 0f);
			notesInlevel.Add (bonusNote);
			note.Add ("notes", notesInlevel);
			ret.Add(note);
		}
		return ret;
	}

	public ArrayList getNextNotes(float currentTime)
	{
		if (currentSegmentIndex >= levelData.listSegments.Count) {
			// Once segments are exhausted, every further call triggers startNextRound again until
			// resetData rewinds the indices.
			gameController.startNextRound();
			return null;
		}
		Hashtable segment = (Hashtable)levelData.listSegments[currentSegmentIndex];
		ArrayList levelOfNotes = ((ArrayList)segment ["notes"]);
		ArrayList notes = (ArrayList)levelOfNotes [currentNoteIndex];
		Hashtable note = (Hashtable)notes[0];
		ArrayList noteArr = (ArrayList)note["notes"];
		MusicNoteData noteInfo = (MusicNoteData)noteArr[0];
		if (noteInfo.startTime <= currentTime && !noteInfo.isGenerate) {	
			noteInfo.isGenerate = true;
			currentNoteIndex++;

			if (currentNoteIndex >= levelOfNotes.Count) {
				currentNoteIndex = 0;
				currentSegmentIndex ++;
			}
			return notes;
		} 
		return null;
	}

	/// <summary>
	/// Returns the first segment whose start-inclusive, end-exclusive range holds the time, or null
	/// when no segment does.
	/// </summary>
	private Hashtable _getCurrentSegmentByTime(float currentTime) {
		foreach (Hashtable segment in levelData.listSegments) {
			int startTime = (int)segment ["start_time"];
			int endTime = (int)segment ["end_time"];
			if (startTime <= currentTime && currentTime < endTime) {
				return segment;
			}
		}
		return null;
	}
}
