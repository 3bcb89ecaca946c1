/*
 * Tracks one player's item counts at Player/<UID>/EPlayerItemPackage/ as a Hashtable keyed by item
 * tag. The listener merges each snapshot's children into the table, calls the UI callback and
 * marks the controller ready. An empty node is filled with a default EPlayerItemPackage, and a
 * node holding just the value 1 is rebuilt from the table's current contents. update_EItem sets
 * one item locally and writes that child. The typed EPlayerItemPackage field is assigned only when
 * the node is seeded or rebuilt, so the table holds the live counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Firebase.Database;
using Firebase.Unity.Editor;

public class EPlayerItemPackageController
{
    private delegate void UpdatePlayerItemPackageUI();

    /// <summary>
    /// A single callback slot; registerUpdateUI overwrites it.
    /// </summary>
    private UpdatePlayerItemPackageUI updatePlayerItemPackageUI;

    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    // firebase reference
    static string slash = "/";
    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private string PlayerReference = string.Empty;
    /// <summary>
    /// Held per instance and assigned once, to this UID's path.
    /// </summary>
    private DatabaseReference EPlayerItemPackage_DatabaseReference = null;
    private static string EPlayerItemPackage_TAG = "EPlayerItemPackage" + slash;

    public EPlayerItemPackage EPlayerItemPackage;
    /// <summary>
    /// Set only on the normal merge path; an error, an empty node or the value-1 case leave it
    /// unchanged.
    /// </summary>
    private bool isReceived = false;

    /// <summary>
    /// Merged, never cleared: keys deleted from the database stay here with their last value.
    /// Values are whatever the snapshot delivered (database numbers arrive boxed, e.g. as long) or
    /// the int passed to update_EItem, so read them through Convert rather than a cast.
    /// </summary>
    public System.Collections.Hashtable EPlayerItemPackageHashtable = new System.Collections.Hashtable();

    public EPlayerItemPackageController(string UID)
    {
        iniEPlayerItemPackageController(UID);
    }

    private void iniEPlayerItemPackageController(string UID)
    {
        // Set up the Editor before calling into the realtime database.
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (EPlayerItemPackage_DatabaseReference == null)
        {
            EPlayerItemPackage_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EPlayerItemPackage_TAG);
            EPlayerItemPackage_DatabaseReference.ValueChanged +=
            (sender2, e2) =>
            {
                // Handle the ValueChanged event.
                if (e2.DatabaseError != null)
                {
                    // Errors are logged and that snapshot is skipped.
                    Debug.LogError("LoginDatabase - " + e2.DatabaseError.Message);
                    return;
                }
                if (e2.Snapshot != null && e2.Snapshot.Exists)
                {
                    // GetRawJsonValue returns the node's JSON text. "1" means the node is the bare
                    // number 1 rather than an object of items, and in that case the node is
                    // rewritten from the table.
                    if (e2.Snapshot.GetRawJsonValue().ToString() == "1")
                    {
                        Debug.LogError("Special case - recoveryFormTempDatabase");
                        // Does not set isReceived; the write it makes raises a new event, which
                        // takes the merge path.
                        recoveryFormTempDatabase();
                    }
                    else
                    {
                        IEnumerable<DataSnapshot> MySnapshot = e2.Snapshot.Children;
                        foreach (var item in MySnapshot)
                        {
                            // Existing keys are overwritten and new ones are added; the Hashtable
                            // indexer setter alone would also add missing keys.
                            if (EPlayerItemPackageHashtable.ContainsKey(item.Key))
                            {
                                EPlayerItemPackageHashtable[item.Key] = item.Value;
                            }
                            else
                            {
                                EPlayerItemPackageHashtable.Add(item.Key, item.Value);
                            }
                        }

                        // Runs before isReceived is set, so isReady is still false inside the
                        // first callback.
                        if (updatePlayerItemPackageUI != null)
                        {
                            updatePlayerItemPackageUI();
                        }
                        isReceived = true;
                    }
                }
                else
                {
                    addNewPlayer();
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI)
    {
        updatePlayerItemPackageUI = new UpdatePlayerItemPackageUI(updateUI);
    }

    public void update_EItem(string EItem_Tag, int value)
    {
        // Sets the count outright rather than adding to it: update_EItem("EItem00001", 5) stores 5
        // whatever was there before.
        if (EPlayerItemPackageHashtable.ContainsKey(EItem_Tag))
        {
            EPlayerItemPackageHashtable[EItem_Tag] = value;
        }
        else
        {
            EPlayerItemPackageHashtable.Add(EItem_Tag, value);
        }

        if (EPlayerItemPackage_DatabaseReference != null)
        {
            // Writes the value now in the table, which is the int just stored, to the child named
            // by the tag.
            EPlayerItemPackage_DatabaseReference.Child(EItem_Tag).SetValueAsync(EPlayerItemPackageHashtable[EItem_Tag]);
        }
        else
        {
            Debug.LogError("EPlayerCondition_DatabaseReference is null");
        }
    }

    private void recoveryFormTempDatabase()
    {
        // Each item is read from the table. A tag the table lacks yields null, and
        // Convert.ToInt32(null) gives 0, so missing items come back as 0. A value that is not
        // numeric throws and stops the rebuild.
        EPlayerItemPackage = new EPlayerItemPackage(
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00001"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00002"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00003"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00004"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00005"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00006"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00007"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00008"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00009"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00010"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00011"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00012"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00013"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00014"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00015"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00016"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00017"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00018"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00019"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00020"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00021"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00022"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00023"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00024"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00025"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00026"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem00027"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem10000"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem20000"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50000"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50001"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50002"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50003"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50004"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem50005"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem90001"]),
        Convert.ToInt32(EPlayerItemPackageHashtable["EItem99999"])
        );

        string json = JsonUtility.ToJson(EPlayerItemPackage);

        if (EPlayerItemPackage_DatabaseReference != null)
        {
            // Replaces the bare 1 with the full package object.
            EPlayerItemPackage_DatabaseReference.SetRawJsonValueAsync(json);
        }
    }

    /// <summary>
    /// Unlike most controllers, no new-player check: any empty node is filled with a default
    /// package.
    /// </summary>
    public void addNewPlayer()
    {
        {
            EPlayerItemPackage = new EPlayerItemPackage();

            string json = JsonUtility.ToJson(EPlayerItemPackage);

            if (EPlayerItemPackage_DatabaseReference != null)
            {
                EPlayerItemPackage_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    public bool isReady()
    {
        // True after the first merged snapshot; it is never reset.
        return isReceived;
    }
}
