/*
 * Button handler that requests Android external-storage write permission and shares a full-screen
 * capture if the permission is granted within half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShareScript : MonoBehaviour {

	private IEnumerator ShareScreen()
	{
		bool isPermissionOk = false;
		if (UniAndroidPermission.IsPermitted (AndroidPermission.WRITE_EXTERNAL_STORAGE))
			isPermissionOk = true;
		else {
			UniAndroidPermission.RequestPremission (AndroidPermission.WRITE_EXTERNAL_STORAGE, delegate {
				isPermissionOk = true;
			}, delegate {
				Debug.Log("Error permision write extenal");
			});
		}

		// The permission flag is checked only once, after this wait, so a grant that arrives later
		// does not start sharing.
		yield return new WaitForSeconds(0.5f);

		if(isPermissionOk)
			yield return StartCoroutine (AppUtil.ShareWithCapture (GameConfig.SHARE_TEXT));
	}

	public void Share(){
		StartCoroutine(ShareScreen());
	}
}
