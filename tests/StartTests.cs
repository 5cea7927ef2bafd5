/*
 * Starts a fresh game at the logo scene, clicks into loading and samples the loading bar's width
 * each frame until the menu scene is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void LogoEntersTheMenuThroughLoading()
	{
		Play.Fresh();
		Assert.Equal("Logo", SceneManager.GetActiveScene().name);
		Player.Run("click Btn_EnterGame");
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);

		var widths = new List<int>();
		// At most 300 frames; every width must lie in 20 to 1820, and the last must be the full
		// 1820.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == "Loading"; i++)
		{
			widths.Add(Player.Find("loading").GetComponent<UISprite>().width);
			Player.Frames(1);
		}
		Assert.Equal("UI", SceneManager.GetActiveScene().name);
		Assert.All(widths, w => Assert.InRange(w, 20, 1820));
		Assert.Equal(1820, widths[widths.Count - 1]);
		Assert.NotNull(Object.FindObjectOfType<UIManager>());
	}
}
