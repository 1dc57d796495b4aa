// Stands in for the game's ranking server (weekly cups, trophies, cartoon names): HTTP on 127.0.0.1 only,
// everything kept in memory. Start it with `dotnet run --project stubs/RankingServer -- PORT`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace RankingServer
{
	/// <remarks>
	/// Weeks run Monday to Monday, numbered from 1 = the week the server started in; every week has the same
	/// series (one a cup) on the week's track. Scores keep each player's best time per week and serie. When a
	/// week ends, the first three of each serie win a trophy and a reward (handed out once).
	/// Requests (the player is the `user` id, shown under `name`):
	///   GET /                                 200 (connectivity probe)
	///   GET /ranking (week, serie, from, count)  the week's dates, track ("trace") and series' times; no week = this
	///                                          week, serie 0 = all, from 1-based, count 0 = all
	///   POST /score (user, name, serie, time)  keeps the best time of this week
	///   GET /rewards (user), /trophies (user), /trophyranking, /names
	///   POST /admin/closeweek                  the stand-in's own control: moves its clock to the next week
	/// </remarks>
	public sealed class RankingServer
	{
		public readonly string[] SerieIds = { "T0", "T1", "T2", "T3", "T4", "T5", "T6" };
		public const int Tracks = 4;
		public readonly List<string> NameWords = new List<string> { "Captain", "Turbo", "Rocket", "Mighty", "Tiny", "Speedy",
			"Bouncy", "Banana", "Thunder", "Pickle", "Noodle", "Comet", "Wobbly", "Sparkle", "Muddy", "Zoom" };

		readonly DateTime start;
		TimeSpan shift;
		int settled = 1;
		readonly Dictionary<(int week, int serie), Dictionary<string, float>> times = new Dictionary<(int, int), Dictionary<string, float>>();
		readonly Dictionary<string, string> names = new Dictionary<string, string>();
		readonly Dictionary<string, int[]> trophies = new Dictionary<string, int[]>();
		readonly Dictionary<string, List<object>> rewards = new Dictionary<string, List<object>>();
		TcpListener listener;

		public RankingServer()
		{
			var today = DateTime.Now.Date;
			start = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
		}

		DateTime Now { get { return DateTime.Now + shift; } }
		public int Week { get { lock (times) return (int)((Now - start).TotalDays / 7) + 1; } }

		/// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(Serve);
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>Moves the server's clock to the start of the next week, which ends this one.</summary>
		public void CloseWeek()
		{
			lock (times) shift += start.AddDays(7 * Week) - Now;
		}

		async Task Serve()
		{
			while (true)
			{
				TcpClient c;
				try { c = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(c));
			}
		}

		/// <summary>One HTTP/1.1 request a connection: request line, headers, a Content-Length body.</summary>
		void Handle(TcpClient c)
		{
			using (c)
			using (var s = c.GetStream())
			{
				var r = new StreamReader(s, Encoding.ASCII);
				var line = (r.ReadLine() ?? "").Split(' ');
				if (line.Length < 2) return;
				string h;
				int length = 0;
				while (!string.IsNullOrEmpty(h = r.ReadLine()))
					if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(h.Substring(15).Trim());
				var body = new char[length];
				for (int n = 0, k = 1; n < length && k > 0; n += k) k = r.Read(body, n, length - n);
				var target = line[1].Split('?', 2);
				int status = 200;
				string text;
				try { lock (times) text = Answer(line[0] + " " + target[0].TrimEnd('/'), Args((target.Length > 1 ? target[1] : "") + "&" + new string(body))); }
				catch (Exception e) { status = 400; text = e.Message; }
				if (text == null) { status = 404; text = "not found"; }
				var bytes = Encoding.UTF8.GetBytes(text);
				s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request")
					+ "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
				s.Write(bytes);
			}
		}

		static Dictionary<string, string> Args(string q)
		{
			var a = new Dictionary<string, string>();
			foreach (var p in q.Split('&').Where(p => p.Length > 0).Select(p => p.Split('=', 2)))
				a[WebUtility.UrlDecode(p[0])] = p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "";
			return a;
		}

		static int Int(Dictionary<string, string> a, string key, int def)
		{
			string v;
			return a.TryGetValue(key, out v) && v.Length > 0 ? int.Parse(v, CultureInfo.InvariantCulture) : def;
		}

		static string User(Dictionary<string, string> a)
		{
			string u;
			if (!a.TryGetValue("user", out u) || u.Length == 0) throw new ArgumentException("no user");
			return u;
		}

		static string Json(object o) { return JsonSerializer.Serialize(o); }
		static string Date(DateTime d) { return d.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture); }

		string Answer(string request, Dictionary<string, string> a)
		{
			Settle();
			string user;
			switch (request)
			{
				case "GET ":
					return "ok";
				case "GET /ranking":
					int week = Int(a, "week", Week), serie = Int(a, "serie", 0), from = Math.Max(Int(a, "from", 1), 1), count = Int(a, "count", 0);
					var series = Enumerable.Range(1, SerieIds.Length).Where(s => serie == 0 || s == serie).Select(s => new {
						serie = s, users = Ranked(week, s).Skip(from - 1).Take(count > 0 ? count : int.MaxValue)
							.Select(u => new { userId = u.Key, userName = names[u.Key], time = u.Value }).ToList() });
					return Json(new {
						tournament = new { week, currentDate = Date(Now), finishDate = Date(start.AddDays(7 * week)) },
						trace = (week - 1) % Tracks + 1,
						series = new[] { series.ToList() } });
				case "POST /score":
					user = User(a);
					int sn = Int(a, "serie", 0);
					if (sn < 1 || sn > SerieIds.Length) throw new ArgumentException("no such serie");
					float time = float.Parse(a["time"], CultureInfo.InvariantCulture);
					names[user] = a.TryGetValue("name", out var n) && n.Length > 0 ? n : user;
					Dictionary<string, float> t;
					if (!times.TryGetValue((Week, sn), out t)) times[(Week, sn)] = t = new Dictionary<string, float>();
					float old;
					if (!t.TryGetValue(user, out old) || time < old) t[user] = time;
					return Json(new { week = Week, serie = sn, time = t[user] });
				case "GET /rewards":
					user = User(a);
					List<object> mine;
					rewards.Remove(user, out mine);
					return Json(new { rewards = mine ?? new List<object>() });
				case "GET /trophies":
					int[] won;
					trophies.TryGetValue(User(a), out won);
					return Json(new { trophies = Enumerable.Range(1, SerieIds.Length).Select(s => new { Serie = s, number = won == null ? 0 : won[s - 1] }) });
				case "GET /trophyranking":
					return Json(new { ranking = trophies.Select(p => new { username = names[p.Key], trophies = p.Value.Sum() })
						.OrderByDescending(p => p.trophies).ToList() });
				case "GET /names":
					return "<DATAPACKET><ROWDATA>" + string.Concat(NameWords.Select(w => "<ROW>" + WebUtility.HtmlEncode(w) + "</ROW>")) + "</ROWDATA></DATAPACKET>";
				case "POST /admin/closeweek":
					CloseWeek();
					Settle();
					return Json(new { week = Week });
			}
			return null;
		}

		IEnumerable<KeyValuePair<string, float>> Ranked(int week, int serie)
		{
			Dictionary<string, float> t;
			return times.TryGetValue((week, serie), out t) ? t.OrderBy(u => u.Value) : Enumerable.Empty<KeyValuePair<string, float>>();
		}

		/// <summary>Ends the weeks that are over: the first three of each serie get a trophy and a reward.</summary>
		void Settle()
		{
			for (; settled < Week; settled++)
			{
				rewards.Clear();
				for (int s = 1; s <= SerieIds.Length; s++)
				{
					int place = 0;
					foreach (var u in Ranked(settled, s).Take(3))
					{
						if (!trophies.ContainsKey(u.Key)) trophies[u.Key] = new int[SerieIds.Length];
						trophies[u.Key][s - 1]++;
						if (!rewards.ContainsKey(u.Key)) rewards[u.Key] = new List<object>();
						rewards[u.Key].Add(new { id = SerieIds[s - 1], serie = s, position = ++place });
					}
				}
			}
		}

		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: RankingServer PORT");
				return 2;
			}
			var server = new RankingServer();
			server.Start(port);
			Console.WriteLine("ranking server on http://127.0.0.1:" + port + "/ (week " + server.Week + "); Ctrl+C stops it");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
