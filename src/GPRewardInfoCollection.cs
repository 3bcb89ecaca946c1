/*
 * Records reward claims in the Firebase Realtime Database and mirrors per-event claim counts for
 * display. A claim without player details is written as an empty value under its unit and event;
 * the event's children are then counted and the count stored under a parallel count path. A
 * listener on the whole count path copies each event's count into a hashtable keyed by event name,
 * fires the UI callback, and marks the collection ready. Player contact details go to a separate
 * mail path as JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Unity.Editor;

public class GPRewardInfoCollection{
	private delegate void UpdateGPRewardInfoUI();
	private UpdateGPRewardInfoUI  updateGPRewardInfoUI;

	private Hashtable GPRewardInfoCountHashtable = new Hashtable ();
	/// <summary>
	/// The tage of collection of firebase database
	/// </summary>
	private static string slash = "/";
	private static string GPRewardInfoReferenceRoot = MainDatabase.rootTable + "Collection/GPReward/GPRewardInfoCollection" + slash;
	private static DatabaseReference EGPRewardInfo_DatabaseReference = null;

	private static string GPRewardMailInfoReferenceRoot = MainDatabase.rootTable + "Mail/RewardInfoCollection" + slash;
	private static DatabaseReference EGPRewardMailInfo_DatabaseReference = null;

	private static string GPRewardInfoCountReferenceRoot = MainDatabase.rootTable + "Collection/GPReward/GPRewardInfoCountCollection" + slash;
	private DatabaseReference EGPRewardInfoCount_DatabaseReference = null;

	private const int kMaxLogSize = 16382;
	private Firebase.FirebaseApp app;
	private bool isReceived;
	private static GPRewardInfoCollection instance;

	//	param
	private string uid = string.Empty;

	public GPRewardInfoCollection(string UID) {
		uid = UID;
		iniGPRewardInfoCollection (UID);
	}

	private void iniGPRewardInfoCollection(string UID){
		app = Firebase.FirebaseApp.DefaultInstance;

		// Set the database URL to your Firebase Realtime Database instance.
		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);
		// Get the root reference location of the database.
		if(EGPRewardInfo_DatabaseReference == null){
			EGPRewardInfo_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(GPRewardInfoReferenceRoot);
		}
		if(EGPRewardMailInfo_DatabaseReference == null){
			EGPRewardMailInfo_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(GPRewardMailInfoReferenceRoot);
		}
		// An instance field, so it is null in every new instance and each construction attaches
		// another listener; the two static references are made only once.
		if(EGPRewardInfoCount_DatabaseReference == null){
			EGPRewardInfoCount_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(GPRewardInfoCountReferenceRoot);
			EGPRewardInfoCount_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {
				if (e2.DatabaseError != null) {
					return;
				}

				if(e2.Snapshot!=null && e2.Snapshot.Exists){
					System.Collections.Generic.IEnumerable<Firebase.Database.DataSnapshot> snapshot1 = e2.Snapshot.Children;
					// Counts nest unit then event, but the event keys are flattened into one
					// hashtable, so an event name under two units keeps whichever is read last.
					foreach (Firebase.Database.DataSnapshot tmp1Snapshot in snapshot1){
						System.Collections.Generic.IEnumerable<Firebase.Database.DataSnapshot> snapshot2 = e2.Snapshot.Child(tmp1Snapshot.Key).Children;
						foreach(Firebase.Database.DataSnapshot tmp2Snapshot in snapshot2){
							if(GPRewardInfoCountHashtable.ContainsKey(tmp2Snapshot.Key)){
								GPRewardInfoCountHashtable[tmp2Snapshot.Key] = tmp2Snapshot.Value;
							}else{
								GPRewardInfoCountHashtable.Add(tmp2Snapshot.Key,tmp2Snapshot.Value);
							}
						}
					}
					if (updateGPRewardInfoUI != null) {
						updateGPRewardInfoUI ();
					}
					// Becomes true after any event without a database error, even for an empty
					// node.
					isReceived = true;
				}
				isReceived = true;
			};

		}
	}

	public void registerUpdateUI(System.Action updateUI){
		updateGPRewardInfoUI = new UpdateGPRewardInfoUI(updateUI);
	}

	private void addEPlayerRewardInfoCount(string rewardUnit, string rewardEvent){
		// Counts claims by reading the unit's events and taking the child count of the matching
		// key, then overwrites the stored count, which triggers the listener.
		EGPRewardInfo_DatabaseReference.Child (rewardUnit).GetValueAsync ().ContinueWith (task => {
			if(task.IsFaulted || task.IsCanceled){
				Debug.LogError("GPRewardInfoCollection read failed: " + task.Exception);
				return;
			}
			if(task.Result == null){
				Debug.Log("null!");
			}else if (!task.Result.HasChildren) {
				Debug.Log("no children!");
			}else{
				foreach (DataSnapshot childSnapshot in task.Result.Children) {
					if(rewardEvent == childSnapshot.Key){
						int claimCount = System.Convert.ToInt32(childSnapshot.ChildrenCount);
						EGPRewardInfoCount_DatabaseReference.Child(rewardUnit).Child(rewardEvent).SetValueAsync(claimCount);
					}
				}
			}
		});
	}

	/// <summary>
	/// Gets the GPRewardInfoCount by reward event key.
	/// </summary>
	/// <returns>The GPRewardInfoCount.</returns>
	/// <param name="rewardEvent">The reward event.</param>
	public int getGPRewardInfoCount(string rewardEvent){
		// A missing key returns null, which Convert.ToInt32 turns into 0.
		return System.Convert.ToInt32(GPRewardInfoCountHashtable [rewardEvent]);
	}


	public void addEPlayerRewardInfo(string rewardEvent, string PlayerName, string PlayerAddress, string PlayerPhone, string PlayerMail){
		string time = DatabaseUtility.getUpateTimeStringForLog ();
		EPlayerRewardInfo EPlayerRewardInfoValue = new EPlayerRewardInfo(PlayerName,PlayerAddress,PlayerPhone,PlayerMail,time);
		string json = JsonUtility.ToJson(EPlayerRewardInfoValue);
		// Keying by UID plus a time string keeps repeat submissions as separate records.
		EGPRewardMailInfo_DatabaseReference.Child (rewardEvent).Child(uid + "_" + time).SetRawJsonValueAsync(json);
	}


	public void addEPlayerRewardInfoWithoutPlayInfo(string rewardUnit, string rewardEvent){
		// IsCompleted is also true for faulted and canceled tasks, so the recount runs however the
		// write ends.
		EGPRewardInfo_DatabaseReference.Child (rewardUnit).Child(rewardEvent).Child(uid + "_" + DatabaseUtility.getUpateTimeStringForLog ()).SetValueAsync(string.Empty).ContinueWith (task => {
			if (task.IsCompleted) {
				Debug.LogError("addEPlayerRewardInfoWithoutPlayInfo IsCompleted");
				addEPlayerRewardInfoCount(rewardUnit, rewardEvent);
			}
		});
	}

	public bool isReady(){
		return isReceived;
	}

}
