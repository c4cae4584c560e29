/*
 * Holds one song note: its id, volume, start time and length, and sizeY, the distance into its box
 * at which BoxBase plays it. The isPlayed and isGenerate flags mark its progress through a round.
 * Every constructor leaves them false, and reset clears them again so the same notes can be reused
 * for another play.
 */
using UnityEngine;

public class MusicNoteData{

	//vi tri start
	public float startTime;

	//dotid
	public int id;

	//volume
	public int vol;

	public float noteLength;

	public int offsetTime;

	public float sizeY;

	public bool isGenerate;

	public bool isPlayed;

	public MusicNoteData(){
		
	}

	public MusicNoteData(int id, int vol, float time_start, float length){
		this.id = id;
		this.vol = vol;
		startTime = time_start;
		noteLength = length;
		isPlayed = false;

		isGenerate = false;
	}

	public MusicNoteData(int id, int vol, float time_start, float length, int offset_time){
		this.id = id;
		this.vol = vol;
		startTime = time_start;
		noteLength = length;
		offsetTime = offset_time;
		isPlayed = false;
		isGenerate = false;
	}

	public MusicNoteData(int id, int vol, float time_start, float length, int offset_time, float size_y){
		this.id = id;
		this.vol = vol;
		startTime = time_start;
		noteLength = length;
		offsetTime = offset_time;
		sizeY = size_y;
		isPlayed = false;
		isGenerate = false;
	}

	public void reset(){
		isPlayed = false;
		isGenerate = false;
	}

	public void log(){
		Debug.Log ("note :: "+id+" - startTime :: "+startTime+" - noteLength :: "+noteLength+" - vol :: "+vol+" - sizeY :: "+sizeY);
	}
}
