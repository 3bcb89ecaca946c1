/*
 * Mirrors the player's level, experience, HP, MP, their maxima, several timestamps, crystal view
 * and item package size from rootTable + "Player/" + UID + "/EPlayerCondition/". The constructor
 * subscribes to ValueChanged once. Each change with data rebuilds the EPlayerCondition object,
 * publishes the crystal view to UserConstant, calls the registered UI callback and marks the
 * controller ready. If the node has no data, a default record is written for new players. The
 * update_ methods set the local field first and then write that one child, so the local value
 * changes at once and the next snapshot rebuilds the object from the server.
 */
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;

public class EPlayerConditionController {
    private static string slash = "/";
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    /// <summary>
    /// Held per instance and subscribed once, so each instance watches its own UID's node.
    /// </summary>
    private DatabaseReference EPlayerCondition_DatabaseReference = null;

    private static string EPlayerCondition_Tag = "EPlayerCondition" + slash;

    /// <summary>
    /// Holds at most one UI callback, since registerUpdateExpUI replaces any earlier one.
    /// </summary>
    private delegate void UpdatePlayerConditionExpUI();
    private UpdatePlayerConditionExpUI updatePlayerConditionExpUI;

    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private string PlayerReference = string.Empty;
    /// <summary>
    /// Null until the first snapshot with data or until addNewPlayer runs. Every update_ method
    /// dereferences it without a check, so one of these must have happened first.
    /// </summary>
    public EPlayerCondition EPlayerCondition;

    /// <summary>
    /// Set on the first snapshot with data and never cleared; read through isReady.
    /// </summary>
    private bool isReceived;

    public EPlayerConditionController(string UID) {
        iniEPlayerConditionController(UID);
    }

