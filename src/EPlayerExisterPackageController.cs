/*
 * Mirrors one player's exister package node from the Firebase Realtime Database into a Hashtable
 * of EExisterInfo keyed by tag, and writes count changes back. The constructor builds the path
 * from the UID and attaches a ValueChanged listener that parses every entry that has sub-fields.
 * Whether the node exists or not, the first error-free event marks the controller received. An
 * absent node makes addNewPlayer write a default EPlayerExisterPackage for a player flagged new.
 * update_EExisterCount changes the local entry and pushes the whole entry back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Unity.Editor;

public class EPlayerExisterPackageController
{
	private const int kMaxLogSize = 16382;
	Firebase.FirebaseApp app;
	bool isReceived;
	static string slash = "/";
	static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
	string PlayerReference = string.Empty;
	/// <summary>
	/// Held per instance: one path and one listener per controller, fixed by its UID.
	/// </summary>
	Firebase.Database.DatabaseReference EPlayerExisterPackage_DatabaseReference = null;
	static string EPlayerExisterPackage_TAG = "EPlayerExisterPackage" + slash;
	/// <summary>
	/// A plain Hashtable filled by the listener and by update_EExisterCount; an entry is replaced
	/// each time a snapshot contains it with sub-fields.
	/// </summary>
	public Hashtable EPlayerExisterPackageHashtable = new Hashtable ();
	
	public EPlayerExisterPackageController (string UID)
	{
		iniEPlayerExisterPackageController (UID);
	}
	
	private void iniEPlayerExisterPackageController (string UID)
	{
		app = Firebase.FirebaseApp.DefaultInstance;
		// NOTE: You'll need to replace this url with your Firebase App's database
		// path in order for the database connection to work correctly in editor.
		if (app.Options.DatabaseUrl != null) {
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);
		}
		
		PlayerReference = PlayerReferenceRoot + UID + slash;
		if (EPlayerExisterPackage_DatabaseReference == null) {
			EPlayerExisterPackage_DatabaseReference = Firebase.Database.FirebaseDatabase.DefaultInstance
				.GetReference (PlayerReference + EPlayerExisterPackage_TAG);
			
			EPlayerExisterPackage_DatabaseReference.ValueChanged += (sender2, e2) => {
				if (e2.DatabaseError != null) {
					Debug.LogError ("LoginDatabase - " + e2.DatabaseError.Message);
					return;
				}
				if (e2.Snapshot != null && e2.Snapshot.Exists) {
					var iterator = e2.Snapshot.Children;

					foreach (var result in iterator) {
						// Children without sub-fields are skipped and are not rewritten, unlike in
						// the book controller.
						if (result.HasChildren) {
							var childIterator = e2.Snapshot.Child(result.Key).Children;
							EExisterInfo EExisterInfo_temp = new EExisterInfo();
							foreach (var child in childIterator) {
								if (child.Key == EExisterInfoTag.EExisterCount) {
									EExisterInfo_temp.EExisterCount = Convert.ToInt32(child.Value);
								}
								else if (child.Key == EExisterInfoTag.EExisterFoundStatus) {
									EExisterInfo_temp.EExisterFoundStatus = Convert.ToInt32(child.Value);
								}
								else if(child.Key == EExisterInfoTag.EExisterSkillUsageLevel){
									EExisterInfo_temp.EExisterSkillUsageLevel = Convert.ToInt32(child.Value);
								}
								else if(child.Key == EExisterInfoTag.EExisterSkillUsageTimes){
									EExisterInfo_temp.EExisterSkillUsageTimes = Convert.ToInt32(child.Value);
								}
								else if(child.Key == EExisterInfoTag.EExisterSummonUsageLevel){
									EExisterInfo_temp.EExisterSummonUsageLevel = Convert.ToInt32(child.Value);
								}
								else if(child.Key == EExisterInfoTag.EExisterSummonUsageTimes){
									EExisterInfo_temp.EExisterSummonUsageTimes = Convert.ToInt32(child.Value);
								}
							}
							// No code here removes keys, so entries missing from a newer snapshot
							// stay in the table.
							if(EPlayerExisterPackageHashtable.ContainsKey(result.Key)){
								EPlayerExisterPackageHashtable[result.Key] = EExisterInfo_temp;
							}else{
								EPlayerExisterPackageHashtable.Add(result.Key, EExisterInfo_temp);
							} 
						}
					}
					// Set on any existing snapshot, including one whose children all lack
					// sub-fields.
					isReceived = true;
				} else {
					// Set before addNewPlayer, so isReady is true even when nothing is written for
					// a player who is not flagged new.
					isReceived = true;
					addNewPlayer();
				}
			};
		}
		
	}
	
	/// <summary>
	/// Writes the whole entry from the local object, which the listener fills with every stored
	/// field.
	/// </summary>
	public void update_EExisterCount(string EExister_Tag, int value){
		if (EPlayerExisterPackageHashtable.ContainsKey (EExister_Tag)) {
			((EExisterInfo)EPlayerExisterPackageHashtable [EExister_Tag]).setEExisterCount (value);
		} else {
			EExisterInfo EExisterInfo_temp = new EExisterInfo ();
			EExisterInfo_temp.setEExisterCount (value);
			// A new entry has only its count set; its other fields keep the EExisterInfo defaults.
			EPlayerExisterPackageHashtable.Add (EExister_Tag, EExisterInfo_temp);
		}
		
		if (EPlayerExisterPackage_DatabaseReference != null) {
			// The whole entry is serialized, so fields taken from the last snapshot are written
			// back along with the new count.
			EExisterInfo existerInfo = (EExisterInfo)EPlayerExisterPackageHashtable[EExister_Tag];
			string json = JsonUtility.ToJson (existerInfo);
			if (EPlayerExisterPackage_DatabaseReference != null) {
				EPlayerExisterPackage_DatabaseReference.Child (EExister_Tag).SetRawJsonValueAsync (json);
			}
		} else {
			Debug.LogError ("EPlayerExisterPackage_DatabaseReference is null");
		}
	}
	
	/// <summary>
	/// Add New Player Tag(PlayerIsNewer="1")
	/// </summary>
	public void addNewPlayer(){
		if (MainDatabase.getInstance ().getEPlayerInfo ().EPlayerIsNewer == 1) {
			// The node is replaced in one write by the serialized default EPlayerExisterPackage.
			EPlayerExisterPackage EPlayerExisterPackage_temp = new EPlayerExisterPackage ();
			string json = JsonUtility.ToJson (EPlayerExisterPackage_temp);
			if(EPlayerExisterPackage_DatabaseReference!=null)EPlayerExisterPackage_DatabaseReference.SetRawJsonValueAsync(json);
		}	
	}

	public bool isReady(){
		return isReceived;
	}
}
