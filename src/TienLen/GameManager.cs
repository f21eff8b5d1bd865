/*
 * Singleton that owns the loaded GameProgress and links match results to achievements and saving.
 * FinishMatch hands each result to GameProgress. AutoSave and ReportAllProgress act only when
 * progress reads Dirty: they write it to ZPlayerPrefs, send the same string to FirebaseManager,
 * and unlock every tier whose threshold is met. UnlockAchievement records an id once, shows a
 * notice, then saves again. That can start another unlock pass, which ends once Dirty reads false.
 * ProcessCloudData brings in cloud bytes and merges them into the local progress.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;


using Firebase.Database;

using TienLen;

using CodeStage.AntiCheat.ObscuredTypes;

namespace TienLen
{
	public class GameManager
	{
		/// <summary>
		/// Singleton
		/// </summary>
		private static GameManager sInstance = new GameManager();
		private GameProgress mProgress;
		private Dictionary<string, bool> mUnlockedAchievements = new Dictionary<string, bool>();
		/// <summary>
		/// Pending steps per achievement id, summed by IncrementAchievement.
		/// </summary>
		private Dictionary<int, int> mPendingIncrements = new Dictionary<int, int>();

		private bool mAuthenticating = false;
		private string mAuthProgressMessage = NgonNgu.NgonNguFactory.Instance.SigningIn;

		private int mHighestPostedScore = 0;
		private bool mSaving = false;

		private bool forceMerge = false;

		private string mAutoSaveName;
		private Texture2D mScreenImage;

		private GameManager ()
		{
			mProgress = GameProgress.LoadFromDisk ();
			mAutoSaveName = "Autosaved";
		}

		public static GameManager Instance
		{
			get { return sInstance; }
		}

		/// <summary>
		/// Unlock checks run only while progress reads Dirty.
		/// </summary>
		public void ReportAllProgress ()
		{
			if (mProgress.Dirty) {
				UnlockProgressBasedAchievements ();
			}
		}

		/// <summary>
		/// Copies the current screen pixels into a new texture of screen size.
		/// </summary>
		private void CaptureScreenshot ()
		{
			mScreenImage = new Texture2D (Screen.width, Screen.height);
			mScreenImage.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
			mScreenImage.Apply ();
		}

		private GameProgress Progress {
			get { return mProgress; }
		}

		/// <summary>
		/// Saving comes first so the unlock pass that follows sees the stored values.
		/// </summary>
		private void SaveProgress ()
		{
			AutoSave ();
			ReportAllProgress ();
		}

		/// <summary>
		/// The local save and the cloud upload use the same ToString layout that FromString parses.
		/// </summary>
		public void AutoSave ()
		{
			if (mProgress.Dirty) {
				mProgress.SaveToDisk ();
				Singleton<FirebaseManager>.Instance.SaveGame (mProgress.ToString ());
			}
		}

		public void FinishMatch(int rank, int heo, int heoDen){
			mProgress.SetGameProgress (rank, heo,heoDen);
		}

		/// <summary>
		/// Maps each achievement id to the statistic its thresholds are measured against. The id
		/// groups match the GameIds arrays. For example, id 20 with 3,000,000,000 chips returns 3.
		/// Unknown ids return 0.
		/// </summary>
		public double GetCurrent(int id) 
		{
			switch (id) {
				//TUI_NHUC
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					return mProgress.SoVanThangLienTiep;
				//TAN_TINH
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
					return mProgress.SoLanChatHeo;
				//DANH_BAI
				case 14:
					return mProgress.SoPhutChoi;
				//DEN_CHO_MUC
				case 15:
				case 16:
					return mProgress.SoLanCongLienTiep;
				//HEO_DEN
				case 17:
					return mProgress.SoLanChatHeoDen;
				//XOM_XOM
				case 18:
					return mProgress.SoVanBaiDaChoi;
				//NHA_KINH_DOANH
				case 19:
					return (int)mProgress.SoTienDaNap;
				//DAI_GIA
				case 20:
				case 21:
				case 22:
					return (int)mProgress.SoTyHienTai;
				//XUI_HEO
				case 23:
				case 24:
				case 25:
				case 26:
					return mProgress.SoVanThuaLienTiep;
				//THE_LUC
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
					return mProgress.SoVanThang;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Every tier at or below the current value unlocks in one pass. A win streak of 12 unlocks
		/// ids 1, 2 and 3 (thresholds 3, 5 and 10), and ids already held are skipped inside
		/// UnlockAchievement.
		/// </summary>
		private void UnlockProgressBasedAchievements () {
			// Tui nhuc
			int soVanThangLienTiep = mProgress.SoVanThangLienTiep;
			int requiredThangLienTiep;
			for (int i = 0; i < GameIds.Achievements.DocCoCauBai.Length; i++) {
				requiredThangLienTiep = GameIds.Achievements.DocCoCauBaiRequired [i];
				if (soVanThangLienTiep >= requiredThangLienTiep) {
					UnlockAchievement (GameIds.Achievements.DocCoCauBai [i]);
				}
			}
			// Xui qua
			int soVanThuaLienTiep = mProgress.SoVanThuaLienTiep;
			int requiredThuaLienTiep;
			for (int i = 0; i < GameIds.Achievements.DocCoCauThang.Length; i++) {
				requiredThuaLienTiep = GameIds.Achievements.DocCoCauThangRequired[i];
				if (soVanThuaLienTiep >= requiredThuaLienTiep) {
					UnlockAchievement (GameIds.Achievements.DocCoCauThang [i]);
				}
			}
			// The luc
			int soVanVeNhat = mProgress.SoVanThang;
			int requiedVeNhat;
			for (int i = 0; i < GameIds.Achievements.SoVanThang.Length; i++) {
				requiedVeNhat = GameIds.Achievements.SoVanThangRequired [i];
				if (soVanVeNhat >= requiedVeNhat) {
					UnlockAchievement (GameIds.Achievements.SoVanThang [i]);
				}
			}
			// Tan tinh
			int soLanChatHeo = mProgress.SoLanChatHeo;
			for (int i = 0; i < GameIds.Achievements.ThanhChatHeo.Length; i++) {
				int requiredLanChatHeo = GameIds.Achievements.ThanhChatHeoRequired[i];
				if (soLanChatHeo >= requiredLanChatHeo) {
					UnlockAchievement (GameIds.Achievements.ThanhChatHeo [i]);
				}
			}
			// Danh bai vi dam me
			if (mProgress.SoPhutChoi >= GameIds.Achievements.DanhBaiViDamMeRequired) {
				UnlockAchievement (GameIds.Achievements.DanhBaiViDamMe);
			}
			// Den nhu qua
			if (mProgress.SoLanCongLienTiep >= GameIds.Achievements.DenNhuQuaRequired) {
				UnlockAchievement (GameIds.Achievements.DenNhuQua);
			}
			// Den nhu cho muc
			if (mProgress.SoLanCongLienTiep >= GameIds.Achievements.DenNhuChoMucRequired) {
				UnlockAchievement (GameIds.Achievements.DenNhuChoMuc);
			}
			// Heo toc do den
			if (mProgress.SoLanChatHeoDen >= GameIds.Achievements.VuaHeoTocRequired) {
				UnlockAchievement (GameIds.Achievements.VuaHeoToc);
			}
			// Xom xom
			if (mProgress.SoVanBaiDaChoi >= GameIds.Achievements.ThanhNienCanManRequired) {
				UnlockAchievement (GameIds.Achievements.ThanhNienCanMan);
			}
			// Nha kinh doanh tai ba
			if (mProgress.SoTienDaNap >= GameIds.Achievements.NhaKinhDoanhRequired) {
				UnlockAchievement (GameIds.Achievements.NhaKinhDoanhTaiBa);
			}
			// Lam giau khong kho'
			if (mProgress.SoTyHienTai >= GameIds.Achievements.LamGiauKhongKhoRequired) {
				UnlockAchievement (GameIds.Achievements.LamGiauKhongKho);
			}
			// Tien nhieu nhu rac
			if (mProgress.SoTyHienTai >= GameIds.Achievements.TienNhieuNhuRacRequired) {
				UnlockAchievement (GameIds.Achievements.TienNhieuNhuRac);
			}
			// Ty phu do la
			if (mProgress.SoTyHienTai >= GameIds.Achievements.TyPhuDoLaRequired) {
				UnlockAchievement (GameIds.Achievements.TyPhuDoLa);
			}
		}

		/// <summary>
		/// HadAch guards the id so the notice and the save happen once per achievement.
		/// </summary>
		private void UnlockAchievement (int achId)
		{
			if (!mProgress.HadAch (achId)) {
				mProgress.Achievement (achId);
				Singleton<AchievementNoti>.Instance.ShowNewAch (achId);
				SaveProgress ();
			}
		}

		/// <summary>
		/// Valid only for ids 1–33, because the threshold lookup uses achId minus one. Records the
		/// id and saves to disk with no notice and no cloud upload.
		/// </summary>
		public void UnlockAchievementWithoutNoti (int achId)
		{
			if (!mProgress.HadAch (achId) && GetCurrent(achId)>= GameIds.Achievements.ListRequire[achId - 1]) {
				mProgress.Achievement (achId);
				mProgress.SaveToDisk ();
			}
		}

		public bool HadAch(int id) {
			return mProgress.HadAch (id);
		}

		/// <summary>
		/// Steps add up per id: calls with 2 and then 3 for id 7 leave 5 pending.
		/// </summary>
		public void IncrementAchievement (int achId, int steps)
		{
			// For steps, we always store the number of pending steps
			if (mPendingIncrements.ContainsKey (achId)) {
				steps += mPendingIncrements [achId];
			}

			mPendingIncrements [achId] = steps;
		}

		public int SoVanDaChoi {
			get { return mProgress.SoVanBaiDaChoi;}
		}

		/// <summary>
		/// Null data is ignored. forceMerge applies to one merge only and is cleared right after,
		/// then AutoSave uploads the merged result if it reads Dirty.
		/// </summary>
		private void ProcessCloudData (byte[] cloudData)
		{
			if (cloudData == null) {
				return;
			}
			GameProgress entry = GameProgress.FromBytes (cloudData);
			mProgress.MergeWith (entry,forceMerge);
			forceMerge = false;
			this.AutoSave ();
			ZPlayerPrefs.SetInt ("loadingFromOldVersion", 1);
			ZPlayerPrefs.Save ();
		}

		public bool Authenticating
		{
			get { return mAuthenticating; }
		}

		/// <summary>
		/// Reflects the authentication state of Unity's active social platform.
		/// </summary>
		public bool Authenticated {
			get { return Social.Active.localUser.authenticated; }
		}

		public void SignOut ()
		{
			
		}

		public string AuthProgressMessage
		{
			get { return mAuthProgressMessage; }
		}


		/// <summary>
		/// Opens the platform achievements screen only for an authenticated user.
		/// </summary>
		public void ShowAchievementsUI () {
			if (this.Authenticated) {
				Social.ShowAchievementsUI ();
			}
		}
	}
}
