using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Kho prefs cũ mà ZPlayerPrefs chuyển dữ liệu sang. Giá trị nằm trong PlayerPrefs dưới chính
/// khóa, dạng "giá trị:chữ ký", chữ ký = Base64(HMACSHA256(password + salt, khóa + giá trị));
/// không có hoặc sai chữ ký thì trả về ""
/// </summary>
public static class ZPlayerPrefsOld
{
    private static string _password = string.Empty;
    private static string _salt = string.Empty;

    public static void Initialize(string newPassword, string newSalt)
    {
        _password = newPassword;
        _salt = newSalt;
    }

    public static string GetString(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        int i = stored.LastIndexOf(':');
        if (i < 0)
        {
            return string.Empty;
        }
        string value = stored.Substring(0, i);
        return stored.Substring(i + 1) == ChuKy(key, value) ? value : string.Empty;
    }

    private static string ChuKy(string key, string value)
    {
        byte[] khoa = Encoding.UTF8.GetBytes(_password + _salt);
        return Convert.ToBase64String(HMACSHA256.HashData(khoa, Encoding.UTF8.GetBytes(key + value)));
    }
}
