/*
 * Plain record of a player's identity, score, trophies and ranking data, with a constructor that
 * copies another player's fields.
 */
using UnityEngine;

public class Player
{
    public string PlayerName = string.Empty;
    public int score;
    public string PlayerId;
    public string gsId;
    public string facebook_id;
    public int trophies;
    public string PlayerImageUrl;
    public bool PlayerIsBot;
    public bool IsCurrentUser;

    public float randomNumber;
    public int rank;

    /// <summary>
    /// trophies and randomNumber are not copied and keep their default of zero in the new player.
    /// </summary>
    public Player(Player player)
    {// cái này là copy trả về 1 player mới chứ ko = nhau hẳn
        score = player.score;
        PlayerName = player.PlayerName;
        PlayerId = player.PlayerId;
        PlayerImageUrl = player.PlayerImageUrl;
        PlayerIsBot = player.PlayerIsBot;
        IsCurrentUser = player.IsCurrentUser;
        rank = player.rank;
        gsId = player.gsId;
        facebook_id = player.facebook_id;
    } 

    public Player()
    {
    }
}
