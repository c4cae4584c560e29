/*
 * Leaderboard row that writes a player's name, rank and trophy count into its three Text fields
 * and shows or hides its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankBoard : MonoBehaviour
{
    public Text rankNumber;
    public Text rankName;
    public Text trophyNumber;
    public PlayerRankBoard()
    {
    }

    public void setPlayerRankInfo(string playerName, int rank, int trophyNum)
    {
        rankName.text = playerName + string.Empty;
        rankNumber.text = rank + string.Empty;
        trophyNumber.text = trophyNum + string.Empty;
    }

    public void setVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }
}
