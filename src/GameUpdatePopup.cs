/*
 * Compares the app version in a GameSparks config with GameConfig.GAME_VERSION_NUM and shows an
 * update popup with a store link whenever they differ.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using System.Collections.Generic;


public class GameUpdatePopup : MonoBehaviour
{
	public static GameUpdatePopup ins;
	public GameObject container;
	public Text messageTxt;
	public string url;

	void Awake()
	{
		ins = this;
	}

	public void checkAndShowUpdatePopup(GSRequestData CONFIG)
	{
		if(CONFIG != null && CONFIG.ContainsKey("app_version_info"))
		{
			List<GSData> appVersionList = CONFIG.GetGSDataList("app_version_info");
			foreach(GSData appVersion in appVersionList)
			{
				// Only the first entry for this app id is checked, and the loop breaks after it
				// whether or not the popup opens; a version that differs in either direction opens
				// it.
				if(appVersion.GetString("app_id").Equals("com.example.musicgame"))
				{
					int version = appVersion.GetInt("app_version").Value;
					if(version != GameConfig.GAME_VERSION_NUM)
					{
						url = appVersion.ContainsKey("url") ? appVersion.GetString("url") : GameConfig.GAME_URL;
						messageTxt.text = appVersion.ContainsKey("message") ? appVersion.GetString("message") : "New version is available in store, please update to continue play now!";
						showPopup();
					}
					break;
				}
			}
		}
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
