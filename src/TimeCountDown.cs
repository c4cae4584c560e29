/*
 * Counts whole seconds down on its Text: StartRun shows the given number, then one less each
 * second down to 0, calling eachSecond for each number and done at 0. setUpdateTextFlag(false)
 * keeps the numbers off the text (so setText can show something else); StartRun turns them on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimeCountDown : MonoBehaviour {

	public Text text;
	private bool isUpdateText = true;

	void Awake () {
		if (text == null)
			text = GetComponent<Text> ();
	}

	public void StartRun(int seconds, Action<bool> done, Action<int> eachSecond){
		isUpdateText = true;
		StopAllCoroutines ();
		StartCoroutine (run (seconds, done, eachSecond));
	}

	private IEnumerator run(int seconds, Action<bool> done, Action<int> eachSecond){
		for (int sec = seconds; sec >= 0; sec--) {
			if (isUpdateText)
				setText (sec.ToString ());
			if (eachSecond != null)
				eachSecond (sec);
			if (sec > 0)
				yield return new WaitForSeconds (1f);
		}
		if (done != null)
			done (true);
	}

	public void setUpdateTextFlag(bool isUpdate){
		isUpdateText = isUpdate;
	}

	public void setText(string txt){
		text.text = txt;
	}
}
