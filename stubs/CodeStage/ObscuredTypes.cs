// Stand-in for CodeStage Anti-Cheat's ObscuredTypes: the values are kept plain; ObscuredPrefs stores through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
        public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
        public override string ToString() { return value.ToString(); }
    }

    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
    }
}
