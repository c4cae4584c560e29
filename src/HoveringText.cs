/*
 * The "+N" label over a tile: it follows its target's top and hides itself a second after it was
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoveringText : MonoBehaviour {

	public Text guiText;
	private Camera mainCamera;
	private BoxBase target;
	private float timeShow;

	void Awake () {
		if (guiText == null)
			guiText = GetComponent<Text> ();
	}

	public void setCamera(Camera camera){
		mainCamera = camera;
	}

	public void setTarget(BoxBase target){
		this.target = target;
		timeShow = 0;
		followTarget ();
	}

	void Update () {
		timeShow += Time.deltaTime;
		if (timeShow > 1f) {
			gameObject.SetActive (false);
			return;
		}
		followTarget ();
	}

	private void followTarget(){
		if (target != null) {
			transform.position = target.transform.position + Vector3.up * target.sizeY;
		}
	}
}
