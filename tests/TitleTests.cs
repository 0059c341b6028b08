// Jobs J1-J9 on the title (scene 0), and the rules they rest on: the refill rule, the 300-coin
// prices, the rating state moves, the survey's empty answers, the version check.
using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// Reads a button's caption through helperscript, so tests check what the player sees rather
	/// than an internal flag.
	/// </summary>
	static string Label(string button) { return helperscript.GetButtonText(button); }

	/// <summary>A fresh start past the loader.</summary>
	static string Title(bool free = false)
	{
		// The returned directory holds the saved game, so a test can restart on the same data;
		// passing true starts the free build.
		string dir = TestGame.Fresh(free);
		// Two seconds lets the loader finish: J1 shows the loading screen still up after one
		// second and gone after two.
		TestGame.Run("wait 2");
		return dir;
	}

	/// <summary>Saved rounds, coins and last refill time, as a run leaves them.</summary>
	static void Save(int rounds, int score = 0, double minutesAgo = 0)
	{
		// BallCountChange takes a difference, so subtracting the current count lands on the
		// requested number; from 9999 rounds, asking for 3 applies -9996.
		helperscript.BallCountChange(rounds - helperscript.BallCount());
		helperscript.score = score;
		// Setting the last refill time back by minutesAgo makes the refill rule see that much time
		// as passed.
		helperscript.lastDT = DateTime.Now.AddMinutes(-minutesAgo);
		// The live values are pushed into the config before it is written, so a later GetConfig or
		// restart reads them back.
		helperscript.UpdateToConfigValues();
		helperscript.SaveConfig(helperscript.GetConfig());
	}

	/// <summary>
	/// Drives the feedback form: the first choice picks the path, the optional second text is typed
	/// after it, and the last answer is typed before opt2 submits.
	/// </summary>
	static void Survey(string first, string second, string last)
	{
		TestGame.Run("click titlescript.FeedbackForm", "click titlescript.FeedBackOpt @" + first);
		if (second != null) TestGame.Run("type feedbackInput " + second);
		// On the opt1 path opt1 is clicked again to move on; on the other path opt2 serves that
		// step.
		TestGame.Run("click titlescript.FeedBackOpt @" + (first == "opt1" ? "opt1" : "opt2"), "type feedbackInput " + last, "click titlescript.FeedBackOpt @opt2");
	}

	[Fact]
	public void J1_StartUpSavesConfigShowsCountersThenAsksTheServer()
	{
		string dir = TestGame.Fresh();
		TestGame.Run("wait 1");
		// After one second the loader is still showing, so a shorter wait would catch the title
		// half built.
		Assert.True(TestGame.Shown("loading"));
		TestGame.Run("wait 1");
		Assert.False(TestGame.Shown("loading"));
		Assert.True(File.Exists(Path.Combine(dir, "bnbconfig.txt")));
		Assert.Equal("0", Label("urScore"));
		// A fresh paid build starts with 9999 rounds and no coins.
		Assert.Equal("9999", Label("urFire"));
		Assert.Equal(62, helperscript.GetVersion());
		Assert.Equal("drm", singeltonscript.instance.audio.clip.name);
		Assert.True(singeltonscript.instance.audio.isPlaying);
		Assert.Equal(0, helperscript.PlayCount());

		// Restarting on the same directory counts as a second launch, which raises the play count
		// from 0 to 1 and stores the server's place answer.
		TestGame.Restart(dir);
		TestGame.Run("wait 2");
		Assert.Equal(1, helperscript.PlayCount());
		Assert.Equal(WebServers.GeoPlace, PlayerPrefs.GetString("cicocd"));
	}

	[Fact]
	public void J1_OlderStoredVersionGivesTheGiftAndRecoversStages()
	{
		string dir = Title();
		LastConfig conf = helperscript.GetConfig();
		conf.score = 500;
		conf.stars = new[] { 3, 2, 1 };
		helperscript.SaveConfig(conf);
		// Storing a version below the current one makes the next start treat the player as
		// upgrading, which shows the gift screen.
		helperscript.SetVersion(61);
		TestGame.Restart(dir);
		TestGame.Run("wait 2");
		Assert.True(TestGame.Shown("giftCanvas"));
		// The gift adds two lasers and two missiles.
		Assert.Equal(2, helperscript.GetFeatures(false).CountLaser2);
		Assert.Equal(2, helperscript.GetFeatures(false).CountMissile);
		// The stage is recovered from the saved stars: three entries give stage 3.
		Assert.Equal(3, PlayerPrefs.GetInt("Stage"));
		// After the gift the stored version is raised again, so it shows once.
		Assert.Equal(62, helperscript.GetVersion());
		TestGame.Run("click titlescript.HideGiftBox");
		Assert.False(TestGame.Shown("giftCanvas"));
		Assert.True(TestGame.Shown("Canvas"));
	}

	// 0: GetVersion is answered with JSON (the geo lookup's), which doesn't parse as the XML reply.
	[Theory]
	[InlineData(62, false)]
	[InlineData(63, true)]
	[InlineData(0, false)]
	public void VersionCheckOpensTheUpdatePopupOnlyForANewerVersion(int server, bool popup)
	{
		Title();
		Save(9999, 500);
		int old = WebServers.Version;
		string api = helperscript.GameServerAPI;
		try
		{
			// Zero still sets a newer server version, so only the unparsable reply keeps the popup
			// away.
			WebServers.Version = server == 0 ? 63 : server;
			if (server == 0) helperscript.GameServerAPI = "http://ip-api.com/json/";
			TestGame.Run("load 0", "wait 2");
		}
		finally { WebServers.Version = old; helperscript.GameServerAPI = api; }
		Assert.Equal(popup, TestGame.Shown("giftCanvas"));
		Assert.Equal(!popup, TestGame.Shown("Canvas"));
		// In every row the stored version is unchanged; the check only shows a popup.
		Assert.Equal(62, helperscript.GetVersion());
		if (!popup) return;
		Assert.Equal("New update Available", TestGame.Text("customgiftTitle"));
		Assert.Equal(WebServers.Message, TestGame.Text("giftinfo"));
		// The popup's button leads to the store page.
		GameObject.Find("dontBtn").GetComponent<Button>().onClick.Invoke();
		Assert.Contains("play.google.com", Application.OpenedURLs.Last());
	}

	[Fact]
	public void J2_OptionsToggleSoundAndSpeedAndMenuSavesThem()
	{
		string dir = Title();
		Transform cam = Camera.main.transform;
		TestGame.Run("click titlescript.Options", "wait 1");
		// Options slides the camera to about x = 4; Menu slides it back to about 0.
		Assert.InRange(cam.position.x, 3.95f, 4.15f);
		Assert.Equal("On", Label("musicBtn"));
		Assert.Equal("On", Label("effBtn"));
		Assert.Equal(1f, GameObject.Find("Slider").GetComponent<Slider>().value);
		// Setting the slider to 0 turns music volume to 0 as well as switching both sounds off.
		TestGame.Run("click configscript.Sound", "click configscript.SoundEffect", "click configscript.OnValueChanged 0");
		Assert.Equal("Off", Label("musicBtn"));
		Assert.Equal("Off", Label("effBtn"));
		Assert.Equal(0f, singeltonscript.instance.audio.volume);
		TestGame.Run("click titlescript.Menu", "wait 2");
		Assert.InRange(cam.position.x, -0.15f, 0.05f);
		Assert.True(TestGame.Shown("Canvas"));

		TestGame.Restart(dir);
		// After a restart the choices come back from the save: both sounds off and a slider of 0
		// read as a turret speed of 0.1.
		Assert.False(helperscript.music);
		Assert.False(helperscript.sEffects);
		Assert.Equal(0.1f, helperscript.cannConn.turretSpeed);
		TestGame.Run("click titlescript.Sound");
		Assert.Equal("Music on", Label("ButtonSound"));
		// A 1080 by 1920 screen gives a viewport 0.956 high starting at 0.022, leaving 0.022 above
		// and below, which sums to 1; the old size is restored afterwards.
		Screen.width = 1080; Screen.height = 1920;
		try { TestGame.Run("click configscript.CameraSet"); }
		finally { Screen.width = 600; Screen.height = 1020; }
		Assert.Equal(0.956f, Camera.main.rect.height, 3);
		Assert.Equal(0.022f, Camera.main.rect.y, 3);
	}

	[Fact]
	public void J3_MorePagesAndEscapeOneLevelAtATime()
	{
		Title(free: true);
		// The free build shows its own help text; Title() then starts a fresh paid build for the
		// rest.
		TestGame.Run("click titlescript.More", "wait 1", "click titlescript.Help", "wait 1");
		Assert.Equal(staticdatascript.HelpText_free, TestGame.Text("helpTxt"));
		Title();
		TestGame.Run("click titlescript.More", "wait 1");
		Assert.True(TestGame.Shown("moreCanvas"));
		TestGame.Run("click titlescript.Help", "wait 1");
		Assert.Equal(staticdatascript.HelpText_Paid, TestGame.Text("helpTxt"));
		// Each escape goes back a single page, from a sub page to the More page.
		TestGame.Run("escape", "wait 1", "click titlescript.Credits", "wait 1");
		Assert.True(TestGame.Shown("CreditCanvas"));
		TestGame.Run("escape", "wait 1", "click titlescript.Features", "wait 1");
		Assert.True(TestGame.Shown("featCanvas"));
		// Two escapes from the features page return to the title; only an escape on the title
		// itself asks the engine to quit.
		TestGame.Run("escape", "wait 1", "escape", "wait 2");
		Assert.True(TestGame.Shown("Canvas"));
		Assert.False(Engine.QuitRequested);
		TestGame.Run("escape");
		Assert.True(Engine.QuitRequested);
	}

	[Theory]
	[InlineData("play", "play.google.com")]
	[InlineData("slide", "slideme.org")]
	[InlineData("getjar", "getjar.com")]
	[InlineData("aptoide", "aptoide.com")]
	[InlineData("bemobi", "bemobi.com")]
	[InlineData("amazon", "amazon.com")]
	public void J4_LinksOpenTheStoreOfTheBuildAndThePages(string store, string host)
	{
		Title();
		// The store setting picks the host for both link buttons; it is set back to the default
		// afterwards.
		helperscript.appStore = store;
		try
		{
			TestGame.Run("click configscript.StoreLinkManage");
			Assert.Contains(host, Application.OpenedURLs.Last());
			TestGame.Run("click titlescript.StoreLink");
			Assert.Contains(host, Application.OpenedURLs.Last());
		}
		finally { helperscript.appStore = "play"; }
		TestGame.Run("click configscript.FB");
		Assert.Contains("facebook.com", Application.OpenedURLs.Last());
		TestGame.Run("click configscript.PrivacyPolicy");
		Assert.Contains("privacy", Application.OpenedURLs.Last());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J5_NoRoundsOpensTheRefillTimerInTheFreeBuild(bool free)
	{
		Title(free);
		// With no rounds the paid build refills to 9999 at once and stays on the title, while the
		// free build opens the timer.
		Save(0);
		TestGame.Run("click titlescript.Play");
		Assert.Equal(0, Application.loadedLevel);
		if (!free)
		{
			Assert.Equal(9999, helperscript.BallCount());
			Assert.Equal("Free Rounds awarded!", TestGame.Text("waitTimer"));
			return;
		}
		Assert.True(TestGame.Shown("timerCanvas"));
		// A refill is fifteen minutes away, so the timer starts just below 15.
		Assert.StartsWith("14:", TestGame.Text("remTimer"));
		// Watching an ad grants 15 rounds straight away.
		TestGame.Run("click titlescript.ShowAds");
		Assert.Equal(15, helperscript.BallCount());
		Assert.Equal("15 Rounds awarded !", TestGame.Text("waitTimer"));
		Assert.True(TestGame.Shown("Canvas"));
	}

	[Theory]
	[InlineData(14, 0, 0)]
	[InlineData(47, 0, 9)]
	[InlineData(47, 25, 30)]
	[InlineData(200, 30, 30)]
	public void RefillRuleOneRoundPerFiveMinutesAfterFifteenUpToThirty(double minutesAgo, int rounds, int after)
	{
		Title(true);
		Save(rounds, 0, minutesAgo);
		// Rows: 14 minutes gives nothing; 47 minutes from 0 gives 9 (47 / 5 rounded down); from 25
		// the same gain stops at 30; at 30 nothing changes.
		TestGame.Run("click titlescript.CalculateRemaining true");
		Assert.Equal(after, helperscript.BallCount());
		// The new count is also written to the config.
		Assert.Equal(after, helperscript.GetConfig().ballCount);
	}

	[Theory]
	[InlineData("GetShots2", 300, true)]
	[InlineData("GetShots2", 299, false)]
	[InlineData("GetLaser2", 300, true)]
	[InlineData("GetLaser2", 299, false)]
	[InlineData("GetFireRounds", 301, true)]
	[InlineData("GetFireRounds", 300, false)]
	[InlineData("BuyFromTimer", 301, true)]
	[InlineData("BuyFromTimer", 300, false)]
	public void PricesOf300CoinsAreEnoughForPowerUpsButNotForRounds(string buy, int score, bool bought)
	{
		Title(true);
		Save(3, score);
		// The price is 300 coins: power-ups sell at exactly 300, while rounds need more than 300,
		// so 300 buys nothing and 301 buys.
		TestGame.Run("click titlescript." + buy);
		Features f = helperscript.GetFeatures(false);
		Assert.Equal(bought ? score - 300 : score, helperscript.score);
		// A round purchase adds 5 rounds, so (8 - 3) / 5 = 1 counts one purchase.
		Assert.Equal(bought ? 1 : 0, buy == "GetShots2" ? f.CountShots2 : buy == "GetLaser2" ? f.CountLaser2 : (helperscript.BallCount() - 3) / 5);
	}

	[Fact]
	public void J6_RatePromptAfterPlayRewardsTheRating()
	{
		Title();
		// Stage 5 and status -1 set up the return from play that brings up the rate prompt.
		PlayerPrefs.SetInt("Stage", 5);
		helperscript.GameStatus = -1;
		TestGame.Run("click titlescript.Play", "click middleLayerscript.Quit", "wait 1");
		Assert.True(TestGame.Shown("rateCanvas"));
		int rounds = helperscript.BallCount();
		TestGame.Run("click titlescript.Rate");
		Assert.Contains("play.google.com", Application.OpenedURLs.Last());
		TestGame.Run("wait 2");
		// Rating adds 20 rounds after the wait.
		Assert.Equal(rounds + 20, helperscript.BallCount());
		Assert.Equal("20 Rounds awarded !", TestGame.Text("waitTimer"));
		Assert.False(TestGame.Shown("rateCanvas"));
		// Offline, Rate only shows a connect message; reachability is restored even on failure.
		Application.internetReachability = NetworkReachability.NotReachable;
		try { TestGame.Run("click titlescript.Rate"); }
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		Assert.Equal("Please Connect to internet", TestGame.Text("waitTimer"));
	}

	[Theory]
	[InlineData("Rate", 0, 1)]
	[InlineData("Rate", 3, 4)]
	[InlineData("Survey", 1, 4)]
	[InlineData("Survey", 0, 3)]
	[InlineData("NeverAsk", 0, 2)]
	public void RatingStateMoves(string action, int before, int after)
	{
		Title();
		// Rows: Rate moves 0 to 1 and 3 to 4, the survey moves 1 to 4 and 0 to 3, and never asking
		// moves 0 to 2.
		helperscript.SetRated(before);
		if (action == "Survey") Survey("opt1", null, "a friend");
		else TestGame.Run("click titlescript." + action);
		Assert.Equal(after, helperscript.GetRated());
	}

	[Fact]
	public void J7_SurveyLogsTheAnswersAsOneScreen()
	{
		Title();
		Survey("opt2", "more levels", "a friend");
		Assert.Equal("Thank you , we will consider your views", TestGame.Text("waitTimer"));
		Assert.False(TestGame.Shown("feedbackCanvas"));
		// The opt2 path is logged as Average, followed by the typed answers in order.
		string screen = "FeedBack:Average,more levels,a friend";
		// The hit arrives later, so the loop polls up to 50 times 100 ms; ToArray takes a copy
		// before each search.
		for (int i = 0; i < 50 && !WebServers.Hits.ToArray().Any(h => h.Fields.ContainsValue(screen)); i++) System.Threading.Thread.Sleep(100);
		Assert.Contains(WebServers.Hits.ToArray(), h => h.Fields["t"] == "screenview" && h.Fields["cd"] == screen);
	}

	[Theory]
	[InlineData("opt2", "Please write something below")]
	[InlineData("opt1", "Please share your answer")]
	public void SurveyEmptyAnswerAsksAgainAndStays(string first, string message)
	{
		Title();
		TestGame.Run("click titlescript.FeedbackForm", "click titlescript.FeedBackOpt @" + first);
		if (first == "opt1") TestGame.Run("click titlescript.FeedBackOpt @opt1");
		string question = TestGame.Text("feedBackQuest");
		// Submitting with nothing typed shows a prompt, and the question does not change.
		TestGame.Run("click titlescript.FeedBackOpt @opt2");
		Assert.Equal(message, TestGame.Text("extraOpt"));
		Assert.NotNull(question);
		Assert.Equal(question, TestGame.Text("feedBackQuest"));
	}

	[Fact]
	public void J8_FacebookInviteGivesTwoRoundsAFriend()
	{
		Title();
		Save(3);
		string account = FB.Account, friends = FB.Friends;
		try
		{
			FB.IsInitialized = FB.IsLoggedIn = false;
			FB.Account = null;
			TestGame.Run("click titlescript.FBIntro", "click titlescript.FaceBookInvite");
			// With no account the login fails and the invite stops there.
			Assert.Equal("Couldn't Log In", TestGame.Text("backLoad"));
			FB.Account = "7:Ann Lee";
			FB.Friends = null;
			TestGame.Run("click titlescript.FaceBookInvite");
			// A null friend list counts as cancelling the invite.
			Assert.StartsWith("You cancelled", TestGame.Text("backLoad"));
			FB.Friends = "11:Bo,12:Cy";
			TestGame.Run("click titlescript.FaceBookInvite");
			// Each invited friend gives 2 rounds: 3 + 2 × 2 = 7.
			Assert.Equal(7, helperscript.BallCount());
			Assert.Equal("You have got 4 rounds, by inviting 2 friends.", TestGame.Text("waitTimer"));
			FB.IsInitialized = false;
			TestGame.Run("click titlescript.FBTest");
			// The test call reads back the logged-in account as JSON with its first name.
			Assert.Contains("\"first_name\":\"Ann\"", TestGame.Text("waitTimerz"));
		}
		finally { FB.Account = account; FB.Friends = friends; FB.IsInitialized = FB.IsLoggedIn = false; }
		TestGame.Run("click titlescript.FBIntro", "click titlescript.BuyFromTimer3");
		// The intro purchase shows request text ending with the asserted recipients.
		Assert.EndsWith("2 -> to:123,123", TestGame.Text("fbIntText"));
	}

	[Fact]
	public void J9_PlayOpensTheMapAndQuitEnds()
	{
		string dir = Title();
		TestGame.Run("click titlescript.Play");
		// With rounds in the paid build, Play loads scene 6.
		Assert.Equal(6, Application.loadedLevel);
		TestGame.Restart(dir);
		// Quit on the title asks the engine to quit.
		TestGame.Run("click titlescript.Quit");
		Assert.True(Engine.QuitRequested);
	}
}
