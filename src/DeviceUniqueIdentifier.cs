/*
 * Resolves a per-device id and sets up ZPlayerPrefs around it. Each entry point first opens
 * ZPlayerPrefs with the lock password to read or write the "unique" entry, then reinitializes it
 * with the player password and the resolved id. LoadIdFromFirebase swaps in an external id and
 * backs up the first local one under "uniqueOriginal". SignOutReset brings that backup back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DeviceUniqueIdentifier
{
  private static ObscuredString _id = string.Empty;

  /// <summary>
  /// Resolves the id only on first access and caches it in _id. As a side effect, SinhId leaves
  /// ZPlayerPrefs initialized for this id.
  /// </summary>
  public static string Id {
    get
    {
      if (_id == string.Empty)
      {
        _id = SinhId();
      }

      return _id;
    }
  }

  /// <summary>
  /// Only initializes ZPlayerPrefs for the device id. The returned id is discarded, and _id stays
  /// unset.
  /// </summary>
  public static void PrefsInit()
  {
    SinhId();
  }

  public static void SignOutReset()
  {
    // SinhId leaves ZPlayerPrefs on the player password, so the lock store has to be reopened
    // below.
    var id = SinhId();
  
    ZPlayerPrefs.Initialize("<LOCK_PREFS_PASSWORD>", "lockDevideId");
    if (ZPlayerPrefs.GetString("uniqueOriginal") != string.Empty)
    {
      ZPlayerPrefs.SetString("unique", ZPlayerPrefs.GetString("uniqueOriginal"));
    }
    else
    {
      ZPlayerPrefs.SetString("unique", id);
    }

    _id = ZPlayerPrefs.GetString("unique");
    ZPlayerPrefs.Save();
    ZPlayerPrefs.Initialize("<PLAYER_PREFS_PASSWORD>", _id);
  }

  public static void LoadIdFromFirebase(ObscuredString id)
  {
    ZPlayerPrefs.Initialize("<LOCK_PREFS_PASSWORD>", "lockDevideId");
    if (ZPlayerPrefs.GetString("uniqueOriginal") == string.Empty)
    {
      // The local id is backed up only once, so repeated loads keep the first device id as the one
      // SignOutReset restores.
      ZPlayerPrefs.SetString("uniqueOriginal", ZPlayerPrefs.GetString("unique"));
    }
    ZPlayerPrefs.SetString("unique", id);
    _id = ZPlayerPrefs.GetString("unique");
    ZPlayerPrefs.Save();
    ZPlayerPrefs.Initialize("<PLAYER_PREFS_PASSWORD>", id);
  }

  /**
   * Sinh Id Của Máy
   */
  private static string SinhId()
  {
    ZPlayerPrefs.Initialize("<LOCK_PREFS_PASSWORD>", "lockDevideId");
    var id = ZPlayerPrefs.GetString("unique");
    if (id == string.Empty)
    {
      id = PlayerPrefs.GetString("unique");
      if (id != null)
      {
        ZPlayerPrefs.SetString("unique", id);
        ZPlayerPrefs.Save();
      }
    }

    // If neither store held an id, Unity's device identifier becomes the id and is persisted.
    if (id == string.Empty)
    {
      id = SystemInfo.deviceUniqueIdentifier;
      ZPlayerPrefs.SetString("unique", SystemInfo.deviceUniqueIdentifier);
      ZPlayerPrefs.Save();
    }

    ZPlayerPrefs.Initialize("<PLAYER_PREFS_PASSWORD>", id);

    return id;
  }
}
