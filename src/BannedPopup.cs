/*
 * Shows a banned-account popup whose message and contact link come from a GameSparks config. Each
 * falls back to a built-in default when CONFIG is null or lacks its key, and ins points at the
 * last awakened instance.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class BannedPopup : MonoBehaviour
{
	public static BannedPopup ins;
	public GameObject container;
	public Text messageTxt;
	public string url;

	void Awake()
	{
		ins = this;
	}

	public void showBannedAccountPopup(GSRequestData CONFIG)
	{
		messageTxt.text = CONFIG != null && CONFIG.ContainsKey("banned_message") ? CONFIG.GetString("banned_message") : "Your account is banned because some actions violate our policy. If you have questions, please contact our!";
		url = CONFIG != null && CONFIG.ContainsKey("cs_url") ? CONFIG.GetString("cs_url") : GameConfig.CS_URL;
		showPopup();
	}

	public void onClick()
	{
		Application.OpenURL(url);
	}

	public void onClickClose()
	{
	}

	public void showPopup()
	{
		container.SetActive(true);
	}

	public void hidePopup()
	{
		container.SetActive(false);
	}
}
