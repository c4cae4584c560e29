/*
 * Drives one falling tile taken from a pool. initBox loads the tile's notes and starts it, and
 * setScaleBox sizes it as a short or long tile. Each frame, Update plays notes as the box
 * container moves past the touch point. touchedBox starts a touch, longTouchedBox grows the hold
 * bar on a long tile, touchEnd scores the tile once, and endMoving returns it to the pool and
 * clears its state. setInfo must supply the GameController and pool before any of these run. A
 * tile that reaches Bottom1 untouched can end the round, unless it is a bonus tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoxBase : MonoBehaviour {

	public const float SIZE_X = 1.1f;
	public const float EXTRA_Y = 0.5f;
	/// <summary>
	/// Extra height the hold bar starts with beyond the touch point on a long tile.
	/// </summary>
	public const float OFFSET_Y_SHOW_TOUCH = 0.5f;
	/// <summary>
	/// Tolerance: a hold counts as finished once the bar is within this distance of the tile's full
	/// height.
	/// </summary>
	public const float OFFSET_Y_END_TOUCH = 0.2f;
	public int boxID;
	public int num;
	public ArrayList listNotes;
	public ArrayList listNotesExtra;
	public GUIText text;
	public bool isTouched;
	public float speed;
	public int lengthNote;
	public bool canTouchLong;
	public float sizeY;
	public bool isBoxTouchFail;
	public float timeDelay;
	public float lastPositionY;
	public GameObject backObj;
	public GameObject lineObj;
	public GameObject overlayObj;
	public GameObject dotObjBase;
	public GameObject selectedObj;
	public GameObject selectedCircleObj;
	public GameObject topOfTouchArea;
	public Transform dotStartTransform;
	public Transform tBonusMusicIcon;
	public BoxCollider2D boxCollider;
	public Animator anim;
	public HoveringText scoreText;
	public List<GameObject> listDot;
	public SpriteRenderer spriteLongBack;
	public Animator animTouchDot;

	private GameController gameController;
	private PoolGameObject pool;

	private bool canCheckSpeed;
	/// <summary>
	/// Distance into the tile where the touch began; note offsets are measured from this point.
	/// </summary>
	private float startTouchSizeY;
	/// <summary>
	/// Container y at the moment of touch; the distance the container has moved since then is how
	/// far the touch has travelled up the tile.
	/// </summary>
	private float boxContainerPos;
	/// <summary>
	/// Largest hold height reported by touchedBox or longTouchedBox, or the whole height of a
	/// tapped short tile; calculateScore uses it for tiles of several notes.
	/// </summary>
	private float maxSizeTouchY;
	private int indexDotTouch = -1;
	private bool isCalculateScore;
	private bool isPlaying;
	/// <summary>
	/// One-shot flags, so each trigger crossing is handled once per trip; endMoving clears them
	/// before the box is reused from the pool.
	/// </summary>
	private bool isTriggerEnterTop,isTriggerEnterBottom,isTriggerExitBottom;
	private bool isStartPlay;

	void Start () {
		anim = this.gameObject.GetComponent<Animator> ();
	}

	void Update () {
		// Nothing moves or plays outside the PLAYING state, and a box shown as the failed tile
		// stays frozen.
		if (gameController.gameState != GameController.GAME_STATE.PLAYING)
			return;

		if (!isBoxTouchFail) {
			// Example: the container was touched at y 10 and is now at 7, with a start of 0.5.
			// getListNotes gets 3, subtracts 0.5, and plays every unplayed main note with sizeY up
			// to 2.5.
			if (isPlaying) {
				ArrayList listNotes = getListNotes (boxContainerPos - gameController.boxsContainer.transform.position.y);
				if (listNotes.Count > 0) {
					if (GameConfig.AUTO_PLAY) {
						calculateDelay ();
					}
					gameController.playListSound (listNotes, this, false);
				}
			}
			if (isTouched) {
				// Extra notes are measured the same way, but startTouchSizeY is removed here
				// because getListNotesTrack2 does not remove it itself.
				ArrayList listNotes = getListNotesTrack2 (boxContainerPos - gameController.boxsContainer.transform.position.y - startTouchSizeY);
				if (listNotes.Count > 0) {
					gameController.playListSound (listNotes, this, true);
				}
			}

			if (!isTriggerEnterTop && gameController.isTriggerEnterTop (this)) {
				isTriggerEnterTop = true;
				gameController.countBoxInScreen ();
			}
			// In auto play the box touches itself as it reaches the bottom line; otherwise,
			// reaching that line untouched may end the round.
			if (!isTriggerEnterBottom && gameController.isTriggerEnterBottom1 (this)) {
				isTriggerEnterBottom = true;
				if (GameConfig.AUTO_PLAY) {
					touchedBox (0f, gameController.boxsContainer.transform.position.y);
					isPlaying = true;
				} else {
					checkGameOver ();
				}
			}
			// Leaving the bottom ends the trip: auto play scores the whole tile first, and then
			// the box goes back to the pool.
			if (!isTriggerExitBottom && gameController.isTriggerExitBottom1 (this)) {
				isTriggerExitBottom = true;
				if (GameConfig.AUTO_PLAY) {
					maxSizeTouchY = sizeY;
					touchEnd ();
				}
				endMoving ();
			}
		}
	}

	/// <summary>
	/// Only the first call after initBox is passed on to the GameController; later calls just keep
	/// isStartPlay set.
	/// </summary>
	public void calculateDelay(){
		if (!isStartPlay) {
			gameController.calculateDelay (this, "");
		}
		isStartPlay = true;
	}

	/// <summary>
	/// Handles the same crossings as Update, but through physics and keyed by the collider's object
	/// name; it sets none of the one-shot flags.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll) {

		if (coll.gameObject.name.Equals ("Bottom1")) {
			if (GameConfig.AUTO_PLAY) {
				touchedBox (0f, gameController.boxsContainer.transform.position.y);
				isPlaying = true;
			} else {
				checkGameOver ();
			}
		} else if (coll.gameObject.name.Equals ("Top")) {
			gameController.countBoxInScreen ();
		}
	}

	public void setInfo(GameController gameController, PoolGameObject pool){
		this.gameController = gameController;
		this.pool = pool;
	}

	/// <summary>
	/// Reuses a pooled box for a new tile. The coroutine clears the touch flags one fixed step
	/// later and plays the intro animation.
	/// </summary>
	public void initBox(int id, int numNote,float speed, float length, ArrayList listNotes, ArrayList listNotesExtra, Vector3 defaultPos){
		isStartPlay = false;
		timeDelay = 0;
		isTouched = false;
		boxID = id;
		num = numNote;
		this.speed = speed;
		this.listNotes = listNotes;
		this.listNotesExtra = listNotesExtra;
		this.transform.localPosition = defaultPos;

		if (this.text != null) {
			this.text.gameObject.SetActive(true);
			this.text.text = getLog ();
		}

		scoreText = null;
		StartCoroutine (startMoving());
		if (spriteLongBack != null) {
			// Undoes the 0.3 fade and the hidden overlay that longTouchFinish leaves on a finished
			// long tile.
			spriteLongBack.DOFade (1f, 0f);
		}
		if (overlayObj != null) {
			overlayObj.SetActive (true);
		}
	}


	public void reset(){
		isTouched = false;
		canCheckSpeed = true;
		isCalculateScore = false;
		canTouchLong = false;
		startTouchSizeY = 0f;
		boxContainerPos = 0f;
		maxSizeTouchY = 0f;
		num = 0;
		speed = 0f;
		indexDotTouch = -1;
    }

	/// <summary>
	/// Reuses this box to show the fail animation at the missed tile's scale and position. It sets
	/// gameController itself, so it works without setInfo.
	/// </summary>
	public void showBoxSelectedFail(GameController gameController, Vector3 scale, Vector3 pos){
		this.gameController = gameController;
		this.gameObject.SetActive (true);

		this.transform.localScale = scale;
		this.transform.position = pos;

		anim.Play ("BoxSelectedFail");
	}

	/// <summary>
	/// Single-note, bonus and short tiles (scale under 4) get the fixed 1.54 by 2.7 size. Longer
	/// tiles stretch the back to scaleY and the line to 2.3 less, so scaleY 8 gives a line of 5.7.
	/// They also hide the dots and the hold bar until touched.
	/// </summary>
	public void setScaleBox(float scaleY, int numNote){
		if (numNote == 1 || numNote == GameController.BOX_SQUARE_BONUS || scaleY < GameController.DEFAULT_BOX_SIZE_OF_NOTE_SINGLE)
		{
			sizeY = scaleY;
			this.transform.localScale = new Vector2 (1.54f, GameController.DEFAULT_BOX_SIZE);
		}
		else
		{
			
			lineObj.SetActive (true);
			sizeY = scaleY;
			backObj.transform.localScale = new Vector2 (1.54f, scaleY);
			lineObj.transform.localScale = new Vector2 (1.54f, scaleY - 2.3f);

			int numDot = listNotes.Count + listNotesExtra.Count;
			int length = numDot > listDot.Count ? numDot : listDot.Count;
			for (int i = 0; i < listDot.Count; i++) {
				listDot [i].SetActive (false);
			}

			selectedObj.transform.localScale = Vector3.one;
			selectedObj.SetActive (false);
			selectedCircleObj.SetActive (false);
		}
	}

	/// <summary>
	/// Makes sure there is a dot for every main and extra note, with main notes first; missing dots
	/// are created under the overlay and kept in listDot. A dot shows at the top of the touch area
	/// plus the note's sizeY only when sizeY is over 0.15 and that point is still inside the tile.
	/// Dots beyond the note count are hidden.
	/// </summary>
	private void setDotsPosition(float _startTouchSizeY){
		int numDot = listNotes.Count + listNotesExtra.Count;
		int length = numDot > listDot.Count ? numDot : listDot.Count;
		for (int i = 0; i < length; i++) {
			
			GameObject dot = null;
			if (i < listDot.Count) {
				dot = listDot [i];
			} else {
				dot = Object.Instantiate (dotObjBase, overlayObj.transform);
				dot.transform.localScale = dotObjBase.transform.localScale;
				listDot.Add (dot);
			}

			MusicNoteData note = null;
			if (i < numDot) {
				if (i < listNotes.Count) {
					note = (MusicNoteData)listNotes [i];
				} else {
					note = (MusicNoteData)listNotesExtra [i - listNotes.Count];
				}
			} else {
				dot.SetActive (false);
			}
			if (note != null) {
				if (note.sizeY > 0.15f) {
					if (topOfTouchArea.transform.position.y + note.sizeY <= getTopAnchor ()) {
						dot.SetActive (true);
						dot.transform.position = new Vector3 (dotObjBase.transform.position.x, topOfTouchArea.transform.position.y + note.sizeY, 1);
					} else
						dot.SetActive (false);
				} else
					dot.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Takes the unplayed main notes at offset 0 and marks them played, so each is returned only
	/// once.
	/// </summary>
	public ArrayList getListNotesFirst(){
		ArrayList listResult = new ArrayList ();
		foreach (MusicNoteData note in listNotes) {
			if (!note.isPlayed &&  note.sizeY == 0) {
				note.isPlayed = true;
				listResult.Add (note);
			}
		}
		return listResult;
	}

	/// <summary>
	/// Marks and returns each unplayed main note whose sizeY is within the travelled distance; the
	/// absolute value turns the container's downward movement into a positive distance.
	/// </summary>
	public ArrayList getListNotes(float currentTouchSize){
		currentTouchSize = Mathf.Abs(currentTouchSize);
		currentTouchSize -= startTouchSizeY;
		ArrayList listResult = new ArrayList ();
		foreach (MusicNoteData note in listNotes) {
			if (!note.isPlayed && note.sizeY <= currentTouchSize) {
				note.isPlayed = true;
				listResult.Add (note);
			}
		}
		return listResult;
	}

	public ArrayList getListNotesTrack2(float currentTouchSize){
		currentTouchSize = Mathf.Abs(currentTouchSize);

		ArrayList listResult = new ArrayList ();
		foreach (MusicNoteData note in listNotesExtra) {
			if (!note.isPlayed && note.sizeY <= currentTouchSize) {
				note.isPlayed = true;
				listResult.Add (note);
			}
		}
		return listResult;
	}

	/// <summary>
	/// Converts a distance on the tile into time, taking 2.7 as one minLength. Example: sizeY 5.9
	/// with a start of 0.5 gives 5.4 x minLength / 2.7 = 2 x minLength.
	/// </summary>
	private float getTimeLengthBySize(float sizeY){
		return (sizeY - startTouchSizeY) * gameController.musicController.levelData.minLength / GameController.DEFAULT_BOX_SIZE;
	}

	/// <summary>
	/// Sends the box back to the pool and clears its per-trip state; the count of passed boxes is
	/// updated on every exit.
	/// </summary>
	public void endMoving(){
		this.gameObject.SetActive (false);
		pool.backToCache (this.gameObject);
        if (this.text != null)
        {
            this.text.gameObject.SetActive(false);
        }
		isPlaying = false;
		gameController.countBoxPass ();
		if (scoreText != null) {
			gameController.boxNumPool.backToCache (scoreText.gameObject, false);
		}

		isTriggerEnterBottom = false;
		isTriggerExitBottom = false;
		isTriggerEnterTop = false;
		reset ();
	}

	/// <summary>
	/// Starts a touch at _startSizeY from the tile bottom and records the container position for
	/// Update's note timing. Returns false if the tile was already touched, or if a long tile is
	/// touched 5.4 or more from its bottom; otherwise returns true.
	/// </summary>
	public bool touchedBox(float _startSizeY, float boxContainerPos){
		if (!isTouched) {
			if (isLongNote () && _startSizeY >= 5.4f) {
				return false;
			}

			anim.Play((isBonus()?"BoxDestroyBonus":"BoxDestroy"));

			// The bonus icon flies to the score text over 0.75 s, then snaps back to its resting
			// local position.
			if (isBonus () && tBonusMusicIcon != null) {
				tBonusMusicIcon.DOKill ();
				tBonusMusicIcon.DOMove (GameStatic.ins.mainUI.scoreText.transform.position, 0.75f).OnComplete(()=>{
					tBonusMusicIcon.DOLocalMove(new Vector3(0f,0.462f,0f),0f);
					removeBox();
				});
			}

			isTouched = true;
			startTouchSizeY = _startSizeY;
			lastPositionY = this.transform.localPosition.y;
			this.boxContainerPos = boxContainerPos;

			if (isLongNote ()) {

				selectedObj.transform.localScale = new Vector3 (selectedObj.transform.localScale.x, _startSizeY+OFFSET_Y_SHOW_TOUCH, selectedObj.transform.localScale.z);
				// The circle sits at the end of the bar but never higher than 0.8 below the tile
				// top. Example: a box at y 2 with sizeY 8 and a start of 1 gives min(9.2, 3.5) =
				// 3.5.
				selectedCircleObj.transform.position = new Vector3 (selectedCircleObj.transform.position.x,
					Mathf.Min(this.transform.position.y + sizeY - 0.8f, this.transform.position.y + _startSizeY+OFFSET_Y_SHOW_TOUCH), 1);
				canTouchLong = true;

				setDotsPosition (_startSizeY);

				// If the starting bar already reaches the end of the tile, the hold is scored at the
				// touch height and finished at once.
				if (isLongTouchUIfinish()) {
					maxSizeTouchY = _startSizeY;
					touchEnd ();
					longTouchFinish ();
				}
			}


			// Short multi-note tiles play their notes through Update after a single tap and score
			// their whole height; single-note and bonus tiles take neither branch.
			if (isShortNote ()) {
				isPlaying = true;
				maxSizeTouchY = sizeY;
			}

			return true;
		}
		return false;

	}

	/// <summary>
	/// Called while a hold goes on. It grows the bar by boxSpeed times the frame time until the bar
	/// reaches sizeY, lifts the circle until it is 0.8 below the top, and keeps the highest touch
	/// size for scoring. Once touchEnd has scored the tile, isCalculateScore stops all further
	/// growth.
	/// </summary>
	public void longTouchedBox(float sizeTouchedY){

		if (!isCalculateScore) {
			if (isLongNote ()) {
				selectedObj.SetActive (true);
				selectedCircleObj.SetActive (true);
				float moveDistance = gameController.boxSpeed * Time.deltaTime;
				if (selectedObj.transform.localScale.y < sizeY) {
					selectedObj.transform.localScale = new Vector3 (selectedObj.transform.localScale.x, selectedObj.transform.localScale.y+moveDistance, selectedObj.transform.localScale.z);
				} else
					selectedObj.transform.localScale = new Vector3 (selectedObj.transform.localScale.x, sizeY, selectedObj.transform.localScale.z);

				if (selectedCircleObj.transform.position.y <= this.transform.position.y + sizeY - 0.8f) {
					selectedCircleObj.transform.position += Vector3.up* moveDistance;
						
				}

				if (maxSizeTouchY < sizeTouchedY) {
					maxSizeTouchY = sizeTouchedY;
				}

				// Advances indexDotTouch for each active dot now below the top of the touch area,
				// starting after the last dot counted.
				for (int i = indexDotTouch + 1; i < listDot.Count; i++) {
					if (listDot [i].activeSelf) {
						if (listDot [i].transform.position.y < topOfTouchArea.transform.position.y) {
							indexDotTouch++;
						}
					}
				}

				if (isLongTouchUIfinish ()) {
					touchEnd ();
					longTouchFinish ();
				}
					
			}
		}
	}

	private bool isLongTouchUIfinish(){
		return selectedObj.transform.localScale.y+ OFFSET_Y_END_TOUCH >= sizeY;
	}

	private void longTouchFinish(){
		selectedCircleObj.SetActive(false);
		overlayObj.SetActive (false);
		lineObj.SetActive (false);
		for(int i = 0; i < listDot.Count; i++){
			listDot [i].SetActive (false);
		}
		spriteLongBack.DOFade (0.3f, 0.3f);
	}

	/// <summary>
	/// Adds the tile's score only once, and only if the tile was touched.
	/// </summary>
	public void touchEnd(){
		if (isTouched && !isCalculateScore) {
			int scoreAdd = calculateScore();
			gameController.updateScore (gameController.score + scoreAdd);
			isCalculateScore = true;
		}
	}

	/// <summary>
	/// Single-note tiles give 1 and bonus tiles give 5. Other tiles give the held height in 2.7
	/// units, rounded up, so maxSizeTouchY 6 gives ceil(2.22) = 3.
	/// </summary>
	public int calculateScore(){
		if (num == 1) {
			return GameController.SCORE_NOTE_SINGLE;
		} else if (num == GameController.BOX_SQUARE_BONUS) {
			return GameController.SCORE_NOTE_BONUS;
		} else {
			return Mathf.CeilToInt(maxSizeTouchY / GameController.DEFAULT_BOX_SIZE);
		}
	}

	private void removeBox(){
	}

	/// <summary>
	/// Hides the box and ends the round through GameController.
	/// </summary>
	private void endBoxSelectedFailAnimation(){
		this.gameObject.SetActive (false);
		gameController.gameOver ();
	}

	/// <summary>
	/// Only an untouched, non-bonus tile during play triggers the pre-game-over step, which is told
	/// whether the tile is long.
	/// </summary>
	private void checkGameOver(){
		if (!isTouched && gameController.isPlaying () && num != GameController.BOX_SQUARE_BONUS) {
			gameController.showPreGameOverByNoteOver (this.gameObject, isLongNote());
		}
	}


	public string getLog(){
		string log = "=============================================";
		log += " \nNum :: "+num+"\nSpeed :: "+speed;
		foreach (MusicNoteData note in listNotes) {
			log += "\n NoteId :: "+note.id+" - length :: "+note.noteLength;
		}

        log += "=============================================";
        foreach (MusicNoteData note in listNotesExtra)
        {
            log += "\n NoteId :: " + note.id + " - length :: " + note.noteLength;
        }
        return log;
	}

	/// <summary>
	/// Long and short tiles both need more than one note and must not be bonus tiles; a height of 4
	/// splits them, the same threshold setScaleBox uses.
	/// </summary>
	private bool isLongNote(){
		return num > 1 && num != GameController.BOX_SQUARE_BONUS && sizeY >= GameController.DEFAULT_BOX_SIZE_OF_NOTE_SINGLE;
	}

	private bool isShortNote(){
		return num > 1 && num != GameController.BOX_SQUARE_BONUS && sizeY < GameController.DEFAULT_BOX_SIZE_OF_NOTE_SINGLE;
	}

	/// <summary>
	/// Clears the touch flags after one fixed update, then plays the bonus or the normal intro
	/// animation.
	/// </summary>
	private IEnumerator startMoving(){
		yield return new WaitForFixedUpdate();
		isTouched = false;
		canCheckSpeed = true;
		isCalculateScore = false;
		canTouchLong = false;
		if (isBonus ()) {
			anim.Play ("BoxBonusInit");
		} else {
			anim.Play ("BoxInit");
		}
	}

	public MusicNoteData getFirstNote(){
		if (listNotes != null && listNotes.Count > 0) {
			return (MusicNoteData)listNotes [0];
		}
		return null;
	}

	public bool isBonus(){
		return num == GameController.BOX_SQUARE_BONUS;
	}

	public float getTopAnchorLocal(){
		return this.gameObject.transform.localPosition.y + sizeY;
	}

	/// <summary>
	/// World y of the tile top, taking the transform position as the bottom edge; getTopAnchorLocal
	/// does the same in local space.
	/// </summary>
	public float getTopAnchor(){
		return this.gameObject.transform.position.y + sizeY;
	}
}
