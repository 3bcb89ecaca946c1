/*
 * Keeps a per-location leaderboard in the Firebase Realtime Database under the LeaderboardLocal
 * root, stored as one list node of score maps capped at maxEntries. Two reads query that node
 * ordered by score. One fills leaderBoardArrayList highest first and fires the list callback; the
 * other finds this player's rank and fires the rank callback. Writes go through a transaction that
 * keeps one entry per player UID and, when the board is full, drops the lowest score. The score
 * fields are instance state that newScore and saveLocalScore set before starting the transaction,
 * because the transaction function reads them instead of taking parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Unity.Editor;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using LitJson;
using System;

public class ELeaderboardLocalCollection {
	/// <summary>
	/// The tage of collection of firebase database
	/// </summary>
	private static string slash = "/";
	/// <summary>
	/// Each board lives at this root plus the location string passed to the public methods, so each
	/// location is a separate board.
	/// </summary>
	private static string ELeaderboardLocalRoot = MainDatabase.rootTable + "LeaderboardLocal" + slash;
	private string UID = string.Empty;

	/// <summary>
	/// Static, so all instances share it; each query assigns it and its callback sets it back to
	/// null.
	/// </summary>
	private static DatabaseReference ELeaderboardLocal_DatabaseReference = null;

	private delegate void UpdateELeaderboardLocalUI();
	private UpdateELeaderboardLocalUI  updateELeaderboardLocalUI;

	private delegate void UpdateELeaderboardLocalRankUI();
	private UpdateELeaderboardLocalRankUI  updateELeaderboardLocalRankUI;

	private delegate void ImplementSaveAction();
	private ImplementSaveAction  implementSaveAction;

	private ArrayList leaderBoardArrayList;

	/// <summary>
	/// Once the node holds this many children, AddScoreTransaction evicts the lowest score to make
	/// room.
	/// </summary>
	public const int maxEntries = 100;
	/// <summary>
	/// Pending entry read by AddScoreTransaction and implementUpdate; a transaction function can
	/// run more than once and reads whatever these hold at that moment.
	/// </summary>
	private string EUpdateTime;
	private string EMail;
	private string ELoginName;
	private string ENickName;
	private string EUID;

	private long EScore;

	/// <summary>
	/// Both are reset when a rank query starts, so getLocalRank returns -1 until the callback finds
	/// the player.
	/// </summary>
	private long playerRank = 0;
	private bool hasLocalRank = false;
	public ELeaderboardLocalCollection(string UID){
		this.UID = UID;
		leaderBoardArrayList = new ArrayList ();
		initELeaderboardLocalCollection ();
	}

	private void initELeaderboardLocalCollection(){
		var app = Firebase.FirebaseApp.DefaultInstance;


	}

	/// <summary>
	/// OrderByChild returns results in ascending score order, so counting valid entries up to this
	/// player's UID gives a position from the bottom, which is then flipped into a rank from the
	/// top.
	/// </summary>
	public void getLeaderboardLocalRankFromServer(string location){
		ELeaderboardLocal_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference (ELeaderboardLocalRoot + location);
		hasLocalRank = false;
		playerRank = 0;
		ELeaderboardLocal_DatabaseReference.OrderByChild (ELeaderboardLocalTag.EScore).GetValueAsync().ContinueWithOnMainThread (task => {
			if (task.IsFaulted || task.IsCanceled) {
				Debug.LogError ("ELeaderboardLocalCollection read failed: " + task.Exception);
				return;
			}
			
			if (task.Result == null) {
				Debug.Log ("task Result null");
				ELeaderboardLocal_DatabaseReference = null;
				return;
			}
			
			Debug.LogError("count task.Result.ChildrenCount = " + task.Result.ChildrenCount); 
			Debug.LogError("count task.Result = " + task.Result); 
			if (task.Result.ChildrenCount>0) {
				foreach (DataSnapshot childSnapshot in task.Result.Children) {
					// Entries with no score are skipped and not counted toward the position.
					if (childSnapshot.Child (ELeaderboardLocalTag.EScore) == null || childSnapshot.Child (ELeaderboardLocalTag.EScore).Value == null) {
						Debug.LogError ("Bad data");
						continue;
					}
					playerRank++;
					Debug.LogError("playerRank++ +UID " + UID+" vs "+childSnapshot.Child (ELeaderboardLocalTag.EUID).Value.ToString ());
					if (childSnapshot.Child (ELeaderboardLocalTag.EUID).Value.ToString ()== UID) {
						hasLocalRank = true;
						Debug.LogError("count playerRank = " + playerRank);
						// Example: 10 children with the player 3rd in ascending order gives 10 - 3
						// + 1 = 8, and the highest score, found last, gives 10 - 10 + 1 = 1.
						playerRank = task.Result.ChildrenCount - playerRank+1;
						break;
					}
				}				
			}

			// Fires whether or not the player was found; callers tell the cases apart through
			// getLocalRank.
			if (updateELeaderboardLocalRankUI != null) {
				updateELeaderboardLocalRankUI ();
			}
			ELeaderboardLocal_DatabaseReference = null;
		});
	}

	public long getLocalRank(){
		if (!hasLocalRank) {
			return -1;
		} else {
			return playerRank;
		}

	}

	/// <summary>
	/// Assignment replaces any earlier callback instead of adding to it; registerUpdateUI works the
	/// same way.
	/// </summary>
	public void registerUpdateRankUI(System.Action updateUI){
		updateELeaderboardLocalRankUI = new UpdateELeaderboardLocalRankUI(updateUI);
	}

	public void inquireLeaderboardLocalFromServer(string location){
		ELeaderboardLocal_DatabaseReference = Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference (ELeaderboardLocalRoot + location);
		ELeaderboardLocal_DatabaseReference.OrderByChild (ELeaderboardLocalTag.EScore).GetValueAsync().ContinueWithOnMainThread (task => {
			if (task.IsFaulted || task.IsCanceled) {
				Debug.LogError ("ELeaderboardLocalCollection read failed: " + task.Exception);
				return;
			}
			if (task.Result == null) {
				Debug.Log ("task Result null");
				ELeaderboardLocal_DatabaseReference = null;
				return;
			}
			Debug.Log ("task Result got");
			leaderBoardArrayList.Clear ();
			if(task.Result.ChildrenCount>0){
				foreach (DataSnapshot childSnapshot in task.Result.Children) {
					if (childSnapshot.Child(ELeaderboardLocalTag.EScore) == null|| childSnapshot.Child(ELeaderboardLocalTag.EScore).Value == null) {
						Debug.LogError ("Bad data in sample.  Did you forget to call SetEditorDatabaseUrl with your project id?");
						// Stops at the first entry without a score; entries read before it stay in
						// the list and the callback still fires.
						break;
					}
					ELeaderboardLocalContent tmpNewELeaderboardLocalContent = new ELeaderboardLocalContent(Convert.ToInt64(childSnapshot.Child(ELeaderboardLocalTag.EScore).Value.ToString()),
						childSnapshot.Child(ELeaderboardLocalTag.EUpdateTime).Value.ToString(),
						childSnapshot.Child(ELeaderboardLocalTag.EMail).Value.ToString(),
						childSnapshot.Child(ELeaderboardLocalTag.ELoginName).Value.ToString(),
						childSnapshot.Child(ELeaderboardLocalTag.ENickName).Value.ToString(),
						childSnapshot.Child(ELeaderboardLocalTag.EUID).Value.ToString());
					// Inserting each ascending result at the front leaves the list highest first:
					// scores read as 10, 20, 30 end up as 30, 20, 10.
					leaderBoardArrayList.Insert(0, tmpNewELeaderboardLocalContent);

				}
				if (updateELeaderboardLocalUI != null) {
					updateELeaderboardLocalUI ();
				}
			}else{
				Debug.Log ("task Result ChildrenCount <0, and create one for fantasytraveler");
				// An empty board is seeded with one entry of score 1000 through the same
				// transaction as real scores.
				newScore (location, 1000, DatabaseUtility.getUpateTimeString (), "fantasytraveler@mail.example", "奇幻行者", "聖", "FantasyTravelerUID");
			}
			ELeaderboardLocal_DatabaseReference = null;
		});
	}

	public void registerUpdateUI(System.Action updateUI){
		updateELeaderboardLocalUI = new UpdateELeaderboardLocalUI(updateUI);
	}

	/// <summary>
	/// Returns the field itself, so the caller sees later clears and inserts made by the query and
	/// write callbacks.
	/// </summary>
	public ArrayList getLeaderBoardArrayList(){
		return leaderBoardArrayList;
	}

	private void newScore(string location,long EScore, string EUpdateTime, string EMail, string ELoginName, string ENickName, string EUID){
		this.EScore = EScore;
		this.EUpdateTime = EUpdateTime;
		this.EMail = EMail;
		this.ELoginName = ELoginName;
		this.ENickName = ENickName;
		this.EUID = EUID;
		DatabaseReference postRef = Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference (ELeaderboardLocalRoot + location);

		postRef.RunTransaction (AddScoreTransaction)
			.ContinueWithOnMainThread (task => {
			if (task.Exception != null) {
				Debug.LogError (task.Exception.ToString ());
			} else if (task.IsCompleted) {
				Debug.LogError ("Transaction complet newScoree.");
				ELeaderboardLocalContent tmpNewELeaderboardLocalContent = new ELeaderboardLocalContent(EScore, EUpdateTime, EMail, ELoginName, ENickName, EUID);
				// Goes in at the front whatever its score, so the local order can differ from a
				// fresh read.
				leaderBoardArrayList.Insert(0, tmpNewELeaderboardLocalContent);
				if (updateELeaderboardLocalUI != null) {
					updateELeaderboardLocalUI ();
				}
			}
		});
	}

	public void saveLocalScore(string location, long EScore, string EUpdateTime, string EMail, string ELoginName, string ENickName, string EUID){
		this.EScore = EScore;
		this.EUpdateTime = EUpdateTime;
		this.EMail = EMail;
		this.ELoginName = ELoginName;
		this.ENickName = ENickName;
		this.EUID = EUID;
		// The fields above are already assigned when this check rejects the input; a zero score or
		// any empty string stops the write.
		if (EScore == 0 || string.IsNullOrEmpty(EUpdateTime) || string.IsNullOrEmpty(EUpdateTime) || string.IsNullOrEmpty(EMail) || string.IsNullOrEmpty(ELoginName) || string.IsNullOrEmpty(ENickName) || string.IsNullOrEmpty(EUID)) {
			Debug.LogError ("invalid score data.");
			return;
		}

		DatabaseReference postRef = Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference (ELeaderboardLocalRoot + location);

		// Only logs, so neither the local list nor the UI changes; a later
		// inquireLeaderboardLocalFromServer shows the result.
		postRef.RunTransaction (AddScoreTransaction)
			.ContinueWith (task => {
				if (task.Exception != null) {
					Debug.LogError (task.Exception.ToString ());
				} else if (task.IsCompleted) {
					Debug.LogError ("Transaction complete.");
				}
			});
	}

	private Firebase.Database.TransactionResult AddScoreTransaction(MutableData mutableData) {
		// The board is written as a list, so it reads back as List<object>; a missing node reads
		// as null and gets a fresh list below.
		List<object> entries = mutableData.Value as List<object>;
		if(entries != null){
			foreach (object tmp in entries) {
				if (!(tmp is Dictionary<string, object>))
					continue;
				string tmpUID = (string)((Dictionary<string, object>)tmp) [ELeaderboardLocalTag.EUID];
				long tmpScore = (long)((Dictionary<string, object>)tmp) [ELeaderboardLocalTag.EScore];
				// Matches the UID given to the constructor, not the EUID argument, so each player
				// keeps at most one entry.
				if (UID == tmpUID) {
					// Example: stored 500 and new 700 replaces it; a new 500 or 300 aborts.
					// Returning right after Remove keeps the foreach from stepping on the changed
					// list.
					if(tmpScore < EScore){
						entries.Remove(tmp);
						implementUpdate (entries, mutableData);
						return Firebase.Database.TransactionResult.Success (mutableData);
					}else{
						return Firebase.Database.TransactionResult.Abort ();
					}
				}
			}
		}


		if (entries == null) {
			entries = new List<object> ();
		} else if (mutableData.ChildrenCount >= maxEntries) {
			// If the current list of scores is greater or equal to our maximum allowed number,
			// we see if the new score should be added and remove the lowest existing score.
			long minScore = long.MaxValue;
			object minVal = null;
			foreach (object tmp in entries) {
				if (!(tmp is Dictionary<string, object>))
					continue;

				long val = (long)((Dictionary<string, object>)tmp) [ELeaderboardLocalTag.EScore];
				// The strict comparison keeps the first entry found when several share the
				// minimum.
				if (val < minScore) {
					minScore = val;
					minVal = tmp;
				}
			}

			// If the new score is lower than the current minimum, we abort.
			if (minScore > EScore) {
				// Example: with 100 entries whose lowest is 50, a new 40 aborts, while a new 50
				// goes on and replaces that entry.
				return Firebase.Database.TransactionResult.Abort ();
			}

			// Otherwise, we remove the current lowest to be replaced with the new score.
			entries.Remove (minVal);
		}


		implementUpdate (entries, mutableData);

		return Firebase.Database.TransactionResult.Success (mutableData);
	}

	/// <summary>
	/// Appends a map of the pending fields and writes the whole list back; the list stays unsorted,
	/// since reads order by score.
	/// </summary>
	private void implementUpdate(List<object> entries, MutableData mutableData){

		Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
		newScoreMap[ELeaderboardLocalTag.EScore] = EScore;
		newScoreMap[ELeaderboardLocalTag.EUpdateTime] = EUpdateTime;
		newScoreMap[ELeaderboardLocalTag.EMail] = EMail;
		newScoreMap[ELeaderboardLocalTag.ELoginName] = ELoginName;
		newScoreMap[ELeaderboardLocalTag.ENickName] = ENickName;
		newScoreMap[ELeaderboardLocalTag.EUID] = EUID;

		entries.Add(newScoreMap);
		mutableData.Value = entries;
	}
}
