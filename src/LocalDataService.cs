/*
 * Defines the row classes for the tables of the static database, plus a static service that reads
 * and writes those rows. Each class carries a Table attribute naming its table and database. Each
 * property carries a Column attribute giving the column name, its storage type and, for id, the
 * primary key flag. The St classes hold fixed definitions. Most Dy classes point back to an St row
 * through an st_id or stgun_id field. LocalDataService has one static method per lookup or write,
 * and each one forwards to a generic LocalDataDAO method with the row class as its type argument.
 */
using UnityEngine;


using System;


/// <summary>
/// Holds the player's profile and progress in one row: currencies, team, floor records, reward and
/// mission flags, sign-up days and sound settings. The service reads only the row with id 1.
/// Changes made to a fetched object reach storage only when it is passed to UpdatePlayerInfo.
/// </summary>
[Table(tableName = TableName.playerinfo, database = DataBaseName.staticdb)]
public class PlayerInfo
{
	/// Initialize a new instance of 
	public PlayerInfo()
	{
	}//end method PlayerInfo


	/// <summary>
	/// Primary key. For the player row it must stay 1, the id GetPlayerInfo requests, so the object
	/// given to UpdatePlayerInfo names the same row that was read.
	/// </summary>
	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "sp",columnType = ColumnType.INTEGER)]
	public  int sp { get; set; }  


	[Column(columnName = "coin",columnType = ColumnType.INTEGER)]
	public  int coin { get; set; }  


	[Column(columnName = "diamond",columnType = ColumnType.INTEGER)]
	public  int diamond { get; set; }  


	[Column(columnName = "key",columnType = ColumnType.INTEGER)]
	public  int key { get; set; }  


	[Column(columnName = "head",columnType = ColumnType.INTEGER)]
	public  int head { get; set; }  


	/// <summary>
	/// Stored as one TEXT value, not a separate table. This class does no parsing, so any structure
	/// inside the string is up to the code that reads and writes it.
	/// </summary>
	[Column(columnName = "availableHeads",columnType = ColumnType.TEXT)]
	public  string availableHeads { get; set; }  


	[Column(columnName = "teamname",columnType = ColumnType.TEXT)]
	public  string teamname { get; set; }  


	[Column(columnName = "userid",columnType = ColumnType.TEXT)]
	public  string userid { get; set; }  


	[Column(columnName = "totalFightPoint",columnType = ColumnType.INTEGER)]
	public  int totalFightPoint { get; set; }  


	/// <summary>
	/// The team uses four separate integer columns, one per slot, not a list. Adding a slot means
	/// adding a property, a Column attribute and a database column together.
	/// </summary>
	[Column(columnName = "character1id",columnType = ColumnType.INTEGER)]
	public  int character1id { get; set; }  


	[Column(columnName = "character2id",columnType = ColumnType.INTEGER)]
	public  int character2id { get; set; }  


	[Column(columnName = "character3id",columnType = ColumnType.INTEGER)]
	public  int character3id { get; set; }  


	[Column(columnName = "character4id",columnType = ColumnType.INTEGER)]
	public  int character4id { get; set; }  


	/// <summary>
	/// Like every flag in this class, this bool property is declared with ColumnType.REAL. When
	/// changing the property type or the attribute, keep both in step with the real column.
	/// </summary>
	[Column(columnName = "buff7",columnType = ColumnType.REAL)]
	public  bool buff7 { get; set; }  


	[Column(columnName = "buff8",columnType = ColumnType.REAL)]
	public  bool buff8 { get; set; }  


	[Column(columnName = "buff9",columnType = ColumnType.REAL)]
	public  bool buff9 { get; set; }  


	[Column(columnName = "buff10",columnType = ColumnType.REAL)]
	public  bool buff10 { get; set; }  


	/// <summary>
	/// Login and sign-up days are plain integers. lastRestoreSpTime below is TEXT, so the two kinds
	/// of time value cannot be compared without conversion.
	/// </summary>
	[Column(columnName = "lastLoginDay",columnType = ColumnType.INTEGER)]
	public  int lastLoginDay { get; set; }  


	[Column(columnName = "isSignUped",columnType = ColumnType.REAL)]
	public  bool isSignUped { get; set; }  


	[Column(columnName = "missionPoint",columnType = ColumnType.INTEGER)]
	public  int missionPoint { get; set; }  


	[Column(columnName = "isRefreshMission",columnType = ColumnType.REAL)]
	public  bool isRefreshMission { get; set; }  


	[Column(columnName = "isMission1RewardGained",columnType = ColumnType.REAL)]
	public  bool isMission1RewardGained { get; set; }  


	[Column(columnName = "isMission2RewardGained",columnType = ColumnType.REAL)]
	public  bool isMission2RewardGained { get; set; }  


	[Column(columnName = "isMission3RewardGained",columnType = ColumnType.REAL)]
	public  bool isMission3RewardGained { get; set; }  


	[Column(columnName = "isMission4RewardGained",columnType = ColumnType.REAL)]
	public  bool isMission4RewardGained { get; set; }  


	/// <summary>
	/// recharge is an integer total. The six isRechargeNRewardGained flags after it are independent
	/// columns, and nothing in this class ties a flag to a threshold of this value.
	/// </summary>
	[Column(columnName = "recharge",columnType = ColumnType.INTEGER)]
	public  int recharge { get; set; }  


	[Column(columnName = "isRecharge1RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge1RewardGained { get; set; }  


	[Column(columnName = "isRecharge2RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge2RewardGained { get; set; }  


	[Column(columnName = "isRecharge3RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge3RewardGained { get; set; }  


	[Column(columnName = "isRecharge4RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge4RewardGained { get; set; }  


	[Column(columnName = "isRecharge5RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge5RewardGained { get; set; }  


	[Column(columnName = "isRecharge6RewardGained",columnType = ColumnType.REAL)]
	public  bool isRecharge6RewardGained { get; set; }  


	[Column(columnName = "lastSignUpDay",columnType = ColumnType.INTEGER)]
	public  int lastSignUpDay { get; set; }  


	[Column(columnName = "signUpDay",columnType = ColumnType.INTEGER)]
	public  int signUpDay { get; set; }  


	[Column(columnName = "music",columnType = ColumnType.REAL)]
	public  bool music { get; set; }  


	[Column(columnName = "sound",columnType = ColumnType.REAL)]
	public  bool sound { get; set; }  


	/// <summary>
	/// Each difficulty has its own last/best floor pair, six independent columns in all. Nothing
	/// here keeps best at or above last, so whoever updates last must also raise best when needed.
	/// </summary>
	[Column(columnName = "lastNormalFloor",columnType = ColumnType.INTEGER)]
	public  int lastNormalFloor { get; set; }  


	[Column(columnName = "bestNormalFloor",columnType = ColumnType.INTEGER)]
	public  int bestNormalFloor { get; set; }  


	[Column(columnName = "lastHardFloor",columnType = ColumnType.INTEGER)]
	public  int lastHardFloor { get; set; }  


	[Column(columnName = "bestHardFloor",columnType = ColumnType.INTEGER)]
	public  int bestHardFloor { get; set; }  


	[Column(columnName = "lastNightmareFloor",columnType = ColumnType.INTEGER)]
	public  int lastNightmareFloor { get; set; }  


	[Column(columnName = "bestNightmareFloor",columnType = ColumnType.INTEGER)]
	public  int bestNightmareFloor { get; set; }  


	/// <summary>
	/// Kept as TEXT, unlike the integer day fields. The property stores whatever string was written
	/// and does not parse or check it.
	/// </summary>
	[Column(columnName = "lastRestoreSpTime",columnType = ColumnType.TEXT)]
	public  string lastRestoreSpTime { get; set; }  


	[Column(columnName = "fightPointRank",columnType = ColumnType.INTEGER)]
	public  int fightPointRank { get; set; }  


	[Column(columnName = "endlessRank",columnType = ColumnType.INTEGER)]
	public  int endlessRank { get; set; }  


	[Column(columnName = "guidestep",columnType = ColumnType.INTEGER)]
	public  int guidestep { get; set; }  


	[Column(columnName = "gift",columnType = ColumnType.REAL)]
	public  bool gift { get; set; }  


	[Column(columnName = "vip",columnType = ColumnType.REAL)]
	public  bool vip { get; set; }  
}//end class

/// <summary>
/// Static gun definition. atk, hit, cri and atkspeed are strings here, unlike the numeric stats in
/// DyRole, so they must be parsed before any arithmetic.
/// </summary>
[Table(tableName = TableName.st_gun, database = DataBaseName.staticdb)]
public class StGun
{
	/// Initialize a new instance of 
	public StGun()
	{
	}//end method StGun


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "quality",columnType = ColumnType.TEXT)]
	public  string quality { get; set; }  


	[Column(columnName = "atk",columnType = ColumnType.TEXT)]
	public  string atk { get; set; }  


	[Column(columnName = "hit",columnType = ColumnType.TEXT)]
	public  string hit { get; set; }  


	[Column(columnName = "cri",columnType = ColumnType.TEXT)]
	public  string cri { get; set; }  


	[Column(columnName = "atkspeed",columnType = ColumnType.TEXT)]
	public  string atkspeed { get; set; }  


	/// <summary>
	/// Integer role id. GetStGunsByRoleId takes a role id and returns an array, so several guns may
	/// share one roleId value.
	/// </summary>
	[Column(columnName = "roleId",columnType = ColumnType.INTEGER)]
	public  int roleId { get; set; }  
}//end class

/// <summary>
/// Changeable per-gun state, currently only the level. It has its own id and reaches its StGun
/// through stgun_id.
/// </summary>
[Table(tableName = TableName.dy_gun, database = DataBaseName.staticdb)]
public class DyGun
{
	/// Initialize a new instance of 
	public DyGun()
	{
	}//end method DyGun


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	/// <summary>
	/// The key that GetDyGunByStId takes. That method returns a single DyGun, not an array, so at
	/// most one row per static gun is expected to matter.
	/// </summary>
	[Column(columnName = "stgun_id",columnType = ColumnType.INTEGER)]
	public  int stgun_id { get; set; }  


	[Column(columnName = "level",columnType = ColumnType.INTEGER)]
	public  int level { get; set; }  
}//end class

/// <summary>
/// Static role definition: display names, two skill and description pairs, and an integer
/// supportbuff value.
/// </summary>
[Table(tableName = TableName.st_role, database = DataBaseName.staticdb)]
public class StRole
{
	/// Initialize a new instance of 
	public StRole()
	{
	}//end method StRole


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "enname",columnType = ColumnType.TEXT)]
	public  string enname { get; set; }  


	[Column(columnName = "skill1",columnType = ColumnType.TEXT)]
	public  string skill1 { get; set; }  


	[Column(columnName = "skilldescription1",columnType = ColumnType.TEXT)]
	public  string skilldescription1 { get; set; }  


	[Column(columnName = "skill2",columnType = ColumnType.TEXT)]
	public  string skill2 { get; set; }  


	[Column(columnName = "skilldescription2",columnType = ColumnType.TEXT)]
	public  string skilldescription2 { get; set; }  


	[Column(columnName = "supportbuff",columnType = ColumnType.INTEGER)]
	public  int supportbuff { get; set; }  
}//end class

/// <summary>
/// Changeable per-role state: unlock flag, level and exp, combat stats, the equipped gun, four
/// equipment slots and experience-gain counters. It reaches its StRole through st_id.
/// </summary>
[Table(tableName = TableName.dy_role, database = DataBaseName.staticdb)]
public class DyRole
{
	/// Initialize a new instance of 
	public DyRole()
	{
	}//end method DyRole


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "st_id",columnType = ColumnType.INTEGER)]
	public  int st_id { get; set; }  


	/// <summary>
	/// A bool flag declared with ColumnType.REAL, the same pairing PlayerInfo uses for its flags.
	/// </summary>
	[Column(columnName = "unlock",columnType = ColumnType.REAL)]
	public  bool unlock { get; set; }  


	[Column(columnName = "level",columnType = ColumnType.INTEGER)]
	public  int level { get; set; }  


	[Column(columnName = "exp",columnType = ColumnType.INTEGER)]
	public  int exp { get; set; }  


	[Column(columnName = "hp",columnType = ColumnType.INTEGER)]
	public  int hp { get; set; }  


	[Column(columnName = "atk",columnType = ColumnType.INTEGER)]
	public  int atk { get; set; }  


	[Column(columnName = "def",columnType = ColumnType.INTEGER)]
	public  int def { get; set; }  


	/// <summary>
	/// hit, evd and cri are floats with REAL columns, while hp, atk and def above are integers. The
	/// hit and cri columns of StGun are strings instead.
	/// </summary>
	[Column(columnName = "hit",columnType = ColumnType.REAL)]
	public  float hit { get; set; }  


	[Column(columnName = "evd",columnType = ColumnType.REAL)]
	public  float evd { get; set; }  


	[Column(columnName = "cri",columnType = ColumnType.REAL)]
	public  float cri { get; set; }  


	[Column(columnName = "fightpoint",columnType = ColumnType.INTEGER)]
	public  int fightpoint { get; set; }  


	[Column(columnName = "gun_id",columnType = ColumnType.INTEGER)]
	public  int gun_id { get; set; }  


	/// <summary>
	/// The four equipment slots are TEXT, while gun_id above is an integer. An equipment value must
	/// be converted before it can be passed to GetStEquipmentById, which takes an int.
	/// </summary>
	[Column(columnName = "equip1",columnType = ColumnType.TEXT)]
	public  string equip1 { get; set; }  


	[Column(columnName = "equip2",columnType = ColumnType.TEXT)]
	public  string equip2 { get; set; }  


	[Column(columnName = "equip3",columnType = ColumnType.TEXT)]
	public  string equip3 { get; set; }  


	[Column(columnName = "equip4",columnType = ColumnType.TEXT)]
	public  string equip4 { get; set; }  


	/// <summary>
	/// gainExpTime, freeGainExp and lastGainExpCount are integers, but lastGainExpTime is TEXT.
	/// This matches how PlayerInfo keeps lastRestoreSpTime as a string.
	/// </summary>
	[Column(columnName = "gainExpTime",columnType = ColumnType.INTEGER)]
	public  int gainExpTime { get; set; }  


	[Column(columnName = "freeGainExp",columnType = ColumnType.INTEGER)]
	public  int freeGainExp { get; set; }  


	[Column(columnName = "lastGainExpTime",columnType = ColumnType.TEXT)]
	public  string lastGainExpTime { get; set; }  


	[Column(columnName = "lastGainExpCount",columnType = ColumnType.INTEGER)]
	public  int lastGainExpCount { get; set; }  
}//end class

/// <summary>
/// Static map definition: boss, enemy sets for normal and endless play, enemy scaling, four drops,
/// coin and exp rewards, wave count and three star values.
/// </summary>
[Table(tableName = TableName.st_map, database = DataBaseName.staticdb)]
public class StMap
{
	/// Initialize a new instance of 
	public StMap()
	{
	}//end method StMap


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "boss",columnType = ColumnType.INTEGER)]
	public  int boss { get; set; }  


	/// <summary>
	/// Both enemy sets are single TEXT values. GetStEnemyById takes one integer id, so the string
	/// must be split or converted before any lookup.
	/// </summary>
	[Column(columnName = "enemyIDs",columnType = ColumnType.TEXT)]
	public  string enemyIDs { get; set; }  


	[Column(columnName = "endlessEnemyIDs",columnType = ColumnType.TEXT)]
	public  string endlessEnemyIDs { get; set; }  


	[Column(columnName = "enemyAttackTimes",columnType = ColumnType.INTEGER)]
	public  int enemyAttackTimes { get; set; }  


	[Column(columnName = "enemyHp",columnType = ColumnType.INTEGER)]
	public  int enemyHp { get; set; }  


	[Column(columnName = "drop1",columnType = ColumnType.TEXT)]
	public  string drop1 { get; set; }  


	[Column(columnName = "drop2",columnType = ColumnType.TEXT)]
	public  string drop2 { get; set; }  


	[Column(columnName = "drop3",columnType = ColumnType.TEXT)]
	public  string drop3 { get; set; }  


	[Column(columnName = "drop4",columnType = ColumnType.TEXT)]
	public  string drop4 { get; set; }  


	[Column(columnName = "coin",columnType = ColumnType.INTEGER)]
	public  int coin { get; set; }  


	[Column(columnName = "exp",columnType = ColumnType.INTEGER)]
	public  int exp { get; set; }  


	[Column(columnName = "wave",columnType = ColumnType.INTEGER)]
	public  int wave { get; set; }  


	[Column(columnName = "star1",columnType = ColumnType.INTEGER)]
	public  int star1 { get; set; }  


	[Column(columnName = "star2",columnType = ColumnType.INTEGER)]
	public  int star2 { get; set; }  


	[Column(columnName = "star3",columnType = ColumnType.INTEGER)]
	public  int star3 { get; set; }  
}//end class

/// <summary>
/// Per-map record holding a star count. Unlike the other Dy classes it has no st_id column. It is
/// read by its own id through GetDyMapById, or through GetLastDyMap.
/// </summary>
[Table(tableName = TableName.dy_map, database = DataBaseName.staticdb)]
public class DyMap
{
	/// Initialize a new instance of 
	public DyMap()
	{
	}//end method DyMap


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "star",columnType = ColumnType.INTEGER)]
	public  int star { get; set; }  
}//end class

