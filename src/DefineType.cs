using UnityEngine;


#region Common

public enum GameData_Type_Enum
{
    E_None,
    E_Player,
    E_Enemy,
}



#endregion





public enum Player_Type_Enum
{
	player_type_None,
	player_type_Kelly,		//凯莉
	player_type_Hanano,		//花奈
	player_type_Lilith,		//莉莉丝
	player_type_Nana,		//娜娜
}


public enum DAMAGE_TYPE_ENUM{
	damage_type_normal = 0,
	damage_type_3hit,
	damage_type_skill,
	damage_type_enemy, 
	damage_type_critical,
}

public enum FONT_COLOR_ENUM{
	font_color_yellow = 0,
	font_color_red,
	font_color_darkred,
	font_color_gray,
	font_color_purple,
}
//  图标类型枚举
public enum FONT_TYPE_ENUM{
	font_type_number = 0,
	font_type_combo,
	font_type_miss,
}

// 英雄状态
public enum RoleState
{
	idle = 0,
	running,
	attacking,
	attack_jumping,
	speicalattacking,
	jumping,
	sliding,
	skilling,
	die,		//死亡
}



//关卡信息
public enum Game_State_Enum
{
	S_Normal,			// 正常
	S_Revice,			// 复活
	S_Pause,			// 暂停
	S_Over,				// 活动结束  采集用
	S_Win,			// 胜利  采集用
	S_RealOver,		//真正胜利或者死亡
}																				



//内存数据表文件名
public enum TableName{
	playerinfo,				//玩家基本信息
	st_gun,					//枪械静态数据表
	dy_gun,					//枪械动态数据表
	st_role,				//英雄静态数据表
	dy_role,				//英雄动态数据表
	st_map,					//地图静态数据表
	dy_map,					//地图动态数据表
	st_upgrade,				//玩家升级数据表
	st_equipment,			//装备表
	st_material,			//材料表
	dy_material,			//材料动态表
	st_buff,				//Buff表
	st_namebase,			//命名表
	st_mission,				//任务静态表
	dy_mission,				//任务动态数据表
	st_signup,				//累计签到表
	dy_purchase,			//购买动态数据表
	st_enemy,				//敌人静态数据表
	st_endless,				//无尽静态数据表
}



// 迭代内存库类型
public enum DataBaseName{
	staticdb = 0,
	dynamicdb,
}

public enum Resource_Type_Enum{
	/// <summary>
	/// E_None is -1 and real entries start at 1, so zero names no resource. Each later entry counts
	/// up by one from E_EnemyDestoryEffect.
	/// </summary>
	E_None = -1,
	E_EnemyDestoryEffect = 1,
	E_Drop1,
	E_Drop2,
	E_Drop3,
	E_Drop4,
	E_Coin,
	E_ChangeRole,
	E_Hp,
}


public enum FromHurt_Type_Enum{
	E_Friend	=	0,
	E_Hostile	=	1,
}



/// <summary>
/// Values run 0 to 9 with E_None at -1. Each comment gives the buff's parameter as a percentage
/// added on top.
/// </summary>
public enum Buff_Type_Enum{
	E_None			=	-1,	
	E_Dodge			=	0,			//闪避	参数 闪避率 +%数值
	E_Exp			=	1,			//经验	参数 经验百分比  +%数值
	E_Coin			=	2,			//金币  参数 掉率百分比	+%数值
	E_Accuracy		=	3,			//精准  参数 必杀率        +%数值
	E_HP			=	4,			//HP    参数 回HP百分比	+%数值
	E_Oppose		=	5,			//反伤  参数 反弹百分比	+%数值
	E_LuckStar		=	6,			//幸运星	无	    
	E_Crazy			=	7, 			//疯狂	无	
	E_Vulnerability	=	8,			//脆弱	无	            参数 debufff伤害 +%数值
	E_ChrisLee		=	9,			//克里斯李	无	
}

public enum ColumnType{
	INTEGER,
	REAL,
	TEXT,
	BLOB,
	NULL,
}

public enum UI_Joystick_State{
	joystick_state_on,		//捡排
	joystick_state_out,		//Joystick擎vr祥_
}


public enum UI_Button_State{
	btn_state_on,		//揍玫s
	btn_state_out,		
}


//玩法模式
public enum PLAY_MODE_ENUM
{
	play_mode_none,		//一般模式
	play_mode_endless,  //无限模式
	play_mode_customs,	//关卡模式
}

/// <summary>
/// Unlike Enemy_Direction, there is no "none" member here. Left and right are opposite signs, -1
/// and 1.
/// </summary>
public enum PlayerDirection
{
    left = -1,
    right = 1,
}

public interface ITakeDamage
{
    void Damage(GameObject obj, int damage, int accuracy, DAMAGE_TYPE_ENUM damageType, int critical);   // 无其他附加属性的伤害
}



//  敌人类型枚举
public enum Enemy_Direction{
	enemy_dir_none = 0,
	enemy_dir_left,
	enemy_dir_right,
}

/// <summary>
/// 速度数值表现，无单位，Unity使用大部分是1：Unit单位
/// </summary>
public enum SpeedType{
	zero = 0,
	supper_slow = 2,
	slow = 3,
	normal = 4,
	faster = 5,
}



//敌人种类
public enum Enemy_Type_Enum{
	E_None =	-1,
	E_Bat =	1,
	E_DemonLimb =	2,
	E_Martti =	3,
	E_Ultraman =	4,
	E_Giant =	5,
	E_Werewolf =	6,
	E_PacMan =	7,
	E_Druid =	8,
	E_StoneMan =	9,
	E_Dragon =	10,
}

public enum Enemy_AttackType_Enum{
	enemy_attacktype_none = 0,
	enemy_attacktype_melee,
	enemy_attacktype_remote,
	enemy_attacktype_fly,
}


// 地面通用AI类型
public enum Enemy_GROUND_AI{
	enemy_walk_normal = 0,		// 左右移动
	enemy_walk_target = 1,		// 搜寻目标
	enemy_walk_attack = 2,		// 攻击
}

public enum JOYSTICK_TYPE_ENUM{
	joystick_type_simple = 0,	// 1.0 摇杆
	joystick_type_follow,		// 跟随式摇杆
}

public enum UI_SimpleJoystick_State{
	joystick_state_on,		//捡排
	joystick_state_out,		//Joystick擎vr祥_
}


// 空中AI类型
public enum Enemy_AIR_AI{
	air_ai_target =	0,
	air_ai_attack =	1,
	air_ai_idle =	2,
}


//  敌人级别枚举
public enum Enemy_Level_Enum{
	enemy_level_normal = 0,
	enemy_level_boss,
}




public enum FLY_TYPE_ENUM{
	fly_follow = 0,		//跟随
	fly_straight,		//直线
}



public enum HATCH_TYPE_ENUM{
	hatch_type_none = 0,
	hatch_type_next,		//需要切换地图
	hatch_type_create,		//现有地图直接生成
	hatch_type_wait,		//等待
}




public enum Difficulty_Type_Enum{
	E_None = 0,
	E_Normal,
	E_Hard,
	E_Hell,
}



//枪械品级  st_gun.quality 存的是字母
public enum GunQuality_Type_Enum{
	C = 1,		//绿
	B = 2,		//蓝
	A = 3,		//紫
	S = 4,		//橙
}
