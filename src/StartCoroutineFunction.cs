/*
 * Coroutine that waits the given number of seconds and then calls func if it is not null.
 */
using UnityEngine;
using System.Collections;

public static class StartCoroutineFunction {

	public static IEnumerator playFunctionAfterTime(float time, System.Action func)
	{
		yield return new WaitForSeconds(time);
		if (func != null) {
			func ();
		}
	}
}
