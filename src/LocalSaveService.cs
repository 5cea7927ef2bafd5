/*
 * Keeps three player settings, the music and sound switches and a last-get time string, in a JSON
 * file under Application.persistentDataPath, loaded once when the class is first used. On first
 * run the file is created from the GameSettings/LocalSave text resource. Each setter changes the
 * in-memory LocalSave and rewrites the whole file at once; only the music switch also raises
 * OnMusicLockChange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalSave
{
    /// <summary>
    /// 音乐开关（不懂看LocalSaveService.MusicLock）
    /// </summary>
    public bool musicLock { get; set; }

    /// <summary>
    /// 音效开关（不懂看LocalSaveService.SoundLock）
    /// </summary>
    public bool soundLock { get; set; }

    /// <summary>
    /// 上次获得时间（不懂看LocalSaveService.LastGetTime）
    /// </summary>
    public string lastGetTime { get; set; }
}

/// <summary>
/// 本地储蓄服务
/// </summary>
public static class LocalSaveService
{
    static LocalSave localSave;
    static string saveFileAddress;

    static LocalSaveService()
    {
        saveFileAddress = Application.persistentDataPath + @"/LocalSave";
        // Only IOException is caught and logged; on that path localSave stays null.
        try
        {
            if (!File.Exists(saveFileAddress))
            {
                // Seeds the file from the bundled default text so the read below always finds
                // content.
                var defaultLocalSaveText = Resources.Load<TextAsset>("GameSettings/LocalSave").text;
                Tools.WriteStringToFile(saveFileAddress, defaultLocalSaveText);
            }
            var json = MiniJSON.Json.Deserialize(Tools.ReadStringFromFile(saveFileAddress)) as System.Collections.IDictionary;
            localSave = ValueParse.ParseJsonToClass(typeof(LocalSave), json) as LocalSave;
        }
        catch (IOException ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public static System.Action OnMusicLockChange = null;
    /// <summary>
    /// 获取或设置音乐开关
    /// </summary>
    public static bool MusicLock
    {
        get { return localSave.musicLock; }
        set
        {
            localSave.musicLock = value;
            SaveSettingToFile();
            // Raised after the file write, so listeners see a value that has already been saved.
            if (OnMusicLockChange != null)
                OnMusicLockChange();
        }
    }

    /// <summary>
    /// 获取或设置音效开关
    /// </summary>
    public static bool SoundLock
    {
        get { return localSave.soundLock; }
        set
        {
            localSave.soundLock = value;
            SaveSettingToFile();
        }
    }

    /// <summary>
    /// 上次获得时间
    /// </summary>
    public static string LastGetTime
    {
        get { return localSave.lastGetTime; }
        set
        {
            localSave.lastGetTime = value;
            SaveSettingToFile();
        }
    }

    static void SaveSettingToFile()
    {
        // Serializes the whole LocalSave each time, so any single change rewrites all three
        // settings.
        Tools.WriteStringToFile(saveFileAddress, MiniJSON.Json.Serialize(ValueParse.ParseClassToJson(localSave)));
    }
}
