-- static_db.sql: the local save of a new player.
-- The SqliteDatabase stand-in runs this script once, inside one transaction, to create
-- persistentDataPath/static_db.sqlite. So: no BEGIN/COMMIT here.
--
-- One CREATE TABLE per [Table] class of src/LocalDataService.cs, columns and types from its
-- [Column] attributes. "id INTEGER PRIMARY KEY": the game's inserts omit id and let the database
-- give the next one. The DAO writes every value quoted as text; the column types turn numbers back
-- into numbers. Bools are stored as the text 'True'/'False' (what bool.ToString() writes and
-- Convert.ToBoolean reads). Empty equipment slots hold the text 'null' (Tools.cs:179).
--
-- Hero ids follow Player_Type_Enum (DefineType.cs:21): 1 Kelly, 2 Hanano, 3 Lilith, 4 Nana.
-- Their guns (st_gun.roleId) are grouped by eight: Kelly 25-32, Hanano 9-16, Lilith 1-8, Nana 17-24
-- (unlock pop-up levels guns 25 and 17 for heroes 1 and 4; battle weapon icons weapon31/15/7/23).
-- Their equipment (st_equipment) is 20 ids per slot, 5 tiers per hero: Hanano +1, Lilith +6,
-- Kelly +11, Nana +16 (CharacterUIManager.cs:302-316, EquipmentCtrl.cs:80-92).

-- ---------------------------------------------------------------------------------------------
-- Tables
-- ---------------------------------------------------------------------------------------------

CREATE TABLE playerinfo (
	id INTEGER PRIMARY KEY,
	sp INTEGER,
	coin INTEGER,
	diamond INTEGER,
	key INTEGER,
	head INTEGER,
	availableHeads TEXT,
	teamname TEXT,
	userid TEXT,
	totalFightPoint INTEGER,
	character1id INTEGER,
	character2id INTEGER,
	character3id INTEGER,
	character4id INTEGER,
	buff7 REAL,
	buff8 REAL,
	buff9 REAL,
	buff10 REAL,
	lastLoginDay INTEGER,
	isSignUped REAL,
	missionPoint INTEGER,
	isRefreshMission REAL,
	isMission1RewardGained REAL,
	isMission2RewardGained REAL,
	isMission3RewardGained REAL,
	isMission4RewardGained REAL,
	recharge INTEGER,
	isRecharge1RewardGained REAL,
	isRecharge2RewardGained REAL,
	isRecharge3RewardGained REAL,
	isRecharge4RewardGained REAL,
	isRecharge5RewardGained REAL,
	isRecharge6RewardGained REAL,
	lastSignUpDay INTEGER,
	signUpDay INTEGER,
	music REAL,
	sound REAL,
	lastNormalFloor INTEGER,
	bestNormalFloor INTEGER,
	lastHardFloor INTEGER,
	bestHardFloor INTEGER,
	lastNightmareFloor INTEGER,
	bestNightmareFloor INTEGER,
	lastRestoreSpTime TEXT,
	fightPointRank INTEGER,
	endlessRank INTEGER,
	guidestep INTEGER,
	gift REAL,
	vip REAL
);

CREATE TABLE st_gun (
	id INTEGER PRIMARY KEY,
	name TEXT,
	quality TEXT,
	atk TEXT,
	hit TEXT,
	cri TEXT,
	atkspeed TEXT,
	roleId INTEGER
);

CREATE TABLE dy_gun (
	id INTEGER PRIMARY KEY,
	stgun_id INTEGER,
	level INTEGER
);

CREATE TABLE st_role (
	id INTEGER PRIMARY KEY,
	name TEXT,
	enname TEXT,
	skill1 TEXT,
	skilldescription1 TEXT,
	skill2 TEXT,
	skilldescription2 TEXT,
	supportbuff INTEGER
);

CREATE TABLE dy_role (
	id INTEGER PRIMARY KEY,
	st_id INTEGER,
	unlock REAL,
	level INTEGER,
	exp INTEGER,
	hp INTEGER,
	atk INTEGER,
	def INTEGER,
	hit REAL,
	evd REAL,
	cri REAL,
	fightpoint INTEGER,
	gun_id INTEGER,
	equip1 TEXT,
	equip2 TEXT,
	equip3 TEXT,
	equip4 TEXT,
	gainExpTime INTEGER,
	freeGainExp INTEGER,
	lastGainExpTime TEXT,
	lastGainExpCount INTEGER
);

