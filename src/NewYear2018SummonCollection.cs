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
	/// Static; each call points it at its node and runs the transaction on it at once.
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
		NewYear2018Summon_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(NewYear2018SummonTableReferenceRoot + EExisterMac+slash);
		// The transaction adds one on the server, so calls made back to back, or by two clients at
		// once, all count; a missing node reads as null, which converts to 0 and is written as 1.
		NewYear2018Summon_DatabaseReference.RunTransaction (data => {
			data.Value = System.Convert.ToInt32(data.Value) + 1;
			return TransactionResult.Success(data);
		});
	}

	public void implementAddEExisterIDCollection(string EExisterMac){
		iniNewYear2018SummonLogCollection(EExisterMac);
	}

	public bool isReady(){
		return isReceived;
	}

}
