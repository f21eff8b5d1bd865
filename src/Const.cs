/*
 * Shared static settings for the game: tuning numbers, display scales, colors and a culture for
 * formatting coin amounts. The numeric and flag values use ObscuredBool, ObscuredFloat and
 * ObscuredInt so they sit in memory in encoded form, while the colors and the culture are plain
 * Unity and .NET types.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;
using UnityEngine;

public static class Const
{
  public static ObscuredBool ThanhDebug = false;
  public static ObscuredFloat UpDownLaBai = 0.3f;
  public static ObscuredFloat ThoiGianChoLoad1Leader = 0.05f;
  public static ObscuredFloat ThoiGianUpDownLaBai = 0.1f;
  public static ObscuredFloat ThoiGianPhatBai = 0.3f;
  public static ObscuredFloat ThoiGianChangeXu = 4;
  /// <summary>
  /// Evaluates to about 0.0429.
  /// </summary>
  public static ObscuredFloat ThoiGianChiaBai = 3f / 70f;
  public static ObscuredFloat ThoiGianSaveGame = 2;
  public static ObscuredFloat ThoiGianChoAI = 1.4f;
  public static ObscuredFloat ThoiGianTuaAI = 0.5f;
  public static ObscuredFloat ThoiGianPhanUng = 1;
  public static ObscuredFloat HienThiBai_X = 1.15f;
  public static ObscuredFloat ScaleSizeLaBai = 2.7f;
  public static ObscuredFloat ScaleSizeLaBai_DaDanh = 2.2f;
  public static ObscuredInt SoVanBaiChoiDeReview = 30;
  /// <summary>
  /// Color32 channels are converted to Color by dividing by 255, so 210 becomes about 0.82.
  /// </summary>
  public static Color BoiDenLaBai_Nhat = new Color32(210, 210, 210, 255);
  public static Color BoiDenLaBai_Dam = new Color32(100, 100, 100, 255);
  /// <summary>
  /// Alpha 0 makes this white fully transparent.
  /// </summary>
  public static Color MauTrongSuot = new Color32(255, 255, 255, 0);
  public static Color MauDoXepHang = new Color32(255, 81, 84, 255);
  public static Color MauXamXepHang = new Color32(210, 210, 210, 170);
  /// <summary>
  /// The de-DE culture groups thousands with periods and uses a comma for decimals, so 1234567
  /// formatted as N0 becomes 1.234.567.
  /// </summary>
  public static CultureInfo CultureXu = CultureInfo.CreateSpecificCulture("de-DE");
  public static ObscuredBool PlayGamesDebugLogsEnabled = false;
}
