/*
 * Counts a Text label from one number to another over roughly timeRun seconds. startRun fixes a
 * whole-number step per frame. Update adds that step each frame and writes prefix, number and
 * suffix; on reaching the target it snaps to it and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NumberRunning : MonoBehaviour {

	public Text text;
	public double numFrom, numTo;
	public string prefix, suffix;
	public float timeRun;
	public bool isDotFormat;

	private Action _callback;
	private int _offset;
	private bool _isRunning;

	void Start () {
		if (text == null)
			text = GetComponent<Text> ();
	}
	
	void Update () {
		if (_isRunning) {
			if (_offset > 0) {
				// Stops instead of stepping when the next step would reach or pass numTo, then
				// snaps to the target.
				if (numFrom < numTo - _offset) {
					numFrom += _offset;
				} else {
					numFrom = numTo;
					_isRunning = false;
					if (_callback != null)
						_callback ();
				}
			} else {
				if (numFrom > numTo - _offset) {
					numFrom += _offset;
				} else {
					numFrom = numTo;
					_isRunning = false;
					if (_callback != null)
						_callback ();
				}
			}
			text.text = prefix + getNumberStr (numFrom) + suffix;
		}
	}

	public void startRun(double numFrom, double numTo, float timeRun, Action cb = null) {
		this.numFrom = numFrom;
		this.numTo = numTo;
		// The step is the distance divided by the number of frames expected at the current frame
		// time, truncated to an int. Counting 0 to 1000 over 1 s at 0.02 s per frame gives 50
		// frames and a step of 20, so a later change in frame rate changes the real duration.
		_offset = (int)((numTo - numFrom) / (timeRun / Time.deltaTime));
		// A nonzero distance smaller than one per frame is forced to a step of 1 or -1 so the
		// count still moves.
		if (_offset == 0 && this.numFrom < this.numTo)
			_offset = 1;
		else if (_offset == 0 && this.numFrom > this.numTo)
			_offset = -1;

		_isRunning = true;
		_callback = cb;
	}

	public void setText(string txt){
		text.text = txt;
	}

	public void setPrefix(string txt){
		prefix = txt;
	}

	public void setSuffic(string txt){
		suffix = txt;
	}

	private string getNumberStr(double number){
		if (isDotFormat) {
			return StringUtils.getNumberDot (number);
		}

		return number + "";
	}
}
