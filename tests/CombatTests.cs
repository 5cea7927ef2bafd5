/*
 * Drives stage 1 of the shooter through the Play and Player helpers and checks combat results
 * against the hero, the enemies, the save and the on-screen labels. Most tests start the stage
 * with Stage1, place enemies with Spawn, and trigger attacks by sending the animation events or
 * messages that the clips would send. Time moves only through Player.Frames and Player.Run, so
 * each assertion reads state after a fixed number of frames or a wait. Expected damage is worked
 * from attack * 100 / (100 + defence), with the fraction dropped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>Combat in stage 1: the heroes' shots and skills, enemy attacks, deaths and drops, the hero swap, revive, defeat and victory.</summary>
[Collection("Engine")]
public class CombatTests
{
	/// <summary>
	/// Read again on every use because the hero swap replaces curPlayer; a cached reference would
	/// still point at the fallen hero.
	/// </summary>
	static PlayerController Hero
	{
		get { return PlayerControllerBase.curPlayer; }
	}

	/// <summary>Stage 1 started from the team setup, its first frames run; the save's team is Lilith alone unless change edits it.</summary>
	static void Stage1(System.Action<PlayerInfo> change = null)
	{
		// Hero is only valid after this call, and DataCritical is zeroed only on the hero leading
		// at the start, not on one swapped in later.
		Play.Stage1(change);
		// No critical hits: the damage is the plain formula.
		Hero.DataCritical = 0;
	}

	/// <summary>An enemy of that kind on the ground dx in front of the hero, made as LevelManager makes one (the wave's first
	/// enemies come out 6 units or more away, 0.4 s after the start).</summary>
	static EnemyAIData Spawn(string kind, float dx, int attack, int defense, int hp)
	{
		// The kind must match a prefab name under Prefabs/Enemy; Instantiate returns an Object,
		// hence the cast.
		var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemy/" + kind));
		// Drops the (Clone) suffix that Instantiate adds, leaving the bare kind as the name.
		go.name = kind;
		// y and z are fixed at 0, the ground line; dx is signed, so -4 puts the enemy behind the
		// hero.
		go.transform.position = new Vector3(Hero.transform.position.x + dx, 0, 0);
		var enemy = go.GetComponent<EnemyAIData>();
		// GameDataEnemy takes attack, defence and HP first, and the other three stats are zero:
		// Spawn("2", 3, 0, 10, 500) gives an enemy with attack 0, defence 10 and 500 HP.
		enemy.Build(new GameDataEnemy(attack, defense, hp, 0, 0, 0), false);
		// Listed in LevelManager.Instance.enemys alongside the wave enemies the level spawns
		// itself.
		LevelManager.Instance.enemys.Add(enemy);
		// Three frames let the enemy's start-up code run before a test sends it messages or reads
		// its HP.
		Player.Frames(3);
		return enemy;
	}

	/// <summary>The current hero at 1 HP, struck by the melee enemy beside her (its attack clip's event).</summary>
	static void StrikeDown(EnemyAIData melee)
	{
		// At 1 HP any hit that does damage is lethal, so the result does not depend on the enemy's
		// attack value.
		Hero.DataHp = 1;
		// Sending the clip event directly makes the strike happen now instead of waiting for the
		// enemy's AI to choose to attack.
		melee.SendMessage("AttackCallBack");
	}

	[Fact]
	public void TheAttackEventShootsBulletsThatHitTheEnemyAndItsNumberFloatsUp()
	{
		Stage1();
		var enemy = Spawn("2", 3, 0, 10, 500);

		// Fires Lilith's normal attack through its animation event, not through the attack button.
		Player.Run("event Lilith NormalAttackEvent");
		var bullet = Player.Find("LilithNormalBullet1(Clone)").transform.Find("bullet1");
		float from = Hero.shootPos.position.x, reached = from;
		// Stops at the first HP change, at most 30 frames; reached keeps the last x where the
		// bullet was still active, since it leaves the scene on hitting.
		for (int i = 0; i < 30 && enemy.DataHp == 500; i++)
		{
			Player.Frames(1);
			if (bullet != null && bullet.gameObject.activeSelf)
				reached = bullet.position.x;
		}
		Assert.True(reached > from, "the bullet flew ahead, to " + reached);
		// Lilith's attack 20 against defence 10: 20 * 100 / 110 = 18 (GeneralFunction.GetRealAttack).
		Assert.Equal(500 - 18, enemy.DataHp);
		Assert.Null(Player.Find("LilithNormalBullet1(Clone)/bullet1"));

		var number = Player.Find("FontCreate/FontNumber(Clone)");
		// Damage 18 is drawn as one sprite per digit, nor_1 then nor_8, and the first hit counts
		// as combo 1.
		Assert.Equal(new[] { "nor_1", "nor_8" }, number.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Assert.Equal("com_1", Player.Find("FontCreate/Combo").GetComponentInChildren<UISprite>().spriteName);
		// The same number object is read again five frames later to see it rise.
		float y = number.transform.position.y;
		Player.Run("frames 5");
		Assert.True(number.transform.position.y > y, "the number floats up");
	}

	[Fact]
	public void AnEnemyShotToZeroDiesAndItsCoinsReachTheBackpack()
	{
		Stage1();
		// Defence 0 and 15 HP: Lilith's 20 * 100 / 100 = 20 kills in one shot.
		var enemy = Spawn("2", 3, 0, 0, 15);

		Player.Run("event Lilith NormalAttackEvent");
		Player.Run("wait 0.5");
		Assert.True(enemy == null, "the enemy is gone");
		Assert.NotNull(Player.Find("Enemydeadeffect(Clone)"));
		Assert.NotNull(Player.Find("Effect_EnemyDeath(Clone)"));
		int coins = Object.FindObjectsOfType<DropCoin>().Length;
		// The number of coins dropped varies, so only its range is checked; none reach the
		// backpack until they are collected.
		Assert.InRange(coins, 1, 4);
		Assert.Equal(0, LevelManager.Instance.MWeaponBackpack.Coin);

		// They land, then fly to the hero.
		Player.Run("wait 4");
		Assert.Empty(Object.FindObjectsOfType<DropCoin>());
		// Each coin is worth 10, so three coins give 30.
		Assert.Equal(10 * coins, LevelManager.Instance.MWeaponBackpack.Coin);
	}

	[Fact]
	public void AnEnemyFireballLowersTheHerosHp()
	{
		Stage1();
		// Kind 3 attacks with a fireball; attack 50 and 4 units ahead of the hero.
		var enemy = Spawn("3", 4, 50, 0, 500);
		int hp = Hero.DataMaxHp;

		enemy.SendMessage("AttackCallBack");
		Assert.NotNull(Player.Find("EnemyFireBall(Clone)"));
		// Waits up to 60 frames for the fireball to land, leaving at the first HP change.
		for (int i = 0; i < 60 && Hero.DataHp == hp; i++)
			Player.Frames(1);
		// Attack 50 against Lilith's defence 23: 50 * 100 / 123 = 40.
		Assert.Equal(hp - 40, Hero.DataHp);
		Assert.Null(Player.Find("EnemyFireBall(Clone)"));
		Assert.Equal((hp - 40).ToString(), Text("Hero/curhp"));
		// The hero's damage of 40 is drawn as nor_4 then nor_0.
		Assert.Equal(new[] { "nor_4", "nor_0" }, Player.Find("FontCreate/FontNumber(Clone)").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		// She shows red for half a second.
		Player.Run("frames 2");
		Assert.Equal(Color.red, Hero.skin.sharedMaterial.color);
		Player.Run("wait 0.6");
		Assert.Equal(Color.white, Hero.skin.sharedMaterial.color);
	}

	[Fact]
	public void WhenTheHeroFallsTheNextTakesHerPlaceAndWithTheTeamDownTheReviveBoxComes()
	{
		// character2id = 2 puts Hanano second in the team, so the first fall swaps heroes instead
		// of ending the team.
		Stage1(info => info.character2id = 2);
		var enemy = Spawn("2", 1, 10, 0, 500);
		float x = Hero.transform.position.x;

		StrikeDown(enemy);
		Assert.Equal("Hanano", Hero.name);
		// The incoming hero takes the fallen hero's x.
		Assert.Equal(x, Hero.transform.position.x);
		Player.Run("frames 1");
		// After one frame a single PlayerController is left.
		Assert.Single(Object.FindObjectsOfType<PlayerController>());
		Assert.Equal("nurse01", Player.Find("head1/icon").GetComponent<UISprite>().spriteName);
		Assert.Equal(Hero.DataMaxHp.ToString(), Text("Hero/curhp"));
		Assert.Equal(Game_State_Enum.S_Normal, LevelManager.Instance.GameState);

		// Past her 2 s shield, and the enemy has found her.
		Player.Run("wait 2.5");
		StrikeDown(enemy);
		// With no third hero the second fall brings the team down: the state goes to S_Revice and
		// time runs at half speed while the prompt is up.
		Assert.Equal(0, Hero.DataHp);
		Assert.Equal(Game_State_Enum.S_Revice, LevelManager.Instance.GameState);
		Assert.Equal(0.5f, Time.timeScale);
		Player.Run("frames 1");
		// The prompt's label is read one frame after the state change.
		Assert.Equal("是否花费20钻石复活?", Text("messagelb"));
	}

	[Fact]
	public void TwentyDiamondsReviveTheTeamAndTheHpBarShowsIt()
	{
		// The default save's team is Lilith alone, so one fall is enough to open the revive
		// prompt.
		Stage1();
		var enemy = Spawn("2", 1, 10, 0, 500);
		StrikeDown(enemy);
		Player.Run("frames 1");

		Player.Run("click OkBtn");
		Assert.Equal(Game_State_Enum.S_Normal, LevelManager.Instance.GameState);
		Assert.Equal(1f, Time.timeScale);
		// 100 diamonds less the 20 spent, checked in the level's copy and in the stored save.
		Assert.Equal(80, LevelManager.Instance.playerInfo.diamond);
		Assert.Equal(80, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(Hero.DataMaxHp, Hero.DataHp);
		Assert.Equal(Hero.DataMaxHp.ToString(), Text("Hero/curhp"));
		Assert.NotNull(Player.Find("Lilith/dun"));
	}

	[Fact]
	public void WithoutDiamondsTheGiftOfFiftyRevives()
	{
		// 10 diamonds is below the 20 a revive costs, so the prompt offers the gift instead.
		Stage1(info => info.diamond = 10);
		var enemy = Spawn("2", 1, 10, 0, 500);
		StrikeDown(enemy);
		Player.Run("frames 1");
		Assert.Equal("点击赠送50钻石并复活？", Text("messagelb"));

		Player.Run("click OkBtn");
		// 10 held plus 50 given, none spent: 60.
		Assert.Equal(60, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(Game_State_Enum.S_Normal, LevelManager.Instance.GameState);
		Assert.Equal(Hero.DataMaxHp.ToString(), Text("Hero/curhp"));
	}

	[Fact]
	public void DecliningTheReviveIsDefeatAndOpensTheResultPanel()
	{
		Stage1();
		var enemy = Spawn("2", 1, 10, 0, 500);
		StrikeDown(enemy);
		Player.Run("frames 1");

		// Declining passes through S_Over, with the defeat effects on screen, then S_RealOver once
		// the result panel is up, with time scale back at 1.
		Player.Run("click CloseBtn");
		Assert.Equal(Game_State_Enum.S_Over, LevelManager.Instance.GameState);
		Assert.NotNull(Player.Find("defeated"));
		Assert.NotNull(Player.Find("red"));
		Await("MainGameResultPanel");
		Assert.Equal(Game_State_Enum.S_RealOver, LevelManager.Instance.GameState);
		Assert.Null(Player.Find("defeated"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ClearingTheLastWaveOfStage1IsVictoryAndOpensTheResultPanel()
	{
		Stage1();
		// Every enemy that has come out is shot down, wave after wave.
		ShootDown(6000, () => LevelManager.Instance.GameState != Game_State_Enum.S_Normal);

		Assert.Equal(Game_State_Enum.S_Win, LevelManager.Instance.GameState);
		Assert.Equal(LevelManager.Instance.allBoCount, LevelManager.Instance.currentBoCount);
		// Stage 1 has 3 waves, and the win comes after the last one.
		Assert.Equal(3, LevelManager.Instance.currentBoCount);
		Assert.NotNull(Player.Find("white"));
		Assert.NotNull(Player.Find("vectory"));
		Await("MainGameResultPanel");
	}

	[Fact]
	public void APickedUpGunLastsItsUseTimeThenTheHeroHasHerOwnAgain()
	{
		Stage1();
		Hero.WuDi(30);
		var drop = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Dropout/Drop3"));
		// Placed one unit above the hero; the two frames that follow come before the weapon button
		// is touched.
		drop.transform.position = Hero.transform.position + Vector3.up;
		Player.Run("frames 2");
		Player.Run("touch BtnWeapon 1");
		Assert.NotNull(Player.Find("Lilith/weapon8"));

		// At 19 s the timer shows 00:00 while weapon8 is still held; one more second brings back
		// weapon1, so the gun lasts about 20 s.
		Player.Run("wait 19");
		Assert.Equal("00:00", Text("BtnWeapon/equipTime"));
		Assert.NotNull(Player.Find("Lilith/weapon8"));
		Player.Run("wait 1");
		Assert.NotNull(Player.Find("Lilith/weapon1"));
		Assert.Null(Player.Find("Lilith/weapon8"));
		Assert.Null(Player.Find("BtnWeapon/equipTime"));
		// The normal attack fires Lilith's own bullet again once her gun is back.
		Player.Run("event Lilith NormalAttackEvent");
		Assert.NotNull(Player.Find("LilithNormalBullet1(Clone)"));
	}

	[Fact]
	public void LilithsSkillStrikesTheEnemiesAroundHerOnceAndSparesHer()
	{
		Stage1();
		// One enemy on each side, 4 units away, with defence 0 so the skill's damage is not
		// reduced.
		var left = Spawn("2", -4, 0, 0, 1000);
		var right = Spawn("2", 4, 0, 0, 1000);

		Player.Run("event Lilith SkillEvent1");
		Player.Run("wait 2");
		// Her skill attack is twice her 20, once for each enemy the zone touches.
		Assert.Equal(1000 - 40, left.DataHp);
		Assert.Equal(1000 - 40, right.DataHp);
		// The hero's HP stays full: the skill harms only the enemies.
		Assert.Equal(Hero.DataMaxHp, Hero.DataHp);
		Player.Run("wait 1");
		// The skill effect is gone 3 s after the event.
		Assert.Null(Player.Find("LilithSkillEffect1(Clone)"));
	}

	[Fact]
	public void NanasArrowRainFallsOnTheEnemiesBelow()
	{
		// character1id = 4 makes Nana the leading hero.
		Stage1(info => info.character1id = 4);
		// Five enemies spread from -4 to 4 below the rain, each with 1000 HP and defence 0.
		var enemies = new[] { -4, -2, 0, 2, 4 }.Select(dx => Spawn("2", dx, 0, 0, 1000)).ToList();

		Player.Run("event Nana SkillEvent2");
		var arrows = Object.FindObjectsOfType<NanaSkillArrowCtrl>();
		// All 40 arrows start at height 7.5.
		Assert.Equal(40, arrows.Length);
		Assert.All(arrows, a => Assert.Equal(7.5f, a.transform.position.y));
		Player.Run("wait 1.8");
		// Arrows destroyed on a hit compare equal to null in Unity and are skipped.
		Assert.All(arrows.Where(a => a != null), a => Assert.True(a.transform.position.y < 0, "fallen to " + a.transform.position.y));

		// Each arrow that meets an enemy deals Nana's skill attack, twice her 20.
		int lost = enemies.Sum(e => 1000 - e.DataHp);
		Assert.True(lost > 0);
		// Only whole hits count: three hits, for example, lose 3 * 40 = 120 in total.
		Assert.Equal(0, lost % 40);
		Assert.Equal(Hero.DataMaxHp, Hero.DataHp);
	}

	[Fact]
	public void TwoProjectorFadesOnOneMaterialFadeEachOnItsOwnAndLeaveItAsItWas()
	{
		// Fresh resets the engine with no stage and no hero; only the projector fades run.
		Fresh();
		// One material handed to both projectors.
		var material = new Material();
		System.Func<Projector> fade = () =>
		{
			var go = new GameObject("fade");
			var projector = go.AddComponent<Projector>();
			projector.material = material;
			go.AddComponent<AlphatoZero_projector>();
			return projector;
		};
		var first = fade();
		Player.Run("wait 0.5");
		var second = fade();
		Player.Run("frames 1");

		// The first has faded for half a second and reads about 0.5; the second, one frame old, is
		// still near 1.
		Assert.InRange(first.material.color.a, 0.4f, 0.55f);
		Assert.InRange(second.material.color.a, 0.9f, 1f);
		// The material handed in keeps alpha 1, so each projector fades a material of its own.
		Assert.Equal(1f, material.color.a);
	}

	[Fact]
	public void TheTwoModeEnemysMeleeReachesOnlyAsFarAsItsMeleeLength()
	{
		Stage1();
		// Kind 4 with attack 30, 4 units away: beyond its melee reach but within its ranged 6.
		var enemy = Spawn("4", 4, 30, 0, 100);
		// Down to a quarter of its HP it turns to melee (attackLength1 1.5, against its ranged 6).
		enemy.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 75, 100, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
		Player.Run("frames 3");
		int hp = Hero.DataMaxHp;

		// At 4 units the melee callback does no harm.
		enemy.SendMessage("Attack2CallBack");
		Assert.Equal(hp, Hero.DataHp);

		// Moved to 1 unit, inside the 1.5 reach, the same callback strikes.
		enemy.transform.position = Hero.transform.position + new Vector3(1, 0, 0);
		enemy.SendMessage("Attack2CallBack");
		// Attack 30 against Lilith's defence 23: 30 * 100 / 123 = 24.
		Assert.Equal(hp - 24, Hero.DataHp);
	}
}
