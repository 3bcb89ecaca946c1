/*
 * Keeps one player's ad-click statistics in memory and mirrored to the Firebase Realtime Database
 * node rootTable/Player/<UID>/EADInfo/. The constructor attaches a ValueChanged listener. The
 * listener rebuilds the EADInfo object from each snapshot, calls the registered UI callback and
 * marks the data ready, or seeds a default record when the node is absent. The three public
 * *CountImplement methods are the write entry points. Each one stamps a time pair, and only after
 * the numeric time write finishes does it bump its own counter and the overall click total. All
 * updates read and change the shared EADInfo field, so they need a loaded or seeded record first.
 */
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.UI;


public class EADInfoController {
    private static string slash = "/";
    /// <summary>
    /// Prefix shared by all player nodes; for UID "u1" the initialiser builds rootTable +
    /// "Player/u1/" from it and then appends "EADInfo/".
    /// </summary>
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private DatabaseReference EADInfo_DatabaseReference = null;
    private static string EADInfo_Tag = "EADInfo" + slash;

    private delegate void UpdateADInfoUI();
    /// <summary>
    /// Single callback slot: registerUpdateUI replaces any earlier callback rather than adding to
    /// it.
    /// </summary>
    UpdateADInfoUI updateADInfoUI;

    //CallBack call after database can use for this.EADInfo
    public EADInfo EADInfo;

    private const int kMaxLogSize = 16382;
    string PlayerReference = string.Empty;
    FirebaseApp app = null;
    /// <summary>
    /// Set only after an existing snapshot has been copied into EADInfo; stays false after database
    /// errors and while only a default record has been written locally.
    /// </summary>
    bool isReceived = false;

    public EADInfoController(string UID) {
        iniEADInfoController(UID);
    }

    private void iniEADInfoController(string UID) {
        app = FirebaseApp.DefaultInstance;
        if(app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        // The reference and its listener are created once per instance, so the handler is never
        // attached twice.
        if (EADInfo_DatabaseReference == null) {
            EADInfo_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EADInfo_Tag);
            // ValueChanged fires once with the current data and again after every change to this
            // node, including the writes made by this class, so EADInfo is rebuilt from the
            // database each time.
            EADInfo_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {
                // On a database error the previous EADInfo and readiness flag are kept unchanged.
                if (e2.DatabaseError != null) {
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists) {
                    // A fresh object replaces the old one, so code holding the earlier EADInfo
                    // instance does not see these new values.
                    this.EADInfo = new EADInfo();
                    // A missing child has a null Value, which Convert turns into 0; the overall
                    // total is read as int while the per-type counts and numeric times are read as
                    // double.
                    this.EADInfo.EADClickTotalCount = System.Convert.ToInt32(e2.Snapshot.Child(EADInfoTag.EADClickTotalCount).Value);

                    this.EADInfo.EADClick_RadarTotalCount = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_RadarTotalCount).Value);
                    this.EADInfo.EADClick_RadarTimeS = System.Convert.ToString(e2.Snapshot.Child(EADInfoTag.EADClick_RadarTimeS).Value);
                    this.EADInfo.EADClick_RadarTimeI = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_RadarTimeI).Value);

