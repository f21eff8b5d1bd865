/*
 * Stores preferences through ObscuredPrefs as strings, and every typed getter and setter converts
 * through GetString and SetString. GetString treats an empty string as missing. It then tries
 * ZPlayerPrefsOld and copies any value found into ObscuredPrefs, and only after that falls back to
 * plain PlayerPrefs. SetString writes only when the value changes, and for the chip, player name
 * and avatar keys it pushes progress to GameManager and Firebase.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public static class ZPlayerPrefs
{
    public static event EventHandler<PrefsEventArgs> Change;



    // PLAYERPREFS
    public static void DeleteAll()
    {
        // This clears Unity's PlayerPrefs directly rather than going through ObscuredPrefs.
        UnityEngine.PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        ObscuredPrefs.DeleteKey(key);
        UnityEngine.PlayerPrefs.DeleteKey(key);
    }

    public static float GetFloat(string key)
    {
        return GetFloat(key, 0f);
    }

    public static float GetFloat(string key, float defaultValue, bool isDecrypt = true)
    {
        float value = defaultValue;
        var stringValue = GetString(key);
        // A missing key yields an empty string, so the parse fails and defaultValue is returned.
        // Parsing uses the current culture, the same as Convert.ToString in SetFloat.
        if (float.TryParse(stringValue, out value))
            return value;
        return defaultValue;
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }
    public static long GetLong(string key)
    {
        return GetLong(key, 0);
    }

    public static long GetLong(string key, long defaultValue, bool isDecrypt = true)
    {
        long value = defaultValue;
        var stringValue = GetString(key);
        if (long.TryParse(stringValue, out value))
            return value;

        // Accepts values written as floats. For example, "1.5E+10" fails the long parse and
        // becomes 15000000000.
        float floatValue;
        if (float.TryParse(stringValue, out floatValue))
            return (long)floatValue;
        return defaultValue;
    }

    public static int GetInt(string key, int defaultValue, bool isDecrypt = true)
    {
        int value = defaultValue;
        var stringValue = GetString(key);
        if (int.TryParse(stringValue, out value))
            return value;
        return defaultValue;
    }

    public static string GetString(string key)
    {
        string value = ObscuredPrefs.GetString(key);
        if (value == string.Empty)
        {
            value = ZPlayerPrefsOld.GetString(key);
            if (value != string.Empty)
            {
                // The old value is copied and saved, so the next read finds it in ObscuredPrefs. A
                // value found only in plain PlayerPrefs is not copied.
                ObscuredPrefs.SetString(key, value);
                Save();
            }
            else
            {
                value = UnityEngine.PlayerPrefs.GetString(key);
            }


            return value;
        }


        return value;
    }


    public static void Save()
    {
        ObscuredPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        var stringValue = Convert.ToString(value);
        SetString(key, stringValue);
    }

    public static void SetInt(string key, int value)
    {
        var stringValue = Convert.ToString(value);
        SetString(key, stringValue);
    }

    public static void SetLong(string key, long value)
    {
        // The chip count never goes below zero; for example, SetLong("chipPlayer", -50) stores
        // "0".
        if (key == "chipPlayer" && value < 0)
        {
            value = 0;
        }
        var stringValue = Convert.ToString(value);
        SetString(key, stringValue);
    }

    public static void SetString(string key, string value)
    {
        string currentValue = ObscuredPrefs.GetString(key);
        // Skipping unchanged values keeps the progress and Firebase hooks from firing on no-op
        // writes. This method does not call Save.
        if (currentValue != value)
        {
            ObscuredPrefs.SetString(key, value);
            if (key == "chipPlayer" || key == "playerName" || key == "nameAvatar")
            {
                TienLen.GameManager.Instance.ReportAllProgress();
                FirebaseManager.Instance.UpdateChip();
            }
            if (Change != null) Change(null, new PrefsEventArgs(key));
        }

    }

    // OLD

    public static void Initialize(string newPassword, string newSalt)
    {
        // This configures only the old store, which GetString reads during migration.
        ZPlayerPrefsOld.Initialize(newPassword, newSalt);
    }

    public static void NewChangeHandler()
    {
    }
}
