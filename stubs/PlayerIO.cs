// Stand-in for the game server and its client (PlayerIOClient), in process: a room that answers
// from what it was sent and keeps players, records and hints in memory, and across runs in the
// file that PLAYERIO_PLAYERS names, when it names one. Answers and callbacks come on a later frame,
// never inside the call. PlayerIO.Refuse makes the server refuse connections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace PlayerIOClient
{
    public delegate void Callback<T>(T value);
    public delegate void MessageReceivedEventHandler(object sender, Message e);
    public delegate void DisconnectEventHandler(object sender, string message);

    public class PlayerIOError
    {
        public string Message { get; internal set; }
        public override string ToString() => Message;
    }

    public class ServerEndpoint
    {
        public string Address { get; }
        public int Port { get; }
        public ServerEndpoint(string address, int port) { Address = address; Port = port; }
    }

    public class Message
    {
        /// <summary>
        /// A message is built only through its constructor; this stub has no methods to add values
        /// after construction.
        /// </summary>
        readonly object[] values;
        public string Type { get; }
        public int Count => values.Length;
        public Message(string type, params object[] values) { Type = type; this.values = values; }
        public int GetInt(uint index) => Convert.ToInt32(values[index]);
        public string GetString(uint index) => Convert.ToString(values[index], CultureInfo.InvariantCulture);
        public bool GetBoolean(uint index) => (bool)values[index];
    }

    public static class PlayerIO
    {
        /// <summary>
        /// A switch of this stub, not part of the PlayerIO client: while it is true, every Connect
        /// and CreateJoinRoom answers with an error.
        /// </summary>
        public static bool Refuse;

        public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId,
            string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // The game id, connection id, auth, partner id and segments are ignored; only userId
            // is kept, as the player's code.
            World.Later(() =>
            {
                if (Refuse) errorCallback?.Invoke(new PlayerIOError { Message = "The server refused the connection" });
                else successCallback(new Client { Multiplayer = new Multiplayer { userId = userId } });
            });
        }

        internal static void Reset()
        {
            Refuse = false;
            Room.Forget();
        }
    }

    public class Client
    {
        public Multiplayer Multiplayer { get; internal set; }
    }

    public class Multiplayer
    {
        internal string userId;
        /// <summary>
        /// Stored but never read by this stub, while the PlayerIO client connects to the
        /// development server set here.
        /// </summary>
        public ServerEndpoint DevelopmentServer { get; set; }

        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
            Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            World.Later(() =>
            {
                if (PlayerIO.Refuse)
                {
                    errorCallback?.Invoke(new PlayerIOError { Message = "The server refused the room" });
                    return;
                }
                var con = new Connection { player = Room.Player(userId) };
                successCallback(con);
                Room.Join(con);
            });
        }
    }

    public class Connection
    {
        internal Room.Account player;
        public bool Connected { get; private set; } = true;
        public event MessageReceivedEventHandler OnMessage;
        public event DisconnectEventHandler OnDisconnect;

        public void Send(string type, params object[] parameters)
        {
            if (Connected) World.Later(() => Room.Answer(this, new Message(type, parameters)));
        }

        public void Disconnect()
        {
            if (!Connected) return;
            Connected = false;
            OnDisconnect?.Invoke(this, "Disconnected by the client");
        }

        internal void Deliver(string type, params object[] values)
        {
            if (Connected) OnMessage?.Invoke(this, new Message(type, values));
        }
    }

    /// <summary>The server's room: what it keeps of each player and how it answers.</summary>
    static class Room
    {
        internal class Account
        {
            public string code, login, fbId = "";
            public int max, month, week, hints, score;
            public bool sentHints;
        }

        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        static readonly string file = Environment.GetEnvironmentVariable("PLAYERIO_PLAYERS");
        static Dictionary<string, Account> kept;

        internal static Dictionary<string, Account> players => kept ?? (kept = !string.IsNullOrEmpty(file) && File.Exists(file)
            ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(file), fields).ToDictionary(a => a.code)
            : new Dictionary<string, Account>());

        internal static void Forget() => kept = null;

        internal static Account Player(string code)
        {
            if (!players.TryGetValue(code, out var a)) players[code] = a = new Account { code = code };
            return a;
        }

        internal static void Join(Connection con)
        {
            var now = DateTime.UtcNow;
            con.Deliver("WEEK_MONTH", ISOWeek.GetWeekOfYear(now), now.Month);
            var p = con.player;
            if (p.sentHints) con.Deliver("MAXES_RAITINGS", p.max, p.month, p.week, true, p.hints);
            else con.Deliver("MAXES_RAITINGS", p.max, p.month, p.week);
        }

        internal static void Answer(Connection con, Message m)
        {
            var p = con.player;
            switch (m.Type)
            {
                case "REGISTRATION":
                    con.player = p = Player("login_" + m.GetString(0));
                    p.login = m.GetString(0);
                    p.score = m.GetInt(3);
                    p.hints = m.GetInt(4);
                    con.Deliver("REGISTER_SUCCESS", "LOGIN", p.code, p.login, p.score, p.hints);
                    break;
                case "FB_REGISTRATION":
                    if (m.GetString(4) == "")
                    {
                        con.Deliver("FB_REGISTER_FAIL", "Facebook gave no account id");
                        break;
                    }
                    bool first = !players.ContainsKey("fb_" + m.GetString(4));
                    con.player = p = Player("fb_" + m.GetString(4));
                    p.login = m.GetString(2) + " " + m.GetString(3);
                    p.fbId = m.GetString(4);
                    p.score = m.GetInt(8);
                    p.hints = m.GetInt(9);
                    con.Deliver("FB_REGISTER_SUCCESS", "FACEBOOK", p.code, p.login, p.score, p.hints);
                    if (first) con.Deliver("HINTS_100");
                    break;
                case "NEW_MAX_RAITING":
                    p.max = m.GetInt(0);
                    con.Deliver(m.Type);
                    break;
                case "NEW_MAX_MONTH_RAITING":
                    p.month = m.GetInt(0);
                    con.Deliver(m.Type);
                    break;
                case "NEW_MAX_WEEK_RAITING":
                    p.week = m.GetInt(0);
                    con.Deliver(m.Type);
                    break;
                case "LOAD_WEEK_RAITING":
                    con.Deliver(m.Type, Leaders(a => a.week));
                    break;
                case "LOAD_MONTH_RAITING":
                    con.Deliver(m.Type, Leaders(a => a.month));
                    break;
                case "LOAD_MAX_RAITING":
                    con.Deliver(m.Type, Leaders(a => a.max));
                    break;
                case "HINTS":
                    p.hints = m.GetInt(0);
                    p.sentHints = true;
                    break;
                case "USER_SCORE":
                    p.score = m.GetInt(0);
                    break;
                case "BONUS_RECEIVED":
                    break;
                default:
                    con.Deliver("ERROR", "Unknown message type: " + m.Type);
                    break;
            }
            if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(players.Values, fields));
        }

        static string Leaders(Func<Account, int> time)
        {
            var rows = players.Values.Where(a => a.login != null).OrderBy(a => time(a) == 0 ? int.MaxValue : time(a)).Select((a, i) =>
                new KeyValuePair<string, Dictionary<string, string>>(i.ToString(), new Dictionary<string, string>
                {
                    ["login"] = a.login,
                    ["raiting"] = time(a) == 0 ? "infinity" : time(a).ToString(),
                    ["fb_code"] = a.fbId
                }));
            return JsonSerializer.Serialize(rows.ToDictionary(r => r.Key, r => r.Value));
        }
    }
}