/// <summary>
/// Static upgrade entry. GetStUpgradesByAction returns every entry matching an action string as an
/// array. Costs are ten fixed material columns plus price, rate and rate100price.
/// </summary>
[Table(tableName = TableName.st_upgrade, database = DataBaseName.staticdb)]
public class StUpgrade
{
	/// Initialize a new instance of 
	public StUpgrade()
	{
	}//end method StUpgrade


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "actionIDs",columnType = ColumnType.TEXT)]
	public  string actionIDs { get; set; }  


	[Column(columnName = "action",columnType = ColumnType.TEXT)]
	public  string action { get; set; }  


	/// <summary>
	/// The ten material columns are fixed slots. Code that walks them has to name each property
	/// from material1 to material10, because there is no collection to loop over.
	/// </summary>
	[Column(columnName = "material1",columnType = ColumnType.INTEGER)]
	public  int material1 { get; set; }  


	[Column(columnName = "material2",columnType = ColumnType.INTEGER)]
	public  int material2 { get; set; }  


	[Column(columnName = "material3",columnType = ColumnType.INTEGER)]
	public  int material3 { get; set; }  


	[Column(columnName = "material4",columnType = ColumnType.INTEGER)]
	public  int material4 { get; set; }  


	[Column(columnName = "material5",columnType = ColumnType.INTEGER)]
	public  int material5 { get; set; }  


	[Column(columnName = "material6",columnType = ColumnType.INTEGER)]
	public  int material6 { get; set; }  


	[Column(columnName = "material7",columnType = ColumnType.INTEGER)]
	public  int material7 { get; set; }  


	[Column(columnName = "material8",columnType = ColumnType.INTEGER)]
	public  int material8 { get; set; }  


	[Column(columnName = "material9",columnType = ColumnType.INTEGER)]
	public  int material9 { get; set; }  


	[Column(columnName = "material10",columnType = ColumnType.INTEGER)]
	public  int material10 { get; set; }  


	[Column(columnName = "price",columnType = ColumnType.INTEGER)]
	public  int price { get; set; }  


	[Column(columnName = "rate",columnType = ColumnType.INTEGER)]
	public  int rate { get; set; }  


	[Column(columnName = "rate100price",columnType = ColumnType.INTEGER)]
	public  int rate100price { get; set; }  
}//end class

