// Stand-in for the outside web servers the game calls: the connection check
// (clients3.google.com/generate_204), the game server at helperscript.GameServerAPI (GetVersion,
// GetTopTen, WholeEntry, UpdateEntry), the geo lookup (ip-api.com/json) and the analytics collect
// address. One HttpListener on a free loopback port, made the process's HTTP proxy, so the game's
// addresses stay as written; it answers requests from this machine only. The game server's board
// is kept in one file that every run and every data folder shares.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

public static class WebServers
{
	public class Hit
	{
		public string Method, Url;
		public Dictionary<string, string> Fields;
		public override string ToString() { return Method + " " + Url + " " + string.Join("&", Fields.Select(f => f.Key + "=" + f.Value)); }
	}

	// Settings: the version and message GetVersion answers (env SERVER_VERSION, SERVER_MESSAGE),
	// the place ip-api.com answers, "City;Country;CC" (env GEO_PLACE).
	public static int Version = int.TryParse(Environment.GetEnvironmentVariable("SERVER_VERSION"), out int v) ? v : 62;
	public static string Message = Environment.GetEnvironmentVariable("SERVER_MESSAGE") ?? "A new version is available.";
	public static string GeoPlace = Environment.GetEnvironmentVariable("GEO_PLACE") ?? "London;United Kingdom;GB";
	// Setting: the game server's board file (env SERVER_BOARD), outside any data folder.
	public static string BoardFile = Environment.GetEnvironmentVariable("SERVER_BOARD")
		?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "bnb-server", "board.json");

	// The game server's board (keyed by UId) and every other request (analytics hits and the rest).
	public static readonly List<FirstEntry> Board = new List<FirstEntry>();
	public static readonly List<Hit> Hits = new List<Hit>();

	static HttpListener listener;
	static IWebProxy oldProxy, oldWebProxy;

	// Reads the board from its file, starts the service on a free port and makes it the process's HTTP proxy.
	public static void Start()
	{
		if (listener != null) return;
		lock (Board)
		{
			Board.Clear();
			if (File.Exists(BoardFile)) Board.AddRange(JsonSerializer.Deserialize<List<FirstEntry>>(File.ReadAllText(BoardFile)));
		}
		int port = 0;
		for (int tries = 0; listener == null; tries++)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var l = new HttpListener();
			// A proxied request carries the absolute address of its host, which only a wildcard host matches.
			l.Prefixes.Add("http://*:" + port + "/");
			try { l.Start(); listener = l; }
			catch (HttpListenerException) { if (tries > 5) throw; }
		}
		HttpListener running = listener;
		Task.Run(async () =>
		{
			while (running.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await running.GetContextAsync(); } catch { break; }
				_ = Task.Run(() => Serve(ctx));
			}
		});
		// WebClient takes WebRequest.DefaultWebProxy, which copies HttpClient.DefaultProxy once only.
		oldProxy = HttpClient.DefaultProxy;
		oldWebProxy = WebRequest.DefaultWebProxy;
		HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/");
	}

	public static void Stop()
	{
		if (listener == null) return;
		HttpClient.DefaultProxy = oldProxy;
		WebRequest.DefaultWebProxy = oldWebProxy;
		listener.Close();
		listener = null;
	}

	static void Serve(HttpListenerContext ctx)
	{
		HttpListenerRequest req = ctx.Request;
		int status = 200;
		string body = "", type = "text/plain";
		try
		{
			Uri url;
			if (!Uri.TryCreate(req.RawUrl, UriKind.Absolute, out url)) url = new Uri("http://" + req.UserHostName + req.RawUrl);
			Dictionary<string, string> fields = Form(url.Query.TrimStart('?'));
			if (req.HasEntityBody)
				using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
					foreach (var f in Form(r.ReadToEnd())) fields[f.Key] = f.Value;
			Uri api = new Uri(helperscript.GameServerAPI);
			string path = url.AbsolutePath;
			if (!IPAddress.IsLoopback(req.RemoteEndPoint.Address)) status = 403;
			else if (url.Host == "clients3.google.com" && path == "/generate_204") status = 204;
			else if (url.Host == "ip-api.com" && path.StartsWith("/json"))
			{
				string[] p = (GeoPlace + ";;").Split(';');
				body = JsonSerializer.Serialize(new { status = "success", country = p[1], countryCode = p[2], city = p[0], query = "127.0.0.1" },
					new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
				type = "application/json";
			}
			else if (url.Host == api.Host && path.StartsWith(api.AbsolutePath, StringComparison.OrdinalIgnoreCase))
			{
				body = GameServer(path.Substring(api.AbsolutePath.Length), fields) ?? "";
				if (body.Length == 0) status = 404; else type = "application/xml";
			}
			else
			{
				var hit = new Hit { Method = req.HttpMethod, Url = url.GetLeftPart(UriPartial.Path), Fields = fields };
				lock (Hits) Hits.Add(hit);
				Console.WriteLine("hit: " + hit);
			}
		}
		catch (Exception e) { status = 500; body = e.Message; }
		try
		{
			ctx.Response.StatusCode = status;
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			if (status != 204)
			{
				ctx.Response.ContentType = type + "; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			ctx.Response.Close();
		}
		catch (Exception) { ctx.Response.Abort(); }
	}

	static Dictionary<string, string> Form(string s)
	{
		var d = new Dictionary<string, string>();
		foreach (string pair in s.Split('&').Where(p => p.Length > 0))
		{
			int eq = pair.IndexOf('=');
			d[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return d;
	}

	static int Int(Dictionary<string, string> f, string key)
	{
		double d;
		string s;
		return f.TryGetValue(key, out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)Math.Round(d) : 0;
	}

	static string GameServer(string call, Dictionary<string, string> f)
	{
		switch (call.ToLowerInvariant())
		{
			case "getversion":
				return helperscript.GetXMLFromObject(new DataTransfer<GameVersion> { Data = new GameVersion { Id = 1, CurrentVersion = Version, Message = Message } });
			case "gettopten":
				return Reply(Int(f, "uid"), null);
			case "wholeentry":
			case "updateentry":
				lock (Board)
				{
					bool whole = call.ToLowerInvariant() == "wholeentry";
					FirstEntry e = whole ? null : Board.FirstOrDefault(b => b.UId == Int(f, "UId"));
					string name;
					if (whole && (!f.TryGetValue("Name", out name) || name.Trim().Length == 0))
						return Reply(0, "Please enter a name.");
					if (!whole && e == null)
						return Reply(0, "Player not found, please enter your name.");
					if (whole)
					{
						e = new FirstEntry { Name = f["Name"].Trim(), UId = Board.Count == 0 ? 1 : Board.Max(b => b.UId) + 1 };
						Board.Add(e);
						e.LLimit = Int(f, "LLimit");
						e.TSpeed = Int(f, "TSpeed");
					}
					Guid g;
					if (f.ContainsKey("Guid") && Guid.TryParse(f["Guid"], out g)) e.Guid = g;
					e.Score = Int(f, "Score");
					e.BallCount = Int(f, "BallCount");
					e.Version = Int(f, "Version");
					e.Stages = Int(f, "Stages");
					e.Stars = Int(f, "Stars");
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(BoardFile)));
					File.WriteAllText(BoardFile, JsonSerializer.Serialize(Board));
					return Reply(e.UId, null);
				}
			default:
				return null;
		}
	}

	// The board ranked by score: the top ten, and the rows around the asking player, flagged.
	static string Reply(int uid, string msg)
	{
		var ws = new WorldScore { UId = uid, Msg = msg, TopTen = new List<RankUser>(), CurrentUserList = new List<RankUser>() };
		lock (Board)
		{
			List<RankUser> ranked = Board.OrderByDescending(e => e.Score).ThenBy(e => e.UId).Select((e, i) => new RankUser
			{
				UId = e.UId, Name = e.Name, Score = e.Score, RankScore = e.Score, Rank = i + 1, Stars = e.Stars, Stages = e.Stages,
				IsCurrentUser = e.UId == uid, Rating = e.Stages > 0 ? Math.Round(e.Stars * 10.0 / (3 * e.Stages), 1) : 0
			}).ToList();
			if (msg == null)
			{
				ws.TopTen = ranked.Take(10).ToList();
				int me = ranked.FindIndex(r => r.IsCurrentUser);
				if (me >= 0) ws.CurrentUserList = ranked.Skip(Math.Max(0, me - 1)).Take(me == 0 ? 2 : 3).ToList();
			}
		}
		var reply = new DataTransfer<WorldScore> { Data = ws };
		if (msg != null) { reply.IsSuccess = false; reply.Errors = new[] { msg }; }
		return helperscript.GetXMLFromObject(reply);
	}
}
