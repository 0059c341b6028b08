// Jobs J13-J17 and J26: stage build, aiming, firing, win, round end, camera shake; and the rules
// they rest on. Shots are aimed by touches and fired with Fire; the touch points aim straight at
// the castle of the stage file (or miss it) from the cannon's place.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from TestGame.Fresh and drives a stage by touches and button clicks, checking
/// what the stage file builds and how a round ends.
/// </summary>
public class StageTests
{

	/// <summary>
	/// The cannon is looked up again on every read, so it follows stage reloads.
	/// </summary>
	static Transform Cannon { get { return GameObject.Find("cannon").transform; } }

	/// <summary>Stage index i opened as the stage select opens it (the map has counted the stages).</summary>
	static void Stage(int i)
	{
		// Counting the stages first, as the stage select does, comes before the index is set and
		// the stage scene is loaded.
		helperscript.GetTotalStageCount();
		helperscript.currentStageIndex = i;
		TestGame.Run("load 1", "wait 1");
		// Index 0 opens paused on its intro (see the intro test below), so it is hidden before
		// play.
		if (i == 0) TestGame.Run("click cannonscript.HideIntro");
	}

	/// <summary>Fires and waits until the ball is gone and its blast has ended the round.</summary>
	static void FireAndWait()
	{
		TestGame.Run("click cannonscript.Fire");
		// Frames run until the ball is gone, at most 900 frames, so a ball that never leaves
		// cannot hang the test. Two more seconds let the blast finish the round.
		for (int i = 0; i < 900 && TestGame.Shown("cannonball"); i++) Engine.Frame();
		TestGame.Run("wait 2");
	}

	/// <summary>
	/// A difference is passed, as in Play. For example, from 9999 rounds, SetRounds(9) passes
	/// -9990, and the new count is then applied.
	/// </summary>
	static void SetRounds(int n) { helperscript.BallCountChange(n - helperscript.BallCount()); helperscript.UpdateToConfigValues(); }

