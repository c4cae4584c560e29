// Stand-in for the GameSparks backend's cloud scripts: the answers to the game's events and
// leaderboards, from the request, what the players sent before, and the BACKEND_DATA seed
// (config, list_ads, list_song_version, banned, songs, scores). Not the service's code.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Platforms
{
    public static class Events
    {
        /// <summary>
        /// Scores and player records live only in these static fields for the life of the process
        /// and are cleared by Reset, whereas the GameSparks service keeps player data on its
        /// servers.
        /// </summary>
        static Dictionary<string, Dictionary<string, long>> scores;
        static readonly Dictionary<string, Dictionary<string, object>> players = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>What each player logged (ads, coins bought and used), by kind.</summary>
        public static readonly Dictionary<string, List<object>> Logs = new Dictionary<string, List<object>>();

        internal static void Reset() { scores = null; players.Clear(); Logs.Clear(); }

        /// <summary>What the backend keeps of a player: names, push id, player data, trophies, event data.</summary>
        public static Dictionary<string, object> Player(string user)
        {
            if (!players.TryGetValue(user, out var p)) players[user] = p = new Dictionary<string, object> { { "userName", user } };
            return p;
        }

        static Dictionary<string, long> Scores(string songId)
        {
            if (scores == null)
            {
                scores = new Dictionary<string, Dictionary<string, long>>();
                var seeded = Backend.Seed.GetGSData("scores");
                if (seeded != null)
                    foreach (var song in seeded.BaseData.Keys)
                        scores[song] = seeded.GetGSData(song).BaseData.ToDictionary(p => p.Key, p => System.Convert.ToInt64(p.Value));
            }
            if (!scores.TryGetValue(songId, out var s)) scores[songId] = s = new Dictionary<string, long>();
            return s;
        }

        static List<GSData> Songs() { return Backend.Seed.GetObjectList("songs") ?? new List<GSData>(); }

        internal static Dictionary<string, object> LoginData(string userName)
        {
            var seed = Backend.Seed;
            var data = new Dictionary<string, object>
            {
                { "playerID", "player-" + userName },
                { "list_ads", seed.BaseData.TryGetValue("list_ads", out var ads) ? ads : new List<object>() },
                { "list_song_version", seed.GetNumber("list_song_version") ?? 1 },
                { "is_banned", (seed.GetStringList("banned") ?? new List<string>()).Contains(userName) ? 1 : 0 },
            };
            var r = new Dictionary<string, object> { { "player_Data", data } };
            if (seed.ContainsKey("config")) r["config"] = seed.BaseData["config"];
            return r;
        }

        static Dictionary<string, object> Result(bool result, params object[] pairs)
        {
            var d = new Dictionary<string, object> { { "result", result } };
            for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
            return d;
        }

        /// <summary>The scriptData of an event's reply.</summary>
        internal static object Answer(string user, GSData request)
        {
            string key = request.GetString("eventKey");
            var data = request.GetGSData("data");
            var player = Player(user);
            switch (key)
            {
                case "UDR": return new Dictionary<string, object> { { "data", UserData(user, player, data ?? new GSData()) } };
                case "TLB":
                    player["trophies"] = request.GetNumber("trophies") ?? 0;
                    player["COUNTRY"] = request.GetString("COUNTRY");
                    return new Dictionary<string, object> { { "data", Result(true, "rank", Leaderboard().FindIndex(r => (string)r["userName"] == user) + 1) } };
                case "LBC":
                    return new Dictionary<string, object> { { "data", Result(true, "leader_board_type", data?.GetNumber("leader_board_type") ?? 0, "list", Leaderboard()) } };
                case "GLL":
                    return new Dictionary<string, object> { { "data", Songs().Select(s => (object)new Dictionary<string, object> { { "song_id", s.GetString("song_id") }, { "url", s.GetString("url") } }).ToList() } };
                default:
                    // The typed events keep what they were sent under their key and answer with it.
                    var attrs = request.BaseData.Where(p => p.Key != "@class" && p.Key != "requestId" && p.Key != "eventKey").ToDictionary(p => p.Key, p => p.Value);
                    player[key] = attrs;
                    return new Dictionary<string, object> { { "data", attrs } };
            }
        }

        static Dictionary<string, object> UserData(string user, Dictionary<string, object> player, GSData data)
        {
            if (data.GetBoolean("update_high_score") == true)
            {
                var song = Scores(data.GetString("song_id"));
                long score = data.GetNumber("score") ?? 0;
                int lastRank = song.ContainsKey(user) ? 1 + song.Count(p => p.Value > song[user]) : song.Count + 1;
                if (!song.ContainsKey(user) || song[user] < score) song[user] = score;
                int rank = 1 + song.Count(p => p.Value > song[user]);
                return Result(true, "data", new Dictionary<string, object> { { "rank", rank }, { "last_rank", lastRank }, { "total_rank", song.Count } });
            }
            if (data.GetBoolean("get_list_new_songs") == true)
            {
                long version = data.GetNumber("list_song_version") ?? 0;
                var list = Songs().Where(s => (s.GetNumber("version") ?? 0) > version)
                    .Select(s => (object)s.BaseData.Where(p => p.Key != "data").ToDictionary(p => p.Key, p => p.Value)).ToList();
                return Result(true, "list_songs", list);
            }
            if (data.GetBoolean("get_song_data") == true)
            {
                var song = Songs().FirstOrDefault(s => s.GetString("song_id") == data.GetString("song_id"));
                if (song == null) return Result(false);
                return Result(true, "song_data", new Dictionary<string, object> { { "song_id", song.GetString("song_id") }, { "data", song.BaseData["data"] } });
            }
            foreach (var log in new[] { "log_ads", "log_buy_coin", "log_use_coin" })
                if (data.GetBoolean(log) == true)
                {
                    if (!Logs.TryGetValue(log, out var entries)) Logs[log] = entries = new List<object>();
                    foreach (var e in data.GetObjectList(log + "_data") ?? new List<GSData>())
                        entries.Add(new Dictionary<string, object>(e.BaseData) { ["user"] = user });
                    return Result(true, "count", entries.Count(e => (string)((Dictionary<string, object>)e)["user"] == user));
                }
            if (data.GetBoolean("change_user_name") == true)
            {
                player["displayName"] = data.GetString("userName");
                return Result(true, "userName", data.GetString("userName"));
            }
            if (data.GetBoolean("update_player_data") == true)
            {
                foreach (var p in data.BaseData) if (p.Key != "update_player_data") player[p.Key] = p.Value;
                return Result(true);
            }
            if (data.GetBoolean("one_signal_player_id") == true)
            {
                player["one_signal_player_id"] = data.GetString("user_id");
                return Result(true);
            }
            return Result(false);
        }

        /// <summary>The players with trophies, most first, as leaderboard rows.</summary>
        public static List<Dictionary<string, object>> Leaderboard()
        {
            return players.Where(p => p.Value.ContainsKey("trophies")).OrderByDescending(p => System.Convert.ToInt64(p.Value["trophies"]))
                .Select((p, i) => new Dictionary<string, object> { { "userName", p.Key }, { "userId", "player-" + p.Key }, { "rank", i + 1 },
                    { "trophies", p.Value["trophies"] }, { "COUNTRY", p.Value["COUNTRY"] } }).ToList();
        }
    }
}
