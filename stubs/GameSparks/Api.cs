// Stand-in for the GameSparks SDK's connection, requests, responses, messages, platform and RT
// data (GameSparks.Core.GS, .Api.*, .Platforms, .RT, GameSparksSettings). Not the SDK's code.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.Platforms;
using UnityEngine;

public class GameSparksSettings : ScriptableObject
{
    public static GameSparksSettings Instance;
    public static bool PreviewBuild = true;
    public string apiKey, apiSecret;
    public GameSparksSettings() { Instance = this; }
}

namespace GameSparks.Core
{
    /// <summary>The connection: opened through the platform's socket, signed with its MakeHmac.</summary>
    public static class GS
    {
        static PlatformBase platform;
        static IGameSparksWebSocket socket;
        static IGameSparksTimer timer;
        static int nextId;
        static readonly Dictionary<string, KeyValuePair<float, Action<GSData>>> pending = new Dictionary<string, KeyValuePair<float, Action<GSData>>>();
        public static bool Available { get; private set; }

        internal static void Initialise(PlatformBase p)
        {
            platform = p;
            pending.Clear();
            Available = false;
            if (timer != null) timer.Stop();
            if (socket != null) socket.Close();
            timer = p.GetTimer();
            timer.Initialize(100, CheckTimeouts);
            IGameSparksWebSocket opened = null;
            opened = socket = p.GetSocket("ws://backend.local/" + GameSparksSettings.Instance?.apiKey, OnMessage, () => { if (socket == opened) Available = false; }, () => { }, e => Debug.Log("GS error " + e));
            socket.Open();
        }

        static void OnMessage(string text)
        {
            var msg = new GSData((IDictionary<string, object>)Json.Read(text));
            string type = msg.GetString("@class");
            if (type == ".AuthenticatedConnectResponse" && msg.ContainsKey("nonce"))
            {
                string secret = GameSparksSettings.Instance != null ? GameSparksSettings.Instance.apiSecret : string.Empty;
                socket.Send(Json.Write(new Dictionary<string, object> { { "@class", ".AuthenticatedConnectRequest" }, { "hmac", platform.MakeHmac(msg.GetString("nonce"), secret) } }));
            }
            else if (type == ".AuthenticatedConnectResponse") Available = !msg.ContainsKey("error");
            else if (msg.ContainsKey("requestId") && pending.TryGetValue(msg.GetString("requestId"), out var p))
            {
                pending.Remove(msg.GetString("requestId"));
                p.Value(msg);
            }
            else if (type != null) GSMessage.Handle(msg);
        }

        static void CheckTimeouts()
        {
            foreach (var id in pending.Keys.ToList())
                if (Time.realtimeSinceStartup >= pending[id].Key)
                {
                    var cb = pending[id].Value;
                    pending.Remove(id);
                    cb(new GSData(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error", "timeout" } } } }));
                }
        }

        internal static void Send(GSRequestData request, long maxResponseMillis, Action<GSData> callback)
        {
            string id = (++nextId).ToString();
            pending[id] = new KeyValuePair<float, Action<GSData>>(Time.realtimeSinceStartup + maxResponseMillis / 1000f, callback);
            var body = new Dictionary<string, object>(request.BaseData) { ["requestId"] = id };
            if (socket != null && Available) socket.Send(Json.Write(body));
        }
    }
}

namespace GameSparks.Platforms
{
    public interface IGameSparksTimer { void Initialize(int interval, Action callback); void Stop(); }
    public interface IGameSparksWebSocket { void Open(); void Close(); void Send(string message); }

    /// <summary>Added to a GameObject, it opens the SDK's connection through itself when it starts.</summary>
    public abstract class PlatformBase : MonoBehaviour
    {
        public abstract IGameSparksTimer GetTimer();
        public abstract string MakeHmac(string stringToHmac, string secret);
        public abstract IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error);
        protected virtual void Start() { GS.Initialise(this); }
    }

    /// <summary>Calls back every interval milliseconds of game time.</summary>
    public class GameSparksTimer : IGameSparksTimer
    {
        Action tick;
        float next, interval;
        public void Initialize(int interval, Action callback)
        {
            this.interval = interval / 1000f;
            next = Time.realtimeSinceStartup + this.interval;
            tick = () => { if (Time.realtimeSinceStartup >= next) { next += this.interval; callback(); } };
            Engine.Updaters += tick;
        }
        public void Stop() { Engine.Updaters -= tick; }
    }

    /// <summary>A socket to the backend stand-in in this process; messages arrive on the next frame.</summary>
    public class GameSparksWebSocket : IGameSparksWebSocket
    {
        Action<string> received, error;
        Action closed, opened;
        readonly Queue<Action> inbox = new Queue<Action>();
        Backend.Connection connection;
        Action pump;

