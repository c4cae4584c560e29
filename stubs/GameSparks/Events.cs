// Stand-in for the GameSparks backend's cloud scripts: the answers to the game's events, from the
// request and the BACKEND_DATA seed. Not the service's code.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Platforms
{
    public static class Events
    {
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

        internal static object Answer(string user, GSData request)
        {
            throw new BackendError("eventKey", "UNKNOWN " + request.GetString("eventKey"));
        }
    }
}
