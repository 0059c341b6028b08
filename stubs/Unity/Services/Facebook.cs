// Stand-in for the Facebook SDK: global FB and FBResult; Facebook.FacebookDelegate,
// Facebook.HttpMethod and Facebook.MiniJSON.Json, with only the members the game's scripts call.
// No network: the logged-in account and its friends come from settings (FB.Account, FB.Friends),
// and callbacks are called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;
using Facebook;

public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FB
{
	// Settings: the account that logs in, "id:Name Surname" (env FB_ACCOUNT; none = login cancelled),
	// and its friends, "id:Name,id:Name" (env FB_FRIENDS; none = the invite dialog is cancelled).
	public static string Account = Environment.GetEnvironmentVariable("FB_ACCOUNT");
	public static string Friends = Environment.GetEnvironmentVariable("FB_FRIENDS");

	public static bool IsInitialized { get; set; }
	public static bool IsLoggedIn { get; set; }
	static int requests;
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static string[] Split(string entry)
	{
		int c = entry.IndexOf(':');
		return c < 0 ? new[] { entry.Trim(), entry.Trim() } : new[] { entry.Substring(0, c).Trim(), entry.Substring(c + 1).Trim() };
	}

	static List<string[]> FriendList()
	{
		return (Friends ?? "").Split(',').Where(f => f.Trim().Length > 0).Select(Split).ToList();
	}

	static void Answer(string call, FacebookDelegate callback, FBResult result)
	{
		Console.WriteLine("facebook: " + call + " -> " + (result.Error != null ? "error " + result.Error : result.Text));
		if (callback != null) callback(result);
	}

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		Console.WriteLine("facebook: init");
		if (onInitComplete != null) onInitComplete();
	}

	public static void ActivateApp()
	{
		Console.WriteLine("facebook: activate app");
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = !string.IsNullOrWhiteSpace(Account);
		var reply = new Dictionary<string, object> { { "is_logged_in", IsLoggedIn } };
		if (!IsLoggedIn) reply["cancelled"] = true;
		Answer("login " + scope, callback, new FBResult(JsonSerializer.Serialize(reply, jsonOptions)));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		int q = query.IndexOf('?');
		string path = q < 0 ? query : query.Substring(0, q);
		string fields = q < 0 ? "id,name" : query.Substring(q + 1).Split('&').Where(p => p.StartsWith("fields=")).Select(p => p.Substring(7)).FirstOrDefault() ?? "id,name";
		if (!IsLoggedIn) { Answer(query, callback, new FBResult("", "User is not logged in")); return; }
		if (method != HttpMethod.GET || path.TrimEnd('/') != "/me") { Answer(query, callback, new FBResult("", "Unsupported request: " + method + " " + path)); return; }
		string[] me = Split(Account);
		string[] names = me[1].Split(new[] { ' ' }, 2);
		var reply = new Dictionary<string, object> { { "id", me[0] } }; // the Graph API always sends the id
		foreach (string f in fields.Split(',').Select(f => f.Trim()))
		{
			if (f == "id") reply[f] = me[0];
			else if (f == "name") reply[f] = me[1];
			else if (f == "first_name") reply[f] = names[0];
			else if (f == "last_name" && names.Length > 1) reply[f] = names[1];
		}
		Answer(query, callback, new FBResult(JsonSerializer.Serialize(reply, jsonOptions)));
	}

	// The request dialog sends to the given ids, or else to every friend of the account;
	// with no one to send to it is cancelled.
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		if (!IsLoggedIn) { Answer("app request", callback, new FBResult("", "User is not logged in")); return; }
		IEnumerable<string> ids = to != null ? to : FriendList().Select(f => f[0]);
		if (excludeIds != null) ids = ids.Except(excludeIds);
		if (maxRecipients.HasValue) ids = ids.Take(maxRecipients.Value);
		string[] sent = ids.ToArray();
		var reply = new Dictionary<string, object>();
		if (sent.Length == 0) reply["cancelled"] = true;
		else { reply["request"] = (++requests).ToString(); reply["to"] = sent; }
		Answer("app request \"" + message + "\"", callback, new FBResult(JsonSerializer.Serialize(reply, jsonOptions)));
	}
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET }
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Parses JSON into Dictionary<string, object>, List<object>, long, double, string, bool or
		// null, as MiniJSON does; text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
