/*
 * Keeps a static instance set in Awake and picks a disc sprite for a song. The first listId entry
 * contained in the song ID wins; otherwise listAvatar[0] is returned.
 */
using UnityEngine;

public class SongDiscAvatar : MonoBehaviour {

    public static SongDiscAvatar ins;
    public string[] listId;
    public Sprite[] listAvatar;

    void Awake()
    {
        ins = this;
    }

    public Sprite getAvatar(string songId)
    {
        for (int i = 0; i < listId.Length; i++)
        {
            if (songId.Contains(listId[i]))
            {
                return listAvatar[i];
            }
        }

        return listAvatar[0];
    }

}
