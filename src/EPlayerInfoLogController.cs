/*
 * Mirrors one player's contact log (name, phone, address, mail) between the database node
 * Player/<UID>/EPlayerInfoLog/ and the public EPlayerInfoLog field. The constructor subscribes to
 * that node. Each non-empty snapshot builds a fresh EPlayerInfoLog and marks the controller ready,
 * while an empty node is seeded by addNewPlayer. updatePlayerInfoLog replaces the whole node, and
 * the listener then receives that write.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Firebase.Database;
using Firebase.Unity.Editor;

public class EPlayerInfoLogController
{
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    // firebase reference
    static string slash = "/";
    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + "/";
    string PlayerReference = string.Empty;
    /// <summary>
    /// Held per instance, so each instance creates and subscribes the reference of its own UID.
    /// </summary>
    private DatabaseReference EPlayerInfoLog_DatabaseReference = null;
    static string EPlayerInfoLog_Tag = "EPlayerInfoLog" + "/";

    /// <summary>
    /// Replaced as a whole on every snapshot and every update, never edited in place, so a
    /// reference taken earlier does not see later values.
    /// </summary>
    public EPlayerInfoLog EPlayerInfoLog;
    private static bool isFirstCheck = false;
    private static bool isFirstLoginInToday = false;
    /// <summary>
    /// Set by the listener after a non-empty snapshot; an empty node or a database error leaves it
    /// false.
    /// </summary>
    private bool isReceived = false;

    public EPlayerInfoLogController(string UID)
    {
        iniEPlayerInfoLogController(UID);
    }

    void iniEPlayerInfoLogController(string UID)
    {
        // Set up the Editor before calling into the realtime database.
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + "/";
        if (EPlayerInfoLog_DatabaseReference == null)
        {
            EPlayerInfoLog_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EPlayerInfoLog_Tag);
            EPlayerInfoLog_DatabaseReference.ValueChanged +=
            (sender2, e2) =>
            {
                // Handle the ValueChanged event.
                if (e2.DatabaseError != null)
                {
                    return;
                }
                if (e2.Snapshot != null && e2.Snapshot.Exists)
                {
                    System.Collections.Generic.IEnumerable<DataSnapshot> MySnapshot = e2.Snapshot.Children;
                    // A new object per snapshot means that keys missing from the node take the
                    // constructor's defaults instead of keeping earlier values.
                    EPlayerInfoLog myEPlayerInfoLog = new EPlayerInfoLog();
                    foreach (var item in MySnapshot)
                    {
                        // Only the four EPlayerInfoLogTag keys are read; any other child is
                        // ignored.
                        if (item.Key == EPlayerInfoLogTag.PlayerName)
                        {
                            myEPlayerInfoLog.PlayerName = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoLogTag.PlayerPhone)
                        {
                            myEPlayerInfoLog.PlayerPhone = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoLogTag.PlayerAddress)
                        {
                            myEPlayerInfoLog.PlayerAddress = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoLogTag.PlayerMail)
                        {
                            myEPlayerInfoLog.PlayerMail = System.Convert.ToString(item.Value);
                        }
                    }
                    // Assigned only after all children are read, so the field holds either the
                    // previous log or the complete new one.
                    EPlayerInfoLog = myEPlayerInfoLog;
                    isReceived = true;
                }
                else
                {
                    // Seeds the node when it has no data; if the new-player condition is unmet,
                    // nothing is written and isReady stays false.
                    addNewPlayer();
                }
            };
        }
    }

    public void updatePlayerInfoLog(string PlayerName,
                                  string PlayerPhone,
                                  string PlayerAddress,
                                  string PlayerMail)
    {
        // All four fields are replaced together, so pass the current values for any field that
        // should stay the same.
        EPlayerInfoLog = new EPlayerInfoLog(PlayerName,
                                          PlayerPhone,
                                          PlayerAddress,
                                          PlayerMail);

        string json = JsonUtility.ToJson(EPlayerInfoLog);

        if (EPlayerInfoLog_DatabaseReference != null)
        {
            // SetRawJsonValueAsync overwrites the node, removing any children that are not in this
            // JSON.
            EPlayerInfoLog_DatabaseReference.SetRawJsonValueAsync(json);
        }


    }

    public void addNewPlayer()
    {
        // Writes a record of four empty strings, and only while the main database's player info
        // has EPlayerIsNewer equal to 1.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1)
        {
            EPlayerInfoLog = new EPlayerInfoLog(string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 string.Empty);

            string json = JsonUtility.ToJson(EPlayerInfoLog);

            if (EPlayerInfoLog_DatabaseReference != null)
            {
                EPlayerInfoLog_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    public bool isReady()
    {
        return isReceived;
    }
}
