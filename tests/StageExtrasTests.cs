// Stage jobs J18-J25 and J27 (after a win, pause, power-ups, missile, refills, ad offers, dragons
// and monks, monk hit, bonus stage) and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a new game through Play, drives it with TestGame script lines and touches, then
/// checks scenes, texts, saved config and the static state in helperscript.
/// </summary>
public class StageExtrasTests
{
	static string Text(string name) { return TestGame.Text(name); }
	/// <summary>
	/// World position of the named object. GameObject.Find returns null when no active object has
	/// that name, so a missing object fails here with a null reference rather than with an
	/// assertion.
	/// </summary>
	static Vector2 At(string name) { return GameObject.Find(name).transform.position; }
	/// <summary>
	/// The cannon is looked up again on every read, so the property follows the new cannon after
	/// any scene load.
	/// </summary>
	static cannonscript Cannon { get { return GameObject.Find("cannon").GetComponent<cannonscript>(); } }

	/// <summary>A fresh game with every stage reached and the given coins, rounds, features and bonus
	/// level saved; the map counts the stages, then stage N (0: none) loads as stage select loads it.</summary>
	static string Play(int stage, bool free = false, int score = 0, int rounds = 9999, string features = "", int bonus = 0)
	{
		// Every call gets a new temporary data folder with the static fields reset, so what one
		// test saves never reaches another.
		string dir = TestGame.Fresh(free);
		TestGame.Run("wait 2");
		// With 60 stages reached, any stage number a test passes can be opened.
		helperscript.SaveAvailableStage(60);
		helperscript.score = score;
		// BallCountChange takes a difference, not a total. From 9999 rounds, asking for 0 passes
		// -9999, and asking for 9999 passes 0.
		helperscript.BallCountChange(rounds - helperscript.BallCount());
		helperscript.UpdateToConfigValues();
		// Empty entries are dropped, so the default "" gives an empty feature list and
		// "laser,shots2:0" gives two entries.
		helperscript.GetConfig().features = features.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		helperscript.SaveConfig(helperscript.GetConfig());
		// After the save, the features are read with true, as the laser test in StageTests also
		// does, so the power-up state follows the list just saved.
		helperscript.GetFeatures(true);
		helperscript.SetBonusLevel(bonus);
		TestGame.Run("load 6", "wait 1");
		// Stage 0 returns with scene 6 still open. The bonus test relies on this to click its
		// bonus stage from there.
		if (stage == 0) return dir;
		// Stage numbers here start at 1 and the index starts at 0, so Play(2) opens index 1.
		helperscript.currentStageIndex = stage - 1;
		TestGame.Run("load 1", "wait 2");
		return dir;
	}

	/// <summary>Turns the cannon toward a world point by touching the way there.</summary>
	static void Aim(Vector2 at)
	{
		// The touch lands one unit from the cannon on the line to the target, whatever the
		// distance. For example, with the cannon at (0,0) and the target at (3,4), the touch is at
		// (0.6,0.8).
		Vector2 c = At("cannon"), p = c + (at - c).normalized;
		TestGame.Touch(p.x, p.y);
	}

	/// <summary>
	/// Aims straight at the castle, fires, waits five seconds and requires the win panel. Callers
	/// build further checks on that panel.
	/// </summary>
	static void Win()
	{
		Aim(At("enemy"));
		TestGame.Run("click cannonscript.Fire", "wait 5");
		Assert.True(TestGame.Shown("winCanvas"));
	}

	/// <summary>
	/// The panel is opened, the toggles are clicked, and the panel is closed again. J20 shows the
	/// choices only take effect when it closes, so the closing click is needed.
	/// </summary>
	static void Features(params string[] toggles)
	{
		TestGame.Run("click cannonscript.ShowFeatures");
		foreach (string t in toggles) TestGame.Run("click configscript." + t);
		TestGame.Run("click cannonscript.ShowFeatures");
	}

