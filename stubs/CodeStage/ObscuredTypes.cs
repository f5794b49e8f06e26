// Stand-in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt, ObscuredFloat,
// ObscuredBool and ObscuredString hold their plain value (nothing is encrypted in memory) and convert to and from
// it implicitly (ObscuredString only from it), so the game's arithmetic and comparisons run on the plain type;
// ToString gives the plain value's text, which the game's Json converters (src/Newtonsoft/Json/Converters) write
// and parse. ObscuredPrefs keeps its values in UnityEngine.PlayerPrefs under the same keys.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int value;

        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.value - 1); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public override bool Equals(object obj) { return obj is ObscuredInt other && other.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    public struct ObscuredFloat
    {
        float value;

        ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && other.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    public struct ObscuredBool
    {
        bool value;

        ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredBool other && other.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    public sealed class ObscuredString
    {
        readonly string value;

        ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public override string ToString() { return value; }
        public override bool Equals(object obj) { return obj is ObscuredString other && other.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static string GetString(string key) { return PlayerPrefs.GetString(key); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
