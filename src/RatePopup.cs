/*
 * Asks whether the player enjoys the game and, on yes, asks for a store rating. Both steps share
 * one status text and two buttons, whose labels and click handlers are swapped for each step.
 * Rating saves Rated in PlayerPrefs, which stops RandomShow from showing the popup again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RatePopup : Popup
{

	// ----------------
	// VARIABLES
	// ----------------
	public Text status;
	public Button btnYes, btnNo;
	private const int random_rate = 3;
	public static string enjoy = "Love this game?";
	public static string like = "How about a rating on ChPlay, then?";
	public static string dont_like = "Would you mind giving us some feedback?";
	// ----------------
	// Function
	// ----------------
	// Use this for initialization
	void Start()
	{
		init();
		ShowLikeQuestion();
	}

    public void RandomShow()
    {
        Debug.Log(" Is rate " + (PlayerPrefs.GetInt("Rated", 0) == 1));
        if (PlayerPrefs.GetInt("Rated", 0) == 1)
        {
            return;
        }

        // Random.Range with ints excludes the top value, so this is a one-in-three chance per
        // call.
        if (Random.Range(0,random_rate) == 0)
        {
            ShowLikeQuestion();
            showPopup();
        }
    }

    public void ShowLikeQuestion()
	{
		btnYes.GetComponentInChildren<Text>().text = "Yes!";
		btnNo.GetComponentInChildren<Text>().text = "Not really";
		status.text = enjoy;
		// Old listeners are removed before new ones are added, so each button runs only the
		// current step's handler even after several rounds.
		btnYes.onClick.RemoveAllListeners();
		btnNo.onClick.RemoveAllListeners();
		btnYes.onClick.AddListener(ShowLike);
		btnNo.onClick.AddListener(NotRate);
	}

	public void ShowLike()
	{
		btnYes.GetComponentInChildren<Text>().text = "Ok, sure";
		btnNo.GetComponentInChildren<Text>().text = "No, thanks";
		status.text = like;
		btnYes.onClick.RemoveAllListeners();
		btnNo.onClick.RemoveAllListeners();
		btnYes.onClick.AddListener(RateNow);
		btnNo.onClick.AddListener(RemindLater);
		ReShow();
	}

	public void showUnlike()
	{
		btnYes.GetComponentInChildren<Text>().text = "Ok, sure";
		btnNo.GetComponentInChildren<Text>().text = "No, thanks";
		status.text = dont_like;
		btnYes.onClick.RemoveAllListeners();
		btnNo.onClick.RemoveAllListeners();
		btnYes.onClick.AddListener(RateNow);
		btnNo.onClick.AddListener(RemindLater);
		ReShow();
	}

	public void RateNow()
	{
		hidePopup();
		Application.OpenURL(GameConfig.GAME_URL);
		// The flag is saved after the store page opens, so the prompt stays suppressed whether or
		// not a rating is left.
		PlayerPrefs.SetInt("Rated", 1);
	}

	public void NotRate()
	{
		hidePopup();
	}

	public void RemindLater()
	{
		hidePopup();
		// Declining here also quits the app, but only on Android and only when the active scene is
		// named main.
		if (SceneManager.GetActiveScene().name.Equals("main") && Application.platform == RuntimePlatform.Android) {
			Application.Quit();
		}
	}
}