	[Fact]
	public void J18_AfterAWinNameEntryShareRateAndNextStage()
	{
		// With 400 coins and the first three unlocks owned, no gift message applies (the theory
		// below needs 401 for missiles). So nextStage here goes straight on to the next stage.
		Play(2, score: 400, features: "laser,shots2:0,laser2:0,missile:0");
		helperscript.wonStageCount = 4;
		Win();
		Assert.True(TestGame.Shown("NameCanvas"));
		// With the name field still empty, the first EnterName is refused with a prompt.
		TestGame.Run("click cannonscript.EnterName");
		Assert.Equal("Please Enter Your Name!", Text("extMsg"));
		TestGame.Run("type InputField Ann");
		Application.internetReachability = NetworkReachability.NotReachable;
		// The finally restores the network state even if the click throws, so later tests still
		// see a connection.
		try { TestGame.Run("click cannonscript.EnterName"); }
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		Assert.Equal("Please connect to internet!", Text("extMsg"));
		// Once a name is typed and the network is back, the entry reaches the leaderboard under
		// this player's id and the name panel closes.
		TestGame.Run("click cannonscript.EnterName", "wait 1");
		Assert.False(TestGame.Shown("NameCanvas"));
		Assert.Equal("Ann", WebServers.Board.Single(e => e.UId == helperscript.GetUId()).Name);

		TestGame.Run("click cannonscript.TwitterShare");
		// The tweet text is form-encoded: spaces become + and the colon becomes %3A.
		Assert.Contains("twitter.com/intent/tweet?text=Leveled+Up+-+new+score+%3A+" + helperscript.score, Application.OpenedURLs.Last());
		TestGame.Run("click cannonscript.Rate");
		Assert.Contains("play.google.com", Application.OpenedURLs.Last());
		Assert.Equal(1, helperscript.GetRated());
		string account = FB.Account;
		// The Facebook account is swapped only for this click. The finally puts it back and logs
		// out, so later tests start uninitialised and logged out.
		FB.Account = "7:Ann Lee";
		try { TestGame.Run("click cannonscript.FaceBookShare"); Assert.True(FB.IsLoggedIn); }
		finally { FB.Account = account; FB.IsLoggedIn = FB.IsInitialized = false; }
		// Play(2) opened index 1, so the next stage is index 2, in scene 1.
		TestGame.Run("click cannonscript.nextStage", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, helperscript.currentStageIndex);
	}

