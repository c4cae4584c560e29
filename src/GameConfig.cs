/*
 * Holds game-wide settings as static fields and constants: flags, store and share text, version
 * numbers, unlock and star thresholds, UI colors and key and secret arrays. Most values are
 * literals. A few static fields are computed from earlier ones when the class is first
 * initialized, so their declaration order matters.
 */
using UnityEngine;

public class GameConfig
{
	public const string APP_ID = "com.example.pianogame";

	public static bool DEBUG = false;

	public static bool AUTO_PLAY = false;

	public static bool RELEASE_PHASE = true;

	public static string GAME_NAME = "Piano Tile";

	/// <summary>
	/// This is evaluated during static initialization, so the first use of this class reads
	/// ListSongController.listSongIds, which must already hold at least one entry or the indexing
	/// throws.
	/// </summary>
	public static string MAIN_GAME_ID = ListSongController.listSongIds[0];

	public static string MAIN_GAME_NAME = "Perfect";

	public static string GAME_URL = "https://play.google.com/store/apps/details?id=com.example.pianogame";

	public static string DEV_URL = "https://play.google.com/store/apps/dev?id=0000000000000000000";

    public static string CS_URL = "https://www.facebook.com/examplepianostudio/?ref=bookmarks";

	/// <summary>
	/// Static initializers run in textual order, so MAIN_GAME_NAME is already set here and the text
	/// ends with "Perfect".
	/// </summary>
	public static string SHARE_TEXT = "Come play this piano game : " + MAIN_GAME_NAME;

	public static string GAME_VERSION = "4.4";

	public static int GAME_VERSION_NUM = 24;

	public const int SONG_DATA_VERSION = 13;

	public const int NUMBER_SONG_OFFLINE = 40;

	public const int NUMBER_REVIVAL_TIME = 3;

	public const int NUMBER_TIME_PLAY_GAME_TO_LOGIN_GS = 10000;

	public const int SCORE_STAR_1 = 10;

	public const int SCORE_STAR_2 = 20;

	public const int SCORE_STAR_3 = 1000;

	public const int request_time_out = 30000;

	public const int NUMBER_ADS_TO_UNLOCK_SONG = 3;

	public const int NUMBER_STAR_TO_UNLOCK_SONG = 2;

	public static int[,] NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT = new int[3, 2]
	{
		{
			1,
			1
		},
		{
			1,
			2
		},
		{
			99999,
			3
		}
	};

	public static int[,] NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT = new int[2, 2]
	{
		{
			1,
			1
		},
		{
			99999,
			2
		}
	};

	public const int NUMBER_SONG_LAST_UNLOCK = 2;

	public static Color mainColor = new Color(0f / 255f, 172f / 255f, 254f / 255f, 1f);

	public static Color disableColor = new Color(0.41960785f, 0.41960785f, 0.41960785f);

	public static Vector3 brighterOffset = new Vector3(1.4f / 2.55f, 0.7f / 2.55f, 1.1f / 2.55f);

	public static Color buttonColor = Color.black;

	/// <summary>
	/// Each channel is the mainColor channel plus the matching offset component. For example, green
	/// is 172/255 + 0.7/2.55, about 0.675 + 0.275 = 0.95. This relies on mainColor and
	/// brighterOffset being declared above.
	/// </summary>
	public static Color brighterColor = new Color(mainColor.r + brighterOffset.x, mainColor.g + brighterOffset.y, mainColor.b + brighterOffset.z);

	/// <summary>
	/// This subtracts the same offsets, so the brighter and darker colors sit symmetrically around
	/// mainColor.
	/// </summary>
	public static Color darkerColor = new Color(mainColor.r - brighterOffset.x, mainColor.g - brighterOffset.y, mainColor.b - brighterOffset.z);

	public static string[] LIST_KEYS = new string[2]
	{
		"YOUR_GAMESPARKS_API_KEY_1",
		"YOUR_GAMESPARKS_API_KEY_2"
	};

	public static string[] LIST_SECRETS = new string[2]
	{
		"YOUR_GAMESPARKS_API_SECRET_1",
		"YOUR_GAMESPARKS_API_SECRET_2"
	};

	public const float NUMBER_NOTE_STAR_1_RATIO = 0.25f;

	public const float NUMBER_NOTE_STAR_2_RATIO = 0.5f;

	public const float NUMBER_NOTE_STAR_3_RATIO = 1f;
}