                    this.EADInfo.EADClick_RadarUnlockTotalCount = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_RadarUnlockTotalCount).Value);
                    this.EADInfo.EADClick_RadarUnlockTimeS = System.Convert.ToString(e2.Snapshot.Child(EADInfoTag.EADClick_RadarUnlockTimeS).Value);
                    this.EADInfo.EADClick_RadarUnlockTimeI = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_RadarUnlockTimeI).Value);

                    this.EADInfo.EADClick_SummonTotalCount = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_SummonTotalCount).Value);
                    this.EADInfo.EADClick_SummonTimeS = System.Convert.ToString(e2.Snapshot.Child(EADInfoTag.EADClick_SummonTimeS).Value);
                    this.EADInfo.EADClick_SummonTimeI = System.Convert.ToDouble(e2.Snapshot.Child(EADInfoTag.EADClick_SummonTimeI).Value);


                    // The UI is refreshed before isReceived is set, so on the first load the
                    // callback runs while isReady() still returns false.
                    if (updateADInfoUI != null) {
                        updateADInfoUI();
                    }

                    isReceived = true;
                } else {
                    // No record yet: a default one may be written, which this listener then
                    // receives as an existing snapshot.
                    addNewPlayer();
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI) {
        updateADInfoUI = new UpdateADInfoUI(updateUI);
    }



    /// <summary>
    /// Called from each per-type count method, so every recorded click also bumps and writes the
    /// overall total.
    /// </summary>
    private void update_EADInfoClickTotalCount() {
        this.EADInfo.EADClickTotalCount++;
        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClickTotalCount).SetValueAsync(this.EADInfo.EADClickTotalCount);
        }
    }

    /// <summary>
    /// Entry point for a radar click: only the time update is called here, and the count increment
    /// follows from its completion callback.
    /// </summary>
    public void update_EADClick_RadarCountImplement() {
        update_EADClick_RadarTime();
    }
    public void update_EADClick_RadarUnlockCountImplement() {
        update_EADClick_RadarUnlockTime();
    }
    public void update_EADClick_SummonCountImplement() {
        update_EADClick_SummonTime();
    }

    /// <summary>
    /// Example: radar count 2 and total 5 become 3 and 6; the total is incremented and written
    /// before the radar count.
    /// </summary>
    private void update_EADClick_RadarCount() {
        this.EADInfo.EADClick_RadarTotalCount++;
        update_EADInfoClickTotalCount();
        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarTotalCount).SetValueAsync(this.EADInfo.EADClick_RadarTotalCount);
        }
    }
    private void update_EADClick_RadarUnlockCount() {
        this.EADInfo.EADClick_RadarUnlockTotalCount++;
        update_EADInfoClickTotalCount();
        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarUnlockTotalCount).SetValueAsync(this.EADInfo.EADClick_RadarUnlockTotalCount);
        }
    }
    private void update_EADClick_SummonCount() {
        this.EADInfo.EADClick_SummonTotalCount++;
        update_EADInfoClickTotalCount();
        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_SummonTotalCount).SetValueAsync(this.EADInfo.EADClick_SummonTotalCount);
        }
    }


    /// <summary>
    /// Sets the readable time string and the numeric time locally first, then writes both; the
    /// string write is not awaited.
    /// </summary>
    private void update_EADClick_RadarTime() {
        this.EADInfo.EADClick_RadarTimeS = DatabaseUtility.getUpateTimeString();
        this.EADInfo.EADClick_RadarTimeI = DatabaseUtility.getUpateTime();

        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarTimeS).SetValueAsync(this.EADInfo.EADClick_RadarTimeS);

            // The count step is chained to this write so it runs only after the numeric time has
            // been sent; Task.IsCompleted is also true for faulted or canceled tasks, so the
            // increment follows either way.
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarTimeI).SetValueAsync(this.EADInfo.EADClick_RadarTimeI).ContinueWith(task => {
                if (task == null) {
                } else if (task.IsCompleted) {
                    update_EADClick_RadarCount();
                }
            });
        }
    }
    /// <summary>
    /// Same pattern as the radar time update, for the radar-unlock fields and counter.
    /// </summary>
    private void update_EADClick_RadarUnlockTime() {
        this.EADInfo.EADClick_RadarUnlockTimeS = DatabaseUtility.getUpateTimeString();
        this.EADInfo.EADClick_RadarUnlockTimeI = DatabaseUtility.getUpateTime();

        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarUnlockTimeS).SetValueAsync(this.EADInfo.EADClick_RadarUnlockTimeS);

            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_RadarUnlockTimeI).SetValueAsync(this.EADInfo.EADClick_RadarUnlockTimeI).ContinueWith(task => {
                if (task == null) {
                } else if (task.IsCompleted) {
                    update_EADClick_RadarUnlockCount();
                }
            });
        }
    }

    /// <summary>
    /// Same pattern again, for the summon fields and counter.
    /// </summary>
    private void update_EADClick_SummonTime() {
        this.EADInfo.EADClick_SummonTimeS = DatabaseUtility.getUpateTimeString();
        this.EADInfo.EADClick_SummonTimeI = DatabaseUtility.getUpateTime();

        if (EADInfo_DatabaseReference != null) {
            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_SummonTimeS).SetValueAsync(this.EADInfo.EADClick_SummonTimeS);

            EADInfo_DatabaseReference.Child(EADInfoTag.EADClick_SummonTimeI).SetValueAsync(this.EADInfo.EADClick_SummonTimeI).ContinueWith(task => {
                if (task == null) {
                } else if (task.IsCompleted) {
                    update_EADClick_SummonCount();
                }
            });
        }
    }



    /// <summary>
    /// Seeds a default EADInfo only for a player flagged new (EPlayerIsNewer == 1); otherwise
    /// nothing is written, EADInfo stays as it was, possibly null, and isReady() stays false.
    /// </summary>
    private void addNewPlayer() {
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {
            this.EADInfo = new EADInfo();
            // JsonUtility serialises the default object so the whole node is written in one call.
            string json_EADInfo = JsonUtility.ToJson(this.EADInfo);

            if (EADInfo_DatabaseReference != null) {
                EADInfo_DatabaseReference.SetRawJsonValueAsync(json_EADInfo);
            }
        }
    }

    /// <summary>
    /// True once an existing snapshot has been loaded; callers should wait for it before using the
    /// update methods, which dereference EADInfo.
    /// </summary>
    public bool isReady() {
        return isReceived;
    }
}
