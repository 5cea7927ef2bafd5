// The scene builders: each makes only the root objects that its scene's scripts find or need
// (the scenes themselves are not written), in the prefab format of DESIGN.md.
using UnityEngine;

public static class Scenes
{
	// NGUI's root: scaled so that one unit is one pixel of a 720 high screen, with its UI camera.
	const string UIRoot = @"{ ""name"": ""UI Root"", ""layer"": ""UI"", ""scale"": [0.0027777778, 0.0027777778, 0.0027777778],
		""components"": [ { ""type"": ""UIRoot"", ""manualWidth"": 1280, ""manualHeight"": 720 } ],
		""children"": [
			{ ""name"": ""Camera"", ""layer"": ""UI"", ""components"": [
				{ ""type"": ""Camera"", ""orthographic"": true, ""orthographicSize"": 1, ""cullingMask"": 288 },
				{ ""type"": ""UICamera"" } ] }
			CHILDREN ] }";

	/// <summary>
	/// Player.Start calls this before loading "Logo"; each name maps to the builder that makes that
	/// scene's root objects, so "UI" is built by Menu and "Shooting2D" by BattleScene.Build.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Logo", Logo);
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("UI", Menu);
		Engine.RegisterScene("Shooting2D", BattleScene.Build);
	}

	/// <summary>
	/// The placeholder CHILDREN follows the Camera child with no comma, so each children string
	/// must start with ", ", as all three callers' do.
	/// </summary>
	static GameObject Root(string children)
	{
		return Engine.BuildObject(UIRoot.Replace("CHILDREN", children));
	}

	static void Logo()
	{
		Root(@", { ""name"": ""MainMenuUIParent"", ""layer"": ""UI"" }");
		Engine.BuildObject(@"{ ""name"": ""PurchaseManager"", ""components"": [ { ""type"": ""PurchaseManager"" } ] }");
		Engine.BuildObject(@"{ ""name"": ""Logo"", ""components"": [ { ""type"": ""Logo"" } ] }");
	}

	static void Loading()
	{
		string roles = "";
		// Adds the entries role1 to role4, each led by a comma because it follows the loadinglabel
		// entry, each pointing at the inactive child of the same name below.
		for (int i = 1; i <= 4; i++)
			roles += @", { ""Key"": ""role" + i + @""", ""Value"": { ""target"": ""#Loading/role" + i + @""" } }";
		// The loading entry points at the sprite's width (built at 1640) and loadinglabel at the
		// label's text, through the target path with its :Component and the member given in name.
		Root(@", { ""name"": ""Loading"", ""layer"": ""UI"",
			""components"": [ { ""type"": ""Loading"", ""onSceneItems"": [
				{ ""Key"": ""loading"", ""Value"": { ""target"": ""#Loading/loading:UISprite"", ""name"": ""width"" } },
				{ ""Key"": ""loadinglabel"", ""Value"": { ""target"": ""#Loading/loadinglabel:UILabel"", ""name"": ""text"" } }" + roles + @" ] } ],
			""children"": [
				{ ""name"": ""role1"", ""active"": false }, { ""name"": ""role2"", ""active"": false },
				{ ""name"": ""role3"", ""active"": false }, { ""name"": ""role4"", ""active"": false },
				{ ""name"": ""loading"", ""layer"": ""UI"", ""components"": [ { ""type"": ""UISprite"", ""spriteName"": ""loading"", ""width"": 1640 } ] },
				{ ""name"": ""loadinglabel"", ""layer"": ""UI"", ""components"": [ { ""type"": ""UILabel"" } ] } ] }");
	}

	static void Menu()
	{
		// Unlike Logo's root, this one also has EffectRoot, and UIManager is built after the root.
		Root(@", { ""name"": ""MainMenuUIParent"", ""layer"": ""UI"" }, { ""name"": ""EffectRoot"", ""layer"": ""UI"" }");
		Engine.BuildObject(@"{ ""name"": ""UIManager"", ""components"": [ { ""type"": ""UIManager"" } ] }");
	}
}
