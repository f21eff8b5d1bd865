// Stand-in for CodeStage Anti-Cheat Toolkit: the Obscured types are plain value wrappers (no memory obfuscation, no
// cheat detection); ObscuredPrefs keeps its values Base64-encoded in PlayerPrefs under "obscured:" + key.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This type, ObscuredFloat and ObscuredBool do not override ToString, unlike the toolkit's
    /// types, which print their value. ToString or string concatenation gives the type name here,
    /// so convert to the plain type first.
    /// </summary>
    public struct ObscuredInt
    {
        int value;
        public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
        public static implicit operator int(ObscuredInt v) { return v.value; }
    }

    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        long value;
        public static implicit operator ObscuredLong(long v) { return new ObscuredLong { value = v }; }
        public static implicit operator long(ObscuredLong v) { return v.value; }
        public bool Equals(ObscuredLong o) { return value == o.value; }
        public override bool Equals(object o) { return o is ObscuredLong x && Equals(x); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    public struct ObscuredFloat
    {
        float value;
        public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }
        public static implicit operator float(ObscuredFloat v) { return v.value; }
    }

    public struct ObscuredBool
    {
        bool value;
        public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { value = v }; }
        public static implicit operator bool(ObscuredBool v) { return v.value; }
    }

    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string v) { value = v; }
        public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
        public static implicit operator string(ObscuredString v) { return v?.value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }
    }

    public static class ObscuredPrefs
    {
        public static string GetString(string key)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("obscured:" + key, "")));
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString("obscured:" + key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? "")));
        }

        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey("obscured:" + key); }

        public static void Save() { PlayerPrefs.Save(); }
    }
}
