/*
 * Tests ZPlayerPrefs, which reads from two stores. Signed values in the older PlayerPrefs store
 * have the form "value:signature" and are copied into ObscuredPrefs when read. Unsigned values are
 * read but left where they are. Each test also checks one rule: chips never go below zero,
 * deleting a key works, float text is read as a long, and the change event fires. Every test
 * starts from TestEnv.Fresh.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ZPlayerPrefsTests
{
    [Fact]
    public void A_value_of_the_old_store_moves_to_the_new_one()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            // The old store: "value:signature" under the key itself (ZPlayerPrefsOld).
            byte[] secret = Encoding.UTF8.GetBytes("pw" + "salt");
            // The signature is a Base64 HMAC-SHA256 of the key followed by the value, keyed with
            // the password and salt joined together.
            string signature = Convert.ToBase64String(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes("playerName" + "Lan")));
            PlayerPrefs.SetString("playerName", "Lan:" + signature);
            ZPlayerPrefs.Initialize("pw", "salt");
            Assert.Equal("Lan", ZPlayerPrefs.GetString("playerName"));
            // Reading the value through ZPlayerPrefs has copied it into ObscuredPrefs.
            Assert.Equal("Lan", ObscuredPrefs.GetString("playerName"));
        });
    }

    [Fact]
    public void Sign_out_reads_the_old_store_under_the_restored_device_id()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            string device = DeviceUniqueIdentifier.Id;
            // With a loaded id in "unique", the device's own id is kept under "uniqueOriginal".
            ObscuredPrefs.SetString("unique", "cloud-id");   // as after an id was loaded from the cloud
            ObscuredPrefs.SetString("uniqueOriginal", device);
            // This old value is signed with the device id as the salt, so it only checks out once
            // SignOutReset has made that id current again.
            byte[] secret = Encoding.UTF8.GetBytes("<PLAYER_PREFS_PASSWORD>" + device);
            string signature = Convert.ToBase64String(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes("playerName" + "Lan")));
            PlayerPrefs.SetString("playerName", "Lan:" + signature);
            DeviceUniqueIdentifier.SignOutReset();
            Assert.Equal((device, "Lan"), (DeviceUniqueIdentifier.Id, ZPlayerPrefs.GetString("playerName")));
        });
    }

    [Fact]
    public void A_plain_value_is_read_but_not_moved()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            PlayerPrefs.SetString("language", "english");
            Assert.Equal("english", ZPlayerPrefs.GetString("language"));
            // The unsigned value is not copied, so ObscuredPrefs still returns an empty string.
            Assert.Equal("", ObscuredPrefs.GetString("language"));
        });
    }

    /// <summary>
    /// Only chipPlayer clamps -50 to 0; moneyBet keeps the negative value.
    /// </summary>
    [Theory]
    [InlineData("chipPlayer", -50L, 0L)]
    [InlineData("moneyBet", -50L, -50L)]
    public void Only_the_chips_never_go_below_zero(string key, long value, long expected)
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            ZPlayerPrefs.SetLong(key, value);
            Assert.Equal(expected, ZPlayerPrefs.GetLong(key));
        });
    }

    [Fact]
    public void DeleteKey_removes_a_stored_value()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            ZPlayerPrefs.SetLong("moneyBet", 500);
            ZPlayerPrefs.DeleteKey("moneyBet");
            Assert.Equal(0L, ZPlayerPrefs.GetLong("moneyBet"));
        });
    }

    [Fact]
    public void GetLong_reads_a_value_written_as_a_float()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            // 2500000000 is beyond the int range, so this checks that the float text is parsed
            // into a long.
            ZPlayerPrefs.SetString("moneyBet", "2.5E+9");
            Assert.Equal(2500000000L, ZPlayerPrefs.GetLong("moneyBet"));
        });
    }

    [Fact]
    public void Change_is_raised_for_each_changed_write()
    {
        TestEnv.Fresh();
        var keys = new List<string>();
        // The handler is attached outside Engine.Run and removed in finally, so later tests never
        // see it.
        EventHandler<PrefsEventArgs> listen = (s, e) => keys.Add(e.keyPrefs);
        ZPlayerPrefs.Change += listen;
        try
        {
            Engine.Run(() =>
            {
                ZPlayerPrefs.SetInt("kieuChoi", 1);
                // Writing the same value again raises no event, which is why kieuChoi appears only
                // once in the list.
                ZPlayerPrefs.SetInt("kieuChoi", 1);
                ZPlayerPrefs.SetString("playerName", "Lan");
            });
        }
        finally
        {
            ZPlayerPrefs.Change -= listen;
        }
        Assert.Equal(new[] { "kieuChoi", "playerName" }, keys);
    }
}