/// <summary>
/// Static equipment definition. type, quality, property and propertyType are all TEXT. roleId is an
/// integer, matching the column of the same name in StGun.
/// </summary>
[Table(tableName = TableName.st_equipment, database = DataBaseName.staticdb)]
public class StEquipment
{
	/// Initialize a new instance of 
	public StEquipment()
	{
	}//end method StEquipment


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "type",columnType = ColumnType.TEXT)]
	public  string type { get; set; }  


	[Column(columnName = "quality",columnType = ColumnType.TEXT)]
	public  string quality { get; set; }  


	[Column(columnName = "property",columnType = ColumnType.TEXT)]
	public  string property { get; set; }  


	[Column(columnName = "propertyType",columnType = ColumnType.TEXT)]
	public  string propertyType { get; set; }  


	[Column(columnName = "roleId",columnType = ColumnType.INTEGER)]
	public  int roleId { get; set; }  
}//end class

/// <summary>
/// Static material definition. The owned amount lives separately in DyMaterial.
/// </summary>
[Table(tableName = TableName.st_material, database = DataBaseName.staticdb)]
public class StMaterial
{
	/// Initialize a new instance of 
	public StMaterial()
	{
	}//end method StMaterial


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "quality",columnType = ColumnType.TEXT)]
	public  string quality { get; set; }  
}//end class

