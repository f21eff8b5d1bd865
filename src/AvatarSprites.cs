using UnityEngine;

/// <summary>
/// 81 ảnh avatar trong Resources/Avatars, xếp theo tên nên chỉ số là IdAvt; chỉ nạp một lần
/// </summary>
public static class AvatarSprites
{
    private static Sprite[] _sprites;

    public static Sprite[] GetSprites()
    {
        if (_sprites == null)
        {
            _sprites = Resources.LoadAll<Sprite>("Avatars");
        }
        return _sprites;
    }

    public static Sprite GetSprite(int idAvt)
    {
        return GetSprites()[idAvt];
    }
}
