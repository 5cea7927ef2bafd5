/*
 * Layer names as string constants, so every layer lookup shares one spelling.
 */
using UnityEngine;

public class Layers{
	
	public const string player = "Player";
	public const string effects = "Effects";
	public const string enemy = "Enemy";
	public const string terrain = "Terrain";
	public const string obstacle = "Obstacle";
	public const string wall = "Wall";
	public const string ui = "UI";
	public const string ui3d = "3DUI";
}
