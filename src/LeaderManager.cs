/*
 * Shows two leaderboards taken from FirebaseManager: index 0 uses ListLeaderMy and index 1 uses
 * ListLeaderTop. It gives each board 101 row objects, highlights the row whose user id equals this
 * device's id, and scrolls that row into view. Awake links each LeaderBoard entry to a row.
 * ScrollInvoke finds the player's position among visible rows, SetUpRankScroll turns that position
 * into a scroll ratio, and MoveScroll2MyRank applies both boards' ratios after a delay. A
 * TypeLeader value, cast to int, selects the board.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderManager : MonoBehaviour {

	public Text myRankRange;
	private GameObject[] myRankObj = new GameObject[2];

	public ScrollRect[] listRankScroll;

	private List<LeaderBoard>[] leaders = new List<LeaderBoard>[2];
	public GameObject connectRequirement;
	public GameObject[] contentGrid;

	private ObscuredString uniqueId;

	/// <summary>
	/// Scroll target per board as a fraction measured from the top, where 0.001 means the top.
	/// </summary>
	private float[] _valueToMyRank = {0.001f,0.001f};

	GameObject[][] rankObject = new GameObject[2][];

	/// <summary>
	/// Searches the scene on every access and returns null when no LeaderManager exists.
	/// </summary>
	public static LeaderManager Instance {
		get { return FindObjectOfType<LeaderManager>();}
	}
		
	/// <summary>
	/// The lists must be fetched before LoadRankObjects links rows. uniqueId is what ScrollInvoke
	/// compares against each entry's UserId.
	/// </summary>
	void Awake(){
		leaders [0] = Singleton<FirebaseManager>.Instance.ListLeaderMy;
		leaders [1] = Singleton<FirebaseManager>.Instance.ListLeaderTop;
		LoadRankObjects ();
		uniqueId = DeviceUniqueIdentifier.Id;
	}

	private void LoadRankObjects(){
		for (int i = 0; i < 2; i++) {
			// Pads each list to 102 entries so positions 0–100 always have an entry to link.
			while (leaders [i].Count <= 101) {
				leaders [i].Add (new LeaderBoard ());
			}
			rankObject [i] = new GameObject[101];
			//First 3 element already in gridCotent when play
			for (int j = 1; j <= 3; j++) {
				rankObject[i][j-1] = contentGrid [i].transform.Find ("Rank" + j).gameObject;
				leaders [i] [j - 1].MyObject = rankObject[i][j - 1];
				if (leaders [i] [j - 1].UserId == string.Empty) {
					rankObject[i][j - 1].SetActive (false);
				} else {
					rankObject[i][j - 1].SetActive (true);
				}
			}
			// Rows 4–101 are created from the Resources prefab "Prefab/Rank". Passing false to
			// SetParent keeps the local layout values, so the grid places them.
			for (int j = 4; j <= 101; j++) {
				GameObject loadedPrefab = Resources.Load<GameObject>("Prefab/Rank");
				rankObject [i] [j - 1] = Instantiate<GameObject> (loadedPrefab);
				rankObject [i] [j - 1].transform.SetParent (contentGrid [i].transform, false);
				leaders [i] [j - 1].MyObject = rankObject [i] [j - 1];
				if (leaders [i] [j - 1].UserId == string.Empty) {
					rankObject [i] [j - 1].SetActive (false);
				} else {
					rankObject [i] [j - 1].SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Hides every linked row, clears the highlight and resets the scroll target to the top.
	/// </summary>
	public void ClearOfflineLeader(TypeLeader typeLeader){
		int index = (int)typeLeader;
		if(leaders[index] == null) {
			return;
		}
		for (int i = 0; i < leaders[index].Count; i++) {
			if (leaders [index] [i] != null && leaders [index] [i].MyObject != null) {
				leaders [index] [i].MyObject.SetActive (false);
			}
		}
		if (myRankObj [index] != null) {
			myRankObj [index].GetComponent<Image> ().color = Color.white;
		}
		_valueToMyRank [index] = 0.001f;
	}

	/// <summary>
	/// A negative start is shown as 0, and the range spans 100 places: a start of 200 shows
	/// "(200-299)".
	/// </summary>
	public void SetupMyRankRange() {
		int startRank = Singleton<FirebaseManager>.Instance.MyRankStart < 0 ? 0 : Singleton<FirebaseManager>.Instance.MyRankStart;
		myRankRange.text = "(" + startRank + "-" + (startRank + 99) + ")";
	}

	public void TurnOnline(TypeLeader typeLeader) {
		connectRequirement.SetActive (false);
		contentGrid [(int)typeLeader].SetActive (true);
	}


	public void SetUpRankScroll(TypeLeader typeLeader) {
		ScrollInvoke (typeLeader);
		Debug.Log ("Scroll my rank: " + Singleton<FirebaseManager>.Instance.MyRankStart + " type: " + typeLeader);
	}

	//Search my rank from leaders have value
	//Set rank of this refer to scroll
	//Each type must reset if scroll reset
	public void ScrollInvoke(TypeLeader typeLeader){
		// Only active rows are counted, so idxRank is the player's position among visible rows. If
		// the device id is not found, idxRank stays 0 and the board scrolls to the top.
		int withoutRankFrom = -1;
		int idxRank = 0;
		int idxLeader = (int)typeLeader;
		if (myRankObj [idxLeader] != null) {
			myRankObj [idxLeader].GetComponent<Image> ().color = Color.white;
		}
		int validLeaderIdx = 0;
		for (int i = 0; i < leaders [idxLeader].Count; i++) {
			if (leaders [idxLeader] [i].MyObject != null && leaders [idxLeader] [i].MyObject.activeSelf) {
				if (withoutRankFrom == -1) {
					withoutRankFrom = leaders [idxLeader] [i].Rank;
				}
				if (uniqueId == leaders [idxLeader] [i].UserId) {
					myRankObj [idxLeader] = leaders [idxLeader] [i].MyObject;
					Image img = myRankObj [idxLeader].GetComponent<Image> ();
					if (img == null) {
						img = myRankObj [idxLeader].AddComponent<Image> ();
					}
					img.color = Const.MauDoXepHang;
					idxRank = validLeaderIdx;
				}
				validLeaderIdx++;
			}
		}
		SetUpRankScroll (idxRank, validLeaderIdx, typeLeader);
	}

	/// <summary>
	/// Positions 0–3 go to the top, and the last two go to the bottom. Otherwise the ratio is
	/// position over total minus one: position 50 of 101 rows gives 50 / 100 = 0.5.
	/// </summary>
	public void SetUpRankScroll(int indexRank, int totalRank, TypeLeader typeLeader) {
		float val = 0.001f;
		int idx = (int)typeLeader;
		if (indexRank <= 3) {
			val = 0.001f;
		} else if (indexRank >= totalRank - 2) {
			val = 0.999f;
		}
		else {
			val = (float)indexRank / (float)(totalRank - 1);
		}
		_valueToMyRank [idx] = val;
		// Invoke looks the method up by its name string, so renaming MoveScroll2MyRank stops the
		// scroll without a compile error.
		Invoke ("MoveScroll2MyRank", 0.2f);
		Debug.Log ("My rank index: " + indexRank + " length: " + totalRank + " ratio: " + val);
	}

	/// <summary>
	/// verticalNormalizedPosition is 1 at the top, hence 1 minus the ratio. Both boards are moved
	/// on every call.
	/// </summary>
	void MoveScroll2MyRank() {
		for (int i = 0; i < 2; i++) {
			listRankScroll [i].verticalNormalizedPosition = 1 - _valueToMyRank [i];
			Debug.Log ("Move name: " + listRankScroll [i].name + " to: " + _valueToMyRank [i]);
		}
	}
}
