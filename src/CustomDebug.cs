/*
 * Logging wrapper: Log forwards to p.log, which appends each message to the static pDocument text
 * and also writes it to the Unity console with a fixed suffix.
 */
using UnityEngine;
using System;

public class CustomDebug : MonoBehaviour {
	public class p {
		public static String pDocument;

		public static void log(String text)
		{
			pDocument += "\n" + text;
			Debug.Log(text + " PikaDebug ");
		}
	}

	public static void Log(String text){
		p.log (text);
	}

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update () {

	}

	void OnGUI() {
	}
}
