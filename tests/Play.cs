using System;
using System.IO;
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
		Player.Start();
	}
}
