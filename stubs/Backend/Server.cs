// Stand-in for the game's server (not the real one): a small HTTP server on 127.0.0.1 answering
// the endpoints the game calls, in the formats it parses, keeping accounts in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace Backend
{
    public class Account
    {
        public string email;
        public string password;
        public int gamesPlayed, gamesWon, timesDestroyed, shotsFired, bombsDropped, planesDestroyed, carriersDestroyed, bombsHit;
        public int experience;
        public int killZombie, killSoldier, totalDeath, gamesLost;

        [JsonIgnore]
        public string Name { get { return email.Split('@')[0]; } }
        [JsonIgnore]
        public int Kills { get { return planesDestroyed; } }

        /// <summary>
        /// The game's rule: level n needs BaseExp × n experience.
        /// </summary>
        [JsonIgnore]
        public int Level
        {
            get
            {
                int level = 1, left = experience;
                while (Server.BaseExp * level <= left)
                {
                    left -= Server.BaseExp * level;
                    level++;
                }
                return level;
            }
        }
    }

    public class Server : IDisposable
    {
        public const int BaseExp = 1000;
        static readonly string[] Counters = { "gamesPlayed", "gamesWon", "timesDestroyed", "shotsFired", "bombsDropped", "planesDestroyed", "carriersDestroyed", "bombsHit" };

        readonly HttpListener listener = new HttpListener();
        readonly string file;
        readonly List<Account> accounts;
        readonly object gate = new object();

        public string Url { get; private set; }

        public Server(int port, string file)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.file = file;
            accounts = File.Exists(file) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(file)) : new List<Account>();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            string file = args.Length > 1 ? args[1] : "backend-accounts.json";
            using (var server = new Server(port, file))
            {
                Console.WriteLine("Game server stand-in on " + server.Url + ", accounts in " + file);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                string answer;
                lock (gate)
                {
                    answer = Answer(context.Request.Url.AbsolutePath.Split('/').Last(), form);
                    File.WriteAllText(file, JsonConvert.SerializeObject(accounts, Formatting.Indented));
                }
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "Not Found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        Account Find(string email)
        {
            return accounts.FirstOrDefault(a => a.email == email);
        }

        static int Number(string value)
        {
            return int.TryParse(value, out int n) ? n : 0;
        }

        string Answer(string endpoint, System.Collections.Specialized.NameValueCollection form)
        {
            string email = form["email"] ?? "";
            Account account = Find(email);
            switch (endpoint)
            {
                case "Register.php":
                    if (email.Length == 0 || account != null)
                        return "Error: that account already exists.";
                    accounts.Add(new Account { email = email, password = form["password"] ?? "" });
                    return "Success";
                case "Login.php":
                    if (account == null)
                        return "Username is invalid;";
                    return account.password == form["password"] ? "Username is valid;Password is valid;" : "Username is valid;Password is invalid;";
                case "PostStatistics.php":
                    if (account == null)
                        return "Error: no such account.";
                    foreach (string counter in Counters)
                    {
                        var field = typeof(Account).GetField(counter);
                        field.SetValue(account, Math.Max((int)field.GetValue(account), Number(form[counter])));
                    }
                    return email + ";" + string.Join(";", Counters.Select(c => typeof(Account).GetField(c).GetValue(account)));
                case "GetExp.php":
                    return account == null ? "Error: no such account." : email + ";" + account.experience;
                case "IncrementExperiencePoints.php":
                    if (account == null)
                        return "Error: no such account.";
                    account.experience = Math.Max(account.experience, (int)Math.Floor(double.Parse(form["experience"] ?? "0", System.Globalization.CultureInfo.InvariantCulture)));
                    return "Success";
                case "SetSpStats.php":
                    if (account == null)
                        return "Error: no such account.";
                    if (form["KillSoldier"] != null)
                        account.killSoldier = Number(form["KillSoldier"]);
                    if (form["TotalDeath"] != null)
                        account.totalDeath = Number(form["TotalDeath"]);
                    return email + ";" + account.killZombie + ";" + account.killSoldier + ";" + account.totalDeath + ";" + account.gamesLost;
                case "GetLeaderboard.php":
                    return Leaderboard(form["leaderboardID"]);
                case "Recover.php":
                    return account == null ? "Error: no such account." : "Success";
                case "getposition.php":
                    int place = Ranked().FindIndex(a => a.email == form["username"]);
                    return (place + 1).ToString();
                case "getbest.php":
                    return Ranking(Ranked());
                case "getworst.php":
                    return Ranking(Enumerable.Reverse(Ranked()).ToList());
            }
            return null;
        }

        /// <summary>
        /// Best first: the highest level, then the most kills.
        /// </summary>
        List<Account> Ranked()
        {
            return accounts.OrderByDescending(a => a.Level).ThenByDescending(a => a.Kills).ToList();
        }

        static string Ranking(List<Account> list)
        {
            var records = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                Account a = list[i];
                records.Append((i + 1) + ";" + a.Level + ";" + a.Name + ";" + a.Kills + ";" + a.timesDestroyed + ";" + a.gamesLost + "|");
            }
            return records.ToString();
        }

        string Leaderboard(string id)
        {
            IEnumerable<string> records;
            switch (id)
            {
                case "KDR":
                    records = accounts.OrderByDescending(a => a.timesDestroyed == 0 ? a.Kills : (double)a.Kills / a.timesDestroyed).Select(a => a.email + ";" + a.Kills + ";" + a.timesDestroyed + ";" + a.experience + ";" + a.gamesPlayed);
                    break;
                case "WLR":
                    records = accounts.OrderByDescending(a => a.gamesWon).Select(a => a.email + ";" + a.gamesPlayed + ";" + a.gamesWon + ";" + a.experience + ";" + a.gamesLost);
                    break;
                case "Sp":
                case "Sp1":
                case "Sp2":
                    records = accounts.OrderByDescending(a => a.killSoldier).Select(a => a.email + ";" + a.killZombie + ";" + a.killSoldier + ";" + a.totalDeath + ";" + a.gamesLost);
                    break;
                default:
                    return "Error: The leaderboard ID you specified does not exist.";
            }
            return string.Concat(records.Select(r => r + " "));
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
