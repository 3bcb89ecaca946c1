/*
 * Keeps a per-player log of reward uses under MainDatabase.rootTable + "Player/" + UID +
 * "/EGamePointUseLog/", with one child per reward ID and entries keyed by upload time under each.
 * The constructor reads the whole node once and rebuilds an in-memory Hashtable that maps each
 * reward ID to an ArrayList of EGamePointUseLog. Both add methods append a blank placeholder to
 * that table, write the new entry to the database, and then call the same initializer again so the
 * table is rebuilt from the server. The query methods answer from that table: whether a reward has
 * any entry, and how many it has.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using UnityEngine;


public class EGamePointUseLogController {
    private static string slash = "/";
    /// <summary>
    /// Built once, when the type is first used, from rootTable followed directly by "Player/". With
    /// UID u1 the log path becomes rootTable + "Player/u1/EGamePointUseLog/".
    /// </summary>
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    /// <summary>
    /// Held per instance, so each controller reads and writes its own UID's path.
    /// </summary>
    private DatabaseReference EGamePointUse_DatabaseReference = null;

    private static string EGamePointUse_Tag = "EGamePointUseLog" + slash;


    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    /// <summary>
    /// Maps a reward ID string to an ArrayList of EGamePointUseLog entries. It is cleared in place
    /// on each successful read and never replaced, so the reference returned by
    /// getEGamePointUseLogHashtable stays current.
    /// </summary>
    private Hashtable EGamePointUseLogHashtable = new Hashtable();

    private string PlayerReference = string.Empty;
    private string UID = string.Empty;

    public EGamePointUseLogController(string UID) {
        this.UID = UID;
        iniEGamePointUseController();
    }

    /// <summary>
    /// Runs from the constructor and again after every append. Each run starts a fresh asynchronous
    /// read whose callback refills the table on the main thread.
    /// </summary>
    private void iniEGamePointUseController() {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        // Built on the first call; the re-reads after each append reuse it.
        if (EGamePointUse_DatabaseReference == null) {

            EGamePointUse_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EGamePointUse_Tag);
        }

        EGamePointUse_DatabaseReference
. GetValueAsync().ContinueWithOnMainThread(task => {
    // On a failed or cancelled read the table keeps what it held, including any placeholders added
    // by the add methods.
    if (task.IsFaulted || task.IsCanceled) {
        Debug.LogError("EGamePointUseLogController read failed: " + task.Exception);
        return;
    }
    if (task.Result == null)
        return;

    var rewards = task.Result.Children;
    // Cleared only after a successful read. Placeholder entries from the add methods are dropped
    // here and replaced by what the server holds.
    EGamePointUseLogHashtable.Clear();
    foreach (var child in rewards) {
        var entries = task.Result.Child(child.Key).Children;

        var mEGamePointUseLogArr = new ArrayList();
        foreach (var entry in entries) {
            var mEGamePointUseLog = new EGamePointUseLog();

            // An entry written by addEGamePointUseOwnerLog is a node with count and owner
            // children, while one written by addEGamePointUseLog is a bare number. Both shapes
            // become one EGamePointUseLog, with the entry key as its time.
            if (entry.HasChildren) {
                mEGamePointUseLog.EGamePointUseTime = Convert.ToString(entry.Key);

                var details = task.Result.Child(child.Key).Child(entry.Key).Children;
                foreach (var detail in details) {
                    if (detail.Key == EGamePointUseLogTag.EGamePointUsePcs) {
                        mEGamePointUseLog.EGamePointUsePcs = Convert.ToInt32(detail.Value);
                    } else if (detail.Key == EGamePointUseLogTag.EGamePointUseOwner) {
                        // The owner ID is stored in EGamePointUseAddress.
                        mEGamePointUseLog.EGamePointUseAddress = Convert.ToString(detail.Value);
                    }
                }
            } else {
                mEGamePointUseLog.EGamePointUseTime = Convert.ToString(entry.Key);
                mEGamePointUseLog.EGamePointUsePcs = Convert.ToInt32(entry.Value);

            }

            mEGamePointUseLogArr.Add(mEGamePointUseLog);
        }

        if (EGamePointUseLogHashtable.ContainsKey(child.Key)) {
            EGamePointUseLogHashtable[child.Key] = mEGamePointUseLogArr;
        } else {
            EGamePointUseLogHashtable.Add(child.Key, mEGamePointUseLogArr);
        }
    }
});

    }
    /// <summary>
    /// Appends a blank entry locally first, so getEGamePointRewardTimes counts the use at once,
    /// before the re-read. The count is written at rewardID/uploadTime, so two calls that get the
    /// same time string write the same node and count as one after the re-read. The reward is also
    /// recorded through MainDatabase's reward-info collection.
    /// </summary>
    public void addEGamePointUseLog(string rewardUnit, string EGamePointRewardID, int EGamePointUsePcs) {
        string uploadTime = DatabaseUtility.getUpateTimeStringForLog();
        if (EGamePointUseLogHashtable.Contains(EGamePointRewardID)) {
            var mArrayList = (ArrayList)EGamePointUseLogHashtable[EGamePointRewardID];
            mArrayList.Add(new EGamePointUseLog());
        } else {
            var mArrayList = new ArrayList();
            mArrayList.Add(new EGamePointUseLog());
            EGamePointUseLogHashtable.Add(EGamePointRewardID, mArrayList);
        }

        if (EGamePointUse_DatabaseReference != null) {
            EGamePointUse_DatabaseReference.Child(EGamePointRewardID).Child(uploadTime).SetValueAsync(EGamePointUsePcs);
        } else {
            Debug.LogError("addEGamePointUseLog EGamePointUse_DatabaseReference is null!");
        }

        MainDatabase.getInstance().getGPRewardInfoCollection().addEPlayerRewardInfoWithoutPlayInfo(rewardUnit, EGamePointRewardID);

        // Re-reads the whole log; when the callback runs, the blank placeholder is replaced by the
        // parsed entry.
        iniEGamePointUseController();
    }

    /// <summary>
    /// Same flow as addEGamePointUseLog, but writes the count and the owner as two children of the
    /// time node and skips the reward-info call. The Hashtable indexer yields null for a missing
    /// key, so the cast gives null and a new list is created.
    /// </summary>
    public void addEGamePointUseOwnerLog(string EGamePointRewardID, int EGamePointUsePcs, string EOwnerID) {
        string uploadTime = DatabaseUtility.getUpateTimeStringForLog();

        var mArrayList = (ArrayList)EGamePointUseLogHashtable[EGamePointRewardID];
        if (mArrayList == null) {
            mArrayList = new ArrayList();
            EGamePointUseLogHashtable[EGamePointRewardID] = mArrayList;
        }
        mArrayList.Add(new EGamePointUseLog());

        EGamePointUse_DatabaseReference.Child(EGamePointRewardID).Child(uploadTime).Child(EGamePointUseLogTag.EGamePointUsePcs).
            SetValueAsync(EGamePointUsePcs);

        EGamePointUse_DatabaseReference.Child(EGamePointRewardID).Child(uploadTime).Child(EGamePointUseLogTag.EGamePointUseOwner).
            SetValueAsync(EOwnerID);

        iniEGamePointUseController();
    }

    /// <summary>
    /// Returns the live table, not a copy, so its contents change whenever a re-read completes.
    /// </summary>
    public Hashtable getEGamePointUseLogHashtable() {
        return EGamePointUseLogHashtable;
    }

    /// <summary>
    /// True once any entry exists for the reward ID, even a local placeholder.
    /// </summary>
    public bool isCompleteEGamePointReward(string EGamePointRewardID) {
        return EGamePointUseLogHashtable.ContainsKey(EGamePointRewardID);
    }

    /// <summary>
    /// Number of logged uses for the reward ID, placeholders included, and 0 when the ID has none.
    /// For example, two stored entries plus one just-added placeholder give 3.
    /// </summary>
    public int getEGamePointRewardTimes(string EGamePointRewardID) {
        if (!EGamePointUseLogHashtable.Contains(EGamePointRewardID))
            return 0;

        return ((ArrayList)EGamePointUseLogHashtable[EGamePointRewardID]).Count;
    }
}
