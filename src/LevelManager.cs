/*
 * Runs one battle level as a singleton component. Awake copies the mode, difficulty, level, boss,
 * wave count, enemy list and buffs from UIManager.gameData, picks a map, builds the party and
 * opens the battle UI. While GameState is Normal, Update drives a spawn cycle through hatchType
 * (next, create, wait). After Win or Over it counts down a slowed-time delay before RealOver opens
 * the result panel. Spawn coroutines add each enemy to the shared enemys list, which Update prunes
 * and which targeting and area damage read. Party stats live in oldData, so swaps and revives work
 * on one record per character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// _instance is set in Awake, so Instance is null until a LevelManager has woken up, and then it
/// points to the last one that did.
/// </summary>
public class LevelManager : MonoBehaviour {
    /// <summary>
    /// Starts true in Awake and is cleared for 0.5 seconds by WaitForInput after each swap in
    /// ChangePeople.
    /// </summary>
    public bool CanInput { get; set; }

    #region 游戏基础数据

    /// <summary>
    /// 难度
    /// </summary>
    private Difficulty_Type_Enum m_DiffType = Difficulty_Type_Enum.E_Normal;

    /// <summary>
    /// 游戏模式
    /// </summary>
    private PLAY_MODE_ENUM m_PlayMode = PLAY_MODE_ENUM.play_mode_endless;

    /// <summary>
    /// 地图
    /// </summary>
    private SelectMap m_SelectMap;

    /// <summary>
    /// 角色类型
    /// </summary>
    private Player_Type_Enum m_PlayerType;

    /// <summary>
    /// 当前游戏状态
    /// </summary>
    private Game_State_Enum m_GameState;

    public Player_Type_Enum MPlayerType {
        get { return m_PlayerType; }
        set { m_PlayerType = value; }
    }

    private WeaponBackpack m_WeaponBackpack;

    /// <summary>
    /// Awake fills this from the same GameObject, and the getter fetches it again if it is still
    /// null. This class indexes the backpack by buff type and by player type, and also hands it
    /// picked-up weapons.
    /// </summary>
    public WeaponBackpack MWeaponBackpack {
        get {
            if(m_WeaponBackpack == null) {
                m_WeaponBackpack = this.GetComponent<WeaponBackpack>();
            }
            return m_WeaponBackpack;
        }
    }

    /// <summary>
    /// Boss
    /// </summary>
    public EnemyAIData BossData { get; set; }

    /// <summary>
    /// Setting the state runs its side effects first and stores the value last, so the effects
    /// still see the old state. Win and Over stamp EndTime for GetResultData, Revive opens a paid
    /// or free revive prompt, and RealOver hides screen effects and opens the result panel.
    /// </summary>
    public Game_State_Enum GameState {
        get {
            return m_GameState;
        }
        set {
            if(value == Game_State_Enum.S_Win) {
                EndTime = Time.timeSinceLevelLoad;
                UI_WindowEffects.Instance.ShowWhiteBlink();
                UI_WindowEffects.Instance.ShowVectory();
            } else if(value == Game_State_Enum.S_Over) {
                EndTime = Time.timeSinceLevelLoad;
                UI_WindowEffects.Instance.ShowRedBlick();
            } else if(value == Game_State_Enum.S_Revice){
                // Play runs at half speed while the prompt is open, and both answers set timeScale
                // back to 1.
                Time.timeScale = 0.5f;
                // A balance of 20 or more gets the paid prompt. For example, 35 diamonds becomes
                // 15 on acceptance, and the new balance is saved before the party is revived.
                if(playerInfo.diamond >= 20) {
                    MessageBoxCtrl.ShowUp("是否花费20钻石复活?", () => {
                        playerInfo.diamond -= 20;
                        LocalDataService.UpdatePlayerInfo(playerInfo);
                        ReviceAll();
                        Time.timeScale = 1f;
                    } ,() => {
                        Time.timeScale = 1f;
                        // Declining goes back through this setter, so Over stamps EndTime and
                        // shows the red flash, and Update then runs the loss countdown.
                        GameState = Game_State_Enum.S_Over;
                        // Only stage mode shows the defeat banner here. Endless mode goes straight
                        // to the countdown.
                        if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs) {
                            UI_WindowEffects.Instance.ShowDefeated();
                        }
                    });
                }else {
                    // If the balance is under 20, the player is granted 50 diamonds, the grant is
                    // saved locally, and the whole party is revived. The 20-diamond branch above
                    // saves its deduction the same way.
                    MessageBoxCtrl.ShowUp("点击赠送50钻石并复活？", () => {
                        playerInfo.diamond += 50;
                        LocalDataService.UpdatePlayerInfo(playerInfo);
                        ReviceAll();
                        Time.timeScale = 1f;
                        // After the free revive, a Java method named Reborn is called on the
                        // current Android activity, reached through the UnityPlayer class.
                        using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                            using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity")) {
                                jo.Call("Reborn");
                            }
                        }
                    },() => {
                        Time.timeScale = 1f;
                        GameState = Game_State_Enum.S_Over;
                        if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs) {
                            UI_WindowEffects.Instance.ShowDefeated();
                        }
                    }); 
                }    
            } else if(value == Game_State_Enum.S_RealOver) {
                // Update sets RealOver once the Win or Over countdown has finished.
                UI_WindowEffects.Instance.HideAll();
                BeforeOverGame();
            }
            // This runs after every branch above. A Revive or Over callback that fires later still
            // overwrites the state: ReviceAll sets Normal, and declining sets Over.
            m_GameState = value;
        }
    }

    public Difficulty_Type_Enum MDiff {
        get { return m_DiffType; }
        set { m_DiffType = value; }
    }

    public static LevelManager Instance {
        get {
            return LevelManager._instance;
        }
    }

    /// <summary>
    /// Looked up lazily from the GameObject named Scene. The first access throws if no object has
    /// that name, because GameObject.Find then returns null.
    /// </summary>
    public SelectMap MSelectMap {
        get {
            if(m_SelectMap == null) {
                m_SelectMap = GameObject.Find("Scene").GetComponent<SelectMap>();
            }
            return m_SelectMap;
        }
    }

    /// <summary>
    /// Read-only here. Only Awake sets it, from gameData.
    /// </summary>
    public PLAY_MODE_ENUM MPlayMode {
        get {
            return this.m_PlayMode;
        }
    }

    public int MCurrentLevel {
        get {
            return this.m_CurrentLevel;
        }
        set {
            m_CurrentLevel = value;
        }
    }

    public PlayerInfo playerInfo {
        get {
            return this.m_playerInfo;
        }
    }

    /// <summary>
    /// allBoCount and currentBoCount expose stage mode's wave total and current wave. Only
    /// stage-mode code writes them, so both stay 0 in endless mode.
    /// </summary>
    public int allBoCount {
        get {
            return AllBoCount;
        }
    }
    public int currentBoCount {
        get {
            return CurrentBoCount;
        }
    }
    /// <summary>
    /// Enemy type id of the pending boss, where 0 means none is pending. Update zeroes it as soon
    /// as the boss spawn starts, and in endless mode CreateEveryNumberData rolls a new one for each
    /// level.
    /// </summary>
    public int BossId {
        get; set;
    }
    /// <summary>
    /// Total number of waves for stage mode. CreateEveryNumberData copies it into AllBoCount when
    /// the level starts.
    /// </summary>
    public int Wave {
        get; set;
    }
    /// <summary>
    /// Enemy type ids stored as strings. GetEnemyTypeByPlayMode parses them again on every spawn.
    /// </summary>
    public string[] EnemyList {
        get; set;
    }

    #endregion

    #region 游戏全局运行参数

    /// <summary>
    /// 怪都加载上来再扫地图对于怪物的影响。
    /// </summary>
    public List<EnemyAIData> enemys = new List<EnemyAIData>();

    /// <summary>
    /// 全局管理
    /// </summary>
    private static LevelManager _instance;

    /// <summary>
    /// 当前关卡
    /// </summary>
    public int m_CurrentLevel;

    /// <summary>
    /// 用户数据
    /// </summary>
    private PlayerInfo m_playerInfo;

    /// <summary>
    /// 怪物孵化状态
    /// </summary>
    private HATCH_TYPE_ENUM hatchType;

    /// <summary>
    /// 还能创建怪物的数量
    /// </summary>
    private int canCreateCount;

    /// <summary>
    /// 已开始创建、还在出生延迟中的怪物数量
    /// </summary>
    private int creatingCount;

    /// <summary>
    /// 关卡模式总波数
    /// </summary>
    private int AllBoCount;

    /// <summary>
    /// 关卡模式当前波数
    /// </summary>
    private int CurrentBoCount;

    /// <summary>
    /// 等待每波规定怪物数量时间
    /// </summary>
    private float createWait;

    /// <summary>
    /// 记录游戏开始时候的时间
    /// </summary>
    private float StartTime;

    /// <summary>
    /// 记录游戏结束时候的时间
    /// </summary>
    private float EndTime;

    /// <summary>
    /// 游戏结束以后等几秒在结算
    /// </summary>
    private float WaitTimeLose = 1.5f;

    /// <summary>
    /// 游戏胜利以后等几秒再结算
    /// </summary>
    private float WaitTimeWin = 1.0f;

    /// <summary>
    /// 用户换人用的
    /// </summary>
    public Dictionary<Player_Type_Enum, GameDataPlayer> oldData;

    /// <summary>
    /// 记录有哪些武器已经掉落过了，没必要让武器多次掉落，为了测试方便，储存直接放这里。。
    /// </summary>
    private List<int> weaponList = new List<int>();
    #endregion

    /// <summary>
    /// Order matters here. The instance is published first, and buffs are loaded before InitPlayer
    /// reads the HP buff. playerInfo is loaded before InitPlayer reads the party slots. The map is
    /// chosen before InitPeople reads MSelectMap.StartPoint.
    /// </summary>
    private void Awake() {
        CanInput = true;
        LevelManager._instance = this;
        m_WeaponBackpack = this.GetComponent<WeaponBackpack>();

        StartTime = 0;
        EndTime = 0;
        BossId = 0;

        WaitTimeLose = 1.5f;
        WaitTimeWin = 1.0f;
        canCreateCount = 0;
        PlayerControllerBase.isShowByUI = false;


        m_PlayMode = UIManager.gameData.GameMode;
        m_DiffType = UIManager.gameData.Difficulty;
        m_CurrentLevel = UIManager.gameData.CurrentLevel;

        BossId = UIManager.gameData.BossId;
        Wave = UIManager.gameData.Wave;
        EnemyList = UIManager.gameData.EnemyList;

        // Buff keys are shifted down by one before the cast. For example, key 1 with value 20
        // stores 20 under (Buff_Type_Enum)0.
        using(Dictionary<int, float>.Enumerator enumerator = UIManager.gameData.Buffs.GetEnumerator()) {
            while(enumerator.MoveNext()) {
                KeyValuePair<int, float> item = enumerator.Current;
                MWeaponBackpack[((Buff_Type_Enum)(item.Key - 1))] = item.Value;
            }
        }

        ChangeLevelRandom();
        m_playerInfo = LocalDataService.GetPlayerInfo();
        InitPlayer();
        // Starting in the next state makes the first Update build the enemy counts for the first
        // level.
        hatchType = HATCH_TYPE_ENUM.hatch_type_next;
        MainGameUIManager.OpenMainGamePanel(GameObject.Find("UI Root"));
        UIManager.IsGame = true;
        // StartTime and EndTime both use time since level load, so GetResultData's PlayTime is
        // simply their difference.
        StartTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Runs after Awake has opened the battle panel, so MainGameUIManager.Instance is available to
    /// show the buff icons.
    /// </summary>
    private void Start() {
        MainGameUIManager.Instance.ShowBuffIcon();
    }
    
    /// <summary>
    /// The spawn state machine advances only in Normal, so Pause, Revive and RealOver freeze it
    /// where it stands. After the state-specific work, every frame prunes destroyed enemies and
    /// refreshes the boss HP bar.
    /// </summary>
    private void Update() {
        if(this.GameState == Game_State_Enum.S_Normal) {
            if(hatchType == HATCH_TYPE_ENUM.hatch_type_next) {
                if(CheckWin()) {
                    Debug.Log("游戏结束");
                    GameState = Game_State_Enum.S_Over;
                    PlayerControllerBase.curPlayer.DoIdle();
                }
                else {
                    // Endless mode shows the current level on the label and then advances it, so
                    // the counts built next use the new number. Starting at level 1, the label
                    // reads 1 and CreateEveryNumberData builds 10 enemies for level 2.
                    if(m_PlayMode == PLAY_MODE_ENUM.play_mode_endless) {
                        MainGameUIManager.Instance.UpdateLevelLabel(MCurrentLevel, MPlayMode);
                        MCurrentLevel++;
                    } else {
                        // Stage mode keeps the level fixed. Waves advance in the wait state
                        // instead.
                        MainGameUIManager.Instance.UpdateLevelLabel(MCurrentLevel, MPlayMode);
                    }
                    CreateEveryNumberData();
                    hatchType = HATCH_TYPE_ENUM.hatch_type_create;
                }
            } else if(hatchType == HATCH_TYPE_ENUM.hatch_type_create) {
                // createWait counts down in scaled time between spawn batches.
                if(createWait <= 0) {
                    Debug.Log("刷怪");
                    if(canCreateCount > 0) {
                        //这里要计算一次创建几个
                        int tempCount = UnityEngine.Random.Range(1, 3);
                        // Integer Random.Range excludes its upper bound, so each batch rolls 1 or
                        // 2. The roll is then clamped to the remaining quota: with 1 left and 2
                        // rolled, only 1 spawns, so canCreateCount never drops below 0.
                        if(canCreateCount - tempCount < 0) {
                            tempCount = canCreateCount;
                        }
                        for(int i = 0; i < tempCount;i++) {
                            Enemy_Type_Enum enemyType = GetEnemyTypeByPlayMode();
                            // Each coroutine runs synchronously up to its first yield, so
                            // creatingCount has already been raised by the time this loop ends.
                            StartCoroutine(CreateEnemyById(enemyType,false));
                        }

                        //怪物胡，刷个Boss
                        if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
                            // In endless mode the boss joins the first batch of each level,
                            // because BossId is rolled in CreateEveryNumberData and cleared right
                            // here.
                            if(BossId != 0) {
                                StartCoroutine(CreateEnemyById((Enemy_Type_Enum)BossId,true));
                                BossId = 0;
                            }
                        }else {
                            //12 , 16一起刷 最后刷
                            if((CurrentBoCount >= this.AllBoCount) && BossId != 0 && canCreateCount<=3) {
                                StartCoroutine(CreateEnemyById((Enemy_Type_Enum)BossId,true));
                                BossId = 0;
                            }
                        }

                        canCreateCount -= tempCount;
                        // A 2-second gap in scaled time follows each batch.
                        createWait = 2.0f;

                        // When the quota runs out, the machine waits for the field to clear.
                        // createWait is zeroed so that the first batch of the next level or wave
                        // spawns at once.
                        if (canCreateCount <= 0) {
                            hatchType = HATCH_TYPE_ENUM.hatch_type_wait;
                            createWait = 0;
                        }
                    }else {
                        // A quota that is already 0 on entry goes straight to waiting.
                        hatchType = HATCH_TYPE_ENUM.hatch_type_wait;
                    }
                }
                else {
                    createWait -= Time.deltaTime;
                }
            }else if(hatchType == HATCH_TYPE_ENUM.hatch_type_wait) {
                // The next wave or level starts only when the spawn quota is used up, no enemy is
                // still in its spawn delay and every live enemy has been removed from the list.
                // Destroyed enemies are pruned from the list at the bottom of Update.
                if(canCreateCount == 0 && creatingCount == 0 && enemys.Count == 0) {
                    if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
                        // Endless mode never wins here. It loops on to the next level.
                        hatchType = HATCH_TYPE_ENUM.hatch_type_next;
                    }else {
                        // Stage mode wins once the last wave is cleared. Otherwise each later wave
                        // gets 16 enemies, while the first wave gets 5 from CreateEveryNumberData.
                        // With Wave 3, the waves hold 5, 16 and 16.
                        if((CurrentBoCount >= this.AllBoCount)) {
                            Debug.Log("游戏胜利");
                            GameState = Game_State_Enum.S_Win;
                            PlayerControllerBase.curPlayer.DoIdle();
                        }else {
                            this.CurrentBoCount++;
                            canCreateCount = 16;
                            Debug.Log("关卡模式>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>切换第" + CurrentBoCount + "波");
                            MainGameUIManager.Instance.ShowRoundInfo();
                            hatchType = HATCH_TYPE_ENUM.hatch_type_create;
                        }
                    }
                }
            }
        }else if(GameState == Game_State_Enum.S_Over) {
            // The loss delay is measured in scaled time. Meanwhile timeScale drops by deltaTime
            // each frame until it falls below 0.2, so the delay lasts longer than 1.5 real
            // seconds. When it ends, timeScale returns to 1 and the timer resets for any later
            // loss.
            if(WaitTimeLose <= 0) {
                GameState = Game_State_Enum.S_RealOver;
                Time.timeScale = 1;
                WaitTimeLose = 1.5f;
            }else {
                float nowTime = Time.timeScale;
                if(nowTime >= 0.2f) {
                    Time.timeScale = nowTime - Time.deltaTime;
                }
                WaitTimeLose -= Time.deltaTime;
            }
        }else if(GameState == Game_State_Enum.S_Win) {
            // At timeScale 0.2, deltaTime is about a fifth of real frame time, so the 1.0-second
            // win delay takes about 5 real seconds.
            if(WaitTimeWin <= 0) {
                GameState = Game_State_Enum.S_RealOver;
                Time.timeScale = 1;
                WaitTimeWin = 1.0f;
            }else {
                Time.timeScale = 0.2f;
                WaitTimeWin -= Time.deltaTime;
            }
        }

        // Destroyed Unity objects compare equal to null, so this loop removes enemies destroyed
        // since the last frame. i is stepped back after RemoveAt so the entry that shifts into its
        // place is not skipped.
        int count = enemys.Count;
        for(int i=0;i<enemys.Count;i++) {
            EnemyAIData tempData = enemys[i];
            if(tempData == null) {
                enemys.RemoveAt(i);
                i--;
                count--;
            }
        }

        if(this.BossData != null) {
            MainGameUIManager.Instance.UpdateBossHp();
        }

        if(Input.GetKeyDown(KeyCode.A)) {
            
        }
    }
    
    private IEnumerator OpenResultPanel() {
        yield return new WaitForSeconds(60);
        MainGameResultUIManager.OpenMainGameResultPanel(GameObject.Find("UI Root"));
    }
    
    /// <summary>
    /// Spawns the first slot's character and builds oldData with one stat record per filled slot,
    /// where ids -1 and 0 mean an empty slot. Max HP is scaled by the HP buff percentage: with buff
    /// 20 and base hp 1000, maxHp is (int)(1000 * 1.2) = 1200. Two slots holding the same id would
    /// make Dictionary.Add throw.
    /// </summary>
    public void InitPlayer() {
        InitPeople((Player_Type_Enum)playerInfo.character1id);

        DyRole dyRole = null;
        int gunID = 0;

        Dictionary<Player_Type_Enum, GameDataPlayer> tempOldPlayerData = new Dictionary<Player_Type_Enum, GameDataPlayer>();

        float buffHpPer = MWeaponBackpack[Buff_Type_Enum.E_HP]/100;
        if(playerInfo.character1id != -1 && playerInfo.character1id != 0) {
            dyRole = LocalDataService.GetDyRoleByStId(playerInfo.character1id);
            // Only the first slot's gun index is passed to Initialize. For example, gun_id 3 gives
            // 2 and gun_id 10 gives 1.
            gunID = (dyRole.gun_id-1)%8;
            int maxHp = (int)((dyRole.hp) * (1+buffHpPer));
            tempOldPlayerData.Add((Player_Type_Enum)playerInfo.character1id, new GameDataPlayer(dyRole.atk, dyRole.def, maxHp, (int)dyRole.evd, (int)dyRole.cri, (int)dyRole.hit));
        }
        if(playerInfo.character2id != -1 && playerInfo.character2id != 0) {
            dyRole = LocalDataService.GetDyRoleByStId(playerInfo.character2id);
            int maxHp = (int)((dyRole.hp) * (1 + buffHpPer));
            tempOldPlayerData.Add((Player_Type_Enum)playerInfo.character2id, new GameDataPlayer(dyRole.atk, dyRole.def, maxHp, (int)dyRole.evd, (int)dyRole.cri, (int)dyRole.hit));
        }
        if(playerInfo.character3id != -1 && playerInfo.character3id != 0) {
            dyRole = LocalDataService.GetDyRoleByStId(playerInfo.character3id);
            int maxHp = (int)((dyRole.hp) * (1 + buffHpPer));
            tempOldPlayerData.Add((Player_Type_Enum)playerInfo.character3id, new GameDataPlayer(dyRole.atk, dyRole.def, maxHp, (int)dyRole.evd, (int)dyRole.cri, (int)dyRole.hit));
        }
        if(playerInfo.character4id != -1 && playerInfo.character4id != 0) {
            dyRole = LocalDataService.GetDyRoleByStId(playerInfo.character4id);
            int maxHp = (int)((dyRole.hp) * (1 + buffHpPer));
            tempOldPlayerData.Add((Player_Type_Enum)playerInfo.character4id, new GameDataPlayer(dyRole.atk, dyRole.def, maxHp, (int)dyRole.evd, (int)dyRole.cri, (int)dyRole.hit));
        }
        oldData = tempOldPlayerData;
        PlayerControllerBase.curPlayer.Initialize((Player_Type_Enum)playerInfo.character1id, gunID);
    }

    /// <summary>
    /// Uses the same gun_id mapping as InitPlayer. Returns 0 when no role record is found for the
    /// type.
    /// </summary>
    public int getDefaultWeaponId(Player_Type_Enum type) {
        DyRole dyRole = null;
        dyRole = LocalDataService.GetDyRoleByStId((int)type);
        int gunID = 0;

        if(dyRole!=null) {
            gunID = (dyRole.gun_id - 1) % 8;
        }

        return gunID;
    }

    /// <summary>
    /// 切换关卡
    /// </summary>
    public void ChangeLevelRandom() {
        // Endless mode picks map 1 to 10 at random, since the integer upper bound is excluded.
        if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
            int index = UnityEngine.Random.Range(1, 11);
            MSelectMap.ChooseLevel(index);
        }else {
            // Stage mode maps the level number onto cycles of growing length. Levels 1-3 use maps
            // 1-3, 4-7 use maps 1-4, 8-12 use maps 1-5, 13-18 use maps 1-6, and so on, with cycles
            // capped at 11 maps. For example, level 9 selects map 2, and a level of 0 or less
            // still runs the loop once and selects map 1.
            int tempLevel = 0;
            int maxLevel = 3;
            int tempIndex = 0;
            int tempMaxLevel = 3;
            do {
                tempIndex++;
                tempLevel++;
                if(tempLevel > maxLevel) {
                    tempMaxLevel++;
                    tempLevel = 1;
                    if(tempMaxLevel > 11) {
                        tempMaxLevel = 11;
                    }
                    maxLevel = tempMaxLevel;
                }
            } while(tempIndex < MCurrentLevel);
            Debug.Log("当前关卡:" + MCurrentLevel + " 选的关卡是:" + tempLevel);
            MSelectMap.ChooseLevel(tempLevel);
        }
    }

    public void ChangeLevel(int level) {
        MSelectMap.ChooseLevel(level);
    }

    /// <summary>
    /// 切换角色
    /// </summary>
    public void InitPeople(Player_Type_Enum type) {
        // Replaces the current player object with the prefab for type, loaded from
        // Prefabs/Name/Name, while keeping the old facing and position. Any type not listed in the
        // switch uses the Kelly prefab.
        string tempPath = string.Empty;

        switch(type) {
            case Player_Type_Enum.player_type_Kelly:
                tempPath = "Kelly";
            break;
            case Player_Type_Enum.player_type_Hanano:
                tempPath = "Hanano";
            break;
            case Player_Type_Enum.player_type_Lilith:
                tempPath = "Lilith";
                break;
            case Player_Type_Enum.player_type_Nana:
                tempPath = "Nana";
                break;
            default:
                tempPath = "Kelly";
            break;
        }

        PlayerDirection tempDir = PlayerDirection.right;
        Vector3 tempOldPos = Vector3.zero;
        // The old object is destroyed and curPlayer cleared before the new one is spawned.
        if(PlayerControllerBase.curPlayer != null) {
            tempDir = PlayerControllerBase.curPlayer.getDir();
            tempOldPos = PlayerControllerBase.curPlayer.transform.position;
            GameObject.Destroy(PlayerControllerBase.curPlayer.gameObject);
            PlayerControllerBase.curPlayer = null;
        }
        float tempAngle = 90;
        // Facing right gives a yaw of 90 degrees, and any other direction gives -90.
        if(tempDir == PlayerDirection.right) {
            tempAngle = 90;
        }else {
            tempAngle = -90;
        }
        // A zero position stands for "no previous player", so the first spawn uses the map's start
        // point. A player standing exactly at the origin also respawns there.
        Vector3 tempPos = tempOldPos == Vector3.zero ? MSelectMap.StartPoint : tempOldPos;
        GameObject playerObj = Instantiate(
            Resources.Load("Prefabs/" + tempPath + "/" + tempPath), 
            tempPos, 
            Quaternion.Euler(0, tempAngle, 0)) as GameObject;
        playerObj.name = tempPath;
        PlayerControllerBase.curPlayer = playerObj.GetComponent<PlayerController>();
        PlayerControllerBase.curPlayer.curDirection = tempDir;
    }

    /// <summary>
    /// Picks the first oldData entry, in dictionary enumeration order, whose Hp is above 0, and
    /// that entry can be the current character. Returns false if every member is down. Otherwise
    /// the swap goes through MainGameUIManager, and WuDi(2.0f) is called on whatever curPlayer is
    /// afterwards.
    /// </summary>
    public bool TryChangePeopleBeforeDead() {
        GameDataPlayer tempDataPlayer = null;
        Player_Type_Enum tempType = Player_Type_Enum.player_type_None;
        foreach(Player_Type_Enum key in oldData.Keys) {
            tempType = key;
            tempDataPlayer = oldData[key];
            if(tempDataPlayer.Hp > 0) {
                break;
            }else {
                // tempDataPlayer is reset on each miss, so a null after the loop means no member
                // is alive.
                tempDataPlayer = null;
            }
        }
        if(tempDataPlayer == null) {
            return false;
        }
        MainGameUIManager.Instance.ChangePeople(tempType);
        PlayerControllerBase.curPlayer.WuDi(2.0f);
        return true;
    }

    /// <summary>
    /// 切换角色
    /// </summary>
    public bool ChangePeople(Player_Type_Enum type) {
        // Returns false without touching the scene when the target's stored Hp is 0 or below. A
        // type missing from oldData only logs an error, and the swap still goes ahead.
        GameDataPlayer dataPlayer = null;
        if(!oldData.TryGetValue(type,out dataPlayer)) {
            Debug.LogError("ChangePeople Error!");
        }else {
            if(dataPlayer.Hp <= 0) {
                return false; 
            }
        }

        string tempPath = string.Empty;

        switch(type) {
            case Player_Type_Enum.player_type_Kelly:
                tempPath = "Kelly";
                break;
            case Player_Type_Enum.player_type_Hanano:
                tempPath = "Hanano";
                break;
            case Player_Type_Enum.player_type_Lilith:
                tempPath = "Lilith";
                break;
            case Player_Type_Enum.player_type_Nana:
                tempPath = "Nana";
                break;
            default:
                tempPath = "Kelly";
                break;
        }

        PlayerDirection tempDir = PlayerDirection.right;
        Vector3 tempOldPos = Vector3.zero;
        if(PlayerControllerBase.curPlayer != null) {
            tempDir = PlayerControllerBase.curPlayer.getDir();
            tempOldPos = PlayerControllerBase.curPlayer.transform.position;
            GameObject.Destroy(PlayerControllerBase.curPlayer.gameObject);
            PlayerControllerBase.curPlayer = null;
        }
        float tempAngle = 90;
        if(tempDir == PlayerDirection.right) {
            tempAngle = 90;
        } else {
            tempAngle = -90;
        }
        Vector3 tempPos = tempOldPos == Vector3.zero ? MSelectMap.StartPoint : tempOldPos;
        GameObject playerObj = Instantiate(
            Resources.Load("Prefabs/" + tempPath + "/" + tempPath),
            tempPos,
            Quaternion.Euler(0, tempAngle, 0)) as GameObject;
        playerObj.name = tempPath;
        PlayerControllerBase.curPlayer = playerObj.GetComponent<PlayerController>();
        PlayerControllerBase.curPlayer.curDirection = tempDir;
        // After the same spawn steps as InitPeople, the new controller is told its type. The
        // weapon icon then follows that character's slot in the backpack.
        PlayerControllerBase.curPlayer.ChangePlayer(type);
        WeaponData tempWeapon = this.MWeaponBackpack[type];
        // The icon is shown only when the slot needs checking and holds a WeaponId other than -1.
        // Otherwise the icon is cleared.
        if(tempWeapon.NeedCheck && tempWeapon.WeaponId != -1) {
            MainGameUIManager.Instance.ChangeWeaponIcon((type));
        }else {
            MainGameUIManager.Instance.ClearWeaponIcon();
        }
        PlayerControllerBase.curPlayer.DoIdle();
        // WaitForSeconds uses scaled time, so the input block lasts longer while time is slowed.
        StartCoroutine(WaitForInput(0.5f));

        return true;
    }

    private IEnumerator WaitForInput(float time) {
        CanInput = false;
        yield return new WaitForSeconds(time);
        CanInput = true;
    }

    /// <summary>
    /// 当前生成规则 单怪数据有 血量，攻击，防御
    /// </summary>
    private int NowAttackByPlayModeAndLevel(Enemy_Type_Enum enemyType,bool isElite) {
        // Attack depends on the mode, the level, the difficulty and the enemy type, with bosses
        // doubled. The cast at the end truncates toward zero.
        float nowAttack = 0;

        if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs) {
            // In stage mode, 1 - (1 - 100/x) reduces to 100/x, so attack = (150 + 3L²) * (120 +
            // 3L^0.4) / (100 * enemyAttackTimes) * 0.98. At L = 1 with enemyAttackTimes 10, that
            // is 153 * 123 / 1000 * 0.98 ≈ 18.4. Times 0.3 for level 1 gives ≈ 5.5, and times 0.8
            // for a bat gives ≈ 4.4, truncated to 4. The 100 is divided by a float from Mathf.Pow,
            // so this is float division.
            StMap mapData = LocalDataService.GetStMapById(MCurrentLevel);
            //受伤值根据数据库公式 + 游戏难度系数  + 波数
            nowAttack = (
                (150 + 3 * Mathf.Pow(MCurrentLevel, 2))
                / (mapData.enemyAttackTimes * (1 - (1 - 100 / (120 + 3 * Mathf.Pow(MCurrentLevel, 0.4f)))))) * 0.98f;

            if(MDiff == Difficulty_Type_Enum.E_Normal) {
                nowAttack *= (1) * (1);
            } else if(MDiff == Difficulty_Type_Enum.E_Hard) {
                nowAttack *= (1.5f) * (1);
            } else if(MDiff == Difficulty_Type_Enum.E_Hell) {
                nowAttack *= (3) * (1);
            }
            if(MCurrentLevel == 1) {
                nowAttack *= 0.3f;
            }
        }else if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
            // Endless mode reuses stage maps 12, 21 and 28 for Normal, Hard and Hell, evaluated at
            // those level numbers. It then scales linearly by MCurrentLevel - 1, with no separate
            // difficulty factor.
            if(MDiff == Difficulty_Type_Enum.E_Normal) {
                StMap mapData = LocalDataService.GetStMapById(12);
                nowAttack = ((150 + 3 * Mathf.Pow(12, 2)) / (mapData.enemyAttackTimes * (1 - (1 - 100 / (120 + 3 * Mathf.Pow(12, 0.4f)))))) * 0.98f * (MCurrentLevel - 1);
            }else if(MDiff == Difficulty_Type_Enum.E_Hard) {
                StMap mapData = LocalDataService.GetStMapById(21);
                nowAttack = ((150 + 3 * Mathf.Pow(21, 2)) / (mapData.enemyAttackTimes * (1 - (1 - 100 / (120 + 3 * Mathf.Pow(21, 0.4f)))))) * 0.98f * (MCurrentLevel - 1);
            }else if(MDiff == Difficulty_Type_Enum.E_Hell) {
                StMap mapData = LocalDataService.GetStMapById(28);
                nowAttack = ((150 + 3 * Mathf.Pow(28, 2)) / (mapData.enemyAttackTimes * (1 - (1 - 100 / (120 + 3 * Mathf.Pow(28, 0.4f)))))) * 0.98f * (MCurrentLevel - 1);
            }
        }
        //不同怪物 不同攻击力
        if(enemyType == Enemy_Type_Enum.E_Bat) {
            nowAttack *= (0.8f);
        } else if(enemyType == Enemy_Type_Enum.E_DemonLimb) {
            nowAttack *= (1.1f);
        } else if(enemyType == Enemy_Type_Enum.E_Dragon) {
            nowAttack *= (0.9f);
        } else if(enemyType == Enemy_Type_Enum.E_Druid) {
            nowAttack *= (0.8f);
        } else if(enemyType == Enemy_Type_Enum.E_Giant) {
            nowAttack *= (1.2f);
        } else if(enemyType == Enemy_Type_Enum.E_Martti) {
            nowAttack *= (1.0f);
        } else if(enemyType == Enemy_Type_Enum.E_PacMan) {
            nowAttack *= (1.0f);
        } else if(enemyType == Enemy_Type_Enum.E_StoneMan) {
            nowAttack *= (1.1f);
        } else if(enemyType == Enemy_Type_Enum.E_Ultraman) {
            nowAttack *= (1.1f);
        } else if(enemyType == Enemy_Type_Enum.E_Werewolf){
            nowAttack *= (1.0f);
        }

        if(isElite) {
            nowAttack *= 2.0f;
        }

        return (int)nowAttack;
    }
    private int NowDefenseByPlayModeAndLevel(Enemy_Type_Enum enemyType, bool isElite) {
        float nowDef = 0;
        
        return (int)nowDef;
    }
    /// <summary>
    /// Stage HP is the map's enemyHp times 1, 5 or 10 by difficulty. Endless HP is the fixed map's
    /// enemyHp times MCurrentLevel - 1. For example, enemyHp 100 on Hard for a Giant boss gives 100
    /// * 5 * 1.5 * 10 = 7500.
    /// </summary>
    private int NowHpByPlayModeAndLevel(Enemy_Type_Enum enemyType, bool isElite) {
        float nowHp = 0;
        StMap mapData = null;

        if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs) {
             mapData = LocalDataService.GetStMapById(MCurrentLevel);
            nowHp = mapData.enemyHp;
            if(MDiff == Difficulty_Type_Enum.E_Normal) {
                nowHp *= 1;
            } else if(MDiff == Difficulty_Type_Enum.E_Hard) {
                nowHp *= 5;
            }else if(MDiff == Difficulty_Type_Enum.E_Hell) {
                nowHp *= 10;
            }
        }else if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
            if (MDiff == Difficulty_Type_Enum.E_Normal) {
                 mapData = LocalDataService.GetStMapById(12);
            }else if (MDiff == Difficulty_Type_Enum.E_Hard) {
                 mapData = LocalDataService.GetStMapById(21);
            }else if (MDiff == Difficulty_Type_Enum.E_Hell) {
                 mapData = LocalDataService.GetStMapById(28);
            }
            // The multiplier would be 0 at endless level 1, but Update advances the level before
            // any spawn. So a run starting at level 1 builds its first enemies with multiplier 1.
            nowHp = mapData.enemyHp * (MCurrentLevel-1);
        }
        if(enemyType == Enemy_Type_Enum.E_Bat) {
            nowHp *= (0.7f);
        } else if(enemyType == Enemy_Type_Enum.E_DemonLimb) {
            nowHp *= (1.2f);
        } else if(enemyType == Enemy_Type_Enum.E_Dragon) {
            nowHp *= (1.0f);
        } else if(enemyType == Enemy_Type_Enum.E_Druid) {
            nowHp *= (0.8f);
        } else if(enemyType == Enemy_Type_Enum.E_Giant) {
            nowHp *= (1.5f);
        } else if(enemyType == Enemy_Type_Enum.E_Martti) {
            nowHp *= (1.0f);
        } else if(enemyType == Enemy_Type_Enum.E_PacMan) {
            nowHp *= (1.0f);
        } else if(enemyType == Enemy_Type_Enum.E_StoneMan) {
            nowHp *= (1.3f);
        } else if(enemyType == Enemy_Type_Enum.E_Ultraman) {
            nowHp *= (1.1f);
        } else if(enemyType == Enemy_Type_Enum.E_Werewolf) {
            nowHp *= (0.9f);
        }
        // Bosses get ten times the HP, compared with twice the attack.
        if(isElite) {
            nowHp *= 10;
        }

        return (int)nowHp;
    }

    /// <summary>
    /// 获取当前模式和关卡的
    /// </summary>
    private Enemy_Type_Enum GetEnemyTypeByPlayMode() {
        // Parses EnemyList into enemy types on every call and picks one uniformly, since integer
        // Random.Range excludes its upper bound. An empty list makes the indexing throw, and a
        // non-numeric entry makes int.Parse throw.
        Enemy_Type_Enum enemyType = Enemy_Type_Enum.E_None;
        List<Enemy_Type_Enum> tempList = new List<Enemy_Type_Enum>();
        for(int i=0;i<this.EnemyList.Length;i++) {
            tempList.Add((Enemy_Type_Enum)int.Parse(this.EnemyList[i]));
        }
        int index = UnityEngine.Random.Range(0, tempList.Count);
        enemyType = tempList[index]; 
        return enemyType;
    }
    private bool CheckWin() {
        if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
            //胜利条件，打败20关Boss
            if(MCurrentLevel == 21) {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据游戏模式和关卡
    /// </summary>
    private void CreateEveryNumberData() {
        //无尽模式
        if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
            //关卡 平均 每5关增加1个
            canCreateCount = 10 + (this.MCurrentLevel - 1) / 5;
            // For example, endless level 11 gives 10 + 10/5 = 12 enemies. The boss type is then
            // rolled from 1 to 10.
            Debug.Log("无尽模式>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>第" + MCurrentLevel + "关;创建" + canCreateCount + "怪物");
            BossId = UnityEngine.Random.Range(1, 11);
        }
        // 关卡模式
        else if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs) {
            // Stage mode sets up wave 1 of Wave, with 5 enemies, and shows the round info.
            int tempCang = 0;
            for(int i = 2; i <= 6; i++) {
                float rate = 0;
                if(i == 2) {
                    rate = 20 - 0.48f * MCurrentLevel;
                } else if(i == 3) {
                    rate = 10 + 0.48f * MCurrentLevel;
                } else if(i == 4) {
                    rate = 5 + 0.48f * MCurrentLevel;
                } else if(i == 5) {
                    rate = 1 + 0.48f * MCurrentLevel;
                }else if(i == 6) {
                    rate = 1 + 0.48f * MCurrentLevel;
                }

                float tempRandomSeed = UnityEngine.Random.Range(0f, 100);
                if(tempRandomSeed <= rate) {
                    tempCang++;
                }
            }
            if(tempCang==0||tempCang==1 || tempCang==2) {
                tempCang = 3;
            }
            // Waves always restart at 1 here. Update raises CurrentBoCount and refills 16 enemies
            // for each later wave.
            AllBoCount = this.Wave;
            CurrentBoCount = 1;
            canCreateCount = 5;

            Debug.Log("关卡模式>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>第" + MCurrentLevel + "关;创建" + AllBoCount + "波怪物;每波怪物"+ canCreateCount +"个");
            Debug.Log("关卡模式>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>切换第" + CurrentBoCount + "波");
            MainGameUIManager.Instance.ShowRoundInfo();
        }
    }

    /// <summary>
    /// 玩家攻击所有怪物
    /// </summary>
    public void HurtAllEnemyByVectorAndDis(GameObject fromObj,Vector3 fromP,float distance,DAMAGE_TYPE_ENUM damageType, int damage, int accuracy, int critical) {
        for (int i = 0; i < enemys.Count; i++) {
            EnemyAIData tempE = enemys[i];
            if (tempE != null) {
                float tempDistance = Vector3.Distance(fromP, tempE.gameObject.transform.position);
                if (tempDistance <= distance) {
                    ITakeDamage takeADam = tempE.gameObject.GetComponent<ITakeDamage>();
                    if (takeADam != null) {
                        takeADam.Damage(fromObj, damage, accuracy, damageType, critical);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 是否为空中
    /// </summary>
    public bool IsAir(Enemy_Type_Enum enemyType) {
        // Only bats and dragons count as air enemies. CreateEnemyById uses this to choose the air
        // spawn point and to pass the flag to Build.
        if(enemyType == Enemy_Type_Enum.E_Bat || enemyType == Enemy_Type_Enum.E_Dragon) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有空中怪
    /// </summary>
    public bool IsHaveAirEnemy() {
        // Reads the IsAir flag of each live listed enemy. Enemies still in their spawn delay are
        // not in the list yet, so they do not count.
        for (int i = 0; i < enemys.Count; i++) {
            EnemyAIData tempE = enemys[i];
            if (tempE != null) {
                if (tempE.IsAir) {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// 获取最近的
    /// </summary>
    public GameObject GetNeerestAirEnemy(Vector3 heroPoint) {
        // Only air enemies within 6 units are considered, and the closest of them wins. Because
        // the test uses <=, a later entry at equal distance replaces an earlier one. Returns null
        // when no air enemy is in range.
        float max = float.MaxValue;
        GameObject heroTarget = null;
        for (int i = 0; i < enemys.Count; i++) {
            EnemyAIData tempE = enemys[i];
            if (tempE != null) {
                if (tempE.IsAir) {
                    float k = Vector3.Distance(heroPoint, tempE.gameObject.transform.position);
                    if(k <= 6) {
                        if(k <= max) {
                            heroTarget = tempE.gameObject;
                            max = k;
                        }
                    }
                }
            }
        }
        return heroTarget;
    }
    
    /// <summary>
    /// 结算
    /// </summary>
    public void BeforeOverGame() {
        // Called from the GameState setter when the state becomes RealOver.
        MainGameResultUIManager.OpenMainGameResultPanel(GameObject.Find("UI Root"));
    }
    /// <summary>
    /// 暂停
    /// </summary>
    public void PauseGame() {
        // Pausing works only from Normal, and resuming only from Pause. So pausing during a revive
        // prompt or an end countdown does nothing.
        if(this.GameState == Game_State_Enum.S_Normal) {
            Time.timeScale = 0;
            this.GameState = Game_State_Enum.S_Pause;
        }
    }
    /// <summary>
    /// 继续
    /// </summary>
    public void ResumeGame() {
        if(this.GameState == Game_State_Enum.S_Pause) {
            Time.timeScale = 1;
            this.GameState = Game_State_Enum.S_Normal;
        }
    }

    /// <summary>
    /// 获取结算数据
    /// </summary>
    public SettleData GetResultData() {
        // EndTime is set only when the state becomes Win or Over, so PlayTime is meaningful only
        // after one of those.
        SettleData tempData = new SettleData();
        tempData.PlayTime = EndTime - StartTime;
        tempData.ComboMax = FontCreate.Instance.ComboMax;
        tempData.Hp = PlayerControllerBase.curPlayer.DataHp;
        return tempData;
    }

    /// <summary>
    /// 创建怪物
    /// </summary>
    private IEnumerator CreateEnemyById(Enemy_Type_Enum enemyType, bool isBoss) {
        // The coroutine counts itself into creatingCount before its first yield and out after it.
        // This keeps Update's wait state from advancing while an enemy is between its spawn effect
        // and its arrival.
        int tempBossId = 0;
        creatingCount++;
        if(isBoss) {
            Debug.Log("创建精英怪物:" + enemyType);
            MainGameUIManager.Instance.SwitchBossHp(true);
            MainGameUIManager.Instance.ChangeBossName(GetBossNameByEnemyType(enemyType));
            // This runs before the first yield, inside Update's StartCoroutine call, so it
            // captures BossId before Update resets it to 0.
            tempBossId = BossId;
        }
        bool isAir = IsAir(enemyType);
        //根据我的物体是不是在天上判断
        Vector3 tempPoint = Vector3.zero;
        // Air enemies use the map's air spawn point, and all others use a ground point.
        if(isAir) {
            tempPoint = MSelectMap.GetNeedCreateEnemyVectorAir();
        }else {
            tempPoint = MSelectMap.GetNeedCreateEnemyVectorGround();
        }

        //如果当前的等级是1 模式是关卡模式
        if(MPlayMode == PLAY_MODE_ENUM.play_mode_customs && MCurrentLevel == 1 && playerInfo.guidestep<8 && currentBoCount==1) {
            //则强制第一个怪在前排出，模拟是导师指导战斗
            tempPoint = MSelectMap.m_GroundPoints[2];
        }

        // The spawn spot is jittered by -1 to 1 on x and -0.5 to 1.5 on z. The effect is placed at
        // the same x and z but at y 0.
        Vector3 temp = new Vector3(tempPoint.x + UnityEngine.Random.Range(-1f, 1f), tempPoint.y, tempPoint.z + UnityEngine.Random.Range(-0.5f, 1.5f));
        MonoBehaviour.Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemySpawn"), new Vector3(temp.x,0,temp.z), Quaternion.identity);
        // The spawn effect plays for 0.4 seconds before the enemy appears. An endless boss keeps
        // the type its name, air or ground spawn point and IsAir were chosen for above.
        yield return new WaitForSeconds(0.4f);
        // Leaving creatingCount here, before the enemy is added to enemys, is safe for the wait
        // check. The coroutine keeps running without yielding until the Add below, so Update
        // cannot run in between.
        creatingCount--;
        if(isBoss) {
            if(MPlayMode == PLAY_MODE_ENUM.play_mode_endless) {
                tempBossId = (int)enemyType;
            }
            enemyType = (Enemy_Type_Enum)tempBossId;
        }
        GameObject tempObj = (Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(PathTool.GetPathByEnemyType(enemyType)) as GameObject);
        tempObj.name = ((int)enemyType).ToString();
        tempObj.transform.position = temp;
        // Bosses are enlarged 1.5 times (a Druid boss 1.2 times) and get a second material
        // animated by EnemyUVAnime on a 1 by 20 grid. This requires a child named skin that
        // carries a SkinnedMeshRenderer.
        if(isBoss) {
            Vector3 tempScale = tempObj.transform.localScale;
            if(enemyType == Enemy_Type_Enum.E_Druid) {
                tempObj.transform.localScale = tempScale * (1.2f);
            }else {
                tempObj.transform.localScale = tempScale * (1.5f);
            }
            GameObject tempSkin = tempObj.transform.Find("skin").gameObject;
            SkinnedMeshRenderer skinedMeshRenderer = tempSkin.GetComponent<SkinnedMeshRenderer>();
            Material tempMatOld = skinedMeshRenderer.materials[0];
            Material[] tempMatArray = new Material[2];
            tempMatArray[0] = tempMatOld;
            tempMatArray[1] = (Resources.Load("Prefabs/Enemy/bosseffect") as Material);
            skinedMeshRenderer.materials = tempMatArray;
            EnemyUVAnime enemyUVAnime = tempSkin.AddComponent<EnemyUVAnime>();
            enemyUVAnime.countX = 1;
            enemyUVAnime.countY = 20;
            enemyUVAnime.id = 1;
        }

        EnemyAIData aiData = tempObj.GetComponent<EnemyAIData>();
        int attack = NowAttackByPlayModeAndLevel(enemyType, isBoss);
        int defense = NowDefenseByPlayModeAndLevel(enemyType, isBoss);
        int hp = NowHpByPlayModeAndLevel(enemyType, isBoss);
        // Stats come from the mode, level, difficulty and type, and the last three stat arguments
        // are passed as 0.
        aiData.Build(new GameDataEnemy(attack, defense, hp, 0, 0, 0),isAir);
        // An enemy joins enemys only after its spawn delay. Until then, targeting and area damage
        // do not see it, and creatingCount accounts for it instead.
        enemys.Add(aiData);

        if(isBoss) {
            // BossData points at the newest boss. Update refreshes the bar while BossData is
            // non-null, and a destroyed boss compares equal to null.
            BossData = aiData;
            MainGameUIManager.Instance.UpdateBossHp();
        }
    }

    /// <summary>
    /// 直接成功
    /// </summary>
    public void GoWin() {
        // Works only in Normal. It destroys every live listed enemy, clears the list and sets Win,
        // which starts the slowed win countdown in Update.
        if(this.GameState == Game_State_Enum.S_Normal) {
            for (int i = 0; i < enemys.Count; i++) {
                if (enemys[i] != null) {
                    MonoBehaviour.Destroy(enemys[i].gameObject);
                }
            }
            enemys.Clear();
            GameState = Game_State_Enum.S_Win;
        }
    }

    /// <summary>
    /// 捡枪
    /// </summary>
    public void PickUpWeapon(WeaponData weaponData) {
        // Marks the weapon with NowWhere 1 before handing it to the backpack, then shows the icon
        // for the weapon's Type.
        weaponData.NowWhere = 1;
        MWeaponBackpack.PickUpWeapon(weaponData);
        MainGameUIManager.Instance.ChangeWeaponIcon(weaponData.Type);
    }

    /// <summary>
    /// Returns the boss display name for the enemy type. Types not listed in the switch get an
    /// empty string.
    /// </summary>
    public string GetBossNameByEnemyType(Enemy_Type_Enum type) {
        string tempStr = string.Empty;
        switch(type) {
            case Enemy_Type_Enum.E_Bat:
            tempStr = "蝙蝠小侠";
            break;
            case Enemy_Type_Enum.E_DemonLimb:
            tempStr = "黑暗爪牙";
            break;
            case Enemy_Type_Enum.E_Dragon:
            tempStr = "饿龙";
            break;
            case Enemy_Type_Enum.E_Druid:
            tempStr = "黑暗德鲁伊";
            break;
            case Enemy_Type_Enum.E_Giant:
            tempStr = "竞技的巨人";
            break;
            case Enemy_Type_Enum.E_Martti:
            tempStr = "法玛里奥";
            break;
            case Enemy_Type_Enum.E_PacMan:
            tempStr = "赤豆人";
            break;
            case Enemy_Type_Enum.E_Ultraman:
            tempStr = "凹凸曼";
            break;
            case Enemy_Type_Enum.E_Werewolf:
            tempStr = "金刚战狼";
            break;
            case Enemy_Type_Enum.E_StoneMan:
            tempStr = "挖泥先锋";
            break;
        }
        return tempStr;
    }

    /// <summary>
    /// 在身边掉落枪
    /// </summary>
    public void TryDropWeapon(Vector3 v3) {
        // The integer overload of Random.Range gives 0 to 9, so the test <= 2.5 passes for 0, 1
        // and 2, a 30% chance.
        float tempDropWeaponSeed = UnityEngine.Random.Range(0, 10);
        if(tempDropWeaponSeed <= 2.5f) {
            Vector3 playPos = PlayerControllerBase.curPlayer.transform.position;
            // v3 is a struct copy, so moving it onto the player's z does not change the caller's
            // vector.
            v3.z = playPos.z;
            int weaponId = UnityEngine.Random.Range(2, 6);
            // Weapon ids 2 to 5 each drop at most once per level, tracked in weaponList, so
            // rolling an id that already dropped drops nothing.
            if(!weaponList.Contains(weaponId)) {
                string path = PathTool.GetPathByResType((Resource_Type_Enum)weaponId);
                GameObject createRes = Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(path) as GameObject;
                createRes.transform.position = v3;
                weaponList.Add(weaponId);
            }
        }
        
        // Coins always drop, 1 to 4 of them, all at the same point on the player's z.
        int coinCount = UnityEngine.Random.Range(1, 5);
        for(int i=0;i<coinCount;i++) {
            v3.z = PlayerControllerBase.curPlayer.transform.position.z;
            string path = PathTool.GetPathByResType(Resource_Type_Enum.E_Coin);
            GameObject createRes = Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(path) as GameObject;
            createRes.transform.position = v3;
        }
    }

    /// <summary>
    /// Revives the on-screen character with WuDi for 2 seconds and sets Normal. Spawning resumes
    /// where hatchType left off, because the revive does not touch it.
    /// </summary>
    public void ReviceAll() {
        if(PlayerControllerBase.curPlayer != null) {
            PlayerControllerBase.curPlayer.Revice();
            PlayerControllerBase.curPlayer.WuDi(2.0f);
        }
        // Every party member in oldData is restored to MaxHp, including members that were already
        // down.
        foreach(GameDataPlayer data in oldData.Values) {
            data.Hp = data.MaxHp;
        }
        GameState = Game_State_Enum.S_Normal;
        MainGameUIManager.Instance.UpdateHp();
    }
}
