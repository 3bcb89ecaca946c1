/*
 * Fetches the daily share reward node once per instance and copies each direct child's key and raw
 * value into a flat Hashtable, with no typed parsing. getEDailyShareReward hands out that table
 * itself; the registered callback and isReady signal when it has been filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// Loads the daily share reward table once per instance as a flat key-to-value map.
/// </summary>
public class EDailyShareRewardTableConfig
{
    //Table Name
    static string EDailyShareRewardTableConfig_TAG = MainDatabase.rootTable + "Config/EDailyShareRewardTableConfig";
    DatabaseReference EDailyShareRewardTableConfig_DatabaseReference = null;

    delegate void UpdateEDailyShareRewardUI ();
    UpdateEDailyShareRewardUI updateEDailyShareRewardUI;

    //Firebase Def & Init
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    //ConfigTable
    Hashtable EDailyShareRewardTableConfigHashtable = new Hashtable();
    private bool isReceived = false;
    
    public EDailyShareRewardTableConfig(string UID)
    {
        iniEDailyShareRewardTableConfig (UID);
    }
    
    void iniEDailyShareRewardTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }

        if (EDailyShareRewardTableConfig_DatabaseReference == null)
        {
            EDailyShareRewardTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EDailyShareRewardTableConfig_TAG);
			EDailyShareRewardTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // On failure the error is logged and the table keeps its earlier, empty contents.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EDailyShareRewardTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EDailyShareRewardTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {
                    // Cleared before filling so the table holds exactly the children of this
                    // snapshot.
                    EDailyShareRewardTableConfigHashtable.Clear();

                    IEnumerable<DataSnapshot> child1 = task.Result.Children;
                    foreach (DataSnapshot data1 in child1)
                    {
                        // A child with nested fields is stored as the database client's nested
                        // value, not as a scalar. Add cannot collide here, because the table was
                        // just cleared and sibling keys are unique.
                        EDailyShareRewardTableConfigHashtable.Add(data1.Key, data1.Value);
                    }

                    if (updateEDailyShareRewardUI != null)
                    {
                        updateEDailyShareRewardUI();
                    }
                    isReceived = true;
                }
                
            });
        }
    }

    public void registerUpdateUI(Action updateUI)
    {
        updateEDailyShareRewardUI = new UpdateEDailyShareRewardUI(updateUI);
    }

    /// <summary>
    /// Returns the live table, not a copy. It is empty until the read succeeds, and any change one
    /// caller makes is seen by every other caller.
    /// </summary>
    public Hashtable getEDailyShareReward()
    {
        return EDailyShareRewardTableConfigHashtable;
    }
    
    public bool isReady()
    {
        return isReceived;
    }
}
