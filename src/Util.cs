/*
 * Static helpers shared across menus. They draw random numbers that avoid given values, and they
 * build computer opponents whose indices fall in a nine-wide block per level, where one index
 * picks a name and the money comes from that level. The class also builds profile picture paths,
 * picks a random friend from parsed data and draws debug IMGUI output. Avatars are cached on disk
 * as PNG files with a fallback sprite. It also clears folders, probes the internet from a
 * coroutine and formats money in short units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Config;
using TienLen.NgonNgu;
using UnityEngine;
// ReSharper disable once CheckNamespace


public class Util : ScriptableObject
{
    /// <summary>
    /// Cache folder for avatar images under Unity's temporary cache path, computed once when the
    /// class is first used.
    /// </summary>
    public static string pathCache = Path.Combine(Application.temporaryCachePath, "AvatarFB");

    // Random [begin -> end) khac diff
    public static int RandomKhac(int begin, int end, int diff)
    {
        // Draws until the value differs from diff, with end excluded; the range must hold another
        // value or the loop never ends.
        int random = 0;
        do
        {
            random = UnityEngine.Random.Range(begin, end);
        }
        while (random == diff);

        return random;
    }

    public static int RandomKhac(int begin, int end, List<int> diffs)
    {
        // Same rule for a list: at least one value in the range must be absent from diffs.
        int random = 0;
        do
        {
            random = UnityEngine.Random.Range(begin, end);
        }
        while (diffs.Contains(random));

        return random;
    }

    public static List<ThongTinNguoiChoi> RandomNguoiChoi(ThongSoVanBai _thongSoVanBai)
    {
        // Each opponent draws an index in [Level*9, (Level+1)*9), so level 2 gives 18 to 26, and
        // redraws while it matches an earlier one; more than nine players at one level would never
        // finish.
        int[] rnd = new int[_thongSoVanBai.SoNguoiChoi];
        List<ThongTinNguoiChoi> _playerInfos = new List<ThongTinNguoiChoi>();
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            rnd[i] = UnityEngine.Random.Range( _thongSoVanBai.Level* 9, (_thongSoVanBai.Level + 1) * 9);
            bool khongTrung = true;
            do
            {
                khongTrung = true;
                for (int j = 0; j < i; j++)
                {
                    if (rnd[i] == rnd[j])
                    {
                        rnd[i] = UnityEngine.Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9); khongTrung = false;
                    }
                }
            }
            while (!khongTrung);
        }

        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            // Indices past the name list are moved into its last nine entries; the index both
            // chooses the name and is passed as the third argument to ThongTinNguoiChoi.
            if (rnd[i] >= NgonNguFactory.NameCount)
                rnd[i] = ChiSoTrongDanhSachTen(rnd[i]);
            _playerInfos.Add(new ThongTinNguoiChoi(LevelManager.RandomMoneyAtLevel(_thongSoVanBai.Level), 
                NgonNguFactory.Instance.Name(rnd[i]), rnd[i]));
        }

        return _playerInfos;
    }

    public static ThongTinNguoiChoi RandomNguoiChoiMoi(int indexP,List<ThongTinNguoiChoi> _playerInfos,int level)
    {
        // Draws in the same nine-wide level block and redraws while it equals any current player's
        // IdAvt, so the newcomer differs from everyone seated at that moment.
        int rnd= UnityEngine.Random.Range(  level * 9, (level + 1) * 9);
        bool khongTrung = true;
        do
        {
            khongTrung = true;
            for (int j = 0; j < _playerInfos.Count; j++)
            {
                if (ChiSoTrongDanhSachTen(rnd) == _playerInfos[j].IdAvt)
                {
                    rnd = UnityEngine.Random.Range( level * 9, (level + 1) * 9);
                    khongTrung = false;
                }
            }
        }
        while (!khongTrung);

        // Same clamp into the last nine names as in RandomNguoiChoi.
        if (rnd >= NgonNguFactory.NameCount)
            rnd = ChiSoTrongDanhSachTen(rnd);
        return new ThongTinNguoiChoi(LevelManager.RandomMoneyAtLevel(level), NgonNguFactory.Instance.Name(rnd), rnd);
    }

    // An index past the name list moves one-to-one into its last nine entries.
    static int ChiSoTrongDanhSachTen(int rnd)
    {
        return rnd < NgonNguFactory.NameCount ? rnd : NgonNguFactory.NameCount - 9 + (rnd - NgonNguFactory.NameCount) % 9;
    }


    // Get url with image size of friend_id
    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        // With only width 128 and id 123 this yields /123/picture?g&width=128; with no options the
        // query is left off.
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : "";
        query += height != null ? "&height=" + height.ToString() : "";
        query += type != null ? "&type=" + type : "";
        if (query != "") url += "?g" + query;
        return url;
    }

    public static Dictionary<string, string> RandomFriend(List<object> friends)
    {
        // Each entry must be a Dictionary<string, object> with string id and first_name values; an
        // empty list makes the index out of range.
        Dictionary<string, object> dictionary = (Dictionary<string, object>)(friends[UnityEngine.Random.Range(0, friends.Count)]);
        Dictionary<string, string> info = new Dictionary<string, string>();

        info["id"] = (string)dictionary["id"];
        info["first_name"] = (string)dictionary["first_name"];
        return info;
    }

    /// <summary>
    /// function for debug and testing
    /// </summary>
    public static void DrawActualSizeTexture(Vector2 pos, Texture texture, float scale = 1.0f)
    {
        // GUI drawing calls work only while OnGUI runs.
        Rect rect = new Rect(pos.x, pos.y, texture.width * scale, texture.height * scale);
        GUI.DrawTexture(rect, texture);
    }

    public static void DrawSimpleText(Vector2 pos, GUIStyle style, string text)
    {
        Rect rect = new Rect(pos.x, pos.y, Screen.width, Screen.height);
        GUI.Label(rect, text, style);
    }

    #region Save Texture function

    public static Texture2D LoadSpriteFromFile(string path, string fileName)
    {
        // Returns null when the file is missing; LoadImage replaces the 128x128 placeholder size
        // with the decoded image's size.
        Texture2D rtex = null;
        byte[] pngBytes;
        var filePath = Path.Combine(path, fileName);
        if (File.Exists(filePath))
        {

            pngBytes = File.ReadAllBytes(filePath);

            rtex = new Texture2D(128, 128);
            rtex.LoadImage(pngBytes);
        }

        return rtex;
    }
    public static Sprite LoadAvatarSprite(string pathCache, string fileName)
    {
        // Falls back to the NoneAvatar sprite from Resources when nothing is cached; otherwise it
        // cuts a 128x128 sprite pivoted at the bottom-left corner.
        Texture2D texture = Util.LoadSpriteFromFile(pathCache, fileName);

        if (texture == null)
        {
            return Resources.Load<Sprite>("Sprites/Avatar/NoneAvatar");
        }
        return Sprite.Create(texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
    }

    public static void SaveTextureToFile(string path, Texture2D texture, string fileName)
    {
        // Creates the folder when missing, then writes the texture as PNG bytes under fileName.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        byte[] pngBytes = texture.EncodeToPNG();

        FileStream file = File.Open(Path.Combine(path, fileName), FileMode.Create);
        BinaryWriter binary = new BinaryWriter(file);
        binary.Write(pngBytes);
        file.Close();
    }

    #endregion

    public static bool CheckExistFile(string pathFile)
    {
        if (File.Exists(pathFile))
        {
            return true;
        }
        return false;
    }

    public static void DeleteAllFileInFolder(string pathFolder)
    {
        if (!Directory.Exists(pathFolder))
        {
            return;
        }
        // Only files directly inside the folder are deleted; subfolders and their contents stay.
        DirectoryInfo direct = new DirectoryInfo(pathFolder);
        FileInfo[] files = direct.GetFiles();

        // loop for delete all file in path pathFolder
        for (int i = 0; i < files.Length; i++)
        {
            files[i].Delete();
        }
    }

    public static void DeleteAllPngInFolder(string pathFolder)
    {
        if (!Directory.Exists(pathFolder))
        {
            return;
        }
        DirectoryInfo direct = new DirectoryInfo(pathFolder);
        FileInfo[] files = direct.GetFiles("*.png");

        for (int i = 0; i < files.Length; i++)
        {
            files[i].Delete();
        }
    }

    public static void RemoveFile(string pathFile)
    {
        if (!File.Exists(pathFile))
        {
            return;
        }
        else
        {
            File.Delete(pathFile);
        }
    }

    public static IEnumerator checkInternetConnection(Action<bool> action)
    {
        // Must run as a coroutine: it waits for the request to finish and then calls action once,
        // with false when the request reports an error.
        var www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }

    public static string MoneyToString(float money)
    {
        // At least one billion shows whole billions, so 2,500,000,000 gives 2 plus TyShort. From
        // 100 million it shows whole millions, so 250,000,000 gives 250 plus TrieuShort. Below
        // that the full number shows, such as 45,000,000, and negative amounts always take this
        // last branch.
        if ((int)(money / 1000000000.0f) > 0)
        {
            int soTy = (int)(money / 1000000000.0f);
            return soTy.ToString("N0") + NgonNguFactory.Instance.TyShort;
        }
        else if ((int)(money / 100000000.0f) > 0)
        {
            // The int cast stays in range because this branch only sees values below one billion.
            return ((int)(money) / 1000000).ToString("N0") + NgonNguFactory.Instance.TrieuShort;
        }
        else
        {
            return money.ToString("N0");
        }
    }

}
