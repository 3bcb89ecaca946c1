/*
 * Appends serial-number reward entries for one player under Player/<UID>/ESNRewardLog/. The
 * constructor stores the UID and binds the reference. addESNRewardLog then writes the given SN as
 * the value of a child named by the current log time string. Nothing is read back here.
 */
using System.Collections;
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase;

public class ESNRewardLogController {

    static string slash = "/";

    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    /// <summary>
    /// Held per instance and bound once, so each instance logs under its own UID.
    /// </summary>
    DatabaseReference ESNReward_DatabaseReference = null;

    static string ESNReward_Tag = "ESNRewardLog" + slash;

    Hashtable ESNRewardLogHashtable = new Hashtable();

    string PlayerReference = string.Empty;

    private UpdateESNRewardLogUI updateESNRewardLogUI;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    string UID = string.Empty;
        
    private delegate void UpdateESNRewardLogUI();

    public ESNRewardLogController(string UID) {
        this.UID = UID;
        iniESNRewardController();
    }

    void iniESNRewardController() {

        app = FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        if (ESNReward_DatabaseReference == null) {

            ESNReward_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + ESNReward_Tag);

        }
    }

    /// <summary>
    /// Two calls that get the same time string write to the same child, and the later SN replaces
    /// the earlier one.
    /// </summary>
    public void addESNRewardLog(string SN) {

        ESNReward_DatabaseReference.Child(DatabaseUtility.getUpateTimeStringForLog()).SetValueAsync(SN);

    }
}
