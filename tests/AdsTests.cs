/*
 * Drives the game through a Harness using text commands: send a method to a named object, wait,
 * tap or hold at coordinates, push a notification, or dump the screen. The tests check the ad,
 * store, share and notification paths by searching the text that Run and Screen return. Each test
 * builds its own Harness in a using block. Some tests also call game methods or set static
 * settings directly, such as GSM.CONFIG, or a successful purchase, which the stub store never
 * gives.
 */
using System.IO;
using GameSparks.Core;
using GameSparks.Platforms;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Three starts in a row end and are each revived by a rewarded video. After each one, the
    /// board resumes with its lowest tile at y=2 and nothing touched, even on the second run, where
    /// one tile had already been played. The fourth start's end goes straight to the result screen,
    /// so revival stops after three.
    /// </summary>
    [Fact]
    public void RewardedVideoRevivesFromTheLowestUntouchedTileAtMostThreeTimes()
    {
        using (var h = new Harness())
        {
            h.Run("send \"Row 0\" Play");
            for (int i = 0; i < 3; i++)
            {
                h.Run("send GameController startGame");
                // The second run plays its lowest tile (x -0.78), then taps an empty lane above it.
                if (i == 1) h.Run("wait 0.3", "tap -0.78 0", "tap -2.34 3");
                string said = h.Run("wait 5", "send GameResult showAdsRewardToRevival", "screen");
                Assert.Contains("ad: rewarded video finished", said);
                Assert.Contains("buttonStart/Text: Start", said);
                Assert.Matches(" y=2 h=\\S+ notes=\\d+ -", said);
                Assert.DoesNotContain("touched", said);
                Assert.DoesNotContain("revivalDialog/", said);
            }
            string last = h.Run("send GameController startGame", "wait 5", "screen");
            Assert.Contains("resultScreen/songNameText", last);
            Assert.DoesNotContain("revivalDialog/", last);
        }
    }

    /// <summary>
    /// Row 2's song needs a single ad. Watching it unlocks the song: the unlock screen names it,
    /// Row 1 then lists it with a Play button, and the unlock total becomes 1.
    /// </summary>
    [Fact]
    public void WatchingAdsUnlocksALockedSongOrPlaysIt()
    {
        using (var h = new Harness())
        {
            string said = h.Run("send \"Row 2\" viewAdsToUnlock", "screen");
            Assert.Contains("ad: rewarded video finished", said);
            Assert.Contains("unlockSongScreen/unlockSongUI/songNameTxt: 22", said);
            Assert.Contains("Row 1/songNameTxt: 22", said);
            Assert.Contains("Row 1/playButton/Text: Play", said);
            Assert.Equal(1, GameStatic.ins.getTotalNumberSongUnlock());
            // A later failure to load the next video does not report this finished one as failed.
            AdsManager.ins.HandleRewardBasedVideoFailedToLoad(null, null);
            Assert.DoesNotContain("No ads", h.Screen());
            // Row 3's song needs more than one ad. After one video its ad count is 1 and it stays
            // locked, yet the bottom label names it as the song to play.
            said = h.Run("send MainUI hideUnlockSongScreen", "send \"Row 3\" viewAdsToUnlock", "screen");
            Assert.Equal(1, GameStatic.ins.getNumberAdsOfSong("taylor-swift_all-too-well"));
            Assert.False(GameStatic.ins.isSongUnlock("taylor-swift_all-too-well"));
            Assert.Contains("nameSongBottom: Song: All Too Well", said);
        }
    }

    /// <summary>
    /// The stub's sign-in always succeeds, so the first press prints the sign-in. The second press,
    /// with the user now authenticated, opens the board.
    /// </summary>
    [Fact]
    public void LeaderboardSignsInFirst()
    {
        using (var h = new Harness())
        {
            Assert.Contains("sign-in: signed in", h.Run("send MainUI showLeaderBoard"));
            Assert.Contains("leaderboard shown", h.Run("send MainUI showLeaderBoard"));
        }
    }

    /// <summary>
    /// The stub store always answers unpaid, so the failure event runs: the button keeps its label
    /// and the remove-ads flag stays off.
    /// </summary>
    [Fact]
    public void RemoveAdsUnpaidShowsTheButtonAgain()
    {
        using (var h = new Harness())
        {
            Assert.Contains("removeAdsButton/Text: Remove ads", h.Screen());
            string said = h.Run("send removeAdsButton PurchaseProduct", "screen");
            Assert.Contains("store: com.music.game.bluesky.taylorswift.remove_ads not paid", said);
            Assert.Contains("removeAdsButton/Text: Remove ads", said);
            Assert.False(GameStatic.isRemoveAds());
        }
    }

    /// <summary>
    /// The purchase success is called directly after the two-second login wait. The banner must
    /// hide at once, and later show requests must be ignored. The button must go, and the purchase
    /// must be posted to log_buy_coin once with nothing left pending.
    /// </summary>
    [Fact]
    public void RemoveAdsPaidHidesTheBannerAndPostsThePurchase()
    {
        string dir = Path.Combine(Path.GetTempPath(), "seed-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        using (var h = new Harness(Seed.Prefs, Seed.Backend(dir)))
        {
            h.Run("wait 2");
            GameStatic.ins.mainUI.RemoveAdsSuccess("tx-1");
            string said = h.Run("wait 0.2", "screen");
            Assert.True(GameStatic.isRemoveAds());
            Assert.Contains("ad: banner hidden", said);
            Assert.DoesNotContain("removeAdsButton", said);
            Assert.DoesNotContain("ad: banner shown", h.Run("send AdsManager hideBannerView", "send AdsManager showBannerView"));
            Assert.Single(Events.Logs["log_buy_coin"]);
            Assert.Equal(0, GameStatic.getLogBuyCoinData().Count);
        }
    }

    /// <summary>
    /// Sharing asks for storage permission, saves a screenshot under the harness data folder, and
    /// passes the share text and that path on. LoadImage returning true shows the file decodes as
    /// an image.
    /// </summary>
    [Fact]
    public void ShareWritesAScreenshotAndOpensTheShareSheet()
    {
        using (var h = new Harness())
        {
            string said = h.Run("send ShareScript Share", "wait 1");
            string image = Path.Combine(h.Data, AppUtil.IMAGE_FILE_NAME_SHARE);
            Assert.Contains("permission: WRITE_EXTERNAL_STORAGE granted", said);
            Assert.Contains("share: " + GameConfig.SHARE_TEXT + " " + image, said);
            Assert.True(new Texture2D(0, 0).LoadImage(File.ReadAllBytes(image)));
        }
    }

    /// <summary>
    /// A comeback notification unlocks one random song, which is then the only entry in the
    /// last-unlocked list and the only unlock counted. Another notification type does not reopen
    /// the screen once it is hidden.
    /// </summary>
    [Fact]
    public void ComebackNotificationUnlocksARandomSong()
    {
        using (var h = new Harness())
        {
            string said = h.Run("notify {\"action_type\":\"comeback_and_unlock_song\"}", "screen");
            Assert.Contains("unlockSongScreen/unlockSongUI/songNameTxt:", said);
            string id = GameStatic.ins.mainUI.unlockSongID;
            Assert.True(GameStatic.ins.isSongUnlock(id));
            Assert.Equal(new[] { id }, GameStatic.ins.getListLastSongsUnlock());
            Assert.Equal(1, GameStatic.ins.getTotalNumberSongUnlock());
            Assert.DoesNotContain("unlockSongScreen", h.Run("notify {\"action_type\":\"other\"}", "send MainUI hideUnlockSongScreen", "screen"));
        }
    }

    /// <summary>
    /// The prefs start with number_time_play_song 1. Trace: after 21 s, one song is too few, so no
    /// ad shows. At 2 songs the interstitial shows. 10 s later nothing shows, since 20 s have not
    /// passed. With show_unity_first set and 21 s gone since the last ad, the Unity video shows
    /// instead.
    /// </summary>
    [Fact]
    public void FullScreenAdsWaitTwentySecondsAndTwoSongsAndFollowTheConfig()
    {
        using (var h = new Harness("{\"number_time_play_song\": 1}"))
        {
            Assert.DoesNotContain("ad: ", h.Run("wait 21", "send AdsManager showAds"));
            PlayerPrefs.SetInt("number_time_play_song", 2);
            Assert.Contains("ad: interstitial shown", h.Run("send AdsManager showAds"));
            Assert.DoesNotContain("ad: ", h.Run("wait 10", "send AdsManager showAds"));
            GSM.CONFIG = new GSRequestData("{\"show_unity_first\": true}");
            Assert.Contains("ad: unity video shown", h.Run("wait 11", "send AdsManager showAds"));
        }
    }
}