/// <summary>
/// Owned count of one material: num is the amount, and st_id points to the StMaterial row. The
/// service offers both update and insert, so a material with no row yet needs InsertDyMaterial.
/// </summary>
[Table(tableName = TableName.dy_material, database = DataBaseName.staticdb)]
public class DyMaterial
{
	/// Initialize a new instance of 
	public DyMaterial()
	{
	}//end method DyMaterial


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "num",columnType = ColumnType.INTEGER)]
	public  int num { get; set; }  


	[Column(columnName = "st_id",columnType = ColumnType.INTEGER)]
	public  int st_id { get; set; }  
}//end class

/// <summary>
/// Static buff entry: integer id, name and description.
/// </summary>
[Table(tableName = TableName.st_buff, database = DataBaseName.staticdb)]
public class StBuff
{
	/// Initialize a new instance of 
	public StBuff()
	{
	}//end method StBuff


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "description",columnType = ColumnType.TEXT)]
	public  string description { get; set; }  
}//end class

/// <summary>
/// Static name parts, a firstname and lastname pair per id.
/// </summary>
[Table(tableName = TableName.st_namebase, database = DataBaseName.staticdb)]
public class StNameBase
{
	/// Initialize a new instance of 
	public StNameBase()
	{
	}//end method StNameBase


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "firstname",columnType = ColumnType.TEXT)]
	public  string firstname { get; set; }  


	[Column(columnName = "lastname",columnType = ColumnType.TEXT)]
	public  string lastname { get; set; }  
}//end class

