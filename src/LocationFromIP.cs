/*
 * Stores the player's country, city and flag in ZPlayerPrefs from an IP lookup, run as a Unity
 * coroutine. Location seeds default values first, so the keys hold something even if the request
 * fails.
 */
using UnityEngine;
using System.Collections;

public class LocationFromIP
{
    private static string url = "https://api.ipdata.co/";
    private static string flagVN = "https://ipdata.co/flags/vn.png";

    public static string FlagLink = "https://ipdata.co/flags/";

    public static IEnumerator RequestLocation()
    {
        Location();

        var www = new WWW(LocationFromIP.url);
       
        yield return www;
       
        // Any failure, such as a missing field or an unparsable body, is swallowed, leaving the
        // defaults or earlier values; on success only the flag's file name after the last '/' is
        // kept, unlike the full link stored as the default.
        try{
            string response = www.text;
            ZPlayerPrefs.SetString("info-user", response);
            ZPlayerPrefs.Save();
            JSONObject infoLocationIp = new JSONObject(response, -2, false, false);
            ZPlayerPrefs.SetString("country", infoLocationIp.GetField("country_name").str);
            var flagParts = infoLocationIp.GetField("flag").str.Split('/');
            var flagPng = flagParts[flagParts.Length - 1];
            ZPlayerPrefs.SetString("flag", flagPng);   
            ZPlayerPrefs.SetString("city", infoLocationIp.GetField("city").str);
            ZPlayerPrefs.Save();
        }
        catch(System.Exception){
        }
    }

    public static string Location()
    {
        if(ZPlayerPrefs.GetString("country") == string.Empty)
        {
            ZPlayerPrefs.SetString("country", "Earth");
            ZPlayerPrefs.SetString("flag", LocationFromIP.flagVN);
            ZPlayerPrefs.SetString("city", "Ruins ");
            ZPlayerPrefs.Save();
        }

        return ZPlayerPrefs.GetString("country");
    }
}
