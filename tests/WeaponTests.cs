/*
 * UI tests for the weapon screen, driven through the scripted Player, which runs text commands,
 * clicks and finds objects by path. Each test calls Play.Menu, sometimes with a setup callback
 * that changes the player info and local data. It then opens the screen, works its buttons, and
 * checks both the stored records in LocalDataService and the visible UI. The helpers below only
 * write a gun level, open the screen, or pick a tile in the grid. xUnit runs tests in the same
 * named collection one at a time, so these tests never overlap on the shared "Engine" collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class WeaponTests
{
	static void GunLevel(int gunId, int level)
	{
		DyGun gun = LocalDataService.GetDyGunByStId(gunId);
		// The change only takes effect in storage through the UpdateDyGun call on the next line,
		// so this helper is meant for setup callbacks before the screen reads the data.
		gun.level = level;
		LocalDataService.UpdateDyGun(gun);
	}

	static void OpenWeaponScreen()
	{
		Player.Run("click Btn_Weapon");
		Player.Run("wait 0.5");
	}

	/// <summary>The i-th gun tile of the list.</summary>
	static GameObject Tile(int i)
	{
		// Tiles are read from the grid's children in order, so index i is expected to match the
		// i-th gun returned for the current hero.
		return Player.Find("gunsGrid").transform.GetChild(i).gameObject;
	}

	static void SelectTile(int i)
	{
		Player.Click(Tile(i));
		Player.Run("wait 0.5");
	}

	[Fact]
	public void TheListShowsTheHerosGunsByQualityAndTheSelectedOne()
	{
		var colours = new Dictionary<string, Color> {
			{ "C", new Color(0.2313726f, 0.8156863f, 0f) }, { "B", new Color(0f, 0.6705883f, 1f) },
			{ "A", new Color(0.7803922f, 0f, 0.9058824f) }, { "S", new Color(1f, 0.4745098f, 0f) } };
		Play.Menu();
		OpenWeaponScreen();
		// Order matters: hero 2 is clicked last, so the SelectTile(2) after the loop picks from
		// hero 2's list.
		foreach (int hero in new[] { 3, 2 })
		{
			Player.Run("click WeaponPanel/Chars/" + hero);
			Player.Run("wait 0.5");
			StGun[] guns = LocalDataService.GetStGunsByRoleId(hero);
			Assert.Equal(guns.Length, Player.Find("gunsGrid").transform.childCount);
			for (int i = 0; i < guns.Length; i++)
			{
				Assert.Equal(guns[i].name, Tile(i).transform.Find("name").GetComponent<UILabel>().text);
				Assert.Equal(colours[guns[i].quality], Tile(i).transform.Find("color1").GetComponent<UISprite>().color);
			}
			int equipped = LocalDataService.GetDyRoleByStId(hero).gun_id;
			// Tile 0 must show the equipped mark, so the equipped gun is expected to come first in
			// the list.
			Assert.True(Tile(0).transform.Find("equiped").gameObject.activeSelf);
			Assert.NotNull(Player.Find("weaponBox/Weapon" + equipped + "(Clone)"));
		}
		SelectTile(2);
		Assert.Equal(LocalDataService.GetStGunById(11).name, Player.Find("info/name").GetComponent<UILabel>().text);
		Assert.NotNull(Player.Find("weaponBox/Weapon11(Clone)"));
		Assert.Equal("2000", Player.Find("compose/composePrice").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ComposingAGunTheHeroLacksAddsItAtLevelZero()
	{
		// Starting from 1000 coins, 10 of material 7 and 5 of material 8, composing gun 2 should
		// leave 500 coins and none of either material.
		Play.Menu(info => { info.coin = 1000; Material(7, 10); Material(8, 5); });
		OpenWeaponScreen();
		SelectTile(1);
		Player.Run("click compose");
		Player.Run("wait 1.5");
		Assert.Equal(0, LocalDataService.GetDyGunByStId(2).level);
		Assert.Equal(500, LocalDataService.GetPlayerInfo().coin);
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(7).num);
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(8).num);
		Assert.NotNull(Player.Find("upgrades/upgrade"));
	}

	[Fact]
	public void UpgradingTheEquippedGunRaisesItsLevelAndTheHerosStats()
	{
		Play.Menu(info => { info.coin = 1000; Material(7, 5); Material(8, 5); });
		OpenWeaponScreen();
		Player.Run("click upgrade");
		Player.Run("wait 1.5");
		Assert.Equal(1, LocalDataService.GetDyGunByStId(1).level);
		// 1000 coins less 800 means the first upgrade costs 200 coins. At the new level, hero 3's
		// atk is expected to be 22.
		Assert.Equal(800, LocalDataService.GetPlayerInfo().coin);
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(7).num);
		DyRole role = LocalDataService.GetDyRoleByStId(3);
		Assert.Equal(22, role.atk);
		Assert.Equal(Tools.CalcRoleProperty(LocalDataService.GetDyRoleByStId(3)).fightpoint, role.fightpoint);
		Assert.Equal("强化等级:+1", Player.Find("info/level").GetComponent<UILabel>().text);
	}

	[Fact]
	public void AFailedUpgradeKeepsTheLevelButTakesTheCost()
	{
		// Rate 0 on the first "0-1" recipe is what makes this upgrade fail. Diamond is 0 in the
		// same setup.
		Play.Menu(info =>
		{
			info.coin = 1000;
			info.diamond = 0;
			Material(7, 5); Material(8, 5);
			StUpgrade recipe = LocalDataService.GetStUpgradesByAction("0-1")[0];
			recipe.rate = 0;
			recipe.rate100price = 100;
			LocalDataDAO.UpdateObjectsById(recipe);
		});
		OpenWeaponScreen();
		Player.Run("click upgrade");
		// These asserts run right after the click, with no wait command in between.
		Assert.Equal(0, LocalDataService.GetDyGunByStId(1).level);
		Assert.Equal(800, LocalDataService.GetPlayerInfo().coin);
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(7).num);
		Assert.NotNull(Player.Find("WeaponPanel/Effect_UpgradeFailed(Clone)"));
	}

	[Fact]
	public void EquippingAGunSetsTheHerosGunAndStats()
	{
		Play.Menu(info => LocalDataService.InsertDyGun(new DyGun { stgun_id = 2, level = 3 }));
		OpenWeaponScreen();
		SelectTile(1);
		Player.Run("click equip");
		DyRole role = LocalDataService.GetDyRoleByStId(3);
		Assert.Equal(2, role.gun_id);
		// Equipping gun 2 at level 3 should give atk 44, against 22 for gun 1 at level 1 in the
		// upgrade test.
		Assert.Equal(44, role.atk);
		Assert.Equal(Tools.CalcRoleProperty(LocalDataService.GetDyRoleByStId(3)).fightpoint, role.fightpoint);
		Assert.True(Tile(1).transform.Find("equiped").gameObject.activeSelf);
		Assert.False(Tile(0).transform.Find("equiped").gameObject.activeSelf);
	}

	[Fact]
	public void ComposingWithTooFewCoinsOpensTheCoinPopUp()
	{
		Play.Menu(info => { info.coin = 0; Material(7, 10); Material(8, 5); });
		OpenWeaponScreen();
		SelectTile(1);
		Player.Run("click compose");
		Assert.NotNull(Player.Find("MainMenuUIParent/CoinPopUpPanel"));
		// No gun record for id 2 is created when the coins run short.
		Assert.Null(LocalDataService.GetDyGunByStId(2));
	}

	[Fact]
	public void WithDiamondsJustEnoughForTheGuaranteeTheCoinShortageOpensTheCoinPopUp()
	{
		Play.Menu(info =>
		{
			info.coin = 0;
			info.diamond = 20;
			GunLevel(1, 2);
			Material(7, 15); Material(8, 15);
		});
		OpenWeaponScreen();
		// With gun 1 at level 2 and 20 diamonds, the diamond option's confirm background is shown.
		// Even so, the zero-coin upgrade must open the coin pop-up, not the diamond one, and leave
		// the level at 2.
		Assert.NotNull(Player.Find("extra/Btn_Diamond/confirmBg"));
		Player.Run("click upgrade");
		Assert.NotNull(Player.Find("MainMenuUIParent/CoinPopUpPanel"));
		Assert.Null(Player.Find("MainMenuUIParent/DiamondPopUpPanel"));
		Assert.Equal(2, LocalDataService.GetDyGunByStId(1).level);
	}
}
