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
	/// Static, so a call made while another read is pending is silently dropped by the null check
	/// below.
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
		if(FestivalEventSummon_DatabaseReference == null){
			FestivalEventSummon_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(FestivalEventSummonTableReferenceRoot + EExisterLocation+slash);
			FestivalEventSummon_DatabaseReference.GetValueAsync ().ContinueWith (task => {
				int intValue = 0;
				// On a null result nothing is written, so the counter is not created.
				if(task.Result == null){
					intValue = 0;
				}
				else{
					// A missing node gives a null Value, which converts to 0 and is then written
					// as 1. This read-then-write is not a transaction, so concurrent clients can
					// lose increments.
					intValue = System.Convert.ToInt32(task.Result.Value);
					intValue++;
					addEExisterIDCollection(intValue);
				}
				FestivalEventSummon_DatabaseReference = null;
			});
		}
	}


	public void implementAddEExisterIDCollection(string EExisterLocation){
		iniFestivalEventSummonLogCollection(EExisterLocation);
	}

	private void addEExisterIDCollection(int times){
		FestivalEventSummon_DatabaseReference.SetValueAsync (times);
	}

	public bool isReady(){
		return isReceived;
	}

}
