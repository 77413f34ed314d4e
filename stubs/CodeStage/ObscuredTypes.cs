// Stand-in for CodeStage Anti-Cheat Toolkit: obscured numbers hold the plain value, ObscuredPrefs saves through PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        int _value;

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { _value = value }; }
        public static implicit operator int(ObscuredInt value) { return value._value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return input._value + 1; }
        public static ObscuredInt operator --(ObscuredInt input) { return input._value - 1; }

        public bool Equals(ObscuredInt other) { return _value == other._value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return _value.CompareTo(other._value); }
        public override string ToString() { return _value.ToString(); }
        public string ToString(string format) { return _value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>, IComparable<ObscuredUInt>
    {
        uint _value;

        public static implicit operator ObscuredUInt(uint value) { return new ObscuredUInt { _value = value }; }
        public static implicit operator uint(ObscuredUInt value) { return value._value; }
        public static ObscuredUInt operator ++(ObscuredUInt input) { return input._value + 1; }
        public static ObscuredUInt operator --(ObscuredUInt input) { return input._value - 1; }

        public bool Equals(ObscuredUInt other) { return _value == other._value; }
        public override bool Equals(object obj) { return obj is ObscuredUInt && Equals((ObscuredUInt)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public int CompareTo(ObscuredUInt other) { return _value.CompareTo(other._value); }
        public override string ToString() { return _value.ToString(); }
        public string ToString(string format) { return _value.ToString(format); }
    }

    // Each key is stored as "ObscuredPrefs." + key, apart from plain PlayerPrefs keys of the same
    // name (the real toolkit encrypts its keys); values are saved as invariant text.
    public static class ObscuredPrefs
    {
        const string KeyPrefix = "ObscuredPrefs.";

        public static void SetUInt(string key, uint value)
        {
            // Stored as plain digits that PlayerPrefs.GetString can read back, unlike the toolkit,
            // which also encrypts the values.
            PlayerPrefs.SetString(KeyPrefix + key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static uint GetUInt(string key, uint defaultValue = 0)
        {
            uint value;
            string text = PlayerPrefs.GetString(KeyPrefix + key, string.Empty);
            return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
