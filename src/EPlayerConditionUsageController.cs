/*
 * Mirrors one player's condition-usage node in the Firebase Realtime Database into a local
 * EPlayerConditionUsage object and writes field changes back. The constructor builds the node path
 * from the UID and attaches a ValueChanged listener. Each existing snapshot replaces the whole
 * local object and marks it received, while a missing node leads to addNewPlayer writing a default
 * object. The update_ methods change the local object first and then push that single child, so a
 * snapshot or addNewPlayer must have set EPlayerConditionUsage beforehand. The three resource
 * groups each pair a limit, a usage and a usage time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Unity.Editor;
public class EPlayerConditionUsageController {
	
	/// <summary>
	/// Null until the listener's first existing snapshot or addNewPlayer assigns it. Each later
	/// snapshot assigns a new object rather than changing this one, so a caller holding the old
	/// reference keeps the old values.
	/// </summary>
	public EPlayerConditionUsage EPlayerConditionUsage;

	private const int kMaxLogSize = 16382;
	Firebase.FirebaseApp app;
	bool isReceived;
	static string slash = "/";
	/// <summary>
	/// Static, so it is built once from MainDatabase.rootTable when the class initializes; a UID of
	/// "abc" gives rootTable + "Player/abc/".
	/// </summary>
	static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
	
	string PlayerReference = string.Empty;
	/// <summary>
	/// Held per instance, so each instance has the path and listener of its own UID.
	/// </summary>
	Firebase.Database.DatabaseReference EPlayerConditionUsage_DatabaseReference = null;
	static string EPlayerConditionUsage_Tag = "EPlayerConditionUsage" + slash;
	
	public EPlayerConditionUsageController(string UID) {
		iniEPlayerConditionUsageController (UID);
	}

	private void iniEPlayerConditionUsageController(string UID){
		app = Firebase.FirebaseApp.DefaultInstance;
		// NOTE: You'll need to replace this url with your Firebase App's database
		// path in order for the database connection to work correctly in editor.
		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
		
		PlayerReference = PlayerReferenceRoot + UID + slash;

		// Initialization runs only from the constructor, so the reference is null here and each
		// instance attaches exactly one listener.
		if (EPlayerConditionUsage_DatabaseReference == null) {
			EPlayerConditionUsage_DatabaseReference = Firebase.Database.FirebaseDatabase.DefaultInstance
				.GetReference (PlayerReference + EPlayerConditionUsage_Tag);
			
			EPlayerConditionUsage_DatabaseReference.ValueChanged += (sender2, e2) => {
				// On a database error the listener returns without touching the local object or
				// isReceived.
				if (e2.DatabaseError != null) {
					return;
				}
				if (e2.Snapshot != null && e2.Snapshot.Exists) {
					// A missing child gives a null Value, which Convert.ToInt32 and
					// Convert.ToInt64 turn into 0, so absent fields read as 0.
					EPlayerConditionUsage = new EPlayerConditionUsage ();
					
					EPlayerConditionUsage.EHP_Limit = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.EHP_Limit).Value);
					EPlayerConditionUsage.EHP_Usage = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.EHP_Usage).Value);
					EPlayerConditionUsage.EHP_UsageTime = Convert.ToInt64 (e2.Snapshot.Child (EPlayerConditionUsageTag.EHP_UsageTime).Value);
					
					EPlayerConditionUsage.EMP_Limit = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.EMP_Limit).Value);
					EPlayerConditionUsage.EMP_Usage = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.EMP_Usage).Value);
					EPlayerConditionUsage.EMP_UsageTime = Convert.ToInt64 (e2.Snapshot.Child (EPlayerConditionUsageTag.EMP_UsageTime).Value);
					
					EPlayerConditionUsage.ECrystalView_Limit = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.ECrystalView_Limit).Value);
					EPlayerConditionUsage.ECrystalView_Usage = Convert.ToInt32 (e2.Snapshot.Child (EPlayerConditionUsageTag.ECrystalView_Usage).Value);
					EPlayerConditionUsage.ECrystalView_UsageTime = Convert.ToInt64 (e2.Snapshot.Child (EPlayerConditionUsageTag.ECrystalView_UsageTime).Value);
					
					// Set only here, so isReady turns true only after an existing node has been
					// read, not after addNewPlayer's write alone.
					isReceived = true;
					
				} else {
					// An absent node triggers the default write; once that write changes the node,
					// the listener can receive a snapshot that exists and parse it above.
					addNewPlayer();
				}
			
			};
		}
			
	}
	//阻止判定用資源
	public void update_EHP_Limit(int EHP_Limit){
		// Throws NullReferenceException if EPlayerConditionUsage is still null, so callers should
		// wait for isReady.
		this.EPlayerConditionUsage.EHP_Limit = EHP_Limit;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			// Only this child is written, leaving the node's other fields unchanged; the returned
			// task is not awaited, so a failed write is not reported here.
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EHP_Limit).SetValueAsync (this.EPlayerConditionUsage.EHP_Limit);
		}
	}
	public void update_EHP_Usage(int EHP_Usage){
		// Every usage change also restamps the matching usage time, as its own child write sent
		// before the usage write.
		update_EHP_UsageTime ();
		this.EPlayerConditionUsage.EHP_Usage = EHP_Usage;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EHP_Usage).SetValueAsync (this.EPlayerConditionUsage.EHP_Usage);
		}
	}
	public void update_EHP_UsageTime(){
		// The same stamp from getUpateTime is kept locally and sent to the database.
		this.EPlayerConditionUsage.EHP_UsageTime = DatabaseUtility.getUpateTime();
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EHP_UsageTime).SetValueAsync (this.EPlayerConditionUsage.EHP_UsageTime);
		}
	}

	//遠見判定用資源
	public void update_EMP_Limit(int EMP_Limit){
		this.EPlayerConditionUsage.EMP_Limit = EMP_Limit;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EMP_Limit).SetValueAsync (this.EPlayerConditionUsage.EMP_Limit);
		}
	}
	public void update_EMP_Usage(int EMP_Usage){
		update_EMP_UsageTime ();
		this.EPlayerConditionUsage.EMP_Usage = EMP_Usage;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EMP_Usage).SetValueAsync (this.EPlayerConditionUsage.EMP_Usage);
		}
	}
	public void update_EMP_UsageTime(){
		this.EPlayerConditionUsage.EMP_UsageTime = DatabaseUtility.getUpateTime();
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.EMP_UsageTime).SetValueAsync (this.EPlayerConditionUsage.EMP_UsageTime);
		}
	}

	//水晶檢視判定用資源
	public void update_ECrystalView_Limit(int ECrystalView_Limit){
		this.EPlayerConditionUsage.ECrystalView_Limit = ECrystalView_Limit;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.ECrystalView_Limit).SetValueAsync (this.EPlayerConditionUsage.ECrystalView_Limit);
		}
	}
	public void update_ECrystalView_Usage(int ECrystalView_Usage){
		update_ECrystalView_UsageTime ();
		this.EPlayerConditionUsage.ECrystalView_Usage = ECrystalView_Usage;
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.ECrystalView_Usage).SetValueAsync (this.EPlayerConditionUsage.ECrystalView_Usage);
		}
	}
	public void update_ECrystalView_UsageTime(){
		this.EPlayerConditionUsage.ECrystalView_UsageTime = DatabaseUtility.getUpateTime();
		if (EPlayerConditionUsage_DatabaseReference != null) {
			EPlayerConditionUsage_DatabaseReference.Child(EPlayerConditionUsageTag.ECrystalView_UsageTime).SetValueAsync (this.EPlayerConditionUsage.ECrystalView_UsageTime);
		}
	}

	/// <summary>
	/// Add New Player Tag(PlayerIsNewer="1")
	/// </summary>
	public void addNewPlayer(){
		// Only a player flagged new gets the default object; otherwise an absent node leaves
		// EPlayerConditionUsage as it was and isReady false.
		if (MainDatabase.getInstance ().getEPlayerInfo ().EPlayerIsNewer == 1) {
			this.EPlayerConditionUsage = new EPlayerConditionUsage ();
			// JsonUtility serializes the new object's default field values, so the whole node is
			// replaced in one write.
			string json = JsonUtility.ToJson (this.EPlayerConditionUsage);
			if(EPlayerConditionUsage_DatabaseReference!=null)EPlayerConditionUsage_DatabaseReference.SetRawJsonValueAsync(json);
		}
	}

	/// <summary>
	/// True after the first existing snapshot has been parsed; nothing sets it back to false.
	/// </summary>
	public bool isReady(){
		return isReceived;
	}
}