/// <summary>
/// Static mission definition: text, the point value it grants and a target num.
/// </summary>
[Table(tableName = TableName.st_mission, database = DataBaseName.staticdb)]
public class StMission
{
	/// Initialize a new instance of 
	public StMission()
	{
	}//end method StMission


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "content",columnType = ColumnType.TEXT)]
	public  string content { get; set; }  


	[Column(columnName = "point",columnType = ColumnType.INTEGER)]
	public  int point { get; set; }  


	[Column(columnName = "num",columnType = ColumnType.INTEGER)]
	public  int num { get; set; }  
}//end class

/// <summary>
/// Per-mission progress: num is the current count and isGained the claim flag. It points to
/// StMission through st_id. The service only reads and updates these rows and never inserts them.
/// </summary>
[Table(tableName = TableName.dy_mission, database = DataBaseName.staticdb)]
public class DyMission
{
	/// Initialize a new instance of 
	public DyMission()
	{
	}//end method DyMission


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "st_id",columnType = ColumnType.INTEGER)]
	public  int st_id { get; set; }  


	[Column(columnName = "num",columnType = ColumnType.INTEGER)]
	public  int num { get; set; }  


	[Column(columnName = "isGained",columnType = ColumnType.REAL)]
	public  bool isGained { get; set; }  
}//end class

