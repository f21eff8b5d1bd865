/*
 * Tracks one player's match statistics and unlocked achievement ids, and turns them into a
 * colon-separated "GPv3" string. That string is stored under one ZPlayerPrefs key and sent as
 * bytes for cloud saves. Chips, play time, avatar, name, first-run flag, device id and top-up
 * total live in their own ZPlayerPrefs keys. ToString reads those keys, and
 * GetPrameterFromPlayerPrefs and SetPrameterToPlayerPrefs copy values between the fields and the
 * keys. SetGameProgress updates the counters after each match and forwards the steps to
 * GameManager. mDirty, together with a comparison of the fields against the keys, tells the
 * manager when a save is needed.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TienLen.NgonNgu;

namespace TienLen
{
	public class GameProgress
	{
		/// <summary>
		/// ZPlayerPrefs key that holds the whole serialized string written by SaveToDisk.
		/// </summary>
		private const string PlayerPrefsKey = "tienlen-game-progress";

		private string playerName = string.Empty;
		private TimeSpan mPlayingTime;
		private DateTime mLoadedTime = DateTime.Now;
		/// <summary>
		/// Local copy of the "chipPlayer" key. It is refreshed by GetPrameterFromPlayerPrefs and
		/// SoTyHienTai, and compared in CheckDirtyPlayerPrefs and MergeWith.
		/// </summary>
		private long playerChip;

		/// <summary>
		/// Stored in ZPlayerPrefs as floats, which is why the dirty check casts these doubles to
		/// float before comparing.
		/// </summary>
		private double timeWatch;
		private double timePlay;
		private double starNumber;
		private double soTienDaNap;

		/// <summary>
		/// Counters are held as doubles but exposed through int properties, which truncate the
		/// value.
		/// </summary>
		private double soLanVeNhat;
		private double soLanThangLienTiep;
		private double soLanThuaLienTiep;
		private double soLanChatHeo;
		private double soLanCongLienTiep;
		private double soLanChatHeoToc;
		private double soVanBaiDaChoi;
		private int nameAvatar;
		private string devideId = string.Empty;
		private int firstRun;

		/// <summary>
		/// Unlocked ids in unlock order. Achievement does not reject duplicates, so callers check
		/// HadAch before adding.
		/// </summary>
		private List<int> listAch = new List<int> ();

		/// <summary>
		/// Ranks 1 and 51–54 count as a first place: the win streak grows and the other two streaks
		/// reset. Ranks 2–3 reset all three streaks. Rank 4 extends the losing streak and resets
		/// the cong streak. Any other rank, including 0, extends both. For example, three rank-5
		/// matches leave the losing and cong streaks at 3; a following rank 4 makes the losing
		/// streak 4 and resets cong to 0.
		/// </summary>
		public void SetGameProgress(int rank,int heo,int heoDen) {

			switch (rank) {
				case 1:
				case 51:
				case 52:
				case 53:
				case 54:
				IncreaseSoVanThangLienTiep (1);
				IncreaseSoVanThuaLienTiep (0);
				IncreaseVanCongLienTiep (0);
				IncreaseSoVanVeNhat();
					break;
				case 2:
				case 3:
				IncreaseSoVanThangLienTiep (0);
				IncreaseSoVanThuaLienTiep (0);
				IncreaseVanCongLienTiep (0);
					break;
				case 4:
				IncreaseSoVanThangLienTiep (0);
				IncreaseSoVanThuaLienTiep (1);
				IncreaseVanCongLienTiep (0);
					break;
				default:
				IncreaseSoVanThangLienTiep (0);
				IncreaseSoVanThuaLienTiep (1);
				IncreaseVanCongLienTiep (1);
					break;
			}

			// Only nonzero counts touch the totals and the pending achievement steps.
			if (heo != 0) {
				IncreaseChatHeo (heo);
			}

			if (heoDen != 0) {
				IncreaseConHeoDenDaChat (heoDen);
			}

			// Every finished match adds one game played, whatever the rank.
			IncreaseVanChoi ();
		}

		public void Achievement(int id) {
			listAch.Add (id);
		}

		public bool HadAch(int id) {
			if (listAch.Contains (id)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// An argument of 0 resets the streak. Any other value adds exactly one, not the value
		/// passed. The dirty flag is set on a reset only when the streak was nonzero, so repeated
		/// resets do not trigger saves.
		/// </summary>
		private void IncreaseSoVanThangLienTiep(int number) {
			if (number == 0) {
				if (soLanThangLienTiep != 0) {
					mDirty = true;
				}
				soLanThangLienTiep = 0;
			} else {
				soLanThangLienTiep++;
				mDirty = true;
			}
		}

		private void IncreaseSoVanThuaLienTiep(int number) {
			if (number == 0) {
				if (soLanThuaLienTiep != 0) {
					mDirty = true;
				}
				soLanThuaLienTiep = 0;
			} else {
				soLanThuaLienTiep++;
				mDirty = true;
			}
		}

		/// <summary>
		/// Adds the whole count and passes the same count as pending steps to every tier id in
		/// ThanhChatHeo.
		/// </summary>
		private void IncreaseChatHeo(int number) {
			soLanChatHeo += number;
			mDirty = true;
			foreach (int i in GameIds.Achievements.ThanhChatHeo) {
				GameManager.Instance.IncrementAchievement (i, number);
			}
		}

		private void IncreaseVanCongLienTiep(int number) {
			if (number == 0) {
				if (soLanCongLienTiep != 0) {
					mDirty = true;
				}
				soLanCongLienTiep = 0;
			} else {
				soLanCongLienTiep += 1;
				mDirty = true;
			}
		}

		private void IncreaseConHeoDenDaChat(int number) {
			soLanChatHeoToc += number;
			mDirty = true;
			GameManager.Instance.IncrementAchievement (GameIds.Achievements.VuaHeoToc, number);
		}

		private void IncreaseVanChoi() {
			soVanBaiDaChoi += 1;
			mDirty = true;
			GameManager.Instance.IncrementAchievement (GameIds.Achievements.ThanhNienCanMan, 1);
		}

		/// <summary>
		/// Adds one first place and one pending step for each entry in the SoVanThang array.
		/// </summary>
		private void IncreaseSoVanVeNhat() {
			soLanVeNhat++;
			mDirty = true;
			foreach (int i in GameIds.Achievements.SoVanThang) {
				GameManager.Instance.IncrementAchievement (i, 1);
			}
		}

		/// <summary>
		/// A missing or blank stored string yields a default object. Otherwise the parsed values
		/// are pushed back into the separate keys so they agree with the saved string.
		/// </summary>
		public static GameProgress LoadFromDisk ()
		{
			string b = ZPlayerPrefs.GetString(PlayerPrefsKey);
			if (b == null || b.Trim().Length == 0) {
				return new GameProgress ();
			}

			GameProgress result = GameProgress.FromString (b);
			result.SetPrameterToPlayerPrefs ();
			return result;
		}

		/// <summary>
		/// Uses Encoding.Default, the same encoding ToBytes uses, so both sides must keep using it
		/// for the text to match.
		/// </summary>
		public static GameProgress FromBytes (byte[] b)
		{
			string s = Encoding.Default.GetString (b);
			return FromString (s);
		}

		/// <summary>
		/// ToString builds the string from the separate keys, so those keys must be current before
		/// this is called. Clears the dirty flag afterwards.
		/// </summary>
		public void SaveToDisk ()
		{
			ZPlayerPrefs.SetString(PlayerPrefsKey, this.ToString());
			ZPlayerPrefs.Save();
			mDirty = false;
		}

		/// <summary>
		/// Reloads local fields from ZPlayerPrefs first, so the chip comparison uses current chips.
		/// Example: local 5,000 chips against cloud 8,000 means the cloud values replace every
		/// listed field and are written back to the keys, then a notice offers a level reload. The
		/// achievement list is never replaced. When other has fewer or equal chips and forceMerge
		/// is false, nothing changes.
		/// </summary>
		public void MergeWith (GameProgress other,bool forceMerge = false)
		{
			Switcher.Set ("first_run", false);
			GetPrameterFromPlayerPrefs ();
			// Prefer the version with the highest amyount of chipPlayer.
			if (forceMerge || other.playerChip > playerChip) {
				mPlayingTime = other.mPlayingTime;
				playerChip = other.playerChip;
				playerName = other.playerName;
				nameAvatar = other.nameAvatar;
				timeWatch = other.timeWatch;
				timePlay = other.timePlay;
				starNumber = other.starNumber;
				devideId = other.devideId;
				soLanVeNhat = other.soLanVeNhat;
				soLanThangLienTiep = other.soLanThangLienTiep;
				soLanThuaLienTiep = other.soLanThuaLienTiep;
				soLanChatHeo = other.soLanChatHeo;
				soLanCongLienTiep = other.soLanCongLienTiep;
				soLanChatHeoToc = other.soLanChatHeoToc;
				soVanBaiDaChoi = other.soVanBaiDaChoi;
				// The top-up total keeps the larger value, so even a forced merge never lowers it.
				if (other.soTienDaNap > soTienDaNap) {
					soTienDaNap = other.soTienDaNap;
				}
				ZPlayerPrefs.SetLong ("chipPlayer", playerChip);
				SetPrameterToPlayerPrefs ();
				// The callback runs when the notice is confirmed: it fades out and reloads the
				// level so the screens read the merged values.
				NotiBoard.OpenNoti (NgonNguFactory.Instance.SceneReload,
					NgonNguFactory.Instance.Notification,
					()=>{
						Singleton<ScreenFaderSingleton>.Instance.FadeAndReloadLevel();
					});
				mDirty = true;
			}
		}

		/// <summary>
		/// Stored time plus the time since the string was parsed. For example, 60,000 ms stored and
		/// loaded 30 s ago gives 90 s.
		/// </summary>
		public TimeSpan TotalPlayingTime
		{ 
			get {
				TimeSpan sessionLength = DateTime.Now.Subtract(mLoadedTime);
				return mPlayingTime.Add(sessionLength);
			}
		}

		/// <summary>
		/// Field order: 0 version tag, 1 chips, 2 play time, 3 watch time, 4 avatar, 5 name, 6
		/// first_run, 7 device id, 8 stars, 9–15 counters, 16 top-up total, 17 playing
		/// milliseconds, and an optional 18 with the achievement ids. FromString reads by these
		/// positions, so both methods must change together.
		/// </summary>
		public override string ToString ()
		{
			string ret = "GPv3:";
			ret += ZPlayerPrefs.GetLong("chipPlayer");
			ret += ":" + ZPlayerPrefs.GetFloat("timePlayer");
			ret += ":" + ZPlayerPrefs.GetFloat("timeWatchVideo");
			ret += ":" + ZPlayerPrefs.GetInt("nameAvatar");
			ret += ":" + ZPlayerPrefs.GetString("playerName");
			ret += ":" + UnityEngine.PlayerPrefs.GetInt ("first_run");
			// Any stored device id shorter than 10 characters, including an empty one, is replaced
			// before it is written.
			if (ZPlayerPrefs.GetString("devideId").Length < 10) {
				ZPlayerPrefs.SetString("devideId",DeviceUniqueIdentifier.Id);
			}
			ret += ":" + ZPlayerPrefs.GetString("devideId");
			ret += ":" + starNumber ;
			ret += ":" + soLanVeNhat;
			ret += ":" + soLanThangLienTiep;
			ret += ":" + soLanThuaLienTiep;
			ret += ":" + soLanChatHeo;
			ret += ":" + soLanCongLienTiep;
			ret += ":" + soLanChatHeoToc;
			ret += ":" + soVanBaiDaChoi;
			ret += ":" + ZPlayerPrefs.GetFloat("soTienNapCard");
			ret += ":" + TotalPlayingTime.TotalMilliseconds;

			// Each id is followed by "-", so ids 3 and 14 become "3-14-". No field is appended
			// when the list is empty.
			string ach = string.Empty;
			foreach (int i in listAch) {
				ach = ach + (i) + "-";
			}
			if (ach != string.Empty) {
				ret += ":" + ach;
			}

			// Re-syncs the fields with ZPlayerPrefs after building, so the next Dirty check
			// compares equal values.
			GetPrameterFromPlayerPrefs ();
			return ret;
		}

		/// <summary>
		/// The only place the chip and first_run fields are loaded from their keys.
		/// </summary>
		private void GetPrameterFromPlayerPrefs() {
			playerChip = ZPlayerPrefs.GetLong("chipPlayer");
			timePlay = ZPlayerPrefs.GetFloat ("timePlayer");
			timeWatch = ZPlayerPrefs.GetFloat ("timeWatchVideo");
			nameAvatar = ZPlayerPrefs.GetInt ("nameAvatar");
			playerName = ZPlayerPrefs.GetString ("playerName");
			firstRun = UnityEngine.PlayerPrefs.GetInt ("first_run");
			devideId = ZPlayerPrefs.GetString("devideId");
			soTienDaNap = ZPlayerPrefs.GetFloat ("soTienNapCard");
		}

		/// <summary>
		/// Writes back every field that has its own key except chips and first_run.
		/// </summary>
		private void SetPrameterToPlayerPrefs() {
			ZPlayerPrefs.SetFloat("timeWatchVideo",(float)timeWatch);
			ZPlayerPrefs.SetFloat ("timePlayer", (float)timePlay);
			ZPlayerPrefs.SetInt ("nameAvatar", nameAvatar);
			ZPlayerPrefs.SetString ("playerName", playerName);
			ZPlayerPrefs.SetFloat ("soTienNapCard", (float)soTienDaNap);
			ZPlayerPrefs.SetString ("devideId", devideId);
			ZPlayerPrefs.Save ();
		}

		public byte[] ToBytes ()
		{
			return Encoding.Default.GetBytes (this.ToString ());
		}

		/// <summary>
		/// A text that does not start with "GPv" or has fewer than 18 fields returns a default
		/// object. A non-numeric field makes the Convert calls throw, and that exception reaches
		/// the caller.
		/// </summary>
		public static GameProgress FromString (string s)
		{
			GameProgress entry = new GameProgress ();
			String[] items = s.Split (':');
			if (!items [0].StartsWith ("GPv") || items.Length < 18) {
				return entry; 		// don't understand this format
			}
			entry.playerChip = Convert.ToInt64(items[1]);
			entry.timePlay = Convert.ToDouble(items[2]);
			entry.timeWatch = Convert.ToDouble(items[3]);
			entry.nameAvatar = Convert.ToInt16(items[4]);
			entry.playerName = items[5];
			entry.firstRun = Convert.ToInt16(items[6]);
			entry.devideId = items [7];
			entry.starNumber = Convert.ToDouble (items [8]);
			entry.soLanVeNhat = Convert.ToDouble (items [9]);
			entry.soLanThangLienTiep = Convert.ToDouble (items [10]);
			entry.soLanThuaLienTiep = Convert.ToDouble (items [11]);
			entry.soLanChatHeo = Convert.ToDouble (items [12]);
			entry.soLanCongLienTiep = Convert.ToDouble (items [13]);
			entry.soLanChatHeoToc = Convert.ToDouble (items [14]);
			entry.soVanBaiDaChoi = Convert.ToDouble (items [15]);
			entry.soTienDaNap = Convert.ToDouble (items [16]);


			// Only "GPv3" carries a play-time field. A negative value is clamped to zero.
			if (items [0].Equals ("GPv3")) {
				double milsecondsPlayed = double.Parse (items [17]);
				entry.mPlayingTime = TimeSpan.FromMilliseconds (milsecondsPlayed > 0 ? milsecondsPlayed : 0);
			} else {
				entry.mPlayingTime = new TimeSpan ();
			}

			// The trailing "-" leaves an empty last piece, and Convert.ToInt16("") throws. The
			// empty catch ends the loop there, so "3-14-" keeps 3 and 14. Any bad piece likewise
			// drops itself and everything after it.
			if (items.Length >= 19) {
				string listAches = items [18];
				string[] achs = listAches.Split ('-');
				try {
					foreach(String i in achs) {
						entry.listAch.Add (Convert.ToInt16(i));
					}
				} catch (Exception) {
					
				}
			}

			// Starting point for the session time added by TotalPlayingTime.
			entry.mLoadedTime = DateTime.Now;
			return entry;
		}

		/// <summary>
		/// Reading Dirty also compares the fields with ZPlayerPrefs, so a chip or name change made
		/// elsewhere marks progress as needing a save.
		/// </summary>
		public bool Dirty {
			get { 
				CheckDirtyPlayerPrefs ();
				return mDirty;
			}
			set { mDirty = value; }
		}
		private bool mDirty = false;

		private void CheckDirtyPlayerPrefs() {
			if (ZPlayerPrefs.GetLong("chipPlayer") != playerChip
				|| ZPlayerPrefs.GetFloat ("timeWatchVideo") != (float)timeWatch
				|| ZPlayerPrefs.GetFloat ("timePlayer") != (float)timePlay
				|| ZPlayerPrefs.GetInt ("nameAvatar") != nameAvatar
				|| ZPlayerPrefs.GetString ("playerName") != playerName
				|| ZPlayerPrefs.GetFloat ("soTienNapCard") != (float)soTienDaNap
				|| UnityEngine.PlayerPrefs.GetInt ("first_run") != firstRun
			) {
				mDirty = true;
			}
		}

		/// <summary>
		/// Saves right away, and only when the value actually changes.
		/// </summary>
		public void SetSoLanVeNhat (int s)
		{
			if (soLanVeNhat != s) {
				soLanVeNhat = s;
				this.SaveToDisk ();
			}
		}

		public int SoNgoiSao {
			get{ return (int)starNumber;}
		}

		public int SoVanThangLienTiep {
			get{ return (int)soLanThangLienTiep;}
		}

		public int SoVanThuaLienTiep {
			get{ return (int)soLanThuaLienTiep;}
		}

		public int SoVanThang {
			get{ return (int)soLanVeNhat;}
		}

		public int SoLanChatHeo {
			get{ return (int)soLanChatHeo;}
		}

		/// <summary>
		/// The float is truncated before the integer division, so a stored 3599.9 gives 3599 / 60 =
		/// 59.
		/// </summary>
		public int SoPhutChoi {
			get{ return (int)ZPlayerPrefs.GetFloat ("timePlayer") / 60;}
		}

		public int SoLanCongLienTiep {
			get{ return (int)soLanCongLienTiep;}
		}

		public int SoLanChatHeoDen {
			get{ return (int)soLanChatHeoToc;}
		}

		public int SoVanBaiDaChoi {
			get{ return (int)soVanBaiDaChoi;}
		}

		/// <summary>
		/// Reads the ZPlayerPrefs key directly rather than the field.
		/// </summary>
		public double SoTienDaNap {
			get{ return ZPlayerPrefs.GetFloat ("soTienNapCard");}
		}

		/// <summary>
		/// Refreshes the chip field, then divides as longs, so only whole billions count:
		/// 2,500,000,000 gives 2.
		/// </summary>
		public double SoTyHienTai {
			get{ 
				playerChip = ZPlayerPrefs.GetLong("chipPlayer");
				return playerChip/1000000000;
			}
		}
	}
}
