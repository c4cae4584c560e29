/*
 * Manages one persistent GameSparks session for the game. Update logs in with the device's
 * identifier, and when that login fails the same credentials are used to register a new account.
 * OnAuthentication then loads the player data and config from the response and, unless the account
 * is banned, starts follow-up work in loginSuccess: it flushes stored coin and ad logs, fetches
 * new songs and shows popups. Most request helpers send a LogEventRequest under the
 * user_data_request key, put a GSRequestData under the "data" attribute and give the reply's
 * "data" object or its "result" flag to a callback. Static fields hold the shared config, player
 * data, login flag and download list, so helpers that check isLogin only act once OnAuthentication
 * has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using SimpleJSON;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A singleton MonoBehaviour that survives scene loads; static helpers reach its queued ad log
/// through instance.
/// </summary>
public class GSM:MonoBehaviour
{
	/// <summary>
	/// Event keys and field names used in requests and in the player data. Some of these strings
	/// are the same text: user_name and userName are both "userName", and level_key and level are
	/// both "level", so either name reads the same field.
	/// </summary>
	public static string save_player_event = "score_level";
    public static string list_friend_level_event = "GFF";
    public static string level_highscore_event = "GLS";
    public static string get_list_pack_event = "GLP";
    public static string get_list_level_event = "GLL";
    public static string get_pack_detail_event = "GPD";
    public static string online_control_event = "OCR";
    public static string leader_board_event_by_country = "TLBBC";
    public static string leader_board_event_global = "TLBG";
    public static string trophy_leader_board_event = "TLB";
    public static string leader_board_event = "LBC";
    public static string user_data_request = "UDR";
    public static string list_score = "list_score";
    public static string list_pack = "list_pack";
    public static string playerIDText = "playerID";
    public static string url = "url";
    public static string hint = "hint";
    public static string random = "random";
    public static string pack = "pack";
    public static string item = "item";
    public static string p = "p";
    public static string des = "des";
    public static string nameText = "name";
    public static string version = "version";
    public static string app_version_android = "app_version_android";
    public static string app_version_ios = "app_version_ios";
    public static string app_version = "app_version";
    public static string isDownload = "isDownload";
    public static string nextpeerImage = "nextpeerImage";
    public static string nextpeerId = "nextpeerId";
    public static string nextpeerName = "nextpeerName";
    public static string level = "level";
    public static string time_fb_invite = "time_fb_invite";
    public static string can_fb_invite = "can_fb_invite";
    public static string online_button_click = "online_button_click";
    public static string offline_button_click = "offline_button_click";
    public static string online_match_start = "online_match_start";
    public static string online_bot_start = "online_bot_start";
    public static string highest_trophy = "highest_trophy";
    public static string online_match_error = "online_match_error";
    public static string online_win = "online_win";
    public static string online_lose = "online_lose";
	public static string trophies = "trophies";
	public static string event_trophies = "event_trophies";
	public static string num_level = "num_level";
	public static string score_level = "score_level_";
	public static string data = "data";
	public static string score = "score";
	public static string server = "server";
	public static string opponent_id = "opponent_id";
	public static string get_bot_player = "get_bot_player";
	public static string botData = "botData";
	public static string userName = "userName";
	public static string facebook_id = "facebook_id";
	public static string facebook_name = "facebook_name";
	public static string user_name = "userName";
    public static string bonus_hint = "bonus_hint";
    public static string reset_bonus = "reset_bonus";
    public static string bonus_random = "bonus_random";
	public static string bonus_energy = "bonus_energy";
	public static string bonus_message = "bonus_message";
	public static string level_key = "level";
    public static string facebook_friend = "facebook_friend";
    public static string bot_enable = "bot_enable";
	public static string leader_board_type = "leader_board_type";
	public static string log_purchaser = "log_purchaser";
	public static string get_item_in_shop = "get_item_in_shop";
	public static string get_config = "get_config";
    
    /// <summary>
    /// Stops Update from starting a second login while one is running. It is set before the request
    /// is sent, set again in loginSuccess, and cleared only when registration fails.
    /// </summary>
    public bool _isLogin;

    public GSData eventData;
    public GSData eventReward;
    public string playerID;

    public static GSM instance=null;

	/// <summary>
	/// The player's field dictionary; increaseData, filterUserInfoFromServer and getUploadUserObj
	/// all read or write it.
	/// </summary>
	public static GSRequestData user;
	static GSRequestData upload_user;
    /// <summary>
    /// The game config, loaded from the cached JSON by checkInit or replaced with the server's copy
    /// by loadConfig.
    /// </summary>
    public static GSRequestData CONFIG;
    
    /* ---------- STORE --------- */

    public static ArrayList listItemShop=null;

    public static bool isAdmin = false;
    /// <summary>
    /// Set by OnAuthentication, even for banned accounts; logAds and logPlayerBuyCoinData check it
    /// before they send anything.
    /// </summary>
    public static bool isLogin = false;
	
	public static string id;
	
	/// <summary>
	/// The parsed player_Data from the login response, with playerID filled in from the GameSparks
	/// user id when the server does not send one.
	/// </summary>
	public static SimpleJSON.JSONNode userData;
	
	public static bool _isGetEventData = false;
	public static bool isReceiveEventData = false;
	public static bool hasNewDataUpload = false;
	public static bool uploadComplete = true;
	/// <summary>
	/// getListLevel adds one WWW handle per level that the server lists.
	/// </summary>
	public static List<WWW> downloadList = new List<WWW>();
	
	/// <summary>
	/// Ad log entries recorded by logAds before login are kept in listAdsLog; this flag makes
	/// loginSuccess send them.
	/// </summary>
	public bool needUpdateAdsLog = false;
	public List<GSData> listAdsLog = new List<GSData>();

    /// <summary>
    /// Only the first instance is kept. A later duplicate destroys its own GameObject, but
    /// checkInit still runs, and it returns at once when CONFIG is already set.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
        checkInit();
    }
    
    /// <summary>
    /// Sets CONFIG only once. The early return stops a server config that loadConfig has already
    /// stored from being replaced by the cached one. An empty cached string gives an empty config
    /// instead of a parse.
    /// </summary>
    public static void checkInit()
    {
        if (CONFIG != null)
            return;
        string jsonString = GameStatic.getGameConfig();
        
        if (jsonString.Equals(String.Empty))
            CONFIG = new GSRequestData();
        else
            CONFIG = new GSRequestData(jsonString);
    }

    /// <summary>
    /// A missing key counts as 0, so the first call stores 1 and a stored 4 becomes 5. The call
    /// does nothing until user exists.
    /// </summary>
    public static void increaseData(string key)
    {
        if (user == null)
            return;
        long value = user.GetNumber(key) ?? 0;
        user.AddNumber(key, value + 1); 
    }

    /// <summary>
    /// Copies every server field into user except the two button-click counters and the event data
    /// and event reward entries.
    /// </summary>
    public void filterUserInfoFromServer(GSData data)
    {
        foreach (string k in data.BaseData.Keys)
        {
            if (!k.Equals(offline_button_click) && !k.Equals(online_button_click) && !k.Equals("event_data") && !k.Equals("event_rewards"))
            {
                user.Add(k, data.BaseData[k]);
            }
            
        }
    }
    
    /// <summary>
    /// A snapshot of user taken at the last getUploadUserObj call; the next call compares against
    /// it.
    /// </summary>
    GSRequestData uploadUser;

    /// <summary>
    /// Returns only the fields that changed since the last call, or null when none did. Example:
    /// snapshot {level:3, coins:10} and user {level:4, coins:10} returns {level:4}, and a second
    /// call with nothing changed returns null. trophies, can_fb_invite and list_pack are never
    /// included, and keys whose value is null are dropped.
    /// </summary>
    public GSRequestData getUploadUserObj()
    {
        // Works on a copy of the dictionary, so removing keys below leaves user untouched.
        GSRequestData userClone = new GSRequestData(new Dictionary<string, object>(user.BaseData));
        
        userClone.BaseData.Remove(GSM.trophies);
        userClone.BaseData.Remove(GSM.can_fb_invite);
        userClone.BaseData.Remove(GSM.list_pack);

        if (uploadUser != null)
        {
            foreach (string key in uploadUser.BaseData.Keys)
            {
                // The comparison uses Equals on the stored objects, so a value counts as unchanged
                // only when the type and the value both match the snapshot.
                if (userClone.ContainsKey(key) && uploadUser.BaseData[key] != null && uploadUser.BaseData[key].Equals(userClone.BaseData[key]))
                {
                    userClone.BaseData.Remove(key);
                }
            }
        }
        
        foreach(string key in user.BaseData.Keys)
        {
            if (user.BaseData[key] == null)
                userClone.BaseData.Remove(key);
        }
        // The snapshot is refreshed before the count check, so each call uses up the changes it
        // found whether or not the caller uploads them.
        uploadUser = new GSRequestData(new Dictionary<string, object>(user.BaseData));
        if (userClone.BaseData.Count > 0)
        {
            return userClone;
        }
        return null;
    }
    
    /* ------------ AUTHENTICATE USER ------------------ */
    void Update()
    {       
        // _isLogin is set before the request goes out, so only one login attempt runs at a time
        // even though Update runs every frame; a failed registration clears it, so the login is
        // tried again.
        if (GS.Available && !_isLogin)
        {
            Debug.Log("LOGIN");
            _isLogin = true;
			AuthenticateUser(SystemInfo.deviceUniqueIdentifier,"123", OnAuthentication);
        }
    }

    /// <summary>
    /// The handler for both login and registration. The order matters: userData must be filled
    /// before playerID, the ad cache and the ban check read it, and CONFIG is replaced before
    /// loginSuccess passes it to the update popup.
    /// </summary>
    void OnAuthentication(GSData response, string UserId)
    {
		id = UserId;
		if(userData == null)
			userData = new SimpleJSON.JSONNode();
		// When the response has no player_Data, the earlier userData, or a new empty node, is
		// kept.
		if(response != null && response.ContainsKey("player_Data"))
		{
			userData = SimpleJSON.JSON.Parse(response.GetGSData("player_Data").JSON);
		}

		if (userData[GSM.playerIDText] == null)
		{
			userData[GSM.playerIDText] = UserId;
		}

        if (response != null && response.GetGSData("config")!=null)
        {
            GSData gs = response.GetGSData("config");
            loadConfig(gs);                        
        }

        // list_ads is handed to the ad popup only when the popup exists.
        if (userData["list_ads"] != null)
        {
            if (GameStatic.ins.adsPopup != null)
                GameStatic.ins.adsPopup.cacheAds(userData["list_ads"].AsArray);
        }


        playerID = (string)userData[GSM.playerIDText];       
        
        isLogin = true;

        // A ban value of 1 shows the ban popup and skips loginSuccess, so no logs are flushed and
        // no songs are fetched for a banned account.
        if (userData["is_banned"] != null && userData["is_banned"].AsInt == 1)
        {
            BannedPopup.ins.showBannedAccountPopup(CONFIG);
            GameStatic.ins.setBannedStatus(1);
        }
        else
        {
            GameStatic.ins.setBannedStatus(0);
            loginSuccess();
        }
            
    }

    

    /// <summary>
    /// Receives the reply's ScriptData and the GameSparks user id from whichever request, login or
    /// registration, succeeded.
    /// </summary>
    public delegate void AuthCallback (GameSparks.Core.GSData response,string userId); 

    /// <summary>
    /// Tries to log in first. On any login error it registers an account whose user name and
    /// display name are _userName with the same password, and calls the callback only if one of the
    /// two succeeds.
    /// </summary>
    public void AuthenticateUser(string _userName, string _password, AuthCallback _authcallback)
    {
        new AuthenticationRequest()
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .SetUserName(_userName)
        .SetPassword(_password)
        .Send((authResp) =>
              {
            if (!authResp.HasErrors)
                  {
                _authcallback(authResp.ScriptData, authResp.UserId);
            }
            else
                  {
                Debug.LogWarning("GSM| Error Authenticating User \n" + authResp.Errors.JSON);
                // Reg with authentication Details
                new RegistrationRequest()
                  .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
                  .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
                  .SetDisplayName(_userName)
                  .SetUserName(_userName)
                  .SetPassword(_password)
                  .Send((regResp) =>
                        {
                    if (!regResp.HasErrors)
                          {
                        Debug.Log("GSM| Registration Successful...");
                        _authcallback(regResp.ScriptData, regResp.UserId);
                    }
                    else
                          {
                        // On registration failure the callback is never called; the login is tried
                        // again from Update.
                        Debug.Log("GSM| Registration Fail.....");
                        _isLogin = false;
                    }
                });
            }
        });
    }
	
	/// <summary>
	/// Runs once a login is accepted. It flushes the stored coin log, then the queued ad log, then
	/// starts a delayed ad check, fetches any newer songs and checks whether the game needs an
	/// update.
	/// </summary>
	void loginSuccess()
	{		
		_isLogin = true;		
        GSM.isLogin = true;

        logPlayerBuyCoinData();
        if (needUpdateAdsLog)
        {
            // The queue is cleared only when the server reports success; otherwise the entries
            // stay queued with the flag still set.
            RQLogListAds(listAdsLog, (result) =>
            {
                if (result)
                {
                    listAdsLog.Clear();
                    needUpdateAdsLog = false;
                }
            });
        }
        
        // After one second, a custom ad is shown only if the player is still on the main menu;
        // isShowCustomAds records when it appeared.
        StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(1f, () =>
        {
            if (GameStatic.ins.currentScreen == GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN)
            {
                bool isPopupShowed = GameStatic.ins.adsPopup.loadAds(null);
                if (isPopupShowed)
                    GameStatic.ins.isShowCustomAds = true;
            }            
        }));
        
        checkAndGetListNewSongs();
        GameUpdatePopup.ins.checkAndShowUpdatePopup(GSM.CONFIG);
	}

    //Get Event Data
	
	public void getEventData()
	{
		GSRequestData data = new GSRequestData();
        data.Add("get_event_data", true);
    }

    /// <summary>
    /// Replaces the config in memory and also caches its JSON, so checkInit uses this copy on the
    /// next start.
    /// </summary>
    private static void loadConfig(GSData configData)
    {
        CONFIG = new GSRequestData(configData);
        GameStatic.ins.setGameConfig(configData.JSON);
    }

    /// <summary>
    /// Fetches new songs when the server's list_song_version is higher than the local one, for
    /// example a server value of 5 with a local value of 3. Each returned song's info is stored,
    /// ids missing from ListSongController.listSongIds are added as extras, and the local version
    /// is saved only on success, so a failed fetch is tried again at the next login.
    /// </summary>
    private void checkAndGetListNewSongs()
    {
        if (userData["list_song_version"] != null)
        {
            int version = userData["list_song_version"].AsInt;
            if (GameStatic.ins.getListSongVersion() < version)
            {
                RQGetListNewSong(GameStatic.ins.getListSongVersion(), (data) =>
                {
                    bool result = data.GetBoolean("result").Value;
                    if (result)
                    {
                        List<GSData> list = data.GetGSDataList("list_songs");
                        string new_song_list = string.Empty;
                        foreach (GSData s in list)
                        {
                            string songID = s.GetString("song_id");
                            // Joins the ids with commas; songs "a" and "b" give "a,b".
                            new_song_list = (new_song_list.Equals(string.Empty)) ? songID : new_song_list + "," + songID;                            
                            GameStatic.ins.setSongInfo(songID, s.JSON);
                            if (!CommonFunction.checkArrayContainString(ListSongController.listSongIds, songID))
                            {
                                GameStatic.ins.addSongExtra(songID);                                
                            }
                        }
                        GameStatic.ins.setListNewSong(new_song_list);
                        GameStatic.ins.setListSongVersion(version);
                    }
                    else
                        Debug.Log("getListNewSongs Fail");

                });
            }

        }
    }

    public static void getFriendLevel()
	{
        
		
    }

	/// <summary>
	/// Creates the shared upload object on first use and returns the same object on every later
	/// call.
	/// </summary>
	public static GSRequestData getUploadUser()
	{
		if(upload_user == null)
			upload_user = new GSRequestData();
		return upload_user;
	}
	
	/// <summary>
	/// Sends the entry straight away once logged in. Before login it is added to the singleton's
	/// queue, so instance must already exist, and loginSuccess sends it later.
	/// </summary>
	public static void logAds(int ads_id,string type)
	{
		GSRequestData data = new GSRequestData ();
		data.AddNumber("id", ads_id);
		data.AddString("type",type);
        if (GSM.isLogin)
        {
            List<GSData> adsLogData = new List<GSData>();
            adsLogData.Add(data);
            RQLogListAds(adsLogData, (result) =>
            {
            });
        }
        else
        {
            GSM.instance.listAdsLog.Add(data);
            GSM.instance.needUpdateAdsLog = true;
        }    
	}


    /// <summary>
    /// Sends a list of ad log entries. The callback gets the server's result flag only when the
    /// response has no errors; on an error it is not called, so callers keep their queue.
    /// </summary>
    public static void RQLogListAds(List<GSData> adsLogData, System.Action<bool> callback)
    {
        isRequesting = true;
        GSRequestData eventData = new GSRequestData();
        eventData.AddBoolean("log_ads", true);
        eventData.AddObjectList("log_ads_data", adsLogData);

        new LogEventRequest().SetEventKey(GSM.user_data_request)
        .SetEventAttribute(GSM.data, eventData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                    callback(result);
            }
            else
            {
                Debug.Log("Error while change user name....");
            }
        });
    }

    /// <summary>
    /// Reads the coin purchase log stored on the device, turns each JSON entry into GSRequestData
    /// and sends them together. Stored entries are cleared only when the server returns true. The
    /// method does nothing before login or when the log is empty.
    /// </summary>
    public static void logPlayerBuyCoinData()
    {
        JSONArray logBuyCoinData = GameStatic.getLogBuyCoinData();
        
        if (GSM.isLogin && GSM.userData != null && logBuyCoinData.Count > 0)
        {
            List<GSData> buyCoinLogData = new List<GSData>();
            
            

            for (int i = 0; i < logBuyCoinData.Count; i++)
            {
                JSONClass jsonClass = logBuyCoinData[i].AsObject;
                buyCoinLogData.Add(new GSRequestData(jsonClass.ToString()));
            }
            
            
            RQLogListBuyCoin(buyCoinLogData, (result) =>
            {
                if (result)
                    GameStatic.clearLogBuyCoinData();
            });
        }
    }
    /// <summary>
    /// Asks the server to change the player's user name and passes its result flag to the callback,
    /// but only on a reply without errors.
    /// </summary>
    public static void RQChangeUserName(string userName, System.Action<bool> callback)
    {
        GSRequestData eventData = new GSRequestData();
        eventData.AddBoolean("change_user_name", true);
        eventData.AddString("userName", userName);
        new LogEventRequest().SetEventKey(user_data_request)
        .SetEventAttribute(data, eventData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                    callback(result);
            }
            else
            {
                Debug.Log("Error while change user name....");
            }
        });
    }
    
    /// <summary>
    /// A general request helper. The callback gets the "data" object from the reply's script data,
    /// and it is not called at all when the response has errors.
    /// </summary>
    public static void RQ(GSRequestData gsData, System.Action<GSData> callback)
    {
        new LogEventRequest().SetEventKey(GSM.user_data_request)
        .SetEventAttribute(GSM.data, gsData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                if (callback != null)
                    callback(response.ScriptData.GetGSData("data"));
            }
            else
            {
                CustomDebug.Log("Error while request");
            }
        });
    }

    /// <summary>
    /// Adds the update_player_data flag to the caller's object itself before sending, and passes
    /// the result flag to the callback on success.
    /// </summary>
    public static void RQUpdatePlayerData(GSRequestData gsData, System.Action<bool> callback)
    {
        gsData.AddBoolean("update_player_data", true);
        new LogEventRequest().SetEventKey(GSM.user_data_request)
        .SetEventAttribute(GSM.data, gsData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                    callback(result);
            }
            else
            {
                CustomDebug.Log("Error while update player data....");
            }
        });        
    }

	/// <summary>
	/// Sends the trophy count and country under the trophy leaderboard event with an empty city. No
	/// timeout is set and no callback is taken; the outcome is only logged.
	/// </summary>
	public static void sendTrophyLeaderBoard(int trophy,string country)
	{
		new LogEventRequest().SetEventKey(trophy_leader_board_event)
		.SetEventAttribute(GSM.trophies,trophy)
		.SetEventAttribute("COUNTRY",country)
		.SetEventAttribute("CITY","")
		.Send((response) => {
			
			if(!response.HasErrors)
			{
				Debug.Log("Save trophy success");           
			}
			else
			{
				CustomDebug.Log("Error Saving trophy Data...");
			}
			
		});
	}
	

	
	/// <summary>
	/// Asks for the leaderboard of the given type code and passes the reply's "data" object to the
	/// callback on success.
	/// </summary>
	public static void getLeaderBoard(int code_leader_board_type,System.Action<GSData> callback)
	{
		GSRequestData data = new GSRequestData();
		data.AddNumber(GSM.leader_board_type,code_leader_board_type);
		
        new LogEventRequest().SetEventKey(GSM.leader_board_event)
        .SetEventAttribute(GSM.data, data)
        .Send((response) =>
              {
            
            if (!response.HasErrors)
            {
                CustomDebug.Log("Leader board request...");
                if (callback != null)
                    callback(response.ScriptData.GetGSData("data"));                
            }
            else
            {
                CustomDebug.Log("Error get leader board data...");
            }
            
        }); 
	}
    /// <summary>
    /// Adds ignore_bonus to the caller's object. Unlike RQ, the callback gets the whole ScriptData,
    /// and it gets null on an error, so callbacks must handle null.
    /// </summary>
    public static void sendUserRequest(GSRequestData dataSave, System.Action<GSData> callback)
    {
        dataSave.AddBoolean("ignore_bonus", true);
        new LogEventRequest().SetEventKey(user_data_request)
        .SetEventAttribute(data, dataSave)
        .Send((response) =>
              {
            
            if (!response.HasErrors)
            {
                CustomDebug.Log("GS sendUserRequest");
                if (callback != null)
                    callback(response.ScriptData);
            }
            else
            {
                if (callback != null)
                    callback(null);
                CustomDebug.Log("Error sendUserRequest");
            }
            
        }); 
    }

	public static int maxDownloadLevel = 0;
	/// <summary>
	/// Sends the client's song count as "level" and starts a JSON download for each entry the
	/// server lists, using that entry's url field.
	/// </summary>
	public static void getListLevel()
	{
		maxDownloadLevel = 0;
		GSRequestData data = new GSRequestData();
        data.Add("level", GameStatic.ins.getNumberSongClient());
        data.Add("gameID", "com.example.game.songs");

		new LogEventRequest().SetEventKey(get_list_level_event)
		.SetEventAttribute("data", data)
		.Send((response) => {
		
		if(!response.HasErrors)
		{
			List<GSData> list = response.ScriptData.GetGSDataList("data");
			foreach(GSData d in list)
			{
				// Each level is saved under Level/ with its song id as the .json name, so repeated
				// listings reuse the same file names.
				downloadList.Add(ImageDownloader.download(d.GetString(GSM.url),"Level/"+d.GetString("song_id")+".json","json",(result)=>{},true));
			}
		}
		else
		{
			CustomDebug.Log("Error Download list level data...");
		}
		
	});
	}
    public static bool isRequesting = false;
	/// <summary>
	/// Builds a high-score update for one song and sends it through sendUserRequest, so the
	/// callback gets ScriptData or null.
	/// </summary>
	public static void sendHighScore(string songID, int score, int star, System.Action<GSData> callback = null)
	{
		GSRequestData data = new GSRequestData();
        data.Add("update_high_score", true);
        data.Add("score", score);
        data.Add("star", star);
        data.Add("song_id", songID);
        data.Add("game_id", "com.example.game.songs");
        data.Add("OS", "Android");

        sendUserRequest(data, callback);
	}
    
    /// <summary>
    /// Sends the stored coin purchase entries under the log_buy_coin flag and passes the server's
    /// result flag to the callback on success.
    /// </summary>
    public static void RQLogListBuyCoin(List<GSData> buyCoinLogData, System.Action<bool> callback)
    {
        
        GSRequestData eventData = new GSRequestData();
        eventData.AddBoolean("log_buy_coin", true);        
        eventData.AddObjectList("log_buy_coin_data", buyCoinLogData);

        new LogEventRequest().SetEventKey(GSM.user_data_request)
        .SetEventAttribute(GSM.data, eventData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                    callback(result);
            }
            else
            {
                Debug.Log("Error while change user name....");
            }
        });
    }

    /// <summary>
    /// Sends a single entry with the pack, the coins added and the player's coin total under the
    /// log_use_coin flag.
    /// </summary>
    public static void RQLogBuyCoin(int pack_id,int coin_add,int player_coin, System.Action<bool> callback)
	{
        List<GSData> buyCoinLogData = new List<GSData>();        
        GSRequestData inputJson=new GSRequestData();
        inputJson.AddNumber("pack_id", pack_id);
        inputJson.AddNumber("coin_add", coin_add);
        inputJson.AddNumber("player_coin", player_coin);
        buyCoinLogData.Add(inputJson);

        GSRequestData eventData = new GSRequestData();
        eventData.AddBoolean("log_use_coin", true);        
        eventData.AddObjectList("log_use_coin_data", buyCoinLogData);

        new LogEventRequest().SetEventKey(GSM.user_data_request)
        .SetEventAttribute(GSM.data, eventData)
        .SetMaxResponseTimeInMillis(GameConfig.request_time_out)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                    callback(result);
            }
            else
            {
                Debug.Log("Error while change user name....");
            }
        });
    }


    /// <summary>
    /// ////////////////////////////ONE SIGNAL
    /// </summary>
    /// <param name="playerID"></param>
    public static void sendOneSignalPlayerID(string playerID, System.Action<GSData> callback)
    {
        // The callback runs only on a reply without errors and is called without a null check, so
        // callers must pass one.
        GSRequestData data = new GSRequestData();
        data.Add("one_signal_player_id", true); 
        data.AddString("user_id", playerID);
        new LogEventRequest().SetEventKey(user_data_request)
            .SetEventAttribute(GSM.data, data)
            .Send((response) =>
                  {
                if (!response.HasErrors)
                {
                    callback(response.ScriptData);
                }
            }); 
    }

    /// <summary>
    /// Asks through RQ for the songs added since currentVersion; checkAndGetListNewSongs reads
    /// result and list_songs from the reply.
    /// </summary>
    public static void RQGetListNewSong(int currentVersion, System.Action<GSData> callback)
    {
        GSRequestData data = new GSRequestData();
        data.Add("get_list_new_songs", true);
        data.Add("list_song_version", currentVersion);
        RQ(data, callback);
    }

    /// <summary>
    /// Fetches one song and writes its inner data JSON to /Level/&lt;songID&gt;.json. The callback
    /// gets true only when the reply has a true result; a missing or false result gives false.
    /// </summary>
    public static void RQGetNewSongData(string songID,System.Action<bool> callback = null)
    {
        GSRequestData data = new GSRequestData();
        data.Add("get_song_data", true);
        data.Add("song_id", songID);
        RQ(data, (data_) =>
        {
            if (data_.ContainsKey("result"))
            {
                if (data_.GetBoolean("result").Value)
                {                    
                    GSData songData = data_.GetGSData("song_data").GetGSData("data");                                      
                    string path = "/Level/" + songID + ".json";
                    ImageDownloader.writeText(path, songData.JSON);
                    if (callback != null)
                        callback(true);
                }
                else
                {                    
                    if (callback != null)
                        callback(false);
                }
            }
            else
            {
                if (callback != null)
                        callback(false);
            }                        
        });
    }    
}
