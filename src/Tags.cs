/*
 * Tag names as string constants, so tag comparisons share one spelling.
 */
using UnityEngine;

public class Tags{
	public const string terrain = "Terrain";
	public const string enemy = "Enemy";
	public const string player = "Player";
	public const string bullet_normal = "Bullet_Normal";
	public const string bullet_final = "Bullet_Final";
	public const string margin = "Margin";
	public const string wall = "Wall";
}
