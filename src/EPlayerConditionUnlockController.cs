/*
 * Mirrors the crystal unlock count, its last update time and its maximum from rootTable +
 * "Player/" + UID + "/EPlayerConditionUnlock/". The constructor subscribes to ValueChanged once.
 * Each change with data rebuilds the EPlayerConditionUnlock object and marks the controller ready,
 * and an empty node leads to a default record for new players. On each level change,
 * EPlayerConditionController calls update_ECrystalUnlockTimes with the stored maximum on the
 * controller MainDatabase returns.
 */
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;

public class EPlayerConditionUnlockController {
    private static string slash = "/";
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    /// <summary>
    /// Held per instance and subscribed once, so each instance watches its own UID's node.
    /// </summary>
    private DatabaseReference EPlayerConditionUnlock_DatabaseReference = null;

    private static string EPlayerConditionUnlock_Tag = "EPlayerConditionUnlock" + slash;

    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private string PlayerReference = string.Empty;
    /// <summary>
    /// Null until a snapshot with data arrives or addNewPlayer runs, and both update methods need
    /// it set.
    /// </summary>
    public EPlayerConditionUnlock EPlayerConditionUnlock;

    private bool isReceived;

    public EPlayerConditionUnlockController(string UID) {
        iniEPlayerConditionUnlockController(UID);
    }

    private void iniEPlayerConditionUnlockController(string UID) {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (EPlayerConditionUnlock_DatabaseReference == null) {

            EPlayerConditionUnlock_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EPlayerConditionUnlock_Tag);
            EPlayerConditionUnlock_DatabaseReference.ValueChanged += HandleValueChanged;

        }
    }

    private void HandleValueChanged(object sender2, EventArgs e2) {
        if (e2 is ValueChangedEventArgs args) {
            // On an error the message is logged and the current object is kept, so isReady keeps
            // its last value.
            if (args.DatabaseError != null) {
                Debug.LogError("LoginDatabase - " + args.DatabaseError.Message);
                return;
            }
            if (args.Snapshot != null && args.Snapshot.Exists) {
                EPlayerConditionUnlock = new EPlayerConditionUnlock();

                // Missing children read as 0 through Convert.
                EPlayerConditionUnlock.ECrystalUnlockTimes = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionUnlockTag.ECrystalUnlockTimes).Value);
                EPlayerConditionUnlock.ECrystalUnlockUpateTime = Convert.ToInt64(args.Snapshot.Child(EPlayerConditionUnlockTag.ECrystalUnlockUpateTime).Value);
                // No method in this class writes the maximum, apart from the default record in
                // addNewPlayer.
                EPlayerConditionUnlock.ECrystalUnlockMaxTimes = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionUnlockTag.ECrystalUnlockMaxTimes).Value);
                isReceived = true;
            } else {
                addNewPlayer();
            }
        }
    }

    public void update_ECrystalUnlockTimes(int ECrystalUnlockTimes) {
        this.EPlayerConditionUnlock.ECrystalUnlockTimes = ECrystalUnlockTimes;

        if (EPlayerConditionUnlock_DatabaseReference != null) {
            EPlayerConditionUnlock_DatabaseReference.Child(EPlayerConditionUnlockTag.ECrystalUnlockTimes).SetValueAsync(this.EPlayerConditionUnlock.ECrystalUnlockTimes);
        } else {
            Debug.LogError("EPlayerConditionUnlock_DatabaseReference is null");
        }
    }

    /// <summary>
    /// Stamps the current time; the count itself is written separately by
    /// update_ECrystalUnlockTimes.
    /// </summary>
    public void update_ECrystalUnlockUpateTime() {
        this.EPlayerConditionUnlock.ECrystalUnlockUpateTime = DatabaseUtility.getUpateTime();

        if (EPlayerConditionUnlock_DatabaseReference != null) {
            EPlayerConditionUnlock_DatabaseReference.Child(EPlayerConditionUnlockTag.ECrystalUnlockUpateTime).SetValueAsync(this.EPlayerConditionUnlock.ECrystalUnlockUpateTime);
        } else {
            Debug.LogError("EPlayerConditionUnlock_DatabaseReference is null");
        }
    }
    /// <summary>
    /// Acts only for a new player (EPlayerIsNewer == 1). The default object is written as the whole
    /// node, and the next ValueChanged with data sets isReceived.
    /// </summary>
    public void addNewPlayer() {
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {
            this.EPlayerConditionUnlock = new EPlayerConditionUnlock();
            string json = JsonUtility.ToJson(EPlayerConditionUnlock);

            if (EPlayerConditionUnlock_DatabaseReference != null) {
                EPlayerConditionUnlock_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    public bool isReady() {
        return isReceived;
    }
}
