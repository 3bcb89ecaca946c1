/*
 * Mirrors one player's game point total and its update time at rootTable/Player/<UID>/EGamePoint/
 * in the Firebase Realtime Database. A ValueChanged listener rebuilds the EGamePoint object on
 * every snapshot, calls the registered UI callback and sets the ready flag. An absent node is
 * seeded with defaults only for a new player. update_EGamePoint stores an absolute total after
 * stamping the time, and it depends on EGamePoint already being set.
 */
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.UI;


public class EGamePointController {
    private static string slash = "/";
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private DatabaseReference EGamePoint_DatabaseReference = null;
    private static string EGamePoint_Tag = "EGamePoint" + slash;

    private delegate void UpdateGamePointUI();
    /// <summary>
    /// Single callback slot: registerUpdateUI replaces any earlier callback.
    /// </summary>
    UpdateGamePointUI updateGamePointUI;

    //CallBack call after database can use or EGamePoint;
    public EGamePoint EGamePoint;

    private const int kMaxLogSize = 16382;
    string PlayerReference = string.Empty;
    FirebaseApp app = null;
    bool isReceived = false;

    public EGamePointController(string UID) {
        iniEGamePointController(UID);
    }

    private void iniEGamePointController(string UID) {
        app = FirebaseApp.DefaultInstance;
        if(app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (EGamePoint_DatabaseReference == null) {
            EGamePoint_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EGamePoint_Tag);
            EGamePoint_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {
                // Errors leave the previous EGamePoint and ready flag as they were.
                if (e2.DatabaseError != null) {
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists) {
                    this.EGamePoint = new EGamePoint();
                    this.EGamePoint.EGamePointTotal = System.Convert.ToInt32(e2.Snapshot.Child(EGamePointTag.EGamePointTotal).Value);
                    this.EGamePoint.EGamePointUpdateTime = System.Convert.ToString(e2.Snapshot.Child(EGamePointTag.EGamePointUpdateTime).Value);

                    // Called before isReceived is set, so on the first load isReady() is still
                    // false inside the callback.
                    if (updateGamePointUI != null) {
                        updateGamePointUI();
                    }

                    isReceived = true;
                } else {
                    addNewPlayer();
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI) {
        updateGamePointUI = new UpdateGamePointUI(updateUI);
    }

    /// <summary>
    /// Replaces the total rather than adding to it; with a total of 40, update_EGamePoint(45)
    /// stores 45. EGamePoint must already be non-null, because it is dereferenced without a check.
    /// </summary>
    public void update_EGamePoint(int point) {
        update_EGamePointLastUpateTime();
        this.EGamePoint.EGamePointTotal = point;
        if (EGamePoint_DatabaseReference != null) {
            EGamePoint_DatabaseReference.Child(EGamePointTag.EGamePointTotal).SetValueAsync(this.EGamePoint.EGamePointTotal);
        }
    }

    public void update_EGamePointLastUpateTime() {
        this.EGamePoint.EGamePointUpdateTime = DatabaseUtility.getUpateTimeString();
        if (EGamePoint_DatabaseReference != null) {
            EGamePoint_DatabaseReference.Child(EGamePointTag.EGamePointUpdateTime).SetValueAsync(this.EGamePoint.EGamePointUpdateTime);
        }
    }

    public void addNewPlayer() {
        // Only a player flagged new (EPlayerIsNewer == 1) gets a default record; for others the
        // node stays absent and isReady() remains false.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {
            this.EGamePoint = new EGamePoint();
            string json_EGamePoint = JsonUtility.ToJson(this.EGamePoint);

            if (EGamePoint_DatabaseReference != null) {
                EGamePoint_DatabaseReference.SetRawJsonValueAsync(json_EGamePoint);
            }
        }
    }

    public bool isReady() {
        return isReceived;
    }
}
