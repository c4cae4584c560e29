/*
 * Tests the game against a local backend that Seed.Backend seeds in a fresh temp directory, where
 * the player's id is 1234. LoggedIn builds that harness, runs an optional hook, then waits two
 * seconds for the login. The tests check screens and prefs, and read what the backend recorded
 * through Events.Logs and Events.Player. Backend replies arrive during a later harness wait, so
 * most tests wait before asserting.
 */
using System.Collections.Generic;
using System.IO;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Platforms;
using GameSparks.RT;
using UnityEngine;
using Xunit;

public class BackendTests
{
    /// <summary>
    /// banned names a player id the backend treats as banned. beforeLogin runs before the
    /// two-second wait, so anything it queues is already pending when the login happens. The caller
    /// disposes the returned harness.
    /// </summary>
    static Harness LoggedIn(string banned = "", string prefs = Seed.Prefs, System.Action beforeLogin = null)
    {
        string dir = Path.Combine(Path.GetTempPath(), "seed-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var h = new Harness(prefs, Seed.Backend(dir, banned));
        beforeLogin?.Invoke();
        h.Run("wait 2");
        return h;
    }

    [Fact]
    public void LoginRegistersSavesConfigAndShowsUpdateAdAndNewSongs()
    {
        // This is an unsent purchase, stored as a JSON string inside the prefs JSON. The escapes
        // become \" in the prefs text and plain quotes once that string is read.
        string purchase = "[{\\\"pack_id\\\": \\\"p1\\\", \\\"coin_add\\\": 5, \\\"player_coin\\\": 9, \\\"transaction_id\\\": \\\"t1\\\"}]";
        using (var h = LoggedIn("", "{\"number_time_play_game\": 10000, \"log_buy_coin_data\": \"" + purchase + "\"}"))
        {
            Assert.True(GSM.isLogin);
            // At login the pending purchase is posted, with coin_add coming back as a long, and
            // the local list is emptied.
            Assert.Equal(5L, ((Dictionary<string, object>)Events.Logs["log_buy_coin"][0])["coin_add"]);
            Assert.Equal(0, GameStatic.getLogBuyCoinData().Count);
            Assert.NotNull(GameStatic.ins.adsPopup.imgAds.sprite);
            Assert.Contains("app_version_info", PlayerPrefs.GetString("game_config"));
            Assert.Equal("extra_song-one", PlayerPrefs.GetString("list_song_extra_id"));
            string screen = h.Screen();
            Assert.Contains("GameUpdatePopup/container/messageTxt: Version 25 is out", screen);
            Assert.Contains("AdsModule/container/nameAds: Other game", screen);
            // Switching to list 2, back to 1, then jumping to index 119 brings the extra song
            // fetched at login into view.
            screen = h.Run("send MainUI selectListSong 2", "send MainUI selectListSong 1", "send ListSongController/scroller JumpToDataIndex 119", "screen");
            Assert.Contains("Row 119/songNameTxt: Song One", screen);
            Assert.Equal(0, GameStatic.ins.getSongInfo("no-such-song").Count);
            // A login whose registration fails is tried again.
            GSM.instance.AuthenticateUser(SystemInfo.deviceUniqueIdentifier, "other", (data, id) => { });
            // The retry shows as another LOGIN within a second, and the game still counts as
            // logged in.
            Assert.Contains("LOGIN", h.Run("wait 1"));
            Assert.True(GSM.instance._isLogin);
        }
    }

    [Fact]
    public void BannedPlayerGetsTheBannedPopup()
    {
        // 1234 is the seeded player's id, so this login is banned: the popup shows, is_banned is
        // saved as 1, and the update popup never appears.
        using (var h = LoggedIn("1234"))
        {
            Assert.Contains("BannedPopup/container/messageTxt: Your account is banned", h.Screen());
            Assert.Equal(1, PlayerPrefs.GetInt("is_banned"));
            Assert.DoesNotContain("GameUpdatePopup", h.Screen());
        }
    }

    /// <summary>
    /// Playing row 119 first downloads the extra song's level into the data folder. After the round
    /// and the long wait, the result ranks the player 3 of 3.
    /// </summary>
    [Fact]
    public void ExtraSongDownloadsStartsAndItsGameOverShowsTheRank()
    {
        using (var h = LoggedIn())
        {
            h.Run("send MainUI selectListSong 2", "send MainUI selectListSong 1", "send ListSongController/scroller JumpToDataIndex 119");
            string screen = h.Run("send \"Row 119\" Play", "wait 0.5", "screen");
            Assert.True(File.Exists(Path.Combine(h.Data, "Level/extra_song-one.json")));
            Assert.Contains("nameSongBottom: Song: Song One", screen);
            screen = h.Run("send GameController startGame", "wait 4", "wait 21", "screen");
            Assert.Contains("resultScreen/rankTextRunning/text: 3/3", screen);
        }
    }

    [Fact]
    public void FailedDownloadShowsAToast()
    {
        using (var h = LoggedIn())
        {
            GameObject.Find("Row 0").GetComponent<SongUI>().songID = "no-such-song";
            Assert.Contains("toastPool/Text: Download Fail, try again!", h.Run("send \"Row 0\" DownloadSong", "wait 0.2", "screen"));
        }
    }

    [Fact]
    public void PushPlayerIdIsSentAfterLogin()
    {
        // The push player id is kept in prefs and written to the player record after login.
        using (var h = LoggedIn())
        {
            Assert.Equal("push-1234", PlayerPrefs.GetString("one_signal_player_id"));
            Assert.Equal("push-1234", Events.Player("1234")["one_signal_player_id"]);
        }
    }

    [Fact]
    public void HouseAdClickIsLoggedAndOpensItsStorePage()
    {
        // The click opens the ad's link, marks ad 1 as clicked, leaves two log_ads entries and
        // closes the popup. loadAds then refuses a null ad.
        using (var h = LoggedIn())
        {
            string said = h.Run("send AdsModule onClickDownload", "wait 0.2");
            Assert.Contains("open url: https://example.com/app", said);
            Assert.True(GameStatic.isClickAdsID(1));
            Assert.Equal(2, Events.Logs["log_ads"].Count);
            Assert.DoesNotContain("AdsModule/container", h.Screen());
            Assert.False(GameStatic.ins.adsPopup.loadAds(null));
        }
    }

    [Fact]
    public void GsmCallsReachTheBackend()
    {
        using (var h = LoggedIn())
        {
            var results = new List<object>();
            // Each call only queues a request: the level file is absent until the wait. The
            // replies then arrive in call order: three successes, then the 30 trophies sent, read
            // back from the leaderboard.
            GSM.RQChangeUserName("Ann", r => results.Add(r));
            GSM.RQUpdatePlayerData(new GSRequestData().AddNumber("level", 4), r => results.Add(r));
            GSM.RQLogBuyCoin(1, 5, 10, r => results.Add(r));
            GSM.sendTrophyLeaderBoard(30, "VN");
            GSM.getLeaderBoard(1, d => results.Add(d.GetObjectList("list")[0].GetNumber("trophies")));
            GSM.getListLevel();
            Assert.False(File.Exists(Path.Combine(h.Data, "Level/extra_song-one.json")));
            h.Run("wait 0.5");
            Assert.Equal(new object[] { true, true, true, 30L }, results.ToArray());
            Assert.Equal("Ann", Events.Player("1234")["displayName"]);
            Assert.Equal(4L, Events.Player("1234")["level"]);
            Assert.Single(Events.Logs["log_use_coin"]);
            Assert.Contains("Song One", File.ReadAllText(Path.Combine(h.Data, "Level/extra_song-one.json")));
        }
    }

    [Fact]
    public void UserCountersAndUploadDiff()
    {
        // Needs no backend. Trace: two increases give the counter 2. The server copy sets coins to
        // 9, but its counter 0 is not taken, so the counter stays 2. The first upload diff has two
        // entries, and a second call gives null. The user keeps four keys: coins, trophies, the
        // counter and hint. One more increase makes the counter the only key in the diff.
        using (new Harness())
        {
            GSM.user = new GSRequestData().AddNumber("coins", 3).AddNumber(GSM.trophies, 5);
            GSM.increaseData("online_button_click");
            GSM.increaseData("online_button_click");
            Assert.Equal(2L, GSM.user.GetNumber("online_button_click"));
            var gsm = GameStatic.ins.GetComponent<GSM>();
            gsm.filterUserInfoFromServer(new GSData(new Dictionary<string, object> { { "coins", 9L }, { "online_button_click", 0L } }));
            Assert.Equal(9L, GSM.user.GetNumber("coins"));
            GSM.user.BaseData["hint"] = null;
            Assert.Equal(2L, GSM.user.GetNumber("online_button_click"));
            Assert.Equal(2, gsm.getUploadUserObj().BaseData.Count);
            Assert.Null(gsm.getUploadUserObj());
            Assert.Equal(4, GSM.user.BaseData.Count);
            GSM.increaseData("online_button_click");
            Assert.Equal(new[] { "online_button_click" }, gsm.getUploadUserObj().BaseData.Keys);
        }
    }

    [Fact]
    public void AdsLoggedBeforeLoginAreSentAtLogin()
    {
        // logAds runs before login, so the entry waits in listAdsLog. It is sent with id 3 when
        // the login completes, and the list is emptied.
        using (var h = LoggedIn("", Seed.Prefs, () => GSM.logAds(3, "view")))
        {
            Assert.Equal(3L, ((Dictionary<string, object>)Events.Logs["log_ads"][0])["id"]);
            Assert.Empty(GSM.instance.listAdsLog);
        }
    }

    [Fact]
    public void TypedRequestsSendTheirFieldsAndReadTheirReplies()
    {
        using (var h = LoggedIn())
        {
            GSData saved = null;
            // The save_player reply echoes the saved fields. The TLB event posts 12 trophies for
            // VN, which the TLBBC leaderboard returns as its first row.
            new LogEventRequest_save_player().Set_username("Ann").Set_level(3).Send(r => saved = r.ScriptData.GetGSData("data"));
            new LogEventRequest_TLB().Set_trophies(12).Set_COUNTRY("VN").Set_CITY("").Send(r => { });
            h.Run("wait 0.2");
            Assert.Equal(3L, saved.GetNumber("level"));
            Assert.Equal("Ann", saved.GetString("username"));
            var rows = new List<_LeaderboardEntry_TLBBC>();
            new LeaderboardDataRequest_TLBBC().SetEntryCount(10).Send(r => rows.AddRange(r.Data_TLBBC));
            h.Run("wait 0.2");
            Assert.Equal(12L, rows[0].trophies);
            Assert.Equal("VN", rows[0].COUNTRY);
            ScriptMessage_TGSM got = null;
            ScriptMessage_TGSM.Listener = m => got = m;
            Backend.SendScriptMessage("TGSM", new Dictionary<string, object> { { "text", "hi" } });
            h.Run("wait 0.1");
            Assert.Equal("hi", got.ScriptData.GetString("text"));
            // RTData reads a value back only as the type stored at that index. Index 1 holds a
            // Vector3, so it gives null as a Vector4. Index 2 holds a Vector2, so it gives null as
            // a Vector3.
            var rt = new RTData().SetVector3(1, new Vector3(1, 2, 3)).SetVector2(2, new Vector2(4, 5));
            Assert.Equal(3f, rt.GetVector3(1).Value.z);
            Assert.Null(rt.GetVector3(2));
            Assert.Null(rt.GetVector4(1));
        }
    }

    [Fact]
    public void DeviceKeepsItsServerKeyAndConnectsThroughDefaultPlatform()
    {
        using (var h = new Harness())
        {
            // The device's server key, one of GameConfig.LIST_KEYS kept in prefs, is the api key
            // the GameSparks settings use.
            string key = PlayerPrefs.GetString("gs_server_key");
            Assert.Contains(key, GameConfig.LIST_KEYS);
            Assert.Equal(GameSparksSettings.Instance.apiKey, key);
            Assert.NotNull(GameStatic.ins.GetComponent<DefaultPlatform>());
            Assert.True(GS.Available);
        }
    }
}
