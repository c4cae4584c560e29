/*
 * Drives one row of the scrolling song list: SetInfo fills the labels, stars and lock state, and
 * the button handlers then play, download, favorite or ad-unlock the song named by songID. The
 * lock state, applied through updateSongStatus, decides whether the play or the unlock button
 * shows and which palette entry colours the row. Watched ads are counted per song in GameStatic.
 * When the count reaches totalNumAdsToUnlock the song is marked unlocked and the list reloads;
 * otherwise the song still starts, after a download if its data is not yet stored.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;

using UnityEngine;
using UnityEngine.UI;

public class SongUI : EnhancedScrollerCellView {
public MainUI mainUI;

	public Text indexTxt;
	public Text songNameTxt;
	public Text singerTxt;
	public GameObject [] Stars;
	public TabHeader favoriteStar;
	public GameObject starContainer;
	public GameObject guildText;
	public GameObject playButton;
	public GameObject unlockButton;

	public GameObject iconLock;
	public Text numAdsRemainText;
	public Image mainBackground;
	public Image tabHeader;
	public Image tabHeader2;
	
	/// <summary>
	/// Index 0 colours a locked row and index 1 an unlocked one, so this array and headerColor both
	/// need at least two entries.
	/// </summary>
	public Color[] backgroundColor;
	public Color[] headerColor;



	public string songID;
	public int totalNumAdsToUnlock;
	public Image avatar;

	private void OnEnable()
	{
		// The stored high-score star count is read again each time the row becomes active, so
		// stars stay current after a round; with 2 stars, Stars[0] and Stars[1] show.
		for (int i = 0; i < Stars.Length; i++) {
			Stars[i].SetActive(i<GameStatic.getHighScoreStar(songID));
		}
	}
	public void SetInfo(string index, string songName, string singer, int star, string song_id, int numAdsRemain, bool isFavorite, bool isUnlock, int totalNumAdsToUnlock)
	{
		songID = song_id;
		indexTxt.text = index;
		songNameTxt.text = songName;
		singerTxt.text = singer;
		for (int i = 0; i < Stars.Length; i++) {
			Stars[i].SetActive(i<star);
		}

		favoriteStar.setActive(isFavorite);

		updateSongStatus(isUnlock, numAdsRemain);

		playButton.transform.localScale = Vector3.one;
		unlockButton.transform.localScale = Vector3.one;

		this.totalNumAdsToUnlock = totalNumAdsToUnlock;
	}
	/// <summary>
	/// Fills only the name, singer and avatar; singerTxt and avatar may be unassigned and are then
	/// skipped, while stars and lock state stay as they were.
	/// </summary>
	public void updateInfo(Song song)
	{
		songID = song.id;
		songNameTxt.text = song.songName;
		if (singerTxt != null) {
			singerTxt.text = song.singer;
		}
		if (avatar != null) {
			avatar.sprite = SongDiscAvatar.ins.getAvatar(songID);
		}
	}
	public void Play()
	{
		if (GameStatic.ins.hasSongData(songID)) { //da download
			GameStatic.ins.mainUI.loadNewGame(songID);
			GameSounds.ins.playButtonClick();
			Debug.Log("Play song :: " + songID);
		} else {
			//chua download
			GameSounds.ins.playButtonClick();
			Debug.Log("Download song :: " + songID);
			Debug.Log("Downloading...");


			// The request is asynchronous and the callback starts the song only on success, so a
			// failed download leaves the player in the list with a toast.
			GSM.RQGetNewSongData(songID, result =>
			{
				if (result)
				{
					ToastManager.showToast("Download Success", false);
					GameStatic.ins.mainUI.loadNewGame(songID);
				}
				else
				{
					ToastManager.showToast("Download Fail, try again!", false);
				}
			});
		}


	}

	/// <summary>
	/// Same request as in Play, but on success it only shows a toast and does not start the game.
	/// </summary>
	public void DownloadSong(){
		//chua download

		GSM.RQGetNewSongData(songID, result =>
		{
			if (result)
			{
				ToastManager.showToast("Download Success", false);
			}
			else
			{
				ToastManager.showToast("Download Fail, try again!", false);
			}
		});
	}

	public void toggleLikeSong()
	{
		// The stored flag, not the star's current look, decides the new state; it is inverted and
		// written back as 1 for favorite and 0 for not.
		bool currentFavorite = GameStatic.ins.isFavoriteSong(songID);
		favoriteStar.setActive(!currentFavorite);
		GameStatic.ins.setFavoriteSong(songID, currentFavorite?0:1);
		GameSounds.ins.playButtonClick();

		if (!currentFavorite)
		{
			ToastManager.showToast("Add to favorite success!", false);
		}
		else
		{
			ToastManager.showToast("Remove from favorite!", false);
		}
	}

	public void viewAdsToUnlock()
	{
		// With AUTO_PLAY set, no ad is shown and the ad is credited at once, following the same
		// steps as the rewarded-ad callback below.
		if(GameConfig.AUTO_PLAY)
		{
			int currentNumAds = GameStatic.ins.getNumberAdsOfSong(songID) + 1;
			GameStatic.ins.setNumberAdsOfSong(songID, currentNumAds);
			// With totalNumAdsToUnlock 3 and two earlier ads, currentNumAds becomes 3 and
			// numAdsRemain 0, which unlocks; with one earlier ad, 1 remains and only the counter
			// changes.
			int numAdsRemain = totalNumAdsToUnlock - currentNumAds;
			if (numAdsRemain <= 0)
			{
				GameStatic.ins.setSongStatus(songID, 1);

				GameStatic.ins.setLastSongsUnlock(songID);
				GameStatic.ins.countTotalNumberSongUnlock();
				updateSongStatus(true, numAdsRemain);

				GameStatic.ins.mainUI.unlockSongID = songID;
				GameStatic.ins.mainUI.checkAndShowUnlockSong();

				// Reloads the current tab so that every row shows the new unlock, not just this
				// cell.
				GameStatic.ins.mainUI.listSongController.loadListSong(GameStatic.ins.mainUI.listSongController.currentTab, true);
			}
			else
			{
				updateSongStatus(false, numAdsRemain);
				if (GameStatic.ins.hasSongData(songID)) { //da download
					GameStatic.ins.mainUI.loadNewGame(songID);
				} else {
					//chua download
					Debug.Log("Download song :: " + songID);
					Debug.Log("Downloading...");


					GSM.RQGetNewSongData(songID, result =>
					{
						if (result)
						{
							GameStatic.ins.mainUI.loadNewGame(songID);
						}
						else
						{
							ToastManager.showToast("Download Fail, try again!", false);
						}
					});
				}
			}
		}
		else
		{
			// The first callback counts the ad and unlocks or plays as above; the second only
			// reports that no ad could be shown, so nothing is counted.
			AdsManager.ins.ShowRewardedAd(() =>
			{
				int currentNumAds = GameStatic.ins.getNumberAdsOfSong(songID) + 1;
				GameStatic.ins.setNumberAdsOfSong(songID, currentNumAds);
				int numAdsRemain = totalNumAdsToUnlock - currentNumAds;
				if (numAdsRemain <= 0)
				{
					GameStatic.ins.setSongStatus(songID, 1);

					GameStatic.ins.setLastSongsUnlock(songID);
					GameStatic.ins.countTotalNumberSongUnlock();
					updateSongStatus(true, numAdsRemain);

					GameStatic.ins.mainUI.unlockSongID = songID;
					GameStatic.ins.mainUI.checkAndShowUnlockSong();

					GameStatic.ins.mainUI.listSongController.loadListSong(GameStatic.ins.mainUI.listSongController.currentTab, true);
				}
				else
				{
					updateSongStatus(false, numAdsRemain);
					if (GameStatic.ins.hasSongData(songID)) { //da download
						GameStatic.ins.mainUI.loadNewGame(songID);
					} else {
						//chua download
						Debug.Log("Download song :: " + songID);
						Debug.Log("Downloading...");


						GSM.RQGetNewSongData(songID, result =>
						{
							if (result)
							{
								GameStatic.ins.mainUI.loadNewGame(songID);
							}
							else
							{
								ToastManager.showToast("Download Fail, try again!", false);
							}
						});
					}
				}

			}, () =>
			{
				Debug.Log("No ads avaiable now");
				ToastManager.showToast("No ads or internet avaiable now! Please try later!", false);
			});
		}
	}

	/// <summary>
	/// Switches between the locked and unlocked look; numAds is written only when locked, so it may
	/// be zero or negative on unlock.
	/// </summary>
	private void updateSongStatus(bool isUnlock, int numAds)
	{
		if (!isUnlock)
		{
			playButton.SetActive(false);
			unlockButton.SetActive(true);
			iconLock.SetActive(true);
			numAdsRemainText.text = "x" + numAds;
			mainBackground.color = backgroundColor[0];
			tabHeader.color = headerColor[0];
			tabHeader2.color = headerColor[0];
			guildText.SetActive(true);
			starContainer.SetActive(false);
		}
		else
		{
			playButton.SetActive(true);
			unlockButton.SetActive(false);
			iconLock.SetActive(false);
			mainBackground.color = backgroundColor[1];
			tabHeader.color = headerColor[1];
			tabHeader2.color = headerColor[1];
			guildText.SetActive(false);
			starContainer.SetActive(true);
		}
	}






}
