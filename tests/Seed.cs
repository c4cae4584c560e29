// A backend seed as the check describes it: a config with another app version, one house
// ad (a PNG on disk), list_song_version 2 and one extra song, and a level for it.
using System.IO;

public static class Seed
{
    public const string Prefs = "{\"number_time_play_game\": 10000}";

    public static string Backend(string dir, string banned = "")
    {
        string png = Path.Combine(dir, "ad.png");
        File.WriteAllBytes(png, new UnityEngine.Texture2D(4, 4).EncodeToPNG());
        string level = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Level/taylor-swift_love-story.json")).Replace("Love Story", "Song One");
        File.WriteAllText(Path.Combine(dir, "extra.json"), level);
        return "{\"config\": {\"app_version_info\": [{\"app_id\": \"com.example.musicgame\", \"app_version\": 25, \"message\": \"Version 25 is out\"}]},"
            + "\"list_ads\": [{\"id\": 1, \"img_url\": \"file://" + png + "\", \"image_id\": \"ad1\", \"name\": \"Other game\", \"description\": \"A fun game\", \"url\": \"https://example.com/app\", \"version\": 1}],"
            + "\"list_song_version\": 2, \"banned\": [\"" + banned + "\"],"
            + "\"songs\": [{\"song_id\": \"extra_song-one\", \"song_name\": \"Song One\", \"singer_name\": \"Extra Singer\", \"version\": 2, \"url\": \"file://" + Path.Combine(dir, "extra.json") + "\", \"data\": " + level + "}],"
            + "\"scores\": {\"extra_song-one\": {\"alice\": 5, \"bob\": 50}}}";
    }
}