/// <summary>
/// Static sign-up entry. It has its own st_id, a name and a num.
/// </summary>
[Table(tableName = TableName.st_signup, database = DataBaseName.staticdb)]
public class StSignUp
{
	/// Initialize a new instance of 
	public StSignUp()
	{
	}//end method StSignUp


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "st_id",columnType = ColumnType.INTEGER)]
	public  int st_id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "num",columnType = ColumnType.INTEGER)]
	public  int num { get; set; }  
}//end class

/// <summary>
/// Purchase entry grouped by its TEXT type. GetDyPurchasesByType returns all entries of one type as
/// an array. The service can read and update these rows but not insert them.
/// </summary>
[Table(tableName = TableName.dy_purchase, database = DataBaseName.staticdb)]
public class DyPurchase
{
	/// Initialize a new instance of 
	public DyPurchase()
	{
	}//end method DyPurchase


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "st_id",columnType = ColumnType.INTEGER)]
	public  int st_id { get; set; }  


	[Column(columnName = "type",columnType = ColumnType.TEXT)]
	public  string type { get; set; }  


	[Column(columnName = "count",columnType = ColumnType.INTEGER)]
	public  int count { get; set; }  


	[Column(columnName = "num",columnType = ColumnType.INTEGER)]
	public  int num { get; set; }  


	[Column(columnName = "price",columnType = ColumnType.INTEGER)]
	public  int price { get; set; }  
}//end class

/// <summary>
/// Static enemy definition. atkratio, defratio and hpratio are floats. pos and scale are TEXT, so
/// they must be parsed before use as numbers or vectors.
/// </summary>
[Table(tableName = TableName.st_enemy, database = DataBaseName.staticdb)]
public class StEnemy
{
	/// Initialize a new instance of 
	public StEnemy()
	{
	}//end method StEnemy


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "name",columnType = ColumnType.TEXT)]
	public  string name { get; set; }  


	[Column(columnName = "atkratio",columnType = ColumnType.REAL)]
	public  float atkratio { get; set; }  


	[Column(columnName = "defratio",columnType = ColumnType.REAL)]
	public  float defratio { get; set; }  


	[Column(columnName = "hpratio",columnType = ColumnType.REAL)]
	public  float hpratio { get; set; }  


	[Column(columnName = "pos",columnType = ColumnType.TEXT)]
	public  string pos { get; set; }  


	[Column(columnName = "scale",columnType = ColumnType.TEXT)]
	public  string scale { get; set; }  
}//end class

/// <summary>
/// Endless-mode settings for one difficulty, found by the difficult string. Each of the four drops
/// has an integer item id, while its rate and num are TEXT.
/// </summary>
[Table(tableName = TableName.st_endless, database = DataBaseName.staticdb)]
public class StEndless
{
	/// Initialize a new instance of 
	public StEndless()
	{
	}//end method StEndless


	[Column(columnName = "id",columnType = ColumnType.INTEGER,PrimaryKey =true)]
	public  int id { get; set; }  


	[Column(columnName = "difficult",columnType = ColumnType.TEXT)]
	public  string difficult { get; set; }  


	[Column(columnName = "drop1",columnType = ColumnType.INTEGER)]
	public  int drop1 { get; set; }  


	[Column(columnName = "drop1rate",columnType = ColumnType.TEXT)]
	public  string drop1rate { get; set; }  


	[Column(columnName = "drop1num",columnType = ColumnType.TEXT)]
	public  string drop1num { get; set; }  


	[Column(columnName = "drop2",columnType = ColumnType.INTEGER)]
	public  int drop2 { get; set; }  


	[Column(columnName = "drop2rate",columnType = ColumnType.TEXT)]
	public  string drop2rate { get; set; }  


	[Column(columnName = "drop2num",columnType = ColumnType.TEXT)]
	public  string drop2num { get; set; }  


