// Jobs J10-J12: map, stage select, story; and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapMenuStoryTests
{
	/// <summary>A touch and release on the stage button "pre"+n of the grid.</summary>
	static void Tap(int n)
	{
		// The touch goes to the button's world position, and the frame that follows lets the grid
		// act on it.
		Vector3 p = GameObject.Find("pre" + n).transform.position;
		TestGame.Touch(p.x, p.y);
		TestGame.Run("frames 1");
	}

	/// <summary>Stage select (3 or 7) with its grid built, the stages reached and stars saved.</summary>
	static void Grid(int scene, int reached, params int[] stars)
	{
		TestGame.Fresh();
		// Stars passed as none still replace the saved array, leaving it empty.
		helperscript.SaveAvailableStage(reached);
		LastConfig cfg = helperscript.GetConfig();
		cfg.stars = stars;
		helperscript.SaveConfig(cfg);
		// Twelve frames give the grid time to build; J11 shows it grows a row of three per frame.
		TestGame.Run("load " + scene, "frames 12");
	}

	static string Back(int n)
	{
		return GameObject.Find("pre" + n).GetComponent<SpriteRenderer>().sprite.name;
	}

	static float ListY() { return GameObject.Find("ParentList").transform.position.y; }

	[Fact]
	public void J10_MapChoosesCannonAndBallAndOpensStageSelect()
	{
		TestGame.Fresh();
		// The score is set on the config itself, so the 2000-coin heavy unlock can be bought from
		// the market reached through the map.
		helperscript.GetConfig().score = 2500;
		TestGame.Run("load 6", "frames 1");
		Assert.False(TestGame.Shown("cann1"));
		TestGame.Run("click middleLayerscript.GotoMarket", "frames 1", "click marketscript.UnlockHeavy", "click marketscript.Back", "frames 1");
		TestGame.Run("click middleLayerscript.DesertStages @ButtonDsrt");
		// After the purchase only the heavy lock disappears; the orange and purple locks stay.
		Assert.False(TestGame.Shown("hLock"));
		Assert.True(TestGame.Shown("oLock") && TestGame.Shown("pLock"));
		TestGame.Run("click middleLayerscript.CannonSelect @cann2", "click middleLayerscript.BallSelect @ball3");
		// cann2 sets pan speed 420 and cann1 sets it back to 350; ball3 sets ball 3.
		Assert.Equal(420, helperscript.cannConn.panSpeed);
		Assert.Equal(3, helperscript.cannConn.ball);
		TestGame.Run("click middleLayerscript.CannonSelect @cann1");
		Assert.Equal(350, helperscript.cannConn.panSpeed);
		TestGame.Run("click middleLayerscript.StartStage", "frames 1");
		Assert.Equal(3, Application.loadedLevel);
		// Menu returns to the map and escape from there returns to the title, scene 0.
		TestGame.Run("click menuscript.Menu", "frames 1", "escape", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void J11_StageSelectBuildsARowAFrameAndOpensTheTappedStage()
	{
		TestGame.Fresh();
		helperscript.SaveAvailableStage(3);
		TestGame.Run("load 6", "frames 1", "click middleLayerscript.DesertStages", "click middleLayerscript.StartStage");
		// Right after StartStage only the first row of three buttons exists; one frame later the
		// second row is there too.
		Assert.Equal(3, Engine.SceneObjects.Count(o => o.name.StartsWith("pre")));
		TestGame.Run("frames 1");
		Assert.Equal(6, Engine.SceneObjects.Count(o => o.name.StartsWith("pre")));
		TestGame.Run("frames 10");
		// With 3 stages reached, button 4 gets the dark sprite, and tapping it keeps scene 3
		// loaded.
		Assert.Equal("btnFabDrk", Back(4));
		Tap(4);
		Assert.Equal(3, Application.loadedLevel);
		Tap(2);
		Assert.Equal(1, Application.loadedLevel);
		// Button n opens stage index n-1, so button 2 starts index 1.
		Assert.Equal(1, helperscript.currentStageIndex);
	}

	/// <summary>
	/// Index 30 opens stage select scene 7, and index % 30 + 1 gives its button there: index 30 is
	/// button 1. A "-" page means no sprite is set.
	/// </summary>
	[Theory]
	[InlineData(0, "img1 img2 img3 img4 -", "Play Now")]
	[InlineData(6, "imginfo -", "Continue")]
	[InlineData(30, "img7 img8 -", "Continue")]
	public void J12_StoryWalksThePagesOfTheStageThenPlays(int index, string pictures, string lastLabel)
	{
		Grid(index < 30 ? 3 : 7, 60);
		Tap(index % 30 + 1);
		Assert.Equal(5, Application.loadedLevel);
		GameObject img = GameObject.Find("img");
		string[] pages = pictures.Split(' ');
		for (int i = 0; i < pages.Length; i++)
		{
			if (i > 0) TestGame.Run("click middleLayerscript.nextImage");
			// Each page starts with the image at x between 1.3 and 1.4 and, within one second,
			// slides to below 1.
			Assert.InRange(img.transform.position.x, 1.3f, 1.4f);
			TestGame.Run("wait 1");
			Assert.True(img.transform.position.x < 1);
			Sprite shown = img.GetComponent<SpriteRenderer>().sprite;
			Assert.Equal(pages[i], shown == null ? "-" : shown.name);
		}
		// Only on the last page does the button label change (Play Now or Continue); one more
		// nextImage starts the stage in scene 1.
		Assert.Equal(lastLabel, helperscript.GetButtonText("btnNext"));
		Assert.Equal(5, Application.loadedLevel);
		TestGame.Run("click middleLayerscript.nextImage", "frames 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void PageTwoNumbersItsStagesFromOneAndOpensTheStage()
	{
		Grid(7, 60);
		Tap(2);
		// Button 2 on the second page gives index 31, which is 30 plus 2 minus 1.
		Assert.Equal(31, helperscript.currentStageIndex);
		Assert.Equal(1, Application.loadedLevel);
	}

	/// <summary>
	/// Reaching 30 stages keeps forest locked and 31 unlocks it. Bonus level 1 shows one bonus
	/// button, and level 3 shows both.
	/// </summary>
	[Theory]
	[InlineData(30, 0, false, 0)]
	[InlineData(31, 1, true, 1)]
	[InlineData(60, 3, true, 2)]
	public void ForestAndBonusButtonsFollowStagesAndBonusLevel(int reached, int bonus, bool forest, int bonusShown)
	{
		TestGame.Fresh();
		helperscript.SaveAvailableStage(reached);
		helperscript.SetBonusLevel(bonus);
		TestGame.Run("load 6", "frames 1");
		Assert.Equal(forest, TestGame.Shown("ButtonFsrt"));
		Assert.Equal(forest, TestGame.Shown("emptyfrst"));
		Assert.Equal(!forest, TestGame.Shown("lockImg"));
		Assert.Equal(bonusShown > 0, TestGame.Shown("bonus1"));
		Assert.Equal(bonusShown > 1, TestGame.Shown("bonus2"));
	}

	[Theory]
	[InlineData(3, "btnFab1 btnFab2 btnFab3 btnFab btnFab btnFab")]
	[InlineData(7, "btnFab3 btnFab2 btnFab1 btnFab btnFab btnFabDrk")]
	public void StarButtonsComeFromTheSavedStarsOfThePage(int scene, string expected)
	{
		// Stages 1-3 and 31-33 get stars 1,2,3 and 3,2,1. With 35 reached, slot 6 on page two
		// (stage 36) is dark, and unstarred reached slots get the plain btnFab.
		int[] stars = new int[34];
		stars[0] = 1; stars[1] = 2; stars[2] = 3;
		stars[30] = 3; stars[31] = 2; stars[32] = 1;
		Grid(scene, 35, stars);
		Assert.Equal(expected, string.Join(" ", Enumerable.Range(1, 6).Select(Back)));
	}

	[Theory]
	[InlineData(3, 0)]
	[InlineData(7, 31)]
	public void TheSlotAfterTheLastStageSaysMoreStagesComing(int scene, int slot)
	{
		TestGame.Fresh();
		TestGame.Run("load " + scene, "frames 12");
		GameObject q = Engine.SceneObjects.FirstOrDefault(o => o.GetComponent<TextMesh>() != null && o.GetComponent<TextMesh>().text == "??");
		// The marker's parent name is "pre" plus a number, so Substring(3) gives the slot. Page
		// one has no marker and 30 buttons; page two has 30 stages plus the marker in slot 31.
		Assert.Equal(slot, q == null ? 0 : int.Parse(q.transform.parent.name.Substring(3)));
		Assert.Equal(slot == 0 ? 30 : slot, Engine.SceneObjects.Count(o => o.name.StartsWith("pre")));
		if (slot == 0) return;
		Tap(slot);
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal("More stages coming soon", TestGame.Text("moreStageText"));
	}

	[Fact]
	public void ScrollingStaysWithinTheGridBounds()
	{
		Grid(3, 60);
		TestGame.Run("touch 0.5 0", "drag 0.5 2", "release");
		// A 2-unit drag moves the list to y 2, and a further 5-unit drag leaves it at 2 too, so
		// drags stop at that bound.
		Assert.Equal(2f, ListY(), 3);
		TestGame.Run("touch 0.5 0", "drag 0.5 5", "release");
		Assert.Equal(2f, ListY(), 3);
		TestGame.Run("click menuscript.PressDown", "wait 3");
		// Holding PressDown or PressUp for 3 seconds drives the list to about 6.28 or -0.97, and
		// it stays there after release.
		Assert.InRange(ListY(), 6.25f, 6.31f);
		TestGame.Run("click menuscript.PressUp", "wait 3", "click menuscript.PointerUp");
		Assert.InRange(ListY(), -1.01f, -0.94f);
		TestGame.Run("wait 0.5");
		Assert.InRange(ListY(), -1.01f, -0.94f);
	}
}
