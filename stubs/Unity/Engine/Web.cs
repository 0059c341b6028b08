// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (and so its default proxy) on a
// background task; the coroutine waiting on it resumes when it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW
	{
		static HttpClient Client() { return new HttpClient { Timeout = TimeSpan.FromSeconds(10) }; }
		readonly Task task;
		public string text { get; private set; }
		public string error { get; private set; }
		/// <summary>The request ends within the frame a coroutine waits on it (frames run faster than real time).</summary>
		internal bool Finish() { task.Wait(); return true; }
		public Texture2D texture { get { return new Texture2D(8, 8); } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await Client().GetAsync(url)
						: await Client().PostAsync(url, new FormUrlEncodedContent(form.fields));
					text = await r.Content.ReadAsStringAsync();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; text = ""; }
			});
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
