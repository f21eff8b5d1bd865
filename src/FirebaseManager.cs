using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
#if UNITY_EDITOR
using Firebase.Unity.Editor;
#endif
using Firebase;
using Firebase.Auth;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Database;
using CodeStage.AntiCheat.ObscuredTypes;
using TienLen.NgonNgu;

public class FirebaseManager : Singleton<FirebaseManager> {
	protected Firebase.Auth.FirebaseAuth auth;
	private Firebase.Auth.FirebaseAuth otherAuth;

	private const int kMaxLogSize = 16382;
	private bool fetchingToken = false;
	protected Dictionary<string, Firebase.Auth.FirebaseUser> userByAuth =
new Dictionary<string, Firebase.Auth.FirebaseUser>();

	protected string displayName = "";
	private string logText = "";
	private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

	private AppOptions otherAuthOptions = new AppOptions {
		ApiKey = "",
		AppId = "",
		ProjectId = "",
	};

	private DatabaseReference db;
	[NonSerialized]
	public List<LeaderBoard> ListLeaderTop = new List<LeaderBoard>();
	[NonSerialized]
	public List<LeaderBoard> ListLeaderMy = new List<LeaderBoard>();

	private const int NumberLeader = 100;

	DatabaseReference refMyRank;
	private int myRankStart = -1;
	private int rankStart;

	private ObscuredBool continueLoadTopRank_Last = false;
	private ObscuredBool continueLoadMyRank_Last = false;

	private ObscuredBool continueLoadTopRank_First = false;
	private ObscuredBool continueLoadMyRank_First = false;

	private ObscuredBool forceBreakOldMyFirst = false;
	private ObscuredBool forceBreakOldMyLast = false;

	private ObscuredBool runningCoroutineMyFirst = false;
	private ObscuredBool runningCoroutineMyLast = false;

	private ObscuredBool forceBreakOldTop = false;

	private ObscuredBool loadingMyRankAround = true;
	private ObscuredBool loadingTopRankAround = true;

	private List<Query> myRankRef = new List<Query>();
	private List<Query> topRankRef = new List<Query>();

	private int rankOfMy = -1;

	bool[] OnlineRank = { true, true };

	[NonSerialized]
	public int[] LeaderRankCount = new int[2] { 0, 0 };
	[NonSerialized]
	public int[] MaxLeaderRankCount = new int[2] { 0, 0 };

	private ObscuredInt avatar = 0;
	private ObscuredString username = string.Empty;
	private ObscuredString uniqueId = string.Empty;

