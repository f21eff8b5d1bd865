/*
 * Runs startup checks on launch. A first run resets the player level, stores the running version
 * and shows the language popup. Later runs welcome the player back and may prompt for an update
 * before calling NhanThuongTet. Both paths then query AdVideoManager readiness and save
 * NguoiChoiDauTien as -1.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Config;
using CodeStage.AntiCheat.ObscuredTypes;
using TienLen.NgonNgu;
using TienLen;

public class FirstRun : MonoBehaviour {
	Parameters _parameter = new Parameters();
	public GameObject PopupLanguage;
	public GameObject effectTet;

	private void Start() {

		Switcher.Set("nap_card", false);
		GameManager.Instance.ToString();
		if (Switcher.Get("first_run")) {
			ZPlayerPrefs.SetInt("levelPlayer", 0);
			ZPlayerPrefs.Save();
			PopupLanguage.SetActive(true);
			PlayerPrefs.SetString("nowVersion", Application.version);
			PlayerPrefs.Save();
		} else {
			GuideGame.Instance.WelcomeBack();
			try
			{
				Version newVersion = new Version(Application.version);
				Version oldVersion = new Version(ZPlayerPrefs.GetString("nowVersion"));
				string updateDescription = ZPlayerPrefs.GetString("newFeatures");
				// The prompt is considered only when the stored version is greater than the
				// running one. An empty or malformed version string makes the Version constructor
				// throw, and the catch still calls NhanThuongTet.
				if (newVersion.CompareTo(oldVersion) == -1)
				{
					if (!Switcher.Get("cancelUpdate") || GameManager.Instance.SoVanDaChoi > PlayerPrefs.GetInt("soVanUpdate"))
					{
						NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.UpdateAvailable + "\n" + updateDescription, "Ok", NgonNguFactory.Instance.Cancel, NgonNguFactory.Instance.Later, NgonNguFactory.Instance.Notification, () =>
						{
							Application.OpenURL("market://details?id=" + Application.identifier);
							NhanThuongTet();
						}, () =>
						{
							Switcher.Set("cancelUpdate", true);
							// Cancel snoozes the prompt: with 12 games played, it returns only
							// once SoVanDaChoi exceeds 42.
							PlayerPrefs.SetInt("soVanUpdate", GameManager.Instance.SoVanDaChoi + 30);
							PlayerPrefs.Save();
							NhanThuongTet();
						}, () => {
							NhanThuongTet();
						});
					}
				}
				else
				{
					NhanThuongTet();
				}
			}
			catch (Exception e)
			{
				NhanThuongTet();
				Debug.Log("Error format version: " + e);
			}
		}
		
		Singleton<AdVideoManager>.Instance.IsReady();
		ZPlayerPrefs.SetInt("NguoiChoiDauTien", -1);
		ZPlayerPrefs.Save();
	}

	private void NhanThuongTet()
	{
	}
}
