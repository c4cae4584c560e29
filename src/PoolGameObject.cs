/*
 * Keeps reusable objects in two lists: the ones in use and the ones waiting in the cache.
 * getInCache hands a cached object back (active, in use) or null when none is cached; backToCache
 * returns one to the cache, hiding it unless told not to.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolGameObject {

	public List<GameObject> listInUse = new List<GameObject> ();
	public List<GameObject> listInCache = new List<GameObject> ();

	public GameObject getInCache(){
		if (listInCache.Count == 0) {
			return null;
		}
		GameObject go = listInCache [0];
		listInCache.RemoveAt (0);
		go.SetActive (true);
		listInUse.Add (go);
		return go;
	}

	public void cacheNew(GameObject go){
		listInUse.Add (go);
	}

	/// <summary>
	/// With isDeactive false the object stays shown until it hides itself (a score label that
	/// floats on after its tile has gone).
	/// </summary>
	public void backToCache(GameObject go, bool isDeactive = true){
		listInUse.Remove (go);
		if (!listInCache.Contains (go)) {
			listInCache.Add (go);
		}
		if (isDeactive) {
			go.SetActive (false);
		}
	}

	public void deleteAllCurrent(){
		foreach (GameObject go in listInUse.ToArray ()) {
			backToCache (go);
		}
	}

	public void destroyAll(){
		foreach (GameObject go in listInUse) {
			Object.Destroy (go);
		}
		foreach (GameObject go in listInCache) {
			Object.Destroy (go);
		}
		listInUse.Clear ();
		listInCache.Clear ();
	}
}
