/*
 * Runs the end-of-song flow. showRevivalDialog stores the round's results and starts a countdown
 * that offers a revive through a rewarded ad; when the countdown ends or no ad is available,
 * showGameResult shows the stored results. updateRankText must be called before that, because the
 * rank animation reads the values it stores. The result screen animates the stars one by one,
 * counts the rank up to its new value and, a second later, asks mainUI to check for an unlocked
 * song.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameResult : MonoBehaviour
{
	private const float TIME_SHOW_STAR = 0.2f;
	private const float TIME_DELAY_STAR = 0.5f;

	public GameObject resultScreen;
	public Text songNameText;
	public Text currentScoreText;
	public Text highScoreText;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject [] effectStar;

	public GameObject revivalDialog;
	//show Time remain
	public Image timeImage;
	public GameObject dialogStar1;
	public GameObject dialogStar2;
	public GameObject dialogStar3;
	public Text dialogCurrentScoreText;
	public Text dialogHighScoreText;
	public Text speedText;


	public NumberRunning rankTextRunning;
	public TimeCountDown timeRemainCountDown;

	/// <summary>
	/// Seconds the revive offer lasts, and the divisor for the fill bar, so it must not be zero.
	/// </summary>
	public int totalTimeRemain = 20;
	
	private string songName;
	private int currentScore;
	private int highScore;
	private int numStar;
	private float timeRemain;
	private int lastRank;
	private int currentRank;
	private int totalRank;
	private string rankStr = string.Empty;
	private float speed;

	void Update()
	{
		// timeRemain only drains the bar, while the TimeCountDown callback closes the dialog; with
		// 20 seconds, 5 seconds in gives a fill of 15 / 20 = 0.75.
		if (timeRemain > 0)
		{
			timeRemain -= Time.deltaTime;
			float fillPercent = timeRemain / totalTimeRemain;
			timeImage.fillAmount = fillPercent;
		}
	}

	public void showRevivalDialog(string songName, int currentScore, int highScore, int numStar, float speed)
	{
		this.songName = songName;
		this.currentScore = currentScore;
		this.highScore = highScore;
		this.numStar = numStar;
		this.speed = speed;
		revivalDialog.SetActive(true);
		this.timeRemain = totalTimeRemain;
		timeImage.fillAmount = 1;
		dialogCurrentScoreText.text = "Score: " + currentScore;
		dialogHighScoreText.text = "Best: " + highScore;

		dialogStar1.SetActive(numStar >= 1);
		dialogStar2.SetActive(numStar >= 2);
		dialogStar3.SetActive(numStar >= 3);

		timeRemainCountDown.StartRun(totalTimeRemain, done =>
		{
			hideRevivalDialog();
			showGameResult();
		}, null);
	}

	public void hideRevivalDialog()
	{
		// Zeroing timeRemain stops Update from draining the bar while the dialog is hidden.
		this.timeRemain = 0;
		revivalDialog.SetActive(false);
	}

	public void showGameResult()
	{
		songNameText.text = songName;
		currentScoreText.text = currentScore + string.Empty;
		highScoreText.text = "Best " + highScore;
		// Speed is divided by 10 for display, so 15 shows as x1.5.
		speedText.text = "Speed: x" + speed / 10.0f;

		rankTextRunning.setSuffic("/" + StringUtils.getNumberDot(totalRank));
		// The rank counts from lastRank to currentRank over half a second, and after it a result
		// of two or more stars calls RandomShow on the rating popup.
		rankTextRunning.startRun(lastRank, currentRank, 0.5f, () =>
		{
			if (numStar >= 2)
			{
				GameStatic.ins.ratePopup.RandomShow();
			}
		});

		showStar();
		resultScreen.SetActive(true);

		StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(1f, () => {
			GameStatic.ins.mainUI.checkAndShowUnlockSong();
		}));
	}

	/// <summary>
	/// Shows the results without the revive offer; only numStar is stored, and the rank still comes
	/// from updateRankText.
	/// </summary>
	public void showGameResult(string songName, int currentScore, int highScore, int numStar, float speed)
	{
		this.numStar = numStar;
		songNameText.text = songName;
		currentScoreText.text = currentScore + string.Empty;
		highScoreText.text = "Best " + highScore;
		showStar();
		resultScreen.SetActive(true);

		speedText.text = "Speed: x" + speed / 10.0f;

		rankTextRunning.setSuffic("/" + StringUtils.getNumberDot(totalRank));
		rankTextRunning.startRun(lastRank, currentRank, 0.5f, () =>
		{
			if (numStar >= 2)
			{
				GameStatic.ins.ratePopup.RandomShow();
			
			}
		});

		StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(1f, () => {
			GameStatic.ins.mainUI.checkAndShowUnlockSong();
		}));
	}

	public void hideGameResult()
	{
		resultScreen.SetActive(false);
	}

	public bool isShowRevivalDialog()
	{
		return revivalDialog.activeInHierarchy;
	}

	public bool isShowGameResult()
	{
		return resultScreen.activeInHierarchy;
	}

	public void showAdsRewardToRevival()
	{
		AdsManager.ins.ShowRewardedAd(()=>
		{
			hideRevivalDialog();
			GameStatic.ins.gameController.revival();
		}, ()=>
		{
			// After an ad failure, the results appear only if the game is still over and the
			// result screen is not already showing.
			if (GameStatic.ins.gameController.gameState == GameController.GAME_STATE.GAME_OVER && !GameStatic.ins.mainUI.gameResult.isShowGameResult())
			{
				GameStatic.ins.mainUI.gameResult.hideRevivalDialog();
				GameStatic.ins.mainUI.gameResult.showGameResult();
			}
		});
	}

	public void updateRankText(int currentRank, int lastRank, int totalRank)
	{
		this.currentRank = currentRank;
		this.lastRank = lastRank;
		this.totalRank = totalRank;
	}

	/// <summary>
	/// Each earned star starts hidden at scale zero and grows in after 0.5 s times its position, so
	/// three stars appear at 0.5, 1.0 and 1.5 s; the true argument makes each delay ignore
	/// Time.timeScale.
	/// </summary>
	private void showStar()
	{
		star1.SetActive(false);
		star2.SetActive(false);
		star3.SetActive(false);

		if (numStar >= 1)
		{
			star1.transform.localScale = Vector3.zero;
			DOVirtual.DelayedCall(TIME_DELAY_STAR, () =>
			{
				star1.transform.DOScale(1, TIME_SHOW_STAR);
				star1.SetActive(true);
				GameSounds.ins.playStarResult(1);
			}, true);
		}
		if (numStar >= 2)
		{
			star2.transform.localScale = Vector3.zero;
			DOVirtual.DelayedCall(TIME_DELAY_STAR * 2, () =>
			{
				star2.SetActive(true);
				star2.transform.DOScale(1, TIME_SHOW_STAR);
				GameSounds.ins.playStarResult(2);
			}, true);
		}
		if (numStar >= 3)
		{
			star3.transform.localScale = Vector3.zero;
			DOVirtual.DelayedCall(TIME_DELAY_STAR * 3, () =>
			{
				star3.SetActive(true);
				star3.transform.DOScale(1, TIME_SHOW_STAR);
				GameSounds.ins.playStarResult(3);
			}, true);
		}
	}


}
