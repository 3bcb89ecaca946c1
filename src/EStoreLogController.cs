/*
 * Records store purchases for one player under Player/<UID>/EStoreLog/. The constructor binds the
 * reference and sets the ready flag at once, since no read is made. Each addEStoreProductLog call
 * uses JsonUtility to serialize an EPlayerStoreLog built from its three arguments. It writes that
 * JSON under a child named by the current log time string.
 */
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase;
using UnityEngine;

public class EStoreLogController {

    static string slash = "/";

    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    DatabaseReference EStoreLog_DatabaseReference = null;

    static string EStoreLog_Tag = "EStoreLog" + slash;

    string PlayerReference = string.Empty;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    private bool isReceived = false;

    public EStoreLogController(string UID) {
        iniEStoreLogController(UID);
    }

    void iniEStoreLogController(string UID) {

        app = FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        // isReceived is set when this instance creates its reference.
        if (EStoreLog_DatabaseReference == null) {
            EStoreLog_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + EStoreLog_Tag);

            isReceived = true;

        }

    }

    public void addEStoreProductLog(string storeProductID, int storeProductPcs, int storeProductPrice) {

        EPlayerStoreLog eStoreLog = new EPlayerStoreLog(storeProductID, storeProductPcs, storeProductPrice);

        string jsonEStoreLog = JsonUtility.ToJson(eStoreLog);

        // SetRawJsonValueAsync replaces the whole child, so a second entry with the same time
        // string overwrites the first.
        EStoreLog_DatabaseReference.Child(DatabaseUtility.getUpateTimeStringForLog()).SetRawJsonValueAsync(jsonEStoreLog);

    }

    public bool isReady() {
        return isReceived;
    }

}
