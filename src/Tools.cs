/*
 * Static helpers. Reading and writing UTF-8 files, building a Hashtable from key/value pairs,
 * working out role stats and fight points from gun and equipment tables, levelling up with
 * carried-over experience, getting base weapon stats and formatting mm:ss. CalcRoleProperty fills
 * in a DyRole's stats and then calls CalcFightPoint. LevelUp recurses and ends by calling
 * CalcRoleProperty.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;
using UnityEngine;
using System.Collections;

public static class Tools
{
    public static string dbFolder = "dbFolder";

    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static Hashtable CreateHash(params System.Object[] parmList)
    {
        Hashtable result = new Hashtable();

        // Arguments alternate key then value, e.g. ("a", 1, "b", 2) gives {"a": 1, "b": 2}; an odd
        // count throws on the last key, and a repeated key makes Hashtable.Add throw.
        for (int i = 0; i < parmList.Length; i += 2)
        {
            result.Add(parmList[i].ToString(), parmList[i + 1]);
        }

        return result;
    }

    public static string ReadStringFromFile(string path)
    {
        try
        {
            // A missing file is reported as an IOException before any stream is opened.
            if (!File.Exists(path))
            {
                throw new IOException("File not exists!");
            }
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
                StreamReader sr = new StreamReader(fileStream, Encoding.UTF8);
                string content = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                fileStream.Close();
                fileStream.Dispose();
                return content;
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Returns the file text unchanged, exactly as ReadStringFromFile does.
    /// </summary>
    public static string ReadDecryptStringFromFile(string path)
    {
        try
        {
            if (!File.Exists(path))
            {
                throw new IOException("File not exists!");
            }
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
                StreamReader sr = new StreamReader(fileStream, Encoding.UTF8);
                string content = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                fileStream.Close();
                fileStream.Dispose();
                return content;
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    public static void WriteStringToFile(string path, string text)
    {
        try
        {
            // FileMode.Create creates the file or truncates an existing one, so the text replaces
            // the old contents.
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);
                sw.Write(text);
                sw.Flush();
                sw.Close();
                sw.Dispose();
                fileStream.Close();
                fileStream.Dispose();
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    public static void WriteEncryptStringToFile(string path, string text)
    {
        try
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);
                // Writes the result of EncryptTool.Encrypt in place of the raw text.
                sw.Write(EncryptTool.Encrypt(text));
                sw.Flush();
                sw.Close();
                sw.Dispose();
                fileStream.Close();
                fileStream.Dispose();
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    // 计算玩家战力
    public static int CalcFightPoint(float atk, float atkratio, float def, float hp, float cri, float hit, float evd, float quality, float level)
    {
        // E.g. atk 100, atkratio 1.9, def 20, hp 150, cri 0.05, hit 0.1, evd 0, quality 1, level
        // 1: 57 + 4 + 30 + 5 + 10 + 0 + 1000 = 1106, returned as 11060.
        float value = atk * atkratio * 0.3f + def * 0.2f + hp * 0.2f + cri * 1000 * 0.1f + hit * 1000 * 0.1f + evd * 100 * 0.1f + 100 * (quality * 9 + level);
        return Mathf.FloorToInt(value * 10);
    }

    // 计算角色属性
    public static DyRole CalcRoleProperty(DyRole dyRole)
    {
        float quality = 0;
        float atkratio = 0;
        float roleLevel = 0;
        // A gun_id of 0 means no gun: atk becomes 0, quality, atkratio and level stay 0, and hit
        // and cri keep whatever values the role already had.
        if (dyRole.gun_id != 0)
        {
            StGun data = LocalDataService.GetStGunById(dyRole.gun_id);
            DyGun dyData = LocalDataService.GetDyGunByStId(data.id);
            // Each gun stat is "base,coef,exponent" and works out to base + coef * level^exponent,
            // e.g. "10,2,1.5" at level 4 gives 10 + 2 * 8 = 26.
            string[] atks = data.atk.Split(',');
            string[] hits = data.hit.Split(',');
            string[] cris = data.cri.Split(',');

            // C maps to 1, B to 2, A to 3, and any other value to 4.
            quality = data.quality.Equals(GunQuality_Type_Enum.C.ToString()) ? 1 : (data.quality.Equals(GunQuality_Type_Enum.B.ToString()) ? 2 : (data.quality.Equals(GunQuality_Type_Enum.A.ToString()) ? 3 : 4));
            // roleId 1 gives 1.9, 2 gives 1.3, 3 gives 1.2, and any other value 3.1.
            atkratio = data.roleId == 1 ? 1.9f : (data.roleId == 2 ? 1.3f : (data.roleId == 3 ? 1.2f : 3.1f));
            roleLevel = dyData.level;
            // The int cast truncates toward zero.
            dyRole.atk = (int)(float.Parse(atks[0], CultureInfo.InvariantCulture) + (float.Parse(atks[1], CultureInfo.InvariantCulture) * Mathf.Pow(dyData.level, float.Parse(atks[2], CultureInfo.InvariantCulture))));
            // Hit and crit are stored multiplied by 100; the fight point call divides both back by
            // 100.
            dyRole.hit = (float.Parse(hits[0], CultureInfo.InvariantCulture) + (float.Parse(hits[1], CultureInfo.InvariantCulture) * Mathf.Pow(dyData.level, float.Parse(hits[2], CultureInfo.InvariantCulture)))) * 100;
            dyRole.cri = (float.Parse(cris[0], CultureInfo.InvariantCulture) + (float.Parse(cris[1], CultureInfo.InvariantCulture) * Mathf.Pow(dyData.level, float.Parse(cris[2], CultureInfo.InvariantCulture)))) * 100;
        }
        else
        {
            dyRole.atk = 0;
        }

        // Each equipment slot is "equipmentId-level" or the literal "null" when empty, e.g. "12-3"
        // is equipment 12 at level 3. It uses the same base + coef * level^exponent formula; slot
        // 1 feeds hp, slot 2 atk, slot 3 def and slot 4 evd.
        if (!dyRole.equip1.Equals("null"))
        {
            string[] equips = dyRole.equip1.Split('-');
            StEquipment equip = LocalDataService.GetStEquipmentById(int.Parse(equips[0]));
            string[] values = equip.property.Split(',');
            int value = (int)(float.Parse(values[0], CultureInfo.InvariantCulture) + (float.Parse(values[1], CultureInfo.InvariantCulture) * Mathf.Pow(int.Parse(equips[1]), float.Parse(values[2], CultureInfo.InvariantCulture))));
            // Base hp is 150 + 3 * level², e.g. level 10 gives 450 plus the equipment value.
            dyRole.hp = (int)(150 + 3 * Mathf.Pow(dyRole.level, 2) + value);
        }
        else
        {
            dyRole.hp = (int)(150 + 3 * Mathf.Pow(dyRole.level, 2));
        }

        if (!dyRole.equip2.Equals("null"))
        {
            string[] equips = dyRole.equip2.Split('-');
            StEquipment equip = LocalDataService.GetStEquipmentById(int.Parse(equips[0]));
            string[] values = equip.property.Split(',');
            int value = (int)(float.Parse(values[0], CultureInfo.InvariantCulture) + (float.Parse(values[1], CultureInfo.InvariantCulture) * Mathf.Pow(int.Parse(equips[1]), float.Parse(values[2], CultureInfo.InvariantCulture))));
            // Adds to the gun attack set above, or to 0 when there is no gun.
            dyRole.atk = dyRole.atk + value;
        }

        if (!dyRole.equip3.Equals("null"))
        {
            string[] equips = dyRole.equip3.Split('-');
            StEquipment equip = LocalDataService.GetStEquipmentById(int.Parse(equips[0]));
            string[] values = equip.property.Split(',');
            int value = (int)(float.Parse(values[0], CultureInfo.InvariantCulture) + (float.Parse(values[1], CultureInfo.InvariantCulture) * Mathf.Pow(int.Parse(equips[1]), float.Parse(values[2], CultureInfo.InvariantCulture))));
            // Base def is 20 + 3 * level^0.4, e.g. level 32 gives 20 + 3 * 4 = 32.
            dyRole.def = (int)(20 + 3 * Mathf.Pow(dyRole.level, 0.4f) + value);
        }
        else
        {
            dyRole.def = (int)(20 + 3 * Mathf.Pow(dyRole.level, 0.4f));
        }

        if (!dyRole.equip4.Equals("null"))
        {
            string[] equips = dyRole.equip4.Split('-');
            StEquipment equip = LocalDataService.GetStEquipmentById(int.Parse(equips[0]));
            string[] values = equip.property.Split(',');
            int value = (int)(float.Parse(values[0], CultureInfo.InvariantCulture) + (float.Parse(values[1], CultureInfo.InvariantCulture) * Mathf.Pow(int.Parse(equips[1]), float.Parse(values[2], CultureInfo.InvariantCulture))));
            // Evasion comes only from slot 4; with the slot empty it is 0.
            dyRole.evd = value;
        }
        else
        {
            dyRole.evd = 0;
        }

        // 计算战力
        dyRole.fightpoint = CalcFightPoint(dyRole.atk, atkratio, dyRole.def, dyRole.hp, dyRole.cri / 100f, dyRole.hit / 100f, dyRole.evd, quality, roleLevel);

        // The same object that was passed in, changed in place.
        return dyRole;
    }

    // 计算玩家升级所需经验
    public static int CalcRoleLevelUpExp(int level)
    {
        // 公式 y=x^2 -2x+60
        return (int)Mathf.Pow(level, 2) - 2 * level + 60;
    }

    /// <summary>
    /// 判断玩家是否达到升级所需经验
    /// </summary>
    /// <param name="exp">玩家拥有的经验</param>
    /// <param name="expPlus">玩家获取的经验</param>
    /// <param name="level">玩家所在等级</param>
    public static bool LevelUp(int exp, int expPlus, int level, DyRole dyRole)
    {
        // E.g. level 1 needs 1 - 2 + 60 = 59; 50 + 30 = 80 leaves 21 over, so it recurses at level
        // 2, which needs 60; 21 is stored with level 2. Only the deepest call writes to dyRole,
        // and each level gained plays "ui_levelup" once.
        bool isLevelUp = false;
        int expSum = exp + expPlus;
        int expLimit = CalcRoleLevelUpExp(level);
        int overExp = expSum - expLimit;
        if (overExp >= 0)
        {
            // 升级算法
            // 升级后等级加1
            level++;
            LevelUp(0, overExp, level, dyRole);
            GameAudioManager.PlayBGM("ui_levelup");
            isLevelUp = true;
        }
        else
        {
            dyRole.exp = expSum;
            dyRole.level = level;
            // Recalculates stats for the final level; the object is changed in place, so callers
            // see the result.
            dyRole = CalcRoleProperty(dyRole);
        }
        return isLevelUp;
    }

    /// <summary>
    /// weaponId counts from 1 within the role's guns. Stats are taken at level 0, which leaves just
    /// the base for a positive exponent, e.g. atk "10,2,1.5" gives 10. Hit and crit are scaled by
    /// 100 and truncated.
    /// </summary>
    public static int[] GetWeaponInfo(Player_Type_Enum player, int weaponId)
    {
        int[] info = new int[3];
        StGun[] guns = LocalDataService.GetStGunsByRoleId((int)player);
        string[] atks = guns[weaponId - 1].atk.Split(',');
        string[] hits = guns[weaponId - 1].hit.Split(',');
        string[] cris = guns[weaponId - 1].cri.Split(',');
        info[0] = (int)(float.Parse(atks[0], CultureInfo.InvariantCulture) + (float.Parse(atks[1], CultureInfo.InvariantCulture) * Mathf.Pow(0f, float.Parse(atks[2], CultureInfo.InvariantCulture))));
        info[1] = (int)((float.Parse(hits[0], CultureInfo.InvariantCulture) + (float.Parse(hits[1], CultureInfo.InvariantCulture) * Mathf.Pow(0f, float.Parse(hits[2], CultureInfo.InvariantCulture)))) * 100);
        info[2] = (int)((float.Parse(cris[0], CultureInfo.InvariantCulture) + (float.Parse(cris[1], CultureInfo.InvariantCulture) * Mathf.Pow(0f, float.Parse(cris[2], CultureInfo.InvariantCulture)))) * 100);
        return info;
    }

    //形如 00:00 的格式  分钟  秒钟
    public static string FormatSecondsToTimeString(int seconds) {
        string head;
        string tail;
        // Minutes never roll over into hours, e.g. 125 gives "02:05" and 3600 gives "60:00";
        // negative input such as -5 gives "00:-5".
        if ((seconds / 60) >=0 && (seconds / 60) < 10)
        {
            head = "0" + (seconds / 60);
        }
        else {
            head = (seconds / 60).ToString();
        }

        if ((seconds % 60) >= 0 && (seconds % 60) < 10)
        {
            tail = "0" + (seconds % 60);
        }
        else {
            tail = (seconds % 60).ToString();
        }
        
        return head + ":"+tail;
    }
}
