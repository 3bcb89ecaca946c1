using UnityEngine;
using Firebase.Database;
using Firebase.Unity.Editor;

/// <summary>
/// Adds one to a per-device summon counter under the Collection/NewYear2018Summon path.
/// </summary>
public class NewYear2018SummonCollection {
	/// <summary>
	/// The tage of collection of firebase database
	/// </summary>
	private static string slash = "/";
	private static string NewYear2018SummonTableReferenceRoot = MainDatabase.rootTable + "Collection/NewYear2018Summon/";

	/// <summary>
	/// Static, so a call made while another read is pending is silently dropped by the null check
	/// below.
	/// </summary>
	private static DatabaseReference NewYear2018Summon_DatabaseReference = null;

	private const int kMaxLogSize = 16382;

	private Firebase.FirebaseApp app;
	private bool isReceived;
	private static NewYear2018SummonCollection instance;

	public SNRewardContent SNRewardContent;

	public NewYear2018SummonCollection() {

	}

	private void iniNewYear2018SummonLogCollection(string EExisterMac){
		app = Firebase.FirebaseApp.DefaultInstance;

		// Set the database URL to your Firebase Realtime Database instance.
		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);
		// Get the root reference location of the database.
		if(NewYear2018Summon_DatabaseReference == null){
			NewYear2018Summon_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(NewYear2018SummonTableReferenceRoot + EExisterMac+slash);
			NewYear2018Summon_DatabaseReference.GetValueAsync ().ContinueWith (task => {
				int intValue = 0;
				// On a null result nothing is written, so the counter is not created.
				if(task.Result == null){
					intValue = 0;
				}
				else{
					// A missing node gives a null Value, which converts to 0 and is then written
					// as 1. This read-then-write is not a transaction, so concurrent increments
					// can be lost.
					intValue = System.Convert.ToInt32(task.Result.Value);
					intValue++;
					addEExisterIDCollection(intValue);
				}
				NewYear2018Summon_DatabaseReference = null;
			});
		}
	}

	public void implementAddEExisterIDCollection(string EExisterMac){
		iniNewYear2018SummonLogCollection(EExisterMac);
	}

	private void addEExisterIDCollection(int times){
		NewYear2018Summon_DatabaseReference.SetValueAsync (times);
	}

	public bool isReady(){
		return isReceived;
	}

}