CREATE TABLE st_map (
	id INTEGER PRIMARY KEY,
	boss INTEGER,
	enemyIDs TEXT,
	endlessEnemyIDs TEXT,
	enemyAttackTimes INTEGER,
	enemyHp INTEGER,
	drop1 TEXT,
	drop2 TEXT,
	drop3 TEXT,
	drop4 TEXT,
	coin INTEGER,
	exp INTEGER,
	wave INTEGER,
	star1 INTEGER,
	star2 INTEGER,
	star3 INTEGER
);

CREATE TABLE dy_map (
	id INTEGER PRIMARY KEY,
	star INTEGER
);

CREATE TABLE st_upgrade (
	id INTEGER PRIMARY KEY,
	actionIDs TEXT,
	action TEXT,
	material1 INTEGER,
	material2 INTEGER,
	material3 INTEGER,
	material4 INTEGER,
	material5 INTEGER,
	material6 INTEGER,
	material7 INTEGER,
	material8 INTEGER,
	material9 INTEGER,
	material10 INTEGER,
	price INTEGER,
	rate INTEGER,
	rate100price INTEGER
);

CREATE TABLE st_equipment (
	id INTEGER PRIMARY KEY,
	name TEXT,
	type TEXT,
	quality TEXT,
	property TEXT,
	propertyType TEXT,
	roleId INTEGER
);

CREATE TABLE st_material (
	id INTEGER PRIMARY KEY,
	name TEXT,
	quality TEXT
);

CREATE TABLE dy_material (
	id INTEGER PRIMARY KEY,
	num INTEGER,
	st_id INTEGER
);

CREATE TABLE st_buff (
	id INTEGER PRIMARY KEY,
	name TEXT,
	description TEXT
);

CREATE TABLE st_namebase (
	id INTEGER PRIMARY KEY,
	firstname TEXT,
	lastname TEXT
);

CREATE TABLE st_mission (
	id INTEGER PRIMARY KEY,
	content TEXT,
	point INTEGER,
	num INTEGER
);

CREATE TABLE dy_mission (
	id INTEGER PRIMARY KEY,
	st_id INTEGER,
	num INTEGER,
	isGained REAL
);

CREATE TABLE st_signup (
	id INTEGER PRIMARY KEY,
	st_id INTEGER,
	name TEXT,
	num INTEGER
);

CREATE TABLE dy_purchase (
	id INTEGER PRIMARY KEY,
	st_id INTEGER,
	type TEXT,
	count INTEGER,
	num INTEGER,
	price INTEGER
);

CREATE TABLE st_enemy (
	id INTEGER PRIMARY KEY,
	name TEXT,
	atkratio REAL,
	defratio REAL,
	hpratio REAL,
	pos TEXT,
	scale TEXT
);

CREATE TABLE st_endless (
	id INTEGER PRIMARY KEY,
	difficult TEXT,
	drop1 INTEGER,
	drop1rate TEXT,
	drop1num TEXT,
	drop2 INTEGER,
	drop2rate TEXT,
	drop2num TEXT,
	drop3 INTEGER,
	drop3rate TEXT,
	drop3num TEXT,
	drop4 INTEGER,
	drop4rate TEXT,
	drop4num TEXT
);

-- ---------------------------------------------------------------------------------------------
-- playerinfo: row 1, a player who has never opened the game.
--   head 0 -> UIManager opens the login panel (UIManager.cs:52); guidestep 0 -> the tutorial.
--   sp 99 = the stamina cap (CommonUIManager.cs:37,97); a stage costs 9 (ConfigureUIManager.cs:414).
--   availableHeads: comma list of head names "1".."16" (SelectHeadUIManager.cs:40); heads 1-4 are
--   free, 5-16 are sold in the store (dy_purchase 17-28).
--   character1id 3 (Lilith, the hero the tutorial picks, MainMenuUIManager.cs:184); slot 2 open and
--   empty (0), slots 3-4 locked (-1) (ConfigureUIManager.cs:72, unlock prices :327).
--   lastLoginDay / lastSignUpDay are day numbers, days since 0001-01-01 (UIManager.cs:70-73,
--   EventUIManager.cs:441); 0 matches no day, so the first start runs the daily reset.
--   lastRestoreSpTime is parsed with Convert.ToDateTime (CommonUIManager.cs:99).
--   totalFightPoint = fightpoint of the unlocked heroes 2 and 3 (MainMenuUIManager.cs:99-112).
-- ---------------------------------------------------------------------------------------------
INSERT INTO playerinfo VALUES (
	1,              -- id
	99,             -- sp
	2000,           -- coin
	100,            -- diamond
	0,              -- key
	0,              -- head
	'1,2,3,4',      -- availableHeads
	'',             -- teamname (set by the login panel)
	'',             -- userid (only WebService.FastRegister sets it, called by the login panel)
	20554,          -- totalFightPoint
	3, 0, -1, -1,   -- character1id..4id
	'False', 'False', 'False', 'False',   -- buff7..buff10
	0,              -- lastLoginDay
	'False',        -- isSignUped
	0,              -- missionPoint
	'False',        -- isRefreshMission
	'False', 'False', 'False', 'False',   -- isMission1..4RewardGained
	0,              -- recharge
	'False', 'False', 'False', 'False', 'False', 'False',   -- isRecharge1..6RewardGained
	0,              -- lastSignUpDay
	0,              -- signUpDay
	'True',         -- music
	'True',         -- sound
	0, 0,           -- lastNormalFloor, bestNormalFloor
	0, 0,           -- lastHardFloor, bestHardFloor
	0, 0,           -- lastNightmareFloor, bestNightmareFloor
	'2026-01-01 00:00:00',   -- lastRestoreSpTime
	0,              -- fightPointRank
	0,              -- endlessRank
	0,              -- guidestep
	'False',        -- gift
	'False'         -- vip
);

