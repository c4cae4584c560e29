/*
 * Picks GameSparks API credentials once per device and applies them to the settings asset in
 * Awake.
 */
using UnityEngine;

public class GSServer : MonoBehaviour {
	public GameSparksSettings settings;
	public int testIndex;

	void Awake () {
		// The device id is turned into a number and reduced modulo the list length, and the result
		// is stored, so the device keeps the same key/secret pair on later launches; LIST_KEYS and
		// LIST_SECRETS must line up index by index.
		if (!PlayerPrefs.HasKey ("gs_server_key")) {
			int idNumber = AppUtil.getIntFromString (SystemInfo.deviceUniqueIdentifier);
			Debug.Log ("Player id number from string : " + idNumber);
			int index = Mathf.Abs (idNumber % GameConfig.LIST_KEYS.Length);
			PlayerPrefs.SetString ("gs_server_key", GameConfig.LIST_KEYS [index]);
			PlayerPrefs.SetString ("gs_server_secret", GameConfig.LIST_SECRETS [index]);
		}
		string apiKey = PlayerPrefs.GetString ("gs_server_key", GameConfig.LIST_KEYS [0]);
		string apiSecret = PlayerPrefs.GetString ("gs_server_secret", GameConfig.LIST_SECRETS [0]);
		settings.apiKey = apiKey;
		settings.apiSecret = apiSecret;
		Debug.Log ("===============GS login key " + settings.apiKey);
	}

	void Update () {

	}
}
