/*
 * Records pay product IDs for one player under Player/<UID>/EStorePayLog/, each as the plain value
 * of a child named by the current log time string. The reference is bound in the constructor, and
 * isReady is true right after it because no data has to arrive first.
 */
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase;

public class EStorePayLogController {

    static string slash = "/";

    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    DatabaseReference EStorePayLog_DatabaseReference = null;

    static string EStorePayLog_Tag = "EStorePayLog" + slash;

    string PlayerReference = string.Empty;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    private bool isReceived = false;

    public EStorePayLogController(string UID) {
        iniEStorePayLogController(UID);
    }

    void iniEStorePayLogController(string UID) {

        app = FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        // Each instance binds its own reference and marks itself ready.
        if (EStorePayLog_DatabaseReference == null) {
            EStorePayLog_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + EStorePayLog_Tag);

            isReceived = true;

        }

    }

    public void addEStorePayProductLog(string StorePayProductID) {

        // Entries with the same time string share one child, and the later ID replaces the earlier
        // one.
        EStorePayLog_DatabaseReference.Child(DatabaseUtility.getUpateTimeStringForLog()).SetValueAsync(StorePayProductID);

    }

    public bool isReady() {
        return isReceived;
    }

}
