/*
 * Repeatedly waits a random time and then shakes this object's rotation. The wait is drawn once in
 * Start, between minTime and maxTime, so every loop uses the same delay.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class ShakeRandom : MonoBehaviour {
    public float minTime = 3;
    public float maxTime = 6;
    public float timeShake = 1.0f;
    private float randomTime = 4;
    public Vector3 strengthRotate = new Vector3(0f, 0f, 70f);

    // Use this for initialization
    void Start () {
        randomTime = Random.Range(minTime, maxTime);
        Sequence mySequence = DOTween.Sequence ();
        mySequence.Append (transform.DOShakeRotation (timeShake, strengthRotate, 10, 90));
        // PrependInterval places the wait before the shake in each loop.
        mySequence.PrependInterval (randomTime);
        mySequence.SetLoops (1000);
        // Tagging the sequence with this component lets OnDestroy kill it along with the object.
        mySequence.SetId (this);
    }

    void OnDestroy () {
        DOTween.Kill (this);
    }
}
