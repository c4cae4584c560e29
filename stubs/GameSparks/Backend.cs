// Stand-in for the GameSparks cloud backend (a game's server), living in this process. It
// answers from what it was sent and the BACKEND_DATA seed: authentication, registration and the
// game's events. Not the service's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Platforms
{
    public static class Backend
    {
        static readonly Dictionary<string, string> players = new Dictionary<string, string>();
        static GSData seed;

        /// <summary>The BACKEND_DATA seed, read at first use.</summary>
        public static GSData Seed
        {
            get
            {
                if (seed != null) return seed;
                string path = Environment.GetEnvironmentVariable("BACKEND_DATA");
                seed = new GSData(path != null && File.Exists(path) ? (IDictionary<string, object>)Json.Read(File.ReadAllText(path)) : new Dictionary<string, object>());
                return seed;
            }
        }
        static readonly List<Connection> connections = new List<Connection>();

        /// <summary>A new server: the seed is read again, and open connections are dropped.</summary>
        public static void Reset()
        {
            foreach (var c in connections) c.closed();
            seed = null; players.Clear(); connections.Clear(); Events.Reset();
        }

        /// <summary>Pushes a script message (its extCode names the listener) to every connection.</summary>
        public static void SendScriptMessage(string extCode, Dictionary<string, object> data)
        {
            foreach (var c in connections)
                c.Reply(new Dictionary<string, object> { { "@class", ".ScriptMessage" }, { "extCode", extCode }, { "data", data } });
        }

        public class Connection
        {
            readonly Action<string> send;
            internal readonly Action closed;
            readonly string nonce = Guid.NewGuid().ToString("N");
            bool signed;
            string user;
            internal Connection(Action<string> send, Action closed) { this.send = send; this.closed = closed; Reply(new Dictionary<string, object> { { "@class", ".AuthenticatedConnectResponse" }, { "nonce", nonce } }); }

            internal void Reply(Dictionary<string, object> msg) { send(Json.Write(msg)); }

            public void Receive(string text)
            {
                var req = new GSData((IDictionary<string, object>)Json.Read(text));
                string type = req.GetString("@class");
                if (type == ".AuthenticatedConnectRequest")
                {
                    string secret = GameSparksSettings.Instance != null ? GameSparksSettings.Instance.apiSecret : string.Empty;
                    signed = req.GetString("hmac") == GameSparksUtil.MakeHmac(nonce, secret);
                    var r = new Dictionary<string, object> { { "@class", ".AuthenticatedConnectResponse" } };
                    if (!signed) r["error"] = new Dictionary<string, object> { { "hmac", "INVALID" } };
                    Reply(r);
                    return;
                }
                var reply = new Dictionary<string, object> { { "@class", type.Replace("Request", "Response") }, { "requestId", req.GetString("requestId") } };
                try
                {
                    if (!signed) throw new BackendError("connection", "NOT_AUTHENTICATED");
                    string userName = req.GetString("userName");
                    if (type == ".AuthenticationRequest")
                    {
                        if (!players.TryGetValue(userName ?? string.Empty, out var pw) || pw != req.GetString("password")) throw new BackendError("DETAILS", "UNRECOGNISED");
                        Login(userName, reply);
                    }
                    else if (type == ".RegistrationRequest")
                    {
                        if (players.ContainsKey(userName)) throw new BackendError("USERNAME", "TAKEN");
                        players[userName] = req.GetString("password");
                        Login(userName, reply);
                    }
                    else if (user == null) throw new BackendError("authentication", "NOT_AUTHORIZED");
                    else if (type == ".LeaderboardDataRequest" || type == ".AroundMeLeaderboardRequest")
                    {
                        var rows = Events.Leaderboard().Cast<object>().ToList();
                        reply["leaderboardShortCode"] = req.GetString("leaderboardShortCode");
                        reply["data"] = rows.Take((int)(req.GetNumber("entryCount") ?? rows.Count)).ToList();
                        reply["first"] = rows.Take((int)(req.GetNumber("includeFirst") ?? 0)).ToList();
                        reply["last"] = rows.Skip(System.Math.Max(0, rows.Count - (int)(req.GetNumber("includeLast") ?? 0))).ToList();
                    }
                    else reply["scriptData"] = Events.Answer(user, req);
                }
                catch (BackendError e) { reply["error"] = new Dictionary<string, object> { { e.Key, e.Message } }; }
                Reply(reply);
            }

            void Login(string userName, Dictionary<string, object> reply)
            {
                user = userName;
                // User ids here are built from the user name, unlike the service's own generated
                // ids.
                reply["userId"] = "player-" + userName;
                reply["scriptData"] = Events.LoginData(userName);
            }
        }

        public static Connection Connect(Action<string> send, Action closed)
        {
            var c = new Connection(send, closed);
            connections.Add(c);
            return c;
        }
    }

    public class BackendError : Exception
    {
        public string Key;
        public BackendError(string key, string message) : base(message) { Key = key; }
    }
}
