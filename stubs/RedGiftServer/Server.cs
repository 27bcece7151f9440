// Stand-in for the game's red-gift server: a small HTTP program on 127.0.0.1. Each POST carries one
// client message {"opCode", "accessToken", "message"}; the answer is a list of server messages
// [{"opCode", "message"}] under the op codes of src/RedGift/MessageTypeEnum.cs, worked out from
// the state kept per account (balance, waiting packets, give-ups, withdrawals, social connections).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace RedGiftServer
{
    public class Account
    {
        public string accountId, accessToken;
        public decimal balance;
        public int giveUps;
        public readonly Dictionary<int, string> packets = new Dictionary<int, string>();
        public readonly List<JsonObject> orders = new List<JsonObject>();
        public readonly Dictionary<string, JsonObject> connections = new Dictionary<string, JsonObject>();
    }

    public class Server
    {
        /// <summary>What one opened packet adds to the balance.</summary>
        public const decimal PacketAmount = 0.30m;

        public const int DefaultPort = 17306;

        public readonly int port;
        /// <summary>Where each message and answer is written: the console the server started with.</summary>
        readonly TextWriter log = Console.Out;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> byUser = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> byToken = new Dictionary<string, Account>();
        readonly Dictionary<string, string> gameOptions = new Dictionary<string, string> {{"giveUpAdPeriod", "2"}};
        int issued;

        public Server(int port)
        {
            this.port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
            server.Start();
            Console.WriteLine("[RedGiftServer] listening on http://127.0.0.1:" + server.port + "/ (Ctrl+C stops)");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) {IsBackground = true}.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>The account of this device (provider user) id, made on first use.</summary>
        public Account AccountOf(string providerUserId)
        {
            lock (byUser)
            {
                Account account;
                if (!byUser.TryGetValue(providerUserId ?? "", out account))
                {
                    byUser[providerUserId ?? ""] = account = new Account {accountId = "a" + (1001 + byUser.Count)};
                }
                return account;
            }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string answer;
                try
                {
                    var request = JsonNode.Parse(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()).AsObject();
                    lock (byUser) answer = Answer((string) request["opCode"], (string) request["accessToken"], request["message"] as JsonObject ?? new JsonObject()).ToJsonString();
                }
                catch (Exception e)
                {
                    answer = new JsonArray(Error(400, "bad request: " + e.Message)).ToJsonString();
                }
                log.WriteLine("[RedGiftServer] " + answer);
                var bytes = Encoding.UTF8.GetBytes(answer);
                try
                {
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    // The game may have quit before its answer went out.
                    log.WriteLine("[RedGiftServer] answer not sent: " + e.Message);
                }
            }
        }

        JsonArray Answer(string opCode, string token, JsonObject m)
        {
            log.WriteLine("[RedGiftServer] " + opCode + " " + m.ToJsonString());
            if (opCode == "account_sign_in_social") return Reply(opCode, SignIn(m));
            // The system messages need no account; the others are the signed-in account's.
            switch (opCode)
            {
                case "system_keep_alive":
                    return Reply(opCode, new JsonObject {["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()});
                case "system_client_report":
                    return Reply(opCode, new JsonObject());
                case "system_getGameOptionValue":
                    var name = (string) m["name"];
                    return Reply(opCode, new JsonObject {["name"] = name, ["value"] = name != null && gameOptions.ContainsKey(name) ? gameOptions[name] : null});
                case "system_getGpvGameOptions":
                    return Reply(opCode, new JsonObject {["items"] = new JsonArray(gameOptions.Select(o => (JsonNode) new JsonObject {["optionId"] = o.Key, ["value1"] = o.Value}).ToArray())});
            }
            Account account;
            if (token == null || !byToken.TryGetValue(token, out account)) return new JsonArray(Error(401, "not signed in"));
            switch (opCode)
            {
                case "account_connectSocial":
                    account.connections[(string) m["providerId"] ?? ""] = new JsonObject
                        {["providerId"] = (string) m["providerId"], ["providerUserId"] = (string) m["providerUserId"], ["nickname"] = (string) m["nickname"], ["imageUrl"] = (string) m["imageUrl"]};
                    return Reply(opCode, new JsonObject {["resultCode"] = 0});
                case "account_getSocialConnections":
                    return Reply(opCode, new JsonObject {["connections"] = new JsonArray(account.connections.Values.Select(c => c.DeepClone()).ToArray())});
                case "redHong_m103001":
                    return Reply(opCode, new JsonObject {["bag"] = Bag(account)});
                case "redHong_m103002":
                    return Reply(opCode, QuestState(account, (int?) m["redPacketType"] ?? 1));
                case "redHong_m103003":
                    return OpenReward(account, (string) m["redPacketToken"], (int?) m["giveUp"] ?? 0);
                case "redHong_m103004":
                    return Exchange(account, (decimal?) m["amount"] ?? 0, (string) m["account"]);
                case "redHong_m103005":
                    return Reply(opCode, new JsonObject {["orders"] = new JsonArray(account.orders.Select(o => o.DeepClone()).ToArray())});
            }
            return new JsonArray(Error(400, "unknown op code " + opCode));
        }

        /// <summary>One account per provider user; each sign-in issues a new token, the older ones stay good.</summary>
        JsonObject SignIn(JsonObject m)
        {
            var account = AccountOf((string) m["providerUserId"]);
            account.accessToken = "t" + (++issued) + "-" + Guid.NewGuid().ToString("N");
            byToken[account.accessToken] = account;
            return new JsonObject {["accountId"] = account.accountId, ["accessToken"] = account.accessToken};
        }

        /// <summary>A packet of each type always waits: the same token until it is opened or given up.</summary>
        JsonObject QuestState(Account account, int type)
        {
            if (!account.packets.ContainsKey(type)) account.packets[type] = "p" + (++issued) + "-" + type;
            return new JsonObject {["redPacketType"] = type, ["redPacketToken"] = account.packets[type], ["stateCode"] = 0};
        }

        JsonArray OpenReward(Account account, string token, int giveUp)
        {
            var type = account.packets.FirstOrDefault(p => p.Value == token).Key;
            if (token == null || !account.packets.Remove(type)) return new JsonArray(Error(404, "no such red packet"));
            var amount = 0m;
            if (giveUp == 1) account.giveUps++;
            else
            {
                amount = PacketAmount;
                account.balance += amount;
            }
            return Reply("redHong_m103003", new JsonObject {["amount"] = amount, ["bag"] = Bag(account)});
        }

        /// <summary>Refused (resultCode 1) above the balance or at no amount; else deducted and listed.</summary>
        JsonArray Exchange(Account account, decimal amount, string to)
        {
            var resultCode = amount <= 0 || amount > account.balance ? 1 : 0;
            if (resultCode == 0)
            {
                account.balance -= amount;
                account.orders.Add(new JsonObject {["amount"] = amount, ["account"] = to, ["createTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()});
            }
            return Reply("redHong_m103004", new JsonObject {["resultCode"] = resultCode, ["bag"] = Bag(account)});
        }

        static JsonObject Bag(Account account)
        {
            return new JsonObject {["balance"] = account.balance};
        }

        static JsonArray Reply(string opCode, JsonObject message)
        {
            return new JsonArray(new JsonObject {["opCode"] = opCode, ["message"] = message});
        }

        static JsonObject Error(int code, string text)
        {
            return new JsonObject {["opCode"] = "system_error", ["message"] = new JsonObject {["errorCode"] = code, ["errorMessage"] = text}};
        }
    }
}
