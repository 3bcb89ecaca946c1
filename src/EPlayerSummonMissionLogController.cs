/*
 * Mirrors one player's summon mission log from Player/<UID>/EPlayerSummonMissionLog/ into a
 * Hashtable keyed by mission ID, and marks missions as rewarded. A ValueChanged listener attached
 * in the constructor walks every mission child and builds an EPlayerSummonMissionLog from its
 * GotReward and Time fields. It stores each one under the mission key and then calls the
 * registered UI callback. isGotReward answers from that table while completeSummonMission writes
 * to the database, so the table shows a completion only after the listener has run for it. isReady
 * turns true after the first event without a database error, even when the node is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase;

public class EPlayerSummonMissionLogController {

    static string slash = "/";

    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    /// <summary>
    /// Held per instance, so each controller listens to and writes under its own player's node.
    /// </summary>
    DatabaseReference EPlayerSummonMissionLog_DatabaseReference = null;

    static string EPlayerSummonMissionLog_Tag = "EPlayerSummonMissionLog" + slash;

    string PlayerReference = string.Empty;

    /// <summary>
    /// Public, and returned by reference from getAllEPlayerSummonMissionLog, so callers see later
    /// listener updates and can also change the table.
    /// </summary>
    public Hashtable EPlayerSummonMissionLogHashtable = new Hashtable();

    private UpdatePlayerSummonMissionLogUI updatePlayerSummonMissionLogUI;

    public EPlayerSummonMissionLog EPlayerSummonMissionLog;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    private bool isReceived = false;

    private delegate void UpdatePlayerSummonMissionLogUI();

    public EPlayerSummonMissionLogController(string UID) {
        iniEPlayerSummonMissionLogController(UID);
    }

    void iniEPlayerSummonMissionLogController(string UID) {

        app = FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        // The listener is attached once per instance, when its reference is made.
        if (EPlayerSummonMissionLog_DatabaseReference == null) {
            EPlayerSummonMissionLog_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + EPlayerSummonMissionLog_Tag);

            EPlayerSummonMissionLog_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {
                // On an error the table is left as it was and isReceived is not set.
                if (e2.DatabaseError != null) {
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists) {

                    IEnumerable<DataSnapshot> Query_DataSnapshot_List = e2.Snapshot.Children;

                    foreach (DataSnapshot postSnapshot in Query_DataSnapshot_List) {

                        // Children with no sub-fields, such as a bare value under a mission key,
                        // are skipped and never enter the table.
                        if (postSnapshot.HasChildren) {

                            IEnumerable<DataSnapshot> missionFields = e2.Snapshot.Child(postSnapshot.Key).Children;

                            EPlayerSummonMissionLog missionLog = new EPlayerSummonMissionLog();

                            missionLog.SummonMissionID = postSnapshot.Key;

                            foreach (DataSnapshot field in missionFields) {

                                // Fields other than GotReward and Time are ignored; a missing
                                // field leaves the value the new object already holds.
                                if (field.Key == EPlayerSummonMissionLogTag.GotReward) {

                                    // A null Value becomes 0 through Convert.ToInt32.
                                    missionLog.GotReward = Convert.ToInt32(field.Value);

                                } else if (field.Key == EPlayerSummonMissionLogTag.Time) {

                                    missionLog.Time = Convert.ToString(field.Value);

                                }

                            }

                            // Replaces or adds by key; entries for missions removed from the
                            // database are never taken out of the table.
                            if (EPlayerSummonMissionLogHashtable.ContainsKey(postSnapshot.Key)) {

                                EPlayerSummonMissionLogHashtable[postSnapshot.Key] = missionLog;

                            } else {

                                EPlayerSummonMissionLogHashtable.Add(postSnapshot.Key, missionLog);

                            }

                        } else {

                        }

                    }

                    if (updatePlayerSummonMissionLogUI != null) {

                        updatePlayerSummonMissionLogUI();

                    }

                    isReceived = true;

                } else {
                    // An absent node still counts as received: the table stays empty and no
                    // callback is called.
                    isReceived = true;
                }

                return;
            };
        }
    }

    public void registerUpdateUI(Action updateUI) {
        updatePlayerSummonMissionLogUI = new UpdatePlayerSummonMissionLogUI(updateUI);
    }

    public Hashtable getAllEPlayerSummonMissionLog() {
        return EPlayerSummonMissionLogHashtable;
    }

    /// <summary>
    /// Example: a stored GotReward of 1 gives true; a value of 0, any other value, or a mission ID
    /// not yet in the table gives false.
    /// </summary>
    public bool isGotReward(string missionID) {

        if (EPlayerSummonMissionLogHashtable.ContainsKey(missionID)) {

            EPlayerSummonMissionLog missionLog = (EPlayerSummonMissionLog)EPlayerSummonMissionLogHashtable[missionID];

            if (missionLog.GotReward == 1) {

                return true;

            } else {
                return false;
            }

        } else {

            return false;

        }
    }

    public void completeSummonMission(string missionID) {

        // These are two separate writes, and each raises the listener, so for a moment the table
        // can hold GotReward 1 together with the old Time.
        EPlayerSummonMissionLog_DatabaseReference.Child(missionID).Child(EPlayerSummonMissionLogTag.GotReward).SetValueAsync(1);
        // The Time value is the string DatabaseUtility.getUpateTimeStringForLog returns at the
        // moment of the call.
        EPlayerSummonMissionLog_DatabaseReference.Child(missionID).Child(EPlayerSummonMissionLogTag.Time).SetValueAsync(DatabaseUtility.getUpateTimeStringForLog());
    }

    public bool isReady() {
        return isReceived;
    }
}
