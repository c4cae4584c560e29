/*
 * Keeps two persistent play counters in PlayerPrefs, one for games and one for songs, each under
 * its own key. The getters return 0 until a value is stored, and the setters save to disk at once.
 * The count methods read the value, add one and write it back, so each increment is two separate
 * PlayerPrefs calls.
 */
using UnityEngine;

public class UserLocalData
{
	//----setting the number of times of playing game-----
	public static void setNumberTimePlayGame(int number)
	{
		PlayerPrefs.SetInt("number_time_play_game",number);
		PlayerPrefs.Save();
	}
	//----getting the number of times of playing game-----

	public static int getNumberTimePlayGame()
	{
		return PlayerPrefs.GetInt("number_time_play_game",0);
	}
	//----count the number of times of playing game-----
	
	public static void countNumberTimePlayGame()
	{
		setNumberTimePlayGame(getNumberTimePlayGame()+1);
	}
	//----setting the number of times of playing songs-----
	
	public static void setNumberTimePlaySongs(int number)
	{
		PlayerPrefs.SetInt("number_time_play_song",number);
		PlayerPrefs.Save();
	}
	//----getting the number of times of playing songs-----
	
	public static int getNumberTimePlaySongs()
	{
		return PlayerPrefs.GetInt("number_time_play_song",0);
	}
	//----count the number of times of playing songs-----
	
	public static void countNumberTimePlaySongs()
	{
		setNumberTimePlaySongs(getNumberTimePlaySongs()+1);
	}
}
