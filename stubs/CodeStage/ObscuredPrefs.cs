// Stand-in for the anti-cheat toolkit's ObscuredPrefs: it hands on to PlayerPrefs under the same keys, so a
// value written through one is read through the other.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static string GetString(string key) { return PlayerPrefs.GetString(key); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    }
}
