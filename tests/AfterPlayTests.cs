// Jobs J28-J30 and J32: lost screen, unlock message, market, awards; and the rules they rest on.
using System;
using UnityEngine;
using Xunit;

public class AfterPlayTests
{
	/// <summary>
	/// Passes the difference between n and the current count, so 10 held and 6 wanted gives -4;
	/// MarketPrices checks that BallCount() then reads back 10.
	/// </summary>
	static void SetRounds(int n) { helperscript.BallCountChange(n - helperscript.BallCount()); }

	/// <summary>Stage index i played and lost: every shot, aimed at dx beside the cannon and 0.5 above
	/// it, misses the castle.</summary>
	static void LoseStage(int i, float dx)
	{
		// The stage index is set before scene 1 is loaded.
		helperscript.currentStageIndex = i;
		TestGame.Run("load 1", "wait 1");
		// The touch is placed relative to the cannon, so the aim does not depend on where the
		// stage puts it.
		Vector3 c = GameObject.Find("cannon").transform.position;
		TestGame.Touch(c.x + dx, c.y + 0.5f);
		// At most three shots are fired, and the loop stops as soon as scene 1 is no longer
		// loaded, so a stage that ends early gets no further clicks.
		for (int shot = 0; shot < 3 && Application.loadedLevel == 1; shot++) TestGame.Run("click cannonscript.Fire", "wait 8");
	}

	/// <summary>
	/// Index 4 and index 30 fall on either side of the 30-stage split, so escaping from the lost
	/// screen returns to stage select scene 3 or 7.
	/// </summary>
	[Theory]
	[InlineData(4, 3)]
	[InlineData(30, 7)]
	public void J28_LostScreenShowsTheLevelAndQuitsToStageSelect(int stage, int select)
	{
		TestGame.Fresh();
		// Stage counts are loaded before playing, as every other test here that depends on stage
		// numbers also does.
		helperscript.GetTotalStageCount();
		LoseStage(stage, -1);
		Assert.Equal(2, Application.loadedLevel);
		// The level label is one-based: index 4 shows "Level : 5".
		Assert.Equal("Level : " + (stage + 1), TestGame.Text("doneLevel"));
		Assert.Equal("Rounds Left : 9997", TestGame.Text("doneLeft"));
		Assert.Equal("Level : 1 out of 60", TestGame.Text("stageLeft"));
		// Replay reloads scene 1 for the same stage, so a second loss below brings the lost screen
		// back for the escape test.
		TestGame.Run("click middleLayerscript.Replay", "frames 1");
		Assert.Equal(1, Application.loadedLevel);
		LoseStage(stage, -1);
		TestGame.Run("escape", "frames 1");
		Assert.Equal(select, Application.loadedLevel);
	}

	/// <summary>
	/// Only (2, 51, 6) shows the offer; each other row lowers exactly one of the three values, so
	/// each condition is needed: this loss being the third, more than 50 coins, more than 5 rounds.
	/// </summary>
	[Theory]
	[InlineData(2, 51, 6, true)]
	[InlineData(1, 51, 6, false)]
	[InlineData(2, 50, 6, false)]
	[InlineData(2, 51, 5, false)]
	public void LostScreenOffersHelpOnTheThirdLossInARowWithCoinsAndRounds(int lossesBefore, int coins, int rounds, bool offer)
	{
		TestGame.Fresh();
		helperscript.score = coins;
		SetRounds(rounds);
		helperscript.lostStageCount = lossesBefore;
		TestGame.Run("load 2", "frames 1");
		Assert.Equal(offer, TestGame.Shown("CanvasOffer"));
		Assert.Equal(!offer, TestGame.Shown("Canvas"));
		// The counter resets to 0 when help is offered and otherwise goes up by one, so (1, 51, 6)
		// leaves it at 2.
		Assert.Equal(offer ? 0 : lossesBefore + 1, helperscript.lostStageCount);
	}

