// Stand-in for the game's web server (not available here): answers the client's calls over HTTP
// on the loopback address and keeps each session's player in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Commands are POSTed forms carrying the session; answers are JSON objects. A refused
    /// command answers a 4xx status with {"error": reason}. Requests are served one at a time.
    /// </summary>
    public sealed class GameServerHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
        private readonly Dictionary<string, Func<Player, NameValueCollection, object>> _commands;

        /// <summary>The game's shipped data, which the server shares with the client.</summary>
        private static readonly string DataDirectory = Path.Combine(AppContext.BaseDirectory, "Resources", "Data");

        public string Url { get; }

        /// <summary>The game's static data (templates, prices), as the client loads it.</summary>
        internal readonly JObject Static = Read("GameStaticData") ?? new JObject();

        private GameServerHost(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            _commands = Commands.For(this);
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        /// <summary>Listens on 127.0.0.1 at the port given, or at a free one for 0.</summary>
        public static GameServerHost Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            return new GameServerHost(port);
        }

        /// <summary>A new player, as the game's new-player data describes it, with a new session.</summary>
        public Player AddPlayer()
        {
            var player = new Player(Read("NewPlayerUser"), Read("NewPlayerData"));
            lock (_players)
            {
                _players[player.Session] = player;
            }

            return player;
        }

        private static JObject Read(string name)
        {
            var path = Path.Combine(DataDirectory, name + ".json");
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }

        internal Player FindById(string id)
        {
            lock (_players)
            {
                return _players.Values.FirstOrDefault(p => p.Id == id);
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var status = 200;
            object body;
            try
            {
                if (context.Request.HttpMethod != "POST")
                {
                    throw new Refusal("commands are POSTed", 405);
                }

                if (!_commands.TryGetValue(context.Request.Url.AbsolutePath, out var command))
                {
                    throw new Refusal("unknown command", 404);
                }

                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                Player player;
                lock (_players)
                {
                    _players.TryGetValue(form["session"] ?? "", out player);
                }

                if (player == null)
                {
                    throw new Refusal("unknown session", 403);
                }

                lock (player)
                {
                    body = command(player, form);
                }
            }
            catch (Refusal refusal)
            {
                status = refusal.Status;
                body = new { error = refusal.Message };
            }

            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
            _thread.Join();
        }
    }

    internal sealed class Refusal : Exception
    {
        public readonly int Status;

        public Refusal(string reason, int status = 400) : base(reason)
        {
            Status = status;
        }
    }
}
