/*
 * Saves objects as JSON files under Unity's persistent data path, one per E_SaveType named after
 * it plus .msg; LoadFile reads back the path SaveFile writes.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 存档管理器
/// </summary>
public class SaveMgr
{

    public static T LoadFile<T>(E_SaveType saveType) where T : class, new()
    {

        try
        {
            string fileName = Application.persistentDataPath + "/" + saveType.ToString() + ".msg";
            if (File.Exists(fileName))
            {
                return JsonUtility.FromJson<T>(System.IO.File.ReadAllText(fileName));
            }
            else
            {
                // A missing file yields a fresh T, so callers get null only when reading or
                // parsing throws.
                return new T();
            }
        }
        catch (Exception e)
        {
            DebugUtil.Error("LoadFile has error, saveType = " + saveType.ToString() + "   " + e.ToString(), true);
            return null;
        }

    }

    /// <summary>
    /// 存储数据
    /// </summary>
    public static void SaveFile<T>(E_SaveType saveType, T objClass)
    {
        // A null object writes nothing, leaving any existing file as it was.
        if (objClass != null)
        {
            try
            {
                string fileName = Application.persistentDataPath + "/" + saveType.ToString() + ".msg";

                string jsonStr = JsonUtility.ToJson(objClass);
                System.IO.File.WriteAllText(fileName, jsonStr);
            }
            catch (Exception e)
            {
                // Write failures are logged, not rethrown.
                DebugUtil.Error("Save has error, saveType = " + saveType.ToString() + "   " + e.ToString(), true);
            }
        }
    }
}
