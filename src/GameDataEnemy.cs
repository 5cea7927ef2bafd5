/*
 * Builds enemy stats on GameData, tagged E_Enemy, with accuracy passed after the type.
 */
using UnityEngine;
using System;

[Serializable]
public class GameDataEnemy : GameData
{
	public GameDataEnemy(int attack, int defense, int hp, int dodge, int critical, int accuracy) :
	base(attack, defense, hp, dodge, critical , GameData_Type_Enum.E_Enemy , accuracy)
	{
	}
}
