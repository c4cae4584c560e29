/*
 * Groups the notes of one song segment with that segment's start, end and offset times and its
 * fall speed; listNotes is an untyped ArrayList.
 */
using System.Collections;
using UnityEngine;

public class SegmentData {

	//vi tri start
	public int startTime;

	public int endTime;

	public int offsetTime;

	public float speed;

	public ArrayList listNotes;

	public SegmentData(){

	}

	public SegmentData(int startTime, int endTime, int offsetTime, float speed, ArrayList listNotes){
		this.startTime = startTime;
		this.endTime = endTime;
		this.offsetTime = offsetTime;
		this.speed = speed;
		this.listNotes = listNotes;
	}

}
