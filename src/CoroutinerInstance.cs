/*
 * Host component for Coroutiner: it survives scene loads, runs the given coroutine to completion,
 * and then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class CoroutinerInstance : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public Coroutine ProcessWork(IEnumerator iterationResult)
	{
		return StartCoroutine(DestroyWhenComplete(iterationResult));
	}

	public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
	{
		yield return StartCoroutine(iterationResult);
		Destroy(gameObject);
	}
}