	// stage, bonus status, bonus level, reached, coins, features -> the unlock message, or none:
	// the next stage (its story after stage 6).
	[Theory]
	[InlineData(30, true, 0, 60, 500, "", "Congratzz! You have Cleared\n Desert Area stages!")]
	[InlineData(8, true, 0, 10, 500, "", "Great work! You have unlocked\n upto 20 stages!")]
	[InlineData(8, true, 0, 20, 0, "", "Great work! You have unlocked\n Bonus level 1")]
	[InlineData(18, true, 1, 20, 0, "", "Awesome! You have unlocked jungle stages!\n (upto 35 stages)")]
	[InlineData(18, true, 1, 40, 0, "", "Great work! You have unlocked\n Bonus level 2")]
	[InlineData(8, false, 0, 10, 500, "", "Great work! You have unlocked\n upto 20 stages!")]
	[InlineData(18, false, 0, 20, 500, "", "Awesome! You have unlocked jungle stages!\n (upto 35 stages)")]
	[InlineData(3, false, 0, 60, 76, "", " You have Unlocked\n Target Laser")]
	[InlineData(3, false, 0, 60, 151, "laser", "You have Unlocked\n 2 Fire Rounds")]
	[InlineData(3, false, 0, 60, 251, "laser,shots2:0", " You have Unlocked\n Double Range Laser")]
	[InlineData(3, false, 0, 60, 401, "laser,shots2:0,laser2:0", " You have Unlocked\n Missiles")]
	[InlineData(3, false, 0, 60, 400, "laser,shots2:0,laser2:0", null)]
	[InlineData(3, false, 0, 60, 75, "", null)]
	[InlineData(6, false, 0, 60, 0, "", null)]
	public void GiftChecksRunInOrderAndLoadTheUnlockMessage(int stage, bool bonus, int level, int reached, int coins, string features, string message)
	{
		// The coins go in as score, and the features decide which unlock is next. At stage 3, 75
		// coins give nothing, 76 unlock the laser, and once the laser, double shots and double
		// laser are owned, 401 coins unlock missiles while 400 give nothing.
		Play(stage, score: coins, features: features);
		// Status 5 is the value a stage-7 win sets when it unlocks the first bonus, as a
		// StageTests case shows.
		if (bonus) helperscript.GameStatus = 5;
		helperscript.SetBonusLevel(level);
		// Set after Play, which had saved 60 reached stages.
		helperscript.SaveAvailableStage(reached);
		// Cleared first, so a null afterwards means nextStage chose no message.
		helperscript.winMessage = null;
		TestGame.Run("click cannonscript.nextStage");
		Assert.Equal(message, helperscript.winMessage);
		// With a message, scene 4 opens and the index stays at stage - 1. Stage 8 with one of the
		// stage-8 unlock rows gives scene 4 and index 7. With no message, stage 6 goes to scene 5
		// (its story), and the others go to scene 1 with the index already moved to the next
		// stage.
		Assert.Equal(message != null ? 4 : stage == 6 ? 5 : 1, Application.loadedLevel);
		Assert.Equal(message != null ? stage - 1 : stage, helperscript.currentStageIndex);
	}

