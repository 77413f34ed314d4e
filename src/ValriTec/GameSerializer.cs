/*
 * A lazily created singleton that stores each object as JSON, using Unity's JsonUtility, in its
 * own file named key plus .json under Application.persistentDataPath. GetElement returns null when
 * the file does not exist, and SaveElement overwrites the file each time.
 */
using System.IO;
using UnityEngine;

namespace ValriTec
{
    /// <summary>
    /// 按键名存取的存档：每个元素一个 JSON 文件
    /// </summary>
    public class GameSerializer
    {
        private static GameSerializer _instance;

        public static GameSerializer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameSerializer();
                }
                return _instance;
            }
        }

        private string GetPath(string key)
        {
            // The key becomes the file name unchanged, so it must be valid as a file name.
            return Application.persistentDataPath + "/" + key + ".json";
        }

        public T GetElement<T>(string key) where T : class
        {
            string path = GetPath(key);
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonUtility.FromJson<T>(File.ReadAllText(path));
        }

        public void SaveElement<T>(T value, string key)
        {
            File.WriteAllText(GetPath(key), JsonUtility.ToJson(value));
        }
    }
}
