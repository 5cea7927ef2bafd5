/*
 * Opens the store from Play.Menu, buys through clicks, and checks diamonds, coin, stamina,
 * materials, heads and purchase counts in the save and in the labels. Real-money buys go through
 * PurchaseManager; tests call AndroidJavaObject.AnswerNextPayAsPaid just before a buy that should
 * be credited, and without it nothing is credited. Every test ends by requiring Engine.Exceptions
 * to be empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The store (StoreUIManager) and the purchase pop-ups, opened from the menu; the seed player has 100 diamonds and 2000 coin.</summary>
[Collection("Engine")]
public class StoreTests
{
	/// <summary>
	/// True when the object is on show.
	/// </summary>
	static bool Shown(string name) => Player.Find(name) != null;

	[Fact]
	public void StoreSellsAMaterialForDiamonds()
	{
		Play.Menu();
		Player.Run("click Btn_Store");
		// Material 2 costs 50 diamonds (100 to 50), gives 5, and its purchase count drops from 3
		// to 2, shown as "2/3".
		Player.Run("click materialGrid/material2");

		Assert.Equal(50, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(5, LocalDataService.GetDyMaterialByStId(2).num);
		Assert.Equal(2, LocalDataService.GetDyPurchaseById(2).count);
		Assert.Equal("2/3", Text("materialGrid/material2/lefttime"));
		Assert.Equal("material2", Player.Find("UIPurchaseEffect/icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("50", Text("CommonPanel/diamond"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASoldOutMaterialIsMarkedAndNotSoldAgain()
	{
		// From 300 diamonds only 100 are spent and one material arrives, so the second click finds
		// it sold out and is refused; both grids mark it.
		Play.Menu(info => info.diamond = 300);
		Player.Run("click Btn_Store");
		Player.Run("click materialGrid/material1");
		Player.Run("click materialGrid/material1");

		Assert.Equal(200, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(1, LocalDataService.GetDyMaterialByStId(1).num);
		Assert.True(Shown("materialGrid/material1/sellout"));
		Assert.True(Shown("hotsellGrid/material1/sellout"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StoreSellsAHeadAndMarksItOwned()
	{
		Play.Menu();
		Player.Run("click Btn_Store");
		Player.Run("click Tabs/3");
		// The head takes all 100 diamonds and is added to availableHeads; purchase 17's count
		// falls to 0.
		Player.Run("click headGrid/head1");

		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal(0, info.diamond);
		Assert.Equal("1,2,3,4,5", info.availableHeads);
		Assert.Equal(0, LocalDataService.GetDyPurchaseById(17).count);
		Assert.True(Shown("headGrid/head1/owned"));
		Assert.False(Shown("headGrid/head1/price"));
		Assert.True(Shown("hotsellGrid/head1/owned"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StoreSellsCoinAndStaminaForDiamonds()
	{
		Play.Menu(info => info.diamond = 100);
		Player.Run("click Btn_Store");
		Player.Run("click Tabs/2");
		// The two packs together cost 70 diamonds and add 10000 coin and 30 stamina to the
		// starting 2000 and 99.
		Player.Run("click money/money5");
		Player.Run("click money/money7");

		var info = LocalDataService.GetPlayerInfo();
		Assert.Equal(30, info.diamond);
		Assert.Equal(12000, info.coin);
		Assert.Equal(129, info.sp);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMoneyPackGoesToBillingAndUnpaidCreditsNothing()
	{
		Play.Menu();
		Player.Run("click Btn_Store");
		Player.Run("click Tabs/2");
		// A money pack only sets purchaseId to 4; unpaid, the diamonds and their label stay at
		// 100.
		Player.Run("click money/money1");

		Assert.Equal(4, PurchaseManager.purchaseId);
		Assert.Equal(100, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal("100", Text("CommonPanel/diamond"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TooFewDiamondsOpenTheDiamondPopUpInsteadOfBuying()
	{
		Play.Menu(info => info.diamond = 0);
		Player.Run("click Btn_Store");
		// With 0 diamonds the diamond pop-up opens instead of a sale; its purchase sets purchaseId
		// 7 but stays open while unpaid, and exit closes it with nothing changed.
		Player.Run("click materialGrid/material2");

		Assert.Equal("购买", Text("DiamondPopUpPanel/Btn_Purchase/btnlabel"));
		Player.Run("click DiamondPopUpPanel/Btn_Purchase");
		Assert.Equal(7, PurchaseManager.purchaseId);
		Assert.True(Shown("DiamondPopUpPanel"));
		Player.Run("click DiamondPopUpPanel/exit");
		Assert.False(Shown("DiamondPopUpPanel"));
		Assert.Equal(0, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal(0, LocalDataService.GetDyMaterialByStId(2).num);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APaidPopUpCreditsItsReward()
	{
		Play.Menu(info => info.diamond = 0);
		Player.Run("click Btn_Store");
		Player.Run("click materialGrid/material2");
		// Paid, the pop-up credits 500 diamonds and closes.
		AndroidJavaObject.AnswerNextPayAsPaid();
		Player.Run("click DiamondPopUpPanel/Btn_Purchase");

		Assert.Equal(500, LocalDataService.GetPlayerInfo().diamond);
		Assert.Equal("500", Text("CommonPanel/diamond"));
		Assert.False(Shown("DiamondPopUpPanel"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMenuGiftPopUpHidesTheMenuButtonsAndCreditsTheGiftWhenPaid()
	{
		Play.Menu();
		// The map button's collider is off while the gift pop-up is open and on again once it
		// closes.
		var map = Player.Find("Btn_Map").GetComponent<BoxCollider>();
		Player.Run("click Btn_Gift");
		Assert.False(map.enabled);
		AndroidJavaObject.AnswerNextPayAsPaid();
		Player.Run("click GiftPopUpPanel/Btn_Purchase");

		var info = LocalDataService.GetPlayerInfo();
		Assert.True(info.gift);
		// The paid gift adds 5000 coin to 2000, 30 of material 9 and gun 29, sets the gift flag
		// and removes the gift button.
		Assert.Equal(7000, info.coin);
		Assert.Equal(30, LocalDataService.GetDyMaterialByStId(9).num);
		Assert.NotNull(LocalDataService.GetDyGunByStId(29));
		Assert.Null(Player.Find("GiftPopUpPanel"));
		Assert.Null(Player.Find("Btn_Gift"));
		Assert.True(map.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoodsPagesSlideAndJump()
	{
		Play.Menu();
		Player.Run("click Btn_Store");
		var material = Player.Find("StorePanel/material").GetComponent<UIPanel>();
		// The slide shows a mask while it runs; after a second the panel sits 300 further left
		// with a clip offset of 300, and Page/-1 jumps straight back.
		Player.Run("click Slide/1");
		Assert.True(Shown("StorePanel/mask"));
		Player.Run("wait 1");
		Assert.False(Shown("StorePanel/mask"));
		Assert.Equal(new Vector3(-950, 44, 0), material.transform.localPosition);
		Assert.Equal(new Vector2(300, 0), material.clipOffset);
		Player.Run("click Page/-1");
		Assert.Equal(new Vector3(-650, 44, 0), material.transform.localPosition);
		Assert.Equal(Vector2.zero, material.clipOffset);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EveryPurchasePopUpOpensAndClosesThroughItsCallback()
	{
		Play.Menu();
		// Each opener takes the purchase and close callbacks; the material pop-up also needs a
		// recipe, counts, a hero and two values.
		var openers = new List<Func<Action, Action, GameObject>>
		{
			(p, c) => CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => GiftPopUpManager.OpenGiftPopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => VIPPopUpManager.OpenVIPPopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => WeaponPopUpManager.OpenWeaponPopUpPanel(UIManager.uiRoot, p, c),
			(p, c) => MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, p, c, "11-2",
				new List<int> { 0, 3, 0, 5, 0, 0, 0, 0, 0, 0 }, LocalDataService.GetDyRoleByStId(3), 100, 150),
		};
		foreach (var open in openers)
		{
			int purchased = 0, closed = 0;
			// A paid purchase must call each callback once and remove the pop-up.
			var popUp = open(() => purchased++, () => closed++);
			Player.Frames(1);
			Assert.Equal("购买", popUp.transform.Find("Btn_Purchase/btnlabel").GetComponent<UILabel>().text);
			AndroidJavaObject.AnswerNextPayAsPaid();
			Player.Click(popUp.transform.Find("Btn_Purchase").gameObject);
			Player.Frames(1);
			Assert.Equal((1, 1), (purchased, closed));
			Assert.Null(Player.Find(popUp.name));
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMaterialPopUpShowsAWeaponRecipeAsAWeapon()
	{
		Play.Menu();
		// With the last argument true the recipe shows as weapon 25 without stars; "+50" matches
		// 150 minus 100, and slot 2 asks for 5 while the save holds 0.
		MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, () => { }, () => { }, "25-3",
			new List<int> { 0, 3, 0, 5, 0, 0, 0, 0, 0, 0 }, LocalDataService.GetDyRoleByStId(3), 100, 150, true);

		Assert.Equal("weapon25", Player.Find("MaterialPopUpPanel/equipment").GetComponent<UISprite>().spriteName);
		Assert.False(Shown("MaterialPopUpPanel/equipment/stars"));
		Assert.Equal("+50", Text("MaterialPopUpPanel/fightPointPlus"));
		Assert.Equal("[FF1A17FF]0[-]/5", Text("MaterialPopUpPanel/materials/slot2/num2"));
		Assert.False(Shown("MaterialPopUpPanel/materials/slot3"));
		Assert.Empty(Engine.Exceptions);
	}
}
