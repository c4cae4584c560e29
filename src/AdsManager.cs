/*
 * Shows AdMob banners and interstitials, plus rewarded videos from either AdMob or Unity Ads, from
 * one scene object reachable through the static ins. Start initializes AdMob and, unless ads were
 * removed, shows the bottom banner and preloads an interstitial and a rewarded video. Full-screen
 * requests go through showAds, which spaces them apart, then ShowAds, which reads remote settings
 * to choose which network to try first and falls back to the other. Rewarded videos store success
 * and failure callbacks that Reward and RewardError each fire at most once, whichever network
 * plays the video.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using System;
using GameSparks.Core;

public class AdsManager : MonoBehaviour {

    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static AdsManager ins = null;

	const string UNITY_ADS_ID = "YOUR_UNITY_ADS_GAME_ID";
	private const string admob_id = "YOUR_ADMOB_APP_ID"; 
	private const string admob_banner_id = "YOUR_ADMOB_BANNER_ID";

	private const string admob_full_video_id = "YOUR_ADMOB_INTERSTITIAL_ID";
	private const string admob_reward_video_id = "YOUR_ADMOB_REWARDED_VIDEO_ID";

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private bool rewardBasedEventHandlersSet = false;


    /// <summary>
    /// Percent chance, 0 to 100, that Unity Ads is tried first when show_ads_by_rate is on; all
    /// three of these fields can be overwritten by remote config on every ShowAds call.
    /// </summary>
    int unity_show_rate = 50;
    bool show_unity_first = false;
    bool show_ads_by_rate = false;
    /// <summary>
    /// Set whenever a Unity ad is shown; nothing here clears it.
    /// </summary>
    public static bool isShowUnityAdsBefore;

    float currentTime = 0f;
    const int NUMBER_TIME_PLAY_GAME_CAN_SHOW_ADS = 1;
    const int TIME_BETWEEN_TWO_ADS_VIDEO = 20; // unit is second
    /// <summary>
    /// Realtime seconds of the last spaced full-screen request; starting at 0 means nothing can
    /// show during the first 20 seconds after launch.
    /// </summary>
    float lastTimeShowAdsFullVideo = 0;

    private void Start()
    {
        ins = this;

        MobileAds.Initialize(admob_id);
        MobileAds.SetApplicationVolume(0.5f);

        
        isRemoveAds = GameStatic.isRemoveAds();

        // With ads removed, rewarded videos stay available, but the banner and interstitial are
        // never requested.
        if (!isRemoveAds)
        {
            showBannerView();
            requestAdmob();
        } else
        {
            RequestRewardBasedVideo();
        }
    }

	/// <summary>
	/// Raised by AdMob's rewarded event and read when the video closes to choose between Reward and
	/// RewardError; ShowRewardedAd clears it before each show.
	/// </summary>
	bool rewardAdsSuccess = false;

	public BannerView bannerView;
    public bool isShowBanner = false;

	bool isRemoveAds = false;

    /// <summary>
    /// Hides the banner now; the flag also stops later banner and full-screen requests in this
    /// session.
    /// </summary>
    public void RemoveAdsSuccess()
    {
        isRemoveAds = true;
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    #region Admob 
    void RequestBanner()
    {
        if (!isRemoveAds)
        {
            // The banner is created and its handlers attached once; later calls only load a new ad
            // into the same view.
            if (bannerView == null)
            {
                bannerView = new BannerView(admob_banner_id, AdSize.Banner, AdPosition.Bottom);
                bannerView.OnAdLoaded += checkBannerStatus;
                bannerView.OnAdFailedToLoad += (sender, e) =>
                {
                    Debug.Log("Fail to load banner " + e.Message);
                };

            }
            AdRequest request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).Build();
            bannerView.LoadAd(request);
        }
    }

    /// <summary>
    /// Runs when a banner finishes loading and applies the latest isShowBanner, so a hide requested
    /// before the load completes still holds.
    /// </summary>
    void checkBannerStatus(object sender, EventArgs args)
    {
        if (bannerView == null)
        {
            return;
        }

        if (isShowBanner)
        {
            bannerView.Show();
        }
        else
        {
            bannerView.Hide();
        }
    }

    public void showBannerView()
    {
        // Guarded by isShowBanner so repeated calls don't reload the banner, and by isRemoveAds so
        // no banner comes back once ads are removed.
        if (!isShowBanner && !isRemoveAds)
        {
            RequestBanner();
            bannerView.Show();
            isShowBanner = true;
        }
    }

    public void hideBannerView()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }

        // Cleared even when no banner exists, so the next showBannerView requests one.
        isShowBanner = false;
    }

    #endregion end admob banner

    #region admob full screen

    public void requestAdmob()
    {
        if(!isRemoveAds)
        {
            RequestInterstitial();
            RequestRewardBasedVideo();
        }
    }

    public bool isAdmobReady()
    {

		return interstitial.IsLoaded();
    }

    /// <summary>
    /// Any load failure fires the pending rewarded failure callback, if one is stored.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Fail to load. Try load again");
		RewardError();
    }

    /// <summary>
    /// AdMob reports the reward and the close separately; the reward event only sets
    /// rewardAdsSuccess, and the close decides the outcome and starts loading the next video.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
        Debug.Log("Done reward video. Try load again");
		
		if (!rewardAdsSuccess) {
			RewardError ();
		} else {
			Reward ();
		}
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        rewardAdsSuccess = true;
    }

    #endregion end full screen admob


    /// <summary>
    /// Spaced entry point: shows a full-screen ad only when canShowAdsFullVideo allows, and stamps
    /// the time before trying, so the gap counts even if neither network had an ad ready.
    /// </summary>
    public void showAds() {
		if (canShowAdsFullVideo ()) {
			lastTimeShowAdsFullVideo = Time.realtimeSinceStartup;
			ShowAds ();
		}			
	}

    public void ShowAds( Action<bool> cb = null)
    {
		if (isRemoveAds) {
			return;
		}

        // Settings are reread on every call, and a missing key keeps the last value, starting from
        // the field defaults.
        if (GSM.CONFIG != null)
        {
            if (GSM.CONFIG.ContainsKey("show_unity_first"))
            {
                show_unity_first = GSM.CONFIG.GetBoolean("show_unity_first").Value;
            }
            if (GSM.CONFIG.ContainsKey("show_ads_by_rate"))
            {
                show_ads_by_rate = GSM.CONFIG.GetBoolean("show_ads_by_rate").Value;
            }
            if (GSM.CONFIG.ContainsKey("unity_show_rate"))
            {
                unity_show_rate = GSM.CONFIG.GetInt("unity_show_rate").Value;
            }
        }
        
        // Rate mode takes precedence over show_unity_first. Random.Range on ints returns 0 to 99,
        // so with unity_show_rate 50 the values 0 to 49 pick Unity first, a 50 percent chance; 0
        // never picks Unity and 100 always does.
        if (show_ads_by_rate)
        {
            Debug.Log("Show ads by rate " );
            if(UnityEngine.Random.Range(0, 100)< unity_show_rate)
            {
                _showAdsUnityFirst(cb);
                Debug.Log("Show unity rate win");
            }else
            {
                Debug.Log("Show admob rate win");
                _showAdsAdmobFirst(cb);
            }
        } else if (show_unity_first)
        {
            Debug.Log("Show unity first " );
            _showAdsUnityFirst(cb);
        } else
        {
            Debug.Log("Show unity later " );
            _showAdsAdmobFirst(cb);
        }
    }

    /// <summary>
    /// cb receives true when either network showed an ad and false when neither had one ready.
    /// </summary>
    void _showAdsUnityFirst(Action<bool> cb)
    {
        if (Advertisement.isInitialized && Advertisement.IsReady())
        {
            Debug.Log("Unity ready, show ads now " );
            Advertisement.Show();
            isShowUnityAdsBefore = true;
            if (cb != null)
            {
                cb(true);
            }
        }
        // Show admob
        else if (interstitial != null && interstitial.IsLoaded())
        {
            Debug.Log("Unity not ready, show admob now " );
            interstitial.Show();
            // An interstitial shows once, so a fresh one is created and loaded right after
            // showing.
            RequestInterstitial();
            if (cb != null)
            {
                cb(true);
            }
        } else
        {
            if (cb != null)
            {
                cb(false);
            }
        }
    }

    /// <summary>
    /// Same as _showAdsUnityFirst with the network order reversed.
    /// </summary>
    void _showAdsAdmobFirst(Action<bool> cb)
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            Debug.Log("admob ready, show ads now " );
            interstitial.Show();
            RequestInterstitial();
            if (cb != null)
            {
                cb(true);
            }
        }
        // Show unity
        else if (Advertisement.isInitialized && Advertisement.IsReady())
        {
            Debug.Log("admob not ready, show unity now " );
            Advertisement.Show();
            isShowUnityAdsBefore = true;
            if (cb != null)
            {
                cb(true);
            }
        } else
        {
            Debug.Log("admob not ready, unity neither " );
            if (cb != null)
            {
                cb(false);
            }
        }
    }

    /// <summary>
    /// Replaces the field with a new object each time, so IsLoaded checks always refer to the
    /// newest request.
    /// </summary>
    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(admob_full_video_id);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    void RequestRewardBasedVideo()
    {

        // The rewarded ad is a shared singleton, so the same object is reloaded each time.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder()
                .Build();
        rewardBasedVideo.LoadAd(request, admob_reward_video_id);

        // Handlers are attached only once; without the flag each reload would add another handler
        // and fire the callbacks several times.
        if (!rewardBasedEventHandlersSet)
        {
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedEventHandlersSet = true;
        }
    }

    public Action adsRewardSuccessCb;
    public Action adsRewardFailCb;

    /// <summary>
    /// Unity Ads is tried first and its result arrives in HandleShowResult, while the AdMob path
    /// completes through the rewarded and closed handlers. When neither is ready, failCb runs at
    /// once and a reload starts.
    /// </summary>
    public void ShowRewardedAd(Action successCb = null, Action failCb = null)
    {
        adsRewardSuccessCb = successCb;
        adsRewardFailCb = failCb;
		rewardAdsSuccess = false;

        if (Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            isShowUnityAdsBefore = true;
        }
        // Show admob
        else if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        } else
        {
            adsRewardFailCb = null;
            if (failCb != null)
            {
                failCb();
            }
            RequestRewardBasedVideo();

            Debug.Log("No video available");
        }
    }

    /// <summary>
    /// Only a finished view counts; skipped and failed both go to RewardError.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Reward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                RewardError();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                RewardError();
                break;
        }
    }

    /// <summary>
    /// Clearing the callback after calling it makes a success fire at most once per ShowRewardedAd;
    /// the failure callback is cleared too, so a later load failure can't report this view.
    /// </summary>
    public void Reward()
    {
        adsRewardFailCb = null;
        if (adsRewardSuccessCb != null)
        {
            adsRewardSuccessCb();
            adsRewardSuccessCb = null;
        }

		rewardAdsSuccess = true;
    }

    public void RewardError()
    {
        if (adsRewardFailCb != null)
        {
            adsRewardFailCb();
            adsRewardFailCb = null;
        }
    }

	/// <summary>
	/// Example: with the last ad at 100 seconds, a request at 115 gives 15 &lt; 20 and is refused;
	/// the player must also have played more than 1 song, so at least 2.
	/// </summary>
	private bool canShowAdsFullVideo()
	{
		if(Time.realtimeSinceStartup - lastTimeShowAdsFullVideo < TIME_BETWEEN_TWO_ADS_VIDEO || 
			UserLocalData.getNumberTimePlaySongs() <= NUMBER_TIME_PLAY_GAME_CAN_SHOW_ADS)
		{
			return false;
		}
			
		return true;
	}

}
