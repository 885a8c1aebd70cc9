// Stand-in for the game server (not the real one): it answers each request the game sends, over HTTP GET
// /webhandler?<query> and UDP datagrams of JSON on 127.0.0.1, with the reply its handlers read, computed from the
// request and a small in-memory state. Every reply carries "0" (the request's command) and "1" (status: 1 ok,
// 0 error with message "2", 2 out of money).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    /// <summary>Marks the method that answers one command; SignedIn: only for a player whose UDP session sent it.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
        public readonly int Id;
        public bool SignedIn;
        public CommandAttribute(int id) { Id = id; }
    }

    /// <summary>A request: its fields as text, and the player whose UDP session sent it (none over HTTP).</summary>
    public sealed class Request
    {
        public int Cmd;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public Player Player;
        public IPEndPoint From;
        public string this[string key] => Fields.TryGetValue(key, out var v) ? v : null;
        public int Int(string key, int otherwise = 0) => int.TryParse(this[key], out var v) ? v : otherwise;
        public double Num(string key, double otherwise = 0) =>
            double.TryParse(this[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : otherwise;
    }

    /// <summary>A reply or a push: keys to values, serialized as JSON.</summary>
    public sealed class Reply : Dictionary<string, object>
    {
        public Reply(int cmd, int status = 1) { this["0"] = cmd; this["1"] = status; }
    }

    public partial class Server : IDisposable
    {
        static readonly Dictionary<int, (MethodInfo Method, CommandAttribute Command)> handlers = typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SelectMany(m => m.GetCustomAttributes<CommandAttribute>().Select(a => (m, a))).ToDictionary(x => x.a.Id);
        readonly object state = new object();
        HttpListener http;
        UdpClient udp;
        public readonly string Host;
        public readonly int Port;
        public Action<string> Log;

        public Server(string host, int port) { Host = host; Port = port; }

        public void Start()
        {
            http = new HttpListener();
            http.Prefixes.Add($"http://{Host}:{Port}/");
            http.Start();
            udp = new UdpClient(new IPEndPoint(IPAddress.Parse(Host), Port));
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeUdp) { IsBackground = true }.Start();
        }

        volatile bool stopped;

        public void Dispose()
        {
            stopped = true;
            try { http?.Close(); } catch (Exception) { }
            ticker?.Dispose();
            udp?.Close();
        }

        void ServeHttp()
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = http.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => AnswerHttp(ctx));
            }
        }

        void AnswerHttp(HttpListenerContext ctx)
        {
            string body = "";
            if (ctx.Request.Url.AbsolutePath == "/webhandler")
            {
                var req = new Request();
                foreach (string key in ctx.Request.QueryString.AllKeys.Where(k => k != null)) req.Fields[key] = ctx.Request.QueryString[key];
                req.Cmd = req.Int("0", -1);
                var reply = Handle(req);
                body = reply == null ? "{}" : JsonSerializer.Serialize(reply, Json);
            }
            else ctx.Response.StatusCode = 404;
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch (Exception) { }
        }

        void ServeUdp()
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] data;
                try { data = udp.Receive(ref from); }
                catch (SocketException) when (!stopped) { continue; }
                catch (Exception) { return; }
                Request req;
                try
                {
                    using var doc = JsonDocument.Parse(data);
                    req = new Request { From = from };
                    foreach (var p in doc.RootElement.EnumerateObject())
                        req.Fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    req.Cmd = req.Int("0", -1);
                }
                catch (JsonException) { continue; }
                var reply = Handle(req);
                if (reply != null) Send(from, reply);
            }
        }

        /// <summary>Sends a reply or a push to a UDP session.</summary>
        public void Send(IPEndPoint to, Reply reply) => Send(to, Bytes(reply));

        static byte[] Bytes(Reply reply) => Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, Json));

        void Send(IPEndPoint to, byte[] bytes)
        {
            if (to == null) return;
            try { udp.Send(bytes, bytes.Length, to); } catch (Exception) { }
        }

        /// <summary>Answers one request from the state, under one lock.</summary>
        public Reply Handle(Request req)
        {
            Log?.Invoke($"request {req.Cmd} {JsonSerializer.Serialize(req.Fields)}");
            if (!handlers.TryGetValue(req.Cmd, out var h)) return null;
            lock (state)
            {
                if (req.From != null) req.Player = SessionPlayer(req.From);
                if (h.Command.SignedIn && req.Player == null) return Error(req.Cmd, "Bạn chưa đăng nhập");
                try { return (Reply)h.Method.Invoke(this, new object[] { req }); }
                catch (TargetInvocationException e) { Log?.Invoke("handler failed: " + e.InnerException); return Error(req.Cmd, "Lỗi máy chủ"); }
            }
        }

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static Reply Error(int cmd, string msg) => new Reply(cmd, 0) { ["2"] = msg };

        // ---------------------------------------------------------------- app start
        [Command(2101)]
        Reply Ping(Request r) => new Reply(2101);

        /// <summary>98: the config the game reads (AppConfig.PasterDataConfig).</summary>
        [Command(98)]
        Reply Config(Request r) => new Reply(98)
        {
            ["a"] = 1,
            ["b"] = 1,
            ["c"] = "GEM",
            ["d"] = $"http://{Host}:{Port}/avatar/",
            ["e"] = "https://graph.facebook.com/",
            ["f"] = "100000000000000",
            ["g"] = $"http://{Host}:{Port}/gamebai",
            ["h"] = DiamonRate,
            ["i"] = ArenaFire,
            ["j"] = FreeDays.Select(f => new Dictionary<string, object> { ["7"] = f.Id, ["e"] = f.Name, ["f"] = f.Money }).ToList(),
            ["k"] = FreeTimes.Select(f => new Dictionary<string, object> { ["7"] = f.Id, ["e"] = f.Name, ["f"] = f.Money }).ToList(),
        };

        public const double DiamonRate = 1000;
        public const double ArenaFire = 1000;
        public static readonly (int Id, string Name, long Money)[] FreeDays =
            Enumerable.Range(1, 7).Select(d => (d, "Ngày " + d, 1000L * d)).ToArray();
        public static readonly (int Id, string Name, long Money, int Minutes)[] FreeTimes =
            { (1, "5 phút", 500, 5), (2, "15 phút", 1000, 15), (3, "30 phút", 2000, 30), (4, "60 phút", 5000, 60) };

        /// <summary>97: the top-up packs by kind: 1 SMS, 2 scratch card, 3 in-app purchase.</summary>
        [Command(97)]
        Reply ShopList(Request r)
        {
            int uid = r.Int("3");
            var sms = new[] { (1, 10000L), (2, 20000L), (3, 50000L) }.Select(p => Pack(p.Item1, "SMS " + p.Item2 / 1000 + "K", p.Item2, p.Item2 / 1000 * 8,
                new Dictionary<string, object> { ["h"] = $"NAP{p.Item2 / 1000} {uid}", ["k"] = $"NAP {p.Item2 / 1000} {uid}", ["g"] = "8" + p.Item1 + "98" }));
            var cards = CardPacks.Select(p => Pack(p.Id, "Thẻ " + p.Money / 1000 + "K", p.Money, p.Gems, null));
            var iap = IapPacks.Select(p => Pack(p.Id, p.Name, p.Money, p.Gems, null));
            return new Reply(97)
            {
                ["2"] = "Giao dịch an toàn, bảo mật.",
                ["l"] = "Thẻ cào được quy đổi ra GEM theo mệnh giá.",
                ["j"] = new List<object>
                {
                    new Dictionary<string, object> { ["b"] = 1, ["j"] = sms.ToList() },
                    new Dictionary<string, object> { ["b"] = 2, ["j"] = cards.ToList() },
                    new Dictionary<string, object> { ["b"] = 3, ["j"] = iap.ToList() },
                },
            };
        }

        public static readonly (int Id, long Money, long Gems)[] CardPacks = { (11, 10000, 10), (12, 20000, 20), (13, 50000, 50), (14, 100000, 100) };
        public static readonly (int Id, string Name, long Money, long Gems)[] IapPacks = { (21, "Gói 20 GEM", 22000, 20), (22, "Gói 50 GEM", 55000, 50) };

        static Dictionary<string, object> Pack(int id, string name, long money, long gems, Dictionary<string, object> sms)
        {
            var p = new Dictionary<string, object> { ["7"] = id, ["d"] = name, ["6"] = money, ["e"] = gems };
            if (sms != null) p["i"] = sms;
            return p;
        }
    }
}