-- ---------------------------------------------------------------------------------------------
-- Heroes. st_role.id = dy_role.id = dy_role.st_id (SelectCharacterUIManager.cs:69 and
-- MaterialPopUpManager.cs:43 use dy_role.id as the hero id). enname names the models and is
-- compared with "Kelly"/"Hanano"/"Lilith"/"Nana". supportbuff is a buff key 1..10 (st_buff),
-- distinct per hero and not 2, 6 or 7-10 (ConfigureUIManager.cs:238-290 adds them to one dictionary).
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_role VALUES
	(1, '凯莉', 'Kelly', '连环速射', '快速射出一串子弹，对前方敌人造成多段伤害', '翻滚突袭', '向前翻滚并射击，躲避敌人攻击', 1),
	(2, '花奈', 'Hanano', '樱花弹幕', '射出大片花瓣子弹，覆盖前方区域', '治愈之花', '召唤花阵，持续对范围内敌人造成伤害', 5),
	(3, '莉莉丝', 'Lilith', '暗影冲击', '释放暗影能量，击退前方敌人', '血月降临', '召唤血月，对全屏敌人造成伤害', 4),
	(4, '娜娜', 'Nana', '穿云箭', '射出贯穿敌人的能量箭', '森之箭雨', '向天空射出箭雨，覆盖大片区域', 3);

-- A level 1 hero with the first gun of her group at level 0 and no equipment, with the stats that
-- Tools.CalcRoleProperty gives for it: atk 20, hit 80, cri 5, hp 150+3*1^2 = 153, def 20+3*1^0.4 = 23,
-- evd 0 (slot 4 empty), fightpoint by Tools.CalcFightPoint with the hero's atk ratio (Tools.cs:167).
-- Heroes 2 and 3 start unlocked; 1 and 4 are unlocked together by the purchase pop-up
-- (MainMenuUIManager.cs:524-545). lastGainExpTime 'null' is replaced by "now" on the first daily
-- reset (UIManager.cs:89).
INSERT INTO dy_role VALUES
	(1, 1, 'False', 1, 0, 153, 20, 23, 80, 0, 5, 10316, 25, 'null', 'null', 'null', 'null', 0, 0, 'null', 0),
	(2, 2, 'True',  1, 0, 153, 20, 23, 80, 0, 5, 10280,  9, 'null', 'null', 'null', 'null', 0, 0, 'null', 0),
	(3, 3, 'True',  1, 0, 153, 20, 23, 80, 0, 5, 10274,  1, 'null', 'null', 'null', 'null', 0, 0, 'null', 0),
	(4, 4, 'False', 1, 0, 153, 20, 23, 80, 0, 5, 10388, 17, 'null', 'null', 'null', 'null', 0, 0, 'null', 0);

