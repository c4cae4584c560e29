/*
 * Base of the popups: shows and hides the popup's panel. init starts it hidden; ReShow shows it
 * again after its content changed.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

	public GameObject panel;

	public void init(){
		panel.SetActive (false);
	}

	public void showPopup(){
		panel.SetActive (true);
	}

	public void hidePopup(){
		panel.SetActive (false);
	}

	public void ReShow(){
		panel.SetActive (true);
	}
}
