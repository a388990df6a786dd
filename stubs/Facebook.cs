// Stand-in for the Facebook SDK (Facebook.Unity, Facebook.MiniJSON): signs in to one account held in
// FB.Profile (a made-up one unless set); the Graph API answers that account's requested fields.
// Json.Deserialize hands the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    class Result : IResult
    {
        public string RawResult { get; set; }
        public string Error { get; set; }
    }

    public static class FB
    {
        public static Dictionary<string, string> Profile;
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Does nothing here, while the SDK's FB.Init starts the SDK; logging in works without it.
        /// </summary>
        public static void Init() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            // Every login succeeds at once inside the call, whatever permissions are asked for,
            // while the SDK shows a login dialog that the user can cancel.
            IsLoggedIn = true;
            callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(new { granted_permissions = permissions }) });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "Not logged in", RawResult = "{\"error\":{\"message\":\"Not logged in\"}}" });
                return;
            }
            var fields = query.Substring(query.IndexOf("fields=") + 7).Split(',').Where(Profile.ContainsKey);
            var answer = fields.ToDictionary(f => f, f => f == "picture" ? new { data = new { url = Profile[f] } } : (object)Profile[f]);
            callback(new Result { RawResult = JsonSerializer.Serialize(answer) });
        }

        internal static void Reset()
        {
            IsLoggedIn = false;
            Profile = new Dictionary<string, string>
            {
                ["id"] = "1000001", ["first_name"] = "Alex", ["last_name"] = "Doe", ["email"] = "alex@example.com",
                ["gender"] = "male", ["picture"] = "http://avatars.example/alex.png"
            };
        }

        static FB() => Reset();
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
