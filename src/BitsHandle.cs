/*
 * BitsHandle packs card values 0–63 into one ulong, one bit each, and unpacks them in ascending
 * order; GZipCompress turns a string into gzip bytes through UTF-8 and back, copying through a
 * 4096-byte buffer.
 */
using System.Collections.Generic;

public class BitsHandle
{
    public static ulong Invalid;
    public static ulong ListToUlong(List<int> list)
    {
        ulong current = Invalid;
        // C# takes shift counts mod 64, so 64 lands on bit 0; duplicates collapse and input order
        // is lost. Example: [3, 0, 5] sets bits 0, 3 and 5 (mask 41 when Invalid is 0), which
        // UlongToList returns as [0, 3, 5].
        foreach (var value in list)
            current |= 1UL << value;
        return current;
    }

    public static List<int> UlongToList(ulong mark)
    {
        List<int> list = new List<int>();
        ulong bit = Invalid;
        for (ulong i = 0; i < 64; ++i)
        {
            bit = mark & (1UL << (int)i);
            if (bit == (1UL << (int)i))
                list.Add((int)i);
        }
        return list;
    }
}

public class GZipCompress
{
    public static void CopyTo(System.IO.Stream src, System.IO.Stream dest)
    {
        byte[] bytes = new byte[4096];

        int cnt;

        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
        {
            dest.Write(bytes, 0, cnt);
        }
    }

    public static byte[] Zip(string str)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(str);

        using (var msi = new System.IO.MemoryStream(bytes))
        using (var mso = new System.IO.MemoryStream())
        {
            using (var gs = new System.IO.Compression.GZipStream(mso, System.IO.Compression.CompressionMode.Compress))
            {
                CopyTo(msi, gs);
            }

            // The gzip stream has already been disposed by the inner using, so its final block is
            // in mso before ToArray.
            return mso.ToArray();
        }
    }

    public static string Unzip(byte[] bytes)
    {
        using (var msi = new System.IO.MemoryStream(bytes))
        using (var mso = new System.IO.MemoryStream())
        {
            using (var gs = new System.IO.Compression.GZipStream(msi, System.IO.Compression.CompressionMode.Decompress))
            {
                CopyTo(gs, mso);
            }

            return System.Text.Encoding.UTF8.GetString(mso.ToArray());
        }
    }

}
