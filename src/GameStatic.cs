/*
 * Keeps one scene-wide instance that routes the Escape key between screens and stores almost all
 * persistent player state in PlayerPrefs, under fixed keys or keys with a song ID appended. On
 * Awake it sets the static reference, bumps the play counter, enables the GSM component only past
 * a session threshold, and runs the song-unlock pass once per song data version. That pass marks
 * songs unlocked from the default list, star scores, the preceding song, ad counts and segment
 * thresholds. Song lookups walk songData.listSong in order, so that list's order defines
 * "previous", "next" and which songs come after another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using SimpleJSON;

public class GameStatic : MonoBehaviour {

    /// <summary>
    /// Static handle to the latest instance whose Awake ran; getFirstSongLock reads unlock state
    /// through it rather than through this.
    /// </summary>
    public static GameStatic ins = null;

    public enum GAME_SCREEN {
        MAIN_MENU_SCREEN,
        GAME_SCREEN
    }
    /// <summary>
    /// Written only by the authentication callback; a failed attempt leaves it false, so a later
    /// ConnectToGooglePlayService call tries again.
    /// </summary>
    public static bool IsConnectedGooglePlayService;
    /// <summary>
    /// Not assigned here; Update reads it to decide what Escape does.
    /// </summary>
    public GAME_SCREEN currentScreen;

    public MainUI mainUI;
    public Transform boxScoreArea;
    public GameController gameController;
    public StoreController storeController;
    public Tutorial tutorial;
    public AdsModule adsPopup;
    public bool isFirstTime, isShowCustomAds;

    public int numberRevival = 0;

    public SongData songData;

    public RatePopup ratePopup;

    public GameObject toastPool;

    // Use this for initialization
    void Awake () {
        // Assigned before any other step of Awake so the instance is reachable as early as
        // possible.
        ins = this;
        isFirstTime = true;
        GSM.checkInit();
        UserLocalData.countNumberTimePlayGame();
        // The component is enabled only when the stored count is strictly greater than the
        // threshold; a count equal to it keeps it disabled for that session.
        if (UserLocalData.getNumberTimePlayGame() > GameConfig.NUMBER_TIME_PLAY_GAME_TO_LOGIN_GS) {
            GetComponent<GSM>().enabled = true;
        }
        else {
            GetComponent<GSM>().enabled = false;
        }
        // Does real work only when the stored setup version is below GameConfig.SONG_DATA_VERSION.
        checkAndUpdateListSong();
    }

    // Update is called once per frame
    void Update () {
        // In the game screen, Escape in PREPARING returns to the menu, while in GAME_OVER it steps
        // back one layer: revival dialog to results, or results to menu; other states ignore it.
        // On the main menu it asks mainUI to quit.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (currentScreen == GAME_SCREEN.GAME_SCREEN) {
                if (gameController.gameState == GameController.GAME_STATE.PREPARING) {
                    mainUI.showMainMenu();
                }
                else if (gameController.gameState == GameController.GAME_STATE.GAME_OVER) {
                    if (mainUI.gameResult.isShowRevivalDialog()) {
                        mainUI.gameResult.hideRevivalDialog();
                        mainUI.gameResult.showGameResult();
                    }
                    else if (mainUI.gameResult.isShowGameResult()) {
                        mainUI.gameResult.hideGameResult();
                        mainUI.showMainMenu();
                    }
                }
            }
            else if (currentScreen == GAME_SCREEN.MAIN_MENU_SCREEN) {
                mainUI.quitGame();
            }
        }
        // In debug or auto-play builds, C wipes every PlayerPrefs key, resetting unlocks, scores,
        // currency and the song setup version together.
        if (GameConfig.DEBUG || GameConfig.AUTO_PLAY) { 
            if (Input.GetKeyDown(KeyCode.C)) {
                PlayerPrefs.DeleteAll();
            }
        }  
    }

    /// <summary>
    /// Authentication completes asynchronously, so the flag stays false until the callback fires,
    /// and a second call made before then starts another attempt.
    /// </summary>
    public static void ConnectToGooglePlayService() {
        if (!IsConnectedGooglePlayService) {
            Social.localUser.Authenticate((bool success) => {
                Debug.Log("Connected to google play service :: " + success);
                IsConnectedGooglePlayService = success;
            });
        }
    }

    public static void postScore(int score, int number) {
    }

    public void setGameConfig(string config) {
        PlayerPrefs.SetString("game_config", config);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns an empty string when no config has been stored.
    /// </summary>
    public static string getGameConfig() {
        return PlayerPrefs.GetString("game_config", string.Empty);
    }

    /// <summary>
    /// The version is recorded before the null check, so a null songData still marks this version
    /// as set up. The first loop walks songs in list order and counts every unlocked song. The
    /// second loop unlocks more by ad count or stars against segment thresholds based on the
    /// running count, so each unlock there can raise the requirement for songs later in the list.
    /// </summary>
    private void checkAndUpdateListSong() {
        if (!isSetupStatusListSong(GameConfig.SONG_DATA_VERSION)) {
            setupStatusListSong(GameConfig.SONG_DATA_VERSION);
            if (songData == null) {
                Debug.LogError("Song Data is null");
                return;
            }
            int numSongUnlock = 0;
            foreach (Song song in songData.listSong) {
                // numSongUnlock ends the first loop as the number of unlocked songs and feeds the
                // segment lookups below.
                if (CommonFunction.checkArrayContainString(ListSongController.listSongIdsDefaultUnlock, song.id)) {
                    setSongStatus(song.id, 1);
                    numSongUnlock++;
                }
                else if (getHighScoreStar(song.id) >= GameConfig.NUMBER_STAR_TO_UNLOCK_SONG) {
                    setSongStatus(song.id, 1);
                    numSongUnlock++;
                }
                else if (isSongUnlock(song.id)) {
                    numSongUnlock++;
                }
                else {
                    // This tests the previous song's stars, not its unlock flag, so unlocking one
                    // song here does not cascade to the next. The first song in the list has no
                    // previous song and gets null.
                    Song previousSong = getPreviousSong(song.id);
                    if (previousSong != null && getHighScoreStar(previousSong.id) >= GameConfig.NUMBER_STAR_TO_UNLOCK_SONG) {
                        setSongStatus(song.id, 1);
                        numSongUnlock++;
                    }
                }
            }
            // unlock by ads
            foreach (Song song in songData.listSong) {
                // Example, for a table such as {5,2},{10,4} with 6 songs unlocked: 6<5 fails and
                // 6<10 holds, so the song needs 4 ads.
                if (!isSongUnlock(song.id) && getNumberAdsOfSong(song.id) >= getNumberAdsNeedToUnLock(numSongUnlock)) {
                    setSongStatus(song.id, 1);
                    numSongUnlock++;
                }
                else if (!isSongUnlock(song.id) && getHighScoreStar(song.id) >= getNumberStarNeedToUnLock(numSongUnlock)) {
                    setSongStatus(song.id, 1);
                    numSongUnlock++;
                }

            }
        }
    }

    /// <summary>
    /// A linear scan that returns the first song with a matching ID, or null when none matches.
    /// </summary>
    public Song getSongByID(string songID) {
        foreach (Song song in songData.listSong) {
            if (song.id.Equals(songID)) {
                return song;
            }
        }
        return null;
    }

    /// <summary>
    /// Starting at index 1 means the first song, or an unknown ID, yields null.
    /// </summary>
    public Song getPreviousSong(string songID) {
        for (int i = 1; i < songData.listSong.Count; i++) {
            Song song = songData.listSong[i];
            if (song.id.Equals(songID)) {
                return songData.listSong[i - 1];
            }
        }
        return null;
    }

    public Song getNextSong(string songID) {
        // Stopping one short of the end means the last song, or an unknown ID, yields null.
        for (int i = 0; i < songData.listSong.Count - 1; i++) {
            Song song = songData.listSong[i];
            if (song.id.Equals(songID)) {
                return songData.listSong[i + 1];
            }
        }
        return null;
    }
 
    /// <summary>
    /// Returns the index just before the first locked song. For example, with states unlocked,
    /// unlocked, locked it returns 1. It returns 0 when the first song is locked or when every song
    /// is unlocked.
    /// </summary>
    public int getFirstSongLock() {
        for (int i = 0; i < songData.listSong.Count; i++) {
            if (!ins.isSongUnlock(songData.listSong[i].id)) {
                if (i == 0) {
                    return 0;
                }
                return i - 1;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Builds a fresh list in listSong order; the caller may modify it freely.
    /// </summary>
    public List<Song> getListSongLocked() {
        List<Song> listSongLockes = new List<Song>();
        foreach (Song song in songData.listSong) {
            if (!isSongUnlock(song.id)) {
                listSongLockes.Add(song);
            }
        }
        return listSongLockes;
    }

    /// <summary>
    /// Builds a fresh list in listSong order containing only unlocked songs.
    /// </summary>
    public List<Song> getListSongUnLocked() {
        List<Song> listSongUnlockes = new List<Song>();
        foreach (Song song in songData.listSong) {
            if (isSongUnlock(song.id)) {
                listSongUnlockes.Add(song);
            }
        }
        return listSongUnlockes;
    }

    /// <summary>
    /// A song counts as available when its ID is in the built-in list or when ImageDownloader
    /// reports a level file at /Level/&lt;id&gt;.json.
    /// </summary>
    public bool hasSongData(string songID) {

        if (CommonFunction.checkArrayContainString(ListSongController.listSongIds, songID)) {
            return true;
        }

        string levelPath = "/Level/" + songID + ".json";
        if (ImageDownloader.isFileExist(levelPath)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each row holds an upper bound on the unlocked count and the ads required, and the first row
    /// whose bound exceeds the count wins. Rows therefore need ascending bounds, and counts beyond
    /// the last row fall back to NUMBER_ADS_TO_UNLOCK_SONG.
    /// </summary>
    public int getNumberAdsNeedToUnLock(int numberSongUnlock) {
        for (int i = 0; i < GameConfig.NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT.GetLength(0); i++) {
            if (numberSongUnlock < GameConfig.NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT[i, 0]) {
                return GameConfig.NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT[i, 1];
            }
        }
        return GameConfig.NUMBER_ADS_TO_UNLOCK_SONG;
    }

    /// <summary>
    /// Uses the same row rule as getNumberAdsNeedToUnLock, but returns the stars required, with
    /// NUMBER_STAR_TO_UNLOCK_SONG as the fallback.
    /// </summary>
    public int getNumberStarNeedToUnLock(int numberSongUnlock) {
        for (int i = 0; i < GameConfig.NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT.GetLength(0); i++) {
            if (numberSongUnlock < GameConfig.NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT[i, 0]) {
                return GameConfig.NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT[i, 1];
            }
        }
        return GameConfig.NUMBER_STAR_TO_UNLOCK_SONG;
    }

    /// <summary>
    /// Picks uniformly among locked songs, because Range's integer upper bound is exclusive. It
    /// then updates the unlock flag, the recent-unlock window and the total counter, and optionally
    /// shows the popup before reloading the list. It does nothing when no song is locked.
    /// </summary>
    public void unlockRandomSong(bool showUnlockSong = true) {
        List<Song> songsLock = getListSongLocked();
        if (songsLock.Count > 0) {
            int songIdx = UnityEngine.Random.Range(0, songsLock.Count);
            Song song = songsLock[songIdx];
            // Set before checkAndShowUnlockSong and the list reload are called.
            mainUI.unlockSongID = song.id;
            setSongStatus(song.id, 1);
            setLastSongsUnlock(song.id);
            countTotalNumberSongUnlock();
            if (showUnlockSong)
                mainUI.checkAndShowUnlockSong();
            mainUI.listSongController.reload();
        }
    }

    /// <summary>
    /// Collects locked song IDs that appear after currentSongID, up to numSong of them; songs
    /// before it are never taken. Example: for A, B, C, D with C and D locked, current A and
    /// numSong 1, it returns [C]. An unknown current ID gives an empty list. A numSong of 0 also
    /// returns empty, and a negative numSong never reaches 0, so it returns every locked song after
    /// the current one.
    /// </summary>
    public List<string> getListSongIDToUnlock(string currentSongID, int numSong) {
        List<string> listSongID = new List<string>();
        bool foundCurrentSong = false;
        foreach (Song song in songData.listSong) {
            if (song.id == currentSongID) {
                foundCurrentSong = true;
                continue;
            }
            if (foundCurrentSong && !isSongUnlock(song.id)) {
                listSongID.Add(song.id);
                numSong--;
            }
            if (numSong == 0) {
                return listSongID;
            }
        }
        return listSongID;
    }

    public void saveGameData() {
    }

    /// <summary>
    /// canContinue treats any stored non-empty string as a game that can be resumed.
    /// </summary>
    public static void saveGameData(string mapData) {
        PlayerPrefs.SetString("game_data", mapData);
        PlayerPrefs.Save();
    }

    public static string getGameData() {
        return PlayerPrefs.GetString("game_data", string.Empty);
    }

    public static bool canContinue() {
        return !getGameData().Equals(string.Empty);
    }

    /// <summary>
    /// Writes only a strictly higher score and reports whether it did, so a tie returns false.
    /// </summary>
    public static bool saveHighScore(string song, int score) {
        if (getHighScore(song) < score) {
            PlayerPrefs.SetInt("high_score_" + song, score);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }


    public static int getHighScore(string song) {
        return PlayerPrefs.GetInt("high_score_" + song, 0);
    }

    /// <summary>
    /// Stars are capped at 3. Values at or below the stored best, including negatives, are never
    /// written, because the stored default is 0.
    /// </summary>
    public static bool saveHighScoreStar(string song, int star) {
        if (star > 3) {
            star = 3;
        }
        if (getHighScoreStar(song) < star) {
            PlayerPrefs.SetInt("high_score_star_" + song, star);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }


    public static int getHighScoreStar(string song) {
        return PlayerPrefs.GetInt("high_score_star_" + song, 0);
    }

    /// <summary>
    /// Uses the same strictly-greater rule as saveHighScore, for a single global value.
    /// </summary>
    public static bool saveHighNumber(int number) {
        if (getHighNumber() < number) {
            PlayerPrefs.SetInt("high_number", number);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    public static int getHighNumber() {
        return PlayerPrefs.GetInt("high_number", 0);
    }

    public static void setTutorial(int tutorial) {
        PlayerPrefs.SetInt("tutorial", tutorial);
        PlayerPrefs.Save();
    }

    public static bool isTutorial() {
        // Only a stored value of exactly 1 counts as set.
        return PlayerPrefs.GetInt("tutorial", 0) == 1;
    }

    public static void saveBallSelected(int ballID) {
        PlayerPrefs.SetInt("ball_id", ballID);
        PlayerPrefs.Save();
    }

    public static int getBallSelected() {
        return PlayerPrefs.GetInt("ball_id", 0);
    }

    public static void unLockBall(int ballID) {
        PlayerPrefs.SetInt("unlock_ball_" + ballID, 1); //0: locked - 1: unlocked
        PlayerPrefs.Save();
    }

    public static bool isUnlockBall(int ballID) {
        return PlayerPrefs.GetInt("unlock_ball_" + ballID, 0) == 1;
    }

    public static void saveMusicSetting(bool isEnale) {
        PlayerPrefs.SetInt("music", isEnale ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool isMusicEnale() {
        // Defaults to 1, so music is on before any setting is saved.
        return PlayerPrefs.GetInt("music", 1) == 1;
    }

    public static void saveSoundSetting(bool isEnable) {
        PlayerPrefs.SetInt("sound", isEnable ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool isSoundEnale() {
        // Defaults to 1, so sound is on before any setting is saved.
        return PlayerPrefs.GetInt("sound", 1) == 1;
    }

    /// <summary>
    /// Adds num, which may be negative, writes the total back and returns it; no lower bound is
    /// enforced.
    /// </summary>
    public static int addDiamond(int num) {
        int total = getNumDiamond() + num;
        PlayerPrefs.SetInt("num_diamond", total);
        PlayerPrefs.Save();
        return total;
    }

    public static int getNumDiamond() {
        return PlayerPrefs.GetInt("num_diamond", 0);
    }

    public void setRemoveAdsFlag(int isRemoveAds) {
        PlayerPrefs.SetInt("remove_ads", isRemoveAds);
        PlayerPrefs.Save();
    }

    public static bool isRemoveAds() {
        // Any stored value of 1 or more counts as ads removed.
        return PlayerPrefs.GetInt("remove_ads", 0) >= 1;
    }

    public void setNumberSongClient(int numberSong) {
        PlayerPrefs.SetInt("number_song_client", numberSong);
        PlayerPrefs.Save();
    }

    public int getNumberSongClient() {
        // Falls back to GameConfig.NUMBER_SONG_OFFLINE when nothing has been stored.
        return PlayerPrefs.GetInt("number_song_client", GameConfig.NUMBER_SONG_OFFLINE);
    }

    public void addListSongExtends(string songID) {

    }

    public void setFavoriteSong(string songID, int isFavorite) {
        PlayerPrefs.SetInt("favorite_song_" + songID, isFavorite);
        PlayerPrefs.Save();
    }

    public bool isFavoriteSong(string songID) {
        return PlayerPrefs.GetInt("favorite_song_" + songID, 0) > 0;
    }

    public void setNumberAdsOfSong(string songID, int num) {
        PlayerPrefs.SetInt("ads_song_" + songID, num);
        PlayerPrefs.Save();
    }

    public int getNumberAdsOfSong(string songID) {
        return PlayerPrefs.GetInt("ads_song_" + songID, 0);
    }

    public static bool isClickAdsID(int ads_id) {
        // Any non-zero value counts as clicked.
        return PlayerPrefs.GetInt("click_ads_" + ads_id, 0) != 0;
    }

    public static void setClickAdsID(int ads_id, int clicked) {
        PlayerPrefs.SetInt("click_ads_" + ads_id, clicked);
        PlayerPrefs.Save();
    }
	    
    public void setSongStatus(string songID, int status) {
        PlayerPrefs.SetInt("unlock_song_" + songID, status);
        PlayerPrefs.Save();
    }

    public bool isSongUnlock(string songID) {
        // Any positive status means unlocked, so setSongStatus with 0 locks the song again.
        return PlayerPrefs.GetInt("unlock_song_" + songID, 0) > 0;
    }

    public void setupStatusListSong(int version) {
        PlayerPrefs.SetInt("setup_song_data_version", version);
        PlayerPrefs.Save();
    }

    public bool isSetupStatusListSong(int version) {
        // Uses >=, so a stored version higher than the one asked for also counts as set up.
        return PlayerPrefs.GetInt("setup_song_data_version", 0) >= version;
    }

    public static void openStore() {
        Application.OpenURL(GameConfig.GAME_URL);
    }

    /// <summary>
    /// Reads the whole stored log, appends one record and writes the full array back as a single
    /// JSON string. The log keeps growing until clearLogBuyCoinData removes it. Unless localOnly is
    /// set, GSM.logPlayerBuyCoinData is then called.
    /// </summary>
    public static void logBuyCoin(string pack_id, int coin_add, int player_coin, string transactionID, bool localOnly = false) {
        JSONArray logArray = getLogBuyCoinData();

        JSONClass logObject = new JSONClass();

        logObject.Add("pack_id", new JSONData(pack_id));
        logObject.Add("coin_add", new JSONData(coin_add));
        logObject.Add("player_coin", new JSONData(player_coin));
        logObject.Add("transaction_id", new JSONData(transactionID));

        logArray.Add(logObject);

        PlayerPrefs.SetString("log_buy_coin_data", logArray.ToString());
        PlayerPrefs.Save();

        if (!localOnly) {
            // POST NOW
            GSM.logPlayerBuyCoinData();
        }
    }

    public static JSONArray getLogBuyCoinData() {
        // Returns a new empty array when no log is stored.
        JSONArray logArray = new JSONArray();
        string logString = PlayerPrefs.GetString("log_buy_coin_data", string.Empty);
        if (logString != null && !logString.Equals(string.Empty)) {
            return SimpleJSON.JSON.Parse(logString).AsArray;
        }
        return logArray;
    }

    public static void clearLogBuyCoinData() {
        PlayerPrefs.DeleteKey("log_buy_coin_data");
        PlayerPrefs.Save();
    }

    public void setBannedStatus(int banned) {
        PlayerPrefs.SetInt("is_banned", banned);
        PlayerPrefs.Save();
    }

    public bool isBanned() {
        return PlayerPrefs.GetInt("is_banned", 0) == 1;
    }

    public static void setOneSignalPlayerID(string playerID) {
        PlayerPrefs.SetString("one_signal_player_id", playerID);
        PlayerPrefs.Save();
    }

    public static string getOneSignalPlayerID() {
        // Returns an empty string rather than a default when the key was never set.
        if (PlayerPrefs.HasKey("one_signal_player_id")) {
            return PlayerPrefs.GetString("one_signal_player_id");
        }
        return string.Empty;
    }

    public void setLastSongID(string songID) {
        PlayerPrefs.SetString("last_song_id", songID);
        PlayerPrefs.Save();
    }

    public string getLastSongID() {
        // Falls back to GameConfig.MAIN_GAME_ID before any song has been recorded.
        return PlayerPrefs.GetString("last_song_id", GameConfig.MAIN_GAME_ID);
    }

    public void setListSongVersion(int version) {
        PlayerPrefs.SetInt("list_song_version", version);
        PlayerPrefs.Save();
    }

    public int getListSongVersion() {
        // Defaults to 1 when no version has been stored.
        return PlayerPrefs.GetInt("list_song_version", 1);
    }

    public void setListNewSong(string listSongsID) {
        PlayerPrefs.SetString("list_new_song_id", listSongsID);
        PlayerPrefs.Save();
    }

    public string[] getListNewSongs() {
        string listSongID = PlayerPrefs.GetString("list_new_song_id", string.Empty);
        // Without the empty check, Split would return one empty entry instead of no entries.
        return listSongID.Equals(string.Empty) ? new string[0] : listSongID.Split(new char[] { ',' });
    }

    public void setSongName(string songID, string name) {
        PlayerPrefs.SetString("song_name_" + songID, name);
        PlayerPrefs.Save();
    }

    public string getSongName(string songID) {
        return PlayerPrefs.GetString("song_name_" + songID, string.Empty);
    }

    public void setSingerName(string songID, string name) {
        PlayerPrefs.SetString("singer_name_" + songID, name);
        PlayerPrefs.Save();
    }

    public string getSingerName(string songID) {
        return PlayerPrefs.GetString("singer_name_" + songID, string.Empty);
    }

    public void setSongInfo(string songID, string songInfo) {
        PlayerPrefs.SetString("song_info_" + songID, songInfo);
        PlayerPrefs.Save();
    }

    public JSONClass getSongInfo(string songID) {
        string songInfo = PlayerPrefs.GetString("song_info_" + songID, string.Empty);
        // This parses whatever string was stored under the song's info key; with nothing stored
        // it returns an empty object.
        if (songInfo.Equals(string.Empty)) {
            return new JSONClass();
        }
        return SimpleJSON.JSON.Parse(songInfo).AsObject;
    }

    public void setListSongsExtra(string listSongsID) {
        PlayerPrefs.SetString("list_song_extra_id", listSongsID);
        PlayerPrefs.Save();
    }

    public string[] getListSongsExtra() {
        string listSongID = PlayerPrefs.GetString("list_song_extra_id", string.Empty);
        return listSongID.Equals(string.Empty) ? new string[0] : listSongID.Split(new char[] { ',' });
    }

    public void addSongExtra(string songID) {
        string listSongID = PlayerPrefs.GetString("list_song_extra_id", string.Empty);
        // Appends the ID with a comma separator without checking whether it is already present.
        listSongID = listSongID.Equals(string.Empty) ? songID : listSongID + "," + songID;
        setListSongsExtra(listSongID);
    }

    public void setInitPlayerCoinStatus(int status) {
        PlayerPrefs.SetInt("init_player_coin_status", status);
        PlayerPrefs.Save();
    }

    public bool isInitPlayerCoin() {
        return PlayerPrefs.GetInt("init_player_coin_status", 0) > 0;
    }

    public void setPlayerCoin(int number) {
        PlayerPrefs.SetInt("player_coin", number);
        PlayerPrefs.Save();
    }

    public void addPlayerCoin(int number) {
        // Read, add and write in one step; the result goes through setPlayerCoin, which saves it.
        setPlayerCoin(getPlayerCoin() + number);
    }

    public int getPlayerCoin() {
        return PlayerPrefs.GetInt("player_coin", 0);
    }

    public void setListLastSongsUnlock(string listSongsID) {
        PlayerPrefs.SetString("last_songs_unlock", listSongsID);
        PlayerPrefs.Save();
    }

    public string[] getListLastSongsUnlock() {
        string listSongID = PlayerPrefs.GetString("last_songs_unlock", string.Empty);
        return listSongID.Equals(string.Empty) ? new string[0] : listSongID.Split(new char[] { ',' });
    }

    /// <summary>
    /// Keeps a comma-separated window of the most recent unlocks, at most NUMBER_SONG_LAST_UNLOCK
    /// long. Example with a maximum of 3: a,b,c plus d gives b,c,d. Only the oldest entry is
    /// dropped, so a stored list already longer than the maximum stays longer.
    /// </summary>
    public void setLastSongsUnlock(string songID) {
        string[] arr = getListLastSongsUnlock();
        int maxSong = GameConfig.NUMBER_SONG_LAST_UNLOCK;
        string newListSongIDs = string.Empty;
        if (arr.Length == 0) {
            newListSongIDs = songID;
        }
        else if (arr.Length < maxSong) {
            for (int i = 0; i < arr.Length; i++) {
                newListSongIDs += arr[i] + ",";
            }
            newListSongIDs += songID;
        }
        else {
            for (int i = 1; i < arr.Length; i++) {
                newListSongIDs += arr[i] + ",";
            }
            newListSongIDs += songID;
        }
        setListLastSongsUnlock(newListSongIDs);
    }

    public void setTotalNumberSongUnlock(int number) {
        PlayerPrefs.SetInt("total_number_song_unlock", number);
        PlayerPrefs.Save();
    }

    public int getTotalNumberSongUnlock() {
        return PlayerPrefs.GetInt("total_number_song_unlock", 0);
    }
    
    public void countTotalNumberSongUnlock() {
        // Increments by one per call; unlockRandomSong calls it, while the Awake unlock pass does
        // not.
        setTotalNumberSongUnlock(getTotalNumberSongUnlock() + 1);
    }
}
