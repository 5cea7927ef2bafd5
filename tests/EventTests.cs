/*
 * Tests the events screen reached from the main menu: sign-in, missions and recharge rewards. Each
 * test opens a screen, waits with Until for text or saved values that arrive later, and checks the
 * save through LocalDataService along with the labels and buttons shown. Every test ends by
 * checking that Engine.Exceptions is empty.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The events screen (EventUIManager): recharge rewards, the daily sign-in and the daily missions, the last two from the game-server stand-in.</summary>
[Collection("Engine")]
public class EventTests
{
	/// <summary>Runs frames until the condition holds.</summary>
	internal static void Until(Func<bool> done)
	{
		// Wall-clock time, so a condition that never holds fails after 10 s however fast or slow
		// frames run.
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
			Player.Frames(1);
		}
		// Two more frames let the screen catch up with the data it waited for.
		Player.Frames(2);
	}

	[Fact]
	public void SignInGivesTheDaysRewardOnceADay()
	{
		Play.Menu();
		Player.Run("click Btn_Signup");
		// The reward labels are empty until the answer fills them.
		Until(() => Text("day1/signupInfo1") != "");
		Assert.Equal("金币x1000", Text("day1/signupInfo1"));
		Assert.Null(Player.Find("EventPanel/signup/signedup"));

		// A later day's button gives nothing today, and a second tap on today's before the answer gives nothing more.
		Player.Run("click day3/3");
		Player.Run("click day1/1");
		Player.Run("click day1/1");
		Until(() => LocalDataService.GetPlayerInfo().signUpDay >= 1);
		var signed = LocalDataService.GetPlayerInfo();
		Assert.Equal((3000, 100, 1), (signed.coin, signed.diamond, signed.signUpDay));
		Assert.Null(Player.Find("day1/1"));
		Assert.NotNull(Player.Find("day1/signupGain1"));

		// A second day's button on the same day gives nothing; reopening the screen shows the
		// signed-up mark and the coins and day unchanged.
		Player.Run("click day2/2");
		Player.Run("click EventPanel/Btn_Close");
		Player.Run("click Btn_Signup");
		Until(() => Player.Find("EventPanel/signup/signedup") != null);
		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal((3000, 1), (info.coin, info.signUpDay));
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(7).num);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMissionsListComesFromTheServer()
	{
		Play.Menu();
		// Rows 1 to 8 get reversed st_ids and progress 1, so the list that comes back visibly
		// replaces them.
		for (int id = 1; id <= 8; id++)
		{
			var row = LocalDataService.GetDyMissionById(id);
			row.st_id = 9 - id;
			row.num = 1;
			LocalDataService.UpdateDyMission(row);
		}
		Player.Run("click Btn_Mission");
		Until(() => Text("row1/missionInfo1") != "");

		// The answer restores ids 1 to 8 in order with progress 0 and sets isRefreshMission.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, EventUIManager.indexs);
		for (int id = 1; id <= 8; id++)
			Assert.Equal((id, 0), (LocalDataService.GetDyMissionById(id).st_id, LocalDataService.GetDyMissionById(id).num));
		Assert.Equal("通关任意关卡3次    (0/3)", Text("row1/missionInfo1"));
		Assert.Equal("进行中", Text("row1/missionTitle1"));
		Assert.True(LocalDataService.GetPlayerInfo().isRefreshMission);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MissionPointsOpenTheRewardTiers()
	{
		// lastLoginDay is today's day count and isRefreshMission is true, so the save counts as
		// refreshed today and the rows edited below are the ones shown.
		Play.Menu(info => { info.lastLoginDay = (DateTime.Now - DateTime.MinValue).Days; info.isRefreshMission = true; });
		for (int id = 1; id <= 4; id++)
		{
			var row = LocalDataService.GetDyMissionById(id);
			// Progress set to each mission's target completes missions 1 to 4.
			row.num = LocalDataService.GetStMissionById(row.st_id).num;
			LocalDataService.UpdateDyMission(row);
		}
		Player.Run("click Btn_Mission");
		Player.Frames(2);
		// Four missions done give 40 points, which opens tier 2 but not tier 3.
		Assert.Equal("40", Text("mission/missionPoint"));
		Assert.Equal("已完成", Text("row4/missionTitle4"));
		Assert.Null(Player.Find("box3/3"));

		Player.Run("click box2/2");
		// Claiming tier 2 takes the diamonds from 100 to 110 and replaces its button with the
		// gained mark.
		Assert.Equal(110, LocalDataService.GetPlayerInfo().diamond);
		Assert.NotNull(Player.Find("box2/missionRewardGain2"));
		Assert.Null(Player.Find("box2/2"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RechargeRewardsOpenByTier()
	{
		// A recharge total of 30 opens tiers 1 and 2 but not 3.
		Play.Menu(info => info.recharge = 30);
		Player.Run("click Btn_Mission");
		Player.Run("click EventPanel/Tabs/1");
		Assert.NotNull(Player.Find("recharge2/2"));
		Assert.Null(Player.Find("recharge3/3"));

		Player.Run("click recharge1/1");
		var info = LocalDataService.GetPlayerInfo();
		// Tier 1 is claimed once; its button gives way to the gained mark.
		Assert.Equal((3000, 110, 10), (info.coin, info.diamond, LocalDataService.GetDyMaterialByStId(2).num));
		Assert.NotNull(Player.Find("recharge1/rewardGain1"));
		Assert.Null(Player.Find("recharge1/1"));
		Assert.Empty(Engine.Exceptions);
	}
}
