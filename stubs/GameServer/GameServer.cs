// Stand-in for the game's web back end (setget.php): gold balances and teams, kept in memory, served over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener;
        private readonly object sync = new object();
        private readonly Dictionary<string, int> gold = new Dictionary<string, int>();
        private readonly Dictionary<string, string> teamCreator = new Dictionary<string, string>(); // team -> creator device
        private readonly Dictionary<string, string> teamOf = new Dictionary<string, string>();      // device -> team

        public string Url { get; }

        private Server(HttpListener listener, string url)
        {
            this.listener = listener;
            Url = url;
            Task.Run(AcceptLoop);
        }

        public static Server Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                string url = "http://127.0.0.1:" + port;
                var listener = new HttpListener();
                listener.Prefixes.Add(url + "/");
                try
                {
                    listener.Start();
                    return new Server(listener, url);
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    listener.Close();
                }
            }
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); }
            catch (ObjectDisposedException) { }
        }

        public int Gold(string device)
        {
            lock (sync) return gold.TryGetValue(device, out int g) ? g : 0;
        }

        public void SetGold(string device, int gold)
        {
            lock (sync) this.gold[device] = gold;
        }

        public string TeamOf(string device)
        {
            lock (sync) return teamOf.TryGetValue(device, out string team) ? team : "";
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);

                string answer;
                lock (sync)
                    answer = Handle(form["TypeOper"] ?? "", form["IdDevice"] ?? "", form["TeamName"] ?? "", form["NumGold"]);

                context.Response.StatusCode = answer == null ? 400 : 200;
                context.Response.ContentType = "text/plain; charset=utf-8";
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "Unknown operation");
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // client went away or the server was stopped
            }
        }

        // Called under the lock; null means an unknown operation.
        private string Handle(string op, string device, string team, string numGold)
        {
            teamOf.TryGetValue(device, out string myTeam);
            switch (op)
            {
                case "GetGold":
                    return Gold(device).ToString(CultureInfo.InvariantCulture);
                case "SelGold":
                    int.TryParse(numGold, NumberStyles.Integer, CultureInfo.InvariantCulture, out int delta);
                    gold[device] = Gold(device) + delta;
                    return gold[device].ToString(CultureInfo.InvariantCulture);
                case "GetSkins":
                    return "";
                case "FindMyTeam":
                    return myTeam ?? "";
                case "TestAdmin":
                    return teamCreator.TryGetValue(team, out string creator) && creator == device ? "Admin" : "";
                case "CreateTeam":
                    if (team == "") return "Enter the team name!";
                    if (teamCreator.ContainsKey(team)) return "The team name is taken!";
                    if (myTeam != null) return "You are already in a team!";
                    teamCreator[team] = device;
                    teamOf[device] = team;
                    return "The team created!";
                case "NUC":
                    if (!teamCreator.ContainsKey(team)) return "The team not found!";
                    teamOf[device] = team;
                    return "You joined the team [" + team + "]!";
                case "DeleteUser":
                    if (myTeam == null) return "The player is not in a team!";
                    teamOf.Remove(device);
                    return "The player removed from the team!";
                case "LeaveTeam":
                    if (myTeam == null) return "You are not in a team!";
                    if (teamCreator.TryGetValue(myTeam, out string owner) && owner == device)
                    {
                        teamCreator.Remove(myTeam);
                        foreach (string member in teamOf.Where(p => p.Value == myTeam).Select(p => p.Key).ToList())
                            teamOf.Remove(member);
                        return "The team removed!";
                    }
                    teamOf.Remove(device);
                    return "You left the team!";
                default:
                    return null;
            }
        }
    }
}