-- ---------------------------------------------------------------------------------------------
-- Guns: 8 per hero, ids grouped by eight; position p = (id-1)%8+1 sets the quality
-- (1-2 C, 3-4 B, 5-6 A, 7-8 S) and the stats "base,factor,exponent" (value = base + factor*level^exp,
-- level 0..9; hit and cri are fractions).
-- ---------------------------------------------------------------------------------------------
WITH gun(id, name, roleId) AS (VALUES
	( 1, '暗影手枪', 3), ( 2, '蝠牙', 3), ( 3, '夜魅', 3), ( 4, '血月', 3),
	( 5, '深渊', 3), ( 6, '魔女之吻', 3), ( 7, '冥火', 3), ( 8, '莉莉丝之怒', 3),
	( 9, '樱花', 2), (10, '春雨', 2), (11, '花吹雪', 2), (12, '白衣天使', 2),
	(13, '圣心', 2), (14, '治愈之光', 2), (15, '花神', 2), (16, '花奈之心', 2),
	(17, '木弓', 4), (18, '藤蔓弓', 4), (19, '翠羽', 4), (20, '森之息', 4),
	(21, '精灵长弓', 4), (22, '月桂', 4), (23, '世界树', 4), (24, '娜娜之歌', 4),
	(25, '格洛克', 1), (26, '沙漠之鹰', 1), (27, 'MP5', 1), (28, 'P90', 1),
	(29, 'AK47', 1), (30, 'M4A1', 1), (31, '巴雷特', 1), (32, '黄金沙鹰', 1)
), pos(id, p) AS (SELECT id, (id - 1) % 8 + 1 FROM gun)
INSERT INTO st_gun (id, name, quality, atk, hit, cri, atkspeed, roleId)
SELECT gun.id, gun.name,
	CASE WHEN p <= 2 THEN 'C' WHEN p <= 4 THEN 'B' WHEN p <= 6 THEN 'A' ELSE 'S' END,
	(20 + 12 * (p - 1)) || ',' || printf('%.1f', 2 + 0.5 * (p - 1)) || ',1.5',
	printf('%.2f', 0.80 + 0.01 * (p - 1)) || ',0.01,1',
	printf('%.2f', 0.05 + 0.01 * (p - 1)) || ',0.005,1',
	CASE WHEN p % 2 = 1 THEN '快' ELSE '中' END,
	gun.roleId
FROM gun JOIN pos ON pos.id = gun.id
ORDER BY gun.id;

-- Each hero owns the first gun of her group (the one dy_role.gun_id points at). Guns 25 and 17 must
-- have rows: the unlock pop-up sets their level without a null check (MainMenuUIManager.cs:534-545).
INSERT INTO dy_gun (id, stgun_id, level) VALUES
	(1, 1, 0),
	(2, 9, 0),
	(3, 17, 0),
	(4, 25, 0);

-- ---------------------------------------------------------------------------------------------
-- Equipment: id = slot*20 + group*5 + tier (slot 0..3, group 0 Hanano, 1 Lilith, 2 Kelly, 3 Nana,
-- tier 1..5 = quality D C B A S). Slot 1 adds hp, 2 atk, 3 def, 4 evd (Tools.cs:177-229).
-- property "base,growth,exponent": value at star s (1..5) = base + growth*s^exponent, so tier t+1
-- at star 1 is above tier t at star 5.
-- ---------------------------------------------------------------------------------------------
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 80),
e(id, slot, grp, tier) AS (SELECT i, (i - 1) / 20, ((i - 1) % 20) / 5, (i - 1) % 5 + 1 FROM n)
INSERT INTO st_equipment (id, name, type, quality, property, propertyType, roleId)
SELECT id,
	CASE grp WHEN 0 THEN '花奈' WHEN 1 THEN '莉莉丝' WHEN 2 THEN '凯莉' ELSE '娜娜' END
		|| '的' || CASE tier WHEN 1 THEN '粗制' WHEN 2 THEN '精良' WHEN 3 THEN '稀有' WHEN 4 THEN '史诗' ELSE '传说' END
		|| CASE slot WHEN 0 THEN '护甲' WHEN 1 THEN '徽章' WHEN 2 THEN '护盾' ELSE '战靴' END,
	CASE slot WHEN 0 THEN 'armor' WHEN 1 THEN 'badge' WHEN 2 THEN 'shield' ELSE 'boots' END,
	CASE tier WHEN 1 THEN 'D' WHEN 2 THEN 'C' WHEN 3 THEN 'B' WHEN 4 THEN 'A' ELSE 'S' END,
	CASE slot
		WHEN 0 THEN (150 * (tier - 1)) || ',30,1'
		WHEN 1 THEN (40 * (tier - 1)) || ',8,1'
		WHEN 2 THEN (20 * (tier - 1)) || ',4,1'
		ELSE (5 * (tier - 1)) || ',1,1' END,
	CASE slot WHEN 0 THEN 'hp' WHEN 1 THEN 'atk' WHEN 2 THEN 'def' ELSE 'evd' END,
	CASE grp WHEN 0 THEN 2 WHEN 1 THEN 3 WHEN 2 THEN 1 ELSE 4 END
