/*
 * Runs automated test matches between the AI identifiers in _listAllAI and logs running totals of
 * coins, matches played and first places per AI. Start launches one coroutine that, for each
 * match, picks four seats, rebuilds the players with KhoiTaoNguoiChoiTest, then waits for an
 * EnviromentTest to finish playing. When the match ends it reads SoXuThayDoi and BangXepHang by
 * seat index and adds them to the per-AI dictionaries. All the statistics dictionaries share the
 * same keys and are reset when the coroutine begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour {
	private EnviromentTest _enviroment;

	public TienLen.KieuChoi kieuChoi;
	public KieuThiDau kieuThiDau;
	public enum KieuThiDau {
		Random, XacDinh
	}

	List<ThongTinNguoiChoi> _playerInfos = new List<ThongTinNguoiChoi>();
	private string[] _listAllAI = new string[] { "dollar", "dong", "franc" };
	private Dictionary<string, long> _listAIXu = new Dictionary<string, long>();
	private Dictionary<string, int> _soLanThiDauCuaAI = new Dictionary<string, int>();
	private Dictionary<string, int> _soLanVeNhatCuaAI = new Dictionary<string, int>();
	private Dictionary<string, int> _soLanVeNhiCuaAI = new Dictionary<string, int>();
	/// <summary>
	/// Outer key is the AI, inner key an opponent AI; the value sums the outer AI's coin change
	/// over matches against that opponent.
	/// </summary>
	private Dictionary<string, Dictionary<string, long>> _soXuDoiDau = new Dictionary<string, Dictionary<string, long>>();
	private ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 1L, 0, TienLen.KieuChoi.TruyenThong);
	public int SoVan_DinhDanh = 100, SoVan_AllRandom = 100;
	/// <summary>
	/// Held as a long because ten billion is beyond the range of int.
	/// </summary>
	private long SoTienKhoiTao = 10000000000;

  private void Start() {
    Application.runInBackground = true;
    // Both modes run the same coroutine and differ only in the match count and in how seats are
    // filled inside it.
    switch (kieuThiDau) {
      case KieuThiDau.XacDinh:
        StartCoroutine(ThiDauAll_Random(SoVan_DinhDanh));
        break;
      case KieuThiDau.Random:
        StartCoroutine(ThiDauAll_Random(SoVan_AllRandom));
        break;
    }
  }
  
  IEnumerator ThiDauAll_Random(int soVan) {
    foreach(string e in _listAllAI) {
      _listAIXu[e] = 0;
      _soLanThiDauCuaAI[e] = 0;
      _soLanVeNhatCuaAI[e] = 0;
			_soLanVeNhiCuaAI[e] = 0;
			_soXuDoiDau[e] = new Dictionary<string, long>();
			foreach(string k in _listAllAI) {
				_soXuDoiDau[e][k] = 0;
			}
    }
    for(int i = 0; i < soVan; i++) {
      string[] listAi = new string[4];
      List<string> tempList = new List<string>(_listAllAI);
      // In XacDinh mode seats cycle through the list, giving dollar, dong, franc, dollar. In
      // Random mode each seat is drawn independently, so one AI can take several seats.
      for(int l = 0; l < 4; l++) {
        if(kieuThiDau == KieuThiDau.XacDinh) listAi[l] = tempList[l % tempList.Count];
        else if(kieuThiDau == KieuThiDau.Random) {
          int index = Random.Range(0, tempList.Count);
          listAi[l] = tempList[index];
        }
        // An AI holding two seats is counted twice for the same match.
        _soLanThiDauCuaAI[listAi[l]]++;
      }
      KhoiTaoNguoiChoiTest();
      _enviroment = new EnviromentTest(_thongSoVanBai, _playerInfos, new List<string>(listAi));
      // Waits until the match coroutine finishes before reading its per-seat results.
      yield return StartCoroutine(_enviroment.DanhBai());
			for(int v = 0; v < 4; v++) {
				_listAIXu[listAi[v]] += _enviroment.SoXuThayDoi[v];
				if(_enviroment.BangXepHang[v] == 1) _soLanVeNhatCuaAI[listAi[v]]++;
				else if(_enviroment.BangXepHang[v] == 2) _soLanVeNhiCuaAI[listAi[v]]++;
				// The change is added once per opposing seat, so an opponent AI in two seats adds
				// this seat's change twice.
				for(int m = 0; m < 4; m++) {
					if(listAi[v] != listAi[m]) {
						_soXuDoiDau[listAi[v]][listAi[m]] += _enviroment.SoXuThayDoi[v];
					}
				}
      }
      // Each log line starts with the match index and is followed by one value per AI, in the
      // dictionary's enumeration order.
      string sThiDau = i.ToString();
      string sXu = i.ToString();
			string sVeNhat = i.ToString();
      foreach(KeyValuePair<string, long> w in _listAIXu) {
        sXu += " " + w.Value.ToString();
        sThiDau = sThiDau + " " + _soLanThiDauCuaAI[w.Key];
        sVeNhat = sVeNhat + " " + _soLanVeNhatCuaAI[w.Key];
        Debug.Log(w.Key);
      }
      Debug.Log(sThiDau + " / " + sXu + " / " + sVeNhat);
      Debug.Log("Done. " + i);
    }
  }

  /// <summary>
  /// Needs _enviroment already built and _playerInfos filled before it runs; it replays that same
  /// environment soVan times.
  /// </summary>
  private IEnumerator ThiDau(int soVan) {
    for(int i = 0; i < soVan; i++) {
      yield return StartCoroutine(_enviroment.DanhBai());
      Debug.Log(i + ". Xong!");
      for(int u = 0; u < _thongSoVanBai.SoNguoiChoi; u++) {
        Debug.Log(i + ". So xu nguoi choi: " + u + ":" + _playerInfos[u].Ten + " la: " + _playerInfos[u].SoXu);
      }
    }
  }

  /// <summary>
  /// Picks four distinct indices in the level's block of nine, [Level*9, Level*9+9), for example 0
  /// to 8 at level 0. The arrays are sized for at most four players.
  /// </summary>
  void KhoiTaoNguoiChoiTest() {
    
    int[] arrIndexName = new int[4] {0, 0, 0, 0};
    arrIndexName[0] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
    do {
      arrIndexName[1] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
    } while(arrIndexName[0] == arrIndexName[1]);
    do {
      arrIndexName[2] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
    } while(arrIndexName[2] == arrIndexName[1] || arrIndexName[2] == arrIndexName[0]);
    do {
      arrIndexName[3] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
    } while(arrIndexName[3] == arrIndexName[1] || arrIndexName[3] == arrIndexName[2] || arrIndexName[3] == arrIndexName[0]);
    for(int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++) {
      // An index past the end of the names list is replaced by one of the last nine entries.
      if(arrIndexName[i] >= Names.TiengViet.Length) arrIndexName[i] = Random.Range(Names.TiengViet.Length - 9, Names.TiengViet.Length);
      ThongTinNguoiChoi info = new ThongTinNguoiChoi(SoTienKhoiTao, Names.TiengViet[arrIndexName[i]], arrIndexName[i]);
      // The first call fills the list, and later calls overwrite it in place, so the list keeps
      // SoNguoiChoi entries.
      if(_playerInfos.Count == _thongSoVanBai.SoNguoiChoi) _playerInfos[i] = info;
      else _playerInfos.Add(info);
    }
  }

	void KhoiTaoNguoiChoiReal() {
    // Seat 0 is the real player, built from the saved chips, name and avatar index.
    _playerInfos.Add(new ThongTinNguoiChoi(ZPlayerPrefs.GetLong("chipPlayer"), ZPlayerPrefs.GetString("playerName"), ZPlayerPrefs.GetInt("nameAvatar")));
		int[] arrIndexName = new int[4] { 0, 0, 0, 0 };
		arrIndexName[1] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
		do {
			arrIndexName[2] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
		} while (arrIndexName[2] == arrIndexName[1]);
		do {
			arrIndexName[3] = Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
		} while (arrIndexName[3] == arrIndexName[1] || arrIndexName[3] == arrIndexName[2]);
		// Bot seats start at 1 and take their money from the level rather than a fixed amount. The
		// list is appended to and never cleared.
		for(int i = 1; i < _thongSoVanBai.SoNguoiChoi; i++) {
			if (arrIndexName[i] >= Names.TiengViet.Length) arrIndexName[i] = Random.Range(Names.TiengViet.Length - 9, Names.TiengViet.Length);
			_playerInfos.Add(new ThongTinNguoiChoi(Config.LevelManager.RandomMoneyAtLevel(_thongSoVanBai.Level), Names.TiengViet[arrIndexName[i]], arrIndexName[i]));
		}
  }
}
