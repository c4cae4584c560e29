// Stand-in for the GameSparks SDK (GameSparks.Core, .Api.*, .Platforms, .RT): request and reply
// data over a dictionary with its JSON text, typed requests sent through the platform's socket to
// the in-process backend stand-in (Backend.cs), timed out with the platform's timer. Not the SDK's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameSparks.Core
{
    public class GSData
    {
        public IDictionary<string, object> BaseData { get; protected set; }
        public GSData() { BaseData = new Dictionary<string, object>(); }
        public GSData(IDictionary<string, object> data) { BaseData = data ?? new Dictionary<string, object>(); }

        public string JSON { get { return Json.Write(BaseData); } }
        public bool ContainsKey(string key) { return BaseData.ContainsKey(key); }
        object Get(string key) { return BaseData.TryGetValue(key, out var v) ? v : null; }
        public string GetString(string key) { var v = Get(key); return v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
        public long? GetNumber(string key) { var v = Get(key); return v is IConvertible && !(v is string) ? Convert.ToInt64(v) : (long?)null; }
        public int? GetInt(string key) { var n = GetNumber(key); return n.HasValue ? (int)n.Value : (int?)null; }
        public bool? GetBoolean(string key) { return Get(key) as bool?; }
        public GSData GetGSData(string key) { var v = Get(key); return v as GSData ?? (v is IDictionary<string, object> d ? new GSData(d) : null); }
        public List<GSData> GetGSDataList(string key) { return GetObjectList(key); }
        public List<GSData> GetObjectList(string key)
        {
            return Get(key) is IEnumerable list && !(Get(key) is string) ? list.Cast<object>().Select(o => o as GSData ?? new GSData((IDictionary<string, object>)o)).ToList() : null;
        }
        public List<string> GetStringList(string key) { return (Get(key) as IEnumerable)?.Cast<object>().Select(o => o?.ToString()).ToList(); }
    }

    public class GSObject : GSData
    {
        public GSObject(IDictionary<string, object> data) : base(data) { }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData() { }
        public GSRequestData(string json) : base((IDictionary<string, object>)Json.Read(json)) { }
        public GSRequestData(GSData data) : base(data.BaseData) { }
        public GSRequestData(IDictionary<string, object> data) : base(data) { }
        public GSRequestData Add(string key, object value) { BaseData[key] = value; return this; }
        public GSRequestData AddString(string key, string value) { return Add(key, value); }
        public GSRequestData AddNumber(string key, long value) { return Add(key, value); }
        public GSRequestData AddNumber(string key, double value) { return Add(key, value); }
        public GSRequestData AddBoolean(string key, bool value) { return Add(key, value); }
        public GSRequestData AddObject(string key, GSData value) { return Add(key, value); }
        public GSRequestData AddObjectList(string key, List<GSData> value) { return Add(key, value); }
        public GSRequestData AddStringList(string key, List<string> value) { return Add(key, value); }
    }

    /// <summary>JSON text to and from dictionaries, lists, strings, numbers and booleans.</summary>
    public static class Json
    {
        public static object Read(string text) { return From(JsonNode.Parse(text)); }
        static object From(JsonNode n)
        {
            switch (n)
            {
                case null: return null;
                case JsonObject o: return o.ToDictionary(p => p.Key, p => From(p.Value));
                case JsonArray a: return a.Select(From).ToList();
                default:
                    var e = n.GetValue<JsonElement>();
                    if (e.ValueKind == JsonValueKind.String) return e.GetString();
                    if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return e.GetBoolean();
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            }
        }
        public static string Write(object v) { return To(v)?.ToJsonString() ?? "null"; }
        static JsonNode To(object v)
        {
            switch (v)
            {
                case null: return null;
                case GSData d: return To(d.BaseData);
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case IDictionary<string, object> d:
                    var o = new JsonObject();
                    foreach (var p in d) o[p.Key] = To(p.Value);
                    return o;
                case IEnumerable e:
                    var a = new JsonArray();
                    foreach (var x in e) a.Add(To(x));
                    return a;
                case float _:
                case double _: return JsonValue.Create(Convert.ToDouble(v));
                default: return JsonValue.Create(Convert.ToInt64(v));
            }
        }
    }

    public abstract class GSTypedResponse
    {
        protected GSData response;
        protected GSTypedResponse(GSData response) { this.response = response; }
        public string JSON { get { return response.JSON; } }
        public IDictionary<string, object> BaseData { get { return response.BaseData; } }
        public bool HasErrors { get { return response.ContainsKey("error"); } }
        public GSData Errors { get { return response.GetGSData("error"); } }
        public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        readonly List<GSData> data;
        readonly Func<GSData, T> make;
        public GSEnumerable(List<GSData> data, Func<GSData, T> make) { this.data = data ?? new List<GSData>(); this.make = make; }
        public IEnumerator<T> GetEnumerator() { return data.Select(make).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected GSRequestData request = new GSRequestData();
        long maxResponseTime = 15000;
        protected GSTypedRequest(string requestType) { request.AddString("@class", "." + requestType); }
        public TRequest SetMaxResponseTimeInMillis(long millis) { maxResponseTime = millis; return (TRequest)this; }
        protected virtual GSTypedResponse BuildResponse(GSObject response) { return null; }
        /// <summary>
        /// Only the one-callback Send exists here. The SDK also has a Send with separate success
        /// and error callbacks.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            GS.Send(request, maxResponseTime, reply =>
            {
                var r = (TResponse)BuildResponse(new GSObject(reply.BaseData));
                if (callback != null) callback(r);
            });
        }
    }

    public static class GameSparksUtil
    {
        public static string MakeHmac(string stringToHmac, string secret)
        {
            using (var h = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
                return Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(stringToHmac)));
        }
    }
}
