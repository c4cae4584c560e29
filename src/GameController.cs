/*
 * Runs a falling-note rhythm game. While in PLAYING, each frame advances a music clock, asks the
 * MusicController for the next row of notes, spawns pooled boxes inside the box container and
 * scrolls that container down at boxSpeed. Touches are converted into container-local coordinates,
 * hit-tested against active boxes, and routed to tap, hold and release handlers. These handlers
 * play the box's notes through pooled AudioSource holders, offset by a delay so the sound follows
 * the spacing between boxes. Boxes call back through countBoxInScreen and countBoxPass, which
 * drive look-ahead, stars, speed-ups and the switch between normal rounds and bonus time. initGame
 * has to run before play because it creates musicController, which nearly every method reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Box kinds, matched against the per-row "num" value that getBox receives.
    /// </summary>
    public static int BOX_SQUARE = 1;
    public static int BOX_CIRCLE = 2;
    public static int BOX_TRIANGLE = 3;
    public static int BOX_BALL_ADDED = 4;
    public static int BOX_DIAMOND = 5;
    /// <summary>
    /// Inclusive range of note ids that have their own clip: id 21 maps to ListNotesAudio[0] and id
    /// 108 to [87], so the array needs 88 entries to cover the range.
    /// </summary>
    public static int START_INDEX_NOTE = 21;
    public static int END_INDEX_NOTE = 108;
    /// <summary>
    /// When a row's num equals this value, getBox takes the bonus pool. A note id equal to its
    /// negative, -999, makes _playSound return without playing anything.
    /// </summary>
    public static int BOX_SQUARE_BONUS = 999;

    public const int SCORE_NOTE_SINGLE = 1;
    public const int SCORE_NOTE_BONUS = 5;
    public const int NUMBER_NOTE_BONUS = 40;
    /// <summary>
    /// Look-ahead cap in playMusic: the most boxes that may be generated but not yet reported on
    /// screen before further generation waits.
    /// </summary>
    public const int NUMBER_NOTE_GEN_BEFORE = 5;
    public const int TOTAL_NOTE_ABS_PER_SONG = 400;
    /// <summary>
    /// Values passed to startGame. Any value above zero runs the countdown, and _playPreGame uses
    /// these two values to pick the banner text.
    /// </summary>
    public const int NEXT_ROUND_STATE = 1;
    public const int NEXT_BONUS_TIME = 2;
    public const int PREVIEW_MODE = 99;

    /// <summary>
    /// resetSpeed sets boxSpeed to this value plus offsetSpeed, minus 1. With offsetSpeed 0 that
    /// gives 8, which equals GetTrueSpeed, so the GetTrueSpeed/boxSpeed ratio used for delays and
    /// note lengths starts at exactly 1.
    /// </summary>
    public const float DEFAULT_BOX_SPEED = 9f;
    public const float DEFAULT_BOX_SIZE = 2.7f;
    /// <summary>
    /// getBox sends any box whose sizeY is below this value to the short-box pool, even when its
    /// num is not BOX_SQUARE.
    /// </summary>
    public const float DEFAULT_BOX_SIZE_OF_NOTE_SINGLE = 4f;
    /// <summary>
    /// Equal to START_INDEX_NOTE, so the fail sound plays ListNotesAudio[0] at pitch 1.
    /// </summary>
    public const int NOTE_SOUND_FAIL_ID = 21;

    /// <summary>
    /// While spawned boxes are still waiting to reach the screen, playMusic checks for new rows
    /// only once per this many seconds.
    /// </summary>
    public const float TIME_CHECK_GEN_NOTE = 0.2f;
    /// <summary>
    /// Base sound lead in seconds, scaled by GetTrueSpeed()/boxSpeed. With offsetSpeed 0 and
    /// boxSpeed 9, the lead is 0.05*8/9, about 0.044 s.
    /// </summary>
    public const float TIME_OFFSET_FIX = 0.05f;
    /// <summary>
    /// On each play, calculateDelay moves timeDelay this far toward zero, and sets it to zero
    /// outright when it is within this amount.
    /// </summary>
    public const float TIME_OFFSET_FIX_DELTA = 0.03f;
    public const float TIME_RESET_DELAY = 0.25f;

    /// <summary>
    /// Update only acts on PLAYING and PAUSE. PREPARING covers the countdown after an app resume,
    /// and PRE_GAME_OVER is set when a wrong tap or a missed note is detected.
    /// </summary>
    public enum GAME_STATE
    {
        PREPARING,
        PLAYING,
        PAUSE,
        GAME_OVER,
        PRE_GAME_OVER
    }

    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static GameController THIS;
    public GameObject worldGame;
    public GameObject worldCanvas;
    public GameObject boxsContainer;
    public GameObject boxSquarePrefab;
    public GameObject boxSquareBonusPrefab;
    public GameObject boxSquareLongPrefab;
    public GameObject boxNumTxtPrefab;
    public GameObject touchEffectPrefab;
    /// <summary>
    /// Lane anchors. _getBoxPos draws indices 0 to 3, so at least four entries are needed, and
    /// revival measures against entry 0.
    /// </summary>
    public Transform[] defaulBoxPos;
    public Camera mainCamera;
    public BoxBase boxSelectedFail;

    /// <summary>
    /// Each pool's listInUse is what hit-testing, showPreGameOver and revival walk through. New
    /// boxes get their pool through setInfo so they can hand themselves back.
    /// </summary>
    public PoolGameObject boxSquarePool = new PoolGameObject();
    public PoolGameObject boxSquareLongPool = new PoolGameObject();
    public PoolGameObject boxSquareBonusPool = new PoolGameObject();
    public PoolGameObject boxNumPool = new PoolGameObject();
    public PoolGameObject touchEffectPool = new PoolGameObject();

    public AudioClip[] ListNotesAudio;
    public AudioClip Instrument1;
    /// <summary>
    /// The default volume. It is written back into CurrentVol after each temporary raise in
    /// playSound(int, float) and showPreGameOver.
    /// </summary>
    public const float Vol1 = 0.85f;
    /// <summary>
    /// Used in the pitch formula for ids outside the clip range, and copied into OctaveOffset in
    /// Start.
    /// </summary>
    public int Inst1Offset = -9;


    public AudioClip Instrument2;
    public int Inst2Offset = -12;
    public float Vol2 = 0.5f;

    public AudioClip Instrument3;
    public int Inst3Offset = -21;
    public float Vol3 = 0.5f;
    /// <summary>
    /// Volume read synchronously by the next _playSound call, which is why callers can raise it for
    /// one call and restore it straight after.
    /// </summary>
    private float CurrentVol;

    [SerializeField]
    private int OctaveOffset;

    public int TransposeOffset;

    public GAME_STATE gameState;
    public int maxRound = 3;

    public float boxMoveUp;
    public float timeWaitNextBox;
    /// <summary>
    /// currentStar only rises during a run, in countBoxPass, and is zeroed by replay.
    /// </summary>
    public int score;
    public int currentStar;

    /// <summary>
    /// numBoxGen counts boxes spawned since the last _resetBox, and numBoxInScreen counts boxes
    /// that have reported reaching the screen. Their difference is the pending look-ahead used in
    /// playMusic.
    /// </summary>
    private int numBoxGen;
    private int numBoxInScreen;
    /// <summary>
    /// numBoxPass resets every round and decides when the round ends. totalNumBoxPass carries
    /// across rounds, skips bonus boxes and decides the star count.
    /// </summary>
    private int numBoxPass;
    private int totalNumBoxPass;
    private float currentTime;
    private bool isBonusTime;

    /// <summary>
    /// Lanes used by the previous row (last) and the row being built (current). A value of -1 means
    /// no lane, so nothing is excluded.
    /// </summary>
    private int lastBoxPos1 = -1;
    private int lastBoxPos2 = -1;
    private int currentBoxPos1 = -1;
    private int currentBoxPos2 = -1;
    /// <summary>
    /// World units per second that the container scrolls down. It goes up by one on every new star
    /// and every new round.
    /// </summary>
    public float boxSpeed;
    private int currentRound = 1;
    /// <summary>
    /// The first box of the previous row and its size, used so the next row starts just above it.
    /// </summary>
    private float lastScaleY;
    private bool isNoteMoving;
    private GameObject lastObjectTouched;
    /// <summary>
    /// Boxes under a finger in the previous frame. Update compares this list with the current frame
    /// to send touchEnd to boxes a finger has left.
    /// </summary>
    private ArrayList touchedBoxs = new ArrayList();
    private Transform lastTransformNote;

    /// <summary>
    /// Seconds spent in PLAYING since the last reset. Scrolling and touch handling begin only once
    /// it exceeds timeWaitBeforStart.
    /// </summary>
    public float currentTimeMusic;
    /// <summary>
    /// Mirrors the Time.timeScale value last set through changeGameSpeed.
    /// </summary>
    private float gameSpeed = 1f;

    private float currentTimeCheckGen;
    /// <summary>
    /// Once startGame has run, resuming the app after a pause reruns the countdown instead of
    /// leaving the game in PREPARING.
    /// </summary>
    private bool isStartGame;

    public MusicController musicController;


    public TimeCountDown startTimeCountDown;
    public Text numRoundText;

    public GameObject numStar1;
    public GameObject numStar2;
    public GameObject numStar3;
    public GameObject buttonStart;

    public GameObject effectSnow;
    public GameObject effectBubble;
    public GameObject effectStar;
    public HoveringText textScoreAdd;
     
    public SpriteRenderer imageBackground;
    public Sprite[] spriteBackgrounds;

    public Transform bottom1Transform;
    public Transform topTransform;

    public UnityEngine.Audio.AudioMixerGroup mixer;
    /// <summary>
    /// Pool of AudioSource holders, one per sounding note, so overlapping notes do not cut each
    /// other off. It is created in Start.
    /// </summary>
    private PoolGameObject soundsPool;

    public float timeOffset = 0.6f;
    /// <summary>
    /// Seconds of clock before scrolling starts. The countdown shows one second less and then waits
    /// one more second, so the two line up.
    /// </summary>
    public int timeWaitBeforStart = 4;

    /// <summary>
    /// Sound offset carried from one calculateDelay call to the next.
    /// </summary>
    private float timeDelay;
    private BoxBase lastBoxPlay;
    /// <summary>
    /// Container-local top of the last tapped box. Misses at or below it are ignored, and the value
    /// -1000 set on reset lets almost any miss count.
    /// </summary>
    private float safePositionY;
    /// <summary>
    /// Scheduled play time, in timeSinceLevelLoad plus delay, of the last box that sounded. Later
    /// boxes are timed from it.
    /// </summary>
    private float lastTimePlay;
    private float lastTimeHaveSound;

    void Awake()
    {
        // Gives other components a static path to this controller.
        THIS = this;
        Application.targetFrameRate = 60;
 
    }
   
    // Use this for initialization
    void Start()
    {
        // An orthographic camera's visible half-width is orthographicSize times aspect, so this
        // keeps the view 6.25 units wide. For example, an aspect of 0.5625 gives a size of about
        // 5.56.
        float lastSize = mainCamera.orthographicSize;
        mainCamera.orthographicSize = 3.125f / mainCamera.aspect;
        // Rescales the trigger lines by the same factor so they stay at the same fraction of the
        // screen height.
        onSizeChange(lastSize, mainCamera.orthographicSize); 

        soundsPool = new PoolGameObject();
        // Init pitch offset
        CurrentVol = Vol1;
        OctaveOffset = Inst1Offset;
    }
    /// <summary>
    /// Multiplies each marker's position by new/old size. For example, going from 5 to 5.56 moves a
    /// marker at y -4 to about -4.45.
    /// </summary>
    private void onSizeChange(float lastSize, float newSize)
    {
        bottom1Transform.localPosition = (bottom1Transform.localPosition * newSize) / lastSize;
        topTransform.localPosition = ( topTransform.localPosition * newSize) / lastSize;
    }

    /// <summary>
    /// Returns true only when the speed is positive and differs from the current one.
    /// Time.timeScale scales deltaTime and WaitForSeconds, so scrolling, the music clock and
    /// delayed sounds all speed up together.
    /// </summary>
    public bool changeGameSpeed(float speed)
    {
        if (gameSpeed != speed && speed > 0)
        {
            Time.timeScale = speed;
            gameSpeed = speed;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called from countBoxPass when a bonus section ends. It keeps the earned star, adds one to
    /// the speed and clears the boxes before the countdown starts.
    /// </summary>
    public void startNextRound()
    {
        isBonusTime = false;
        currentRound++;
        boxSpeed++;
        updateNumStarUI(currentStar);
        updateEffectByStar(currentStar);
        // Must come before startGame. _resetBox zeroes currentTimeMusic and the counters, and
        // startGame with a nonzero state leaves the clock at zero so scrolling waits for the
        // countdown.
        _resetBox();
        startGame(NEXT_ROUND_STATE);
        Debug.Log("startNextRound :: " + currentRound);

    }
    public void startBonusTime()
    {
        _resetBox();
        // Set after the reset so the following rows are requested as bonus rows and their passes
        // are left out of totalNumBoxPass.
        isBonusTime = true;
        startGame(NEXT_BONUS_TIME);
        Debug.Log("startBonusTime :: ");
    }

    /// <summary>
    /// Runs every PLAYING frame, including the wait before scrolling, so boxes are already placed
    /// above the screen when scrolling begins.
    /// </summary>
    void playMusic()
    {
        currentTimeCheckGen += Time.deltaTime;
        // While spawned boxes are still pending, returns until 0.2 s have built up. When every
        // spawned box is on screen, it checks every frame.
        if (numBoxGen - numBoxInScreen > 0 && currentTimeCheckGen < TIME_CHECK_GEN_NOTE)
            return;

        currentTimeCheckGen = 0;
        // Generation stops once the level's numNote boxes have been created.
        if (numBoxGen < musicController.levelData.numNote)
        {
            // For example, with 7 generated and 3 on screen, 4 are pending, which is under 5, so
            // one more row is fetched. Auto play lifts the cap to 50000.
            if (numBoxGen - numBoxInScreen < (GameConfig.AUTO_PLAY ? 50000 : NUMBER_NOTE_GEN_BEFORE))
            {                  
                // Each entry is one box of the same row. A null list means nothing is spawned on
                // this frame.
                ArrayList listNote = musicController.getNextNotes(isBonusTime);
                if (listNote == null)
                    return;
                int i = 0;
                foreach (Hashtable noteInfo in listNote)
                {
                    ArrayList notes = (ArrayList)noteInfo["notes"];
                    ArrayList extraNotes = (ArrayList)noteInfo["extra_notes"];
                    int num = (int)noteInfo["num"];
                    // Parsed through ToString so the value works whether it is stored as a number
                    // or as text.
                    float length = float.Parse(noteInfo["length"].ToString());
                    float speed = float.Parse(noteInfo["speed"].ToString());
                    float sizeY = float.Parse(noteInfo["size_y"].ToString());
                    // i is the box's index within its row. Index 0 sets the row height and picks
                    // the first lane, and later boxes share that height.
                    generateBox(notes, extraNotes, num, length, speed, sizeY, i);
                    i++;
                }
                // The lanes of this row become the ones the next row avoids.
                lastBoxPos1 = currentBoxPos1;
                lastBoxPos2 = currentBoxPos2;
                currentBoxPos1 = -1;
                currentBoxPos2 = -1;
            }            
        }
    }

    /// <summary>
    /// Reuses a cached holder or builds a new GameObject whose AudioSource starts with Instrument1
    /// and the mixer group. backSoundToCache later returns it to the pool.
    /// </summary>
    GameObject getSound()
    {
        GameObject go = soundsPool.getInCache();
        if (go == null)
        {
            go = new GameObject();
            go.AddComponent<AudioSource>();
            go.GetComponent<AudioSource>().clip = Instrument1;
            go.GetComponent<AudioSource>().outputAudioMixerGroup = mixer;
            soundsPool.cacheNew(go);
            go.name = "Sound" + soundsPool.listInUse.Count;
        }
       
        return go;
    }
    // Update is called once per frame
    void Update()
    {
        // Keyboard toggle: PLAYING becomes PAUSE, and any other state becomes PLAYING.
        if (Input.GetKeyDown(KeyCode.P))
        {
            if(isPlaying())
            {
                gameState = GAME_STATE.PAUSE;
            }
            else
            {
                gameState = GAME_STATE.PLAYING;
            }
        }

        if (gameState == GAME_STATE.PLAYING)
        {
            // The clock runs from the moment PLAYING starts, before any scrolling.
            currentTimeMusic += Time.deltaTime;
            playMusic();
            if (currentTimeMusic > timeWaitBeforStart)
            {
                isNoteMoving = true;
                // Boxes are children of the container, so their world positions fall while their
                // local positions stay fixed.
                boxsContainer.transform.localPosition += boxSpeed * Vector3.down * Time.deltaTime;

                int touchCount = Input.touchCount;
                if (touchCount > 0)
                {
                    ArrayList touchedBoxTemp = new ArrayList();
                    for (int i = 0; i < touchCount; i++)

                    {
                        Touch touch = Input.GetTouch(i);
                        var phase = touch.phase;
                        Vector3 pos = mainCamera.ScreenToWorldPoint(touch.position);
                        Vector2 pos2D = new Vector2(pos.x, pos.y);
                        // Converts the touch height into container-local space. For example, with
                        // the container at y -10 and a touch at world y 2, the result is |-10 - 2|
                        // = 12.
                        Vector3 pos3D = new Vector3(pos.x,
                            Mathf.Abs(boxsContainer.transform.localPosition.y - pos.y), 0);

                        BoxBase boxBase = null;
                        switch (phase)
                        {
                            case TouchPhase.Began:

                                // Only boxes not yet touched can be hit by a new tap.
                                boxBase = getBoxTouched(pos3D);
                                if (boxBase != null)
                                {
                                    // Records the top of the tapped box, so later misses below it
                                    // are not treated as failures.
                                    safePositionY = boxBase.getTopAnchorLocal();
                                    handleTouchOnNote(boxBase, i, pos3D);
                                    touchedBoxTemp.Add(boxBase.gameObject);
                                }
                                else
                                {
                                    // A tap that hits no box fails only above the safe line.
                                    // showPreGameOver then checks the tap in world space against
                                    // box rows and lanes.
                                    if (pos3D.y > safePositionY)
                                    {
                                        showPreGameOver(pos2D);
                                    }
                                }
                                break;

                            case TouchPhase.Stationary:
                            case TouchPhase.Moved:

                                // Holds match only long boxes and also accept ones already
                                // touched, so a hold that has started keeps tracking.
                                boxBase = getBoxTouched(pos3D, true);
                                if (boxBase != null)
                                {
                                    handleLongTouchedOnNote(boxBase, i, pos3D);
                                    touchedBoxTemp.Add(boxBase.gameObject);
                                }
                                break;

                            case TouchPhase.Ended:

                                // Boxes already touched are skipped here. The ending finger adds
                                // nothing to touchedBoxTemp, so a box it held gets touchEnd from
                                // the loop below.
                                boxBase = getBoxTouched(pos3D);
                                if (boxBase != null)
                                {
                                    handleTouchEndOnNote(boxBase.gameObject, i);
                                }

                                break;

                            case TouchPhase.Canceled:
                                break;
                        }
                    }

                    // Any box held last frame but not this frame, compared by boxID, is told its
                    // touch ended.
                    foreach (GameObject box in touchedBoxs)
                    {
                        if (box == null || box.GetComponent<BoxBase>() == null) continue;

                        bool isTouched = false;
                        BoxBase boxBaseTemp = box.GetComponent<BoxBase>();
                        foreach (GameObject tbt in touchedBoxTemp)
                        {
                            BoxBase btBase = tbt.GetComponent<BoxBase>();
                            if (btBase.boxID == boxBaseTemp.boxID)
                            {
                                isTouched = true;
                                break;
                            }
                        }

                        if (!isTouched)
                        {
                            boxBaseTemp.touchEnd();
                        }
                    }

                    touchedBoxs = touchedBoxTemp;
                }
                else
                {
                    // With no fingers down, the list is emptied without calling touchEnd. The
                    // frame in which the last finger ended has already run the loop above.
                    touchedBoxs.Clear();
                }
            }
        }
        else if (gameState == GAME_STATE.PAUSE)
        {
            // While paused, a mouse press only hit-tests and logs the box under it.
            if (Input.GetMouseButton(0))
            {
                Vector3 mousePosWorld = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                handleTouch(mousePosWorld);
            }
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Handle pause
        if (pauseStatus)
        {
            if(GameStatic.ins.currentScreen == GameStatic.GAME_SCREEN.GAME_SCREEN)
            {
                // The app being sent to the background during play or during the countdown pauses
                // the game.
                if (isPlaying() || isPreparing())
                    gameState = GAME_STATE.PAUSE;
            }
        }
        else
        { 
            // Execute code to continue game
            if (GameStatic.ins.currentScreen == GameStatic.GAME_SCREEN.GAME_SCREEN)
            {
                if (gameState == GAME_STATE.PAUSE)
                {
                    // On return, state 4 reruns the countdown without a round or bonus banner. The
                    // clock is already past the wait, so scrolling resumes as soon as
                    // startDisableTimeCountDown sets PLAYING.
                    gameState = GAME_STATE.PREPARING; 
                    if (isStartGame)
                    {
                        StartCoroutine(_playPreGame(4));
                    }
                }

            }
        }
    }
    void PauseGame()
    {
        gameState = GAME_STATE.PAUSE;
    }
    void ResumeGame()
    {
        gameState = GAME_STATE.PLAYING;
    }

    void handleTouch(Vector3 mousePosWorld)
    {
        // Uses the same container-local conversion as the touch path in Update.
        Vector3 pos = new Vector3(mousePosWorld.x,
            Mathf.Abs(boxsContainer.transform.localPosition.y - mousePosWorld.y), 0);
        var boxBaseTouched = getBoxTouched(pos);
        if (boxBaseTouched != null)
        {
            Debug.Log("boxBaseTouched :: " + boxBaseTouched.gameObject.name);
        }
    }

    /// <summary>
    /// Searches long boxes first, so a long box overlapping a short one wins. Hold queries stop
    /// after the long pool, and otherwise short and then bonus boxes are tried. The first hit is
    /// returned.
    /// </summary>
    BoxBase getBoxTouched(Vector3 pos, bool isOnlyLongNote = false) {
        foreach (GameObject boxObj in boxSquareLongPool.listInUse) {
            var boxBase = boxObj.GetComponent<BoxBase>();
            if (isTouchedBox(pos, boxBase, isOnlyLongNote)) {
                return boxBase;
            }
        }
        if (isOnlyLongNote) return null;

        foreach (GameObject boxObj in boxSquarePool.listInUse)
        {
            var boxBase = boxObj.GetComponent<BoxBase>();
            if (isTouchedBox(pos, boxBase, isOnlyLongNote))
            {
                return boxBase;
            }
        }

        foreach (GameObject boxObj in boxSquareBonusPool.listInUse)
        {
            var boxBase = boxObj.GetComponent<BoxBase>();
            if (isTouchedBox(pos, boxBase, isOnlyLongNote))
            {
                return boxBase;
            }
        }
        return null;
    }

    /// <summary>
    /// Hit rectangle in container space: x within SIZE_X of the box centre, and y from the box
    /// bottom minus EXTRA_Y up to bottom + sizeY + EXTRA_Y. For example, a box at y 10 with sizeY 2
    /// accepts y from 10 - EXTRA_Y to 12 + EXTRA_Y.
    /// </summary>
    bool isTouchedBox(Vector3 pos, BoxBase boxBase, bool isLongNote = false) {
        if (boxBase.transform.localPosition.x - BoxBase.SIZE_X <= pos.x
            && boxBase.transform.localPosition.x + BoxBase.SIZE_X >= pos.x
            && boxBase.transform.localPosition.y - BoxBase.EXTRA_Y <= pos.y
            && boxBase.transform.localPosition.y + boxBase.sizeY + BoxBase.EXTRA_Y >= pos.y)
        {
            // Boxes already touched match only for hold queries.
            if (isLongNote || !boxBase.isTouched)
                return true;
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// Raycast variant that works in world coordinates. It runs the delay step only when notes
    /// exist and does not play the extra track.
    /// </summary>
    void handleTouchOnNote(GameObject boxObj, int index, RaycastHit2D hit)
    {
        BoxBase bs = boxObj.GetComponent<BoxBase>();
        float posTouched = hit.point.y - boxObj.transform.position.y;
        if (bs.touchedBox(posTouched, boxsContainer.transform.position.y))
        {
            ArrayList listNote = bs.getListNotes(posTouched);
            if (listNote.Count > 0)
            {
                bs.calculateDelay();
                playListSound(listNote, bs); // Change play sound to here. Avoid spamming sounds
            }
        }
        lastObjectTouched = boxObj;
    }

    void handleTouchOnNote(BoxBase boxBase,int index,Vector3 posTouched) {
         
        // Height of the touch above the box bottom, which is what touchedBox and getListNotes
        // take.
        float boxTouchedPos = posTouched.y - boxBase.transform.localPosition.y;               
        if (boxBase.touchedBox(boxTouchedPos, boxsContainer.transform.localPosition.y))
        {
            // Runs before playListSound so box.timeDelay already holds this play's offset.
            boxBase.calculateDelay();
            ArrayList listNote = boxBase.getListNotes(boxTouchedPos);
            if (listNote.Count > 0)
            {
                playListSound(listNote, boxBase); // Change play sound to here. Avoid spamming sounds
            }
            // The second track is played through the same path but quieter, because isExtra lowers
            // its volume.
            var listNotesExtra = boxBase.getListNotesTrack2(boxTouchedPos);
            if (listNotesExtra.Count > 0)
            {
                playListSound(listNotesExtra, boxBase, true); // Change play sound to here. Avoid spamming sounds
            }
        }
        lastObjectTouched = boxBase.gameObject;
    }
    /// <summary>
    /// Schedules a box's sound against the previous box's sound and stores the offset on
    /// boxBase.timeDelay, which playListSound adds to the base lead. For example, with boxSpeed 8,
    /// lastTimePlay 10.00, a height gap of 4 and now at 10.40: intended time is 10.50, timeDelay is
    /// 0.10, the step toward zero makes it 0.07, and lastTimePlay becomes 10.47.
    /// </summary>
    public void calculateDelay(BoxBase boxBase, string debugInfo)
    {
        if(lastBoxPlay != null)
        {
            float preDelay = 0;
            // The base lead that playListSound adds. The negative cap below keeps the total lead
            // from going below 0.001.
            float distanceTime = TIME_OFFSET_FIX * GetTrueSpeed() / boxSpeed;
            // Boxes less than one unit apart in height count as the same row, so the new box is
            // aimed at the previous box's moment.
            if (Mathf.Abs(boxBase.transform.localPosition.y - lastBoxPlay.lastPositionY) < 1)
            {
                preDelay = (timeDelay - lastTimePlay) + Time.timeSinceLevelLoad;
                timeDelay = lastTimePlay - Time.timeSinceLevelLoad;
            }
            else
            {
                // Travel time is the height gap divided by scroll speed, added to when the
                // previous box was scheduled.
                float currentIntendedTime = (lastTimePlay + (boxBase.transform.localPosition.y - lastBoxPlay.lastPositionY) / boxSpeed);
                preDelay = currentIntendedTime - Time.timeSinceLevelLoad;
                timeDelay = preDelay;
                if ((lastTimeHaveSound - Time.timeSinceLevelLoad) > TIME_RESET_DELAY)
                {
                    // Last time also using delay. so have to reset it to 0 after a time to prevent gap
                    timeDelay = 0;
                }

            }
            float absTimeDelay = Mathf.Abs(timeDelay);
            if (absTimeDelay > TIME_OFFSET_FIX_DELTA)
            {
                if (timeDelay > 0)
                    timeDelay -= TIME_OFFSET_FIX_DELTA;
                else
                    timeDelay += TIME_OFFSET_FIX_DELTA;
            }
            else
            {
                timeDelay = 0;
            }


            // Cap offset = - distanceTime
            if (timeDelay < - distanceTime)
            {
                timeDelay = -distanceTime + 0.001f;
            }
            lastTimePlay = (Time.timeSinceLevelLoad+timeDelay);
            boxBase.timeDelay = timeDelay;

        }
        else
        {
            
            // The first box after a reset sets the timeline to now without changing its own
            // timeDelay.
            lastTimePlay = Time.timeSinceLevelLoad;
        }

        lastBoxPlay = boxBase;
    }

    /// <summary>
    /// Reference speed. As boxSpeed rises above it, the GetTrueSpeed/boxSpeed ratio shrinks,
    /// shortening sound leads and note lengths. For example, with offsetSpeed 0 and boxSpeed 10 the
    /// ratio is 0.8.
    /// </summary>
    public float GetTrueSpeed()
    {
        return 8f + musicController.levelData.offsetSpeed;
    }
    /// <summary>
    /// Raycast variant of the hold handler, using world coordinates and skipping the delay step.
    /// </summary>
    void handleLongTouchedOnNote(GameObject boxObj, int index,RaycastHit2D hit)
    {
        BoxBase bs = boxObj.GetComponent<BoxBase>();
        if (bs.canTouchLong)
        {
            float posTouched = hit.point.y - boxObj.transform.position.y;
            bs.longTouchedBox(posTouched);
            ArrayList listNote = bs.getListNotes(posTouched);
            if (listNote.Count > 0)
            {
                playListSound(listNote, bs);
            }
        }
    }
    void handleLongTouchedOnNote(BoxBase boxBase, int index, Vector3 posTouched)
    {
        // Boxes that cannot be held ignore hold input. Otherwise longTouchedBox updates the hold,
        // and any notes the hold position has reached are played.
        if (boxBase.canTouchLong)
        {
            float boxTouchedPos = posTouched.y - boxBase.transform.localPosition.y;
            boxBase.longTouchedBox(boxTouchedPos);
            ArrayList listNote = boxBase.getListNotes(boxTouchedPos);
            if (listNote.Count > 0)
            {
                boxBase.calculateDelay();
                playListSound(listNote, boxBase);
            }
        }
    }

    /// <summary>
    /// Removing the box from touchedBoxs here keeps the loop in Update from calling touchEnd on it
    /// a second time in the same frame.
    /// </summary>
    void handleTouchEndOnNote(GameObject boxObj,int index)
    {
        if(boxObj != null)
        {
            BoxBase bs = boxObj.GetComponent<BoxBase>();
            bs.touchEnd();
            lastObjectTouched = null;
            if (touchedBoxs.Contains(boxObj))
            {
                touchedBoxs.Remove(boxObj);
            }
        }
    }
     

    public void playListSound(ArrayList listNote, BoxBase box, bool isExtra = false)
    {
        // For example, with GetTrueSpeed equal to boxSpeed and timeDelay 0, the sound waits 0.05
        // s. At 0.001 or less, the notes play immediately.
        float boxDelay = TIME_OFFSET_FIX * GetTrueSpeed() / boxSpeed + box.timeDelay;
        if (boxDelay <= 0.001)
        {
            foreach (MusicNoteData note in listNote)
            {
                playSound(note, isExtra);
            }
        }
        else
        {
            StartCoroutine(playListSoundCor(listNote, boxDelay, isExtra));
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay follows the game speed.
    /// </summary>
    IEnumerator playListSoundCor(ArrayList listNote, float delayTime, bool isExtra = false)
    {
        yield return new WaitForSeconds(delayTime);
        foreach (MusicNoteData note in listNote)
        {
            playSound(note, isExtra);
        }
    }


    /// <summary>
    /// Public single-note entry. It plays at 0.95 volume for one call and records when a sound last
    /// came from this path. The length is in milliseconds.
    /// </summary>
    public void playSound(int id, float length)
    {
        CurrentVol = 0.95f;
        _playSound(id, length, false);
        CurrentVol = Vol1;
        lastTimeHaveSound = Time.timeSinceLevelLoad;
    }
    void playSound(MusicNoteData note, bool isExtra = false)
    {
        // Note length is scaled by the speed ratio. For example, 500 ms at a ratio of 0.8 plays
        // for 400 ms.
        _playSound(note.id, note.noteLength * GetTrueSpeed() / boxSpeed, isExtra);
    }
    void _playSound(int id, float length, bool isExtra = false)
    {

        // -999 marks a silent note.
        if (id == -BOX_SQUARE_BONUS)
            return;
        GameObject soundPlayerObj = getSound();
        // A reused holder may still be sounding, so it is stopped before its clip changes.
        if (soundPlayerObj.GetComponent<AudioSource>().isPlaying)
        {
            soundPlayerObj.GetComponent<AudioSource>().Stop();
        }
         
        if (id >= START_INDEX_NOTE && id <= END_INDEX_NOTE)
        {
            soundPlayerObj.GetComponent<AudioSource>().pitch = 1;
            soundPlayerObj.GetComponent<AudioSource>().clip = ListNotesAudio[id - START_INDEX_NOTE];
        }
        else
        {
            Debug.LogWarning("PLAY UNWANT NOTE ID " + id);
            soundPlayerObj.GetComponent<AudioSource>().clip = Instrument1;
            // Ids outside the range repitch Instrument1 by semitones, 12 per doubling. For
            // example, id 12 with Inst1Offset -9 gives 2^((12-45+9)/12) = 2^-2 = 0.25.
            soundPlayerObj.GetComponent<AudioSource>().pitch = Mathf.Pow(2, ((id - 45 - Inst1Offset) / 12f));
        }

        // The extra track plays 0.4 lower. At Vol1 that is 0.45.
        soundPlayerObj.GetComponent<AudioSource>().volume = isExtra? CurrentVol-0.4f : CurrentVol;
        soundPlayerObj.GetComponent<AudioSource>().Play();
        StartCoroutine(backSoundToCache(soundPlayerObj, length));
    }
   
    // use for multi sound player
    IEnumerator backSoundToCache(GameObject soundObj, float length)
    {
        var sound = soundObj.GetComponent<AudioSource>();
        var timeLength = length / 1000f;
        yield return new WaitForSeconds(timeLength);
        // The tween is tagged with this controller so OnDestroy can kill any pending fades.
        sound.DOFade(0, 0.3f).SetId(this).OnComplete(() =>
        {
            soundsPool.backToCache(soundObj);
        });
    }

    /// <summary>
    /// Places one box of a row. The first box ever sits at a lane anchor. A row's first box stacks
    /// on the previous row's first box, for example at y 23 when that box sits at 20 with size 3.
    /// Later boxes in the row share that height.
    /// </summary>
    void generateBox(ArrayList listNote, ArrayList listNoteExtra, int numNote, float lengthNote, float speed, float sizeY, int index = 0)
    {

        GameObject gObj = getBox(numNote, sizeY);
        BoxBase bs = gObj.GetComponent<BoxBase>();

        var noteMinLength = musicController.levelData.minLength;
        // A zero length is replaced by the level's minimum length.
        lengthNote = lengthNote==0 ? noteMinLength : lengthNote; 

        float scaleY = sizeY;
        Vector3 pos;
        if (numBoxGen == 0)
        {
            pos = _getBoxPos(0);
        }
        else if(index == 0 )
        {
            pos = new Vector3(_getBoxPos(index).x, lastTransformNote.localPosition.y + lastScaleY , 1);
        }
        else
        {
            pos = new Vector3(_getBoxPos(index).x, lastTransformNote.localPosition.y, 1);
        }
        // Incremented before initBox, so box numbers start at 1.
        numBoxGen++;
      
        bs.initBox(numBoxGen, numNote, speed, lengthNote, listNote, listNoteExtra, pos);
        bs.setScaleBox(scaleY, numNote);
        // Only a row's first box becomes the anchor for the next row.
        if (index == 0)
        {
            lastTransformNote = gObj.transform;
            lastScaleY = scaleY;
        }
    }

    /// <summary>
    /// Picks a pool by kind: num 999 goes to bonus, and num BOX_SQUARE or sizeY below 4 goes to
    /// short, otherwise long. For example, num 2 with sizeY 3 is short and num 2 with sizeY 6 is
    /// long. New objects are parented to the container so they scroll with it.
    /// </summary>
    GameObject getBox(int numNote, float sizeY)
    {
        if (numNote == BOX_SQUARE_BONUS)
        {

            GameObject gObj = boxSquareBonusPool.getInCache();
            if (gObj == null)
            {
                gObj = Instantiate(boxSquareBonusPrefab);
                gObj.transform.SetParent(boxsContainer.transform);
                boxSquareBonusPool.cacheNew(gObj);
                BoxBase bs = gObj.GetComponent<BoxBase>();
                bs.setInfo(this, boxSquareBonusPool);
            }
            return gObj;
        }
        else if (numNote == BOX_SQUARE || sizeY < DEFAULT_BOX_SIZE_OF_NOTE_SINGLE)
        {
            GameObject gObj = boxSquarePool.getInCache();
            if (gObj == null)
            {
                gObj = Instantiate(boxSquarePrefab);
                gObj.transform.SetParent(boxsContainer.transform);
                boxSquarePool.cacheNew(gObj);
                BoxBase bs = gObj.GetComponent<BoxBase>();
                bs.setInfo(this, boxSquarePool);
            }
            return gObj;
        }
        else
        {
            GameObject gObj = boxSquareLongPool.getInCache();

            if (gObj == null)
            {
                gObj = Instantiate(boxSquareLongPrefab);

                gObj.transform.SetParent(boxsContainer.transform);
                boxSquareLongPool.cacheNew(gObj);
                BoxBase bs = gObj.GetComponent<BoxBase>();
                bs.setInfo(this, boxSquareLongPool);
            }
            return gObj;
        }

    }

    /// <summary>
    /// Called by boxes as they come on screen, and feeds the look-ahead in playMusic.
    /// </summary>
    public void countBoxInScreen()
    {
        numBoxInScreen++;
    }

    /// <summary>
    /// Each pass may raise the star level, which adds one to the speed and swaps the background.
    /// When every box spawned this round has passed, play moves from a round to bonus time or from
    /// bonus time to the next round.
    /// </summary>
    public void countBoxPass()
    {

        numBoxPass++;
        if (!isBonusTime)
        {
            totalNumBoxPass++;
        }
        int starTemp = getGameStarByNotePass(totalNumBoxPass);
        if (starTemp > currentStar)
        {
            currentStar = starTemp;

            updateNumStarUI(getGameStarByNotePass(totalNumBoxPass));
            updateEffectByStar(currentStar);
            
            boxSpeed++;
            // Backgrounds are indexed by star, so entry 0 is the one replay restores.
            if (spriteBackgrounds.Length > starTemp && imageBackground != null)
            {
                imageBackground.sprite = spriteBackgrounds[starTemp];
            }
        }
        
        if (numBoxPass == numBoxGen)
        {
            if (isBonusTime)
            {
                startNextRound();
            }
            else
            {
                startBonusTime();
            }
        }
    }

    /// <summary>
    /// Lanes are 0 to 3. A row's first box retries until it avoids both lanes of the previous row,
    /// so previous lanes 1 and 3 leave only 0 or 2. Later boxes are drawn from the other half,
    /// lanes 0-1 versus 2-3, and must also avoid the first box's lane.
    /// </summary>
    Vector3 _getBoxPos(int index = 0)
    {
        int nextIndex;
        {
            if (index == 0)
            {
                nextIndex = UnityEngine.Random.Range(0, 4);
                while (nextIndex == lastBoxPos1 || nextIndex == lastBoxPos2)
                {
                    nextIndex = UnityEngine.Random.Range(0, 4);
                }
                currentBoxPos1 = nextIndex;
            }
            else
            {
                if (currentBoxPos1 < 2)
                {
                    nextIndex = UnityEngine.Random.Range(2, 4);
                }
                else
                {
                    nextIndex = UnityEngine.Random.Range(0, 2);
                }

                while (nextIndex == lastBoxPos1 || nextIndex == lastBoxPos2 || nextIndex == currentBoxPos1)
                {
                    if (currentBoxPos1 < 2)
                    {
                        nextIndex = UnityEngine.Random.Range(2, 4);
                    }
                    else
                    {
                        nextIndex = UnityEngine.Random.Range(0, 2);
                    }
                }
                currentBoxPos2 = nextIndex;
            }
        }

        return defaulBoxPos[nextIndex].localPosition;
    }

    public bool isPlaying()
    {
        return gameState == GAME_STATE.PLAYING;
    }
    public bool isPreparing()
    {
        return gameState == GAME_STATE.PREPARING;
    }
    /// <summary>
    /// Works in world coordinates. It looks for a short box, then a long one, whose vertical span
    /// contains the tap and a lane whose window of 0.78 on either side contains the tap's x. The
    /// first match triggers the failure, with the marker drawn in that lane at the box's height.
    /// </summary>
    public void showPreGameOver(Vector2 mousePos2D)
    {

        foreach (GameObject boxObj in boxSquarePool.listInUse)
        {
            if (boxObj.transform.position.y <= mousePos2D.y &&
                boxObj.transform.position.y + boxObj.transform.localScale.y > mousePos2D.y)
            {

                for (int j = 0; j < defaulBoxPos.Length; j++)
                {
                    Transform child = defaulBoxPos[j];
                    if (mousePos2D.x >= child.position.x - 0.78f && mousePos2D.x < child.position.x + 0.78f)
                    {
                        gameState = GAME_STATE.PRE_GAME_OVER;
                        CurrentVol = 1;
                        // Fail sound at full volume for 2000 ms, with the volume restored
                        // afterwards.
                        _playSound(NOTE_SOUND_FAIL_ID, 2000);
                        CurrentVol = Vol1;
                        boxSelectedFail.showBoxSelectedFail(this, new Vector3(boxSelectedFail.transform.localScale.x, boxObj.transform.localScale.y, boxObj.transform.localScale.z), new Vector3(child.position.x, boxObj.transform.position.y, boxObj.transform.position.z));
                        return;
                    }
                }
            }
        }

        foreach (GameObject boxObj in boxSquareLongPool.listInUse)
        {
            var boxBase = boxObj.GetComponent<BoxBase>();
            // Long boxes use their back object's scale as their height.
            if (boxObj.transform.position.y <= mousePos2D.y &&
                boxObj.transform.position.y + boxBase.backObj.transform.localScale.y > mousePos2D.y)
            {
                for (int j = 0; j < defaulBoxPos.Length; j++)
                {
                    Transform child = defaulBoxPos[j];
                    if (mousePos2D.x >= child.position.x - 0.78f && mousePos2D.x < child.position.x + 0.78f)
                    {
                        gameState = GAME_STATE.PRE_GAME_OVER;
                        CurrentVol = 1;
                        _playSound(NOTE_SOUND_FAIL_ID, 2000);
                        CurrentVol = Vol1;

                        boxSelectedFail.showBoxSelectedFail(this, new Vector3(boxSelectedFail.transform.localScale.x, boxBase.backObj.transform.localScale.y, boxObj.transform.localScale.z), new Vector3(child.position.x, boxObj.transform.position.y, boxObj.transform.position.z));
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Enters PRE_GAME_OVER for a box that was not played. It moves the container and every box 3
    /// units up over 2 seconds, plays the fail sound at the current volume and outlines the box.
    /// </summary>
    public void showPreGameOverByNoteOver(GameObject boxObj, bool isLongNote)
    {
        gameState = GAME_STATE.PRE_GAME_OVER;
        iTween.MoveTo(boxsContainer, boxsContainer.transform.position + 3 * Vector3.up, 2f);

        _playSound(NOTE_SOUND_FAIL_ID, 2000);
        if (isLongNote)
        {
            BoxBase boxBase = boxObj.GetComponent<BoxBase>();
            boxSelectedFail.showBoxSelectedFail(this, boxBase.backObj.transform.localScale, boxObj.transform.position);
        }
        else
        {
            boxSelectedFail.showBoxSelectedFail(this, boxObj.transform.localScale, boxObj.transform.position);
        }

    }
    /// <summary>
    /// Reports the song, score, star level from totalNumBoxPass and final speed, and clears the
    /// floating score texts.
    /// </summary>
    public void gameOver()
    {
        Debug.Log("GameOver");
        gameState = GAME_STATE.GAME_OVER;
        updateNumStarUI(0);
        updateEffectByStar(0);
        boxNumPool.deleteAllCurrent();

        GameStatic.ins.mainUI.showGameOver(musicController.levelData.songName, score, getGameStarByNotePass(totalNumBoxPass),
            musicController.levelData.songID, boxSpeed);
       
    }

    /// <summary>
    /// Full restart: speed back to base, pool objects destroyed rather than cached, and score,
    /// stars, round and revival count zeroed. The start button comes back.
    /// </summary>
    public void replay()
    {
        resetSpeed();

        _resetBox(true);
        currentRound = 1;
        currentStar = 0;
        score = 0;
        totalNumBoxPass = 0;

        if(imageBackground != null && spriteBackgrounds.Length > 0)
        {
            imageBackground.sprite = spriteBackgrounds[0];
        }

        buttonStart.SetActive(true);
        GameStatic.ins.mainUI.updateScore(score);
        GameStatic.ins.mainUI.updateBottomInfo(musicController.levelData.songName, musicController.levelData.songID);

        UserLocalData.countNumberTimePlaySongs();
        GameStatic.ins.numberRevival = 0;
        // Clearing lastBoxPlay makes the next calculateDelay start a fresh timeline.
        lastBoxPlay = null;
        safePositionY = -1000;
    }

    public void resetSpeed()
    {
        // For example, with offsetSpeed 0 this gives 9 - 1 = 8.
        boxSpeed = (DEFAULT_BOX_SPEED +  musicController.levelData.offsetSpeed) -1;
    }
    /// <summary>
    /// Restarts after a failure. It zeroes the clock, retires touched boxes, finds the lowest
    /// untouched box, and moves the container by the gap between that box's world y and lane 0's
    /// anchor. For example, a box at 1.5 and an anchor at -3 put the container at y -4.5.
    /// </summary>
    public void revival()
    {

        GameStatic.ins.numberRevival++;
        if (buttonStart == null)
        {
            // The start button reference is looked up again by path when it is missing.
            buttonStart = GameObject.Find("Canvas").transform.Find("GameContainer/ButtonStart").gameObject;
        }
        buttonStart.SetActive(true);
        currentTimeMusic = 0;
        // -1 marks that no untouched box has been found yet. The same value carries over from the
        // short pool into the long pool search.
        float lastPositionBottom = -1;
        ArrayList listNotesWillDestroy = new ArrayList();
        foreach (GameObject boxObj in boxSquarePool.listInUse)
        {
            if (lastPositionBottom == -1 && !boxObj.GetComponent<BoxBase>().isTouched)
            {
                lastPositionBottom = boxObj.transform.position.y;
            }
            else if (!boxObj.GetComponent<BoxBase>().isTouched && boxObj.transform.position.y < lastPositionBottom)
            {
                lastPositionBottom = boxObj.transform.position.y;
            }
            else if (boxObj.GetComponent<BoxBase>().isTouched)
            {
                listNotesWillDestroy.Add(boxObj);
            }
        }
        foreach (GameObject boxObj in listNotesWillDestroy)
        {
            if (boxObj == null) continue;
            boxObj.GetComponent<BoxBase>().endMoving();
        }

        listNotesWillDestroy = new ArrayList();
        foreach (GameObject boxObj in boxSquareLongPool.listInUse)
        {
            if (lastPositionBottom == -1 && !boxObj.GetComponent<BoxBase>().isTouched)
            {
                lastPositionBottom = boxObj.transform.position.y;
            }
            else if (!boxObj.GetComponent<BoxBase>().isTouched && boxObj.transform.position.y < lastPositionBottom)
            {
                lastPositionBottom = boxObj.transform.position.y;
            }
            else if (boxObj.GetComponent<BoxBase>().isTouched)
            {
                listNotesWillDestroy.Add(boxObj);
            }
        }
        foreach (GameObject boxObj in listNotesWillDestroy)
        {
            if (boxObj == null) continue;
            boxObj.GetComponent<BoxBase>().endMoving();
        }

        float distance = Mathf.Abs(lastPositionBottom - defaulBoxPos[0].position.y);
        boxsContainer.transform.position = new Vector3(boxsContainer.transform.position.x, -distance,
            boxsContainer.transform.position.z);
        lastBoxPlay = null;
    }

    /// <summary>
    /// With isDestroy, pooled objects are destroyed; otherwise they are returned to their pools. In
    /// both cases the song data, counters, container position, safe line and held-box list are
    /// reset.
    /// </summary>
    void _resetBox(bool isDestroy = false)
    {
        if (isDestroy)
        {
            boxSquareBonusPool.destroyAll();
            boxSquarePool.destroyAll();
            boxSquareLongPool.destroyAll();
            boxNumPool.destroyAll();
        }
        else
        {
            boxSquareBonusPool.deleteAllCurrent();
            boxSquarePool.deleteAllCurrent();
            boxSquareLongPool.deleteAllCurrent();
            boxNumPool.deleteAllCurrent();
        }

        musicController.resetData();

        currentTimeMusic = 0;
        numBoxGen = 0;
        numBoxPass = 0;
        numBoxInScreen = 0;
        boxsContainer.transform.localPosition = Vector3.zero;
        safePositionY = -1000;
        touchedBoxs.Clear();
    }

    /// <summary>
    /// Resets each active box, then returns them all to the pool.
    /// </summary>
    void _resetNote(PoolGameObject pool)
    {
        foreach (GameObject boxObj in pool.listInUse)
        {
            var nb = boxObj.GetComponent<BoxBase>();
            nb.reset();
        }
        pool.deleteAllCurrent();
    }

    /// <summary>
    /// Entry point for a song. It creates the MusicController that the rest of the class reads,
    /// restores normal time scale, runs replay and clears the star display.
    /// </summary>
    public void initGame(string songID)
    {
        musicController = new MusicController(songID, this);
        changeGameSpeed(1);
        replay();
        updateNumStarUI(0);
        updateEffectByStar(0);
    }

    public void loadOldGame()
    {

    }

    public void updateScore(int score)
    {
        this.score = score;
        GameStatic.ins.mainUI.updateScore(score, true);
    }

    /// <summary>
    /// Takes or creates a floating "+score" text, attaches it to the box and stores it on the box.
    /// </summary>
    public void playAddScoreText(BoxBase target, int score)
    {
        GameObject gObj = boxNumPool.getInCache();
        if (gObj == null)
        {
            gObj = Instantiate(boxNumTxtPrefab, GameStatic.ins.boxScoreArea);
            boxNumPool.cacheNew(gObj);

        }

        HoveringText hoverText = gObj.GetComponent<HoveringText>();
        hoverText.setCamera(mainCamera);
        hoverText.gameObject.SetActive(true);
        hoverText.setTarget(target);
        hoverText.guiText.text = "+" + score;
        target.scoreText = hoverText;
    }

    /// <summary>
    /// Plays a pooled particle effect at the position and returns it to the pool after one second.
    /// </summary>
    public void addTouchEffect(Vector3 positon)
    {
        GameObject gObj = touchEffectPool.getInCache();

        if (gObj == null)
        {

            gObj = Instantiate(touchEffectPrefab);
            touchEffectPool.cacheNew(gObj);

        }
        gObj.transform.localPosition = positon;
        gObj.GetComponent<ParticleSystem>().Play();
        StartCoroutine(backToPoolEffect(gObj));
    }
    /// <summary>
    /// A single WaitForSeconds is shared by every effect coroutine.
    /// </summary>
    WaitForSeconds waitTouchEffect = new WaitForSeconds(1f);
    IEnumerator backToPoolEffect(GameObject g)
    {
        yield return waitTouchEffect;

        touchEffectPool.backToCache(g);
    }

    /// <summary>
    /// State 0 skips the countdown by putting the clock at the threshold, so scrolling starts on
    /// the next frame. A positive state runs the countdown while the clock counts up from its reset
    /// value.
    /// </summary>
    public void startGame(int state = 0)
    {
        gameState = GAME_STATE.PLAYING;
        buttonStart.SetActive(false);
        isStartGame = true;
        GameStatic.ins.mainUI.bottomInfo.SetActive(false);
        if (state > 0)
        {
            StartCoroutine(_playPreGame(state));
        }
        else
        {
            currentTimeMusic = timeWaitBeforStart;
        }
    }

    /// <summary>
    /// True once the box bottom is at least sizeY below the line, meaning the whole box has left.
    /// For example, with the line at -4 and sizeY 2, this happens at y -6 or lower.
    /// </summary>
    public bool isTriggerExitBottom1(BoxBase boxBase)
    {
        return (bottom1Transform.localPosition.y - boxBase.transform.position.y) >= boxBase.sizeY;
    }

    /// <summary>
    /// True once the box bottom has reached the bottom line. The next method does the same for the
    /// top line.
    /// </summary>
    public bool isTriggerEnterBottom1(BoxBase boxBase)
    {
        return bottom1Transform.localPosition.y >= boxBase.transform.position.y;
    }
    public bool isTriggerEnterTop(BoxBase boxBase)
    {
        return topTransform.localPosition.y >= boxBase.transform.position.y;
    }

    IEnumerator _playPreGame(int state)
    {
        yield return new WaitForEndOfFrame(); // Delay 1 frame to avoid "Get last position" at song change rounds
        startTimeCountDown.gameObject.SetActive(true);
        // Counts down timeWaitBeforStart - 1 seconds. At zero it fixes the text to "Start", and
        // when finished it hides the overlay one second later and sets PLAYING.
        startTimeCountDown.StartRun(timeWaitBeforStart - 1, (bool done) =>
        {
            StartCoroutine(startDisableTimeCountDown(1));
        }, (int sec) =>
        {
            if (sec == 0)
            {
                startTimeCountDown.setUpdateTextFlag(false);
                startTimeCountDown.setText("Start");
            }

        });

        if (state == NEXT_ROUND_STATE)
        {
            numRoundText.gameObject.SetActive(true);
            buttonStart.SetActive(false);
            // Rounds after 3 show "Endless". For example, round 2 shows "Round 2" and round 4
            // shows "Endless".
            numRoundText.text = currentRound > 3 ? "Endless" : "Round " + currentRound;
        }
        else if (state == NEXT_BONUS_TIME)
        {

            numRoundText.gameObject.SetActive(true);
            buttonStart.SetActive(false);
            numRoundText.text = "Bonus Time";
        }
    }

    /// <summary>
    /// Stars 1 to 3 each enable only their own indicator and return it. Any other value hides all
    /// three and returns null.
    /// </summary>
    GameObject updateNumStarUI(int star)
    {
        Debug.Log("updateNumStarUI " + star);
        if (star == 1)
        {
            numStar1.SetActive(true);
            numStar2.SetActive(false);
            numStar3.SetActive(false);

            return numStar1;
        }
        else if (star == 2)
        {
            numStar1.SetActive(false);
            numStar2.SetActive(true);
            numStar3.SetActive(false);
            return numStar2;
        }
        else if (star == 3)
        {
            numStar1.SetActive(false);
            numStar2.SetActive(false);
            numStar3.SetActive(true);
            return numStar3;
        }
        else
        {
            numStar1.SetActive(false);
            numStar2.SetActive(false);
            numStar3.SetActive(false);
            return null;
        }
    }

    /// <summary>
    /// Snow is always on, bubbles start at one star and the star effect at two.
    /// </summary>
    void updateEffectByStar(int star)
    {
        if (star >= 2)
        {
            effectStar.SetActive(true);
            effectBubble.SetActive(true);
            effectSnow.SetActive(true);
        }
        else if (star == 1)
        {
            effectStar.SetActive(false);
            effectBubble.SetActive(true);
            effectSnow.SetActive(true);
        }
        else
        {
            effectStar.SetActive(false);
            effectBubble.SetActive(false);
            effectSnow.SetActive(true);
        }
    }

    /// <summary>
    /// Waits the given time in scaled seconds, then hides the countdown and banner and starts play.
    /// </summary>
    IEnumerator startDisableTimeCountDown(float ms)
    {
        yield return new WaitForSeconds(ms);
        startTimeCountDown.gameObject.SetActive(false);
        numRoundText.gameObject.SetActive(false);
        gameState = GAME_STATE.PLAYING;
    }

    void OnDestroy()
    {
        // Kills the fades started by backSoundToCache so their callbacks do not run after this
        // controller is destroyed.
        DOTween.Kill(this);
    }

    /// <summary>
    /// Score thresholds: three stars is inclusive, while two and one need to strictly exceed their
    /// thresholds. For example, a score equal to scoreStar2 but above scoreStar1 gives 1.
    /// </summary>
    int getGameStar(int score)
    {
        if (score >= musicController.levelData.scoreStar3)
        {

            return 3;
        }
        else if (score > musicController.levelData.scoreStar2)
        {

            return 2;
        }
        else if (score > musicController.levelData.scoreStar1)
        {

            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// All thresholds are inclusive. For example, with thresholds 50, 100 and 150, exactly 100
    /// passes gives 2.
    /// </summary>
    int getGameStarByNotePass(int numNote)
    {
        if (numNote >= musicController.levelData.numberNoteStar3)
        {

            return 3;
        }
        else if (numNote >= musicController.levelData.numberNoteStar2)
        {

            return 2;
        }
        else if (numNote >= musicController.levelData.numberNoteStar1)
        {

            return 1;
        }
        else
        {
            return 0;
        }
    }

}
