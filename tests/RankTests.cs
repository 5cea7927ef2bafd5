using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The leaderboard (RankUIManager, RankItemCtrl) from the game-server stand-in.</summary>
[Collection("Engine")]
public class RankTests
{
	static string Text(Transform t, string name) => t.Find(name).GetComponent<UILabel>().text;

	[Fact]
	public void ANewPlayerIsListedWithTheirOwnRow()
	{
		Play.Fresh();
		var start = LocalDataService.GetPlayerInfo();
		start.guidestep = 100;
		LocalDataService.UpdatePlayerInfo(start);
		Engine.LoadScene("UI");
		Player.Frames(3);
		Player.Click(Player.Find("Btn_Confirm"));
		Assert.NotNull(Player.Find("NetworkRequestMask(Clone)"));
		EventTests.Until(() => Player.Find("MainMenuPanel") != null);
		Assert.Null(Player.Find("NetworkRequestMask(Clone)"));
		var info = LocalDataService.GetPlayerInfo();
		Assert.NotEqual("", info.userid);

		Player.Run("click Btn_Rank");
		EventTests.Until(() => Player.Find("RankItem") != null);
		var rows = Object.FindObjectsOfType<RankItemCtrl>().Select(r => r.transform).ToList();
		var mine = Assert.Single(rows, r => Text(r, "name") == info.teamname);
		Assert.Equal("1", Text(mine, "rank"));
		Assert.Equal(info.teamname, Text(Player.Find("my").transform, "myname"));
		Assert.Equal("1", Text(Player.Find("my").transform, "myrank"));
		Assert.Equal("战斗力", Player.Find("tag3label").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}
}
