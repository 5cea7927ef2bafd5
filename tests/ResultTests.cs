/*
 * Plays stage 1 or the endless tower's first floor through Play, forces the outcome, and checks
 * the result panel and the save afterwards. Win ends a battle through LevelManager.GoWin and waits
 * for MainGameResultPanel; Stage1's change callback edits the save before the battle so prior
 * stars, experience or levels can be set up. The checks cover stars, map progress, hero experience
 * and levels, coin, material drops, endless floors and the panel's buttons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>The result screen after a battle: stars, experience, coin, drops, stage progress, endless floors, its buttons.</summary>
[Collection("Engine")]
public class ResultTests
{
	/// <summary>The running battle won through LevelManager's own win, up to the result panel.</summary>
	static void Win()
	{
		// GoWin is the same win the battle itself uses, so the whole result path runs.
		LevelManager.Instance.GoWin();
		Await("MainGameResultPanel");
	}

	static bool BackEnabled
	{
		// The back button stays disabled while the experience bars fill.
		get { return Player.Find("MainGameResultPanel/Btn_Back").GetComponent<UIButton>().isEnabled; }
	}

	[Fact]
	public void WinningStage1ShowsTheVictoryWithItsStars()
	{
		Stage1();
		Win();

		// The star targets come from StMap 1, so the labels are built from its star1 and star3.
		var map = LocalDataService.GetStMapById(1);
		Assert.Equal("VICTORY", Text("MainGameResultPanel/title1"));
		Assert.Equal("1", Text("MainGameResultPanel/level"));
		Assert.Equal("血量高于" + map.star1 + "%", Text("normallevelinfo/target1"));
		Assert.Equal("连击数高于" + map.star3, Text("normallevelinfo/target3"));
		// Won at once, unhurt and with no combo: the HP and time stars, not the combo star.
		Assert.NotNull(Player.Find("normallevelinfo/target1icon"));
		Assert.NotNull(Player.Find("normallevelinfo/target2icon"));
		Assert.Null(Player.Find("normallevelinfo/target3icon"));
		// A met target is green and a missed one gray.
		Assert.Equal(Color.green, Player.Find("normallevelinfo/target2").GetComponent<UILabel>().color);
		Assert.Equal(Color.gray, Player.Find("normallevelinfo/target3").GetComponent<UILabel>().color);
		var stars = Player.Find("starGrid").GetComponentsInChildren<UISprite>().Select(s => s.color).ToArray();
		// Earned stars are tinted this gold; the first two are gold and the third is not.
		var gold = new Color(1, 0.8235294f, 0.57254905f);
		Assert.Equal(new[] { gold, gold }, stars.Take(2));
		Assert.NotEqual(gold, stars[2]);
	}

	[Fact]
	public void AWinSavesTheStageStarsAndReachesTheNextStage()
	{
		Stage1();
		Win();

		// Map 1 saves the 2 stars won, map 2 is opened with 0 stars and becomes the last map.
		Assert.Equal(2, LocalDataService.GetDyMapById(1).star);
		Assert.Equal(0, LocalDataService.GetDyMapById(2).star);
		Assert.Equal(2, LocalDataService.GetLastDyMap().id);
	}

	[Fact]
	public void ReplayingStage1ReachesNothingNew()
	{
		Stage1(info =>
		{
			// Map 1 already holds 3 stars and map 2 exists with 1; a 2-star win must not lower map
			// 1, change map 2 or open map 3.
			var first = LocalDataService.GetDyMapById(1);
			first.star = 3;
			LocalDataService.UpdateDyMap(first);
			LocalDataService.InsertDyMap(new DyMap { id = 2, star = 1 });
		});
		Win();

		Assert.Equal(3, LocalDataService.GetDyMapById(1).star);
		Assert.Equal(1, LocalDataService.GetDyMapById(2).star);
		Assert.Null(LocalDataService.GetDyMapById(3));
		Assert.Equal(2, LocalDataService.GetLastDyMap().id);
	}

	[Fact]
	public void TheHeroesGainTheStageExperienceAndLevelUpWhenEnough()
	{
		// Lilith at 0 exp stays below level 1's 59 with the stage's 55; Hanano at 10 passes it.
		Stage1(info =>
		{
			// Hanano joins as the second hero, so both heroes gain the stage's experience.
			info.character2id = 2;
			var hanano = LocalDataService.GetDyRoleByStId(2);
			hanano.exp = 10;
			LocalDataService.UpdateDyRole(hanano);
		});
		int exp = LocalDataService.GetStMapById(1).exp;
		Win();

		bool effect = false;
		// Runs 90 frames and records whether LevelUpEffect showed on any of them, as it may not
		// last.
		for (int i = 0; i < 90; i++)
		{
			effect |= Player.Find("LevelUpEffect") != null;
			Player.Frames(1);
		}

		var lilith = LocalDataService.GetDyRoleByStId(3);
		Assert.Equal(1, lilith.level);
		Assert.Equal(exp, lilith.exp);
		var hanano = LocalDataService.GetDyRoleByStId(2);
		Assert.Equal(2, hanano.level);
		// Leftover experience after the level-up: 10 + 55 - 59 = 6 at level 2.
		Assert.Equal(10 + exp - Tools.CalcRoleLevelUpExp(1), hanano.exp);
		// Hanano's saved hp after reaching level 2 must be 162.
		Assert.Equal(150 + 3 * 2 * 2, hanano.hp);
		Assert.True(effect, "the level-up effect showed");
		var rows = Player.Find("characterGrid").transform;
		// The row with head sprite "nurse01" is the one expected at level 2, with its hp-up mark
		// shown.
		var row = Enumerable.Range(0, rows.childCount).Select(rows.GetChild).Single(t => t.Find("head").GetComponent<UISprite>().spriteName == "nurse01");
		Assert.Equal("2", row.Find("level").GetComponent<UILabel>().text);
		Assert.True(row.Find("hpup").gameObject.activeSelf);
		Assert.Equal(exp.ToString(), row.Find("exp").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheStageCoinAndThePickedUpCoinsAreAdded()
	{
		Stage1();
		int coin = LocalDataService.GetPlayerInfo().coin;
		// Two coins picked up, as DropCoin adds them.
		LevelManager.Instance.MWeaponBackpack.AddCoin(20);
		LevelManager.Instance.MWeaponBackpack.AddCoin(15);
		Win();

		int stageCoin = LocalDataService.GetStMapById(1).coin;
		Assert.Equal(stageCoin + " + 35", Text("MainGameResultPanel/coin/coinNum"));
		Assert.Equal(coin + stageCoin + 35, LocalDataService.GetPlayerInfo().coin);
	}

	[Fact]
	public void TheDropsShownLandInDyMaterial()
	{
		Stage1();
		// Material counts 1 to 10 before the win, to compare with what the panel shows.
		var before = Enumerable.Range(1, 10).ToDictionary(id => id, id => LocalDataService.GetDyMaterialByStId(id).num);
		Win();

		// Each slot shown: "name xN" with the icon "material<id>" (Normal, no vip: the count saved is the count shown).
		var shown = new Dictionary<int, int>();
		var items = Player.Find("itemGrid").transform;
		foreach (Transform item in items)
		{
			if (!item.gameObject.activeSelf)
				continue;
			// The id comes from the icon name after "material", the count from after " x"; counts
			// are summed in case one id fills two slots.
			int id = int.Parse(item.Find("icon").GetComponent<UISprite>().spriteName.Substring("material".Length));
			int num = int.Parse(item.Find("name").GetComponent<UILabel>().text.Split(" x")[1]);
			shown[id] = (shown.TryGetValue(id, out int n) ? n : 0) + num;
		}
		// Stage 1's fixed drops ("6-10", "8-10") are among them, with its two random ones.
		Assert.Equal(4, items.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.True(shown[6] >= 10 && shown[8] >= 10);
		foreach (var pair in before)
			Assert.Equal(pair.Value + (shown.TryGetValue(pair.Key, out int n) ? n : 0), LocalDataService.GetDyMaterialByStId(pair.Key).num);
	}

	[Fact]
	public void AnEndlessRunSavesItsFloors()
	{
		Endless();
		int coin = LocalDataService.GetPlayerInfo().coin;

		// The team falls, as an enemy's hit does it, and the revive is declined.
		PlayerControllerBase.curPlayer.GetComponent<ITakeDamage>().Damage(null, 100000, 100, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
		Player.Run("click CloseBtn");
		Await("MainGameResultPanel");

		// MCurrentLevel is the floor reached; the panel shows floor - 1 as cleared, while both
		// saved floors take floor itself.
		int floor = LevelManager.Instance.MCurrentLevel;
		Assert.Equal("VICTORY", Text("MainGameResultPanel/title1"));
		Assert.Equal("恭喜您成功攻克层数", Text("MainGameResultPanel/levelinfo"));
		Assert.Equal((floor - 1).ToString(), Text("MainGameResultPanel/level"));
		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal(floor, info.lastNormalFloor);
		Assert.Equal(floor, info.bestNormalFloor);
		// Floor coin is truncated: on floor 3, 160 + 1.6 * 9 = 174.4 gives 174.
		Assert.Equal(coin + (int)(160 + 1.6f * floor * floor), info.coin);
	}

	[Fact]
	public void BackReturnsToTheMapWhoseStartOpensTeamSetupForStage2()
	{
		Stage1();
		Win();
		// Held back while the experience bars fill.
		Assert.False(BackEnabled);
		// Three seconds let the bars fill, after which Back is enabled.
		Player.Run("wait 3");
		Assert.True(BackEnabled);

		Player.Run("click MainGameResultPanel/Btn_Back");
		// Back returns to the UI scene with stage 2 selected on the map, and its start opens team
		// setup for stage 2.
		Reach("UI");
		Player.Frames(3);
		Assert.NotNull(Player.Find("Map1/level2/selected"));
		Player.Run("click MapPanel/Btn_Start");
		Assert.Equal("关卡2", Text("ConfigurePanel/levelinfoLabel"));
	}

	[Fact]
	public void AHeroStoppingAtTheLevelCapBringsTheButtonsBack()
	{
		// Lilith 8 exp short of level 99, where the level-ups stop.
		Stage1(info =>
		{
			// Lilith starts 8 short of level 98's threshold, so the stage's experience takes her
			// to 99, where level-ups stop.
			var lilith = LocalDataService.GetDyRoleByStId(3);
			lilith.level = 98;
			lilith.exp = Tools.CalcRoleLevelUpExp(98) - 8;
			LocalDataService.UpdateDyRole(lilith);
		});
		Win();
		Player.Run("wait 3");

		// Stopping at the cap must still enable both Back and Restart.
		Assert.Equal(99, LocalDataService.GetDyRoleByStId(3).level);
		Assert.True(BackEnabled);
		Assert.True(Player.Find("MainGameResultPanel/Btn_Restart").GetComponent<UIButton>().isEnabled);
	}
}
