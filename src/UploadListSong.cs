/*
 * Only holds a SongData reference; Start and Update are empty.
 */
using UnityEngine;

public class UploadListSong : MonoBehaviour {
    public SongData allSong;
	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update () {
		
	}
}
