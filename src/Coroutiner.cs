/*
 * Runs a coroutine on a new GameObject that outlives scene loads and removes itself when the
 * coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class Coroutiner {
	public static Coroutine StartCoroutine(IEnumerator iterationResult)
	{
		GameObject gameObject = new GameObject("Coroutiner");

		CoroutinerInstance coroutinerInstance =
			gameObject.AddComponent (typeof(CoroutinerInstance)) as CoroutinerInstance;
		return coroutinerInstance.ProcessWork(iterationResult);
	}
}
