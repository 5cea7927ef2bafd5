using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Starts the game as the player does, on a save folder of its own.</summary>
public static class Play
{
	public static void Fresh()
	{
		var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		NextRun();
	}

	/// <summary>Starts the game again on the same save folder, as a new run of the player: the server and the settings file are read anew.</summary>
	public static void NextRun()
	{
		GameServer.Reset();
		Rerun(typeof(LocalSaveService));
		Player.Start();
	}

	/// <summary>Opens the menu scene and runs its first frames.</summary>
	public static void MenuScene()
	{
		Engine.LoadScene("UI");
		Player.Frames(3);
	}

	/// <summary>Runs a class's static constructor again, as a new start of the program would (TypeInitializer.Invoke runs it only once).</summary>
	public static void Rerun(Type type)
	{
		var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type, true);
		var il = rerun.GetILGenerator();
		il.Emit(OpCodes.Call, type.TypeInitializer);
		il.Emit(OpCodes.Ret);
		rerun.Invoke(null, null);
	}

	/// <summary>The menu scene for a player who has made a team and finished the tutorial; change edits the save first.</summary>
	public static void Menu(Action<PlayerInfo> change = null)
	{
		Fresh();
		var info = LocalDataService.GetPlayerInfo();
		info.head = 1;
		info.teamname = "Tester";
		info.guidestep = 100;
		change?.Invoke(info);
		LocalDataService.UpdatePlayerInfo(info);
		MenuScene();
	}

	/// <summary>Stage 1 started from the team setup, its first frames run; change edits the save first (Lilith leads alone).</summary>
	public static void Stage1(Action<PlayerInfo> change = null)
	{
		Menu(info =>
		{
			info.sp = 99;
			change?.Invoke(info);
		});
		Player.Run("click Btn_Map");
		Player.Run("click Map1/level1");
		Player.Run("click MapPanel/Btn_Start");
		Player.Run("click ConfigurePanel/Btn_Start");
		Reach("Shooting2D");
		Player.Frames(2);
	}

	/// <summary>The endless tower's first floor started from the team setup (Lilith at level 10, which opens it), its first frames run.</summary>
	public static void Endless()
	{
		Menu(info => info.sp = 99);
		var lilith = LocalDataService.GetDyRoleByStId(3);
		lilith.level = 10;
		LocalDataService.UpdateDyRole(lilith);
		Player.Run("click Btn_Endless");
		Player.Run("click Btn_FirstFloor");
		Player.Run("click ConfigurePanel/Btn_Start");
		Reach("Shooting2D");
		Player.Frames(2);
	}

	/// <summary>Runs frames until done (at most `frames`), each enemy shot down from its second frame on, as a bullet does it; look sees each frame first.</summary>
	public static void ShootDown(int frames, Func<bool> done, Action look = null)
	{
		var seen = new List<EnemyAIData>();
		for (int i = 0; i < frames && !done(); i++)
		{
			look?.Invoke();
			foreach (var enemy in seen.Where(e => e != null && e.DataHp > 0))
				enemy.GetComponent<ITakeDamage>().Damage(PlayerControllerBase.curPlayer.gameObject, 100000, 100, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
			seen = LevelManager.Instance.enemys.ToList();
			Player.Frames(1);
		}
	}

	/// <summary>Sets how many of a material the save holds.</summary>
	public static void Material(int id, int num)
	{
		DyMaterial material = LocalDataService.GetDyMaterialByStId(id);
		material.num = num;
		LocalDataService.UpdateDyMaterial(material);
	}

	public static string Text(string path)
	{
		return Player.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Runs frames until the object is on show (at most 20 s).</summary>
	public static void Await(string path)
	{
		for (int i = 0; i < 600 && Player.Find(path) == null; i++)
			Player.Frames(1);
		Assert.True(Player.Find(path) != null, path + " is on show");
	}

	/// <summary>Runs frames until the scene is the one given (at most 20 s).</summary>
	public static void Reach(string scene)
	{
		for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != scene; i++)
			Player.Frames(1);
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
	}
}
