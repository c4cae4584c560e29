/*
 * Plays the game through the harness, with PlayRound acting as a player by reading the screen
 * dump. The tests cover a full round, bonus time, round two, unlocks, the back key, pausing, the
 * tutorial, the rate popup, the ball store, button sounds, auto play and links. Some tests set
 * static GameConfig flags or call game objects directly.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>Taps (or holds) every tile as it comes low, until the round's bonus time starts.</summary>
    static string PlayRound(Harness h)
    {
        string said = "";
        // Each step reads the screen, keeps tile lines with y below 1.5, and acts on the lowest. A
        // tile taller than 4 is held for 0.8 s; any other is tapped, both 0.3 above its y. With no
        // such tile it waits 0.1. It stops once startBonusTime is printed or after 300 steps.
        // Example: tile x=0.78 y=-1.2 h=2 becomes tap 0.78 -0.9.
        for (int i = 0; i < 300 && !said.Contains("startBonusTime"); i++)
        {
            // The invariant culture makes the dump's decimal points parse the same on any system
            // locale.
            var tile = Regex.Matches(h.Screen(), @"tile x=(\S+) y=(\S+) h=(\S+) notes=\d+ -").Cast<Match>()
                .Select(m => m.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray())
                .Where(t => t[1] < 1.5f).OrderBy(t => t[1]).FirstOrDefault();
            if (tile == null) said += h.Run("wait 0.1");
            else said += h.Run(tile[2] > 4 ? $"hold {tile[0]} {tile[1] + 0.3f} 0.8" : $"tap {tile[0]} {tile[1] + 0.3f}");
        }
        return said;
    }

    [Fact]
    public void AFullRoundGivesThreeStarsBonusTimeAndRoundTwo()
    {
        using (var h = new Harness())
        {
            h.Run("send \"Row 0\" Play", "send GameController startGame");
            string said = PlayRound(h);
            Assert.Contains("sound: 64", said);
            Assert.Equal(3, GameController.THIS.currentStar);
            Assert.Contains("numStar3/Text: ***", h.Screen());
            Assert.InRange(GameController.THIS.score, 10, 11);
            Assert.Equal(11f, GameController.THIS.boxSpeed);
            Assert.Equal("spriteBackgrounds3", GameController.THIS.imageBackground.sprite.name);
            said = h.Run("wait 0.5", "screen");
            Assert.Contains("numRoundText: Bonus Time", said);
            Assert.Contains("startTimeCountDown/text: 3", said);
            // Polls for up to 15 s (150 steps of 0.1) until bonus time gives way to round 2.
            for (int i = 0; i < 150 && !said.Contains("numRoundText: Round 2"); i++) said = h.Run("wait 0.1", "screen");
            Assert.Contains("numRoundText: Round 2", said);
            // An empty lane tapped beside round 2's first falling tile ends the run.
            for (int i = 0; i < 100 && !Regex.IsMatch(said, @"tile \S+ y=-"); i++) said = h.Run("wait 0.1", "screen");
            var first = Regex.Match(said, @"tile x=(\S+) y=(-\S+)");
            float x = float.Parse(first.Groups[1].Value, CultureInfo.InvariantCulture), y = float.Parse(first.Groups[2].Value, CultureInfo.InvariantCulture);
            // Taps 2.34 on the side away from the tile, an empty lane at that height. The miss
            // plays note 21, and the revival offer shows 1.5 s later.
            Assert.Contains("sound: 21", h.Run($"tap {(x > 0 ? -2.34f : 2.34f)} {y + 0.3f}"));
            Assert.Contains("revivalDialog/", h.Run("wait 1.5", "screen"));
        }
    }

    [Fact]
    public void StarsUnlockTheNextTwoSongsAnnouncedOneByOne()
    {
        using (var h = new Harness())
        {
            h.Run("send \"Row 0\" Play", "send GameController startGame");
            PlayRound(h);
            string said = "";
            // Waits up to 30 s for GameOver to print, then 21 s more before the best star count is
            // read.
            for (int i = 0; i < 300 && !said.Contains("GameOver"); i++) said += h.Run("wait 0.1");
            h.Run("wait 21");
            Assert.Equal(3, GameStatic.getHighScoreStar("taylor-swift_you-belong-with-me"));
            string screen = h.Run("wait 1.5", "screen");
            Assert.True(GameStatic.ins.mainUI.gameResult.star3.activeSelf);
            // Two songs are unlocked. The screen names the first, hiding it shows the second, and
            // playUnlockSong then opens that song.
            Assert.Contains("unlockSongScreen/unlockSongUI/songNameTxt: 22", screen);
            Assert.Contains("unlockSongUI/songNameTxt: All Too Well", h.Run("send MainUI hideUnlockSongScreen", "screen"));
            Assert.Contains("nameSongBottom: Song: All Too Well", h.Run("send MainUI playUnlockSong", "screen"));
            Assert.True(GameStatic.ins.isSongUnlock("taylor-swift_all-too-well"));
        }
    }

    [Fact]
    public void BackButtonStepsBackThroughTheScreens()
    {
        using (var h = new Harness())
        {
            h.Run("send \"Row 0\" Play", "key Escape");
            Assert.Equal(GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN, GameStatic.ins.currentScreen);
            // From a run 3 s in, each Escape steps back: first to the result screen, then the song
            // list, then the main menu.
            h.Run("set verticalSlider 1", "send \"Row 0\" Play", "send GameController startGame", "wait 3");
            Assert.Contains("resultScreen/", h.Run("key Escape", "screen"));
            Assert.Contains("tabAllSongs/text: All songs", h.Run("key Escape", "screen"));
            Assert.Equal(GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN, GameStatic.ins.currentScreen);
            // With DEBUG on, the C key clears saved prefs, and Escape on the main menu asks the
            // application to quit.
            GameConfig.DEBUG = true;
            h.Run("key C");
            Assert.False(PlayerPrefs.HasKey("number_time_play_game"));
            Assert.Contains("quit", h.Run("key Escape"));
            Assert.True(Application.quitRequested);
        }
    }

    [Fact]
    public void PauseInTheBackgroundThenCountdownResumes()
    {
        using (var h = new Harness())
        {
            // Going to the background mid-run pauses the game. On return, a 3-second countdown
            // runs in PREPARING before play resumes, and P toggles pause.
            h.Run("send \"Row 0\" Play", "send GameController startGame", "wait 0.2", "background");
            Assert.Equal(GameController.GAME_STATE.PAUSE, GameController.THIS.gameState);
            string screen = h.Run("wait 1", "foreground", "wait 0.1", "screen");
            Assert.Contains("startTimeCountDown/text: 3", screen);
            Assert.Equal(GameController.GAME_STATE.PREPARING, GameController.THIS.gameState);
            h.Run("wait 4");
            Assert.Equal(GameController.GAME_STATE.PLAYING, GameController.THIS.gameState);
            h.Run("key P");
            Assert.Equal(GameController.GAME_STATE.PAUSE, GameController.THIS.gameState);
            h.Run("key P");
            Assert.Equal(GameController.GAME_STATE.PLAYING, GameController.THIS.gameState);
        }
    }

    [Fact]
    public void TutorialPagesThenHidesAndRewinds()
    {
        using (var h = new Harness())
        {
            Assert.Contains("Tutorial/currentDescription: Tap each tile as it falls", h.Run("send MainUI showTutorial", "screen"));
            Assert.Contains("currentDescription: Hold a long tile to its end", h.Run("send Tutorial nextStep", "screen"));
            // Two more steps hide the tutorial, and showing it again starts from the first page.
            h.Run("send Tutorial nextStep", "send Tutorial nextStep");
            Assert.DoesNotContain("Tutorial/", h.Screen());
            Assert.Contains("currentDescription: Tap each tile as it falls", h.Run("send MainUI showTutorial", "screen"));
        }
    }

    [Fact]
    public void RatePopupAsksThenOpensTheStoreOnce()
    {
        using (var h = new Harness())
        {
            var rate = GameStatic.ins.ratePopup;
            GameStatic.ins.mainUI.gameResult.showGameResult("Song", 5, 5, 2, 10);
            // The result screen prints " Is rate " once. RandomShow is random, so it is called up
            // to 50 times until the panel opens.
            Assert.Single(Regex.Matches(h.Run("wait 1"), " Is rate "));
            for (int i = 0; i < 50 && !rate.panel.activeSelf; i++) rate.RandomShow();
            Assert.Contains("panel/status: Love this game?", h.Screen());
            // Two yeses, love and then rating, open the store page and close the panel. After that
            // RandomShow never reopens it, and quitting saves Rated as 1.
            rate.btnYes.onClick.Invoke();
            Assert.Contains("panel/status: How about a rating", h.Screen());
            rate.btnYes.onClick.Invoke();
            Assert.Contains("open url: " + GameConfig.GAME_URL, h.Run());
            Assert.False(rate.panel.activeSelf);
            for (int i = 0; i < 50; i++) rate.RandomShow();
            Assert.False(rate.panel.activeSelf);
            h.Run("quit");
            Assert.Contains("\"Rated\":1", File.ReadAllText(Path.Combine(h.Data, "playerprefs.json")));
        }
    }

    [Fact]
    public void BallStoreBuysWithDiamondsAndSelects()
    {
        using (var h = new Harness())
        {
            // Ball 3 costs 30. The first try fails; with 40 added, the buy leaves 10, so the
            // player started with none. Ball 3 then replaces ball 0 as selected.
            Assert.Contains("BallSelected3/priceObj/priceText: 30", h.Screen());
            Assert.Contains("Not enough diamond!", h.Run("send BallSelected3 selectBall"));
            GameStatic.addDiamond(40);
            string screen = h.Run("send BallSelected3 selectBall", "screen");
            Assert.Contains("BallSelected3/selectedText: Selected", screen);
            Assert.DoesNotContain("BallSelected0/selectedText", screen);
            Assert.Equal(10, GameStatic.getNumDiamond());
            Assert.Equal(3, GameStatic.getBallSelected());
        }
    }

    [Fact]
    public void EachButtonClickPlaysTheNextNoteGroupLooping()
    {
        using (var h = new Harness())
        {
            // Six clicks give seven notes, so one click sounds two, and the sequence starts over
            // at 60.
            string said = string.Concat(Enumerable.Range(0, 6).Select(i => h.Run("send \"Row 0\" toggleLikeSong")));
            var notes = Regex.Matches(said, @"sound: (\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "60", "64", "67", "72", "60", "67", "60" }, notes);
        }
    }

    [Fact]
    public void AutoPlayPlaysTheRoundByItself()
    {
        using (var h = new Harness())
        {
            // With AUTO_PLAY on and no input, six seconds reach bonus time with three stars and no
            // game over.
            GameConfig.AUTO_PLAY = true;
            string said = h.Run("send \"Row 0\" Play", "send GameController startGame", "wait 6");
            Assert.Contains("startBonusTime", said);
            Assert.DoesNotContain("GameOver", said);
            Assert.Equal(3, GameController.THIS.currentStar);
        }
    }

    [Fact]
    public void LinksOpenAndQuitEnds()
    {
        using (var h = new Harness())
        {
            Assert.Contains("open url: " + GameConfig.DEV_URL, h.Run("send MainUI OpenDevSite"));
            Assert.Contains("open url: google.com", h.Run("send MainUI contactSupport"));
            // openStore is called directly, and an empty Run collects the line it printed.
            GameStatic.openStore();
            Assert.Contains("open url: " + GameConfig.GAME_URL, h.Run());
            Assert.Contains("quit", h.Run("send MainUI quitGame"));
        }
    }
}
