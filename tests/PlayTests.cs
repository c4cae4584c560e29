/*
 * Plays levels through the host with start, wait and tap commands, then checks the score, the
 * printed sounds and the screen. LowestTile reads tile positions from the screen text so that taps
 * land on tiles.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static Match LowestTile(string screen)
    {
        // The pattern captures x, y and height from each " -" tile line. The tile with the
        // smallest y is returned, and First throws if there is no tile.
        return Regex.Matches(screen, @"tile x=(\S+) y=(\S+) h=(\S+) notes=\d+ -").Cast<Match>()
            .OrderBy(m => float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture)).First();
    }

    [Fact]
    public void TappingAFallingTilePlaysItsNoteAndScores()
    {
        using (var h = new Harness())
        {
            // The second tile is a short tile of two notes.
            string level = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Level/taylor-swift_you-belong-with-me.json"));
            Directory.CreateDirectory(Path.Combine(h.Data, "Level"));
            // A copy in the data folder replaces one single-note tile of height 2.7 with a
            // two-note tile, so that tile can be found at 362.
            File.WriteAllText(Path.Combine(h.Data, "Level/taylor-swift_you-belong-with-me.json"), level.Replace("{\"p1\":1,\"k1\":2.7,\"o1\":[{\"h1\":62}]}", "{\"p1\":2,\"k1\":2.7,\"o1\":[{\"h1\":62},{\"h1\":64,\"i1\":1}]}"));
            string screen = h.Run("send \"Row 0\" Play", "screen");
            Assert.Contains("bottomInfo/nameSongBottom: Song: You Belong With Me", screen);
            Assert.Contains("buttonStart/Text: Start", screen);
            var tile = LowestTile(h.Run("send GameController startGame", "wait 0.3", "screen"));
            float x = float.Parse(tile.Groups[1].Value), y = float.Parse(tile.Groups[2].Value);
            // The tap lands half a unit above the tile's y. The test expects note 60 and a score
            // of 1.
            string said = h.Run($"tap {x} {y + 0.5f}", "wait 0.1");
            Assert.Contains("sound: 60", said);
            Assert.Equal(1, GameController.THIS.score);
            // A tapped short tile scores its height; a long tile touched near its top scores at once.
            tile = Regex.Match(h.Screen(), @"tile x=(\S+) y=(\S+) h=2.7 notes=2 -");
            h.Run($"tap {tile.Groups[1].Value} {float.Parse(tile.Groups[2].Value) + 0.5f}", "wait 0.1");
            Assert.Equal(2, GameController.THIS.score);
            tile = Regex.Match(h.Screen(), @"tile x=(\S+) y=(\S+) h=5.4 notes=2 -");
            // Tapping 4.9 above the base of a 5.4 tall tile raises the score from 2 to 4 at once.
            h.Run($"tap {tile.Groups[1].Value} {float.Parse(tile.Groups[2].Value) + 4.9f}");
            Assert.Equal(4, GameController.THIS.score);
        }
    }

    [Fact]
    public void ATileReachingTheBottomEndsTheRunWithRevivalThenResult()
    {
        using (var h = new Harness())
        {
            // Nothing is tapped, so within 3 s a tile reaches the bottom and the revival dialog
            // shows a score of 0.
            string said = h.Run("send \"Row 0\" Play", "send GameController startGame", "wait 3", "screen");
            Assert.Contains("sound: 21", said);
            Assert.Contains("GameOver", said);
            Assert.Contains("revivalDialog/dialogCurrentScoreText: Score: 0", said);
            // After 21 seconds with no answer, the dialog closes and the result screen shows a
            // best score of 0.
            string result = h.Run("wait 21", "screen");
            Assert.Contains("resultScreen/songNameText: You Belong With Me", result);
            Assert.Contains("resultScreen/highScoreText: Best 0", result);
            Assert.DoesNotContain("revivalDialog/", result);
        }
    }
}
