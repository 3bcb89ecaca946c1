using UnityEngine;
using Firebase.Database;
using Firebase.Unity.Editor;

/// <summary>
/// Adds one to a per-location summon counter under the Collection/FestivalEventSummon path.
/// </summary>
public class FestivalEventSummonCollection{
	/// <summary>
	/// The tage of collection of firebase database
	/// </summary>
	private static string slash = "/";
	private static string FestivalEventSummonTableReferenceRoot = MainDatabase.rootTable + "Collection/FestivalEventSummon/";

	/// <summary>
	/// Static; each call points it at its node and runs the transaction on it at once.
	/// </summary>
	private static DatabaseReference FestivalEventSummon_DatabaseReference = null;

	private const int kMaxLogSize = 16382;

	private Firebase.FirebaseApp app;
	private bool isReceived;
	private static FestivalEventSummonCollection instance;

	public FestivalEventSummonCollection() {

	}

	private void iniFestivalEventSummonLogCollection(string EExisterLocation){
		app = Firebase.FirebaseApp.DefaultInstance;

		// Set the database URL to your Firebase Realtime Database instance.
		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);
		// Get the root reference location of the database.
		FestivalEventSummon_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(FestivalEventSummonTableReferenceRoot + EExisterLocation+slash);
		// The transaction adds one on the server, so calls made back to back, or by two clients at
		// once, all count; a missing node reads as null, which converts to 0 and is written as 1.
		FestivalEventSummon_DatabaseReference.RunTransaction (data => {
			data.Value = System.Convert.ToInt32(data.Value) + 1;
			return TransactionResult.Success(data);
		});
	}


	public void implementAddEExisterIDCollection(string EExisterLocation){
		iniFestivalEventSummonLogCollection(EExisterLocation);
	}

	public bool isReady(){
		return isReceived;
	}

}
