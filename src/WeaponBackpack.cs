/*
 * Tracks a player's active buffs, coins and picked-up weapons. Buffs live in a dictionary read and
 * written through an indexer that returns 0 for unset types. Weapons are keyed by type, and during
 * normal play Update counts down how long each may wait in the pack or stay in use. When that time
 * runs out, it clears the weapon's icon, and for an in-use weapon it switches the player back to
 * the default weapon.
 */
using System.Collections.Generic;
using UnityEngine;
public class BuffEntity//记录当前buff
{
	public BuffEntity(Buff_Type_Enum type, float value)
	{
		BuffType = type;
		Value = value;
	}
	public Buff_Type_Enum BuffType { get; set; }
	public float Value { get; set; }
}
[System.Serializable]
public class WeaponData//每个武器的数据
{
	/// <summary>
	/// A default entry is idle (NowWhere 0, NeedCheck false), so Update drops it. The four-argument
	/// constructor instead starts a weapon in the pack with checking on.
	/// </summary>
	public WeaponData()
	{
		Type = Player_Type_Enum.player_type_None;
		WeaponId = -1;
		UseTime = 0;
		PackTime = 0;
		NowWhere = 0;
		NeedCheck = false;
	}
	public WeaponData(Player_Type_Enum type, int weaponId, float useTime, float packTime)
	{
		Type = type;
		WeaponId = weaponId;
		UseTime = useTime;
		PackTime = packTime;
		NowWhere = 1;
		NeedCheck = true;
	}
	public Player_Type_Enum Type { get; set; }
	public int WeaponId { get; set; }
	public float UseTime { get; set; }
	public float PackTime { get; set; }
	public int NowWhere { get; set; }//0什么都没捡 1只在背包 2在使用
	public bool NeedCheck { get; set; }
}
public class WeaponBackpack : MonoBehaviour
{
	private Dictionary<Buff_Type_Enum, BuffEntity> buffs;
	private Dictionary<Player_Type_Enum, WeaponData> weapons;


	public float this[Buff_Type_Enum type]//Buffer是一种特殊数据，如果没被赋值过，直接设置其读取返回值为0，已经被赋值过可以返回数据
	{
		get
		{
			float res = 0;
			if (buffs == null)
			{
				buffs = new Dictionary<Buff_Type_Enum, BuffEntity>();
			}
			if (!buffs.ContainsKey(type))
				return res;
			res = buffs[type].Value;
			return res;
		}
		set
		{
			if (buffs == null)
			{
				buffs = new Dictionary<Buff_Type_Enum, BuffEntity>();
			}
			if (!buffs.ContainsKey(type))
			{
				buffs.Add(type, new BuffEntity(type, value));
			}
			else
			{
				buffs[type] = new BuffEntity(type, value);
			}
		}
	}

	public float GetValue(Buff_Type_Enum type)
	{
		float res = 0;
		if (buffs == null)
		{
			buffs = new Dictionary<Buff_Type_Enum, BuffEntity>();
		}
		if (!buffs.ContainsKey(type))
			return res;
		res = buffs[type].Value;
		return res;
	}
	public void RemoveBuff(Buff_Type_Enum type)
	{
		if (buffs.ContainsKey(type))
			buffs.Remove(type);
		// Refreshes the buff icons after every removal attempt, even when the type was absent.
		MainGameUIManager.Instance.ShowBuffIcon();
	}

	public int Coin
	{
		get;
		private set;//外部不能直接修改Coin
	}
	public void AddCoin(int coin)
	{
		Coin += coin;
	}
	public void ReduceCoinb(int coin)
	{
		Coin -= coin;
	}

	public WeaponData this[Player_Type_Enum key]//字典可以根据key值直接获取value值（类型加一个武器）
	{
		get
		{

			if (weapons == null)
			{
				weapons = new Dictionary<Player_Type_Enum, WeaponData>();
			}
			if (weapons.ContainsKey(key))
			{
				return weapons[key];
			}
			else
			{
				// Reading a missing type inserts an idle default entry, which the next
				// normal-state Update removes.
				WeaponData data = new WeaponData();
				weapons.Add(key, data);
				return data;
			}
		}
		set
		{
			if (weapons == null)
			{
				weapons = new Dictionary<Player_Type_Enum, WeaponData>();
			}
			if (weapons.ContainsKey(key))
			{
				weapons[key] = value;
			}
			else
			{
				weapons.Add(key, value);
			}
		}
	}

	void Awake()
	{

	}
	void Update()
	{
		//做时间检测 有没有到使用时间
		if (weapons != null && weapons.Count > 0 && LevelManager.Instance.GameState == Game_State_Enum.S_Normal)
		{
			// Keys are copied first so entries can be removed while looping.
			List<Player_Type_Enum> keys = new List<Player_Type_Enum>(weapons.Keys);
			foreach (Player_Type_Enum key in keys)
			{
				WeaponData temp = weapons[key];
				if (!temp.NeedCheck)
				{
				}
				else if (temp.NowWhere == 1)
				{
					// Example: a PackTime of 0.5 after two 0.3 s frames reaches -0.1, is clamped
					// to 0, and the entry is removed.
					temp.PackTime -= Time.deltaTime;
					if (temp.PackTime <= 0)
					{
						temp.PackTime = 0;
						temp.NeedCheck = false;
						MainGameUIManager.Instance.ClearWeaponIcon(temp.Type);
					}
				}
				else if (temp.NowWhere == 2)
				{
					temp.UseTime -= Time.deltaTime;
					if (temp.UseTime <= 0)
					{
						temp.UseTime = 0;
						temp.NeedCheck = false;
						MainGameUIManager.Instance.ClearWeaponIcon(temp.Type);
						PlayerControllerBase.curPlayer.UseDefaultWeapon(temp.Type);
					}
				}
				if (temp.NeedCheck == false)
				{
					weapons.Remove(key);
				}
			}
		}

	}
	public WeaponData GetPackWeaponId(Player_Type_Enum type)
	{
		return this[type];
	}
	public void PickUpWeapon(WeaponData data)
	{
		// Keyed by the weapon's own type, replacing any weapon of that type already held.
		this[data.Type] = data;
	}

}
