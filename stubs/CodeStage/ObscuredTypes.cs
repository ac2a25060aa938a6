// Stand-in for CodeStage Anti-Cheat's ObscuredTypes: ObscuredInt keeps its value plain; ObscuredPrefs stores values obscured through PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>
    /// Only ints and strings are offered here. CodeStage Anti-Cheat's ObscuredPrefs also stores
    /// floats, bools and other types and can detect saves that were altered or moved to another
    /// device.
    /// </summary>
    public static class ObscuredPrefs
    {
        const string CryptoKey = "parking-stand-in";

        public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(Read(key, "i"), out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Write(key, "i" + value); }
        public static string GetString(string key, string defaultValue) { return Read(key, "s") ?? defaultValue; }
        public static void SetString(string key, string value) { Write(key, "s" + value); }

        static byte[] Xor(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)CryptoKey[i % CryptoKey.Length];
            return bytes;
        }

        static void Write(string key, string value)
        {
            PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(key + ":" + value))));
        }

        static string Read(string key, string type)
        {
            string stored = PlayerPrefs.GetString(key);
            var bytes = new byte[stored.Length];
            if (!Convert.TryFromBase64String(stored, bytes, out int length)) return null;
            string text = Encoding.UTF8.GetString(Xor(bytes), 0, length);
            return text.StartsWith(key + ":" + type, StringComparison.Ordinal) ? text.Substring(key.Length + 1 + type.Length) : null;
        }
    }
}
