using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Boolean settings kept in memory; a save writes them as JSON to settings.json in
/// Application.persistentDataPath, which the first use reads back.
/// </summary>
public static class Settings
{
    private static Dictionary<string, bool> _values;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "settings.json");

    private static Dictionary<string, bool> Values
    {
        get
        {
            if (_values == null)
            {
                _values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, bool>();
            }
            return _values;
        }
    }

    public static bool Exists(string key)
    {
        return Values.ContainsKey(key);
    }

    public static bool GetBool(string key)
    {
        return Values[key];
    }

    public static void SetBool(string key, bool value, bool save)
    {
        Values[key] = value;
        if (save)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }
}