	[Column(columnName = "drop3",columnType = ColumnType.INTEGER)]
	public  int drop3 { get; set; }  


	[Column(columnName = "drop3rate",columnType = ColumnType.TEXT)]
	public  string drop3rate { get; set; }  


	[Column(columnName = "drop3num",columnType = ColumnType.TEXT)]
	public  string drop3num { get; set; }  


	[Column(columnName = "drop4",columnType = ColumnType.INTEGER)]
	public  int drop4 { get; set; }  


	[Column(columnName = "drop4rate",columnType = ColumnType.TEXT)]
	public  string drop4rate { get; set; }  


	[Column(columnName = "drop4num",columnType = ColumnType.TEXT)]
	public  string drop4num { get; set; }  
}//end class

/// <summary>
/// Static facade over LocalDataDAO. Every data method is static, so callers use the class name and
/// need no instance or scene component. Each method passes the row class as the type argument so
/// the DAO works on the matching table.
/// </summary>
public class LocalDataService : MonoBehaviour{


	/// <summary>
	/// Empty constructor. None of the static methods use instance state.
	/// </summary>
	public LocalDataService(){
		
	}

	/// PlayerInfo Object ....
	public static PlayerInfo GetPlayerInfo()
	{
		// The player record is always requested with id 1, whatever else the table holds.
		return LocalDataDAO.GetObjectInfoById<PlayerInfo>(1);
	}//end method GetPlayerInfo

	public static void UpdatePlayerInfo(PlayerInfo playerInfo)
	{
		// The whole object is passed in. Keep its id at 1 so it names the row GetPlayerInfo reads.
		LocalDataDAO.UpdateObjectsById (playerInfo);
	}

	/// StGun Object ....
	public static StGun GetStGunById (int id)
	{
		// Looks up a gun by its own primary key, not by role.
		return LocalDataDAO.GetObjectInfoById<StGun>(id);
	}//end method

	public static StGun[] GetStGunsByRoleId(int roleId)
	{
		// Returns every gun for one role, as an array.
		return LocalDataDAO.GetStGunsByRoleId<StGun>(roleId);
	}
	public static StGun[] GetAllStGuns()
	{
		// Returns all static gun rows with no filter.
		return LocalDataDAO.GetAllObjects<StGun>();
	}

	/// DyGun Object ....
	public static DyGun GetDyGunByStId(int stgun_id)
	{
		// Looks up by the static gun id, not by DyGun's own id.
		return LocalDataDAO.GetDyGunByStId<DyGun>(stgun_id);
	}//end method GetDyGunByStId

	public static void UpdateDyGun(DyGun dyGun)
	{
		// Use this for a gun row that already exists. For a new one, use InsertDyGun.
		LocalDataDAO.UpdateObjectsById (dyGun);
	}//end method

	public static void InsertDyGun(DyGun dyGun)
	{
		// Adds a new gun row. A row that already exists should go through UpdateDyGun.
		LocalDataDAO.InsertObjects (dyGun);
	}//end method

	/// StRole Object ....
	public static StRole GetStRoleById (int id)
	{
		// Looks up a role by its own primary key.
		return LocalDataDAO.GetObjectInfoById<StRole>(id);
	}//end method

	/// DyRole Object ....
	public static DyRole GetDyRoleByStId (int stId)
	{
		// Looks up by the StRole id held in st_id, not by DyRole's own id.
		return LocalDataDAO.GetDyRoleByStId<DyRole> (stId);
	}//end method

	public static DyRole[] GetAllDyRoles ()
	{
		// Returns every DyRole row, unlocked or not. Callers filter on unlock themselves.
		return LocalDataDAO.GetAllObjects<DyRole> ();
	}//end method

	public static void UpdateDyRole(DyRole dyRole)
	{
		// Writes the whole DyRole object back. The id must be the one that was read.
		LocalDataDAO.UpdateObjectsById (dyRole);
	}//end method

	/// StMap Object ....
	public static StMap GetStMapById(int id)
	{
		// Looks up a map definition by its primary key.
		return LocalDataDAO.GetObjectInfoById<StMap>(id);
	}//end method

	/// DyMap Object ....
	public static DyMap GetDyMapById(int id)
	{
		// DyMap has no st_id, so it is read by its own id.
		return LocalDataDAO.GetObjectInfoById<DyMap>(id);
	}//end method

	public static DyMap GetLastDyMap()
	{
		// Takes no arguments. Which row counts as last is decided inside LocalDataDAO.
		return LocalDataDAO.GetLastDyMap<DyMap>();
	}//end method
	
	public static void UpdateDyMap(DyMap dyMap)
	{
		// Writes an existing map record. For a map with no row yet, use InsertDyMap.
		LocalDataDAO.UpdateObjectsById (dyMap);
	}//end method

