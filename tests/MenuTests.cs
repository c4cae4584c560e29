/*
 * Drives the song menu with host commands and checks the printed screen and PlayerPrefs. "send"
 * calls a method on a named object, "set" changes a UI control, and "screen" prints the UI as
 * path: text lines. Each test starts a fresh Harness with no saved prefs, so the first start
 * counts as play number one.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsTheSongListWithTheFirstSongPlayable()
    {
        using (var h = new Harness())
        {
            string screen = h.Screen();
            Assert.Contains("Row 0/songNameTxt: You Belong With Me", screen);
            Assert.Contains("Row 0/playButton/Text: Play", screen);
            Assert.Contains("Row 1/Text: Get 2 stars", screen);
            Assert.Contains("Row 2/unlockButton/numAdsRemainText: x1", screen);
            // The banner line was printed during startup, so it is in h.Started and not in the
            // output of later Run calls.
            Assert.Contains("ad: banner shown", h.Started);
            // Startup itself writes the play counter and the song data version.
            Assert.Equal(1, PlayerPrefs.GetInt("number_time_play_game"));
            Assert.Equal(13, PlayerPrefs.GetInt("setup_song_data_version"));
        }
    }

    [Fact]
    public void TabsSwitchBetweenAllSongsAndFavourites()
    {
        using (var h = new Harness())
        {
            // Tab 2 is favourites, and it starts empty, so there are no rows.
            string screen = h.Run("send MainUI selectListSong 2", "screen");
            Assert.Contains("tabFavoriteSongs/objActive/Text: selected", screen);
            Assert.DoesNotContain("Row 0", screen);
            // The test expects that moving the scrollbar selects the all-songs tab again.
            screen = h.Run("set scrollbar 0.2", "screen");
            Assert.Contains("tabAllSongs/objActive/Text: selected", screen);
            Assert.Contains("Row 0/songNameTxt", screen);
        }
    }

    [Fact]
    public void FavouriteASongAndTakeItBack()
    {
        using (var h = new Harness())
        {
            string said = h.Run("send \"Row 0\" toggleLikeSong", "screen");
            Assert.Contains("toastPool/Text: Add to favorite success!", said);
            Assert.Contains("Row 0/favoriteStar/objActive/Text: favorite", said);
            Assert.Contains("Row 0/songNameTxt: You Belong With Me", h.Run("send MainUI selectListSong 2", "screen"));
            // Going back to tab 1 before toggling again removes the like, which empties
            // favourites.
            h.Run("send MainUI selectListSong 1", "send \"Row 0\" toggleLikeSong");
            Assert.DoesNotContain("Row 0", h.Run("send MainUI selectListSong 2", "screen"));
        }
    }

    [Fact]
    public void SearchBySingerThenEmptyFieldListsAll()
    {
        using (var h = new Harness())
        {
            // With the search toggle off, the search matches the singer name. Clearing the field
            // lists every song again without another searchSong call.
            string screen = h.Run("set toggleSearchSong off", "set searchInputField chopin", "send ListSongController searchSong", "screen");
            Assert.Contains("Row 0/singerTxt: Frederic Chopin", screen);
            Assert.DoesNotContain("Taylor Swift", screen);
            screen = h.Run("set searchInputField \"\"", "screen");
            Assert.Contains("Row 0/songNameTxt: You Belong With Me", screen);
        }
    }

    [Fact]
    public void SettingsToggleMusicAndSound()
    {
        using (var h = new Harness())
        {
            // Each toggle flips its setting. Music off stores 0 under "music" and mutes
            // audioMusic.
            Assert.Contains("musicSettingText: Music: Off", h.Run("send MainUI toggleMusicSetting", "screen"));
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.Equal(0f, GameSounds.ins.audioMusic.volume);
            Assert.Contains("soundSettingText: Sound: Off", h.Run("send MainUI toggleSoundSetting", "screen"));
            Assert.Contains("Music: On", h.Run("send MainUI toggleMusicSetting", "screen"));
        }
    }
}
