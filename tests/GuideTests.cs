using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>The tutorial (GuideManager): from the first run to its last step, and a restart in the middle.</summary>
[Collection("Engine")]
public class GuideTests
{
	static PlayerInfo Save
	{
		get { return LocalDataService.GetPlayerInfo(); }
	}

	static PlayerControllerBase Hero
	{
		get { return PlayerControllerBase.curPlayer; }
	}

	/// <summary>Waits for the step, checks that it is saved as reached, and taps its button.</summary>
	static void Tap(int step)
	{
		Await("GuidePanel/step" + step);
		Assert.Single(Object.FindObjectsOfType<GuideManager>());
		Assert.Equal(step, Save.guidestep);
		Player.Run("click step" + step + "event");
	}

	static void Login()
	{
		Player.Run("click Btn_EnterGame");
		Player.Run("wait 4");
		if (Player.Find("LoginPanel") != null)
		{
			Player.Run("click Btn_Confirm");
			Player.Run("frames 2");
		}
	}

	/// <summary>Steps 1 to 4 from the first run (hero 3, the map, stage 1) into the battle, to its first lesson.</summary>
	static void FirstRunToTheBattle()
	{
		Login();
		Tap(1);
		Assert.Equal(3, Save.character1id);
		Assert.NotNull(Player.Find("RolePosition/Lilith"));
		Tap(2);
		Assert.NotNull(Player.Find("MapPanel"));
		Tap(3);
		Assert.NotNull(Player.Find("ConfigurePanel"));
		Tap(4);
		Reach("Shooting2D");
		Assert.Equal(1, LevelManager.Instance.MCurrentLevel);
	}

	/// <summary>
	/// Plays the running stage: each enemy is shot down as it comes (as a bullet does it), until
	/// the object is on show, by default the result screen of its win (at most 2 minutes).
	/// </summary>
	static void ClearStage(string until = "MainGameResultPanel")
	{
		Play.ShootDown(3600, () => Player.Find(until) != null);
		Assert.NotNull(Player.Find(until));
	}

