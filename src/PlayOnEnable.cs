/*
 * Replays this object's particle system every time the object is enabled.
 */
using UnityEngine;

public class PlayOnEnable : MonoBehaviour {
	
	void OnEnable () {
		ParticleSystem particle = GetComponent<ParticleSystem>();
		if (particle != null) {
			particle.Play ();
		}
	}
}