	[Fact]
	public void TakingHelpCosts50CoinsAndReplaysTheStageWithSixShots()
	{
		TestGame.Fresh();
		helperscript.GetTotalStageCount();
		// Two earlier losses make the LoseStage below the third in a row, which is what makes the
		// offer appear.
		helperscript.lostStageCount = 2;
		helperscript.score = 120;
		helperscript.UpdateToConfigValues();
		// dx 0 aims straight above the cannon, unlike the -1 used in J28.
		LoseStage(1, 0);
		Assert.True(TestGame.Shown("yesBtn") && !TestGame.Shown("okBtn"));
		// YesClick only switches the dialog from the question to the offer text, with okBtn
		// replacing yesBtn; it does not pay.
		TestGame.Run("click middleLayerscript.YesClick");
		Assert.Equal("Consecutive fire Offer", TestGame.Text("header"));
		Assert.Equal("Give 50 coins and get 5 non stop fire rounds. (You have total:120 coins)", TestGame.Text("content"));
		Assert.True(TestGame.Shown("okBtn") && !TestGame.Shown("yesBtn"));
		TestGame.Run("click middleLayerscript.TakingHelp", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		// 120 coins minus the 50-coin price leaves 70.
		Assert.Equal(70, helperscript.score);
		Assert.Equal("5", helperscript.GetButtonText("shotCounter"));
	}

	[Fact]
	public void NoClickClosesTheOffer()
	{
		TestGame.Fresh();
		helperscript.score = 100;
		helperscript.lostStageCount = 2;
		// Loading scene 2 with two earlier losses and 100 coins shows the offer first, so NoClick
		// has a dialog to close.
		TestGame.Run("load 2", "frames 1", "click middleLayerscript.NoClick");
		Assert.True(TestGame.Shown("Canvas") && !TestGame.Shown("CanvasOffer"));
		Assert.Equal(100, helperscript.score);
	}

	[Fact]
	public void J29_UnlockMessageShowsTheWinMessageAndInvitesFriends()
	{
		TestGame.Fresh();
		helperscript.winMessage = " You have Unlocked\n Target Laser";
		TestGame.Run("load 4", "frames 1");
		Assert.Equal(helperscript.winMessage, TestGame.Text("Txt"));
		// The fake login state is shared by all tests, so it is saved here and put back in
		// finally, with IsLoggedIn cleared as well.
		string account = FB.Account, friends = FB.Friends;
		try
		{
			FB.Account = "7:Ann Lee"; FB.Friends = "11:Bo,12:Cy";
			TestGame.Run("click winmenuscript.FaceBookInvite");
			Assert.Equal("Thanks for inviting friends.", TestGame.Text("backLoad"));
			Assert.False(TestGame.Shown("inviteBtn"));
		}
		finally { FB.Account = account; FB.Friends = friends; FB.IsLoggedIn = false; }
	}

	/// <summary>
	/// The two stage-unlock messages raise the reached stage to 20 or 35 but never lower it (25 and
	/// 40 stay), and a feature unlock message leaves it unchanged.
	/// </summary>
	[Theory]
	[InlineData("Great work! You have unlocked\n upto 20 stages!", 8, 20)]
	[InlineData("Great work! You have unlocked\n upto 20 stages!", 25, 25)]
	[InlineData("Awesome! You have unlocked jungle stages!\n (upto 35 stages)", 21, 35)]
	[InlineData("Awesome! You have unlocked jungle stages!\n (upto 35 stages)", 40, 40)]
	[InlineData(" You have Unlocked\n Missiles", 8, 8)]
	public void UnlockMessagesRaiseTheReachedStage(string message, int reached, int after)
	{
		TestGame.Fresh();
		helperscript.GetTotalStageCount();
		helperscript.SaveAvailableStage(reached);
		helperscript.winMessage = message;
		TestGame.Run("load 4", "frames 1");
		Assert.Equal(after, helperscript.GetAvailableStage());
	}

	/// <summary>
	/// Stage 29 with status 0 goes to scene 7, status 5 goes to scene 11, and status 1 reloads
	/// scene 1; in every case the index moves on by one.
	/// </summary>
	[Theory]
	[InlineData(29, 0, 7)]
	[InlineData(9, 5, 11)]
	[InlineData(9, 1, 1)]
	public void NextGoesToTheJungleSelectTheBonusStageOrTheNextStage(int stage, int status, int scene)
	{
		TestGame.Fresh();
		helperscript.GetTotalStageCount();
		helperscript.currentStageIndex = stage;
		helperscript.GameStatus = status;
		TestGame.Run("load 4", "frames 1", "click winmenuscript.Next");
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(stage + 1, helperscript.currentStageIndex);
	}

	/// <summary>The market opened from the title, settled, with the given coins.</summary>
	static void OpenMarket(bool free, int coins)
	{
		TestGame.Fresh(free);
		TestGame.Run("click titlescript.GetFeatures", "frames 1");
		// Coins are set only after the market has opened, so the test's value is the one the
		// purchase sees.
		helperscript.score = coins;
	}

	[Fact]
	public void J30_MarketSellsAPowerUpShowsItsCountAndGoesBack()
	{
		OpenMarket(false, 700);
		// Scene 9 is the market.
		Assert.Equal(9, Application.loadedLevel);
		TestGame.Run("click marketscript.GetMissile", "click marketscript.GetPowerUps");
		Assert.Equal("You'v got it!", TestGame.Text("msg"));
		// 700 coins minus the 600-coin missile leaves 100; 599 is refused in MarketPrices.
		Assert.Equal("100", helperscript.GetButtonText("urScore"));
		Assert.Equal(" : 1", TestGame.Text("countMsl"));
		Assert.Contains("missile:1", helperscript.GetConfig().features);
		TestGame.Run("click marketscript.Back");
		Assert.True(TestGame.Shown("getbasicCanvas") && !TestGame.Shown("getFeatCanvas"));
		// The first Back returns from the power-up canvas to the basic one, and the second Back
		// leaves for the title scene.
		TestGame.Run("click marketscript.Back", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
	}

	/// <summary>
	/// Each pair marks one price boundary. Shots2 and Laser2 cost 300, FireB 400 and Missile 600,
	/// all buyable with exactly the price. Fire rounds and the unlocks need more than the price:
	/// 301 buys fire rounds for 300, while 300 does not.
	/// </summary>
	[Theory]
	[InlineData("GetShots2", 300, 0, "You'v got it!")]
	[InlineData("GetShots2", 299, 299, "Not enough points")]
	[InlineData("GetLaser2", 300, 0, "You'v got it!")]
	[InlineData("GetLaser2", 299, 299, "Not enough points")]
	[InlineData("GetMissile", 599, 599, "Not enough points")]
	[InlineData("GetFireB", 400, 0, "You'v got it!")]
	[InlineData("GetFireB", 399, 399, "Not enough points")]
	[InlineData("GetFireRounds", 301, 1, "You'v got it!")]
	[InlineData("GetFireRounds", 300, 300, "Not enough points")]
	[InlineData("UnlockHeavy", 2001, 1, "You'v got it!")]
	[InlineData("UnlockHeavy", 2000, 2000, "You don't have enough coins.")]
	[InlineData("UnlockOrange", 351, 1, "You'v got it!")]
	[InlineData("UnlockOrange", 350, 350, "You don't have enough coins.")]
	[InlineData("UnlockPurple", 351, 1, "You'v got it!")]
	[InlineData("UnlockPurple", 350, 350, "You don't have enough coins.")]
	public void MarketPrices(string method, int coins, int left, string msg)
	{
		OpenMarket(false, coins);
		SetRounds(10);
		TestGame.Run("click marketscript." + method);
		Assert.Equal(left, helperscript.score);
		Assert.Equal(msg, TestGame.Text("msg"));
		// Only a successful fire-rounds purchase adds rounds, from 10 to 15; every other row keeps
		// the 10 set above.
		Assert.Equal(method == "GetFireRounds" && left == 1 ? 15 : 10, helperscript.BallCount());
	}

	[Fact]
	public void AnUnlockIsBoughtOnlyOnce()
	{
		OpenMarket(false, 1000);
		TestGame.Run("click marketscript.UnlockOrange", "click marketscript.UnlockOrange");
		// 1000 minus one 350-coin orange unlock is 650; the second click takes nothing.
		Assert.Equal(650, helperscript.score);
		Assert.Equal("You have already unlocked this.", TestGame.Text("msg"));
		Assert.True(helperscript.GetFeatures(false).IsOrange);
	}

	[Fact]
	public void MarketAdGives300CoinsAndHidesItsButton()
	{
		OpenMarket(true, 10);
		TestGame.Run("click marketscript.ShowAds");
		Assert.Equal("Free 300 coins!", TestGame.Text("msg"));
		// The ad adds 300 coins to the 10 set, giving 310.
		Assert.Equal(310, helperscript.score);
		Assert.False(TestGame.Shown("adwatch"));
	}

	/// <summary>
	/// With Fresh(true), the button is shown only if the last ad was at least 4 minutes ago: 3
	/// hides it and 5 shows it. With Fresh(false), it stays hidden even after 60 minutes.
	/// </summary>
	[Theory]
	[InlineData(true, 3, false)]
	[InlineData(true, 5, true)]
	[InlineData(false, 60, false)]
	public void AdButtonHiddenWhenAdFreeOrWithin4MinutesOfTheLastAd(bool free, int minutesAgo, bool shown)
	{
		TestGame.Fresh(free);
		helperscript.lastAdDT = DateTime.Now.AddMinutes(-minutesAgo);
		TestGame.Run("click titlescript.GetFeatures", "frames 1");
		Assert.Equal(shown, TestGame.Shown("adwatch"));
	}

	[Fact]
	public void J32_AwardsSwitchBetweenBadgesAndMedalsAndGoBack()
	{
		TestGame.Fresh();
		TestGame.Run("load 8", "frames 1");
		Assert.True(TestGame.Shown("badgeCanvas") && !TestGame.Shown("medalCanvas"));
		// DynamicBtn toggles between the two canvases, and its label names the view it will switch
		// to.
		TestGame.Run("click achievementscript.DynamicBtn");
		Assert.True(TestGame.Shown("medalCanvas") && !TestGame.Shown("badgeCanvas"));
		Assert.Equal("awards", TestGame.Text("awardBtnTxt"));
		TestGame.Run("click achievementscript.DynamicBtn");
		Assert.True(TestGame.Shown("badgeCanvas") && !TestGame.Shown("medalCanvas"));
		Assert.Equal("medals", TestGame.Text("awardBtnTxt"));
		TestGame.Run("click achievementscript.Menu", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
	}
}