	[Fact]
	public void TheTutorialRunsFromTheFirstRunToItsLastStep()
	{
		Play.Fresh();
		// A first save led by Hanano, so that step 1 is seen choosing hero 3.
		var first = Save;
		first.character1id = 2;
		LocalDataService.UpdatePlayerInfo(first);
		FirstRunToTheBattle();

		// The control lessons: the controls are hidden, each step pauses the battle, shows its
		// control and, once tapped, resumes and fires it.
		Assert.Null(Player.Find("BtnAttack"));
		Await("GuidePanel/step5");
		Assert.Equal(0f, Time.timeScale);
		float x = Hero.transform.position.x;
		Tap(5);
		Assert.Equal(1f, Time.timeScale);
		Player.Run("frames 10");
		Assert.True(Hero.transform.position.x > x, "the hero walked right");
		Tap(6);
		Assert.NotNull(Player.Find("BtnAttack"));
		Assert.Equal(1, Hero.playerAnimator.GetInteger(Hero.AttackCount));
		Tap(7);
		Assert.NotNull(Player.Find("BtnSkill1"));
		Assert.True(Hero.playerAnimator.GetBool(Hero.SpecialAttacking));
		Tap(8);
		Assert.NotNull(Player.Find("BtnDash"));
		Assert.True(Hero.playerAnimator.GetBool(Hero.Sliding));
		Tap(9);
		Assert.NotNull(Player.Find("BtnSkill2"));
		Assert.True(Hero.playerAnimator.GetBool(Hero.Skilling));

		// Stage 1 won, the result screen's step goes back to the map, which closes to the menu.
		ClearStage();
		Tap(10);
		Reach("UI");
		Tap(11);
		Await("MainMenuPanel");

		// The hero screen: the first equipment composed, then the screen closes.
		Tap(12);
		Await("CharacterPanel");
		Tap(13);
		Assert.NotNull(Player.Find("equipmentGrid/Equip1"));
		Tap(14);
		Assert.Equal("6-1", LocalDataService.GetDyRoleByStId(3).equip1);
		Tap(15);
		Assert.Null(Player.Find("CharacterPanel"));

		// The weapon screen: Lilith's gun upgraded, then the screen closes.
		Tap(16);
		int gun = LocalDataService.GetDyRoleByStId(3).gun_id;
		int level = LocalDataService.GetDyGunByStId(gun).level;
		Tap(17);
		Assert.Equal(level + 1, LocalDataService.GetDyGunByStId(gun).level);
		Tap(18);
		Assert.Null(Player.Find("WeaponPanel"));

		// The map starts stage 2; team setup offers the free support hero, the picker takes
		// Hanano and starts the battle.
		Tap(19);
		Tap(20);
		Assert.Equal("免费解锁", Player.Find("ConfigurePanel/char2/label").GetComponent<UILabel>().text);
		Tap(21);
		Assert.NotNull(Player.Find("SelectCharacterPanel"));
		Tap(22);
		Assert.Equal(2, Save.character2id);
		Tap(23);
		Reach("Shooting2D");
		Assert.Equal(2, LevelManager.Instance.MCurrentLevel);
		Assert.Equal("nurse01", Player.Find("head2/icon").GetComponent<UISprite>().spriteName);

		// Stage 2's last wave brings the swap lesson: its button resumes the battle with the support hero.
		ClearStage("GuidePanel/step24");
		Assert.Equal(0f, Time.timeScale);
		Tap(24);
		Assert.IsType<Hanano>(Hero);
		Assert.Equal(1f, Time.timeScale);
		ClearStage();
		Player.Run("wait 3");
		Player.Run("click MainGameResultPanel/Btn_Back");
		Reach("UI");
		Tap(25);
		Await("MainMenuPanel");

		// The weapon screen again, on Hanano, who led since the swap: her second gun chosen,
		// composed and equipped.
		Tap(26);
		Tap(27);
		Tap(28);
		Assert.NotNull(LocalDataService.GetDyGunByStId(10));
		Tap(29);
		Assert.Equal(10, LocalDataService.GetDyRoleByStId(2).gun_id);

		// Endless opens once a hero reaches level 10 (MainMenuUIManager.UpdateReminderState).
		var lilith = LocalDataService.GetDyRoleByStId(3);
		lilith.level = 10;
		LocalDataService.UpdateDyRole(lilith);
		Player.Run("click WeaponPanel/Btn_Back");
		Tap(30);
		Assert.NotNull(Player.Find("EndlessPanel"));
		Tap(31);
		Assert.NotNull(Player.Find("ConfigurePanel"));
		Player.Run("frames 2");
		Assert.Null(Player.Find("GuidePanel"));
		Assert.Equal(31, Save.guidestep);
	}

	[Fact]
	public void QuittingDuringTheLessonsResumesThemAtTheNextStage1()
	{
		Play.Fresh();
		FirstRunToTheBattle();
		Tap(5);
		Tap(6);
		Assert.Equal(6, Save.guidestep);

		// Quitting in the battle before step 8 rewinds the saved step to 4
		// (PurchaseManager.OnApplicationQuit).
		Engine.Quit();
		Assert.Equal(4, Save.guidestep);

		// The next run has no guide on the menu or the map; stage 1 opens the lessons again at step 5.
		Player.Start();
		Login();
		Assert.Null(Player.Find("GuidePanel"));
		Player.Run("click Btn_Map");
		Assert.Null(Player.Find("GuidePanel"));
		Player.Run("click MapPanel/Btn_Start");
		Player.Run("click ConfigurePanel/Btn_Start");
		Reach("Shooting2D");
		Assert.Equal(1, LevelManager.Instance.MCurrentLevel);
		Assert.Null(Player.Find("BtnAttack"));
		Tap(5);
		Tap(6);
		Assert.NotNull(Player.Find("BtnAttack"));
	}
}
