// Stand-in for File Based Player Prefs (FileBasedPrefs): typed key/value store kept in one JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class FileBasedPrefs
{
    class Store
    {
        public Dictionary<string, string> Strings = new Dictionary<string, string>();
        public Dictionary<string, int> Ints = new Dictionary<string, int>();
    }

    static readonly object gate = new object();
    static Store store;
    static string loadedFrom;

    static string FilePath => Path.Combine(Application.persistentDataPath, "FileBasedPrefs.json");

    static Store Data
    {
        get
        {
            var path = FilePath;
            if (store != null && loadedFrom == path) return store;
            loadedFrom = path;
            store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
            return store;
        }
    }

    static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(store));
    }

    public static string GetString(string key, string defaultValue = "")
    {
        lock (gate) return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        lock (gate) { Data.Strings[key] = value; Save(); }
    }

    public static void SetInt(string key, int value)
    {
        lock (gate) { Data.Ints[key] = value; Save(); }
    }

    public static bool HasKey(string key)
    {
        lock (gate) return Data.Strings.ContainsKey(key) || Data.Ints.ContainsKey(key);
    }

    public static bool HasKeyForString(string key)
    {
        lock (gate) return Data.Strings.ContainsKey(key);
    }

    public static void DeleteString(string key)
    {
        lock (gate) { if (Data.Strings.Remove(key)) Save(); }
    }
}
