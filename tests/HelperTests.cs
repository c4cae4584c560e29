/*
 * Tests the game's helper components one at a time inside a Harness, so each test gets a fresh
 * game in its own data folder. Results are read either from component fields or from the text the
 * game printed. Game time moves only through "wait" commands passed to Harness.Run, so every timed
 * assertion depends on the seconds waited so far. BackWatcher, at the end, lets a test count the
 * calls that come through the back-button helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    [Fact]
    public void NetworkStatusReportsLostAfterFailuresInARow()
    {
        using (var h = new Harness())
        {
            var net = NetworkConnectionStatus.ins;
            File.WriteAllText(Path.Combine(h.Data, "ping"), "ok");
            // Pointing the check at a file in the data folder lets it succeed without a real
            // network.
            net.checkNetworkURL = "file://" + Path.Combine(h.Data, "ping");
            NetworkConnectionStatus.setActive(true);
            h.Run("wait 6");
            Assert.True(net.isConnected);
            // After the URL starts failing, the test expects isConnected to stay true through 10.5
            // seconds and to turn false only within the next 5, when "CHECKED NETWORK ERROR" is
            // printed. A single failed check does not change the status.
            net.checkNetworkURL = "file:///no/such/file";
            h.Run("wait 10.5");
            Assert.True(net.isConnected);
            Assert.Contains("CHECKED NETWORK ERROR", h.Run("wait 5"));
            Assert.False(net.isConnected);
            var answers = new List<bool>();
            // checkNetwork reports through a callback. After 0.1 s the test expects exactly one
            // false in the list, so the callback runs once.
            net.checkNetwork(answers.Add);
            h.Run("wait 0.1");
            Assert.Equal(new[] { false }, answers);
        }
    }

    [Fact]
    public void AppUtilWritesAndReadsPngsAndConvertsValues()
    {
        using (var h = new Harness())
        {
            // An 8x4 texture written with 0.5 comes back as 4x2, so the factor scales both sides.
            AppUtil.WritePNG(new Texture2D(8, 4), "shot.png", 0.5f);
            Texture2D back = AppUtil.LoadTexture2D("shot.png");
            Assert.Equal(4, back.width);
            Assert.Equal(2, back.height);
            // LoadBin gets a full path to a file that was never written, and the test expects null
            // rather than an exception.
            Assert.Null(AppUtil.LoadBin(Path.Combine(h.Data, "missing.png")));
            Assert.Equal(1234, AppUtil.getIntFromString("1234"));
            var points = new[] { new Vector2(1, 2), new Vector2(3, 4) };
            // Splitting two points into x and y lists and joining them back keeps their order, so
            // the second point still has y 4.
            var again = AppUtil.GetListVector2FromXY(AppUtil.GetListXFromVector2(points), AppUtil.GetListYFromVector2(points));
            Assert.Equal(4f, again[1].y);
            Rect rect = AppUtil.GetRect(GameStatic.ins.mainUI.scoreText.gameObject);
            Assert.Equal(540f, rect.x);
            AppUtil.SendAnalyticsEvent("level_done");
            // Run with no commands only returns what was printed since the last call, which here
            // is the analytics line.
            Assert.Contains("analytics: level_done", h.Run());
        }
    }

    [Fact]
    public void BackButtonHelperSkipsWhileADialogIsUp()
    {
        using (var h = new Harness())
        {
            int calls = 0;
            var watcher = new GameObject("Watcher").AddComponent<BackWatcher>();
            watcher.action = () => calls++;
            // BackWatcher calls the helper on every Update, so one Escape after opening a song
            // counts one call.
            h.Run("send \"Row 0\" Play", "key Escape");
            Assert.Equal(1, calls);
            GameStatic.ins.tutorial.gameObject.SetActive(true);
            // While the tutorial object is active and tagged "Dialog", Escape does not reach the
            // action, and calls stays at 1.
            GameStatic.ins.tutorial.tag = "Dialog";
            h.Run("key Escape");
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void ColoursSoundsAndLabelsFollowTheirBands()
    {
        using (var h = new Harness())
        {
            var colors = GameColors.ins;
            // The fourteen colours have a red value equal to their index. getBoxColor(7) returns
            // red 5, and 100 returns the last entry, 13, so large values clamp to the final band.
            colors.boxColors = Enumerable.Range(0, 14).Select(i => new Color(i, 0, 0)).ToArray();
            Assert.Equal(5f, colors.getBoxColor(7).r);
            Assert.Equal(13f, colors.getBoxColor(100).r);
            // Trigger sounds follow bands too: 0 plays boxTrigger5 and 150 plays boxTrigger12.
            GameSounds.ins.playBoxTriggerSound(0);
            Assert.Contains("sound: boxTrigger5", h.Run());
            GameSounds.ins.playBoxTriggerSound(150);
            Assert.Contains("sound: boxTrigger12", h.Run());
            Assert.Equal("1,234,567", StringUtils.getNumberDot(1234567));
            Assert.Equal("0", StringUtils.getNumberDot(0));

            var go = new GameObject("Colored");
            var image = go.AddComponent<Image>();
            var particles = go.AddComponent<ParticleSystem>();
            go.AddComponent<ColorConfig>();
            var shake = go.AddComponent<ShakeRandom>();
            shake.minTime = shake.maxTime = 0.2f;
            var tab = go.AddComponent<TabHeader>();
            tab.objActive = new GameObject("on");
            tab.objInActive = new GameObject("off");
            // After 0.1 s, ColorConfig has copied GameConfig.mainColor to both the Image and the
            // particle start colour, and TabHeader starts in its inactive state.
            h.Run("wait 0.1");
            Assert.Equal(GameConfig.mainColor.b, image.color.b);
            Assert.Equal(GameConfig.mainColor.b, particles.main.startColor.colorMin.b);
            Assert.False(tab.objActive.activeSelf);
            Assert.True(tab.objInActive.activeSelf);
            // With minTime and maxTime both 0.2 s, the shake has rotated the object around z by
            // 0.35 s later.
            h.Run("wait 0.35");
            Assert.NotEqual(0f, go.transform.localEulerAngles.z);
            Object.Destroy(go);

            SongDiscAvatar.ins.listId = new[] { "zayn", "yiruma" };
            SongDiscAvatar.ins.listAvatar = new[] { new Sprite { name = "zayn" }, new Sprite { name = "yiruma" } };
            // Ids are matched by prefix, so "yiruma_maybe" gets yiruma. The test expects an id
            // with no match to get the first sprite.
            Assert.Equal("yiruma", SongDiscAvatar.ins.getAvatar("yiruma_maybe").name);
            Assert.Equal("zayn", SongDiscAvatar.ins.getAvatar("tchaikovsky_march").name);
        }
    }

    [Fact]
    public void CountersRoutinesAndFilesRunToTheirEnd()
    {
        using (var h = new Harness())
        {
            var running = new GameObject("Running").AddComponent<NumberRunning>();
            running.text = running.gameObject.AddComponent<Text>();
            running.isDotFormat = true;
            bool done = false;
            running.setPrefix("#");
            // The counter goes from 0 to 2000 over 0.5 s. It is not finished at 0.3 s, it is
            // finished by 0.6 s, and the final text is the prefix plus the comma-grouped number.
            running.startRun(0, 2000, 0.5f, () => done = true);
            h.Run("wait 0.3");
            Assert.False(done);
            h.Run("wait 0.3");
            Assert.True(done);
            Assert.Equal("#2,000", running.text.text);

            bool ran = false;
            // StartCoroutine creates a host object named "Coroutiner", and that object is gone
            // once the routine has finished.
            Coroutiner.StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(0.5f, () => ran = true));
            Assert.NotNull(GameObject.Find("Coroutiner"));
            h.Run("wait 0.6");
            Assert.True(ran);
            Assert.Null(GameObject.Find("Coroutiner"));

            File.WriteAllText(Path.Combine(h.Data, "kept.json"), "{}");
            File.WriteAllText(Path.Combine(h.Data, "new.json"), "[]");
            // The target name already exists, so the download leaves kept.json as "{}" and not the
            // source's "[]".
            ImageDownloader.download("file://" + Path.Combine(h.Data, "new.json"), "kept.json", "json");
            h.Run("wait 0.1");
            Assert.Equal("{}", ImageDownloader.loadText("kept.json"));

            var effect = new GameObject("Effect");
            // The object is kept inactive while components are added, so the enable that
            // PlayOnEnable reacts to happens only at SetActive(true).
            effect.SetActive(false);
            var particles = effect.AddComponent<ParticleSystem>();
            effect.AddComponent<PlayOnEnable>();
            effect.SetActive(true);
            Assert.True(particles.isPlaying);

            var row = new GameObject("Rank").AddComponent<PlayerRankBoard>();
            row.rankName = new GameObject("n").AddComponent<Text>();
            row.rankNumber = new GameObject("r").AddComponent<Text>();
            row.trophyNumber = new GameObject("t").AddComponent<Text>();
            // The rank is written as plain text, and setVisible(false) deactivates the whole row.
            row.setPlayerRankInfo("Ann", 2, 40);
            Assert.Equal("2", row.rankNumber.text);
            row.setVisible(false);
            Assert.False(row.gameObject.activeSelf);

            var cell = new GameObject("Cell").AddComponent<AnimalCellView>();
            cell.animalNameText = cell.gameObject.AddComponent<Text>();
            cell.SetData(new ScrollerData { animalName = "cat" });
            Assert.Equal("cat", cell.animalNameText.text);
            // CustomDebug appends each entry to p.pDocument after a newline.
            CustomDebug.Log("hello");
            Assert.EndsWith("\nhello", CustomDebug.p.pDocument);
        }
    }
}

public class BackWatcher : MonoBehaviour
{
    public System.Action action;
    /// <summary>
    /// The lambda reads action when it runs, so the test can set action after AddComponent.
    /// </summary>
    void Update() { AppUtil.DeviceBackButton(() => action()); }
}
