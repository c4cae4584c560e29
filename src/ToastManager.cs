/*
 * Shows a short message on the toast object of GameStatic, then hides it: 2 seconds, or 3.5 for a
 * long toast.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastManager {

	public static void showToast(string message, bool isLong){
		GameObject toast = GameStatic.ins.toastPool;
		toast.SetActive (true);
		toast.GetComponentInChildren<Text> ().text = message;
		GameStatic.ins.StartCoroutine (StartCoroutineFunction.playFunctionAfterTime (isLong ? 3.5f : 2f, () => {
			toast.SetActive (false);
		}));
	}
}