	[Theory]
	[InlineData(0, 78, "desert", 1)]
	[InlineData(3, 69, "desert", 2)]
	[InlineData(30, 36, "jungle", 1)]
	public void J13_StageIsBuiltFromTheStageFile(int index, int bricks, string background, int cannon)
	{
		TestGame.Fresh();
		helperscript.cannConn = helperscript.DefaultCannon(cannon);
		Stage(index);
		StageInfo info = helperscript.GetStage(index);
		Assert.Equal(bricks, GameObject.FindGameObjectsWithTag("brick").Length);
		// Stages from index 30 onward, the jungle, build their walls from tree sprites. Earlier
		// stages use bricks.
		Assert.Equal(index > 29 ? "tree" : "brick", GameObject.FindWithTag("brick").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(background, GameObject.FindWithTag("backGround").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(new Vector2(info.enemy.x, info.enemy.y), (Vector2)GameObject.Find("enemy").transform.position);
		Assert.Equal(new Vector2(info.cannon.x, info.cannon.y), (Vector2)Cannon.position);
		Assert.Equal(cannon == 2 ? "cann2" : "cannon", Cannon.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(info.reflector.Count, GameObject.FindGameObjectsWithTag("movable").Length);
		Assert.Equal(info.Coins.Count, GameObject.FindGameObjectsWithTag("coin").Length);
		Assert.Equal("Stage " + (index + 1), TestGame.Text("zoomMessage"));
		// Every stage starts with 2 shots on the counter.
		Assert.Equal("2", helperscript.GetButtonText("shotCounter"));
	}

	[Fact]
	public void J13_StageOneOpensPausedOnTheIntroUntilHideIntroShowsTheHint()
	{
		TestGame.Fresh();
		helperscript.currentStageIndex = 0;
		TestGame.Run("load 1", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.True(TestGame.Shown("introCanvas") && !TestGame.Shown("Canvas"));
		TestGame.Run("click cannonscript.HideIntro");
		Assert.Equal(1, Time.timeScale);
		Assert.False(TestGame.Shown("introCanvas"));
		// Hiding the intro shows the rotate hint, and its hand object moves within 10 frames.
		Assert.StartsWith("Touch or drag to rotate", GameObject.FindWithTag("msg").GetComponentInChildren<TextMesh>().text);
		Vector3 hand = GameObject.FindWithTag("hands").transform.position;
		TestGame.Run("frames 10");
		Assert.NotEqual(hand, GameObject.FindWithTag("hands").transform.position);
	}

	[Fact]
	public void J14_ButtonsAndTouchesTurnTheCannonAndMoveTheReflector()
	{
		TestGame.Fresh();
		Stage(6);
		// Holding Left turns the cannon to 10 degrees. Holding Right for longer then reaches 350,
		// that is 10 degrees right of upright.
		TestGame.Run("click cannonscript.Left", "frames 9", "click cannonscript.PointerUp", "frames 3");
		Assert.Equal(10f, Cannon.eulerAngles.z, 3);
		TestGame.Run("click cannonscript.Right", "frames 19", "click cannonscript.PointerUp");
		Assert.Equal(350f, Cannon.eulerAngles.z, 3);
		// A touch one unit left of and one unit above the cannon sets the angle to exactly 45
		// degrees at once.
		TestGame.Touch(Cannon.position.x - 1, Cannon.position.y + 1);
		Assert.Equal(45f, Cannon.eulerAngles.z, 3);

		GameObject reflector = GameObject.FindWithTag("movable");
		// A touch on the reflector selects it: it scales up to 1.5 and is tinted.
		TestGame.Touch(1.06f, 4.66f);
		Assert.Equal(1.5f, reflector.transform.localScale.x, 3);
		Assert.NotEqual(Color.white, reflector.GetComponent<SpriteRenderer>().color);
		TestGame.Run("touch 1.06 4.66", "drag 1.6 4.0", "frames 1", "release");
		Assert.Equal(new Vector2(1.6f, 4.0f), (Vector2)reflector.transform.position);
		// Dragging from a point off the reflector's centre turns it to about 219.8 degrees. The
		// cannon keeps its 45 degrees, so touches on a selected reflector do not aim.
		TestGame.Run("touch 2.3 4.0", "drag 2.2 4.5", "frames 1", "release");
		Assert.Equal(219.8f, reflector.transform.eulerAngles.z, 1);
		Assert.Equal(45f, Cannon.eulerAngles.z, 3);
		// A touch elsewhere deselects the reflector, bringing back scale 1 and white within 10
		// frames.
		TestGame.Touch(4.5f, 1.5f);
		TestGame.Run("frames 10");
		Assert.Equal(1f, reflector.transform.localScale.x, 3);
		Assert.Equal(Color.white, reflector.GetComponent<SpriteRenderer>().color);
		// Escape leaves the stage for scene 3, the same scene Back gives for desert stages.
		TestGame.Run("escape", "frames 1");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void J15_FireLaunchesTheBallAlongTheBarrelWhichBouncesOffTheWall()
	{
		TestGame.Fresh();
		Stage(1);
		TestGame.Run("click cannonscript.Fire");
		GameObject ball = GameObject.Find("cannonball");
		// Without aiming, the cannon points straight up, so the ball leaves with no sideways
		// speed. One round is taken from both the running count and the saved config.
		Assert.Equal(0f, ball.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.InRange(ball.GetComponent<Rigidbody2D>().velocity.y, 6.8f, 7f);
		Assert.Equal(9998, helperscript.BallCount());
		Assert.Equal(9998, helperscript.GetConfig().ballCount);
		Assert.Equal("1", helperscript.GetButtonText("shotCounter"));
		Assert.True(TestGame.Shown("flash(Clone)"));
		TestGame.Run("wait 1");
		// A second later the ball is falling, still inside the play area, having bounced off the
		// top wall.
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y < 0);
		Assert.InRange(ball.transform.position.y, 0.5f, 5.4f);
	}

	[Fact]
	public void J16_AHitOnTheCastleWinsThreeStarsAndReachesTheNextStage()
	{
		TestGame.Fresh();
		helperscript.SaveAvailableStage(2);
		// Stage 2 is opened through the real menus: the desert map, then its stage-2 marker, which
		// is touched after the map has had 12 frames to build.
		TestGame.Run("load 6", "frames 1", "click middleLayerscript.DesertStages", "click middleLayerscript.StartStage", "frames 12");
		Vector3 p = GameObject.Find("pre2").transform.position;
		TestGame.Touch(p.x, p.y);
		TestGame.Run("wait 1");
		TestGame.Touch(2.50f, 2.14f);
		TestGame.Run("click cannonscript.Fire", "wait 1");
		// The castle turns to ruin within a second of the hit, but the win panel only follows
		// about 1.5 seconds later.
		Assert.Equal("ruin", GameObject.Find("enemy").transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(TestGame.Shown("winCanvas"));
		TestGame.Run("wait 1.5");
		Assert.True(TestGame.Shown("winCanvas") && !TestGame.Shown("Canvas"));
		Assert.Equal("Stars : 3", TestGame.Text("starCounter"));
		Assert.Equal("Level : 2", TestGame.Text("doneLevel"));
		Assert.Equal(25, helperscript.score);
		// The stars are saved at index 1 for stage 2, and stage 3 becomes reachable.
		Assert.Equal(3, helperscript.GetConfig().stars[1]);
		Assert.Equal(3, helperscript.GetAvailableStage());
		TestGame.Run("wait 1");
		// The score counter only shows 25 after a further second.
		Assert.Equal("25", TestGame.Text("scoreCounter"));
		TestGame.Run("click cannonscript.nextStage", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("Stage 3", TestGame.Text("zoomMessage"));
	}

	[Fact]
	public void AWinFromStageSevenWithNoBonusLevelUnlocksTheFirstBonus()
	{
		TestGame.Fresh();
		helperscript.SaveAvailableStage(7);
		Stage(6);
		TestGame.Touch(4.05f, 1.47f);
		FireAndWait();
		Assert.True(TestGame.Shown("winCanvas"));
		// A stage-7 win at bonus level 0 sets status 5 and bonus index 0.
		Assert.Equal(5, helperscript.GameStatus);
		Assert.Equal(0, helperscript.CurrentBonusIndex);
	}

	[Fact]
	public void J17_AMissIsNextHitWhileShotsRemainThenTheLostScreen()
	{
		TestGame.Fresh();
		Stage(1);
		// The upright shot from stage 2 misses. The first miss leaves one shot and shows "Next
		// hit"; the second loads the lost scene 2.
		FireAndWait();
		Assert.Equal("Next hit", TestGame.Text("zoomMessage"));
		Assert.Equal("1", helperscript.GetButtonText("shotCounter"));
		FireAndWait();
		TestGame.Run("frames 1");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void J26_TheStopBlastShakesTheCameraWhichSettlesBack()
	{
		TestGame.Fresh();
		Stage(1);
		TestGame.Run("click cannonscript.Fire");
		// Frames run until the explosion appears, at most 900, and one more frame starts the
		// shake.
		for (int i = 0; i < 900 && !TestGame.Shown("explosion(Clone)"); i++) Engine.Frame();
		TestGame.Run("frames 1");
		PerlinShake shake = Camera.main.GetComponent<PerlinShake>();
		Assert.True(shake.testRotation);
		Assert.Equal(new[] { 1f, 2f, 10f }, new[] { shake.duration, shake.magnitude, shake.speed });
		float most = 0;
		// Each angle is folded into -180 to 180 before its size is taken, so 359.5 counts as 0.5
		// rather than 359.5.
		for (int i = 0; i < 30; i++) { Engine.Frame(); most = System.Math.Max(most, System.Math.Abs(Mathf.Repeat(Camera.main.transform.eulerAngles.z + 180, 360) - 180)); }
		Assert.InRange(most, 0.01f, 2f);
		TestGame.Run("wait 1");
		Assert.False(shake.testRotation);
		// One second later the shake has stopped and the camera is back at exactly 0 degrees.
		Assert.Equal(0f, Camera.main.transform.eulerAngles.z);
	}

	[Theory]
	[InlineData(15, 2, 22)]
	[InlineData(25, 2, 20)]
	[InlineData(40, 1, 17)]
	[InlineData(60, 1, 15)]
	[InlineData(130, 0, 12)]
	public void StarsAndScoreFactorGoByTheTimeBands(float seconds, int stars, int score)
	{
		TestGame.Fresh();
		Stage(0);
		TestGame.Run("click cannonscript.Fire", "frames 3");
		// The clock is overwritten after firing and before the win is scored. For example, 15
		// seconds gives 2 stars and a score of 22, 60 seconds gives 1 star and 15, and 130 seconds
		// gives no stars and 12.
		helperscript.gameTime = seconds;
		TestGame.Run("wait 3");
		Assert.Equal("Stars : " + stars, TestGame.Text("starCounter"));
		Assert.Equal(score, helperscript.score);
		// The number of star objects shown must match the star count.
		Assert.Equal(new[] { stars > 0, stars > 1, stars > 2 }, new[] { TestGame.Shown("star1"), TestGame.Shown("star2"), TestGame.Shown("star3") });
	}

	[Fact]
	public void StarsAreSavedOnlyWhenBetterInAnArrayGrownToTheStage()
	{
		TestGame.Fresh();
		Stage(4);
		// Stage 5 is won at 40, 5 and then 60 seconds. The saved value goes 1, then 3, and stays 3
		// after the worse 60-second win. The array is only as long as the stages played.
		foreach (float seconds in new[] { 40f, 5f, 60f })
		{
			TestGame.Touch(2.78f, 2.5f);
			TestGame.Run("click cannonscript.Fire", "frames 3");
			helperscript.gameTime = seconds;
			TestGame.Run("wait 3");
			Assert.Equal(new[] { 0, 0, 0, 0, seconds == 40f ? 1 : 3 }, helperscript.GetConfig().stars);
			// Replay between wins restarts the same stage. The last win stays on the panel for
			// nextStage.
			if (seconds != 60f) TestGame.Run("click cannonscript.Replay", "wait 1");
		}
		TestGame.Run("click cannonscript.nextStage", "wait 1");
		TestGame.Touch(3.10f, 2.35f);
		TestGame.Run("click cannonscript.Fire", "wait 3");
		// Winning the next stage without changing the clock gives 3 stars and grows the array to 6
		// entries.
		Assert.Equal(new[] { 0, 0, 0, 0, 3, 3 }, helperscript.GetConfig().stars);
	}

	[Fact]
	public void TheLaserPathReflectsOffTheWall()
	{
		TestGame.Fresh();
		LastConfig cfg = helperscript.GetConfig();
		cfg.features = new[] { "laser" };
		helperscript.SaveConfig(cfg);
		helperscript.GetFeatures(true);
		Stage(0);
		TestGame.Touch(0.41f, 1f);
		// The laser path has 21 points. The first point left of x = 0.15 is taken as the bounce
		// off the left wall.
		Vector3[] path = Cannon.GetComponent<LineRenderer>().points;
		Assert.Equal(21, path.Length);
		int hit = System.Array.FindIndex(path, p => p.x < 0.15f);
		Assert.InRange(hit, 1, 19);
		Vector3 before = path[hit] - path[hit - 1], after = path[hit + 1] - path[hit];
		Assert.True(before.x < 0 && after.x > 0 && before.y > 0 && after.y > 0);
		// Equal x and y steps after the bounce show the path leaving at 45 degrees.
		Assert.Equal(after.x, after.y, 3);
		TestGame.Run("click cannonscript.Right", "frames 5", "click cannonscript.PointerUp");
		// Turning the cannon redraws the path, so its second point moves.
		Assert.NotEqual(path[1], Cannon.GetComponent<LineRenderer>().points[1]);
	}

	[Fact]
	public void ACoinGivesHalfTheStagePointsAndTheBallFliesOn()
	{
		TestGame.Fresh();
		Stage(2);
		TestGame.Touch(2.98f, 2.08f);
		FireAndWait();
		// After the shot passes a coin, one coin is left on the stage. The score panel shows the
		// 25 for the win plus 10 for the coin, 35 in all.
		Assert.Single(GameObject.FindGameObjectsWithTag("coin"));
		Assert.Equal(" 25\n+10", TestGame.Text("doneScore").Replace("\r", ""));
		Assert.Equal(35, helperscript.score);
	}

	[Fact]
	public void AnExtraRoundPickupAddsItsRounds()
	{
		TestGame.Fresh();
		SetRounds(9);
		Stage(4);
		// The pickup on stage 5 shows x10. After one shot from 9 rounds, collecting it gives 9 - 1
		// + 10 = 18.
		Assert.Equal("x10", GameObject.FindWithTag("rounds").GetComponentInChildren<TextMesh>().text);
		TestGame.Touch(3.26f, 2.93f);
		FireAndWait();
		Assert.Equal(18, helperscript.BallCount());
		Assert.Equal("18", TestGame.Text("firePLeftTxt"));
	}

	/// <summary>Misses on stage 7 (cannon turned 40 degrees right): after the last shot, the
	/// double-shot feature gives one more, the free build offers the continue ad once the play
	/// count (counted from the second launch) is above 1, else the lost screen.</summary>
	[Theory]
	[InlineData(false, 1, true, 2, "Next hit")]
	[InlineData(false, 1, true, 3, "lost")]
	[InlineData(true, 3, false, 1, "ad offer")]
	[InlineData(true, 2, false, 1, "lost")]
	public void RoundEndBranchesOfManageEnd(bool free, int launches, bool shots2, int misses, string end)
	{
		string dir = TestGame.Fresh(free);
		TestGame.Run("wait 2");
		// Each extra launch restarts on the same data folder, so the saved play count keeps
		// growing.
		for (int i = 1; i < launches; i++) { TestGame.Restart(dir, free); TestGame.Run("wait 2"); }
		Stage(6);
		// The double-shot flag is set directly, without spending any saved use.
		helperscript.GetFeatures(false).IsShots2 = shots2;
		TestGame.Touch(4.61f, 0.883f);
		for (int i = 0; i < misses; i++) FireAndWait();
		TestGame.Run("frames 1");
		// The lost scene is checked first, then the ad offer, and otherwise the zoom message text
		// is used.
		string shown = Application.loadedLevel == 2 ? "lost" : TestGame.Shown("adOptionCanvas") ? "ad offer" : TestGame.Text("zoomMessage");
		Assert.Equal(end, shown);
	}
}
