/*
 * Builds the ball store grid on Start and shows or hides it with the current diamond count.
 * loadBallInfo spawns numBall prefab copies named "BallSelected" plus their index and fills each
 * as locked with its price and sprite. It then finds the saved ball by that name and marks it
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour 
{
	public Sprite[] ballsSprite;
	public Color[] ballsColor;
	public int[] ballsPrice;

	public GameObject ballContainer;
	public GameObject ballStorePrefab;
	public Text diamondText;
	public GridLayoutGroup gridLayout;
	/// <summary>
	/// ballsPrice needs at least this many entries, and ballsSprite at least as many, because
	/// sprites are indexed by i % 10.
	/// </summary>
	private int numBall = 7;

	// Use this for initialization
	void Start () {

		loadBallInfo ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void loadBallInfo () 
	{
		for (int i = 0; i < numBall; i++) {
			GameObject ballStoreInfo = GameObject.Instantiate(ballStorePrefab);
			ballStoreInfo.name = "BallSelected"+i;
			BallInfo ballInfo = ballStoreInfo.GetComponent<BallInfo>();	
			ballInfo.setInfo(i, i < numBall ? ballsPrice[i] : ballsPrice[ballsPrice.Length-1], ballsSprite[i % 10], BallInfo.BALL_STATUS.LOCKED);
			
			ballStoreInfo.transform.SetParent(ballContainer.transform);
		}
		// Find looks up the name built above among active objects, so this needs the store active
		// and a saved index below numBall.
		GameObject selectedBall = GameObject.Find("BallSelected"+GameStatic.getBallSelected());
		BallInfo selectedBallInfo = selectedBall.GetComponent<BallInfo>();
		selectedBallInfo.updateState(BallInfo.BALL_STATUS.SELECTED);	
	}

	public void showSelectedBallMenu ()
	{
		this.gameObject.SetActive(true);
		updateDiamondNum(GameStatic.getNumDiamond());
	}

	public void hideSelectedBallMenu ()
	{
		this.gameObject.SetActive(false);
	}

	public void updateDiamondNum (int num)
	{
		diamondText.text = num+"";
	}

}