FROM e ORDER BY id;

-- ---------------------------------------------------------------------------------------------
-- Materials 1..10 (the recipes' material1..material10 columns are the counts of these ids).
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_material (id, name, quality) VALUES
	(1, '神秘核心', 'S'),
	(2, '高能晶体', 'A'),
	(3, '合金板', 'B'),
	(4, '纳米纤维', 'B'),
	(5, '强化布料', 'C'),
	(6, '护甲碎片', 'C'),
	(7, '枪械零件', 'D'),
	(8, '火药', 'D'),
	(9, '精密弹簧', 'C'),
	(10, '能量电池', 'B');

-- One row per material with id = st_id, count 0. LocalDataService.GetDyMaterialByStId looks rows up
-- by id, and the material pop-up and gift callbacks update ids 1..10 without a null check
-- (WeaponUIManager.cs:606-608, MapUIManager.cs:203-205, EquipmentCtrl.cs:366-368).
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10)
INSERT INTO dy_material (id, num, st_id) SELECT i, 0, i FROM n;

-- ---------------------------------------------------------------------------------------------
-- Upgrade recipes (GetStUpgradesByAction; the row whose actionIDs lists the item is used).
-- Guns: "0-0" compose (one row per quality), "0-N" upgrade to level N (one row for all guns:
-- GunCtrl.cs:95 takes stUpgrades[0]). The weapon screen scales price and rate100price by
-- 1.2^(position-1). rate is a percentage; rate100price (diamonds) buys 100%.
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_upgrade (actionIDs, action, material1, material2, material3, material4, material5,
	material6, material7, material8, material9, material10, price, rate, rate100price)
SELECT (SELECT group_concat(id, ',') FROM (SELECT id FROM st_gun WHERE quality = q.quality ORDER BY id)),
	'0-0', q.m1, q.m2, 0, 0, 0, 0, q.m7, q.m8, q.m9, q.m10, q.price, 100, 0
FROM (SELECT 1 AS k, 'C' AS quality, 0 AS m1, 0 AS m2, 10 AS m7, 5 AS m8, 0 AS m9, 0 AS m10, 500 AS price
	UNION ALL SELECT 2, 'B', 0, 0, 20, 0, 10, 0, 2000
	UNION ALL SELECT 3, 'A', 0, 0, 0, 0, 20, 10, 5000
	UNION ALL SELECT 4, 'S', 5, 10, 0, 0, 0, 20, 10000) AS q
ORDER BY q.k;

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 9),
r(i, rate) AS (SELECT i, CASE WHEN i <= 2 THEN 100 ELSE 120 - 10 * i END FROM n)
INSERT INTO st_upgrade (actionIDs, action, material1, material2, material3, material4, material5,
	material6, material7, material8, material9, material10, price, rate, rate100price)
SELECT (SELECT group_concat(id, ',') FROM (SELECT id FROM st_gun ORDER BY id)),
	'0-' || i,
	0,
	CASE WHEN i >= 8 THEN 5 * (i - 7) ELSE 0 END,
	0, 0, 0, 0,
	CASE WHEN i <= 3 THEN 5 * i ELSE 0 END,
	CASE WHEN i <= 3 THEN 5 * i WHEN i <= 6 THEN 5 * (i - 1) ELSE 0 END,
	CASE WHEN i BETWEEN 4 AND 6 THEN 5 * (i - 2) WHEN i >= 7 THEN 5 * (i - 3) ELSE 0 END,
	CASE WHEN i >= 7 THEN 5 * (i - 5) ELSE 0 END,
	CASE WHEN i <= 3 THEN 200 * i ELSE 500 * (i - 2) END,
	rate,
	CASE WHEN rate = 100 THEN 0 ELSE 2 * (100 - rate) END
FROM r ORDER BY i;

-- Equipment: action "T-S" = tier T (1..5) at star S (1..5). "1-1" composes a new item into an empty
-- slot; "T-1" with T >= 2 is the step from tier T-1 star 5 to tier T and is found under the new id;
-- the other actions add a star. So every row lists the ids of its tier T (id%5 = T%5).
-- At most three materials per recipe (the screens show three slots).
WITH RECURSIVE t(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM t WHERE i < 5),
ts(tier, star) AS (SELECT a.i, b.i FROM t AS a, t AS b)
INSERT INTO st_upgrade (actionIDs, action, material1, material2, material3, material4, material5,
	material6, material7, material8, material9, material10, price, rate, rate100price)
