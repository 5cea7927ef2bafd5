/*
 * Battle tests, kept in one xunit collection so they never run in parallel with one another: the
 * battle code and the bridge keep static state, such as the current hero, the level manager, the
 * joystick events and the one-shot paid flag. Most tests start stage 1 with a chosen team through
 * Play, drive it with Player.Run touches, clicks, frame counts and waits, and then check the hero,
 * the enemies, the HUD sprites and labels, and the saved player info. Billing goes through the
 * Android bridge, which answers unpaid unless a test arms it first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>The battle: stage 1 started from the team setup, its HUD, the controls, the first wave, pause and leaving.</summary>
[Collection("Engine")]
public class BattleTests
{
	static string Sprite(string path)
	{
		// Reads the sprite name of the UISprite on the object that Player.Find resolves from a
		// slash path, such as "head1/icon".
		return Player.Find(path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>Stage 1 started from the team setup, Lilith leading and Hanano in support, the battle's first frames run.</summary>
	static void Stage1(System.Action<PlayerInfo> change = null)
	{
		// The team is set first and the caller's change runs after it, so a test can also override
		// the team ids; ids 3 and 2 give Lilith and Hanano, as the first test shows.
		Play.Stage1(info =>
		{
			info.character1id = 3;
			info.character2id = 2;
			change?.Invoke(info);
		});
	}

	static Transform Hero
	{
		// Read again on each use, so after a swap it follows the new current hero.
		get { return PlayerControllerBase.curPlayer.transform; }
	}

	[Fact]
	public void Stage1OpensTheBattleWithTheTeamsHeadsAndHp()
	{
		Stage1();

		Assert.Equal(1, LevelManager.Instance.MCurrentLevel);
		// Stage 1 is played on the first map.
		var maps = Player.Find("Scene").transform;
		// Compared as a sequence, so exactly one child of Scene may be active, and it must be
		// Map1.
		Assert.Equal(new[] { "Map1" }, Enumerable.Range(0, maps.childCount).Select(maps.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.Equal("Lilith", PlayerControllerBase.curPlayer.name);
		Vector3 start = LevelManager.Instance.MSelectMap.StartPoint;
		Assert.Equal(start.x, Hero.position.x);
		// x must match the start point exactly, while y may sit up to 0.1 below it once the first
		// frames have run.
		Assert.InRange(Hero.position.y, start.y - 0.1f, start.y);
		Assert.Equal("lilith_6", Sprite("head1/icon"));
		Assert.Equal("nurse01", Sprite("head2/icon"));
		Assert.Null(Player.Find("head3"));
		Assert.Equal("莉莉丝", Text("Hero/name"));
		// The HP labels are checked against the hero's own DataMaxHp, and the max label carries a
		// leading slash.
		int maxHp = PlayerControllerBase.curPlayer.DataMaxHp;
		Assert.Equal(maxHp.ToString(), Text("Hero/curhp"));
		Assert.Equal("/" + maxHp, Text("Hero/maxhp"));
		Assert.Equal("第1关", Text("levellabel"));
		Assert.Equal("attack_Lilith", Sprite("BtnAttack/icon"));
	}

	[Fact]
	public void TheBuffRowShowsTheActiveBuffsFromItsFirstSlot()
	{
		// Lilith's support buff is accuracy, Hanano's HP, and the bought buff 10 is the last of the buffs.
		Stage1(info => info.buff10 = true);

		Assert.Equal("buff4", Sprite("buffs/b1"));
		Assert.Equal("buff5", Sprite("buffs/b2"));
		Assert.Equal("buff2", Sprite("buffs/b3"));
		// The slots fill from b1 in order, and b4 does not exist, so the row holds exactly these
		// three buffs.
		Assert.Null(Player.Find("buffs/b4"));
	}

	[Fact]
	public void HoldingTheJoystickMovesTheHero()
	{
		Stage1();
		float x = Hero.position.x;

		// The second number is the offset from the stick's centre, and its sign gives the
		// direction, as the -60 below shows.
		Player.Run("touch BtnJoystick 20 60 0");
		Player.Run("frames 1");
		float moved = Hero.position.x;
		Assert.True(moved > x + 1.5f, "the hero walked right, from " + x + " to " + moved);
		Assert.Equal(PlayerDirection.right, PlayerControllerBase.curPlayer.getDir());

		// Let go, she stops.
		Player.Run("frames 10");
		// Compared exactly, so she may not drift at all once she has stopped.
		Assert.Equal(moved, Hero.position.x);

		// Pushed left of its centre, the stick walks her back and she faces left.
		Player.Run("touch BtnJoystick 20 -60 0");
		Player.Run("frames 1");
		Assert.True(Hero.position.x < moved - 1.5f, "the hero walked left, from " + moved + " to " + Hero.position.x);
		Assert.Equal(PlayerDirection.left, PlayerControllerBase.curPlayer.getDir());
	}

	[Fact]
	public void TheTouchStickEndsWhatATapStartsAndKeepsAHoldThatFollowsIt()
	{
		Fresh();
		// Its background centred on the screen's centre, where a tap on it lands.
		var stick = Engine.BuildObject(@"{ ""name"": ""Stick"", ""layer"": ""UI"", ""components"": [ { ""type"": ""BoxCollider"" },
			{ ""type"": ""UIJoyStick"", ""effectiveSize"": { ""minX"": -100, ""minY"": -100, ""maxX"": 100, ""maxY"": 100 } } ],
			""children"": [ { ""name"": ""JoyStick"", ""components"": [ { ""type"": ""UISprite"", ""leftAnchor"": { ""absolute"": 540 },
				""rightAnchor"": { ""absolute"": 740 }, ""bottomAnchor"": { ""absolute"": 260 }, ""topAnchor"": { ""absolute"": 460 } } ],
				""children"": [ { ""name"": ""Item"", ""components"": [ { ""type"": ""UISprite"" } ] } ] } ] }");
		var events = new System.Collections.Generic.List<string>();
		UIJoyStick.JoyStickTouchMove move = (v, weight) => events.Add("move");
		UIJoyStick.JoyStickTouchEnd end = () => events.Add("end");
		// These events are static, so the finally block removes the handlers; otherwise they would
		// keep firing in later tests.
		UIJoyStick.joyStickTouchMove += move;
		UIJoyStick.joyStickTouchEnd += end;
		try
		{
			// A tap (press, release, click) moves the stick for 0.3 s, then ends.
			Player.Run("click Stick");
			Player.Run("wait 0.5");
			// Moves come before the end, so only the last event is checked.
			Assert.Equal("end", events.Last());

			// Pressed again 0.1 s after a tap and held, it still moves after those 0.3 s.
			Player.Run("click Stick");
			Player.Run("wait 0.1");
			// A click is a press followed by a release, so the hold is sent straight to the stick
			// as a press that is not released.
			stick.SendMessage("OnPress", true);
			Player.Run("wait 0.4");
			// Only the events of this one frame count, after the tap's 0.3 s have passed.
			events.Clear();
			Player.Run("frames 1");
			Assert.Equal(new[] { "move" }, events);
		}
		finally
		{
			UIJoyStick.joyStickTouchMove -= move;
			UIJoyStick.joyStickTouchEnd -= end;
		}
	}

	[Fact]
	public void JumpLiftsTheHeroAndSheLandsAgain()
	{
		Stage1();
		float ground = Hero.position.y;

		Player.Run("touch BtnJump 1");
		Player.Run("frames 4");
		Assert.True(Hero.position.y > ground + 1f, "in the air at " + Hero.position.y);

		Player.Run("wait 3");
		Assert.True(PlayerControllerBase.curPlayer.m_ColliderButtom);
		// After landing she may sit up to 0.5 below her first ground height, or 0.1 above it.
		Assert.InRange(Hero.position.y, ground - 0.5f, ground + 0.1f);
	}

	[Fact]
	public void Wave1SpawnsAtTheStagePointsAndComesAtTheHero()
	{
		Stage1();
		var map = LevelManager.Instance.MSelectMap;
		var kinds = LocalDataService.GetStMapById(1).enemyIDs.Split(',');
		var enemies = LevelManager.Instance.enemys;
		// Polls for up to 90 frames and stops as soon as any enemy has come out.
		for (int i = 0; i < 90 && enemies.Count == 0; i++)
			Player.Frames(1);
		Assert.NotEmpty(enemies);

		foreach (EnemyAIData enemy in enemies)
		{
			Vector3 at = enemy.transform.position;
			var points = enemy.IsAir ? map.m_AirPoints : map.m_GroundPoints;
			// x must lie within 1.2 of a spawn point of its own kind, air or ground, and y must
			// match that point exactly.
			Assert.Contains(points, p => Mathf.Abs(p.x - at.x) <= 1.2f && p.y == at.y);
			Assert.Contains(enemy.name, kinds);
		}

		// Each one heads for the hero, until she is in its reach.
		var first = enemies.ToDictionary(e => e, e => Mathf.Abs(e.transform.position.x - Hero.position.x));
		Player.Run("wait 5");
		foreach (var pair in first)
		{
			float now = Mathf.Abs(pair.Key.transform.position.x - Hero.position.x);
			Assert.True(now < pair.Value || now <= pair.Key.attackLength, pair.Key.name + " from " + pair.Value + " to " + now);
		}

		// The wave is 5 enemies.
		Player.Run("wait 8");
		Assert.Equal(5, enemies.Count);
	}

	[Fact]
	public void ClearingWave1BringsWave2AndTheDroppedCoins()
	{
		Stage1();
		var enemies = LevelManager.Instance.enemys;
		// Waits up to 450 frames for all five enemies of wave 1.
		for (int i = 0; i < 450 && enemies.Count < 5; i++)
			Player.Frames(1);
		Player.Frames(1);

		// Shot down, as a bullet does it.
		foreach (EnemyAIData enemy in enemies.ToList())
			enemy.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 100000, 0, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
		// The ten frames let the deaths finish before the wave count is checked.
		Player.Run("frames 10");
		Assert.Empty(enemies);
		Assert.Equal(2, LevelManager.Instance.currentBoCount);
		Assert.Equal("com_2", Sprite("round/RoundNum"));

		// The coins fly to the hero.
		Player.Run("wait 7");
		Assert.Empty(Object.FindObjectsOfType<DropCoin>());
		Assert.True(LevelManager.Instance.MWeaponBackpack.Coin > 0);
		// The list filling again shows that wave 2 has started to come out.
		Assert.NotEmpty(enemies);
	}

	[Fact]
	public void TheNextWaveWaitsForTheEnemiesStillComingOut()
	{
		Stage1();
		// Each enemy is shot down the frame after it comes out, so none is left when wave 1's last batch starts.
		var wave1 = new System.Collections.Generic.HashSet<EnemyAIData>();
		// Collects every enemy seen while the wave count is still 1; five distinct enemies means
		// wave 2 waited for the whole of wave 1.
		ShootDown(900, () => LevelManager.Instance.currentBoCount != 1, () => wave1.UnionWith(LevelManager.Instance.enemys));
		Assert.Equal(5, wave1.Count);
	}

	[Fact]
	public void AnEndlessBossIsTheKindItsNameAndSpawnPointWereChosenFor()
	{
		Endless();
		// Two floors, each enemy shot down the frame after it comes out; each boss is checked as it comes.
		var bosses = new System.Collections.Generic.HashSet<EnemyAIData>();
		ShootDown(3600, () => bosses.Count == 2, () =>
		{
			var boss = LevelManager.Instance.BossData;
			// BossData stays set over many frames; HashSet.Add returns false for a boss already
			// seen, so each boss is checked once.
			if (boss != null && bosses.Add(boss))
			{
				// The boss's name is its enemy type number, parsed and cast to Enemy_Type_Enum.
				var kind = (Enemy_Type_Enum)int.Parse(boss.name);
				Assert.Equal(LevelManager.Instance.GetBossNameByEnemyType(kind), Text("namelabel"));
				Assert.Equal(LevelManager.Instance.IsAir(kind), boss.IsAir);
			}
		});
		Assert.Equal(2, bosses.Count);
	}

	[Fact]
	public void APickedUpGunWaitsOnTheWeaponButtonUntilTapped()
	{
		Stage1();
		// Lilith's gun, dropped where she stands (as TryDropWeapon drops it).
		var drop = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Dropout/Drop3"));
		drop.transform.position = Hero.position + Vector3.up;
		Player.Run("frames 2");
		// The gun waits on the weapon button with an equip timer; the hero keeps weapon1 until the
		// button is tapped.
		Assert.Equal("weapon7", Sprite("BtnWeapon/icon"));
		Assert.NotNull(Player.Find("BtnWeapon/equip"));
		Assert.Equal("00:19", Text("BtnWeapon/equipTime"));

		Player.Run("touch BtnWeapon 1");
		// Tapping equips the new gun model, and the old weapon1 is gone.
		Assert.NotNull(Player.Find("Lilith/weapon8"));
		Assert.Null(Player.Find("Lilith/weapon1"));
		Assert.NotNull(Player.Find("BtnWeapon/buy"));
	}

	[Fact]
	public void TappingASupportHeadSwapsTheHeroInPlace()
	{
		Stage1();
		Player.Run("touch BtnJoystick 10");
		Vector3 at = Hero.position;

		Player.Run("click head2");
		Assert.Equal("Hanano", PlayerControllerBase.curPlayer.name);
		// Exactly one PlayerController exists, so the old hero was replaced and not duplicated.
		Assert.Single(Object.FindObjectsOfType<PlayerController>());
		Assert.Equal(at.x, Hero.position.x);
		Assert.Equal("nurse01", Sprite("head1/icon"));
		Assert.Equal("lilith_6", Sprite("head2/icon"));
		Assert.Equal("花奈", Text("Hero/name"));
		Assert.Equal("attack_Hanano", Sprite("BtnAttack/icon"));
	}

	[Fact]
	public void TheShieldAndHealButtonsSpendTwentyDiamondsEach()
	{
		Stage1(info => info.diamond = 100);
		PlayerControllerBase.curPlayer.DataHp = 50;

		Player.Run("touch BtnHp 1");
		Assert.Equal(80, LocalDataService.GetPlayerInfo().diamond);
		// The heal takes her from 50 to 150 HP and costs 20 diamonds, 100 down to 80.
		Assert.Equal("150", Text("Hero/curhp"));

		Player.Run("touch BtnWudi 1");
		Assert.Equal(60, LocalDataService.GetPlayerInfo().diamond);
		Assert.NotNull(Player.Find("Lilith/dun"));
		// The shield is gone within 6 s.
		Player.Run("wait 6");
		Assert.Null(Player.Find("Lilith/dun"));
	}

	[Fact]
	public void WithoutDiamondsABoostOffersDiamondsForMoney()
	{
		// 10 diamonds is below the 20 a boost costs, so the purchase offer opens instead.
		Stage1(info => info.diamond = 10);

		Player.Run("touch BtnWudi 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("钻石不足，是否花费20.00元购买300钻石送200钻石?", Text("messagelb"));
		// Billing answers unpaid: nothing is bought and the battle goes on.
		Player.Run("click OkBtn");
		// The bridge answers OnPurchaseCancel to PurchaseManager, which closes the offer and sets
		// time running again.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(10, LocalDataService.GetPlayerInfo().diamond);
		Assert.Null(Player.Find("Lilith/dun"));

		// Paid, it brings 500 diamonds (the boost itself needs another tap).
		Player.Run("touch BtnHp 1");
		// Armed just before OK; the flag is cleared by the next Pay, so only this purchase answers
		// paid.
		AndroidJavaObject.AnswerNextPayAsPaid();
		Player.Run("click OkBtn");
		// 10 + 500 = 510.
		Assert.Equal(510, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeAndResumeGoesOn()
	{
		Stage1();
		Player.Run("click Btn_Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Game_State_Enum.S_Pause, LevelManager.Instance.GameState);
		Assert.NotNull(Player.Find("PausePanel"));
		string clock = Text("time");
		float x = Hero.position.x;
		Player.Run("touch BtnJoystick 10");
		Player.Run("wait 2");
		// With timeScale at 0, neither the clock label nor the hero moves.
		Assert.Equal(clock, Text("time"));
		Assert.Equal(x, Hero.position.x);

		Player.Run("click Btn_Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Game_State_Enum.S_Normal, LevelManager.Instance.GameState);
		Assert.Null(Player.Find("PausePanel"));
		Player.Run("wait 2");
		Assert.NotEqual(clock, Text("time"));
	}

	[Fact]
	public void BackToTheMenuLeavesTheBattle()
	{
		Stage1();
		Player.Run("click Btn_Pause");
		Player.Run("click Btn_Menu");
		Assert.Equal(1f, Time.timeScale);
		Reach("UI");
		Assert.NotNull(Object.FindObjectOfType<UIManager>());
		// The battle's LevelManager is gone once the UI scene is reached.
		Assert.Null(Object.FindObjectOfType<LevelManager>());
	}

	[Fact]
	public void RestartSpendsNineStaminaAndStartsAgain()
	{
		Stage1();
		int sp = LocalDataService.GetPlayerInfo().sp;
		// The restart comes in the middle of the battle, after 3 s of play.
		Player.Run("wait 3");
		Player.Run("click Btn_Pause");
		Player.Run("click Btn_Restart");

		Assert.Equal(sp - 9, LocalDataService.GetPlayerInfo().sp);
		Reach("Loading");
		Reach("Shooting2D");
		Player.Frames(2);
		// The new level starts with no enemies left over from the wave that was interrupted.
		Assert.Empty(LevelManager.Instance.enemys);
		Assert.Equal(1, LevelManager.Instance.MCurrentLevel);
		Assert.Equal(Game_State_Enum.S_Normal, LevelManager.Instance.GameState);
	}
}