	public void Awake() {
		StartCoroutine(CheckAndFixDependencis());
		SceneManager.sceneLoaded += OnLoadNewLevel;
		DontDestroyOnLoad(this);
	}
	IEnumerator CheckAndFixDependencis() {
		dependencyStatus = FirebaseApp.CheckDependencies();
		while (dependencyStatus != DependencyStatus.Available) {
			bool taskDone = false;
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = task.Result;
				if (dependencyStatus == DependencyStatus.Available) {
					taskDone = true;
				}
			});
			yield return new WaitUntil(() => taskDone);
		}
		InitializeFirebase();
		CheckUpdateVersion();
		yield return new WaitUntil(() => auth != null && auth.CurrentUser != null);
		UserSetData();
		SaveMatch();
	}

	// Initialize the Firebase Flatform.
	private void InitializeFirebase() {
		Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance,
			"https://YOUR-FIREBASE-PROJECT.firebaseio.com/");
		DebugLog("Setting up Firebase Auth");
		auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
		uniqueId = DeviceUniqueIdentifier.Id;
		SigninAnonymouslyAsync();
	}

	IEnumerator WaitUntilDependenAvailable() {
		yield return new WaitUntil(() => dependencyStatus == DependencyStatus.Available);
	}

	public Task CreateAccountEmail(string email, string password, Action success = null, Action fail = null) {
		return auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task => {
			if (task.IsCanceled) {
				if (fail != null) {
					fail();
				}
				return;
			}
			if (task.IsFaulted) {
				if (fail != null) {
					fail();
				}
				return;
			}
			// Firebase user has been created.
			Firebase.Auth.FirebaseUser user = task.Result;
			UserProfile profile = new UserProfile();
			profile.DisplayName = ZPlayerPrefs.GetString("playerName");
			user.UpdateUserProfileAsync(profile);
			if (success != null) {
				success();
			}
			user.SendEmailVerificationAsync().ContinueWith(verifyTask => {

				if (task.IsCompleted) {
				}
			});
			auth.SignOut();
			SigninAnonymouslyAsync();
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}

	// Sign in with email.
	public Task SigninAsync(string email, string password, Action success = null, Action fail = null) {
		DebugLog(String.Format("Attempting to sign in as {0}...", email));
		LinkWithCredential(email, password);
		return auth.SignInWithEmailAndPasswordAsync(email, password)
		  .ContinueWith(task => {
			  HandleSigninResult(task);
			  if (task.IsCanceled) {
				  if (fail != null) {
					  fail();
				  }
				  return;
			  }
			  if (task.IsFaulted) {
				  if (fail != null) {
					  fail();
				  }
				  return;
			  }
			  Firebase.Auth.FirebaseUser user = task.Result;
			  if (user.IsEmailVerified) {
				  if (success != null) {
					  success();
				  }
				  ZPlayerPrefs.SetString("fireBaseId", user.UserId);
				  ZPlayerPrefs.Save();
				  UserProfile profile = new UserProfile();
				  profile.DisplayName = ZPlayerPrefs.GetString("playerName");
				  user.UpdateUserProfileAsync(profile);
				  Debug.LogFormat("Firebase user created successfully: {0} ({1})",
					 user.DisplayName, user.UserId);
			  } else {
				  user.SendEmailVerificationAsync().ContinueWith(verifyTask => {
					  if (task.IsCompleted) {
					  }
				  });
				  NotiBoard.OpenNoti(NgonNguFactory.Instance.LoginVerifyEmail, NgonNguFactory.Instance.Signin);
				  auth.SignOut();
				  SigninAnonymouslyAsync();
				  return;
			  }
		  }, TaskScheduler.FromCurrentSynchronizationContext());
	}

	// Sign in with an email credential.
	public Task SigninWithCredentialAsync(string email, string password) {
		DebugLog(String.Format("Attempting to sign in as {0}...", email));
		Credential credential = EmailAuthProvider.GetCredential(email, password);
		return auth.SignInWithCredentialAsync(credential).ContinueWith(HandleSigninResult, TaskScheduler.FromCurrentSynchronizationContext());
	}

	// Sign in anonymously.
	public Task SigninAnonymouslyAsync() {
		DebugLog("Attempting to sign anonymously...");
		return auth.SignInAnonymouslyAsync().ContinueWith(HandleSigninResult, TaskScheduler.FromCurrentSynchronizationContext());
	}

	// Track ID token changes.
	private void IdTokenChanged(object sender, System.EventArgs eventArgs) {
		Firebase.Auth.FirebaseAuth senderAuth = sender as Firebase.Auth.FirebaseAuth;
		if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken) {
			senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
			  task => DebugLog(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
		}
	}

	void DisplayDetailedUserInfo(Firebase.Auth.FirebaseUser user, int indentLevel) {
		DisplayUserInfo(user, indentLevel);
		DebugLog("  Anonymous: " + user.IsAnonymous);
		DebugLog("  Email Verified: " + user.IsEmailVerified);
		var providerDataList = new List<Firebase.Auth.IUserInfo>(user.ProviderData);
		if (providerDataList.Count > 0) {
			DebugLog("  Provider Data:");
			foreach (var providerData in user.ProviderData) {
				DisplayUserInfo(providerData, indentLevel + 1);
			}
		}
	}

	// Display a more detailed view of a FirebaseUserInfo.
	void DisplayUserInfo(Firebase.Auth.IUserInfo userInfo, int indentLevel) {
		string indent = new String(' ', indentLevel * 2);
		var userProperties = new Dictionary<string, string> {
		  {"Display Name", userInfo.DisplayName},
		  {"Email", userInfo.Email},
		  {"Photo URL", userInfo.PhotoUrl != null ? userInfo.PhotoUrl.ToString() : null},
		  {"Provider ID", userInfo.ProviderId},
		  {"User ID", userInfo.UserId}
		};
		foreach (var property in userProperties) {
			if (!String.IsNullOrEmpty(property.Value)) {
				DebugLog(String.Format("{0}{1}: {2}", indent, property.Key, property.Value));
			}
		}
	}

	void HandleSigninResult(Task<Firebase.Auth.FirebaseUser> authTask) {
		LogTaskCompletion(authTask, "Sign-in");
		if (authTask.Status == TaskStatus.RanToCompletion) {
			DatabaseReference refUniqueId = FirebaseDatabase.DefaultInstance.
				GetReference("users" + "/" + uniqueId);
			if (auth != null && !auth.CurrentUser.IsAnonymous) {
				refUniqueId.Child("email").SetValueAsync(auth.CurrentUser.Email);
			}
			UniqueIDReset();
		}
	}
	private void InitFirst() {
		DeleteOldLeader(TypeLeader.MyRank);
		DeleteOldLeader(TypeLeader.Top);
		UserSetData();
	}

	private void UserSetData() {
		DatabaseReference refUsers = FirebaseDatabase.DefaultInstance.
				GetReference("users" + "/" + uniqueId);
		DatabaseReference refLeaders = FirebaseDatabase.DefaultInstance.
			GetReference("leaders" + "/" + uniqueId);
		refUsers.Child("currentDevice").SetValueAsync(SystemInfo.deviceUniqueIdentifier);
		Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
		childUpdates["name"] = ZPlayerPrefs.GetString("playerName");
		childUpdates["avatar"] = ZPlayerPrefs.GetInt("nameAvatar");
		childUpdates["status"] = ZPlayerPrefs.GetString("status");
		childUpdates["chip"] = ZPlayerPrefs.GetLong("chipPlayer");
		refLeaders.UpdateChildrenAsync(childUpdates).ContinueWith(snap => {
			return;
		});
		Dictionary<string, System.Object> childUpdatesLocation = new Dictionary<string, System.Object>();
		childUpdatesLocation["country"] = ZPlayerPrefs.GetString("country");
		childUpdatesLocation["flag"] = ZPlayerPrefs.GetString("flag");
		childUpdatesLocation["city"] = ZPlayerPrefs.GetString("city");
		childUpdates["location"] = childUpdatesLocation;
		refUsers.UpdateChildrenAsync(childUpdates);
	}

	private void UniqueIDReset() {
		if (auth.CurrentUser.IsAnonymous == false) {
			DatabaseReference refUniqueId = FirebaseDatabase.DefaultInstance.
				GetReference("users" + "/" + auth.CurrentUser.UserId).
				Child("uniqueId");
			refUniqueId.GetValueAsync().ContinueWith(snapShot => {
				if (snapShot.Result.Exists == false) {
					Query queryUniqueId = FirebaseDatabase.DefaultInstance.GetReference("users/{userId}")
																		 .EqualTo(uniqueId, "uniqueId").
																		 LimitToFirst(1);
					queryUniqueId.GetValueAsync().ContinueWith(snap => {
						if (snap.Result.Exists) {
							((Query)snap.Result.Reference.Parent.Child("email")).GetValueAsync().ContinueWith(emailSnap => {
								return;
							});
						} else {
							refUniqueId.SetValueAsync((string)uniqueId);
						}
					});
				} else if (snapShot.Result.Value.ToString() == uniqueId) {
					NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.ChooseSyncFromAccountOrDevice, NgonNguFactory.Instance.Device,
						NgonNguFactory.Instance.Account, NgonNguFactory.Instance.Alert,
						() => {
						},
						() => {
						});
				} else {
					NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.LoadAccountData, NgonNguFactory.Instance.Delete,
						NgonNguFactory.Instance.Cancel, NgonNguFactory.Instance.Alert,
					() => {
						DeviceUniqueIdentifier.LoadIdFromFirebase(snapShot.Result.Value.ToString());
					},
					() => {
						auth.SignOut();
						SigninAnonymouslyAsync();
					}
					);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		} else {
			DeviceUniqueIdentifier.SignOutReset();
		}
	}

	void LinkWithCredential(String email, string password) {
		if (auth.CurrentUser == null) {
			DebugLog("Not signed in, unable to link credential to user.");
			return;
		}
		DebugLog("Attempting to link credential to user...");
		Credential credential = EmailAuthProvider.GetCredential(email, password);
		auth.CurrentUser.LinkWithCredentialAsync(credential)
		  .ContinueWith(HandleLinkCredential);
	}

	public void ReloadUser() {
		if (auth.CurrentUser == null) {
			DebugLog("Not signed in, unable to reload user.");
			return;
		}
		DebugLog("Reload User Data");
		auth.CurrentUser.ReloadAsync().ContinueWith(HandleReloadUser);
	}

	void HandleReloadUser(Task authTask) {
		if (LogTaskCompletion(authTask, "Reload")) {
			DisplayDetailedUserInfo(auth.CurrentUser, 1);
		}
	}

	void GetUserInfo() {
		if (auth.CurrentUser == null) {
			DebugLog("Not signed in, unable to get info.");
		} else {
			DebugLog("Current user info:");
			DisplayDetailedUserInfo(auth.CurrentUser, 1);
		}
	}

	public void GetUserToken() {
		if (auth.CurrentUser == null) {
			DebugLog("Not signed in, unable to get token.");
			return;
		}
		DebugLog("Fetching user token");
		fetchingToken = true;
		auth.CurrentUser.TokenAsync(false).ContinueWith(HandleGetUserToken);
	}

	void HandleGetUserToken(Task<string> authTask) {
		fetchingToken = false;
		if (LogTaskCompletion(authTask, "User token fetch")) {
			DebugLog("Token = [redacted]");
		}
	}

	void HandleLinkCredential(Task authTask) {
		if (LogTaskCompletion(authTask, "Link Credential")) {
			DisplayDetailedUserInfo(auth.CurrentUser, 1);
		}
	}

	Task HandleCreateUserAsync(Task<Firebase.Auth.FirebaseUser> authTask, string newDisplayName = null) {
		if (LogTaskCompletion(authTask, "User Creation")) {
			if (auth.CurrentUser != null) {
				DebugLog(String.Format("User Info: {0}  {1}", auth.CurrentUser.Email, auth.CurrentUser.ProviderId));
				return UpdateUserProfileAsync(newDisplayName: newDisplayName);
			}
		}
		// Nothing to update, so just return a completed Task.
		return Task.FromResult(0);
	}

	public Task UpdateUserProfileAsync(string newDisplayName = null) {
		if (auth.CurrentUser == null) {
			DebugLog("Not signed in, unable to update user profile");
			return Task.FromResult(0);
		}
		displayName = newDisplayName ?? displayName;
		DebugLog("Updating user profile");

		Firebase.Auth.FirebaseUser user = auth.CurrentUser;
		return user.UpdateUserProfileAsync(new UserProfile {
			DisplayName = displayName,
			PhotoUrl = auth.CurrentUser.PhotoUrl,
		}).ContinueWith(HandleUpdateUserProfile);
	}

	void HandleUpdateUserProfile(Task authTask) {
		if (LogTaskCompletion(authTask, "User profile")) {
			DisplayDetailedUserInfo(auth.CurrentUser, 1);
		}
	}

	// Log the result of the specified task, returning true if the task
	// completed successfully, false otherwise.
	bool LogTaskCompletion(Task task, string operation) {
		bool complete = false;
		if (task.IsCanceled) {
			DebugLog(operation + " canceled.");
		} else if (task.IsFaulted) {
			DebugLog(operation + " encounted an error.");
			foreach (Exception exception in task.Exception.Flatten().InnerExceptions) {
				string authErrorCode = "";
				Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
				if (firebaseEx != null) {
					authErrorCode = String.Format("AuthError.{0}: ",
					  ((Firebase.Auth.AuthError)firebaseEx.ErrorCode).ToString());
				}
				DebugLog(authErrorCode + exception.ToString());
			}
		} else if (task.IsCompleted) {
			DebugLog(operation + " completed");
			complete = true;
		}
		return complete;
	}
	//Listener Top leaderboard
	public void StartListenerLeaderboardTop() {
		if (SceneManager.GetActiveScene().buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		if (topRankRef.Count > 0) {
			for (int i = 0; i < topRankRef.Count; i++) {
				topRankRef[i].ValueChanged += GetTopLeaderboardHandle;
			}
			LeaderManager.Instance.TurnOnline(TypeLeader.Top);
			Invoke("SetOnTopScrollLoadRank", 1);
			return;
		}
		int currentRank = 0;
		int endLoad = 10;
		if (rankOfMy <= NumberLeader) {
			endLoad = ((rankOfMy + 5) >= NumberLeader) ? NumberLeader : (rankOfMy + 5);
		}
		StartCoroutine(ListenerTop(currentRank, endLoad));
		StartCoroutine(ListenerTopRank_ScrollLast(currentRank, endLoad));
	}
	//Listener Rank leaderboard
	public void GetMyRankLeaderboard() {
		if (SceneManager.GetActiveScene().buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		if (refMyRank == null) {
			refMyRank = FirebaseDatabase.DefaultInstance.
				GetReference("leaders" + "/" + uniqueId).Child("rank");
			refMyRank.ValueChanged += MyRankChange;
		}
		if (myRankRef.Count > 0) {
			for (int i = 0; i < myRankRef.Count; i++) {
				myRankRef[i].ValueChanged += GetMyLeaderboardHandle;
			}
			LeaderManager.Instance.TurnOnline(TypeLeader.MyRank);
			Invoke("SetOnMyScrollLoadRank", 1);
		}
	}
	//MyRank
	public void ContinueLoadTopRank_Last(bool b) {
		if (loadingTopRankAround)
			return;
		continueLoadTopRank_Last = b;
	}
	public void ContinueLoadTopRank_First(bool b) {
		if (loadingTopRankAround)
			return;
		continueLoadTopRank_First = b;
	}
	public void ContinueLoadMyRank_First(bool b) {
		if (loadingMyRankAround)
			return;
		continueLoadMyRank_First = b;
	}
	public void ContinueLoadMyRank_Last(bool b) {
		if (loadingMyRankAround)
			return;
		continueLoadMyRank_Last = b;
	}
	IEnumerator ListenerTop(int startLoad, int endLoad) {
		MaxLeaderRankCount[(int)TypeLeader.Top] = endLoad - startLoad;
		LeaderRankCount[(int)TypeLeader.Top] = 0;
		OnlineRank[(int)TypeLeader.Top] = true;
		for (int i = startLoad; i < endLoad; i++) {
			Query refRank = FirebaseDatabase.DefaultInstance.GetReference("leaders").OrderByChild("rank").
			StartAt(i, "rank").
			LimitToFirst(1);
			refRank.ValueChanged += GetTopLeaderboardHandle;
			topRankRef.Add(refRank);
			yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		}
	}
	protected IEnumerator ListenerTopRank_ScrollLast(int startLoad, int endLoad) {
		for (int i = endLoad; i < NumberLeader; i++) {
			if (i % 10 == 0) {
				continueLoadTopRank_Last = false;
				LeaderManager.Instance.SetUpRankScroll(i,
						MaxLeaderRankCount[(int)TypeLeader.Top], TypeLeader.Top);
			}
			yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
			yield return new WaitUntil(() => continueLoadTopRank_Last == true && SceneManager.GetActiveScene().buildIndex == (int)SceneType.PlayGame);
			if (MaxLeaderRankCount[(int)TypeLeader.Top] < NumberLeader) {
				MaxLeaderRankCount[(int)TypeLeader.Top]++;
			}
			Query refRank = FirebaseDatabase.DefaultInstance.GetReference("leaders").OrderByChild("rank").
			StartAt(i, "rank").
			LimitToFirst(1);
			refRank.ValueChanged += GetTopLeaderboardHandle;
			topRankRef.Add(refRank);
			OnlineRank[(int)TypeLeader.Top] = true;
		}
	}
	private void GetTopLeaderboardHandle(object sender, ValueChangedEventArgs e) {
		if (e.DatabaseError != null) {
			return;
		}
		if (SceneManager.GetActiveScene().buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		UnityEngine.Debug.Log("Received values for top leaders: " + e.Snapshot.GetRawJsonValue() + " - " + ListLeaderTop.Count);
		if (e.Snapshot != null && e.Snapshot.ChildrenCount > 0) {
			foreach (var childSnapshot in e.Snapshot.Children) {
				if (childSnapshot.Child("chip") == null ||
					childSnapshot.Child("chip").Value == null)
					return;
				if (childSnapshot.Child("rank").Exists) {
					int rank = int.Parse(childSnapshot.Child("rank").Value.ToString());
					SetLeaderFromSnap(ListLeaderTop, childSnapshot, rank, TypeLeader.Top);
					LeaderManager.Instance.TurnOnline(TypeLeader.Top);
				}
			}
		}
	}
	protected void MyRankChange(object sender, ValueChangedEventArgs e) {
		Scene scene = SceneManager.GetActiveScene();
		if (scene.buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		DataSnapshot snapshot = e.Snapshot;
		if (snapshot == null || !snapshot.Exists)
			return;
		if (rankOfMy == int.Parse(snapshot.Value.ToString()))
			return;
		rankStart = ((int.Parse(snapshot.Value.ToString()) - 1) / NumberLeader) * NumberLeader + 1;
		rankOfMy = int.Parse(snapshot.Value.ToString());
		OnlineRank[(int)TypeLeader.MyRank] = true;
		Scene activeScene = SceneManager.GetActiveScene();
		if (activeScene.buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		if (myRankRef.Count > 0) {
			if (runningCoroutineMyFirst) {
				forceBreakOldMyFirst = true;
			}
			if (runningCoroutineMyLast) {
				forceBreakOldMyLast = true;
			}
		}
		for (int i = 0; i < myRankRef.Count; i++) {
			myRankRef[i].ValueChanged -= GetMyLeaderboardHandle;
		}
		myRankRef.Clear();
		myRankStart = rankStart;
		LeaderManager.Instance.ClearOfflineLeader(TypeLeader.MyRank);
		LeaderManager.Instance.SetupMyRankRange();
		int currentRank = ((rankOfMy - 5) <= ((rankStart - 1))) ? (rankStart - 1) : (rankOfMy - 5);
		int nextRank = ((rankOfMy + 5) >= (rankStart + 99)) ? (rankStart + 99) : (rankOfMy + 5);
		MaxLeaderRankCount[(int)TypeLeader.MyRank] = nextRank - currentRank;
		LeaderRankCount[(int)TypeLeader.MyRank] = 0;
		loadingMyRankAround = true;
		StartCoroutine(ListenerMyRank(currentRank, nextRank));
		StartCoroutine(ListenerMyRank_ScrollFirst(currentRank, nextRank));
		StartCoroutine(ListenerMyRank_ScrollLast(currentRank, nextRank));
	}
	protected IEnumerator ListenerMyRank(int startLoad, int endLoad) {
		for (int i = startLoad; i < endLoad; i++) {
			Query refRank = FirebaseDatabase.DefaultInstance.GetReference("leaders").OrderByChild("rank").
			StartAt(i, "rank").
			LimitToFirst(1);
			refRank.ValueChanged += GetMyLeaderboardHandle;
			myRankRef.Add(refRank);
			yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		}
	}
	protected IEnumerator ListenerMyRank_ScrollFirst(int startLoad, int endLoad) {
		runningCoroutineMyFirst = true;
		yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		for (int i = startLoad - 1; i >= (rankStart - 1); i--) {
			if ((i + 1) % 10 == 0) {
				continueLoadMyRank_First = false;
				LeaderManager.Instance.SetUpRankScroll(0,
								MaxLeaderRankCount[(int)TypeLeader.MyRank], TypeLeader.MyRank);
			}
			yield return new WaitUntil(() =>
			(continueLoadMyRank_First == true || forceBreakOldMyFirst == true) && SceneManager.GetActiveScene().buildIndex == (int)SceneType.PlayGame);
			if (forceBreakOldMyFirst) {
				forceBreakOldMyFirst = false;
				yield break;
			}
			if (MaxLeaderRankCount[(int)TypeLeader.MyRank] < NumberLeader) {
				MaxLeaderRankCount[(int)TypeLeader.MyRank]++;
			}
			Query refRank = FirebaseDatabase.DefaultInstance.GetReference("leaders").
			OrderByChild("rank").StartAt(i, "rank").LimitToFirst(1);
			refRank.ValueChanged += GetMyLeaderboardHandle;
			myRankRef.Add(refRank);
			OnlineRank[(int)TypeLeader.MyRank] = true;
			yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		}
		runningCoroutineMyFirst = false;
	}
	protected IEnumerator ListenerMyRank_ScrollLast(int startLoad, int endLoad) {
		runningCoroutineMyLast = true;
		yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		for (int i = endLoad; i < (rankStart + 99); i++) {
			if (i % 10 == 0) {
				continueLoadMyRank_Last = false;
				LeaderManager.Instance.SetUpRankScroll(
					MaxLeaderRankCount[(int)TypeLeader.MyRank], MaxLeaderRankCount[(int)TypeLeader.MyRank], TypeLeader.MyRank);
			}
			yield return new WaitUntil(() =>
			(continueLoadMyRank_Last == true || forceBreakOldMyLast == true) && SceneManager.GetActiveScene().buildIndex == (int)SceneType.PlayGame);
			if (forceBreakOldMyLast) {
				forceBreakOldMyLast = false;
				yield break;
			}
			if (MaxLeaderRankCount[(int)TypeLeader.MyRank] < NumberLeader) {
				MaxLeaderRankCount[(int)TypeLeader.MyRank]++;
			}
			Query refRank = FirebaseDatabase.DefaultInstance.GetReference("leaders").
			OrderByChild("rank").StartAt(i, "rank").LimitToFirst(1);
			refRank.ValueChanged += GetMyLeaderboardHandle;
			myRankRef.Add(refRank);
			OnlineRank[(int)TypeLeader.MyRank] = true;
			yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
		}
		runningCoroutineMyLast = false;
	}
	protected void GetMyLeaderboardHandle(object sender, ValueChangedEventArgs e) {
		if (e.DatabaseError != null) {
			return;
		}
		if (SceneManager.GetActiveScene().buildIndex != (int)SceneType.PlayGame) {
			return;
		}
		if (e.Snapshot != null && e.Snapshot.ChildrenCount > 0) {
			foreach (var childSnapshot in e.Snapshot.Children) {
				if (childSnapshot.Child("chip") == null ||
					childSnapshot.Child("chip").Value == null)
					return;
				if (childSnapshot.Child("rank").Exists) {
					int rank = int.Parse(childSnapshot.Child("rank").Value.ToString()) - myRankStart + 1;
                    SetLeaderFromSnap(ListLeaderMy, childSnapshot, rank, TypeLeader.MyRank);
					LeaderManager.Instance.TurnOnline(TypeLeader.MyRank);
				}
			}
		}
	}
	private void SetLeaderFromSnap(List<LeaderBoard> listLeader, DataSnapshot childSnapshot, int rank, TypeLeader typeLeader) {
		if (rank < 1 || rank > NumberLeader) {
			return;
		}
		long chip = (childSnapshot.Child("chip").Exists == false) ?
					0 : (long)childSnapshot.Child("chip").Value;
		string displayName = (childSnapshot.Child("name").Exists == false) ?
					"" : childSnapshot.Child("name").Value.ToString();
		string status = (childSnapshot.Child("status").Exists == false) ?
					"" : childSnapshot.Child("status").Value.ToString();
		int avatarID = (childSnapshot.Child("avatar").Exists == false) ?
					0 : int.Parse(childSnapshot.Child("avatar").Value.ToString());
		int indexLeader = (int)typeLeader;
		bool sameID = false;
		foreach (LeaderBoard l in listLeader) {
			if (l.UserId == childSnapshot.Key &&
			 l.MyObject != null && (l.MyObject.activeSelf)) {
				sameID = true;
				l.DisplayName = displayName;
				l.Status = status;
				l.ChipPlayer = chip;
				l.AvatarID = avatarID;
				l.Avatar = AvatarSprites.GetSprite(l.AvatarID);
				if (childSnapshot.Key == uniqueId) {
					LeaderManager.Instance.SetUpRankScroll(typeLeader);
				}
				ChangeRankOffline(listLeader, typeLeader);
				break;
			}
		}

		if (sameID == false) {
			LeaderRankCount[indexLeader]++;
			listLeader[rank - 1].DisplayName = displayName;
			listLeader[rank - 1].Status = status;
			listLeader[rank - 1].ChipPlayer = chip;
			listLeader[rank - 1].AvatarID = avatarID;
			listLeader[rank - 1].Avatar = AvatarSprites.GetSprite(listLeader[rank - 1].AvatarID);
			listLeader[rank - 1].Rank = rank;
			listLeader[rank - 1].MyObject.SetActive(true);
			listLeader[rank - 1].UserId = childSnapshot.Key;
			if (LeaderRankCount[indexLeader] >= MaxLeaderRankCount[indexLeader]) {
				if (LeaderRankCount[indexLeader] >= MaxLeaderRankCount[indexLeader]) {
					if (typeLeader == TypeLeader.MyRank && loadingMyRankAround) {
						Invoke("SetOnMyScrollLoadRank", 0.2f);
					} else if (typeLeader == TypeLeader.Top && loadingTopRankAround) {
						Invoke("SetOnTopScrollLoadRank", 0.2f);
					}
				}
				ChangeRankOffline(listLeader, typeLeader);
			} else if ((rank - 2 >= 0 && listLeader[(rank - 2)].MyObject != null && ((listLeader[(rank - 2)].MyObject.activeSelf)
			&& listLeader[(rank - 1)].ChipPlayer > listLeader[(rank - 2)].ChipPlayer)) ||
			((rank < NumberLeader) && listLeader[(rank)].MyObject != null && ((listLeader[(rank)].MyObject.activeSelf)
			&& listLeader[(rank - 1)].ChipPlayer < listLeader[(rank)].ChipPlayer))) {
				ChangeRankOffline(listLeader, typeLeader);
			}
		}
	}
	private void ChangeRankOffline(List<LeaderBoard> listLeader, TypeLeader typeLeader) {
		bool changeForMe = false;
		for (int i = 0; i < listLeader.Count - 1; i++) {
			if (listLeader[i].MyObject != null && listLeader[i].MyObject.activeSelf) {
				for (int j = i + 1; j < listLeader.Count; j++) {
					if (listLeader[j].MyObject != null && listLeader[j].MyObject.activeSelf && listLeader[i].ChipPlayer < listLeader[j].ChipPlayer) {
						listLeader[j].SwitchLeader(listLeader[i]);
						if (listLeader[j].UserId == uniqueId || listLeader[i].UserId == uniqueId) {
							changeForMe = true;
						}
					}
				}
			}
		}
		if (changeForMe)
			LeaderManager.Instance.SetUpRankScroll(typeLeader);
	}
	//end Listener Rank leaderboard
	public void GameSpark2Firebase() {
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference("users" + "/" + uniqueId + "/name");
		reference.GetValueAsync().ContinueWith(snap => {
			if (snap.Result.Exists == false) {
				InitFirst();
				return;
			}
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}
	public void DeleteOldLeader(TypeLeader typeLeader) {
		string typeLeaderStr = typeLeader.ToString();
		int lengthOld = PlayerPrefs.GetInt("leaders" + typeLeaderStr + "Count");
		for (int i = 1; i <= lengthOld; i++) {
			PlayerPrefs.DeleteKey(typeLeaderStr + i.ToString());
		}
		PlayerPrefs.DeleteKey("leaders" + typeLeaderStr + "Count");
	}
	public void UpdateChip() {
		DatabaseReference refUsers = FirebaseDatabase.DefaultInstance.
				GetReference("users" + "/" + uniqueId);
		DatabaseReference refLeaders = FirebaseDatabase.DefaultInstance.
			GetReference("leaders" + "/" + uniqueId);
		Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
		childUpdates["chip"] = ZPlayerPrefs.GetLong("chipPlayer");
		DatabaseReference saveCount = FirebaseDatabase.DefaultInstance.GetReference("users" + "/" + uniqueId + "/saveCount");
		saveCount.RunTransaction(current => {
			int count = current.Value == null ? 0 : Convert.ToInt32(current.Value);
			current.Value = count + 1;
			return TransactionResult.Success(current);
		});
		refLeaders.UpdateChildrenAsync(childUpdates);
		refUsers.UpdateChildrenAsync(childUpdates);
	}
	public void UpdateNameAvatar() {
		DatabaseReference refUsers = FirebaseDatabase.DefaultInstance.
				GetReference("users" + "/" + uniqueId);
		DatabaseReference refLeaders = FirebaseDatabase.DefaultInstance.
			GetReference("leaders" + "/" + uniqueId);
		username = ZPlayerPrefs.GetString("playerName");
		avatar = ZPlayerPrefs.GetInt("nameAvatar");
		Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
		childUpdates["name"] = (string)username;
		childUpdates["avatar"] = (int)avatar;
		refUsers.UpdateChildrenAsync(childUpdates);
		refLeaders.UpdateChildrenAsync(childUpdates).ContinueWith(task => {
			if (task.Exception != null) {
				DebugLog(task.Exception.ToString());
			} else if (task.IsCompleted) {
				DebugLog("Transaction complete.");
			}
		});
	}
	public void SaveGame(string s) {
		DatabaseReference rUserSaveGame = FirebaseDatabase.DefaultInstance.GetReference("users" + "/" + uniqueId + "/saveGame");
		rUserSaveGame.SetValueAsync(s);
	}
	public void SaveMatch() {
		if (ZPlayerPrefs.GetString("savedMatchs") == string.Empty)
			return;
		JSONObject savedMatchs = new JSONObject(ZPlayerPrefs.GetString("savedMatchs"));
		foreach (JSONObject savedMatch in savedMatchs.list) {
			SaveMatch(savedMatch.str);
		}
		ZPlayerPrefs.SetString("savedMatchs", string.Empty);
		ZPlayerPrefs.Save();
	}
	private void SaveMatch(string m) {
		Firebase.Database.DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference("matchsSaved");
		reference.Push().SetValueAsync(m);
	}
	public void SaveStatus(string status) {
		ZPlayerPrefs.SetString("status", status);
		ZPlayerPrefs.Save();
		UserSetData();
	}
	public void CheckUpdateVersion() {
		DatabaseReference versions = FirebaseDatabase.DefaultInstance
				.GetReference("versions");
		versions.GetValueAsync().ContinueWith(result => {
			string nowV = result.Result.Child("android").Child("version").Value.ToString();
			string feature = result.Result.Child("android").Child("features").Value.ToString();
			ZPlayerPrefs.SetString("nowVersion", nowV);
			ZPlayerPrefs.SetString("newFeatures", feature);
			ZPlayerPrefs.Save();
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}
	public void DebugLog(string s) {
		logText += s + "\n";

		while (logText.Length > kMaxLogSize) {
			int index = logText.IndexOf("\n");
			logText = logText.Substring(index + 1);
		}
	}
	void OnLoadNewLevel(Scene scene, LoadSceneMode loadMode) {
		if (scene.name.Contains("Play")) {
			for (int i = 0; i < myRankRef.Count; i++) {
				myRankRef[i].ValueChanged -= GetMyLeaderboardHandle;
			}
			for (int i = 0; i < topRankRef.Count; i++) {
				topRankRef[i].ValueChanged -= GetTopLeaderboardHandle;
			}
			loadingMyRankAround = true;
			loadingTopRankAround = true;
			OnlineRank[(int)TypeLeader.MyRank] = true;
			OnlineRank[(int)TypeLeader.Top] = true;
			continueLoadTopRank_Last = false;
			continueLoadMyRank_Last = false;
			continueLoadTopRank_First = false;
			continueLoadMyRank_First = false;
		} else if (scene.name.Contains("Menu")) {
			LeaderManager.Instance.SetupMyRankRange();
		}
	}
	public int MyRankStart {
		get { return myRankStart; }
	}
	private void SetOnMyScrollLoadRank() {
		loadingMyRankAround = false;
		LeaderManager.Instance.SetUpRankScroll(TypeLeader.MyRank);
	}
	private void SetOnTopScrollLoadRank() {
		loadingTopRankAround = false;
		if (rankOfMy <= NumberLeader) {
			LeaderManager.Instance.SetUpRankScroll(TypeLeader.Top);
		}
	}
}
