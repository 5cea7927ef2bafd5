/*
 * Maps resource and enemy enum values to paths under the Resources folder, for loading through
 * ResourceManager. Both methods are plain lookup tables with no computation. A value with no case
 * logs its name and returns an empty string.
 */
using UnityEngine;


public class PathTool
{
    /// <summary>
    /// 通过类型 获取资源对应地址
    /// </summary>
    /// <returns>The path by res type.</returns>
    /// <param name="type">Type.</param>
    public static string GetPathByResType(Resource_Type_Enum type)
    {
        // Stays empty when the type has no case below.
        string resPath = string.Empty;

        // Each case fixes one path string; adding a Resource_Type_Enum value needs a new case
        // here, or lookups for it return empty.
        switch (type)
        {
            case Resource_Type_Enum.E_EnemyDestoryEffect:
                resPath = "Prefabs/Enemy/Enemydeadeffect";
                break;
            case Resource_Type_Enum.E_Drop1:
                resPath = "Prefabs/Dropout/Drop1";
                break;
            case Resource_Type_Enum.E_Drop2:
                resPath = "Prefabs/Dropout/Drop2";
                break;
            case Resource_Type_Enum.E_Drop3:
                resPath = "Prefabs/Dropout/Drop3";
                break;
            case Resource_Type_Enum.E_Drop4:
                resPath = "Prefabs/Dropout/Drop4";
                break;
            case Resource_Type_Enum.E_Coin:
                resPath = "Prefabs/Dropout/Coin";
                break;
            case Resource_Type_Enum.E_ChangeRole:
                resPath = "Effects/Effect_ChangeRole";
                break;
            case Resource_Type_Enum.E_Hp:
                resPath = "Effects/hp";
                break;
            default:
                // Only logs; the caller still receives the empty path.
                Debug.Log("GetPathByResType:" + type.ToString() + " is Null!");
                break;
        }
        return resPath;
    }

    /// <summary>
    /// 通过敌人名字获取敌人预设物路径
    /// </summary>
    /// <returns>The path by enemy type.</returns>
    /// <param name="enemyType">Enemy type.</param>
    public static string GetPathByEnemyType(Enemy_Type_Enum enemyType)
    {
        // Stays empty when the enemy type has no case below.
        string enemyPath = string.Empty;
        // The prefab numbers do not follow the order of the cases. For example, E_Dragon maps to
        // 10 and E_Druid to 8, so each new enemy needs its own explicit entry.
        switch (enemyType)
        {
            case Enemy_Type_Enum.E_Bat:
                enemyPath = "Prefabs/Enemy/1";
                break;
            case Enemy_Type_Enum.E_DemonLimb:
                enemyPath = "Prefabs/Enemy/2";
                break;
            case Enemy_Type_Enum.E_Dragon:
                enemyPath = "Prefabs/Enemy/10";
                break;
            case Enemy_Type_Enum.E_Druid:
                enemyPath = "Prefabs/Enemy/8";
                break;
            case Enemy_Type_Enum.E_Giant:
                enemyPath = "Prefabs/Enemy/5";
                break;
            case Enemy_Type_Enum.E_Martti:
                enemyPath = "Prefabs/Enemy/3";
                break;
            case Enemy_Type_Enum.E_PacMan:
                enemyPath = "Prefabs/Enemy/7";
                break;
            case Enemy_Type_Enum.E_StoneMan:
                enemyPath = "Prefabs/Enemy/9";
                break;
            case Enemy_Type_Enum.E_Ultraman:
                enemyPath = "Prefabs/Enemy/4";
                break;
            case Enemy_Type_Enum.E_Werewolf:
                enemyPath = "Prefabs/Enemy/6";
                break;
            default:
                // Only logs; the caller still receives the empty path.
                Debug.Log("GetPathByEnemyType:" + enemyType.ToString() + " is Null!");
                break;
        }

        return enemyPath;
    }
}
