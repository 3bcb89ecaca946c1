/*
 * Keeps one player's exister book, a node of per-tag EExisterInfo entries in the Firebase Realtime
 * Database, in a synchronized Hashtable and writes changes back. The constructor stores the table
 * config, builds the node path from the UID and attaches a ValueChanged listener that parses the
 * entries into the table and writes a default entry for any child without sub-fields. On the first
 * existing snapshot the listener starts a background thread that waits for the config and adds the
 * tags it lists. When the node is absent, a thread writes the config's book list for a new player.
 * The update methods edit the table entry and then push either the whole entry or one child;
 * usage-times updates also recompute and store a level from MainDatabase's level configs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using Firebase.Unity.Editor;

public class EPlayerExisterBookController
{
	private const int kMaxLogSize = 16382;
	Firebase.FirebaseApp app;
	bool isReceived;
	static string slash = "/";
	static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
	string PlayerReference = string.Empty;
	/// <summary>
	/// Held per instance: one path and one listener per controller, set by its UID.
	/// </summary>
	Firebase.Database.DatabaseReference EPlayerExisterBook_DatabaseReference = null;
	static string EPlayerExisterBook_TAG = "EPlayerExisterBook" + slash;
	/// <summary>
	/// Written from the listener, from background threads and from the update methods, so it is
	/// synchronized: Hashtable alone gives no safety for concurrent writers.
	/// </summary>
	public Hashtable EPlayerExisterBookHashtable = Hashtable.Synchronized (new Hashtable ());
	/// <summary>
	/// Source of the tags the book should hold; the background threads poll its isReady before
	/// reading from it.
	/// </summary>
	private EExisterTableConfig EExisterTableConfig;
	
	public EPlayerExisterBookController (string UID, EExisterTableConfig EExisterTableConfig)
	{
		this.EExisterTableConfig = EExisterTableConfig;
		iniEPlayerExisterBookController (UID);
	}
	
	private void iniEPlayerExisterBookController (string UID)
	{
		app = Firebase.FirebaseApp.DefaultInstance;
		// NOTE: You'll need to replace this url with your Firebase App's database
		// path in order for the database connection to work correctly in editor.
		if (app.Options.DatabaseUrl != null) {
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);
		}
		
		PlayerReference = PlayerReferenceRoot + UID + slash;
		if (EPlayerExisterBook_DatabaseReference == null) {
			EPlayerExisterBook_DatabaseReference = Firebase.Database.FirebaseDatabase.DefaultInstance
				.GetReference (PlayerReference + EPlayerExisterBook_TAG);
			
			EPlayerExisterBook_DatabaseReference.ValueChanged += (sender2, e2) => {
				if (e2.DatabaseError != null) {
					Debug.LogError ("LoginDatabase - " + e2.DatabaseError.Message);
					return;
				}
				if (e2.Snapshot != null && e2.Snapshot.Exists) {
					// Each child is one tag's entry: children with sub-fields are parsed into the
					// table, and children without them are rewritten as default entries.
					var iterator = e2.Snapshot.Children;

					foreach (var result in iterator) {
						if (result.HasChildren) {
							// Looks the child up again by key in the parent snapshot, which yields
							// the same sub-fields as result.Children.
							var childIterator = e2.Snapshot.Child(result.Key).Children;
							// Fields with no matching key keep the EExisterInfo defaults, and keys
							// not listed below are ignored.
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
							// The entry is replaced as a whole by the snapshot's values, so a
							// local change the database has not yet sent back is overwritten.
							if(EPlayerExisterBookHashtable.ContainsKey(result.Key)){
								EPlayerExisterBookHashtable[result.Key] = EExisterInfo_temp;
							}else{
								// The config check thread may have added the key since the check above.
								EPlayerExisterBookHashtable[result.Key] = EExisterInfo_temp;
							} 
						}else{
							// The tag is rewritten in the database as a default EExisterInfo
							// object but is not added to the table in this pass.
							initialExisterBookData(result.Key);
						}
					}
					// The config check runs once per controller, on the first snapshot, in a
					// background thread because it blocks until the config is ready.
					if(isReceived == false) {
						Thread checkThread = new Thread (checkAddEExisterConfig);
						checkThread.Start ();
						// Set right after the thread starts, so isReady can be true while the
						// config check is still adding entries.
						isReceived = true;
					}
				} else {
					// An absent node runs AddNewPlayer on its own thread because it blocks while
					// polling the config; isReceived stays false here.
					Thread checkThread = new Thread (AddNewPlayer);
					checkThread.Start ();
				}
			};
		}
	}

	public void update_RecoverEExisterBook(string EExister_Tag, int value){
		// Only the count changes; a new entry keeps the default found status, unlike in
		// update_EExisterBook.
		if (EPlayerExisterBookHashtable.ContainsKey (EExister_Tag)) {
			((EExisterInfo)EPlayerExisterBookHashtable [EExister_Tag]).setEExisterCount (value);
		} else {
			EExisterInfo EExisterInfo_temp = new EExisterInfo ();
			EExisterInfo_temp.setEExisterCount (value);
			
			Debug.LogError("Add EExister_Tag = "+EExister_Tag);
			// Set, not Add: the listener may have added the key since the check above.
			EPlayerExisterBookHashtable[EExister_Tag] = EExisterInfo_temp;
		}
		if (EPlayerExisterBook_DatabaseReference != null) {
			// The whole local entry is sent as JSON and replaces that tag's node, including the
			// level and usage fields set by the other update methods.
			EExisterInfo existerInfo = (EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag];
			string json = JsonUtility.ToJson (existerInfo);
			if (EPlayerExisterBook_DatabaseReference != null) {
				EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).SetRawJsonValueAsync (json);
			}
		} else {
			Debug.LogError ("EPlayerExisterBook_DatabaseReference is null");
		}
	}
	
	/// <summary>
	/// A new entry is marked EXISTER_GOT only if its count is above zero. An existing entry keeps its
	/// found status.
	/// </summary>
	public void update_EExisterBook(string EExister_Tag, int value){
		if (EPlayerExisterBookHashtable.ContainsKey (EExister_Tag)) {
			((EExisterInfo)EPlayerExisterBookHashtable [EExister_Tag]).setEExisterCount (value);
		} else {
			EExisterInfo EExisterInfo_temp = new EExisterInfo ();
			EExisterInfo_temp.setEExisterCount (value);
			
			// For example, a value of 3 gives EXISTER_GOT, and a value of 0 or -1 gives
			// EXISTER_NO_FOUND.
			int foundStatus = EExisterInfo.EXISTER_NO_FOUND;
			if (value > 0) {
				foundStatus = EExisterInfo.EXISTER_GOT;
			}else{
				foundStatus = EExisterInfo.EXISTER_NO_FOUND;
			}
			
			EExisterInfo_temp.setEExisterFoundStatus (foundStatus);
			// Set, not Add: the listener may have added the key since the check above.
			EPlayerExisterBookHashtable[EExister_Tag] = EExisterInfo_temp;
		}
		if (EPlayerExisterBook_DatabaseReference != null) {
			EExisterInfo existerInfo = (EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag];
			string json = JsonUtility.ToJson (existerInfo);
			if (EPlayerExisterBook_DatabaseReference != null) {
				EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).SetRawJsonValueAsync (json);
			}
		} else {
			Debug.LogError ("EPlayerExisterBook_DatabaseReference is null");
		}
	}
	
	/// <summary>
	/// The tag must already be in the table, or the method call on the missing entry throws
	/// NullReferenceException; only the found-status child is written.
	/// </summary>
	public void update_EExisterFoundStatus(string EExister_Tag, int value){
		((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).setEExisterFoundStatus(value);
		
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).Child(EExisterInfoTag.EExisterFoundStatus).SetValueAsync (((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterFoundStatus);
		} else {
			Debug.LogError ("EPlayerExisterBook_DatabaseReference is null");
		}
	}
	
	/// <summary>
	/// Add New Player Tag(PlayerIsNewer="1")
	/// </summary>
	private void AddNewPlayer ()
	{
		
		// Players not flagged new get nothing written, so the node stays absent and isReady stays
		// false.
		if (MainDatabase.getInstance ().getEPlayerInfo ().EPlayerIsNewer == 1) {
			bool isNext = false;
			// Polls every 100 ms with no timeout, blocking this background thread until the config
			// reports ready.
			while (isNext == false) {
				if (this.EExisterTableConfig.isReady ()) {
					isNext = true;
				} else {
					Thread.Sleep (100);
				}
			}
			// The config's whole book list is written as the node in one call, replacing any
			// content already there.
			string json = DatabaseUtility.writeJson (this.EExisterTableConfig.getEExisterConfigForBookList ());
			if (EPlayerExisterBook_DatabaseReference != null) {
				EPlayerExisterBook_DatabaseReference.SetRawJsonValueAsync (json);
			}
		}
	}
	
	/// <summary>
	/// Runs on a background thread after the first existing snapshot; it polls the config once a
	/// second, then fills in the tags the table lacks.
	/// </summary>
	private void checkAddEExisterConfig ()
	{
		bool isNext = false;
		while (isNext == false) {
			if (this.EExisterTableConfig.isReady ()) {
				isNext = true;
			} else {
				Thread.Sleep (1000);
			}
		}
		
		foreach (DictionaryEntry entry in this.EExisterTableConfig.getEExisterConfigForBookList()) {
			// Missing tags are added with count 0 and EXISTER_NO_FOUND through
			// update_EExisterBook, which also writes them to the database.
			if (!EPlayerExisterBookHashtable.ContainsKey (entry.Key)) {
				update_EExisterBook(entry.Key.ToString(), 0);
			}
			//成就獎杯initial
			string EExisterTag = entry.Key.ToString();
			// The tag's last five characters are parsed as a number. Substring throws if the tag
			// is shorter than five characters, and Convert.ToInt32 throws if those characters are
			// not digits.
			int EExisterTag_num = Convert.ToInt32(EExisterTag.Substring(EExisterTag.Length - 5, 5));
			// For example, a tag ending in "12345" gives 12345, which lies inside the open range
			// from 10000 to 90000, so its count is set to 0 even when the entry already exists.
			// Tags ending in "10000" or "90000" fall outside the range.
			if(EExisterTag_num>10000 && EExisterTag_num < 90000){
				update_RecoverEExisterBook(entry.Key.ToString(), 0);
			}
		}
	}
	//更新收藏冊EExisterInfo中EExisterSkillUsageTimes
	public void update_EExisterSkillUsageTimes(string EExister_Tag, int SkillUsageTimes){
		((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).setEExisterSkillUsageTimes(((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSkillUsageTimes+SkillUsageTimes);
		// The total was raised locally by the given amount rather than replaced, and only that
		// child is written here.
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).Child(EExisterInfoTag.EExisterSkillUsageTimes).SetValueAsync (((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSkillUsageTimes);
		}
		// The level is recomputed from the new total and stored with a second, separate child
		// write.
		int usageLevel = calEExisterSkillUsageLevel(((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSkillUsageTimes);
		update_EExisterSkillUsageLevel (EExister_Tag, usageLevel);
		
	}
	/// <summary>
	/// Shorthand that adds a single use.
	/// </summary>
	public void update_EExisterSkillUsageTimes(string EExister_Tag){
		update_EExisterSkillUsageTimes (EExister_Tag, 1);
	}
	//更新收藏冊EExisterInfo中EExisterSummonUsageTimes
	public void update_EExisterSummonUsageTimes(string EExister_Tag, int SummonUsageTimes){
		((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).setEExisterSummonUsageTimes(((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSummonUsageTimes+SummonUsageTimes);
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).Child(EExisterInfoTag.EExisterSummonUsageTimes).SetValueAsync (((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSummonUsageTimes);
		}
		int usageLevel = calEExisterSummonUsageLevel(((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSummonUsageTimes);
		update_EExisterSummonUsageLevel (EExister_Tag, usageLevel);
	}
	public void update_EExisterSummonUsageTimes(string EExister_Tag){
		update_EExisterSummonUsageTimes (EExister_Tag, 1);
	}
	public void update_EExisterSkillUsageLevel(string EExister_Tag, int ELevel){
		((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).setEExisterSkillUsageLevel(ELevel);
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).Child(EExisterInfoTag.EExisterSkillUsageLevel).SetValueAsync (((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSkillUsageLevel);
		}
	}
	public void update_EExisterSummonUsageLevel(string EExister_Tag, int ELevel){
		((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).setEExisterSummonUsageLevel(ELevel);
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child (EExister_Tag).Child(EExisterInfoTag.EExisterSummonUsageLevel).SetValueAsync (((EExisterInfo)EPlayerExisterBookHashtable[EExister_Tag]).EExisterSummonUsageLevel);
		}
	}
	/// <summary>
	/// Returns the first level i from 1 whose SummonMax exceeds the total, or cfgSize when none
	/// does. For example, with SummonMax 10 at level 1, 30 at level 2 and cfgSize 3, a total of 15
	/// gives 2 and a total of 40 gives 3. A cfgSize of 0 returns 0, and before MainDatabase is
	/// ready the result is 1.
	/// </summary>
	private int calEExisterSummonUsageLevel(int totalUsageTimes){
		if(MainDatabase.getInstance().isReady()){
			int cfgSize = MainDatabase.getInstance().getEExisterSummonLevelTableConfig().getLevelConfigSize();
			for(int i = 1; i <cfgSize; i++){
				if(totalUsageTimes < MainDatabase.getInstance().getEExisterSummonLevelConfig(i).SummonMax){
					return i;
				}
			}
			return cfgSize;
		}else{
			return 1;
		}
	}
	/// <summary>
	/// The same search as calEExisterSummonUsageLevel, made against each level's UsageMax.
	/// </summary>
	private int calEExisterSkillUsageLevel(int SkillUsageTimes){
		if(MainDatabase.getInstance().isReady()){
			int cfgSize = MainDatabase.getInstance().getEExisterSkillLevelTableConfig().getLevelConfigSize();
			for(int i = 1; i <cfgSize; i++){
				if(SkillUsageTimes < MainDatabase.getInstance().getEExisterSkillLevelConfig(i).UsageMax){
					return i;
				}
			}
			return cfgSize;
		}else{
			return 1;
		}
	}
	/// <summary>
	/// Writes a default entry under the tag but leaves the table unchanged, so the table only gains
	/// the entry when a later snapshot is parsed.
	/// </summary>
	public void initialExisterBookData(string EExister_Tag){
		EExisterInfo EExisterInfo_temp = new EExisterInfo ();
		var data = JsonUtility.ToJson(EExisterInfo_temp);
		if (EPlayerExisterBook_DatabaseReference != null) {
			EPlayerExisterBook_DatabaseReference.Child(EExister_Tag).SetRawJsonValueAsync(data);
		} 
	}
	
	/// <summary>
	/// True once the first existing snapshot has been parsed; nothing sets it back to false.
	/// </summary>
	public bool isReady(){
		return isReceived;
	}
}
