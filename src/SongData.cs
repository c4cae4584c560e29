/*
 * Asset holding a song list; ClearData replaces the list with an empty one and AddSong appends a
 * Song with its last flag false.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Update", menuName = "Data/SongList", order = 1)]
public class SongData : ScriptableObject
{
    public List<Song> listSong;

    public void ClearData()
    {
        listSong = new List<Song>();    
    }

    public void AddSong(string name, string singer, string id)
    {
        listSong.Add(new Song(id, name, singer, false));
    }
}
