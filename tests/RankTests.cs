/*
 * Checks the leaderboard against the game server that Play.NextRun resets, and against fixed
 * replies from a small HTTP listener. Serve points the game's host at a loopback port where every
 * request gets the same text, so bad or odd replies can be fed to the game. Rows are read through
 * their RankItemCtrl components, and the player's own row through the "my" object. Most tests end
 * by requiring Engine.Exceptions to be empty, so a bad reply must be handled, not thrown.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The leaderboard (RankUIManager, RankItemCtrl) from the game-server stand-in.</summary>
[Collection("Engine")]
public class RankTests
{
	/// <summary>
	/// Label text of a row's child with the given name.
	/// </summary>
	static string Text(Transform t, string name) => t.Find(name).GetComponent<UILabel>().text;

	/// <summary>Points the game's host at a server that answers every request with this text.</summary>
	static void Serve(string reply)
	{
		// Listening on port 0 makes the system pick a free loopback port; the probe is stopped so
		// HttpListener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://" + address + "/");
		listener.Start();
		// The background thread answers each request, forever, with the same UTF-8 body;
		// IsBackground keeps it from holding the process open.
		new Thread(() => { while (true) listener.GetContext().Response.Close(Encoding.UTF8.GetBytes(reply), false); }) { IsBackground = true }.Start();
		// From here on the game's requests to its host go to this listener.
		WWW.hostAliases["gameapi.example"] = address;
	}

	/// <summary>A fresh save past the tutorial, with no team yet: the menu scene opens at the login panel.</summary>
	static void PastTheGuide()
	{
		Play.Fresh();
		var start = LocalDataService.GetPlayerInfo();
		// guidestep 100 marks the tutorial done, yet the save has no team, so the menu scene opens
		// at the login panel.
		start.guidestep = 100;
		LocalDataService.UpdatePlayerInfo(start);
	}

	[Fact]
	public void ANewPlayerIsListedWithTheirOwnRowAndTheServerKeepsThemAcrossRuns()
	{
		PastTheGuide();
		Play.MenuScene();
		Player.Run("click Heads/3");
		// The request mask must be on show right after the click, while the register request is
		// still pending.
		Player.Click(Player.Find("Btn_Confirm"));
		Assert.NotNull(Player.Find("NetworkRequestMask(Clone)"));
		// Waits for both the menu and the mask's removal, as the reply comes over the network.
		EventTests.Until(() => Player.Find("MainMenuPanel") != null && Player.Find("NetworkRequestMask(Clone)") == null);
		var info = LocalDataService.GetPlayerInfo();
		// A non-empty userid shows the server registered the team.
		Assert.NotEqual("", info.userid);
		Player.Run("click Btn_Signup");
		EventTests.Until(() => Player.Find("day1/1") != null);
		Player.Run("click day1/1");
		// Signing day 1 is what keeps the sign-up reminder away on the next run.
		EventTests.Until(() => LocalDataService.GetPlayerInfo().signUpDay == 1);

		// The next run, on the same save folder, meets a server that starts from its file.
		Play.NextRun();
		Play.MenuScene();
		// The server reads its file again on NextRun, so the player is still listed and still
		// signed up.
		EventTests.Until(() => Player.Find("NetworkRequestMask(Clone)") == null);
		Assert.Null(Player.Find("signupReminder"));
		Player.Run("click Btn_Rank");
		EventTests.Until(() => Player.Find("RankItem") != null);
		var rows = Object.FindObjectsOfType<RankItemCtrl>().Select(r => r.transform).ToList();
		// Exactly one row carries the team's name; as the only player it ranks 1 with the head
		// picked at login.
		var mine = Assert.Single(rows, r => Text(r, "name") == info.teamname);
		Assert.Equal("1", Text(mine, "rank"));
		Assert.Equal("head3", mine.Find("head").GetComponent<UISprite>().spriteName);
		Assert.Equal(info.teamname, Text(Player.Find("my").transform, "myname"));
		Assert.Equal("1", Text(Player.Find("my").transform, "myrank"));
		Assert.Equal("战斗力", Player.Find("tag3label").GetComponent<UILabel>().text);

		// The PVP tab lists the one row there is.
		Player.Run("click RankPanel/Tabs/1");
		// The PVP tab changes the column title and lists a single row.
		Assert.Equal("PVP排名", Player.Find("tag3label").GetComponent<UILabel>().text);
		Assert.Single(Object.FindObjectsOfType<RankItemCtrl>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AReplyThatIsNotJsonOrHasANullFieldTakesTheMaskAwayAtOnce()
	{
		PastTheGuide();
		// rankData is static, so rows left by an earlier test are cleared first.
		RankUIManager.rankData.Clear();
		// An HTML body is not JSON; confirm must still reach the menu and drop the mask within
		// half a second.
		Serve("<html>502 Bad Gateway</html>");
		Play.MenuScene();
		Player.Run("click Btn_Confirm");
		Player.Run("wait 0.5");
		Assert.NotNull(Player.Find("MainMenuPanel"));
		Assert.Null(Player.Find("NetworkRequestMask(Clone)"));

		// A player who never set a head is listed with a null one.
		Serve("{\"code\":\"200\",\"dataList\":[{\"id\":1,\"userId\":\"\",\"userName\":\"Ace\",\"userHead\":null,\"type\":1,\"maxWave\":0,"
			+ "\"createDate\":\"2026-01-01 00:00:00\",\"heroIds\":\"3\",\"heroLvs\":\"1\",\"rankNum\":1}]}");
		// A row whose userHead is null still shows its name, with no exception.
		Player.Run("click Btn_Rank");
		Player.Run("wait 0.5");
		Assert.Equal("Ace", Text(Player.Find("RankItem").transform, "name"));
		Assert.Null(Player.Find("NetworkRequestMask(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ATeamNameWithSpacesAndAnAmpersandReachesTheServerWhole()
	{
		Play.Menu();
		// Registers a name with spaces and an ampersand directly, on UIManager's coroutine runner;
		// the rank list must show it unchanged, so the request must carry it whole.
		Player.Find("UIManager").GetComponent<UIManager>().StartCoroutine(WebService.FastRegister("Tom & Jerry"));
		Player.Run("wait 0.5");
		Player.Run("click Btn_Rank");
		Player.Run("wait 0.5");
		Assert.Equal("Tom & Jerry", Text(Player.Find("RankItem").transform, "name"));
	}

	[Fact]
	public void ATabSwitchWhileAListLoadsShowsOnlyTheNewTabsList()
	{
		Play.Menu();
		Player.Run("click Btn_Rank");
		// Tab 3 is clicked before the first list has loaded; after a second only tab 3's title and
		// its one row may show.
		Player.Run("click RankPanel/Tabs/3");
		Player.Run("wait 1");
		Assert.Equal("最高层数", Player.Find("tag3label").GetComponent<UILabel>().text);
		Assert.Single(Object.FindObjectsOfType<RankItemCtrl>());
	}

	[Fact]
	public void OfflineTheListIsEmptyAndTheOwnRowShowsNoRank()
	{
		// The change callback only points the host at a loopback port with nothing on it, so every
		// request fails.
		Play.Menu(info => WWW.hostAliases["gameapi.example"] = "127.0.0.1:1");
		Player.Run("click Btn_Rank");
		Player.Run("wait 1");
		Assert.Empty(Object.FindObjectsOfType<RankItemCtrl>());
		// With no reply the own row shows "-" for its rank.
		Assert.Equal("-", Text(Player.Find("my").transform, "myrank"));
		Assert.Empty(Engine.Exceptions);
	}
}