SELECT (SELECT group_concat(id, ',') FROM (SELECT id FROM st_equipment WHERE (id - 1) % 5 + 1 = tier ORDER BY id)),
	tier || '-' || star,
	CASE WHEN tier = 5 THEN star ELSE 0 END,
	CASE WHEN tier = 4 THEN star + 1 WHEN tier = 5 THEN 3 + 2 * star ELSE 0 END,
	CASE WHEN tier = 4 THEN 3 + 2 * star ELSE 0 END,
	CASE WHEN tier = 3 THEN 3 + 2 * star ELSE 0 END,
	CASE WHEN tier = 2 THEN 3 + 2 * star WHEN tier = 3 THEN 5 + star ELSE 0 END,
	CASE WHEN tier = 1 THEN 3 + 2 * star WHEN tier = 2 THEN 5 + star ELSE 0 END,
	CASE WHEN tier = 1 THEN 5 ELSE 0 END,
	0, 0, 0,
	CASE tier WHEN 1 THEN 300 WHEN 2 THEN 600 WHEN 3 THEN 1200 WHEN 4 THEN 2500 ELSE 5000 END * star,
	max(40, 100 - 10 * (tier - 1) - 5 * max(0, star - 2)),
	CASE WHEN 100 - 10 * (tier - 1) - 5 * max(0, star - 2) >= 100 THEN 0 ELSE 5 * tier * star END
FROM ts ORDER BY tier, star;

-- ---------------------------------------------------------------------------------------------
-- Enemies 1..10 = Enemy_Type_Enum (DefineType.cs:209); st_map.boss and enemyIDs use these ids.
-- pos and scale are "x,y,z" for the boss model on the map screen (MapUIManager.cs:368-369).
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_enemy (id, name, atkratio, defratio, hpratio, pos, scale) VALUES
	(1, '蝙蝠', 0.8, 0.8, 0.7, '0,-150,0', '300,300,300'),
	(2, '恶魔之手', 1.1, 1.0, 1.2, '0,-200,0', '250,250,250'),
	(3, '马蒂', 1.0, 1.0, 1.0, '0,-200,0', '300,300,300'),
	(4, '奥特曼', 1.1, 1.1, 1.1, '0,-220,0', '200,200,200'),
	(5, '巨人', 1.2, 1.3, 1.5, '0,-230,0', '180,180,180'),
	(6, '狼人', 1.0, 0.9, 0.9, '0,-200,0', '250,250,250'),
	(7, '吃豆人', 1.0, 1.0, 1.0, '0,-180,0', '300,300,300'),
	(8, '德鲁伊', 0.8, 0.9, 0.8, '0,-200,0', '280,280,280'),
	(9, '石头人', 1.1, 1.5, 1.3, '0,-230,0', '200,200,200'),
	(10, '巨龙', 1.5, 1.5, 2.0, '0,-180,0', '150,150,150');

-- ---------------------------------------------------------------------------------------------
-- Stages 1..100: ten map pages of ten (MapUIManager.cs:318-327, MapCtrl.cs:42). Endless mode reads
-- stage min(floor,100) for wave and endlessEnemyIDs, and stages 12/21/28 for its enemy strength.
--   boss: enemy id, cycling 1..10.
--   enemyIDs / endlessEnemyIDs: "a,b,..." enemy ids (int.Parse each, LevelManager.cs:836); one more
--     kind every page.
--   drop1..drop4: "materialId-count", or 'null' = a random material (MainGameResultUIManager.cs:511);
--     drop2 of stage 1 is 'null' so the tutorial's fixed reward (material 7 x20) applies.
--   star1: HP percent at least; star2: seconds at most; star3: combo at least.
-- ---------------------------------------------------------------------------------------------
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 100),
s(i, page, kinds, wave) AS (SELECT i, (i - 1) / 10, min(10, 3 + (i - 1) / 10), 3 + (i - 1) / 20 FROM n)
INSERT INTO st_map (id, boss, enemyIDs, endlessEnemyIDs, enemyAttackTimes, enemyHp,
	drop1, drop2, drop3, drop4, coin, exp, wave, star1, star2, star3)
