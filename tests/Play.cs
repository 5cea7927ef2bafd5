using System;
using System.IO;
using UnityEngine;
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
		GameServer.Reset();
		Player.Start();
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
		Engine.LoadScene("UI");
		Player.Frames(3);
	}
}
