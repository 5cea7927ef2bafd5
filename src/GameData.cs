/*
 * Serializable stat block for a combatant. The constructor copies each stat and uses the starting
 * hp as MaxHp. Clear zeroes every number and sets the type to E_None. GameDataPlayer fixes the
 * type to E_Player.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
	public int Attack;
	public int Defense;
	public int Hp;
	public int MaxHp;
	public int Dodge;
	public int Critical;
    public GameData_Type_Enum GameDataType;

    public int Accuracy;			//命中率

	public GameData(int attack, int defense, int hp, int dodge, int critical, GameData_Type_Enum dataType, int accuracy) 
	{
		Attack = attack;
		Defense = defense;
		Hp = hp;
		// The starting Hp also becomes the cap, e.g. hp 100 gives Hp 100 and MaxHp 100.
		MaxHp = hp;
		Dodge = dodge;
		Critical = critical;
        GameDataType = dataType;
		Accuracy = accuracy;
	}
	
	public virtual void Clear()
	{
		Attack = 0;
		Defense = 0;
		Hp = 0;
		MaxHp = 0;
		Dodge = 0;
		Critical = 0;
        GameDataType = GameData_Type_Enum.E_None;
		Accuracy = 0;
	}
}

[System.Serializable]
public class GameDataPlayer : GameData
{
    /// <summary>
    /// Passes E_Player as the type, so callers supply only the numeric stats.
    /// </summary>
    public GameDataPlayer(int attack, int defense, int hp, int dodge, int critical, int accuracy)
        : base(attack, defense, hp, dodge, critical, GameData_Type_Enum.E_Player, accuracy) { }
}