        public void Initialize(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
        {
            received = messageReceived; this.closed = closed; this.opened = opened; this.error = error;
        }
        public void Open()
        {
            pump = () => { while (inbox.Count > 0) inbox.Dequeue()(); };
            Engine.Updaters += pump;
            // The url given to Initialize is never used. Messages go to the in-process Backend
            // rather than over a network socket.
            connection = Backend.Connect(text => inbox.Enqueue(() => received(text)), Close);
            inbox.Enqueue(() => opened());
        }
        public void Close() { Engine.Updaters -= pump; connection = null; closed(); }
        public void Send(string message)
        {
            if (connection == null) { error("not open"); return; }
            connection.Receive(message);
        }
    }
}

namespace GameSparks.Api.Messages
{
    public abstract class GSMessage
    {
        protected static readonly Dictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>();
        protected GSData response;
        protected GSMessage(GSData data) { response = data; }
        public GSData ScriptData { get { return response.GetGSData("data"); } }
        public abstract void NotifyListeners();

        /// <summary>Builds the message its class and extCode name, and tells its listeners.</summary>
        public static void Handle(GSData data)
        {
            string key = data.GetString("@class") + (data.ContainsKey("extCode") ? "_" + data.GetString("extCode") : string.Empty);
            if (handlers.TryGetValue(key, out var make)) make(data).NotifyListeners();
        }
    }

    public class ScriptMessage : GSMessage
    {
        public ScriptMessage(GSData data) : base(data) { }
        /// <summary>
        /// Does nothing in this stub. The SDK's ScriptMessage passes itself to its static Listener.
        /// </summary>
        public override void NotifyListeners() { }
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse { public LogEventResponse(GSData data) : base(data) { } }
    public class LogChallengeEventResponse : GSTypedResponse { public LogChallengeEventResponse(GSData data) : base(data) { } }
    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }
        /// <summary>
        /// Only UserId is exposed here. The SDK's AuthenticationResponse also offers values such as
        /// AuthToken, DisplayName and NewPlayer.
        /// </summary>
        public string UserId { get { return response.GetString("userId"); } }
    }
    public class RegistrationResponse : AuthenticationResponse { public RegistrationResponse(GSData data) : base(data) { } }

    /// <summary>
    /// None of the SDK's entry accessors, such as Data, First and Last, exist here. The reply can
    /// only be read raw through BaseData or JSON.
    /// </summary>
    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data) { }
        public class _LeaderboardData
        {
            protected GSData response;
            public _LeaderboardData(GSData data) { response = data; }
        }
    }
    public class AroundMeLeaderboardResponse : LeaderboardDataResponse { public AroundMeLeaderboardResponse(GSData data) : base(data) { } }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest") { }
        public LogEventRequest SetEventKey(string key) { request.AddString("eventKey", key); return this; }
        public LogEventRequest SetEventAttribute(string key, GSData value) { request.AddObject(key, value); return this; }
        public LogEventRequest SetEventAttribute(string key, string value) { request.AddString(key, value); return this; }
        public LogEventRequest SetEventAttribute(string key, long value) { request.AddNumber(key, value); return this; }
        protected override GSTypedResponse BuildResponse(GSObject response) { return new LogEventResponse(response); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base("AuthenticationRequest") { }
        public AuthenticationRequest SetUserName(string v) { request.AddString("userName", v); return this; }
        public AuthenticationRequest SetPassword(string v) { request.AddString("password", v); return this; }
        protected override GSTypedResponse BuildResponse(GSObject response) { return new AuthenticationResponse(response); }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base("RegistrationRequest") { }
        public RegistrationRequest SetDisplayName(string v) { request.AddString("displayName", v); return this; }
        public RegistrationRequest SetUserName(string v) { request.AddString("userName", v); return this; }
        public RegistrationRequest SetPassword(string v) { request.AddString("password", v); return this; }
        protected override GSTypedResponse BuildResponse(GSObject response) { return new RegistrationResponse(response); }
    }
}

namespace GameSparks.RT
{
    public struct RTVector
    {
        public float? x, y, z, w;
        public RTVector(float x, float y) { this.x = x; this.y = y; z = null; w = null; }
        public RTVector(float x, float y, float z) : this(x, y) { this.z = z; }
        public RTVector(float x, float y, float z, float w) : this(x, y, z) { this.w = w; }
    }

    public class RTData
    {
        readonly Dictionary<uint, RTVector> vectors = new Dictionary<uint, RTVector>();
        public RTData SetRTVector(uint index, RTVector v) { vectors[index] = v; return this; }
        public RTVector? GetRTVector(uint index) { return vectors.TryGetValue(index, out var v) ? v : (RTVector?)null; }
    }
}
