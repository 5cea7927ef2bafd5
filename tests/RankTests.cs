using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The leaderboard (RankUIManager, RankItemCtrl) from the game-server stand-in.</summary>
[Collection("Engine")]
public class RankTests
{
	static string Text(Transform t, string name) => t.Find(name).GetComponent<UILabel>().text;

	[Fact]
	public void ANewPlayerIsListedWithTheirOwnRowAndTheServerKeepsThemAcrossRuns()
	{
		Play.Fresh();
		var start = LocalDataService.GetPlayerInfo();
		start.guidestep = 100;
		LocalDataService.UpdatePlayerInfo(start);
		Play.MenuScene();
		Player.Run("click Heads/3");
		Player.Click(Player.Find("Btn_Confirm"));
		Assert.NotNull(Player.Find("NetworkRequestMask(Clone)"));
		EventTests.Until(() => Player.Find("MainMenuPanel") != null && Player.Find("NetworkRequestMask(Clone)") == null);
		var info = LocalDataService.GetPlayerInfo();
		Assert.NotEqual("", info.userid);
		Player.Run("click Btn_Signup");
		EventTests.Until(() => Player.Find("day1/1") != null);
		Player.Run("click day1/1");
		EventTests.Until(() => LocalDataService.GetPlayerInfo().signUpDay == 1);

		// The next run, on the same save folder, meets a server that starts from its file.
		Play.NextRun();
		Play.MenuScene();
		EventTests.Until(() => Player.Find("NetworkRequestMask(Clone)") == null);
		Assert.Null(Player.Find("signupReminder"));
		Player.Run("click Btn_Rank");
		EventTests.Until(() => Player.Find("RankItem") != null);
		var rows = Object.FindObjectsOfType<RankItemCtrl>().Select(r => r.transform).ToList();
		var mine = Assert.Single(rows, r => Text(r, "name") == info.teamname);
		Assert.Equal("1", Text(mine, "rank"));
		Assert.Equal("head3", mine.Find("head").GetComponent<UISprite>().spriteName);
		Assert.Equal(info.teamname, Text(Player.Find("my").transform, "myname"));
		Assert.Equal("1", Text(Player.Find("my").transform, "myrank"));
		Assert.Equal("战斗力", Player.Find("tag3label").GetComponent<UILabel>().text);

		// The PVP tab lists the one row there is.
		Player.Run("click RankPanel/Tabs/1");
		Assert.Equal("PVP排名", Player.Find("tag3label").GetComponent<UILabel>().text);
		Assert.Single(Object.FindObjectsOfType<RankItemCtrl>());
		Assert.Empty(Engine.Exceptions);
	}
}
