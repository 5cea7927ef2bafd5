/*
 * Drives the menu scene with Player's scripted clicks and checks both the UI and what
 * LocalDataService saved. Each test starts from its own save folder through Play.Fresh or
 * Play.Menu, so no test sees another's save. The "Engine" collection runs the tests one at a time
 * because they share one engine and its static state. Some tests start a second run on the same
 * folder (Player.Start, Play.NextRun) to check what the save carries over.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// From the logo scene, clicks through and waits 4 seconds so the loading scene can hand over
	/// to the menu scene.
	/// </summary>
	static void EnterMenuScene()
	{
		Player.Run("click Btn_EnterGame");
		Player.Run("wait 4");
	}

	[Fact]
	public void FirstRunMakesATeamThenTheMenuAndTutorialOpen()
	{
		Play.Fresh();
		EnterMenuScene();
		// The login panel already holds a team name before anything is typed, and that same name
		// must reach the save and the menu.
		string team = Text("LoginPanel/name");
		Assert.False(string.IsNullOrEmpty(team));

		// Head 2 chosen here must come back as head 2 in the save and as the "head2" sprite on the
		// next run.
		Player.Run("click Heads/2");
		Player.Run("click Btn_Confirm");
		// Three frames let the confirm be handled before the save is read.
		Player.Run("frames 3");
		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal(2, info.head);
		Assert.Equal(team, info.teamname);
		Assert.Equal("1", info.userid);
		Assert.Null(Player.Find("LoginPanel"));
		// A new save shows full stamina, 99 of 99.
		Assert.Equal("99/99", Text("CommonPanel/sp"));
		Assert.Equal(info.coin.ToString(), Text("CommonPanel/coin"));
		Assert.Equal(info.diamond.ToString(), Text("CommonPanel/diamond"));

		// The tutorial opens at step 1; clicking its event shows step 2 and saves guidestep 2.
		Assert.NotNull(Player.Find("step1"));
		Player.Run("click step1event");
		Assert.NotNull(Player.Find("step2"));
		Assert.Equal(2, LocalDataService.GetPlayerInfo().guidestep);

		// A second start goes straight to the menu with what was saved.
		Player.Start();
		// Player.Start without Play.Fresh keeps the save folder, so the game starts from the logo
		// again on the saved team and head.
		EnterMenuScene();
		Assert.Null(Player.Find("LoginPanel"));
		Assert.Equal("head2", Player.Find("Btn_Head").GetComponent<UISprite>().spriteName);
		Assert.Equal(team, Text("MainMenuPanel/name"));
	}

	[Fact]
	public void ChoosingAHeroShowsItOrItsLock()
	{
		Play.Menu();
		Player.Run("click Roles/2");
		Assert.Equal(2, LocalDataService.GetPlayerInfo().character1id);
		// Hero 2's model becomes the first child of RolePosition, and no unlock button shows
		// because it is owned.
		Assert.Equal("Hanano", Player.Find("RolePosition").transform.GetChild(0).name);
		Assert.Null(Player.Find("Btn_Unlock"));

		// Hero 1 shows the unlock button, and character1id stays 2, so picking a locked hero is
		// not saved.
		Player.Run("click Roles/1");
		Assert.NotNull(Player.Find("Btn_Unlock"));
		Assert.Equal(2, LocalDataService.GetPlayerInfo().character1id);
	}

	static bool[] Muted()
	{
		// One mute flag per AudioSource on GameAudioManager; the tests expect exactly two.
		return Array.ConvertAll(Player.Find("GameAudioManager").GetComponents<AudioSource>(), source => source.mute);
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundInTheSaveAndTheyHoldAcrossRuns()
	{
		Play.Menu();
		Assert.Equal(new[] { false, false }, Muted());
		Player.Run("click Btn_Setting");
		Player.Run("click Music");
		Assert.False(LocalDataService.GetPlayerInfo().music);
		Assert.True(LocalDataService.GetPlayerInfo().sound);
		Player.Run("click Sound");
		Assert.False(LocalDataService.GetPlayerInfo().sound);
		Player.Run("click Btn_Close");
		Player.Run("wait 1");
		Assert.Null(Player.Find("SettingPanel"));
		// The save file stores the switches inverted: music off in PlayerInfo is written as
		// "musicLock":true.
		string file = System.IO.Path.Combine(Application.persistentDataPath, "LocalSave");
		Assert.Contains("\"musicLock\":true,\"soundLock\":true", System.IO.File.ReadAllText(file));

		// A new run rereads the file, so both sources start muted, and switching both back on
		// writes false again.
		Play.NextRun();
		Play.MenuScene();
		Assert.Equal(new[] { true, true }, Muted());
		Player.Run("click Btn_Setting");
		Player.Run("click Music");
		Player.Run("click Sound");
		Assert.Equal(new[] { false, false }, Muted());
		Assert.Contains("\"musicLock\":false,\"soundLock\":false", System.IO.File.ReadAllText(file));
	}

	[Fact]
	public void HeadPickerSavesTheHead()
	{
		Play.Menu();
		Player.Run("click Btn_Head");
		Player.Run("click headGrid/3");
		Player.Run("click Btn_Confirm");
		Player.Run("frames 2");
		Assert.Equal(3, LocalDataService.GetPlayerInfo().head);
		Assert.Equal("head3", Player.Find("Btn_Head").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TheMenuRemindsOfABetterRankAndAnUnsignedDay()
	{
		// The save's rank 5 is replaced by 1 once the menu loads, and the rank reminder shows; the
		// wait is for the sign-up reminder because a fresh save has not signed up today.
		Play.Menu(info => info.fightPointRank = 5);
		EventTests.Until(() => Player.Find("signupReminder") != null);
		Assert.NotNull(Player.Find("rankReminder"));
		Assert.Equal(1, LocalDataService.GetPlayerInfo().fightPointRank);
		Assert.Null(Player.Find("missionReminder"));
	}

	[Fact]
	public void ANewDayResetsTheDailyState()
	{
		Play.Menu(info =>
		{
			// lastLoginDay counts days since DateTime.MinValue, so today minus 1 is yesterday; the
			// menu must then write today, clear the sign-up and mission points, and set purchase
			// 2's count back to 3.
			info.lastLoginDay = (DateTime.Now - DateTime.MinValue).Days - 1;
			info.isSignUped = true;
			info.missionPoint = 40;
			var purchase = LocalDataService.GetDyPurchaseById(2);
			purchase.count = 0;
			LocalDataService.UpdateDyPurchase(purchase);
		});
		var saved = LocalDataService.GetPlayerInfo();
		Assert.Equal((DateTime.Now - DateTime.MinValue).Days, saved.lastLoginDay);
		Assert.False(saved.isSignUped);
		Assert.Equal(0, saved.missionPoint);
		Assert.Equal(3, LocalDataService.GetDyPurchaseById(2).count);
	}

	[Fact]
	public void MessageBoxAnswersTheClosedPvpAndCloses()
	{
		Play.Menu();
		Player.Run("click Btn_PVP");
		// The PVP button only opens a message box with this fixed text; OkBtn removes it within
		// two frames.
		Assert.Equal("暂未开放，敬请期待！", Text("messagelb"));
		Player.Run("click OkBtn");
		Player.Run("frames 2");
		Assert.Null(Player.Find("messagelb"));
	}
}
