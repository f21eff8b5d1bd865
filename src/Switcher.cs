using UnityEngine;

/// <summary>
/// Công tắc bật/tắt lưu trong PlayerPrefs (1/0) dưới chính tên khóa; khóa chưa lưu là bật
/// </summary>
public static class Switcher
{
    public static bool Get(string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    public static void Set(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
