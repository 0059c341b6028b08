// Jobs J31 and J33-J35: the leaderboard, analytics and ads, music, progress kept across runs; and
// the rules they rest on: stage and star counts sent to the board, the rating bar's cap, the
// current player's highlight, the feature strings, the music clip of each scene and stage.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts logged out of the fake
	/// account.
	/// </summary>
	public ProgressTests() { FB.IsLoggedIn = false; }

	/// <summary>Coins and saved stars as won stages leave them, with the next stage reached.</summary>
	static void Progress(int score, params int[] stars)
	{
		helperscript.score = score;
		helperscript.UpdateToConfigValues();
		LastConfig c = helperscript.GetConfig();
		c.stars = stars;
		helperscript.SaveConfig(c);
		// The reached stage is one past the last starred stage: Progress(400, 3, 2, 1) reaches
		// stage 4, as J35 checks.
		helperscript.SaveAvailableStage(stars.Length + 1);
	}

	static string Title(bool free = false)
	{
		// The data folder is returned so TestGame.Restart can rerun the game on the same saved
		// progress.
		string dir = TestGame.Fresh(free);
		TestGame.Run("wait 2");
		return dir;
	}

	static string EnterName(string name)
	{
		// The string returned is the output of "show", which the tests search for messages and
		// board rows.
		return TestGame.Run("click configscript.LeaderBoard", "type InputField " + name, "click rankingscript.EnterName", "show");
	}

	/// <summary>
	/// The board and the hits are locked because the web servers use them from their own threads.
	/// </summary>
	static FirstEntry Entry() { lock (WebServers.Board) return WebServers.Board.First(e => e.UId == helperscript.GetUId()); }

	static bool Hit(Func<WebServers.Hit, bool> match)
	{
		// Hits arrive asynchronously, so this polls for up to 5000 ms and returns false if no
		// match arrives.
		return SpinWait.SpinUntil(() => { lock (WebServers.Hits) return WebServers.Hits.Any(match); }, 5000);
	}

	static AudioSource Music() { return singeltonscript.instance.audio; }

	[Fact]
	public void J31_LeaderboardTakesANameKeepsItsUIdThenUpdates()
	{
		string dir = Title();
		Application.internetReachability = NetworkReachability.NotReachable;
		// Reachability is restored in finally so that a failure here does not leave later steps
		// offline.
		try { TestGame.Run("click configscript.LeaderBoard", "frames 1"); }
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		Assert.Equal("Please Connect to internet", TestGame.Text("waitTimer"));
		Assert.Equal(0, Application.loadedLevel);
		// An empty name and a player with no progress are both refused, and no UId is given out.
		Assert.Contains("extMsg: Please Enter Your Name!", TestGame.Run("click configscript.LeaderBoard", "click rankingscript.EnterName", "show"));
		Assert.Contains("extMsg: Please play the game first", EnterName("Ann31"));
		Assert.Equal(0, helperscript.GetUId());

		Progress(40, 3);
		string board = EnterName("Ann31");
		Assert.True(helperscript.GetUId() > 0);
		Assert.Equal(helperscript.GetUId(), PlayerPrefs.GetInt("UId"));
		Assert.Matches(@"name\d+: Ann31", board);
		Assert.Contains("highlighted", board);
		Assert.Null(GameObject.Find("NameCanvas"));
		// The entry is stored under the kept clientID GUID.
		Assert.Equal(Guid.Parse(PlayerPrefs.GetString("clientID")), Entry().Guid);

		Progress(90, 3, 2);
		WebServers.Stop();
		// Restarting both servers and the game shows that the kept UId is used to update the
		// entry, with no name form, to 90 coins and 2 stages.
		WebServers.Start();
		TestGame.Restart(dir);
		TestGame.Run("wait 2", "click configscript.LeaderBoard", "frames 2");
		Assert.Null(GameObject.Find("NameCanvas"));
		Assert.Equal(90, Entry().Score);
		Assert.Equal(2, Entry().Stages);
		TestGame.Run("escape", "frames 1");
		Assert.Equal(0, Application.loadedLevel);

		Title();
		Progress(60, 3);
		board = EnterName("Bob31");
		// After a new fresh start, Bob with 60 coins is listed below Ann with 90.
		Assert.Matches(@"name\d+: Ann31(.|\n)*name\d+: Bob31", board);
	}

	[Fact]
	public void J31_ServerMessageReopensTheFormAndDragScrollsTheTopList()
	{
		Title();
		// A UId unknown to the board brings back the server message and reopens the name form.
		helperscript.SetUId(99999);
		Assert.Contains("extMsg: Player not found", TestGame.Run("click configscript.LeaderBoard", "frames 2", "show"));
		Assert.NotNull(GameObject.Find("NameCanvas"));

		FirstEntry[] others = Enumerable.Range(1, 9).Select(i => new FirstEntry { UId = 90000 + i, Name = "Top" + i, Score = 10000000 - i }).ToArray();
		lock (WebServers.Board) WebServers.Board.AddRange(others);
		try
		{
			helperscript.SetUId(0);
			TestGame.Run("load 10", "frames 2");
			Assert.Equal("Top1", TestGame.Text("name1"));
			// With nine top entries, dragging up by 1 shifts the list one row: name1 becomes Top2
			// and name7 becomes Top8; dragging back restores it.
			TestGame.Run("touch 0 0", "drag 0 1", "frames 1", "release");
			Assert.Equal("Top2", TestGame.Text("name1"));
			Assert.Equal("Top8", TestGame.Text("name7"));
			TestGame.Run("touch 0 1", "drag 0 0", "frames 1", "release");
			Assert.Equal("Top1", TestGame.Text("name1"));
		}
		finally { lock (WebServers.Board) WebServers.Board.RemoveAll(e => others.Contains(e)); }
	}

	[Fact]
	public void J31_FacebookLoginEntersTheFirstName()
	{
		string account = FB.Account;
		FB.Account = "3101:Carol Smith";
		try
		{
			Title();
			Progress(40, 2);
			TestGame.Run("click configscript.LeaderBoard", "frames 2", "click rankingscript.FBLog", "frames 2");
			Assert.True(helperscript.GetUId() > 0);
			// Only the first word of "Carol Smith" is used as the name.
			Assert.Equal("Carol", Entry().Name);
			Assert.Equal("Carol", PlayerPrefs.GetString("FBName"));
		}
		finally { FB.Account = account; FB.IsLoggedIn = false; }
	}

	[Fact]
	public void J33_HitsCarryTheKeptClientIdAndAdsEndAsSet()
	{
		Title(free: true);
		string cid = PlayerPrefs.GetString("clientID");
		Assert.True(Guid.TryParse(cid, out _));
		Assert.True(Hit(h => h.Fields["cid"] == cid && h.Fields["t"] == "screenview" && h.Fields["cd"] == "Title" && h.Fields["cd1"] == "play"));

		TestGame.Run("click titlescript.GetFeatures", "wait 1", "click marketscript.ShowAds", "frames 1");
		// The score starts at 0, so the ad gives exactly 300.
		Assert.Equal(300, helperscript.score);
		Assert.Equal(1, PlayerPrefs.GetInt("adWatcher"));
		Assert.Contains(UnityAnalytics.Events, e => e.StartsWith("Watching Ad {"));
		Assert.True(Hit(h => h.Fields["cid"] == cid && h.Fields["cd"] == "Watching Ad"));

		// With SkipAds set, a skipped ad gives no coins, and only the skip is reported.
		Advertisement.SkipAds = true;
		try { TestGame.Run("load 9", "frames 1", "click marketscript.ShowAds", "frames 1"); }
		finally { Advertisement.SkipAds = false; }
		Assert.Equal(300, helperscript.score);
		Assert.True(Hit(h => h.Fields["cid"] == cid && h.Fields["cd"] == "Video was skipped - Do NOT reward the player"));
	}

	[Fact]
	public void J34_OneMusicPlayerLivesAcrossScenesFollowingTheSettings()
	{
		Title();
		AudioSource music = Music();
		Assert.Equal("drm", music.clip.name);
		Assert.Equal(0.3f, music.volume);
		TestGame.Run("click titlescript.Options", "wait 2", "click configscript.Sound");
		Assert.Equal(0f, music.volume);
		TestGame.Run("click configscript.Sound");
		Assert.True(music.volume > 0);

		AudioSource click = GameObject.Find("click").GetComponent<AudioSource>();
		// The click sound is stopped first, so turning effects off leaves it silent and turning
		// them back on makes it play.
		click.Stop();
		TestGame.Run("click configscript.SoundEffect");
		Assert.False(click.isPlaying);
		TestGame.Run("click configscript.SoundEffect");
		Assert.True(click.isPlaying);

		helperscript.SaveAvailableStage(2);
		TestGame.Run("click titlescript.Menu", "click titlescript.Play", "wait 1", "click middleLayerscript.DesertStages",
			"click middleLayerscript.StartStage", "wait 1", "touch 2.6 2.45", "release", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		// The same AudioSource survives into scene 1, and exactly one singeltonscript object
		// exists there.
		Assert.Same(music, Music());
		Assert.Single(Engine.SceneObjects, o => o.GetComponent<singeltonscript>() != null);
		Assert.Equal("Bounce&Bang", music.clip.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void J35_ProgressSurvivesARestartOnTheSameDataFolder()
	{
		string dir = Title();
		Progress(400, 3, 2, 1);
		// Shots2 costs 300, leaving the 100 checked after the restart. Sound is turned off, turret
		// speed is set to 2.5, and NeverAsk makes GetRated read 2.
		TestGame.Run("click titlescript.GetShots2", "click titlescript.Options", "wait 2", "click configscript.Sound",
			"click configscript.OnValueChanged 2.5", "click titlescript.Menu", "click titlescript.NeverAsk");

		TestGame.Restart(dir);
		TestGame.Run("wait 2");
		Assert.Equal("100", helperscript.GetButtonText("urScore"));
		Assert.Equal(new[] { 3, 2, 1 }, helperscript.GetConfig().stars);
		Assert.Equal(1, helperscript.GetFeatures(true).CountShots2);
		Assert.False(helperscript.music);
		Assert.Equal(0f, Music().volume);
		Assert.Equal(2.5f, helperscript.cannConn.turretSpeed);
		helperscript.GetTotalStageCount();
		// Three starred stages make 4 reached; stage counts are loaded first.
		Assert.Equal(4, helperscript.GetAvailableStage());
		Assert.Equal(2, helperscript.GetRated());
		Assert.Equal(62, helperscript.GetVersion());
		Assert.Equal(1, helperscript.PlayCount());
		Assert.Equal(WebServers.GeoPlace, PlayerPrefs.GetString("cicocd"));
	}

	/// <summary>
	/// Stages counts only the leading run of starred stages and stops at the first 0: 3,2,0,1 gives
	/// 2. Stars is the sum of all entries: 6.
	/// </summary>
	[Theory]
	[InlineData(new[] { 3, 2, 0, 1 }, 2, 6)]
	[InlineData(new[] { 0, 3, 3 }, 0, 6)]
	[InlineData(new[] { 1, 1, 1 }, 3, 3)]
	public void EntrySendsTheLeadingRunOfStarredStagesAndTheSumOfStars(int[] stars, int stages, int sum)
	{
		Title();
		Progress(50, stars);
		EnterName("Stars" + sum);
		Assert.Equal(stages, Entry().Stages);
		Assert.Equal(sum, Entry().Stars);
	}

	/// <summary>
	/// Width is 17 per point, up to 10 points: 4 gives 68, while 10 and 25 both give 170.
	/// </summary>
	[Theory]
	[InlineData(4, 68)]
	[InlineData(10, 170)]
	[InlineData(25, 170)]
	public void RatingBarIs17APointCappedAt10(double rating, float width)
	{
		TestGame.Fresh();
		TestGame.Run("load 10", "frames 2");
		Camera.main.GetComponent<rankingscript>().SetCell("tCell1", new RankUser { Name = "R", Rating = rating });
		Assert.Equal(width, GameObject.Find("rate1").transform.localScale.x, 3);
	}

	/// <summary>
	/// A row is highlighted only when the flag is set and its UId equals the kept 7; either one
	/// alone is not enough.
	/// </summary>
	[Theory]
	[InlineData(true, 7, true)]
	[InlineData(true, 8, false)]
	[InlineData(false, 7, false)]
	public void OwnRowIsHighlightedOnlyWithTheFlagAndTheKeptUId(bool isCurrentUser, int uid, bool highlighted)
	{
		TestGame.Fresh();
		TestGame.Run("load 10", "frames 2");
		helperscript.SetUId(7);
		Camera.main.GetComponent<rankingscript>().SetCell("tCell1", new RankUser { UId = uid, IsCurrentUser = isCurrentUser, Name = "H" });
		Assert.Equal(highlighted, GameObject.Find("tCell1").GetComponent<Image>().color != Color.white);
	}

	[Theory]
	[InlineData("shots2:3", "CountShots2", 3)]
	[InlineData("laser2:2", "CountLaser2", 2)]
	[InlineData("missile:4", "CountMissile", 4)]
	[InlineData("fireB:5", "CountFireB", 5)]
	[InlineData("laser", "Laser", true)]
	[InlineData("heavy", "IsHeavy", true)]
	[InlineData("orange", "IsOrange", true)]
	[InlineData("purple", "IsPurple", true)]
	[InlineData("laser2:2", "Laser", false)]
	public void FeatureStringsAreReadBackByGetFeatures(string saved, string property, object expected)
	{
		string dir = Title();
		LastConfig c = helperscript.GetConfig();
		c.features = new[] { saved };
		helperscript.SaveConfig(c);
		TestGame.Restart(dir);
		Assert.Equal(expected, typeof(Features).GetProperty(property).GetValue(helperscript.GetFeatures(true)));
	}

	/// <summary>
	/// In scene 1, stage 29 plays Bounce&amp;Bang and stage 30 plays jungle; scene 3 plays drm
	/// whatever the stage.
	/// </summary>
	[Theory]
	[InlineData(1, 29, "Bounce&Bang")]
	[InlineData(1, 30, "jungle")]
	[InlineData(3, 30, "drm")]
	public void MusicClipBySceneAndStage(int scene, int stage, string clip)
	{
		Title();
		helperscript.currentStageIndex = stage;
		// Scene 1 is loaded first, so the check of scene 3 also shows that the clip changes when a
		// scene is left.
		TestGame.Run("load 1", "wait 1", "load " + scene, "wait 1");
		Assert.Equal(clip, Music().clip.name);
		Assert.True(Music().isPlaying);
	}
}