	[Fact]
	public void J19_PauseStopsTimeShowsSettingsResumesSavesAndGoesBack()
	{
		Play(2);
		// Opening the settings stops time and hides the play canvas. The audio source is also
		// silent while paused.
		TestGame.Run("click cannonscript.Config");
		Assert.Equal(0, Time.timeScale);
		Assert.False(TestGame.Shown("Canvas"));
		Assert.Equal("On", helperscript.GetButtonText("musicBtn"));
		Assert.Equal(1f, GameObject.Find("Slider").GetComponent<Slider>().value);
		Assert.Equal(0f, singeltonscript.instance.audio.volume);
		// Sound turns music off, the slider value 3 becomes the turret speed, and a second Config
		// click resumes the game and saves both values.
		TestGame.Run("click configscript.Sound", "click configscript.OnValueChanged 3", "click cannonscript.Config");
		Assert.Equal(1, Time.timeScale);
		Assert.False(TestGame.Shown("configCanvas"));
		Assert.False(helperscript.GetConfig().music);
		Assert.Equal(3f, helperscript.GetConfig().cannon.turretSpeed);
		// Replay from the paused settings reloads the stage with time running again.
		TestGame.Run("click cannonscript.Config", "click cannonscript.Replay", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(TestGame.Shown("Canvas"));
		// While rounds remain, MainMenu leaves the stage open. Only after the rounds are set to 0
		// below does it load scene 0.
		TestGame.Run("click configscript.MainMenu");
		Assert.True(TestGame.Shown("Canvas"));
		// Back from a desert stage (index 1) loads scene 3. From index 31, a jungle stage, it
		// loads scene 7 instead.
		TestGame.Run("click cannonscript.Config", "click cannonscript.Back", "wait 1");
		Assert.Equal(3, Application.loadedLevel);
		helperscript.currentStageIndex = 31;
		TestGame.Run("load 1", "wait 2", "click cannonscript.Back", "wait 1");
		Assert.Equal(7, Application.loadedLevel);
		TestGame.Run("load 1", "wait 2");
		helperscript.BallCountChange(-helperscript.BallCount());
		TestGame.Run("click configscript.MainMenu", "wait 1");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void BackWhileTheBallFliesLeavesTheNextStageReadyToFire()
	{
		Play(2);
		Aim(At("enemy"));
		// The ball is still in flight when Back is clicked. After reloading the stage, a new shot
		// must still launch a ball.
		TestGame.Run("click cannonscript.Fire", "frames 5", "click cannonscript.Back", "wait 1", "load 1", "wait 2");
		Aim(At("enemy"));
		TestGame.Run("click cannonscript.Fire", "frames 5");
		Assert.True(TestGame.Shown("cannonball"));
	}

	[Fact]
	public void J20_PowerUpsPauseOnTheirPanelAndApplyWhenItCloses()
	{
		// After the toggles close the panel, the counts in the paid build go 4 to 2 for double
		// shots, 1 to 0 for the double laser, and 1 to 0 for missiles.
		Play(2, features: "shots2:4,laser2:1,missile:1");
		TestGame.Run("click cannonscript.ShowFeatures");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("4", Text("shots2Count"));
		Assert.Equal("1", Text("missileCount"));
		TestGame.Run("click configscript.Shots2Toggle", "click configscript.Laser2Toggle", "click configscript.MissileToggle", "click cannonscript.ShowFeatures");
		Assert.Equal(1, Time.timeScale);
		// A stage starts with 2 shots (J13), so the double-shot power-up shows 3.
		Assert.Equal("3", helperscript.GetButtonText("shotCounter"));
		Assert.Equal(40, helperscript.cannConn.laserLimit);
		Assert.True(TestGame.Shown("ButtonFire2"));
		// With a missile armed, the missile fire button takes the place of the normal one.
		Assert.False(TestGame.Shown("ButtonFire"));
		// Only the first three saved entries are compared, in their saved order, with each count
		// lowered by its use.
		Assert.Equal(new[] { "shots2:2", "laser2:0", "missile:0" }, helperscript.GetConfig().features.Take(3));
		// Compared with the value before, since the laser is not in this feature list and its
		// starting state is not fixed here.
		bool laser = Cannon.isLaserOpen;
		Features("LaserToggle");
		Assert.Equal(!laser, Cannon.isLaserOpen);
	}

	// A double shot costs 2 in the paid build; every other use costs 1.
	[Theory]
	[InlineData("Shots2Toggle", "shots2:4", false, "shots2Count", "2", "Double shots")]
	[InlineData("Shots2Toggle", "shots2:4", true, "shots2Count", "3", "Double shots")]
	[InlineData("Laser2Toggle", "laser2:4", false, "lsr2Count", "3", "Double laser")]
	[InlineData("MissileToggle", "missile:4", false, "missileCount", "3", "Missile")]
	[InlineData("FireBToggle", "fireB:4", false, "fireBCount", "3", "Fireball")]
	public void PowerUpToggleActivatesRefundsAnUnsavedUseAndRefusesASavedOne(string toggle, string feature, bool free, string counter, string used, string name)
	{
		// Each case holds 4 of one power-up. In the paid build a double shot leaves 2 and the
		// others leave 3. In the free build a double shot leaves 3.
		Play(2, free, features: feature);
		TestGame.Run("click cannonscript.ShowFeatures", "click configscript." + toggle);
		Assert.Equal("Activated", Text("featTxt"));
		Assert.Equal(used, Text(counter));
		// A second click before the panel closes takes the use back, clearing the message and
		// restoring 4.
		TestGame.Run("click configscript." + toggle);
		Assert.Equal("", Text("featTxt"));
		Assert.Equal("4", Text(counter));
		// Activating again, then closing and reopening the panel, keeps the use. A further click
		// is refused and the count does not change.
		TestGame.Run("click configscript." + toggle, "click cannonscript.ShowFeatures", "click cannonscript.ShowFeatures", "click configscript." + toggle);
		Assert.Equal(name + " already activated!", Text("featTxt"));
		Assert.Equal(used, Text(counter));
	}

	[Theory]
	[InlineData("Shots2Toggle", "shots2Count")]
	[InlineData("Laser2Toggle", "lsr2Count")]
	[InlineData("MissileToggle", "missileCount")]
	[InlineData("FireBToggle", "fireBCount")]
	public void PowerUpToggleWithNoneLeftSendsToTheMarket(string toggle, string counter)
	{
		// Play gives no features here, so every count is 0 and the toggle points to the market
		// instead.
		Play(2);
		TestGame.Run("click cannonscript.ShowFeatures", "click configscript." + toggle);
		Assert.Equal("Get it from Market", Text("featTxt"));
		Assert.Equal("0", Text(counter));
	}

	[Fact]
	public void J21_MissileOnTheCastleWinsAndIsUsedUp()
	{
		Play(2, features: "missile:2");
		Features("MissileToggle");
		Aim(At("enemy"));
		// A missile that hits the castle wins. Its flag is cleared and one of the two missiles is
		// spent, while the round count stays at 9999.
		TestGame.Run("click cannonscript.MissileFire", "wait 5");
		Assert.True(TestGame.Shown("winCanvas"));
		Assert.False(helperscript.GetFeatures(false).IsMissile);
		Assert.Equal(1, helperscript.GetFeatures(false).CountMissile);
		Assert.Equal(9999, helperscript.BallCount());
	}

	[Fact]
	public void MissileThatBouncesOffAReflectorBlastsPastThePlayArea()
	{
		// Stage 8 has a reflector (the movable tag), and the missile is aimed straight at it.
		Play(8, features: "missile:2");
		Features("MissileToggle");
		Aim(GameObject.FindWithTag("movable").transform.position);
		TestGame.Run("click cannonscript.MissileFire", "wait 6");
		Assert.False(TestGame.Shown("missile"));
		Assert.False(helperscript.doFollowBall);
	}

	[Fact]
	public void MissileDestroysTheBrickAndBricksNumberedWithinTwoLyingWithinHalfAUnit()
	{
		Play(2, features: "missile:2");
		GameObject[] bricks = GameObject.FindGameObjectsWithTag("brick");
		float right = bricks.Max(b => b.transform.position.x);
		// From the rightmost column of bricks, the one closest to height 2.7 is picked. The brick
		// number is the name after its "brick" prefix.
		GameObject hit = bricks.Where(b => b.transform.position.x == right).OrderBy(b => Math.Abs(b.transform.position.y - 2.7f)).First();
		Vector2 hitAt = hit.transform.position;
		int n = int.Parse(hit.name.Substring(5));
		Features("MissileToggle");
		// The aim point is 0.255 left of the brick's centre, on its facing side.
		Aim(hitAt - new Vector2(0.255f, 0));
		TestGame.Run("click cannonscript.MissileFire", "wait 2");
		// Only bricks n-1, n and n+1 are gone. Bricks n-2 and n+2 lie 0.54 from the hit point,
		// beyond half a unit, so they stay even though their numbers are within two.
		Assert.Equal(new[] { n - 1, n, n + 1 }, bricks.Where(b => b == null).Select(b => int.Parse(b.name.Substring(5))).OrderBy(i => i));
		Assert.Equal(0.54f, Vector2.Distance(At("brick" + (n + 2)), hitAt), 2);
		Assert.Equal(0.54f, Vector2.Distance(At("brick" + (n - 2)), hitAt), 2);
	}

	[Fact]
	public void J22_OutOfRoundsPausesOnTheRefillOfferAndAnAdRefillsTo30()
	{
		// With 0 rounds in the free build, the stage opens paused on the refill offer. At 60 coins
		// a round, 100 coins buy only 1.
		Play(3, free: true, score: 100, rounds: 0);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Get 1 fire rounds for 60 coins", Text("fireBuyText"));
		// A finished ad refills to 30 in the saved config and resumes play.
		TestGame.Run("click cannonscript.AdForFullRefill");
		Assert.Equal(30, helperscript.GetConfig().ballCount);
		Assert.Equal(1, Time.timeScale);
		Assert.True(TestGame.Shown("Canvas"));
		// The same empty start in the paid build shows no offer. The stage opens with 30 rounds
		// and the play canvas showing.
		Play(3, score: 100, rounds: 0);
		Assert.Equal(30, helperscript.BallCount());
		Assert.True(TestGame.Shown("Canvas"));
	}

	// rounds, coins -> the offer; rounds and coins after BuyFromTimer
	[Theory]
	[InlineData(0, 5000, "Get 30 fire rounds for 1800 coins", 30, 3200)]
	[InlineData(5, 1500, "Get 25 fire rounds for 1500 coins", 30, 0)]
	[InlineData(0, 59, "Get 30 fire rounds for 1800 coins", 0, 59)]
	public void RefillOfferIs60ARoundUpTo30OrWhatTheCoinsBuy(int rounds, int coins, string offer, int after, int left)
	{
		// Each case is worked at 60 coins a round. With 0 rounds and 5000 coins, 30 rounds cost
		// 1800, leaving 3200. With 5 rounds and 1500 coins, the missing 25 cost exactly 1500,
		// leaving 0. With 59 coins, the offer names the full 30 for 1800 but nothing can be
		// bought.
		Play(3, free: true, score: coins, rounds: rounds);
		// With rounds left, the offer does not open by itself, so NoFireLeft opens it.
		if (rounds > 0) TestGame.Run("click cannonscript.NoFireLeft");
		Assert.Equal(offer, Text("fireBuyText"));
		TestGame.Run("click cannonscript.BuyFromTimer");
		Assert.Equal(after, helperscript.BallCount());
		Assert.Equal(left, helperscript.score);
		// The play canvas comes back only if a purchase was made. A failed purchase shows the
		// not-enough-score message instead.
		Assert.Equal(after > rounds, TestGame.Shown("Canvas"));
		if (after == rounds) Assert.Equal("You don't have enough score", Text("adexception"));
	}

	[Fact]
	public void J23_AFinishedAdOnTheWinPanelRefillsTo30OrGives300Coins()
	{
		// Winning spends the only round, so the win panel offers an ad to refill.
		Play(2, free: true, score: 100, rounds: 1);
		Win();
		Assert.Equal("No fire left! watch video to refill", Text("offerProblemTxt"));
		// With no rounds, the first finished ad refills to 30. The second, with rounds in hand,
		// adds 300 coins, which the counter shows after the wait.
		TestGame.Run("click cannonscript.ShowAds");
		Assert.Equal("Fires Left : 30", Text("doneLeft"));
		int coins = helperscript.score;
		TestGame.Run("click cannonscript.ShowAds", "wait 4");
		Assert.Equal((coins + 300).ToString(), Text("scoreCounter"));
	}

	// The continue offer counts 5 to 0, then the lost screen; rejecting ends it at once; a finished
	// ad (paid build: 50 coins) continues the stage.
	[Theory]
	[InlineData(true, null, 2)]
	[InlineData(true, "click cannonscript.RejectShowAd", 2)]
	[InlineData(true, "click cannonscript.ShowAds", 1)]
	[InlineData(false, "click cannonscript.ShowAds", 1)]
	public void ContinueOfferCountsDownToTheLostScreen(bool free, string answer, int scene)
	{
		// A play count of 2 is above 1, which the stage-7 end cases in StageTests need for the
		// continue offer in the free build.
		Play(8, free, score: 100, rounds: 20);
		PlayerPrefs.SetInt("PlayCount", 2);
		helperscript.SetBonusLevel(free ? 0 : 1);
		// A shot aimed level to the right misses. The loop fires until the offer appears, capped
		// at 1500 clicks.
		Aim(At("cannon") + new Vector2(1, 0));
		for (int i = 0; i < 1500 && !TestGame.Shown("adOptionCanvas"); i++) TestGame.Run("click cannonscript.Fire");
		Assert.Equal("5", Text("adTime"));
		// With no answer, waiting 5.5 seconds runs the countdown from 5 to 0.
		TestGame.Run(answer ?? "wait 5.5");
		if (answer == null) Assert.Equal("0", Text("adTime"));
		// The scene changes one second later, to the lost scene 2 or back to the stage in scene 1.
		Assert.Equal(1, Application.loadedLevel);
		TestGame.Run("wait 1");
		Assert.Equal(scene, Application.loadedLevel);
		if (scene == 2) return;
		Assert.True(TestGame.Shown("Canvas"));
		Assert.Equal(-1, helperscript.GameStatus);
		// Continuing costs nothing in the free build. In the paid build it costs 50 of the 100
		// coins.
		Assert.Equal(free ? 100 : 50, helperscript.score);
	}

	[Fact]
	public void J24_DragonsFlyOrSwingMonksHeadAheadOfTheCannonBallsBounceOffThem()
	{
		// A plain dragon changes place within a second, while the fire dragon turns in place.
		Play(22);
		Vector2 from = At("dragon(Clone)");
		TestGame.Run("wait 1");
		Assert.NotEqual(from, At("dragon(Clone)"));

		Play(26);
		Transform dragon = GameObject.Find("fireDragon(Clone)").transform;
		float turn = dragon.eulerAngles.z;
		TestGame.Run("wait 1");
		Assert.NotEqual(turn, dragon.eulerAngles.z);
		Vector2 cannon = At("cannon"), way = (Vector2)dragon.position - cannon;
		Aim(dragon.position);
		// After 0.6 seconds the ball is still at least half a unit short of the dragon and moving
		// back toward the cannon (the dot product is negative), so it has bounced off the dragon.
		TestGame.Run("click cannonscript.Fire", "wait 0.6");
		Assert.InRange(Vector2.Distance(At("cannonball"), cannon), 0, way.magnitude - 0.5f);
		Assert.True(Vector2.Dot(GameObject.Find("cannonball").GetComponent<Rigidbody2D>().velocity, way) < 0);

		Play(56);
		Aim(At("cannon") + new Vector2(1, 1));
		TestGame.Run("wait 3");
		// The point checked is 3 units along the barrel. After 3 seconds the monk must be within
		// 0.8 of it.
		Vector2 ahead = At("cannon") + (Vector2)GameObject.Find("cannon").transform.up * 3;
		Assert.InRange(Vector2.Distance(At("monk(Clone)"), ahead), 0, 0.8f);
	}

	// stage -> its dragon (the fire dragon from stage 25) and its number of monks
	[Theory]
	[InlineData(20, null, 0)]
	[InlineData(21, "dragon(Clone)", 0)]
	[InlineData(24, "dragon(Clone)", 0)]
	[InlineData(25, "fireDragon(Clone)", 0)]
	[InlineData(30, "fireDragon(Clone)", 0)]
	[InlineData(31, null, 0)]
	[InlineData(50, null, 0)]
	[InlineData(51, null, 2)]
	[InlineData(55, null, 2)]
	[InlineData(56, null, 1)]
	[InlineData(60, null, 1)]
	public void DragonsOnStages21To30AndMonksOn51To60(int stage, string dragon, int monks)
	{
		Play(stage);
		// Dragon names are compared as a list, so a stage with two dragons, or with the wrong
		// kind, fails. No dragon gives an empty list.
		Assert.Equal(dragon == null ? new string[0] : new[] { dragon }, GameObject.FindGameObjectsWithTag("dragon").Select(d => d.name));
		Assert.Equal(monks, GameObject.FindGameObjectsWithTag("monk").Length);
	}

	[Fact]
	public void J25_AMonkHitRaisesTheFigureAndEndsTheRoundAsALoss3sLater()
	{
		Play(56, free: true);
		Aim(At("cannon") + new Vector2(1, 1));
		// One second after a hit on the monk, the ball is gone, the big figure is raised to a
		// height between 3 and 4, and the loss is already counted.
		TestGame.Run("wait 2", "click cannonscript.Fire", "wait 1");
		Assert.Null(GameObject.Find("cannonball"));
		Assert.InRange(At("bigMonk(Clone)").y, 3f, 4f);
		Assert.Equal(1, helperscript.lostStageCount);
		// Real time is slept between the game waits. After 2 seconds plus a 0.5 second wait the
		// stage is still open, and after another 1.2 seconds plus 0.5 the lost scene 2 has loaded.
		Thread.Sleep(2000);
		TestGame.Run("wait 0.5");
		Assert.Equal(1, Application.loadedLevel);
		Thread.Sleep(1200);
		TestGame.Run("wait 0.5");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void J27_BonusStageHasUnlimitedRoundsAndPowerUpsSavesNothingAndIsClearedAfter()
	{
		// Play(0) stops on scene 6 with bonus level 1. The saved config text is kept so it can be
		// compared after the bonus stage.
		string config = Path.Combine(Play(0, score: 100, bonus: 1), "bnbconfig.txt"), saved = File.ReadAllText(config);
		TestGame.Run("click middleLayerscript.BonusStage1", "wait 2");
		Assert.Equal(0, Time.timeScale);
		Assert.StartsWith("Practice as much as you want.", Text("Text1Intro"));
		TestGame.Run("click cannonscript.HideIntro");
		// The bonus stage sets 999 rounds and 999 double shots and opens the laser, with none of
		// them taken from the saved game.
		Assert.Equal(999, helperscript.BallCount());
		Assert.Equal(999, helperscript.GetFeatures(false).CountShots2);
		Assert.True(Cannon.isLaserOpen);
		Features("Shots2Toggle");
		Win();
		Assert.Equal("--:--", Text("doneTime"));
		// A bonus win still adds 25 coins to the 100, giving 125, but shows no time and leaves the
		// config file unchanged.
		Assert.Equal(125, helperscript.score);
		Assert.Equal(saved, File.ReadAllText(config));
		TestGame.Run("click cannonscript.nextStage", "wait 2");
		// Leaving the bonus stage moves on to index 7 and brings back the normal 9999 rounds. The
		// bonus double shots are cleared and switched off.
		Assert.Equal(7, helperscript.currentStageIndex);
		Assert.Equal(9999, helperscript.BallCount());
		Assert.Equal(0, helperscript.GetFeatures(false).CountShots2);
		Assert.False(helperscript.GetFeatures(false).IsShots2);
	}

	// A win from stage 7 at bonus level 0, or from stage 17 at level 1 with the three stages before it
	// starred, unlocks the next bonus stage, reached through the unlock message.
	[Theory]
	[InlineData(7, 0, "Bronze Medal Achieved", 0.87f)]
	[InlineData(17, 1, "Gold Medal Achieved", 1f)]
	public void BonusWinGivesTheMedalOfItsBonusAndRaisesTheBonusLevel(int stage, int level, string medal, float red)
	{
		Play(stage, bonus: level);
		// Every stage before this one is given one star, which covers the three earlier stages the
		// level-1 case needs.
		helperscript.GetConfig().stars = Enumerable.Repeat(1, stage - 1).ToArray();
		Win();
		// nextStage shows the unlock message. Its Next button opens the bonus stage in scene 11,
		// whose intro is then hidden.
		TestGame.Run("click cannonscript.nextStage", "wait 1", "click winmenuscript.Next", "wait 2", "click cannonscript.HideIntro");
		Assert.Equal(11, Application.loadedLevel);
		Win();
		Assert.Equal(medal, Text("starCounter"));
		// The medal's red channel marks it: 0.87 for bronze and 1 for gold, checked to three
		// places.
		Assert.Equal(red, GameObject.Find("medal").GetComponent<Image>().color.r, 3);
		Assert.Equal(level + 1, helperscript.GetBonusLevel());
	}
}
