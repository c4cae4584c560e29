/*
 * Fills an EnhancedScroller with songs for three tabs: all songs, favourites, and a search by song
 * name or singer. It acts as the scroller's delegate, so cell count, size and contents all come
 * from listSongs. loadListSong rebuilds listSongs from SongData and GameStatic's unlock, star and
 * ad state, may insert one short notice row before the first song the player is stuck on, and then
 * reloads the scroller. Search results are cached so that a longer query only filters the previous
 * matches. A scroll position saved on disable is used by reloadData, and an optional slider is
 * kept in step with the scroll.
 */
using EnhancedUI.EnhancedScroller;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ListSongController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public List<Song> listSongs = new List<Song>();
    public List<Song> listSongsSearched = new List<Song>();

    public EnhancedScroller scroller;
    public SongUI songPrefab;
    public SongUI textNoticeSongPrefab;

    public Slider verticalSlider;

    public InputField searchInputField;
    public Toggle toggleSearchSong;
    public Toggle toggleSearchSinger;

    public SongData songData;

    /// <summary>
    /// Tab ids passed to loadListSong and kept in currentTab.
    /// </summary>
    public const int ALL_SONGS = 1;
    public const int FAVOURITE_SONGS = 2;
    public const int SEARCH_SONGS = 3;

    public int currentTab;

    float lastTimeSearch = 0;
    bool isSearched = false;

    /// <summary>
    /// Ids in play order; UpdateNewSongData builds SongData from them, so this order sets song
    /// numbering and the previous and next song relations.
    /// </summary>
    public static string[] listSongIds = new string[] {
        "taylor-swift_you-belong-with-me","taylor-swift_22",
        "taylor-swift_all-too-well","taylor-swift_back-to-december","taylor-swift_bad-blood",
        "taylor-swift_begin-again","taylor-swift_blank-space",
        "taylor-swift_call-it-what-you-want","taylor-swift_enchanted","taylor-swift_everything-has-changed",
        "taylor-swift_eyes-open","taylor-swift_fearless","taylor-swift_getaway-car","taylor-swift_gorgeous",
        "taylor-swift_i-knew-you-were-trouble","taylor-swift_last-christmas","taylor-swift_look-what-you-made-me-do",
        "taylor-swift_love-story","taylor-swift_mean","taylor-swift_mine","taylor-swift_new-years-day",
        "taylor-swift_ours","taylor-swift_out-of-the-woods","taylor-swift_ready-for-it","taylor-swift_red","taylor-swift_sad-beautiful-tragic",
        "taylor-swift_safe-sound","taylor-swift_shake-it-off","taylor-swift_sparks-fly","taylor-swift_speak-now","taylor-swift_state-of-grace",
        "taylor-swift_style","taylor-swift_sweeter-than-fiction","taylor-swift_teardrops-on-my-guitar","taylor-swift_the-story-of-us","taylor-swift_the-way-i-loved-you",
        "taylor-swift_we-are-never-ever-getting-back-together","taylor-swift_white-horse","taylor-swift_wildest-dreams",
        "zayn_i-dont-wanna-live-forever",
        "wolfgang-amadeus-mozart_twinkle-twinkle-little-star",
        "christmas-carol_jingle-bells",
        "johann-pachelbel_pachelbels-canon",
        "preston-ware-orem_happy-birthday-to-you",
        "frederic-chopin_nocturne-op9-no2","unknown-artist_korobeiniki-tetris-theme-song",
        "frederic-chopin_waltz-op64-no2","tchaikovsky_dance-of-the-sugar-plum-fairy","tchaikovsky_swans-lake","frederic-chopin_prelude-in-c-minor",
        "wolfgang-amadeus-mozart_sonata-no16-k545-1st-movement","johann-sebastian-bach_minuet-in-g-major","muzio-clementi_sonatina-op-36-no-1",
        "frederic-chopin_tristesse-etude-op10-no3","wolfgang-amadeus-mozart_sonata-no16-k545-2nd-movement","frederic-chopin_prelude-in-e-minor",
        "ludwig-van-beethoven_moonlight-sonata-3rd-movement","scott-joplin_the-entertainer","ludwig-van-beethoven_moonlight-sonata","richard-wagner_bridal-chorus",
        "ludwig-van-beethoven_fur-elise","ludwig-van-beethoven_ode-to-joy","ludwig-van-beethoven_symphony-no-5","wolfgang-amadeus-mozart_eine-kleine-nachtmusik",
        "wolfgang-amadeus-mozart_turkish-march","johann-strauss_radetzky-march","andrea-bocelli_time-to-say-goodbye","antonio-vivaldi_autumn","antonio-vivaldi_spring",
        "astor-piazzolla_libertango","charles-gounod_ave-maria","christmas-carol_santa-claus-is-coming-to-town","claude-debussy_arabesque-no-1","claude-debussy_clair-de-lune",
        "edvard-grieg_in-the-hall-of-the-mountain-king","edvard-grieg_morning-mood","erik-satie_gymnopedie-no-1","felix-mendelssohn_wedding-march",
        "franz-schubert_ave-maria-accompaniment","frederic-chopin_funeral-march","frederic-chopin_minute-waltz","frederic-chopin_nocturne-no20","georgy-ivanovich-gurdjieff_the-fall-of-the-priestess",
        "georgy-ivanovich-gurdjieff_womens-dance","isaac-albeniz-i-pascual_capricho-catalan","isaac-albeniz-i-pascual_malaguena","isaac-albeniz-i-pascual_prelude",
        "isaac-albeniz-i-pascual_rumores-de-la-caleta","isaac-albeniz-i-pascual_serenata","johann-burgmller_larabesque","johann-sebastian-bach_prelude-no1-in-c-major",
        "johann-strauss-ii_the-blue-danube","johannes-brahms_waltz-in-a-flat","ludovico-einaudi_divenire","ludovico-einaudi_elegy-for-the-arctic","ludovico-einaudi_fly",
        "ludovico-einaudi_i-giorni","ludovico-einaudi_nuvole-bianche","ludovico-einaudi_primavera","ludovico-einaudi_una-mattina","ludovico-einaudi_walk","luke-howard_cibi",
        "luke-howard_portrait-gallery","marc-antoine-charpentier_eurovision-theme","nikolai-rimsky-korsakov_flight-of-the-bumblebee","robert-schumann_the-happy-farmer",
        "scott-joplin_bethena-a-concert-waltz","scott-joplin_maple-leaf-rag","scott-joplin_original-rags","scott-joplin_peacherine-rag","tchaikovsky_march",
        "yiruma_river-flows-in-you","yiruma_kiss-the-rain","yiruma_maybe","yiruma_moonlight","yiruma_falling","yiruma_im-just-a","yiruma_27may"};

    /// <summary>
    /// Only the first id is unlocked by default.
    /// </summary>
    public static string[] listSongIdsDefaultUnlock = new string[] { ListSongController.listSongIds[0] };

    string lastSearchKey = string.Empty;

    // Use this for initialization
    int index = 9999; // index = 9999 mean not exist
    void Start()
    {
        if (songData == null)
        {
            songData = GameStatic.ins.songData;
        }
        // In the editor with auto-play on, this only logs a shuffled id list; the songs shown are
        // unchanged.
        if (Application.isEditor && GameConfig.AUTO_PLAY)
        {
            RandomListSong();
        }
        scroller.GetScrollRect().onValueChanged.AddListener(OnScrollRect);

        if (verticalSlider != null)
        {
            verticalSlider.onValueChanged.AddListener(OnVerticalSlide);
        }
    }

    /// <summary>
    /// Set in OnDisable so reloadData can return near where the player was.
    /// </summary>
    int lastDataIndex;
    private void OnDisable()
    {
        lastDataIndex = this.scroller.StartDataIndex;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Marks every song in SongData unlocked with status 1, then rebuilds the all-songs tab and
    /// scrolls toward the first locked song.
    /// </summary>
    public void unlockAllSong()
    {
        if (songData == null)
        {
            Debug.LogError("Song Data is null");
            return;
        }
        foreach (Song songObj in songData.listSong)
        {
            GameStatic.ins.setSongStatus(songObj.id, 1);
        }
        loadListSong(ListSongController.ALL_SONGS, true);
    }

    /// <summary>
    /// Clears songData and re-adds one song per id in listSongIds, taking name and singer from a
    /// LevelData for that id, so SongData order matches the array.
    /// </summary>
    public static void UpdateNewSongData(ref SongData songData)
    {
        songData.ClearData();
        for (int i = 0; i < listSongIds.Length; i++)
        {
            LevelData levelData = new LevelData(listSongIds[i]);
            songData.AddSong(levelData.songName, levelData.singer, listSongIds[i]);
        }
    }

    /// <summary>
    /// Clearing the field reloads at once, which loadListSong turns into the all-songs tab; typing
    /// does not search until searchSong is called.
    /// </summary>
    public void searchSongValueChange()
    {
        if (searchInputField.text.Length == 0)
        {
            loadListSong(ListSongController.SEARCH_SONGS, false);
        }
        else
        {
            isSearched = false;
        }
    }

    public void searchSong()
    {
        loadListSong(ListSongController.SEARCH_SONGS, false);
    }

    /// <summary>
    /// Clearing lastSearchKey forces the next search to scan all songs, because the cached results
    /// were filtered under the other toggle setting.
    /// </summary>
    public void onToggleSearchBySongName()
    {
        isSearched = false;
        lastSearchKey = string.Empty;
    }

    public void onToggleSearchBySinger()
    {
        isSearched = false;
        lastSearchKey = string.Empty;
    }

    /// <summary>
    /// An empty search box falls back to the all-songs tab. Each call starts from an empty list and
    /// resets the notice index, so at most one notice row exists at a time.
    /// </summary>
    public void loadListSong(int listSongType, bool jumpToIndex = true)
    {
        if (listSongType == ListSongController.SEARCH_SONGS)
        {
            if (searchInputField.text.Equals(string.Empty))
            {
                listSongType = ListSongController.ALL_SONGS;
            }
        }
        currentTab = listSongType;
        if (songData == null)
        {
            songData = GameStatic.ins.songData;
        }
        listSongs.Clear();
        index = 9999;
        int firstSongLock = 0;
        // A notice row goes before the first song after song 0 that is locked, has under 2 stars,
        // still needs ads (3 minus ads watched is above 0) and follows a song with under 2 stars.
        // Example: if song 3 is unlocked with 1 star and song 4 is locked with 0 stars, listSongs
        // holds songs 0 to 3, then the notice at 4 and song 4 at 5, and index becomes 4.
        if (listSongType == ListSongController.ALL_SONGS)
        {
            int noticePopupIndex = -1;
            for (int i = 0; i < songData.listSong.Count; i++)
            {
                Song songObj = songData.listSong[i];
                if (noticePopupIndex == -1 && i > 0)
                {
                    int numberStar = GameStatic.getHighScoreStar(songObj.id);
                    int restAdsNumberToUnlock = GameConfig.NUMBER_ADS_TO_UNLOCK_SONG - GameStatic.ins.getNumberAdsOfSong(songObj.id);
                    bool isUnlockSong = GameStatic.ins.isSongUnlock(songObj.id);
                    bool isLastSongLocked = GameStatic.getHighScoreStar(songData.listSong[i - 1].id) < GameConfig.NUMBER_STAR_TO_UNLOCK_SONG;
                    if (isUnlockSong == false && numberStar < GameConfig.NUMBER_STAR_TO_UNLOCK_SONG && restAdsNumberToUnlock > 0 && isLastSongLocked)
                    {
                        noticePopupIndex = i;
                        index = i;
                        listSongs.Add(new Song("text_notice", string.Empty, string.Empty));
                    }
                }
                listSongs.Add(songObj);
            }
            // Extra songs come after all SongData songs and never get a notice row; their name and
            // singer come from GameStatic's song info.
            List<string> listSongs_extra = new List<string>(GameStatic.ins.getListSongsExtra());
            foreach (string song_id in listSongs_extra)
            {
                JSONClass songInfo = GameStatic.ins.getSongInfo(song_id);
                bool isUnlockSong = GameStatic.ins.isSongUnlock(song_id);
                Song song = new Song(song_id, songInfo["song_name"], songInfo["singer_name"], isUnlockSong);
                listSongs.Add(song);
            }
            // Only this tab sets firstSongLock, so the other tabs jump to the top.
            firstSongLock = GameStatic.ins.getFirstSongLock();
        }
        else if (listSongType == ListSongController.FAVOURITE_SONGS)
        {
            foreach (Song songObj in songData.listSong)
            {
                if (GameStatic.ins.isFavoriteSong(songObj.id))
                {
                    // Guards against one Song object being listed twice.
                    if (!listSongs.Contains(songObj))
                    {
                        listSongs.Add(songObj);
                    }
                }
            }
        }
        else if (listSongType == ListSongController.SEARCH_SONGS)
        {
            // Replaces the list with the search results, which only cover SongData songs.
            listSongs = getListSongsByName(searchInputField.text);
        }

        scroller.Delegate = this;
        scroller.ReloadData();
        scroller.SetPositionZ(220);
        // Example: firstSongLock 7 scrolls to row 5, two rows above it, and values under 2 clamp
        // to row 0; the row index counts the notice row too.
        if (jumpToIndex)
        {
            scroller.JumpToDataIndex(Mathf.Max(firstSongLock - 2, 0), 0, 0, true, EnhancedScroller.TweenType.easeInOutQuad, 2);
        }
    }

    /// <summary>
    /// Rebuilds the current tab without the jump, then moves to one row past the start index saved
    /// in OnDisable if that row is within the loaded range.
    /// </summary>
    public void reloadData()
    {
        loadListSong(currentTab, false);
        if (lastDataIndex + 1 <= scroller.EndDataIndex)
            scroller.JumpToDataIndex(lastDataIndex + 1, 0, 0, true, EnhancedScroller.TweenType.immediate, 0);
    }

    /// <summary>
    /// Redraws cells from the current listSongs without rebuilding it.
    /// </summary>
    public void reload()
    {
        scroller.ReloadData();
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        Song songInfo = listSongs[dataIndex];
        // The notice row uses its own prefab and gets no song data.
        if (songInfo.id.Equals("text_notice"))
        {
            return scroller.GetCellView(textNoticeSongPrefab);
        }
        SongUI cellView = scroller.GetCellView(songPrefab) as SongUI;
        int numberStar = GameStatic.getHighScoreStar(songInfo.id);
        int numberAdsNeedToUnlock = GameStatic.ins.getNumberAdsNeedToUnLock(GameStatic.ins.getTotalNumberSongUnlock());
        // Unlocked songs show 0 ads left; otherwise the requirement depends on how many songs are
        // unlocked overall, minus the ads already watched for this song.
        int restAdsNumberToUnlock = songInfo.unlock ? 0 : numberAdsNeedToUnlock - GameStatic.ins.getNumberAdsOfSong(songInfo.id);
        bool isFavoriteSong = GameStatic.ins.isFavoriteSong(songInfo.id);
        // Rows before the notice show dataIndex+1 and rows at or after it show dataIndex, so the
        // notice takes no number. With the notice at 4, row 3 shows 4 and row 5 shows 5; with no
        // notice (9999), every row shows dataIndex+1.
        int index = dataIndex >= this.index ? dataIndex : (dataIndex + 1);
        bool isUnlockSong = GameStatic.ins.isSongUnlock(songInfo.id);
        cellView.SetInfo(index.ToString(), songInfo.songName, songInfo.singer, numberStar, songInfo.id, restAdsNumberToUnlock, isFavoriteSong, isUnlockSong, numberAdsNeedToUnlock);
        return cellView;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return listSongs.Count;
    }

    /// <summary>
    /// The notice row is 30 high and song rows are 230; with index at 9999 no row matches.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return index == dataIndex ? 30 : 230;
    }

    /// <summary>
    /// Returns 0 stars when the song is first or is not in SongData.
    /// </summary>
    public int getStarOfLastSong(string songID)
    {
        Song lastSong = getPreviousSong(songID);
        return lastSong == null ? 0 : GameStatic.getHighScoreStar(lastSong.id);
    }

    /// <summary>
    /// Returns 0 stars when the song is last or is not in SongData.
    /// </summary>
    public int getStarOfNextSong(string songID)
    {
        Song nextSong = getNextSong(songID);
        return nextSong == null ? 0 : GameStatic.getHighScoreStar(nextSong.id);
    }

    public Song getSongByID(string songID)
    {
        foreach (Song song in this.songData.listSong)
        {
            if (song.id.Equals(songID))
            {
                return song;
            }
        }
        return null;
    }

    /// <summary>
    /// Starting at 1 means the first song has no previous song and gets null.
    /// </summary>
    public Song getPreviousSong(string songID)
    {
        for (int i = 1; i < this.songData.listSong.Count; i++)
        {
            Song song = this.songData.listSong[i];
            if (song.id.Equals(songID))
            {
                return this.songData.listSong[i - 1];
            }
        }
        return null;
    }

    /// <summary>
    /// Stopping one short of the end means the last song has no next song and gets null.
    /// </summary>
    public Song getNextSong(string songID)
    {
        for (int i = 0; i < this.songData.listSong.Count - 1; i++)
        {
            Song song = this.songData.listSong[i];
            if (song.id.Equals(songID))
            {
                return this.songData.listSong[i + 1];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the row just before the first locked song so that row shows above it, and 0 when the
    /// first song is locked or none are. Example: songs 0 to 3 unlocked and song 4 locked gives 3.
    /// </summary>
    public int getFirstSongLock()
    {
        for (int i = 0; i < this.songData.listSong.Count; i++)
        {
            Song song = this.songData.listSong[i];
            if (!GameStatic.ins.isSongUnlock(song.id))
            {
                return i == 0 ? 0 : i - 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Shuffles a copy of listSongIds and logs it as quoted, comma-separated ids, breaking the line
    /// whenever the remaining count before a pick ends in 9; listSongIds itself is untouched.
    /// </summary>
    private void RandomListSong()
    {
        List<string> newlistSongIds = new List<string>(listSongIds);
        List<string> newlistSongRandom = new List<string>();
        string log = string.Empty;
        while (newlistSongIds.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, newlistSongIds.Count);
            newlistSongRandom.Add(newlistSongIds[index]);
            log += "\"" + newlistSongIds[index] + "\",";
            if ((newlistSongIds.Count % 10) == 9)
            {
                log += "\n";
            }
            newlistSongIds.RemoveAt(index);
        }
        Debug.Log(log);
    }

    /// <summary>
    /// Case-insensitive substring match on song name, singer or both, per the toggles. When keyName
    /// contains the previous key, only the previous matches are filtered, since a longer query can
    /// only match fewer songs; otherwise all of SongData is scanned. Example: "lo" then "lov"
    /// filters the cached hits, while "ma" after "lov" rescans everything.
    /// </summary>
    List<Song> getListSongsByName(string keyName)
    {
        List<Song> listData = new List<Song>();
        if (lastSearchKey.Equals(string.Empty) || keyName.IndexOf(this.lastSearchKey) == -1)
        {
            Debug.Log("search From all song");
            foreach (Song song in songData.listSong)
            {
                if ((toggleSearchSong.isOn && (song.songName.ToLower().IndexOf(keyName.ToLower()) != -1)) || (toggleSearchSinger.isOn && (song.singer.ToLower().IndexOf(keyName.ToLower()) != -1)))
                {
                    listData.Add(song);
                }
            }
        }
        else
        {
            foreach (Song song in listSongsSearched)
            {
                if (toggleSearchSong.isOn && (song.songName.ToLower().IndexOf(keyName.ToLower()) != -1) || toggleSearchSinger.isOn && (song.singer.ToLower().IndexOf(keyName.ToLower()) != -1))
                {
                    listData.Add(song);
                }
            }
        }
        // The cache and lastSearchKey are updated on every search, including one with no results.
        listSongsSearched.Clear();
        listSongsSearched.AddRange(listData);
        lastSearchKey = keyName;
        return listData;
    }

    /// <summary>
    /// Copies the scroll position to the slider only when the scroll rect scrolls vertically.
    /// </summary>
    public void OnScrollRect(Vector2 value)
    {
        if (this.scroller.GetScrollRect().vertical)
        {
            if (this.verticalSlider != null)
            {
                this.verticalSlider.value = this.scroller.GetScrollRect().verticalNormalizedPosition;
            }
        }
    }

    public void OnVerticalSlide(float value)
    {
        this.scroller.GetScrollRect().verticalNormalizedPosition = value;
    }
}

/// <summary>
/// Serializable song entry; unlock defaults to false, and the id "text_notice" marks the notice row
/// rather than a real song.
/// </summary>
[Serializable]
public class Song
{
    public string songName;
    public string singer;
    public string id;
    public bool unlock;
    public Song()
    {

    }

    public Song(string id, string songName, string singer, bool unlock = false)
    {
        this.id = id;
        this.songName = songName;
        this.singer = singer;
        this.unlock = unlock;
    }
}
