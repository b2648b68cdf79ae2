// Stand-in for the game's rank (leaderboard) server, not the real one: it keeps players in memory and
// answers the rpc 201 (login), 302 (upload best score) and 301 (rankings) calls the game posts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace RankServer
{
    public sealed class Server : IDisposable
    {
        private sealed class Player
        {
            public string OpenId;
            public string UserName;
            public string AvatarUrl;
            public int Score;
        }

        // Kept in registration order.
        private readonly List<Player> _players = new List<Player>();
        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private Task _loop;

        public Server(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}/Bridge/";
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public string Url { get; }

        public void Start()
        {
            _listener.Start();
            _loop = Task.Run(Loop);
        }

        public void Dispose()
        {
            _listener.Close(); // Stops listening; Loop then sees GetContext throw and returns.
            _loop?.Wait(2000);
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // Stopped.
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                body = Answer(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
            }
            catch (Exception)
            {
                status = 400;
                body = "{\"msg\":\"bad request\"}";
                Console.WriteLine("RankServer bad request -> " + body);
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.Close(Encoding.UTF8.GetBytes(body), false);
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        // Throws on anything malformed, which Handle turns into a 400.
        private string Answer(string text)
        {
            JsonObject data = JsonNode.Parse(text)["data"].AsObject();
            int rpc = ReadInt(data, "rpc");
            string openId = ReadString(data, "openId");
            JsonObject msg = new JsonObject();
            lock (_lock)
            {
                if (rpc == 201)
                {
                    Player player = FindOrAdd(openId, 0);
                    player.UserName = ReadString(data, "userName");
                    player.AvatarUrl = ReadString(data, "avatarUrl");
                    msg["openId"] = openId;
                    msg["rankIndex"] = Ranked().IndexOf(player);
                }
                else if (rpc == 302)
                {
                    int score = ReadInt(data, "score");
                    Player player = FindOrAdd(openId, score);
                    player.Score = Math.Max(player.Score, score);
                    msg["rankIndex"] = Ranked().IndexOf(player);
                }
                else if (rpc == 301)
                {
                    int start = Math.Max(0, ReadInt(data, "rankStart"));
                    int count = Math.Max(0, ReadInt(data, "count"));
                    List<Player> ranked = Ranked();
                    var rows = new JsonArray();
                    for (int i = start; i < ranked.Count && i < start + count; i++)
                    {
                        rows.Add(new JsonObject
                        {
                            ["openId"] = ranked[i].OpenId,
                            ["score"] = ranked[i].Score.ToString(),
                            ["userName"] = ranked[i].UserName,
                            ["avatarUrl"] = ranked[i].AvatarUrl,
                            ["rankIndex"] = i,
                        });
                    }
                    msg["randsData"] = rows;
                }
                else
                {
                    throw new InvalidDataException("unknown rpc " + rpc);
                }
            }
            string answer = new JsonObject { ["msg"] = msg }.ToJsonString();
            Console.WriteLine($"RankServer rpc {rpc} openId={openId} -> {answer}");
            return answer;
        }

        // An unknown openId is registered with this score, name "" and avatar "1".
        private Player FindOrAdd(string openId, int score)
        {
            Player player = _players.Find(p => p.OpenId == openId);
            if (player == null)
            {
                player = new Player { OpenId = openId, UserName = "", AvatarUrl = "1", Score = score };
                _players.Add(player);
            }
            return player;
        }

        // OrderByDescending is a stable sort, so equal scores keep registration order.
        private List<Player> Ranked()
        {
            return _players.OrderByDescending(p => p.Score).ToList();
        }

        // Accepts a JSON number or a string holding an integer (the game sends score as a string).
        private static int ReadInt(JsonObject data, string name)
        {
            JsonNode node = data[name];
            return node.GetValueKind() == JsonValueKind.String
                ? int.Parse(node.GetValue<string>())
                : node.GetValue<int>();
        }

        // A missing or null field reads as "".
        private static string ReadString(JsonObject data, string name)
        {
            JsonNode node = data[name];
            return node == null ? "" : node.ToString();
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }
            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("RankServer listening on " + server.Url);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Task.Run(() =>
                {
                    Console.In.ReadToEnd();
                    stop.Set();
                });
                stop.Wait();
            }
            return 0;
        }
    }
}
