/*
 * Keeps one player's two sound settings in step with the realtime database node
 * Player/<UID>/EPlaySetting/ under MainDatabase.rootTable. The constructor binds the reference and
 * attaches a ValueChanged listener. Each event that carries data rebuilds EPlaySetting from two
 * children, calls the registered BGM and SE callbacks, and marks the controller ready. An event
 * for a missing node goes instead to addNewPlayer, which can seed default settings. The update_
 * methods change the local copy first and then write that one child, which raises the listener
 * again with the new value.
 */
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase;
using UnityEngine;

public class EPlaySettingController {

    static string slash = "/";

    /// <summary>
    /// Every path piece ends in a slash, so segments join by plain concatenation.
    /// </summary>
    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;

    /// <summary>
    /// Held per instance and bound once, to this UID's settings node.
    /// </summary>
    DatabaseReference EPlaySetting_DatabaseReference = null;

    static string EPlaySetting_Tag = "EPlaySetting" + slash;

    string PlayerReference = string.Empty;

    private UpdatePlaySettingUI updatePlaySettingUI;

    private UpdatePlaySetting2UI updatePlaySetting2UI;

    public EPlaySetting EPlaySetting;

    private const int kMaxLogSize = 16382;

    private FirebaseApp app;

    private bool isReceived = false;

    private delegate void UpdatePlaySettingUI();

    private delegate void UpdatePlaySetting2UI();

    public EPlaySettingController(string UID) {
        iniEPlaySettingController(UID);
    }

    void iniEPlaySettingController(string UID) {

        app = FirebaseApp.DefaultInstance;

        // Points the editor build at the configured URL; when the options carry none, the call is
        // skipped.
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;

        if (EPlaySetting_DatabaseReference == null) {

            EPlaySetting_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(PlayerReference + EPlaySetting_Tag);

            EPlaySetting_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {

                // On a database error the event is dropped, leaving the previous EPlaySetting and
                // isReceived unchanged.
                if (e2.DatabaseError != null) {

                    return;

                }

                if (e2.Snapshot != null && e2.Snapshot.Exists) {

                    EPlaySetting = new EPlaySetting();

                    // A missing child has a null Value, which Convert.ToInt32 turns into 0.
                    EPlaySetting.EBGMSound = Convert.ToInt32(e2.Snapshot.Child(EPlaySettingTag.EBGMSound).Value);
                    EPlaySetting.EAudioSound = Convert.ToInt32(e2.Snapshot.Child(EPlaySettingTag.EAudioSound).Value);

                    // The callbacks run only after both fields are set, so a UI that reads
                    // EPlaySetting sees a complete object.
                    if (updatePlaySettingUI != null) {

                        updatePlaySettingUI();

                    }
                    if (updatePlaySetting2UI != null) {

                        updatePlaySetting2UI();

                    }

                    isReceived = true;
                } else {

                    // With no node yet, addNewPlayer writes defaults only for a newer player, and
                    // that write raises this event again with data; otherwise isReceived stays
                    // false.
                    addNewPlayer();

                }
                return;
            };
        }

    }

    /// <summary>
    /// Only one callback of each kind is kept; registering again replaces the previous one.
    /// </summary>
    public void registerBGMUpdateUI(Action updateUI) {
        updatePlaySettingUI = new UpdatePlaySettingUI(updateUI);
    }

    public void registerSEUpdateUI(Action updateUI) {
        updatePlaySetting2UI = new UpdatePlaySetting2UI(updateUI);
    }

    public void update_EBGMSound(int EBGMSound) {

        // EPlaySetting is set only by a snapshot with data or by addNewPlayer, so one of those
        // must have run before this call.
        EPlaySetting.EBGMSound = EBGMSound;

        if (EPlaySetting_DatabaseReference != null) {

            EPlaySetting_DatabaseReference.Child(EPlaySettingTag.EBGMSound).SetValueAsync(EPlaySetting.EBGMSound);

        } else {

        }

    }

    public void update_EAudioSound(int EAudioSound) {

        EPlaySetting.EAudioSound = EAudioSound;

        if (EPlaySetting_DatabaseReference != null) {

            EPlaySetting_DatabaseReference.Child(EPlaySettingTag.EAudioSound).SetValueAsync(EPlaySetting.EAudioSound);

        } else {

        }

    }

    public void addNewPlayer() {

        // Writes the defaults only when the player info marks this player as newer with the value
        // 1; any other value leaves the node absent.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1) {

            EPlaySetting = new EPlaySetting();

            // The whole object goes out in one raw JSON write, so both fields appear together and
            // the listener sees a full node.
            string json = JsonUtility.ToJson(EPlaySetting);

            if (EPlaySetting_DatabaseReference != null) {

                EPlaySetting_DatabaseReference.SetRawJsonValueAsync(json);

            }

        }
    }

    /// <summary>
    /// True after the first event that carried data.
    /// </summary>
    public bool isReady() {
        return isReceived;
    }

}
