/*
 * Checks the bundled level files, how SimpleJSON treats missing keys, and the unlock tables.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void EveryBundledLevelLoadsWithNameSingerAndItsTiles()
    {
        foreach (string id in ListSongController.listSongIds)
        {
            // A level's numNote must equal the tiles counted over every row of every segment's
            // notes.
            var level = new LevelData(id);
            Assert.False(string.IsNullOrEmpty(level.songName), id);
            Assert.False(string.IsNullOrEmpty(level.singer), id);
            int tiles = 0;
            foreach (Hashtable segment in level.listSegments)
                foreach (ArrayList row in (ArrayList)segment["notes"])
                    tiles += row.Count;
            Assert.Equal(level.numNote, tiles);
        }
    }

    [Fact]
    public void MissingKeyEqualsNullAndAssigningThroughItAdds()
    {
        JSONNode node = JSON.Parse("{\"a\": [1, 2.5, true, null, \"x\\ny\"], \"b\": {}}");
        // A missing key compares equal to null. Assigning through a chain of missing keys creates
        // the objects, which survive a print and re-parse.
        Assert.True(node["missing"] == null);
        Assert.False(node["a"] == null);
        Assert.Equal(2.5f, node["a"][1].AsFloat);
        Assert.Equal("x\ny", (string)node["a"][4]);
        node["b"]["c"]["d"] = "e";
        Assert.Equal("e", (string)JSON.Parse(node.ToString())["b"]["c"]["d"]);
    }

    [Fact]
    public void UnlockTablesAndLastUnlockedSongs()
    {
        using (new Harness())
        {
            var gs = GameStatic.ins;
            // Trace: index 0 needs 1 ad, and index 1000 needs 3 ads and 2 stars.
            Assert.Equal(1, gs.getNumberAdsNeedToUnLock(0));
            Assert.Equal(3, gs.getNumberAdsNeedToUnLock(1000));
            Assert.Equal(2, gs.getNumberStarNeedToUnLock(1000));
            // Only the last two unlocked songs are kept, oldest first.
            gs.setLastSongsUnlock("a");
            gs.setLastSongsUnlock("b");
            gs.setLastSongsUnlock("c");
            Assert.Equal(new[] { "b", "c" }, gs.getListLastSongsUnlock());
        }
    }
}
