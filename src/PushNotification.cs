/*
 * Sets up OneSignal push notifications and reacts when a notification is opened. Start initialises
 * OneSignal, tags the device, and registers the first instance as the static instance. Update
 * waits until GSM reports a login, then asks OneSignal for the player id and sends it to the
 * backend through GSM; once the backend answers, the id is stored through GameStatic. A
 * notification opened while the app was not in focus runs its action_type, and
 * comeback_and_unlock_song unlocks a random song.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class PushNotification : MonoBehaviour {

	public static PushNotification instance;
	private static string extraMessage;

	private string appID = "YOUR_ONESIGNAL_APP_ID";
	private string senderID = "YOUR_GOOGLE_PROJECT_NUMBER";

	bool isUpdatePlayerID = false;

	// Use this for initialization
	void Start () {
		extraMessage = null;

		Debug.Log ("Init OneSignal with appID : " + appID + " - senderID : " + senderID);

		OneSignal.StartInit (appID)
			.InFocusDisplaying (OneSignal.OSInFocusDisplayOption.Notification)
			.HandleNotificationOpened (HandleNotificationOpened)
			.EndInit ();

        OneSignal.SendTag("appID", GameConfig.APP_ID);

        if (instance == null) {
			instance = this;
		}
	}

	// Update is called once per frame
	void Update () {
		// isUpdatePlayerID is only set inside the callback, so IdsAvailable is requested again on
		// every frame until OneSignal answers.
		if (!isUpdatePlayerID && GSM.isLogin) {
			OneSignal.IdsAvailable((playerID, token) => {
				isUpdatePlayerID = true;
				GSM.sendOneSignalPlayerID (playerID, delegate (GSData result) {
					GameStatic.setOneSignalPlayerID (playerID);
				});
			});
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
	}

	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
		OSNotificationPayload payload = result.notification.payload;

		Dictionary<string, object> additionalData = payload.additionalData;
		if (additionalData != null) {
			// Notifications opened while the app is in focus are ignored, as are those with no
			// additional data or no action_type key.
			bool isActive = result.notification.isAppInFocus;
			if(isActive)
				return;
			if (additionalData.ContainsKey("action_type")) {
				string action = (string)additionalData["action_type"];
				Debug.Log("HandleNotificationOpened :: action :: " + action);

				handleAction(action);
			}		
		}
	}

	/// <summary>
	/// Action names other than comeback_and_unlock_song do nothing.
	/// </summary>
	static void handleAction(string action){
		switch (action) {
		case "comeback_and_unlock_song":
			GameStatic.ins.unlockRandomSong (true);
			break;
		default:
			break;
		}
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		Debug.Log ("GameControllerExample:HandleNotification:message" + message);
		extraMessage = "Notification opened with text: " + message;


		if (additionalData != null) {
			if (isActive) {

			}
			else{
				if (additionalData.ContainsKey("discount")) {
					extraMessage = (string)additionalData ["discount"];
				}
				else if (additionalData.ContainsKey("actionSelected")) {
				}
			}
		}
	}
}
