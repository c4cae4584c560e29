/*
 * Drives the main menu and the in-game HUD through the shared GameStatic instance. It shows score,
 * high score, ball and diamond counts, switches between the all-songs and favourite-songs tabs,
 * and starts new or saved games. At game over it saves the song's score and stars, offers a
 * revival or shows the result, and asks GSM for the online rank. When the stars cross the unlock
 * threshold, it marks one or two new songs unlocked. Those songs are announced one at a time:
 * checkAndShowUnlockSong shows unlockSongID, and hideUnlockSongScreen clears it and takes the next
 * ID from unlockSongList.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GameSparks.Core;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Random = UnityEngine.Random;

public class MainUI : MonoBehaviour
{
    // Top Info
    public NumberRunning scoreResultNum;
    public NumberRunning highScoreResultNum;
    public Animator scoreAnim;
    public Animator highScoreAnim;
    public Animator numberBallAnim;
    public Animator numberDiamondAnim;

    public GameObject mainMenu;
    public GameObject starMenu;
    public GameObject mainMenuBack;
    public GameObject btnPause;
    public GameObject bottomInfo;
    public GameObject removeAdsButton;
    public GameObject unlockSongScreen;
    public GameObject btnStartGame;
    public GameObject bannedScreen;

    // Buttom Info
    public Text scoreText, highScoreText, numberBallText, numberDiamondText;
    public Text musicSettingText, soundSettingText;
    public Text nameSongBottom, highScoreBottom;

    public TabHeader tabAllSongs, tabFavoriteSongs;
    public Scrollbar scrollbar;
    public GameResult gameResult;

    /// <summary>
    /// Song the unlock screen is announcing. Empty means nothing is pending, which
    /// checkAndShowUnlockSong tests before it falls back to unlockSongList.
    /// </summary>
    public string unlockSongID = string.Empty;
    /// <summary>
    /// Further songs unlocked by the same game over. Each dismissal of the unlock screen shows one
    /// and removes it from the front.
    /// </summary>
    public List<string> unlockSongList = new List<string>();

    public SongUI unlockSongUI;

    public ListSongController listSongController; 

    private void Start()
    {
	    if (GameStatic.ins.isBanned()) {
		    bannedScreen.SetActive(true);
	    }
	    
        // Dragging the scrollbar past its midpoint switches tabs through ValueChangeCheck.
        scrollbar.onValueChanged.AddListener((float a) =>
        {
            ValueChangeCheck();
        });

        Debug.Log("Is remove ads " + GameStatic.isRemoveAds());
        // lastTab starts at -1, so this first call always loads the all-songs tab.
        selectListSong(1);

        updateMainSong();
    }

    public void updateScore(int score, bool hasAnim = true)
    {
        scoreText.text = score.ToString();
        // The animation plays only for a nonzero score with hasAnim set, so the reset to zero at
        // the start of a game does not animate.
        if (score > 0 && hasAnim)
        {
            scoreAnim.Play("ScoreAnimation");
        }
    }

    public void updateHighScore(int number, bool hasAnim = true)
    {
        highScoreText.text = number.ToString();
        if (hasAnim)
        {
            highScoreAnim.Play("ScoreAnimation");
        }
    }

    public void updateNumberBall(int numberBall, bool hasAnim = false)
    {
        numberBallText.text = "x" + numberBall;
        if (hasAnim)
        {
            numberBallAnim.Play("ScoreAnimation");
        }
    }

    public void updateNumberDiamond(int numberDiamond, bool hasAnim = false)
    {
        numberDiamondText.text = "x" + numberDiamond;
        if (hasAnim)
        {
            numberDiamondAnim.Play("ScoreAnimation");
        }
    }

    public void showGameOver(string song, int score, int star, string songId, float speed)
    {
        // The star threshold depends on how many songs are already unlocked, so it is read before
        // this game's unlocks are counted below.
        int starUnlock = GameStatic.ins.getNumberStarNeedToUnLock(GameStatic.ins.getTotalNumberSongUnlock());
        // This check must run before the saves below so that it compares against the stars from
        // earlier games. Example: with a threshold of 2, stored 1 and this game 3 gives a new
        // unlock, while stored 2 gives none.
        bool isNewSongUnlock = (GameStatic.getHighScoreStar(songId) < starUnlock && star >= starUnlock);

        GameStatic.saveHighScore(songId, score);
        GameStatic.saveHighScoreStar(songId, star);
        
        // A revival is offered while fewer than three have been used; loadNewGame resets the count
        // to 0.
        if (GameStatic.ins.numberRevival < GameConfig.NUMBER_REVIVAL_TIME)
        {
            gameResult.showRevivalDialog(song, score, GameStatic.getHighScore(songId), star, speed);
        }
        else
        {
            gameResult.showGameResult(song, score, GameStatic.getHighScore(songId), star, speed);
        }

        // The rank reply arrives after the result or revival dialog is already up, so
        // updateRankText fills it in later; a null reply is ignored.
        GSM.sendHighScore(songId, score, star, (GSData data) =>
        {
            if (data != null)
            {
                Debug.Log("data :: " + data.JSON);
                // The rank fields sit two levels deep in the reply, under data and then data
                // again.
                GSData rankData = data.GetGSData("data").GetGSData("data");
                int currentRank = rankData.GetInt("rank").Value;
                int lastRank = rankData.GetInt("last_rank").Value;
                int totalRank = rankData.GetInt("total_rank").Value;
                Debug.Log("currentRank :: " + currentRank);
                gameResult.updateRankText(currentRank, lastRank, totalRank);
            }
        });

        if (isNewSongUnlock)
        {
            // Three stars unlock two songs; any other passing star count unlocks one.
            int numberUnlock = star == 3 ? 2 : 1;
            List<string> listSongUnlock = GameStatic.ins.getListSongIDToUnlock(songId, numberUnlock);
            // Every unlocked song gets status 1, is recorded as last unlocked and the unlock total
            // is recounted. The first goes to unlockSongID, and the rest are queued in
            // unlockSongList.
            if (listSongUnlock.Count == 1)
            {
                unlockSongID = listSongUnlock[0];
                GameStatic.ins.setSongStatus(unlockSongID, 1);
                GameStatic.ins.setLastSongsUnlock(unlockSongID);
                GameStatic.ins.countTotalNumberSongUnlock();
            }
            else if (listSongUnlock.Count > 1)
            {
                unlockSongID = listSongUnlock[0];
                GameStatic.ins.setSongStatus(unlockSongID, 1);
                GameStatic.ins.setLastSongsUnlock(unlockSongID);
                GameStatic.ins.countTotalNumberSongUnlock();
                // The first ID is already held in unlockSongID, so it is removed and the remainder
                // becomes the queue.
                listSongUnlock.RemoveAt(0);
                unlockSongList = listSongUnlock;

                for (int i = 0; i < unlockSongList.Count; i++)
                {
                    GameStatic.ins.setSongStatus(unlockSongList[i], 1);
                    GameStatic.ins.setLastSongsUnlock(unlockSongList[i]);
                    GameStatic.ins.countTotalNumberSongUnlock();
                }
            }
        }
    }

    public void updateBottomInfo(string songName, string songID)
    {
        nameSongBottom.text = "Song: " + songName;
        highScoreBottom.text = "HighScore: " + GameStatic.getHighScore(songID);
    }

    public void showMainMenu()
    {
        GameSounds.ins.playMenuMusic();
        mainMenu.SetActive(true);
        starMenu.SetActive(true);
        mainMenuBack.SetActive(true);
        GameStatic.ins.gameController.gameState = GameController.GAME_STATE.PREPARING;
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN;

        // The start button and in-game score stay hidden while the menu is up; loadNewGame shows
        // the score again.
        btnStartGame.SetActive(false);
        scoreText.gameObject.SetActive(false);

        updateMainSong();
        listSongController.reloadData();
    }

    public void hideMainMenu()
    {
        starMenu.SetActive(false);
        mainMenu.SetActive(false);
        mainMenuBack.SetActive(false);
    }

    public void checkAndShowUnlockSong()
    {
        Debug.Log("unlockSongID :: " + unlockSongID);
        // The current song is shown first; the next queued ID is taken only when the current one
        // is empty.
        if (!unlockSongID.Equals(string.Empty))
        {
            Song songUnlock = listSongController.getSongByID(unlockSongID);
            if (songUnlock != null)
            {
                unlockSongUI.updateInfo(songUnlock);
                unlockSongScreen.SetActive(true);
                unlockSongScreen.transform.localScale = Vector3.zero;
                unlockSongScreen.transform.DOScale(Vector3.one, 0.5f);
                GameSounds.ins.playNewSong();
            }
        }
        else if (unlockSongList.Count > 0)
        {
            Song songUnlock = GameStatic.ins.getSongByID(unlockSongList[0]);
            if (songUnlock != null)
            {
                unlockSongID = unlockSongList[0];
                unlockSongUI.updateInfo(songUnlock);
                unlockSongScreen.SetActive(true);
                unlockSongScreen.transform.localScale = Vector3.zero;
                unlockSongScreen.transform.DOScale(Vector3.one, 0.5f);
                GameSounds.ins.playNewSong();
            }
            // The front entry is dropped even when no song matched it. In that case nothing is
            // shown on this call and the announcements stop until this method runs again.
            unlockSongList.RemoveAt(0);
        }

    }

    public void hideUnlockSongScreen()
    {
        unlockSongScreen.SetActive(false);
        // Clearing the current ID before calling checkAndShowUnlockSong makes it move to the next
        // queued song, so each dismissal steps through the unlocked songs.
        unlockSongID = string.Empty;
        checkAndShowUnlockSong();
    }

    public void playUnlockSong()
    {
        // The game is loaded before the ID is cleared because loadNewGame needs it. The queue is
        // then emptied so no further unlock screens follow.
        loadNewGame(unlockSongID);
        unlockSongScreen.SetActive(false);
        unlockSongID = string.Empty;
        unlockSongList.Clear();
    }

    public void loadNewGame(string songID)
    {
        GameSounds.ins.playGameMusic();
        // Resetting revivals lets showGameOver offer the revival dialog again in the new game.
        GameStatic.ins.numberRevival = 0;
        hideMainMenu();
        updateScore(0, false);
        gameResult.hideGameResult();

        // This must run before the bottom info below, which reads the song name and ID from the
        // music controller's level data after initGame.
        GameStatic.ins.gameController.initGame(songID);
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;

        updateBottomInfo(GameStatic.ins.gameController.musicController.levelData.songName,
            GameStatic.ins.gameController.musicController.levelData.songID);
        bottomInfo.SetActive(true);

        GameStatic.ins.setLastSongID(songID);
        scoreText.gameObject.SetActive(true);
    }

    public void loadOldGame()
    {
        GameSounds.ins.playGameMusic();
        hideMainMenu();
        // Unlike loadNewGame, this leaves the revival count, score text and bottom info unchanged.
        GameStatic.ins.gameController.loadOldGame();
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;
    }

    public static void openStore()
    {
        Application.OpenURL("google.com");
    }

    public void quitGame()
    {
        Application.Quit();
    }

    public void showTutorial()
    {
        GameStatic.setTutorial(1);
        GameStatic.ins.tutorial.show();
    }

    public void showLeaderBoard()
    {
        // When not connected, this call only starts a new connection attempt, and the leaderboard
        // opens on a later tap.
        if (GameStatic.IsConnectedGooglePlayService)
        {
            Debug.Log("Show LeaderBoard");
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Unable connect to google play service, will connect again");
            GameStatic.ConnectToGooglePlayService();
        }
    }

    public void toggleMusicSetting()
    {
        // The stored value is inverted, saved, then shown and applied, so the label and playback
        // follow the saved setting.
        bool isMusicEnable = !GameStatic.isMusicEnale();
        GameStatic.saveMusicSetting(isMusicEnable);
        musicSettingText.text = isMusicEnable ? "Music: On" : "Music: Off";
        GameSounds.ins.setMusic(isMusicEnable);
    }

    public void toggleSoundSetting()
    {
        bool isSoundEnable = !GameStatic.isSoundEnale();
        GameStatic.saveSoundSetting(isSoundEnable);
        soundSettingText.text = isSoundEnable ? "Sound: On" : "Sound: Off";
        GameSounds.ins.setSound(isSoundEnable);
    }

    public void increaseSpeed()
    {
        // Doubles the speed of everything driven by scaled time until timeScale is changed again.
        Time.timeScale = 2f;
    }

    public void RemoveAdsFail()
    {
        removeAdsButton.SetActive(true);
    }

    public void RemoveAdsSuccess(string transID)
    {
        GameStatic.ins.setRemoveAdsFlag(1);
        if (AdsManager.ins != null)
            AdsManager.ins.RemoveAdsSuccess();

        // The purchase is logged with zero amounts and the given transaction ID.
        GameStatic.logBuyCoin("com.music.game.bluesky.taylorswift.remove_ads", 0, 0, transID,
            false);

        removeAdsButton.SetActive(false);
    }

    /// <summary>
    /// Starts at -1 so the first selectListSong call always runs.
    /// </summary>
    private int lastTab = -1;

    public void selectListSong(int tab)
    {
        // Setting scrollbar.value below fires onValueChanged, which calls back here through
        // ValueChangeCheck. lastTab is updated first, so that callback returns at this check
        // instead of reloading the list.
        if (tab == lastTab)
        {
            return;
        }

        lastTab = tab;

        // Any tab other than 1 or 2 is recorded in lastTab but loads nothing.
        if (tab == 1)
        {
            tabAllSongs.setActive(true);
            tabFavoriteSongs.setActive(false);

            listSongController.loadListSong(ListSongController.ALL_SONGS, true);
            // The scrollbar moves to the end that matches the tab: 0 for all songs and 1 for
            // favourites.
            scrollbar.value = 0;
        }
        else if (tab == 2)
        {
            tabAllSongs.setActive(false);
            tabFavoriteSongs.setActive(true);

            listSongController.loadListSong(ListSongController.FAVOURITE_SONGS, true);
            scrollbar.value = 1;
        }
    }

    void ValueChangeCheck()
    {
        // Maps scrollbar position to a tab: 0.3 selects tab 1, 0.8 selects tab 2, and exactly 0.5
        // stays on tab 1.
        selectListSong((scrollbar.value > 0.5f ? 2 : 1));
    }

    public void OpenDevSite()
    {
        Application.OpenURL(GameConfig.DEV_URL);
    }

    public void contactSupport()
    {
        Application.OpenURL("google.com");
    }

    public void updateMainSong()
    {
        Song song = listSongController.getSongByID(GameStatic.ins.getLastSongID());

        if (song != null)
        {
        }
    }
}
