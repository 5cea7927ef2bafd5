// The Shooting2D scene's builder: only the root objects that the battle's scripts find or need (the scene itself
// is not written), in the prefab format of DESIGN.md. The order matters, as Awake runs when an object is built:
// LevelManager's Awake finds "Scene" and "UI Root", CameraFollowNew's finds LevelManager, FontCreate's "Main Camera".
using System.Text;
using UnityEngine;

public static class BattleScene
{
	// The stage maps SelectMap.ChooseLevel picks from (LevelManager: up to 10 endless, up to 11 customs).
	const int MapCount = 11;

	// The hero's start point on every map; the camera rig is placed from it (CameraFollowNew keeps that offset).
	static readonly Vector3 Start = new Vector3(30, 0, 0);

	// NGUI's root, as in Scenes.cs, with the screen flashes of UI_WindowEffects. The UI camera sees from 10 in
	// front of the widgets, as NGUI's does, so that UI_Container's rays from it reach the controls.
	const string UIRoot = @"{ ""name"": ""UI Root"", ""layer"": ""UI"", ""scale"": [0.0027777778, 0.0027777778, 0.0027777778],
		""components"": [ { ""type"": ""UIRoot"", ""manualWidth"": 1280, ""manualHeight"": 720 } ],
		""children"": [
			{ ""name"": ""Camera"", ""layer"": ""UI"", ""components"": [
				{ ""type"": ""Camera"", ""orthographic"": true, ""orthographicSize"": 1, ""nearClipPlane"": -10, ""farClipPlane"": 10, ""cullingMask"": 288, ""depth"": 1 },
				{ ""type"": ""UICamera"" } ] },
			{ ""name"": ""WindowEffects"", ""layer"": ""UI"", ""components"": [ { ""type"": ""UI_WindowEffects"", ""onSceneItems"": [
					{ ""Key"": ""white"", ""Value"": { ""target"": ""#WindowEffects/white"" } },
					{ ""Key"": ""red"", ""Value"": { ""target"": ""#WindowEffects/red"" } },
					{ ""Key"": ""vectory"", ""Value"": { ""target"": ""#WindowEffects/vectory"" } },
					{ ""Key"": ""defeated"", ""Value"": { ""target"": ""#WindowEffects/defeated"" } } ] } ],
				""children"": [
					{ ""name"": ""white"", ""layer"": ""UI"", ""active"": false, ""components"": [ { ""type"": ""UISprite"", ""spriteName"": ""white"", ""width"": 1280, ""height"": 720 },
						{ ""type"": ""TweenAlpha"", ""enabled"": false, ""from"": 1, ""to"": 0, ""duration"": 0.3 } ] },
					{ ""name"": ""red"", ""layer"": ""UI"", ""active"": false, ""components"": [ { ""type"": ""UISprite"", ""spriteName"": ""red"", ""width"": 1280, ""height"": 720 },
						{ ""type"": ""TweenAlpha"", ""enabled"": false, ""from"": 1, ""to"": 0, ""duration"": 0.3 } ] },
					{ ""name"": ""vectory"", ""layer"": ""UI"", ""active"": false, ""components"": [ { ""type"": ""UISprite"", ""spriteName"": ""vectory"" },
						{ ""type"": ""TweenAlpha"", ""enabled"": false } ] },
					{ ""name"": ""defeated"", ""layer"": ""UI"", ""active"": false, ""components"": [ { ""type"": ""UISprite"", ""spriteName"": ""defeated"" },
						{ ""type"": ""TweenAlpha"", ""enabled"": false } ] } ] } ] }";

	// The battle's manager and its backpack of buffs and picked-up guns.
	const string LevelManager = @"{ ""name"": ""LevelManager"", ""components"": [ { ""type"": ""WeaponBackpack"" }, { ""type"": ""LevelManager"" } ] }";

	// The follow rig and its two cameras (main: everything but the UI; effects: the Effects layer).
	const string Cameras = @"{ ""name"": ""Cameras"", ""position"": [X, Y, Z], ""components"": [ { ""type"": ""CameraFollowNew"" } ],
		""children"": [
			{ ""name"": ""Main Camera"", ""tag"": ""MainCamera"", ""components"": [ { ""type"": ""Camera"", ""fieldOfView"": 27, ""cullingMask"": -289, ""depth"": -1 } ] },
			{ ""name"": ""EffectCamera"", ""components"": [ { ""type"": ""Camera"", ""fieldOfView"": 27, ""cullingMask"": 16384, ""depth"": 0 } ] } ] }";

	// The floating damage numbers and the combo counter.
	const string FontCreate = @"{ ""name"": ""FontCreate"", ""layer"": ""UI"",
		""components"": [ { ""type"": ""FontCreate"", ""m_ComboSprite"": ""#Combo"",
			""prefabTextNormal"": ""@UIPrefabs/UI/FontNumber"", ""prefabText3Hit"": ""@UIPrefabs/UI/Font3Hit"",
			""prefabTextSkill"": ""@UIPrefabs/UI/FontNumber"", ""prefabMissLabel"": ""@UIPrefabs/UI/FontMiss"" } ],
		""children"": [ { ""name"": ""Combo"", ""layer"": ""UI"", ""position"": [-420, 160, 0] } ] }";

	public static void Build()
	{
		GameObject uiRoot = Engine.BuildObject(UIRoot);
		Engine.BuildObject(Scene());
		Engine.BuildObject(LevelManager);
		Engine.BuildObject(Cameras.Replace("[X, Y, Z]", Vector(Start + new Vector3(0, 2, -14))));
		Engine.BuildObject(FontCreate).transform.SetParent(uiRoot.transform, false);
	}

	// "Scene": SelectMap and its stage maps, inactive until chosen. Each has the hero's StartPoint, the enemies'
	// GroundPoints and AirPoints (GroundPoints[2] is in front of the hero: the tutorial's first enemy), a ground on
	// layer Terrain (the heroes', enemies' and drops' ground) and a wall on layer Wall at each end of the field the
	// camera shows (CameraFollowNew keeps its x in 30..56).
	static string Scene()
	{
		var maps = new StringBuilder();
		var refs = new StringBuilder();
		for (int i = 1; i <= MapCount; i++)
		{
			if (i > 1)
			{
				maps.Append(",\n");
				refs.Append(", ");
			}
			refs.Append("\"#Map").Append(i).Append('"');
			maps.Append(@"{ ""name"": ""Map").Append(i).Append(@""", ""active"": false, ""children"": [
				{ ""name"": ""StartPoint"", ""position"": ").Append(Vector(Start)).Append(@" },
				{ ""name"": ""GroundPoints"", ""children"": [ ").Append(Points(0, 26, 56, 36, 46)).Append(@" ] },
				{ ""name"": ""AirPoints"", ""children"": [ ").Append(Points(3, 28, 40, 52)).Append(@" ] },
				{ ""name"": ""Ground"", ""layer"": ""Terrain"", ""tag"": ""Terrain"", ""position"": [43, -0.5, 0],
					""components"": [ { ""type"": ""BoxCollider"", ""size"": [42, 1, 6] } ] },
				{ ""name"": ""WallLeft"", ""layer"": ""Wall"", ""tag"": ""Wall"", ""position"": [23.5, 5, 0],
					""components"": [ { ""type"": ""BoxCollider"", ""size"": [1, 10, 6] } ] },
				{ ""name"": ""WallRight"", ""layer"": ""Wall"", ""tag"": ""Wall"", ""position"": [62.5, 5, 0],
					""components"": [ { ""type"": ""BoxCollider"", ""size"": [1, 10, 6] } ] } ] }");
		}
		return @"{ ""name"": ""Scene"", ""components"": [ { ""type"": ""SelectMap"", ""m_Maps"": [ " + refs + @" ] } ],
			""children"": [ " + maps + " ] }";
	}

	// Spawn points at height y along the field, named by their order.
	static string Points(float y, params float[] xs)
	{
		var text = new StringBuilder();
		for (int i = 0; i < xs.Length; i++)
		{
			if (i > 0)
				text.Append(", ");
			text.Append(@"{ ""name"": """).Append(i).Append(@""", ""position"": ").Append(Vector(new Vector3(xs[i], y, 0))).Append(" }");
		}
		return text.ToString();
	}

	static string Vector(Vector3 v)
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}, {1}, {2}]", v.x, v.y, v.z);
	}
}
