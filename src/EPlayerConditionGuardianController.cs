/*
 * Mirrors the player's guardian ID and the time of the last guardian change from rootTable +
 * "Player/" + UID + "/EPlayerConditionGuardian/". The constructor subscribes to ValueChanged once.
 * Each change with data rebuilds the EPlayerConditionGuardian object and marks the controller
 * ready, and an empty node leads to a default record for new players. The update and reset methods
 * set the local field and then write that one child.
 */
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;

public class EPlayerConditionGuardianController
{
	private static string slash = "/";
	private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
	/// <summary>
	/// Held per instance and subscribed once, so each instance watches its own UID's node.
	/// </summary>
	private DatabaseReference EPlayerConditionGuardian_DatabaseReference = null;

	private static string EPlayerConditionGuardian_Tag = "EPlayerConditionGuardian" + slash;

	private const int kMaxLogSize = 16382;
	private Firebase.FirebaseApp app;
	private string PlayerReference = string.Empty;
	/// <summary>
	/// Null until a snapshot with data arrives or addNewPlayer runs. The update and reset methods
	/// dereference it without a check.
	/// </summary>
	public EPlayerConditionGuardian EPlayerConditionGuardian;

    private bool isReceived;

	public EPlayerConditionGuardianController (string UID)
	{
		iniEPlayerConditionGuardianController (UID);
	}

	private void iniEPlayerConditionGuardianController (string UID)
	{
		app = Firebase.FirebaseApp.DefaultInstance;

		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl (app.Options.DatabaseUrl);

		PlayerReference = PlayerReferenceRoot + UID + slash;
		if (EPlayerConditionGuardian_DatabaseReference == null) {

			EPlayerConditionGuardian_DatabaseReference = FirebaseDatabase.DefaultInstance.
				GetReference (PlayerReference + EPlayerConditionGuardian_Tag);
			EPlayerConditionGuardian_DatabaseReference.ValueChanged += HandleValueChanged;

		}
	}

	private void HandleValueChanged (object sender2, EventArgs e2)
	{
		if (e2 is ValueChangedEventArgs args) {
			// On an error the message is logged, the current object is kept and isReceived does
			// not change.
			if (args.DatabaseError != null) {
				Debug.LogError ("LoginDatabase - " + args.DatabaseError.Message);
				return;
			}
            if (args.Snapshot != null && args.Snapshot.Exists)
            {
                EPlayerConditionGuardian = new EPlayerConditionGuardian();

                // Convert.ToString turns a missing guardian ID into an empty string.
                EPlayerConditionGuardian.EGuardianID = 
					Convert.ToString (args.Snapshot.Child (EPlayerConditionGuardianTag.EGuardianID).Value);
				// The time is read through Convert.ToInt64, so a stored fraction is rounded to a
				// whole number before it is stored; for example, 1.5 becomes 2.
				EPlayerConditionGuardian.EGuardianChangeLastUpateTime = 
					Convert.ToInt64 (args.Snapshot.Child (EPlayerConditionGuardianTag.EGuardianChangeLastUpateTime).Value);                

                isReceived = true;
            }else{
                addNewPlayer();
            }
        }
    }

	public void update_EGuardian (string EGuardianID)
	{
		this.EPlayerConditionGuardian.EGuardianID = EGuardianID;

		if (EPlayerConditionGuardian_DatabaseReference != null) {
			EPlayerConditionGuardian_DatabaseReference.Child (EPlayerConditionGuardianTag.EGuardianID).SetValueAsync (this.EPlayerConditionGuardian.EGuardianID);
		} else {
			Debug.LogError ("EPlayerConditionGuardian_DatabaseReference is null");
		}
	}

	/// <summary>
	/// Stamps the current time, while the overload below writes a time given by the caller.
	/// </summary>
	public void update_EGuardianChangeLastUpateTime ()
	{
		this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime = DatabaseUtility.getUpateTime ();

		if (EPlayerConditionGuardian_DatabaseReference != null) {
			EPlayerConditionGuardian_DatabaseReference.Child (EPlayerConditionGuardianTag.EGuardianChangeLastUpateTime).
				SetValueAsync (this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime);
		} else {
			Debug.LogError ("EPlayerConditionGuardian_DatabaseReference is null");
		}
	}

	public void update_EGuardianChangeLastUpateTime (double time)
	{
		this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime = time;

		if (EPlayerConditionGuardian_DatabaseReference != null) {
			EPlayerConditionGuardian_DatabaseReference.Child (EPlayerConditionGuardianTag.EGuardianChangeLastUpateTime).
				SetValueAsync (this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime);
		} else {
			Debug.LogError ("EPlayerConditionGuardian_DatabaseReference is null");
		}
	}

	/// <summary>
	/// Writes 0, and skips the write without logging when the reference is null.
	/// </summary>
	public void reset_EGuardianChangeLastUpateTime ()
	{
		this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime = 0;

		if (EPlayerConditionGuardian_DatabaseReference != null) {
			EPlayerConditionGuardian_DatabaseReference.Child (EPlayerConditionGuardianTag.EGuardianChangeLastUpateTime).SetValueAsync (this.EPlayerConditionGuardian.EGuardianChangeLastUpateTime);
		}
	}
    /// <summary>
    /// Writes a default record only for a new player (EPlayerIsNewer == 1), and the next
    /// ValueChanged then finds data and sets isReceived. For any other player the controller stays
    /// not ready.
    /// </summary>
    public void addNewPlayer() {
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {
            this.EPlayerConditionGuardian = new EPlayerConditionGuardian();
            string json = JsonUtility.ToJson(EPlayerConditionGuardian);

            if (EPlayerConditionGuardian_DatabaseReference != null) {
                EPlayerConditionGuardian_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    public bool isReady() {
        return isReceived;
    }
}
