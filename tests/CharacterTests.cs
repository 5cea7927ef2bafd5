/*
 * Tests of the hero screen that drive the game through Player.Run commands and check both the
 * texts it shows and the hero, material and player rows in the save. Most tests first edit a fresh
 * save in the callback of Play.Menu, using the Role and SameDay helpers, and then open the screen
 * with OpenHeroScreen. Expected stats come from Tools.CalcRoleProperty on the saved row or from
 * numbers traced in the test, so the screen and the calculation are checked against each other.
 * One test sets a German culture and restores it when done.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Puts the class in xUnit's "Engine" collection, so its tests run one at a time rather than in
/// parallel with other tests of that collection; they all go through the static Player and
/// LocalDataService.
/// </summary>
[Collection("Engine")]
public class CharacterTests
{
	/// <summary>Edits hero id's row of the save.</summary>
	static void Role(int id, Action<DyRole> change)
	{
		// The callback edits the row in memory and UpdateDyRole then stores it, so callers need no
		// save call of their own.
		DyRole role = LocalDataService.GetDyRoleByStId(id);
		change(role);
		LocalDataService.UpdateDyRole(role);
	}

	/// <summary>No daily reset today, and every hero's idle time counted from `ago` before now.</summary>
	static void SameDay(PlayerInfo info, TimeSpan ago)
	{
		// Days since DateTime.MinValue is today's day number, so the stored last login is today.
		info.lastLoginDay = (DateTime.Now - DateTime.MinValue).Days;
		foreach (DyRole role in LocalDataService.GetAllDyRoles())
		{
			// Written with DateTime.ToString, so the text takes the current culture's date format.
			role.lastGainExpTime = (DateTime.Now - ago).ToString();
			LocalDataService.UpdateDyRole(role);
		}
	}

	static void OpenHeroScreen()
	{
		// The wait gives the screen time to open before the tests click inside it.
		Player.Run("click Btn_Character");
		Player.Run("wait 1.5");
	}

	[Fact]
	public void EachHeroShowsHerStatsAsToolsComputesThem()
	{
		// Heroes 1 and 4 are unlocked so that all four heroes in the loop below can be selected.
		Play.Menu(info => { Role(1, r => r.unlock = true); Role(4, r => r.unlock = true); });
		OpenHeroScreen();
		for (int id = 1; id <= 4; id++)
		{
			Player.Run("click Chars/" + id);
			Player.Run("wait 1");
			// Recomputed from the saved row, so the screen must match the calculation and not a
			// stored figure.
			DyRole expected = Tools.CalcRoleProperty(LocalDataService.GetDyRoleByStId(id));
			Assert.Equal(LocalDataService.GetStRoleById(id).name, Text("CharacterPanel/name"));
			Assert.Equal(expected.fightpoint.ToString(), Text("CharacterPanel/fightpoint"));
			Assert.Equal(expected.atk.ToString(), Text("propertymiddle/atk"));
			Assert.Equal(expected.def.ToString(), Text("propertymiddle/def"));
			Assert.Equal(expected.hp.ToString(), Text("propertymiddle/hp"));
			Assert.Equal(expected.hit + "%", Text("propertymiddle/hit"));
			Assert.Equal(expected.cri + "%", Text("propertymiddle/cri"));
			Assert.NotNull(Player.Find("characterGrid/" + LocalDataService.GetStRoleById(id).enname));
		}
	}

	[Fact]
	public void TheFightPointCountsCritAsAFractionLikeHitInAnyLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 0.05 as "0,05"; the numbers below must hold under this culture too.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Play.Menu();
			DyRole role = Tools.CalcRoleProperty(LocalDataService.GetDyRoleByStId(3));
			// hit and cri are whole percentages here (80 and 5), while the fight point uses them
			// as fractions (0.8 and 0.05).
			Assert.Equal((20, 80f, 5f), (role.atk, role.hit, role.cri));
			// Lilith at level 1, gun 1 (C) at level 0: atk 20 * 1.2 * 0.3 + def 23 * 0.2 + hp 153 * 0.2
			// + cri 0.05 * 1000 * 0.1 + hit 0.8 * 1000 * 0.1 + 100 * 9 = 1027.4, times 10.
			Assert.Equal(10274, role.fightpoint);
			Player.Run("click Btn_Weapon");
			Player.Run("wait 0.5");
			// The weapon screen shows 9922 for the same hero, and its percentages must keep their
			// plain form under de-DE.
			Assert.Equal(("80%", "5%", "9922"), (Text("info/hit"), Text("info/cri"), Text("info/fightpoint")));
		}
		finally
		{
			// Restored even on failure, so later tests on this thread keep the culture they
			// started with.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void RecomputingAHeroWithoutAGunOrBootsKeepsNoOldAttackOrEvasion()
	{
		// Play.Fresh loads the save without opening the menu; this test calls only the
		// calculation.
		Play.Fresh();
		DyRole role = LocalDataService.GetDyRoleByStId(3);
		// A gun id of 0 leaves the hero without a gun.
		role.gun_id = 0;
		role.equip2 = "26-1";
		role.equip4 = "66-1";
		Assert.Equal(8, Tools.CalcRoleProperty(role).atk);
		// A second call on the same row must give the same 8, so the first result is not added
		// onto again.
		Assert.Equal(8, Tools.CalcRoleProperty(role).atk);
		// "null" is the text an empty equipment slot holds; see also the last assertion of the
		// compose test without materials.
		role.equip4 = "null";
		Assert.Equal(0, Tools.CalcRoleProperty(role).evd);
	}

	[Fact]
	public void ReminderBadgesMarkWhatCanBeComposed()
	{
		// 300 coin and 5 each of materials 6 and 7 pay for exactly one compose: the compose test
		// below goes from 1000 to 700 coin and from 10 to 5 of each material, so this one leaves
		// nothing and the badges go.
		Play.Menu(info => { info.coin = 300; Material(6, 5); Material(7, 5); });
		OpenHeroScreen();
		Assert.NotNull(Player.Find("equipbottom/1/reminder2"));
		Assert.NotNull(Player.Find("CharacterPanel/Chars/3/char3reminder"));
		Assert.Null(Player.Find("CharacterPanel/Chars/1/char1reminder"));

		// The compose spends the materials and coin: the badges go.
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		Assert.Null(Player.Find("CharacterPanel/Chars/3/char3reminder"));
	}

	[Fact]
	public void IdleExperienceBuildsUpWhileAwayAndOnScreen()
	{
		// Away for 10 min 50 s gives 10 on opening; 11 more seconds on screen reach 11 min 1 s,
		// which gives 11.
		Play.Menu(info => SameDay(info, new TimeSpan(0, 10, 50)));
		OpenHeroScreen();
		Assert.Equal(10, LocalDataService.GetDyRoleByStId(3).freeGainExp);
		Player.Run("wait 11");
		Assert.Equal(11, LocalDataService.GetDyRoleByStId(3).freeGainExp);
		// The stored amount is shown next to 29.
		Assert.Equal("11/29", Text("propertymiddle/saveexp"));
	}

	[Fact]
	public void ClaimingStoredExperienceSpendsDiamondsAndLevelsUp()
	{
		Play.Menu(info =>
		{
			info.diamond = 120;
			SameDay(info, TimeSpan.Zero);
			// One claim here takes diamonds from 120 to 70 (50 spent) and moves the hero to level
			// 2 with 10 exp, hp 153 to 162, and gainExpTime 1 to 2.
			Role(3, r => { r.exp = 40; r.freeGainExp = 29; r.gainExpTime = 1; });
		});
		OpenHeroScreen();
		Player.Run("click unfree");
		DyRole role = LocalDataService.GetDyRoleByStId(3);
		Assert.Equal(70, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal((2, 10, 0, 2), (role.level, role.exp, role.freeGainExp, role.gainExpTime));
		Assert.Equal(162, role.hp);
		Assert.Equal("2", Text("propertymiddle/lv"));
		Assert.NotNull(Player.Find("UILevelUpEffect"));
	}

	[Fact]
	public void ClaimingWithTooFewDiamondsOpensTheDiamondPopUp()
	{
		Play.Menu(info =>
		{
			// Same stored amount and gainExpTime as the test above, where the claim cost 50, so 10
			// is too few and nothing may change.
			info.diamond = 10;
			SameDay(info, TimeSpan.Zero);
			Role(3, r => { r.freeGainExp = 29; r.gainExpTime = 1; });
		});
		OpenHeroScreen();
		Player.Run("click unfree");
		Assert.NotNull(Player.Find("MainMenuUIParent/DiamondPopUpPanel"));
		Assert.Equal(10, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(1, LocalDataService.GetDyRoleByStId(3).level);
	}

	[Fact]
	public void ComposingAPieceUsesMaterialsAndCoinAndRaisesTheFightPoint()
	{
		// The compose takes 300 coin and 5 of each material: 1000 to 700, and 10 to 5 each.
		Play.Menu(info => { info.coin = 1000; Material(6, 10); Material(7, 10); });
		OpenHeroScreen();
		int before = LocalDataService.GetDyRoleByStId(3).fightpoint;
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		DyRole role = LocalDataService.GetDyRoleByStId(3);
		Assert.Equal("6-1", role.equip1);
		// Level-1 hp of 153 plus 30 from piece 6-1.
		Assert.Equal(153 + 30, role.hp);
		Assert.True(role.fightpoint > before);
		Assert.Equal(700, LocalDataService.GetPlayerInfo().coin);
		Assert.Equal(5, LocalDataService.GetDyMaterialByStId(6).num);
		Assert.Equal(5, LocalDataService.GetDyMaterialByStId(7).num);
	}

	[Fact]
	public void AStarUpLightsTheStarsOfTheComposedPiece()
	{
		Play.Menu(info =>
		{
			info.coin = 10000;
			// The compose from 6-2 to 6-3 spends all 15 diamonds.
			info.diamond = 15;
			Material(6, 100); Material(7, 100);
			Role(3, r => r.equip1 = "6-2");
		});
		OpenHeroScreen();
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		Assert.Equal("6-3", LocalDataService.GetDyRoleByStId(3).equip1);
		Assert.Equal(0, LocalDataService.GetPlayerInfo().diamond);
		// One Effect_Star(Clone) for each of the 3 stars of piece 6-3.
		var stars = Player.Find("equipbottom/1/stars2").GetComponentsInChildren<Transform>();
		Assert.Equal(3, stars.Count(t => t.name == "Effect_Star(Clone)"));
		// The next star's guarantee is out of reach: its box is clear and its own rate shows.
		Assert.Null(Player.Find("Equip1/upgrade/extra/Btn_Diamond/confirmBg"));
		Assert.Equal("当前成功率:90%", Text("Equip1/upgrade/rate"));
	}

	[Fact]
	public void AFailedComposeKeepsThePieceButTakesMaterialsAndCoin()
	{
		Play.Menu(info =>
		{
			info.coin = 10000;
			info.diamond = 0;
			Material(6, 100); Material(7, 100);
			Role(3, r => r.equip1 = "6-2");
			// A rate of 0 on the "1-3" recipe makes the compose fail; UpdateObjectsById stores the
			// edited recipe before the menu opens.
			StUpgrade recipe = LocalDataService.GetStUpgradesByAction("1-3")[0];
			recipe.rate = 0;
			LocalDataDAO.UpdateObjectsById(recipe);
		});
		OpenHeroScreen();
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		Assert.Equal("6-2", LocalDataService.GetDyRoleByStId(3).equip1);
		// A failed compose still costs 900 coin (10000 to 9100), 9 of material 6 and 5 of material
		// 7.
		Assert.Equal(9100, LocalDataService.GetPlayerInfo().coin);
		Assert.Equal(91, LocalDataService.GetDyMaterialByStId(6).num);
		Assert.Equal(95, LocalDataService.GetDyMaterialByStId(7).num);
		Assert.NotNull(Player.Find("CharacterPanel/Effect_UpgradeFailed(Clone)"));
	}

	[Fact]
	public void ComposingWithoutTheMaterialsOpensTheMaterialPopUp()
	{
		Play.Menu(info => info.coin = 1000);
		OpenHeroScreen();
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		Assert.NotNull(Player.Find("MainMenuUIParent/MaterialPopUpPanel"));
		// The slot stays empty, so nothing was composed.
		Assert.Equal("null", LocalDataService.GetDyRoleByStId(3).equip1);
	}

	[Fact]
	public void ThePurchaseUnlocksHeroesOneAndFour()
	{
		Play.Menu();
		OpenHeroScreen();
		Player.Run("click Chars/1");
		Player.Run("click unlock");
		Assert.NotNull(Player.Find("MainMenuUIParent/UnlockRolePopUpPanel"));
		// Must come before the purchase click, so that the payment it starts is answered as paid.
		AndroidJavaObject.AnswerNextPayAsPaid();
		Player.Run("click UnlockRolePopUpPanel/Btn_Purchase");
		Assert.True(LocalDataService.GetDyRoleByStId(1).unlock);
		Assert.True(LocalDataService.GetDyRoleByStId(4).unlock);
		// The purchase also sets guns 25 and 17 to level 7.
		Assert.Equal(7, LocalDataService.GetDyGunByStId(25).level);
		Assert.Equal(7, LocalDataService.GetDyGunByStId(17).level);
		Assert.Null(Player.Find("Chars/1/char1lock"));
		Assert.NotNull(Player.Find("CharacterPanel/propertymiddle"));
	}

	[Fact]
	public void TheWeaponScreenComesBackHereAndBackLeavesForTheMenu()
	{
		Play.Menu();
		OpenHeroScreen();
		// Opening the weapon screen closes the hero screen rather than covering it.
		Player.Run("click gun");
		Assert.Null(Player.Find("CharacterPanel"));
		Assert.Equal("六边形白框", Player.Find("WeaponPanel/Chars/3/char3bg").GetComponent<UISprite>().spriteName);
		Player.Run("click WeaponPanel/Btn_Back");
		// The wait lets the weapon screen go and the hero screen come back before they are looked
		// up.
		Player.Run("wait 0.5");
		Assert.Null(Player.Find("WeaponPanel"));
		Assert.NotNull(Player.Find("CharacterPanel"));
		Player.Run("click CharacterPanel/Btn_Back");
		Assert.Null(Player.Find("CharacterPanel"));
		Assert.NotNull(Player.Find("MainMenuPanel"));
	}

	[Fact]
	public void TheSuccessBannerGoesWhenTheScreenIsHidden()
	{
		Play.Menu(info => { info.coin = 1000; Material(6, 10); Material(7, 10); });
		OpenHeroScreen();
		Player.Run("click equipbottom/1");
		Player.Run("click Equip1/upgrade/Btn_Compose");
		GameObject banner = Player.Find("UIUpgradeEffect");
		Assert.NotNull(banner);
		Player.Run("click gun");
		// Compared with == rather than Assert.Null: a destroyed GameObject is still a non-null
		// reference in C#, and only UnityEngine.Object's == reports it as null.
		Assert.True(banner == null);
	}

	[Fact]
	public void SkillPosesHoldTheEquippedGunsModel()
	{
		Play.Menu(info =>
		{
			// Hero 1 is made the first character and, with hero 4, unlocked and given a gun, so
			// that all three heroes below can be selected.
			info.character1id = 1;
			Role(1, r => { r.unlock = true; r.gun_id = 32; });
			Role(3, r => r.gun_id = 8);
			Role(4, r => { r.unlock = true; r.gun_id = 24; });
		});
		OpenHeroScreen();
		foreach (var (id, name) in new[] { (1, "Kelly"), (3, "Lilith"), (4, "Nana") })
		{
			Player.Run("click Chars/" + id);
			Player.Run("wait 1");
			// Guns 32, 8 and 24 all show as the weapon8 model in both skill poses, never as
			// weapon1.
			Assert.NotNull(Player.Find("skill1/" + name + "/weapon8"));
			Assert.NotNull(Player.Find("skill2/" + name + "/weapon8"));
			Assert.Null(Player.Find("skill1/" + name + "/weapon1"));
		}
	}
}
