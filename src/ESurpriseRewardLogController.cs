/*
 * Keeps one player's surprise reward log from Player/<UID>/ESurpriseRewardLog/ as a Hashtable. It
 * maps each reward ID to an ArrayList holding one ESurpriseRewardLog per timestamp child. The init
 * method binds the reference and starts a one-time read that clears and rebuilds the table. Both
 * add methods first append a placeholder entry locally, so counts rise at once, then write to the
 * database and call the init method again to reread. The read accepts two stored shapes per
 * timestamp: a bare piece count, or an object with piece-count and owner fields.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using Firebase;

public class ESurpriseRewardLogController {

    static string slash = "/";

    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    DatabaseReference ESurpriseReward_DatabaseReference = null;

    static string ESurpriseReward_Tag = "ESurpriseRewardLog" + slash;

    /// <summary>
    /// Maps a reward ID to an ArrayList of ESurpriseRewardLog; getESurpriseRewardLogHashtable hands
    /// out this same object.
    /// </summary>
    Hashtable ESurpriseRewardLogHashtable = new Hashtable();

    string PlayerReference = string.Empty;

    private UpdateESurpriseRewardLogUI updateESurpriseRewardLogUI;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    /// <summary>
    /// Kept so the init method can be called again after each append without arguments.
    /// </summary>
    string UID = string.Empty;
        
    private delegate void UpdateESurpriseRewardLogUI();

    public ESurpriseRewardLogController(string UID) {
        this.UID = UID;
        iniESurpriseRewardController();
    }

    void iniESurpriseRewardController() {

        app = FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        // Bound on the first call only; later calls reuse the reference and just start a new read.
        if (ESurpriseReward_DatabaseReference == null) {

            ESurpriseReward_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + ESurpriseReward_Tag);

        }

        // One-shot read, repeated after each append; the continuation runs on the main thread, as
        // the appends that also change the table do.
        ESurpriseReward_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task => {

            // A failed or cancelled read is logged, and the table keeps its earlier contents,
            // including any placeholders added locally.
            if (task.IsFaulted || task.IsCanceled) {
                UnityEngine.Debug.LogError("ESurpriseRewardLogController read failed: " + task.Exception);
                return;
            }

            if (task.Result == null) {

            } else {

                IEnumerable<DataSnapshot> ESurpriseRewardLogList = task.Result.Children;

                // Cleared before the rebuild, so entries exist only for reward IDs that still have
                // children in the database, and local placeholders are replaced by what was read.
                ESurpriseRewardLogHashtable.Clear();

                foreach (DataSnapshot rewardSnapshot in ESurpriseRewardLogList) {

                    // Each child of a reward ID is one timestamp; an ID with no timestamps gets an
                    // empty list yet still counts as completed.
                    IEnumerable<DataSnapshot> rewardTimes = task.Result.Child(rewardSnapshot.Key).Children;

                    ArrayList ESurpriseRewardLogCollection = new ArrayList();

                    foreach (DataSnapshot rewardtime in rewardTimes) {

                        ESurpriseRewardLog MESurpriseRewardLog = new ESurpriseRewardLog();

                        // This is the shape addESurpriseRewardOwnerLog writes: an object whose
                        // fields are matched by tag.
                        if (rewardtime.HasChildren) {
                            
                            MESurpriseRewardLog.ESurpriseRewardTime = Convert.ToString(rewardtime.Key);

                            IEnumerable<DataSnapshot> rewardFields = task.Result.Child(rewardSnapshot.Key).Child(rewardtime.Key).Children;

                            foreach (DataSnapshot rewardField in rewardFields) {

                                if (rewardField.Key == ESurpriseRewardLogTag.ESurpriseRewardPcs) {

                                    MESurpriseRewardLog.ESurpriseRewardPcs = Convert.ToInt32(rewardField.Value);

                                } else if (rewardField.Key == ESurpriseRewardLogTag.ESurpriseRewardOwner) {

                                    // The owner ID written by addESurpriseRewardOwnerLog is read
                                    // back into ESurpriseRewardAddress.
                                    MESurpriseRewardLog.ESurpriseRewardAddress = Convert.ToString(rewardField.Value);

                                }

                            }
                            
                        } else {

                            // This is the shape addESurpriseRewardLog writes: the timestamp's own
                            // value is the piece count, and a null value gives 0.
                            MESurpriseRewardLog.ESurpriseRewardTime = Convert.ToString(rewardtime.Key);
                            MESurpriseRewardLog.ESurpriseRewardPcs = Convert.ToInt32(rewardtime.Value);

                        }

                        ESurpriseRewardLogCollection.Add(MESurpriseRewardLog);
                    }
                    
                    // Stores the list under the reward ID, replacing any list already there.
                    if(ESurpriseRewardLogHashtable.ContainsKey(rewardSnapshot.Key)){

                        ESurpriseRewardLogHashtable[rewardSnapshot.Key] = ESurpriseRewardLogCollection;

                    }  else{

                        ESurpriseRewardLogHashtable.Add(rewardSnapshot.Key, ESurpriseRewardLogCollection);

                    }

                }
            }

            return;
        });
    }

    public void registerUpdateUI(Action updateUI) {
        updateESurpriseRewardLogUI = new UpdateESurpriseRewardLogUI(updateUI);
    }

    public void addESurpriseRewardLog(string EGamePointRewardID, int ESurpriseRewardPcs) {

        // Taken once, so the database child for this append uses a single time string.
        string timeString = DatabaseUtility.getUpateTimeStringForLog();

        // The local entry is an empty ESurpriseRewardLog that only makes the count rise at once.
        // Example: with two stored entries for R1, getESurpriseRewardCount("R1") goes from 2 to 3
        // right after this call.
        if (ESurpriseRewardLogHashtable.Contains(EGamePointRewardID)) {
            ((ArrayList)ESurpriseRewardLogHashtable[EGamePointRewardID]).Add(new ESurpriseRewardLog());
        } else {
            ArrayList newLog = new ArrayList();

            newLog.Add(new ESurpriseRewardLog());

            ESurpriseRewardLogHashtable.Add(EGamePointRewardID, newLog);
        }

        // With no reference, the append is only logged and nothing is written, but the placeholder
        // stays until a later read rebuilds the table.
        if (ESurpriseReward_DatabaseReference!=null) {
            // Stores the piece count as the bare value of the timestamp child, the first shape the
            // reader handles.
            ESurpriseReward_DatabaseReference.Child(EGamePointRewardID).Child(timeString).SetValueAsync(ESurpriseRewardPcs);
        } else {
            UnityEngine.Debug.LogError("addESurpriseRewardLog ESurpriseReward_DatabaseReference is null!");
        }

        // Starts a fresh read so the table picks up the stored entry; until that read completes,
        // the placeholder stands in for it.
        iniESurpriseRewardController();

    }

    public void addESurpriseRewardOwnerLog(string rewardUnit, string ESurpriseRewardID, int ESurpriseRewardPcs, string EOwnerID) {

        string timeString = DatabaseUtility.getUpateTimeStringForLog();

        if (ESurpriseRewardLogHashtable.Contains(ESurpriseRewardID)) {
            ((ArrayList)ESurpriseRewardLogHashtable[ESurpriseRewardID]).Add(new ESurpriseRewardLog());
        } else {
            ArrayList newLog = new ArrayList();

            newLog.Add(new ESurpriseRewardLog());
            
            ESurpriseRewardLogHashtable.Add(ESurpriseRewardID, newLog);
            
        }

        // Two writes under the same timestamp child build the object shape with piece-count and
        // owner fields.
        ESurpriseReward_DatabaseReference.Child(ESurpriseRewardID).Child(timeString).Child(ESurpriseRewardLogTag.ESurpriseRewardPcs).SetValueAsync(ESurpriseRewardPcs);

        ESurpriseReward_DatabaseReference.Child(ESurpriseRewardID).Child(timeString).Child(ESurpriseRewardLogTag.ESurpriseRewardOwner).SetValueAsync(EOwnerID);

        // Also passes the unit, reward ID and owner ID to the SP reward info collection from
        // MainDatabase.
        MainDatabase.getInstance().getSPRewardInfoCollection().addEPlayerSurpriseRewardInfoWithoutPlayInfo(rewardUnit, ESurpriseRewardID, EOwnerID);

        iniESurpriseRewardController();

    }

    public Hashtable getESurpriseRewardLogHashtable() {

        return ESurpriseRewardLogHashtable;
    }

    /// <summary>
    /// True once any list exists for the ID, even an empty one.
    /// </summary>
    public bool isCompleteEGamePointReward(string EGamePointRewardID) {

        return ESurpriseRewardLogHashtable.ContainsKey(EGamePointRewardID);
    }

    /// <summary>
    /// Returns the number of logged entries for the ID, or 0 when the ID is absent; example:
    /// timestamps T1 and T2 under R1 give 2.
    /// </summary>
    public int getESurpriseRewardCount(string EGamePointRewardID) {
        
        if (!ESurpriseRewardLogHashtable.Contains(EGamePointRewardID)) {
            return 0;
        } else {

            return ((ArrayList)ESurpriseRewardLogHashtable[EGamePointRewardID]).Count;
        }
        
    }
}