	public static void InsertDyMap(DyMap dyMap)
	{
		// Adds a new map record.
		LocalDataDAO.InsertObjects (dyMap);
	}//end method

	/// StUpgrade Object ....
	public static StUpgrade[] GetStUpgradesByAction(string action)
	{
		// Returns an array, since several upgrade entries can share one action string.
		return LocalDataDAO.GetStUpgradesByAction<StUpgrade>(action);
	}

	/// StEquipment Object ....
	public static StEquipment GetStEquipmentById (int id)
	{
		// Looks up equipment by its integer id. A TEXT equip slot in DyRole must be converted
		// first.
		return LocalDataDAO.GetObjectInfoById<StEquipment>(id);
	}//end method

	/// StMaterial Object ....
	public static StMaterial GetStMaterialById (int id)
	{
		// Looks up a material definition by its primary key.
		return LocalDataDAO.GetObjectInfoById<StMaterial>(id);
	}//end method

	/// DyMaterial Object ....
	public static DyMaterial GetDyMaterialByStId (int stId)
	{
		// Looks up the owned count by StMaterial id, not by DyMaterial's own id.
		return LocalDataDAO.GetDyMaterialByStId<DyMaterial>(stId);
	}//end method

	public static void UpdateDyMaterial(DyMaterial dyMaterial)
	{
		// Updates an existing material row. For a new one, use InsertDyMaterial.
		LocalDataDAO.UpdateObjectsById (dyMaterial);
	}

	public static void InsertDyMaterial(DyMaterial dyMaterial)
	{
		// Adds a material row. Use this when GetDyMaterialByStId found none.
		LocalDataDAO.InsertObjects (dyMaterial);
	}

	/// StBuff Object ....
	public static StBuff GetStBuffById (int id)
	{
		// Looks up a buff by id.
		return LocalDataDAO.GetObjectInfoById<StBuff>(id);
	}//end method

	/// StNameBase Object ....
	public static StNameBase GetStNameBaseById (int id)
	{
		// Looks up a name pair by id.
		return LocalDataDAO.GetObjectInfoById<StNameBase>(id);
	}//end method

	/// StMission Object ....
	public static StMission GetStMissionById (int id)
	{
		// Looks up a mission definition by its primary key.
		return LocalDataDAO.GetObjectInfoById<StMission>(id);
	}//end method

	/// DyMission Object ....
	public static DyMission GetDyMissionById(int id)
	{
		// Looks up progress by DyMission's own primary key.
		return LocalDataDAO.GetObjectInfoById<DyMission>(id);
	}//end method

	public static DyMission GetDyMissionByStId(int stid)
	{
		// Looks up progress by StMission id instead. Both lookups return a single row.
		return LocalDataDAO.GetDyMissionByStId<DyMission>(stid);
	}

	public static void UpdateDyMission(DyMission dyMission)
	{
		// DyMission rows can only be updated here. No insert method exists for them.
		LocalDataDAO.UpdateObjectsById (dyMission);
	}//end method

	/// StSignUp Object ....
	public static StSignUp GetStSignUpById (int id)
	{
		// Looks up a sign-up entry by its primary key.
		return LocalDataDAO.GetObjectInfoById<StSignUp>(id);
	}//end method

	/// DyPurchase Object ....
	public static DyPurchase GetDyPurchaseById(int id)
	{
		// Looks up a purchase entry by its primary key.
		return LocalDataDAO.GetObjectInfoById<DyPurchase>(id);
	}//end method

	public static DyPurchase[] GetDyPurchasesByType(string type)
	{
		// Returns all purchase entries whose type matches, as an array.
		return LocalDataDAO.GetDyPurchasesByType<DyPurchase>(type);
	}//end method
	
	public static void UpdateDyPurchase(DyPurchase dyPurchase)
	{
		// Writes back a purchase entry that already exists.
		LocalDataDAO.UpdateObjectsById (dyPurchase);
	}//end method

	/// StEnemy Object ....
	public static StEnemy GetStEnemyById (int id)
	{
		// Looks up one enemy by its integer id.
		return LocalDataDAO.GetObjectInfoById<StEnemy>(id);
	}//end method

	/// StEndless Object ....
	public static StEndless GetStEndlessById(int id)
	{
		// Looks up endless settings by numeric id.
		return LocalDataDAO.GetObjectInfoById<StEndless>(id);
	}//end method

	public static StEndless GetStEndlessByDifficult(string difficult)
	{
		// Looks up endless settings by the difficult string and returns one row, not an array.
		return LocalDataDAO.GetStEndlessByDifficult<StEndless>(difficult);
	}//end method

}//end class
