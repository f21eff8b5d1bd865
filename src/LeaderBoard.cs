/*
 * Holds one leaderboard entry's player data and mirrors it onto a row object in the scene. Every
 * property setter stores a changed value and reports the change by name, but the report only
 * reaches the UI once MyObject is set. Assigning MyObject replays every change, so a reused row is
 * filled at once and then shown. SwitchLeader swaps player data between two entries while each
 * keeps its own row and rank, so both rows redraw in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class LeaderBoard
{
	/// <summary>
	/// Never changed in this class; it is only copied into each LeaderEventArgs.
	/// </summary>
	private TypeLeader type = TypeLeader.Top;

	/// <summary>
	/// Starts with -1 chips and rank, empty strings and no row, so nothing is drawn until MyObject
	/// is assigned.
	/// </summary>
	public LeaderBoard()
	{
		chipPlayer = -1;
		rank = -1;
		displayName = String.Empty;
		userId = String.Empty;
		status = String.Empty;
		avatar = null;
		MyObject = null;
	}

	/// <summary>
	/// Copies player data and fetches the sprite from AvatarID; rank and row are not copied, and
	/// with MyObject still null these setters draw nothing.
	/// </summary>
	public LeaderBoard(LeaderBoard newLead)
	{
		ChipPlayer = newLead.ChipPlayer;
		DisplayName = newLead.DisplayName;
		UserId = newLead.UserId;
		Status = newLead.Status;
		AvatarID = newLead.AvatarID;
		Avatar = AvatarSprites.GetSprite(AvatarID);
	}

	#region Properties

	public int AvatarID
	{
		get { return avatarID; }
		set
		{
			// Every setter compares first, so assigning an equal value raises no redraw.
			if (avatarID != value) {
				avatarID = value;
				OnLeaderChange(new LeaderEventArgs(rank, "avatarID", type));
			}
		}
	}

	private int avatarID;

	public long ChipPlayer
	{
		get { return chipPlayer; }
		set
		{
			if (chipPlayer != value) {
				chipPlayer = value;
				OnLeaderChange(new LeaderEventArgs(rank, "chipPlayer", type));
			}
		}
	}

	public string DisplayName
	{
		get { return displayName; }
		set
		{
			if (displayName != value) {
				displayName = value;
				OnLeaderChange(new LeaderEventArgs(rank, "displayName", type));
			}
		}
	}

	public string UserId
	{
		get { return userId; }
		set
		{
			if (userId != value) {
				userId = value;
				OnLeaderChange(new LeaderEventArgs(rank, "userId", type));
			}
		}
	}

	public Sprite Avatar
	{
		get { return avatar; }
		set
		{
			if (avatar != value) {
				avatar = value;
				OnLeaderChange(new LeaderEventArgs(rank, "avatar", type));
			}
		}
	}

	public int Rank
	{
		get { return rank; }
		set
		{
			if (rank != value) {
				rank = value;
				OnLeaderChange(new LeaderEventArgs(rank, "rank", type));
			}
		}
	}

	public string Status
	{
		get { return status; }
		set
		{
			if (status != value) {
				status = value;
				OnLeaderChange(new LeaderEventArgs(rank, "status", type));
			}
		}
	}

	/// <summary>
	/// A new non-null row gets all seven change names replayed so every text and the avatar are
	/// written before the row is activated; assigning null or the same row does nothing more.
	/// </summary>
	public GameObject MyObject
	{
		get { return myObject; }
		set
		{
			if (myObject != value) {
				myObject = value;
				if (value != null) {
					OnLeaderChange(new LeaderEventArgs(rank, "rank", type));
					OnLeaderChange(new LeaderEventArgs(rank, "status", type));
					OnLeaderChange(new LeaderEventArgs(rank, "avatarID", type));
					OnLeaderChange(new LeaderEventArgs(rank, "avatar", type));
					OnLeaderChange(new LeaderEventArgs(rank, "userId", type));
					OnLeaderChange(new LeaderEventArgs(rank, "displayName", type));
					OnLeaderChange(new LeaderEventArgs(rank, "chipPlayer", type));
					value.SetActive(true);
				}
			}
		}
	}

	private int rank;
	private long chipPlayer;
	private string displayName;
	private string userId;
	private string status;
	private Sprite avatar;
	private GameObject myObject;

	#endregion

	#region Event Handler
	/// <summary>
	/// Swaps chips, name, id, status and avatar through the setters so both rows redraw, while rank
	/// and MyObject stay with each entry. The old values are captured first because this entry's
	/// setters overwrite them before newLead receives them. Sprites are fetched again from the
	/// swapped AvatarID rather than swapped.
	/// </summary>
	public void SwitchLeader(LeaderBoard newLead) 
	{
		var chipPlayer = this.ChipPlayer;
		var displayName = this.DisplayName;
		var userId = this.UserId;
		var status = this.Status;
		var avatarID = this.AvatarID;
		var rank = this.rank;

		this.ChipPlayer = newLead.ChipPlayer;
		this.DisplayName = newLead.DisplayName;
		this.UserId = newLead.UserId;
		this.Status = newLead.Status;
		this.AvatarID = newLead.AvatarID;
		this.Avatar = AvatarSprites.GetSprite(this.AvatarID);

		newLead.ChipPlayer = chipPlayer;
		newLead.DisplayName = displayName;
		newLead.UserId = userId;
		newLead.Status = status;
		newLead.AvatarID = avatarID;
		newLead.Avatar = AvatarSprites.GetSprite(newLead.AvatarID);
	}

	/// <summary>
	/// Without a row the change is only stored; it is drawn later when MyObject is assigned.
	/// </summary>
	protected virtual void OnLeaderChange(LeaderEventArgs e) 
	{
		if (MyObject == null) {
			return;
		}

		this.l_LeaderChanged(this, e);
	}

	/// <summary>
	/// Looks up children of the row by name: TextXu, TextTen, TextStatus and Avatar must exist,
	/// while MyRank is optional and skipped when absent.
	/// </summary>
	private void l_LeaderChanged(object sender, LeaderEventArgs e) 
	{

		var rank = (int)e.Rank;
		var type = e.ChangeType;

		switch (type) 
		{
		// avatarID and userId write no text; the sprite is drawn through the avatar case.
		case "avatarID":
			break;

		// Chips show with group separators, such as 1234567 as 1,234,567 in an English culture;
		// the name line is rewritten too because its level label depends on chips.
		case "chipPlayer":
			MyObject.transform.Find("TextXu").GetComponent<Text>().text = ChipPlayer.ToString("N0");
			MyObject.transform.Find("TextTen").GetComponent<Text>().text = DisplayName + " - " + Config.LevelManager.MoneyToLevelName(ChipPlayer);
			break;

		case "displayName":
			MyObject.transform.Find("TextTen").GetComponent<Text>().text = DisplayName + " - " + Config.LevelManager.MoneyToLevelName(ChipPlayer);
			break;

		case "userId":
			break;

		// A non-empty status is wrapped in double quotes, so Hi shows as "Hi"; an empty one clears
		// the label.
		case "status":
			if (status != String.Empty) {
				MyObject.transform.Find("TextStatus").GetComponent<Text>().text = '"' + Status + '"';
			} else {
				MyObject.transform.Find("TextStatus").GetComponent<Text>().text = status;
			}
			break;

		case "rank":
			// Uses the rank carried in the event, the value at the moment of the change.
			var myRank = MyObject.transform.Find("MyRank");
			if (myRank != null) {
				myRank.GetComponent<Text>().text = rank.ToString();
			}
			break;

		case "avatar":
			MyObject.transform.Find("Avatar").GetComponent<Image>().sprite = Avatar;
			break;
		}
	}

	public event EventHandler<LeaderEventArgs> Change;
	#endregion
}

/// <summary>
/// Carries the name of the changed property, the entry's rank at that moment and its leaderboard
/// type; the constructor leaves Status unset.
/// </summary>
public class LeaderEventArgs : EventArgs
{
	public LeaderEventArgs(long rank, string type, TypeLeader leaderType)
	{
		Rank = rank;
		ChangeType = type;
		LeaderType = leaderType;
	}

	#region Properties
	public string ChangeType
	{ get; set; }

	public string Status
	{ get; set; }

	public long Rank
	{ get; set; }

	public TypeLeader LeaderType
	{ get; set; }
	#endregion
}