    /// <summary>
    /// UID is not kept; it is used only to build the node path.
    /// </summary>
    private void iniEPlayerConditionController(string UID) {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (EPlayerCondition_DatabaseReference == null) {

            EPlayerCondition_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EPlayerCondition_Tag);
            EPlayerCondition_DatabaseReference.ValueChanged += HandleValueChanged;

        }
    }

    /// <summary>
    /// Wraps the Action in the private delegate type. The callback then runs after every snapshot
    /// with data, including changes written through the update_ methods.
    /// </summary>
    public void registerUpdateExpUI(Action updateUI) {
        this.updatePlayerConditionExpUI = new UpdatePlayerConditionExpUI(updateUI.Invoke);
    }

    private void HandleValueChanged(object sender2, EventArgs e2) {
        if (e2 is ValueChangedEventArgs args) {
            // An error is dropped silently here, unlike in the guardian and unlock controllers,
            // and isReceived stays false.
            if (args.DatabaseError != null) {
                return;
            }
            // A snapshot that exists but lacks a child reads that field as 0, because the child's
            // Value is null and Convert maps null to 0.
            if (args.Snapshot != null && args.Snapshot.Exists) {
                // A new object replaces the old one on every change, so references taken earlier
                // from this field go stale.
                EPlayerCondition = new EPlayerCondition();
                EPlayerCondition.ELevel = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.ELevel).Value);
                EPlayerCondition.EExp = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EExp).Value);
                EPlayerCondition.EHP = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EHP).Value);
                EPlayerCondition.EMP = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EMP).Value);
                EPlayerCondition.EMaxExp = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EMaxExp).Value);
                EPlayerCondition.EMaxHP = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EMaxHP).Value);
                EPlayerCondition.EMaxMP = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EMaxMP).Value);
                EPlayerCondition.EMissionComplete = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EMissionComplete).Value);
                EPlayerCondition.EHPLastUpateTime = Convert.ToInt64(args.Snapshot.Child(EPlayerConditionTag.EHPLastUpateTime).Value);
                EPlayerCondition.EMPLastUpateTime = Convert.ToInt64(args.Snapshot.Child(EPlayerConditionTag.EMPLastUpateTime).Value);
                EPlayerCondition.EExisterChangeLastUpateTime = Convert.ToInt64(args.Snapshot.Child(EPlayerConditionTag.EExisterChangeLastUpateTime).Value);
                EPlayerCondition.ECrystalView = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.ECrystalView).Value);
                EPlayerCondition.EItemPackageSize = Convert.ToInt32(args.Snapshot.Child(EPlayerConditionTag.EItemPackageSize).Value);

                // The global is set only here. update_ECrystalView changes the field, but
                // UserConstant follows only when the next snapshot arrives.
                UserConstant.VISIBLE_CRYSTAL_MAX_SIZE = EPlayerCondition.ECrystalView;

                if (updatePlayerConditionExpUI != null) {
                    updatePlayerConditionExpUI();
                }

                isReceived = true;
            } else {
                // An empty node leads to addNewPlayer, and isReceived stays false until a snapshot
                // with data arrives.
                addNewPlayer();
            }
        }
    }

    /// <summary>
    /// The local level is set first, but the derived values are written through
    /// integrationConditionAndLevel before the level itself reaches the database.
    /// </summary>
    public void update_ELevel(int ELevel) {
        this.EPlayerCondition.ELevel = ELevel;

        integrationConditionAndLevel(ELevel);
        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.ELevel).SetValueAsync(this.EPlayerCondition.ELevel);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    /// <summary>
    /// Applies the level's config through the controllers that MainDatabase hands out, not through
    /// this directly. The HP and MP maxima add the usage limit when the usage flag is 1: with HPMax
    /// 100, EHP_Usage 1 and EHP_Limit 20, EMaxHP becomes 120, and with any other flag it is 100. If
    /// no config exists for the level, the error is logged and only the level changes.
    /// </summary>
    private void integrationConditionAndLevel(int ELevel) {
        if (MainDatabase.getInstance().getELevelConfig(ELevel) != null) {
            ELevelConfig mELevelConfig = MainDatabase.getInstance().getELevelConfig(ELevel);

            MainDatabase.getInstance().getEPlayerConditionController().update_EMaxExp(mELevelConfig.ExpMax);

            if (MainDatabase.getInstance().getEPlayerConditionUsage().EHP_Usage == 1) {
                MainDatabase.getInstance().getEPlayerConditionController().update_EMaxHP(mELevelConfig.HPMax +
                    MainDatabase.getInstance().getEPlayerConditionUsage().EHP_Limit);
            } else {
                MainDatabase.getInstance().getEPlayerConditionController().update_EMaxHP(mELevelConfig.HPMax);
            }

            // Compares against the maximum before it is raised below, so the MP timestamp is
            // stamped when MP was full at the old level. For example, EMP 50 with an old EMaxMP of
            // 50 stamps the time, and then EMaxMP rises to the new level's value.
            if (MainDatabase.getInstance().getEPlayerCondition().EMP >= MainDatabase.getInstance().getEPlayerCondition().EMaxMP) {
                MainDatabase.getInstance().getEPlayerConditionController().update_EMPLastUpateTime();
            }
            if (MainDatabase.getInstance().getEPlayerConditionUsage().EMP_Usage == 1) {
                MainDatabase.getInstance().getEPlayerConditionController().update_EMaxMP(mELevelConfig.MPMax +
                    MainDatabase.getInstance().getEPlayerConditionUsage().EMP_Limit);
            } else {
                MainDatabase.getInstance().getEPlayerConditionController().update_EMaxMP(mELevelConfig.MPMax);
            }
            // Refills the crystal unlock count to its stored maximum on every level change.
            MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes);


            MainDatabase.getInstance().getEPlayerConditionController().update_ECrystalView(mELevelConfig.CrystalView);
        } else {
            Debug.LogError("EPlayerCondition - integrationConditionAndLevel getELevelConfig is null");
        }
    }

    public void update_EHP(int EHP) {
        this.EPlayerCondition.EHP = EHP;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EHP).SetValueAsync(this.EPlayerCondition.EHP);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EMP(int EMP) {
        this.EPlayerCondition.EMP = EMP;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMP).SetValueAsync(this.EPlayerCondition.EMP);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    /// <summary>
    /// Unlike most setters here, a null reference is skipped without logging, though the local
    /// value still changes. update_EItemPackageSize behaves the same way.
    /// </summary>
    public void update_EExp(int EExp) {
        this.EPlayerCondition.EExp = EExp;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EExp).SetValueAsync(this.EPlayerCondition.EExp);
        }
    }

    public void update_EMaxExp(int EMaxExp) {
        this.EPlayerCondition.EMaxExp = EMaxExp;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMaxExp).SetValueAsync(this.EPlayerCondition.EMaxExp);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EMaxHP(int EMaxHP) {
        this.EPlayerCondition.EMaxHP = EMaxHP;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMaxHP).SetValueAsync(this.EPlayerCondition.EMaxHP);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EMaxMP(int EMaxMP) {
        this.EPlayerCondition.EMaxMP = EMaxMP;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMaxMP).SetValueAsync(this.EPlayerCondition.EMaxMP);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EMissionComplete(int EMissionComplete) {
        this.EPlayerCondition.EMissionComplete = EMissionComplete;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMissionComplete).SetValueAsync(this.EPlayerCondition.EMissionComplete);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }
    /// <summary>
    /// Stamps the current time from DatabaseUtility.getUpateTime rather than taking a value. The MP
    /// and exister-change variants below work the same way.
    /// </summary>
    public void update_EHPLastUpateTime() {
        this.EPlayerCondition.EHPLastUpateTime = DatabaseUtility.getUpateTime();

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EHPLastUpateTime).SetValueAsync(this.EPlayerCondition.EHPLastUpateTime);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EMPLastUpateTime() {
        this.EPlayerCondition.EMPLastUpateTime = DatabaseUtility.getUpateTime();

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EMPLastUpateTime).SetValueAsync(this.EPlayerCondition.EMPLastUpateTime);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_ExisterChangeLastUpateTime() {
        this.EPlayerCondition.EExisterChangeLastUpateTime = DatabaseUtility.getUpateTime();

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EExisterChangeLastUpateTime).SetValueAsync(this.EPlayerCondition.EExisterChangeLastUpateTime);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_ECrystalView(int ECrystalView) {
        this.EPlayerCondition.ECrystalView = ECrystalView;
        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.ECrystalView).SetValueAsync(this.EPlayerCondition.ECrystalView);
        } else {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    public void update_EItemPackageSize(int EItemPackageSize) {
        this.EPlayerCondition.EItemPackageSize = EItemPackageSize;

        if (EPlayerCondition_DatabaseReference != null) {
            EPlayerCondition_DatabaseReference.Child(EPlayerConditionTag.EItemPackageSize).SetValueAsync(this.EPlayerCondition.EItemPackageSize);
        }
    }

    /// <summary>
    /// Acts only when the player info marks a new player (EPlayerIsNewer == 1); for anyone else, an
    /// empty node stays empty and isReady stays false. The default-valued object is serialized with
    /// JsonUtility and written as the whole node. When that write shows up, the next ValueChanged
    /// finds data and marks the controller ready.
    /// </summary>
    public void addNewPlayer() {
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {
            this.EPlayerCondition = new EPlayerCondition();
            string json = JsonUtility.ToJson(EPlayerCondition);

            if (EPlayerCondition_DatabaseReference != null) {
                EPlayerCondition_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    /// <summary>
    /// Turns true on the first snapshot with data and stays true.
    /// </summary>
    public bool isReady() {
        return isReceived;
    }
}
