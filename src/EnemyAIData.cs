/*
 * Holds one enemy's tuning values and wraps a GameData record. The tuning values are idle and move
 * timing ranges, ranged and melee reach, sight distance and attack rate, and the Data* properties
 * read and write that record's combat stats straight through. Build must run before any Data*
 * property or Damage is used, because each of them dereferences Data. Damage lowers HP, stops it
 * at zero and returns the amount the enemy actually lost.
 */
using UnityEngine;

public class EnemyAIData : MonoBehaviour
{
    /// <summary>
    /// Reach used by the melee chase and melee attack in EnemyLeftOrRightTwo, which use
    /// attackLength for ranged mode instead.
    /// </summary>
    public float attackLength1;
    /// <summary>
    /// Idle and move phases each last a random time between their min and max, so 2 and 3 give 2 to
    /// 3 seconds per phase.
    /// </summary>
    public float minIdleTime = 2;
    public float maxIdleTime = 3;
    public float minMoveTime = 2;
    public float maxMoveTime = 3;
    public float attackLength = 2;
    /// <summary>
    /// Length of the left and right player-detection rays cast from the enemy.
    /// </summary>
    public float warningLength = 5;
    /// <summary>
    /// Attacks per second: the attack loop waits 1 / attackSpeed seconds between triggers, so 1.3
    /// gives about 0.77 s.
    /// </summary>
    public float attackSpeed = 1.3f;
    [SerializeField]
    private float m_SpeedX;

    public Enemy_AttackType_Enum attackType = Enemy_AttackType_Enum.enemy_attacktype_remote;
    public bool IsAir;
    /// <summary>
    /// 当前移动速度
    /// </summary>
    public float MSpeedX
    {
        get
        {
            return m_SpeedX;
        }
    }

    public GameData Data;
    public Enemy_Level_Enum EnemyLevel { get; set; }   // 敌人等级

    // Use this for initialization

    void Start()
    {
    }
    /// <summary>
    /// 初始化设置一些值
    /// </summary>
    /// <param name="data"></param>
    public void Build(GameData data, bool isAir)
    {
        Data = data;
        IsAir = isAir;
    }

    /// <summary>
    /// 敌人攻击力
    /// </summary>
    public int DataAttack
    {
        get
        {
            return Data.Attack;
        }
        set
        {
            Data.Attack = value;
        }
    }

    /// <summary>
    /// 敌人防御力
    /// </summary>
    public int DataDefense
    {
        get
        {
            return Data.Defense;
        }
        set
        {
            Data.Defense = value;
        }
    }

    public int DataHp
    {
        get
        {
            return Data.Hp;
        }
        set
        {
            Data.Hp = value;
        }
    }

    public int DataMaxHp
    {
        get
        {
            return Data.MaxHp;
        }
        set
        {
            Data.MaxHp = value;
        }
    }

    public int DataDodge
    {
        get
        {
            return Data.Dodge;
        }
        set
        {
            Data.Dodge = value;
        }
    }

    public int DataCritical
    {
        get
        {
            return Data.Critical;
        }
        set
        {
            Data.Critical = value;
        }
    }
    public int DataAccuracy
    {
        get
        {
            return Data.Accuracy;
        }
        set
        {
            Data.Accuracy = value;
        }
    }

    /// <summary>
    /// 特殊用的，修改掉的伤害
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public int Damage(int damage)
    {
        // Overkill case: with HP 30 and damage 50, HP becomes 0 and 30 is returned. Damage equal
        // to HP takes the else branch and also leaves 0.
        if (damage > DataHp)
        {
            int remainingHp = DataHp;
            DataHp = 0;
            return remainingHp;
        }
        else
        {
            DataHp -= damage;
            // The boss HP display is refreshed only in this branch, not in the overkill branch
            // above.
            if (EnemyLevel == Enemy_Level_Enum.enemy_level_boss)
            {
                MainGameUIManager.Instance.UpdateBossHp();
            }
            return damage;
        }
    }
}
