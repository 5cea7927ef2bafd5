/*
 * Checks the UI scene's stage map, endless tower, team setup and PVP screen on a save built by
 * MenuWithStages: stage 1 at 3 stars, stage 2 at 1, stage 3 reached, Hanano leading, 99 stamina
 * and 1000 diamonds. Tests reach each screen by clicking named objects through Player.Run, then
 * compare labels, sprites and the save read back through LocalDataService. The starting tests
 * follow the scene from UI through Loading to Shooting2D with LeaveScene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>The stage map, the endless tower, team setup before a battle, and the PVP screen.</summary>
[Collection("Engine")]
public class MapTests
{
	/// <summary>The menu for a player who has cleared stage 1 with 3 stars and stage 2 with 1, and reached stage 3.</summary>
	static void MenuWithStages(System.Action<PlayerInfo> change = null)
	{
		// The lambda edits the save before the menu opens, so the map and team setup read these
		// values.
		Play.Menu(info =>
		{
			// Stage 1's row already exists and is updated; rows 2 and 3 are inserted, and a row is
			// what makes a stage reached.
			var first = LocalDataService.GetDyMapById(1);
			first.star = 3;
			LocalDataService.UpdateDyMap(first);
			LocalDataService.InsertDyMap(new DyMap { id = 2, star = 1 });
			LocalDataService.InsertDyMap(new DyMap { id = 3, star = 0 });
			// 2 is Hanano; 0 is an open, empty support slot and -1 a locked one, and unlocking a
			// slot turns its -1 into 0.
			info.character1id = 2;
			info.character2id = 0;
			info.character3id = -1;
			info.character4id = -1;
			info.sp = 99;
			info.diamond = 1000;
			// change runs last, so it can override any of the values above.
			change?.Invoke(info);
		});
	}

	/// <summary>Team setup for stage 2, reached through the map.</summary>
	static void TeamSetup(System.Action<PlayerInfo> change = null)
	{
		MenuWithStages(change);
		Player.Run("click Btn_Map");
		// Stage 2 is selected before Start, so team setup opens for stage 2.
		Player.Run("click Map1/level2");
		Player.Run("click MapPanel/Btn_Start");
	}

	static int ActiveStars(int stage)
	{
		// GetComponentsInChildren skips inactive children by default, so only the stars shown are
		// counted.
		return Player.Find("Map1/level" + stage + "/stars").GetComponentsInChildren<UISprite>().Length;
	}

	/// <summary>Runs frames until the scene changes from the one given (at most 10 s).</summary>
	static void LeaveScene(string scene)
	{
		// 300 frames bound the wait; if the scene never changes, the loop just ends and the
		// caller's scene assertion fails.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == scene; i++)
			Player.Frames(1);
	}

	[Fact]
	public void TheMapShowsTheStagesReachedAndTheirStars()
	{
		MenuWithStages();
		Player.Run("click Btn_Map");

		Assert.NotNull(Player.Find("Map1/level3/normal"));
		Assert.Null(Player.Find("Map1/level3/unlock"));
		Assert.NotNull(Player.Find("Map1/level4/unlock"));
		Assert.Null(Player.Find("Map1/level4/normal"));
		// Stage 4, with no row, shows its locked state and no stars.
		Assert.Equal(new[] { 3, 1, 0, 0 }, new[] { ActiveStars(1), ActiveStars(2), ActiveStars(3), ActiveStars(4) });
		// The furthest stage reached is selected on opening.
		Assert.NotNull(Player.Find("Map1/level3/selected"));
	}

	[Fact]
	public void SelectingAStageShowsItsBossRewardsAndGoals()
	{
		MenuWithStages();
		Player.Run("click Btn_Map");
		Player.Run("click Map1/level2");
		// A second lets the boss model and the labels load.
		Player.Run("wait 1");

		var map = LocalDataService.GetStMapById(2);
		var boss = LocalDataService.GetStEnemyById(map.boss);
		Assert.NotNull(Player.Find("Map1/level2/selected"));
		Assert.Null(Player.Find("Map1/level3/selected"));
		Assert.Equal(boss.name, Text("MapPanel/bossname"));
		Assert.Equal(map.exp.ToString(), Text("MapPanel/exp"));
		Assert.Equal(map.coin.ToString(), Text("MapPanel/coin"));
		Assert.Equal("坚持" + map.wave + "个回合", Text("MapPanel/target"));
		Assert.Equal("血量高于" + map.star1 + "%", Text("MapPanel/star1"));
		var model = Player.Find("MapPanel").transform.Find("3DUI/enemy").GetChild(0);
		Assert.Equal("UIEnemy" + map.boss + "(Clone)", model.name);
		// boss.pos and boss.scale are comma lists: the model takes its y from the second entry and
		// its x scale from the first.
		Assert.Equal(float.Parse(boss.pos.Split(',')[1]), model.localPosition.y);
		Assert.Equal(float.Parse(boss.scale.Split(',')[0]), model.localScale.x);
		// A drop1 holding the text null means no first drop icon.
		Assert.Equal(map.drop1 != "null", Player.Find("dropGrid/drop1") != null);
		Assert.True(Player.Find("MapPanel/Btn_Start").GetComponent<UIButton>().isEnabled);

		// A stage not reached yet shows its boss but cannot be started.
		Player.Run("click Map1/level5");
		Assert.False(Player.Find("MapPanel/Btn_Start").GetComponent<UIButton>().isEnabled);
		Assert.Equal("未解锁", Text("startgameLabel"));
	}

	[Fact]
	public void PagesTurnWithTheArrowsAndByDragging()
	{
		MenuWithStages();
		Player.Run("click Btn_Map");
		// One arrow step moves the clip offset by 1180 and turns to chapter 2, index 1.
		Player.Run("click right/1");
		Player.Run("frames 20");
		Assert.Equal("第2章", Text("MapPanel/chapter"));
		Assert.Equal(new Vector2(1180, 0), Player.Find("mapPanel").GetComponent<UIPanel>().clipOffset);
		Assert.Equal(1, MapUIManager.curMapIndex);

		var grid = Player.Find("mapGrid");
		// onDragStarted runs before centring so the move counts as a drag; isDrag is cleared again
		// once the page is centred.
		Player.Find("mapPanel").GetComponent<UIScrollView>().onDragStarted();
		grid.GetComponent<UICenterOnChild>().CenterOn(grid.transform.Find("Map4"));
		Assert.Equal("第4章", Text("MapPanel/chapter"));
		Assert.Equal(3, MapUIManager.curMapIndex);
		Assert.False(MapUIManager.isDrag);
	}

	[Fact]
	public void StartOpensTeamSetupForTheStage()
	{
		TeamSetup();
		Assert.Null(Player.Find("MapPanel"));
		Assert.Equal("关卡2", Text("ConfigurePanel/levelinfoLabel"));
		Assert.Equal("nurse01", Player.Find("ConfigurePanel/char1/head").GetComponent<UISprite>().spriteName);
		Assert.Equal("1/2", Text("characterNum"));

		// Closing team setup returns to the map.
		Player.Run("click ConfigurePanel/Btn_Close");
		Assert.NotNull(Player.Find("MapPanel"));
	}

	[Fact]
	public void BuyingABuffSpendsTenDiamondsAndShowsIt()
	{
		TeamSetup();
		var icon = Player.Find("buff7").GetComponent<UISprite>();
		// The icon is tinted until the buff is bought.
		Assert.NotEqual(Color.white, icon.color);

		Player.Run("click buff7/7");
		var info = LocalDataService.GetPlayerInfo();
		// 1000 diamonds less the 10 for the buff.
		Assert.Equal(990, info.diamond);
		Assert.True(info.buff7);
		Assert.Equal(Color.white, icon.color);
		Assert.Equal("990", Text("CommonPanel/diamond"));

		// A second purchase is refused.
		Player.Run("click buff7/7");
		Assert.Equal(990, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal("已经购买过该BUFF！", Text("messagelb"));
	}

	[Fact]
	public void TouchingABuffShowsItsTooltip()
	{
		TeamSetup();
		Player.Run("click buff8");
		Assert.Equal(LocalDataService.GetStBuffById(8).description, UITooltip.shownText);
	}

	[Fact]
	public void TheSupportPickerFillsASlot()
	{
		// Lilith is unlocked so that the picker has her to offer.
		TeamSetup(info => { var lilith = LocalDataService.GetDyRoleByStId(3); lilith.unlock = true; LocalDataService.UpdateDyRole(lilith); });
		Player.Run("click char2/1");
		// Hanano leads, so the picker lists Kelly, Lilith and Nana.
		Assert.Equal("lilith_6", Player.Find("char2button/head").GetComponent<UISprite>().spriteName);
		Player.Run("click char2button");
		// Lilith's id 3 fills the second slot.
		Assert.Equal(3, LocalDataService.GetPlayerInfo().character2id);
		Assert.Null(Player.Find("SelectCharacterPanel"));
		Assert.Equal("lilith_6", Player.Find("ConfigurePanel/char2/head").GetComponent<UISprite>().spriteName);

		Player.Run("click char2/1");
		Assert.Equal("当前选择", Text("char2button/lock"));
	}

	[Fact]
	public void UnlockingASupportSlotCostsDiamonds()
	{
		TeamSetup();
		Player.Run("click lock2");
		// Confirming costs 200 diamonds: 1000 becomes 800, and slot 3 goes from -1 to 0.
		Assert.Equal("是否花费200钻石解锁该支援栏位？", Text("messagelb"));
		Player.Run("click OkBtn");
		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal(0, info.character3id);
		Assert.Equal(800, info.diamond);
		Assert.Null(Player.Find("lock2"));
	}

	[Fact]
	public void StartingAStageSpendsStaminaFillsTheBattleAndLoadsShooting2D()
	{
		TeamSetup();
		// Buff 7 is bought, then the nightmare difficulty, which maps to E_Hell.
		Player.Run("click buff7/7");
		Player.Run("click Btn_ChooseDifficult");
		Player.Run("click nightmare");
		Assert.Equal("地狱", Text("diffcultLabel"));
		Player.Run("click ConfigurePanel/Btn_Start");
		Player.Run("frames 1");
		var info = LocalDataService.GetPlayerInfo();
		// Starting costs 9 stamina, 99 to 90, and clears buff 7 from the save as it passes into
		// the battle data.
		Assert.Equal(90, info.sp);
		Assert.False(info.buff7);

		var map = LocalDataService.GetStMapById(2);
		var data = UIManager.gameData;
		Assert.Equal(PLAY_MODE_ENUM.play_mode_customs, data.GameMode);
		Assert.Equal(Difficulty_Type_Enum.E_Hell, data.Difficulty);
		Assert.Equal(2, data.CurrentLevel);
		Assert.Equal(map.boss, data.BossId);
		Assert.Equal(map.wave, data.Wave);
		Assert.Equal(map.enemyIDs.Split(','), data.EnemyList);
		Assert.True(data.Buffs.ContainsKey(7));

		// The scene passes through Loading before Shooting2D.
		LeaveScene("UI");
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		LeaveScene("Loading");
		Assert.Equal("Shooting2D", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StartingWithTooLittleStaminaShowsTheMessageAndStays()
	{
		// sp 5 with the restore clock set to now, so at most one point comes back during the wait,
		// leaving 5 or 6.
		TeamSetup(info => { info.sp = 5; info.lastRestoreSpTime = System.DateTime.Now.ToString(); });
		Player.Run("click ConfigurePanel/Btn_Start");
		Player.Run("wait 2");
		Assert.Equal("体力不足!", Text("messagelb"));
		Assert.Equal("UI", SceneManager.GetActiveScene().name);
		Assert.NotNull(Player.Find("ConfigurePanel"));
		Assert.InRange(LocalDataService.GetPlayerInfo().sp, 5, 6);
	}

	[Fact]
	public void AnEndlessFloorStartsFromItsSettingsOnTheChosenDifficulty()
	{
		// Kelly at level 10 opens endless, and 7 is the best floor on hard.
		MenuWithStages(info => { info.bestHardFloor = 7; var kelly = LocalDataService.GetDyRoleByStId(1); kelly.level = 10; LocalDataService.UpdateDyRole(kelly); });
		Player.Run("click Btn_Endless");
		Assert.Equal("7层", Text("historyBest2"));
		// Difficulty button 2 is hard and shows the hard best of 7.
		Player.Run("click difficults/2");
		Assert.Equal("7", Text("EndlessPanel/best"));
		Player.Run("click Btn_FirstFloor");
		Assert.Equal("层数1", Text("ConfigurePanel/levelinfoLabel"));
		Assert.Equal("困难", Text("diffcultLabel"));
		Player.Run("click ConfigurePanel/Btn_Start");
		Player.Run("frames 1");

		var data = UIManager.gameData;
		Assert.Equal(PLAY_MODE_ENUM.play_mode_endless, data.GameMode);
		Assert.Equal(Difficulty_Type_Enum.E_Hard, data.Difficulty);
		Assert.Equal(1, data.CurrentLevel);
		// Endless takes its enemy list from stage 1's endlessEnemyIDs.
		Assert.Equal(LocalDataService.GetStMapById(1).endlessEnemyIDs.Split(','), data.EnemyList);
		Assert.Equal(90, LocalDataService.GetPlayerInfo().sp);
		LeaveScene("UI");
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheBestFloorCostsAHundredDiamonds()
	{
		MenuWithStages(info => { info.bestNormalFloor = 12; var nana = LocalDataService.GetDyRoleByStId(4); nana.unlock = true; LocalDataService.UpdateDyRole(nana); });
		Player.Run("click Btn_Endless");
		Player.Run("click Btn_BestFloor");
		// Starting at the best floor costs 100 diamonds: 1000 becomes 900, at floor 12.
		Assert.Equal(900, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal("层数12", Text("ConfigurePanel/levelinfoLabel"));
	}

	[Fact]
	public void ThePVPButtonAnswersNotOpenYet()
	{
		MenuWithStages();
		Player.Run("click Btn_PVP");
		Assert.Equal("暂未开放，敬请期待！", Text("messagelb"));
		Assert.Null(Player.Find("PVPPanel"));
	}

	[Fact]
	public void ThePVPScreenOpensFromItsEntryAndItsButtonsWork()
	{
		MenuWithStages();
		// Opened directly through OpenPVPUI, since the menu's PVP button only shows a message.
		UIManager.ChangePanel(PVPUIManager.OpenPVPUI(UIManager.uiRoot, null));
		Player.Run("frames 1");
		Assert.Equal(LocalDataService.GetDyRoleByStId(2).fightpoint.ToString(), Text("PVPPanel/fightpoint"));
		// The challenger grid holds four entries.
		Assert.Equal(4, Player.Find("challengerGrid").transform.childCount);

		Player.Run("click Btn_Rule");
		Assert.NotNull(Player.Find("PVPPanel/rule"));
		Player.Run("click Btn_CloseRule");
		Assert.Null(Player.Find("PVPPanel/rule"));
		Player.Run("click Btn_Record");
		Assert.Equal(new[] { "Record1", "Record2", "Record3", "Record4" },
			Player.Find("recordGrid").transform.Cast<Transform>().Select(t => t.name));
		Player.Run("click Btn_CloseRecord");

		// Unlocking slot 2 here sets character3id from -1 to 0, as it does in team setup.
		Player.Run("click lock2");
		Player.Run("click OkBtn");
		Assert.Equal(0, LocalDataService.GetPlayerInfo().character3id);
		Player.Run("click PVPPanel/char3/2");
		Assert.NotNull(Player.Find("SelectCharacterPanel"));
	}
}