SELECT i,
	(i - 1) % 10 + 1,
	substr('1,2,3,4,5,6,7,8,9,10', 1, CASE WHEN kinds >= 10 THEN 20 ELSE 2 * kinds - 1 END),
	substr('1,2,3,4,5,6,7,8,9,10', 1, CASE WHEN kinds + 1 >= 10 THEN 20 ELSE 2 * (kinds + 1) - 1 END),
	max(8, 20 - (i - 1) / 8),
	60 + 12 * i + i * i / 4,
	(6 - page / 2) || '-' || (10 + 2 * page),
	'null',
	(CASE WHEN page < 3 THEN 7 + i % 2 ELSE 9 + i % 2 END) || '-' || (10 + 2 * page),
	CASE WHEN i % 10 = 0 THEN '1-' || (1 + page / 3) ELSE 'null' END,
	100 + 20 * i,
	50 + 5 * i,
	wave,
	30 + 5 * page,
	60 + 15 * wave,
	10 + i / 2
FROM s ORDER BY i;

-- A new player has reached stage 1 (GetLastDyMap is read without a null check, MapUIManager.cs:316).
-- dy_map.id is the stage id; clearing the last stage inserts the next one, which gets id max+1.
INSERT INTO dy_map (id, star) VALUES (1, 0);

-- ---------------------------------------------------------------------------------------------
-- Buffs: key 1..10 of the configure screen (buff<N> widgets); in battle key k is
-- Buff_Type_Enum k-1 (LevelManager.cs:287). Values from ConfigureUIManager.cs:238-288.
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_buff (id, name, description) VALUES
	(1, '闪避', '支援效果：闪避率+20%'),
	(2, '经验', '三人出战：获得经验+20%'),
	(3, '金币', '支援效果：金币掉率+40%'),
	(4, '精准', '支援效果：命中率+10%'),
	(5, '生命', '支援效果：生命上限+20%'),
	(6, '反伤', '四人出战：反弹10%所受伤害'),
	(7, '幸运星', '本局掉落几率+30%（10钻石）'),
	(8, '疯狂', '本局暴击率+10%（10钻石）'),
	(9, '脆弱', '本局敌人受到伤害+10%（10钻石）'),
	(10, '克里斯李', '本局首次倒下时以50%生命复活（10钻石）');

-- ---------------------------------------------------------------------------------------------
-- Team names: ids 1..919 (LoginManager.cs:56-63 takes the first name of one row and the last name
-- of another). 31 x 29 combinations from two short word lists.
-- ---------------------------------------------------------------------------------------------
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 919),
f(k, w) AS (VALUES
	(0, '疾风'), (1, '烈焰'), (2, '寒冰'), (3, '雷霆'), (4, '暗夜'), (5, '星辰'), (6, '银月'), (7, '赤焰'),
	(8, '苍穹'), (9, '幻影'), (10, '钢铁'), (11, '黄金'), (12, '深蓝'), (13, '白银'), (14, '紫电'), (15, '狂风'),
	(16, '极光'), (17, '天火'), (18, '流星'), (19, '黎明'), (20, '破晓'), (21, '樱花'), (22, '荆棘'), (23, '猎鹰'),
	(24, '孤狼'), (25, '飞龙'), (26, '神圣'), (27, '不灭'), (28, '无畏'), (29, '迅捷'), (30, '铁血')),
l(k, w) AS (VALUES
	(0, '战队'), (1, '猎手'), (2, '军团'), (3, '小队'), (4, '骑士'), (5, '守卫'), (6, '游侠'), (7, '佣兵'),
	(8, '先锋'), (9, '突击队'), (10, '卫士'), (11, '狙击手'), (12, '少女'), (13, '天使'), (14, '使徒'), (15, '联盟'),
	(16, '之翼'), (17, '之刃'), (18, '之心'), (19, '之星'), (20, '之盾'), (21, '之光'), (22, '之影'), (23, '旅团'),
	(24, '特攻队'), (25, '射手'), (26, '战士'), (27, '女神'), (28, '舰队'))
INSERT INTO st_namebase (id, firstname, lastname)
SELECT i, f.w, l.w FROM n JOIN f ON f.k = i % 31 JOIN l ON l.k = i % 29 ORDER BY i;

-- ---------------------------------------------------------------------------------------------
-- Daily missions: the web list (taskList.do) names st ids 1..8; dy_mission rows 1..8 are the
-- eight slots (EventUIManager.cs:462-463, MainMenuUIManager.cs:284). Points 10 each: 80 in all,
-- the last reward tier (EventUIManager.cs:541).
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_mission (id, content, point, num) VALUES
	(1, '通关任意关卡3次', 10, 3),
	(2, '击败敌人100个', 10, 100),
	(3, '强化武器1次', 10, 1),
	(4, '强化装备1次', 10, 1),
	(5, '挑战无尽模式1次', 10, 1),
	(6, '领取离线经验1次', 10, 1),
	(7, '在商店购买1次', 10, 1),
	(8, '获得3星评价1次', 10, 1);

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 8)
INSERT INTO dy_mission (id, st_id, num, isGained) SELECT i, i, 0, 'False' FROM n;

