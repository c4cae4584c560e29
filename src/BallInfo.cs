/*
 * Shows one ball skin in the store and handles buying and choosing it. setInfo fills in the
 * sprite, tint and status text. selectBall looks up scene objects named "BallSelected" plus an id,
 * and spends diamonds through GameStatic when the ball is still locked. It then clears the old
 * selection's label and saves the new choice. The store's other entries are reached only through
 * those object names.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallInfo : MonoBehaviour {

	public Text selectedText;

	public Text priceText;

	public Image img;

	public GameObject priceObj;

	public int price;

	public int id;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void setInfo(int id,int price,Sprite sprite,BALL_STATUS status ){
		this.id = id;
		this.price = price;
		img.sprite = sprite;
		// The tint is chosen by id modulo 10, so the store's ballsColor array needs at least ten
		// entries; id 13 uses entry 3.
		img.color = GameStatic.ins.storeController.ballsColor[id%10];

		// A locked ball priced 0 falls through to the last branch and shows no label and no price,
		// the same as an unselected ball.
		if (status == BALL_STATUS.LOCKED && this.price != 0) {
            priceText.text = price + string.Empty;
			selectedText.text = "Locked";
			priceObj.SetActive (true);
		} else if (status == BALL_STATUS.SELECTED) {
			selectedText.text = "Selected";
			priceObj.SetActive (false);
		} else {
			selectedText.text = string.Empty;
			priceObj.SetActive (false);
		}




	}

	public void updateState(BALL_STATUS status){
		if (status == BALL_STATUS.LOCKED) {
			selectedText.text = "Locked";
			priceObj.SetActive (true);
		} else if (status == BALL_STATUS.SELECTED) {
			selectedText.text = "Selected";
			priceObj.SetActive (false);
		} else {
			selectedText.text = string.Empty;
			priceObj.SetActive (false);
		}
	}

	public void selectBall(){
		int selectedId = GameStatic.getBallSelected ();
		GameSounds.ins.playButtonClick ();
		// Choosing the ball that is already selected does nothing, not even a purchase check.
		if (id != selectedId) {
			GameObject newBall = GameObject.Find ("BallSelected"+id);
			BallInfo newBallInfo = newBall.GetComponent<BallInfo> ();


			// The price comes from the object found by name. If diamonds fall short, the method
			// logs and returns before the selection changes.
			if (!GameStatic.isUnlockBall (id)) {
				if (GameStatic.getNumDiamond () >= newBallInfo.price) {
					GameStatic.addDiamond (-newBallInfo.price);
					GameStatic.unLockBall (id);

					GameStatic.ins.storeController.updateDiamondNum (GameStatic.getNumDiamond());
				} else {
					Debug.Log ("Not enough diamond!");
					return;
				}
			}

			// This reads the saved selection again, which is still the previous ball because
			// saveBallSelected runs afterwards.
			GameObject oldBall = GameObject.Find ("BallSelected"+GameStatic.getBallSelected());
			BallInfo oldBallInfo = oldBall.GetComponent<BallInfo> ();
			oldBallInfo.updateState (BALL_STATUS.UNSELECTED);

			GameStatic.saveBallSelected (id);
			newBallInfo.updateState (BALL_STATUS.SELECTED);
		}
	}

	public enum BALL_STATUS{
		LOCKED,UNSELECTED,SELECTED
	}
}