-- ---------------------------------------------------------------------------------------------
-- Sign-in rewards: seven a week, rows 1+(signUpDay/7)*7 .. 7+(signUpDay/7)*7
-- (EventUIManager.cs:319-323). signUpDay counts to 28 before it is reset, and on the day it
-- reaches 28 the screen shows rows 29..35, so there are five weeks (the fifth repeats the fourth).
-- st_id 997 coin, 998 diamond, 999 key, otherwise a material id.
-- ---------------------------------------------------------------------------------------------
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 35),
d(i, day, mult) AS (SELECT i, (i - 1) % 7 + 1, min(4, (i - 1) / 7 + 1) FROM n),
r(day, st_id, label, base) AS (VALUES
	(1, 997, '金币', 1000),
	(2, 7, '枪械零件', 20),
	(3, 998, '钻石', 20),
	(4, 9, '精密弹簧', 10),
	(5, 997, '金币', 3000),
	(6, 2, '高能晶体', 5),
	(7, 999, '钥匙', 1))
INSERT INTO st_signup (id, st_id, name, num)
SELECT i, r.st_id, r.label || 'x' || (r.base * mult), r.base * mult
FROM d JOIN r ON r.day = d.day ORDER BY i;

-- ---------------------------------------------------------------------------------------------
-- Store (StoreUIManager.cs): ids 1..8 materials ("material<N>" buys id N; count = left today,
-- 1 a day for material 1, else 3; price in diamonds), ids 9..16 money ("money<D>" buys id D+8;
-- st_id 0 diamond, 1 coin, 2 sp for the purchase effect; D 1-4 and 6 are paid in yuan through
-- PurchaseManager, D 5, 7, 8 in diamonds), ids 17..28 heads 5..16 ("head<N>" buys id N+16;
-- count 1 = for sale, 0 = owned). UIManager.cs:95-107 resets the counts of ids 1..11 each day.
-- ---------------------------------------------------------------------------------------------
INSERT INTO dy_purchase (id, st_id, type, count, num, price) VALUES
	(1, 1, 'material', 1, 1, 100),
	(2, 2, 'material', 3, 5, 50),
	(3, 3, 'material', 3, 10, 40),
	(4, 4, 'material', 3, 10, 30),
	(5, 5, 'material', 3, 10, 20),
	(6, 6, 'material', 3, 10, 20),
	(7, 9, 'material', 3, 10, 30),
	(8, 10, 'material', 3, 10, 40),
	(9, 0, 'money', 3, 20, 1),
	(10, 0, 'money', 3, 110, 5),
	(11, 0, 'money', 1, 240, 10),
	(12, 0, 'money', 3, 500, 20),
	(13, 1, 'money', 3, 10000, 50),
	(14, 1, 'money', 3, 30000, 20),
	(15, 2, 'money', 3, 30, 20),
	(16, 2, 'money', 3, 99, 50);

WITH RECURSIVE n(i) AS (SELECT 5 UNION ALL SELECT i + 1 FROM n WHERE i < 16)
INSERT INTO dy_purchase (id, st_id, type, count, num, price)
SELECT i + 12, i, 'head', 1, 1, CASE WHEN i <= 10 THEN 100 ELSE 200 END FROM n ORDER BY i;

-- ---------------------------------------------------------------------------------------------
-- Endless drops per difficulty (MainGameResultUIManager.cs:403-429, 584-604): drop<n> is a material
-- id; rate and num are "slope,base" over the floors cleared (base is parsed as an int). Material 1
-- drops only after 20 floors, always 5.
-- ---------------------------------------------------------------------------------------------
INSERT INTO st_endless (id, difficult, drop1, drop1rate, drop1num, drop2, drop2rate, drop2num,
	drop3, drop3rate, drop3num, drop4, drop4rate, drop4num) VALUES
	(1, 'normal',    7, '1,40', '0.5,5',  8, '1,30', '0.5,5',  9, '0.5,20', '0.3,3', 1, '0.2,5', '0,5'),
	(2, 'hard',      8, '1,50', '0.8,8',  9, '1,40', '0.5,5', 10, '0.5,20', '0.3,3', 1, '0.3,10', '0,5'),
	(3, 'nightmare', 9, '1,60', '1,10',  10, '1,50', '0.8,8',  2, '0.5,20', '0.3,3', 1, '0.5,15', '0,5');
