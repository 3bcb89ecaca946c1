/*
 * Fetches the summon level node once per instance and builds one EExisterSummonLevelConfig per
 * child from three integer fields, stored under the child's key. Lookups by level convert the
 * integer to its decimal string, and getLevelConfigSize reports how many levels were loaded. Field
 * names outside the three known tags, and a missing node, are logged as errors. isReady is set
 * before the registered callback runs, so the callback sees a ready table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// Loads the summon level table once per instance, keyed by level number as a string.
/// </summary>
public class EExisterSummonLevelTableConfig
{
    //Table Name
    static string EExisterSummonLevelTableConfig_TAG = MainDatabase.rootTable + "Config/EExisterSummonLevelTableConfig";
    /// <summary>
    /// Held per instance, so each instance fetches its own table.
    /// </summary>
    DatabaseReference EExisterSummonLevelTableConfig_DatabaseReference = null;

    delegate void UpdateEExisterSummonLevelUI ();
    UpdateEExisterSummonLevelUI updateEExisterSummonLevelUI;

    //Firebase Def & Init
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    //ConfigTable
    Hashtable EExisterSummonLevelConfigHashtable = new Hashtable();
    private bool isReceived = false;
    
    public EExisterSummonLevelTableConfig(string UID)
    {
        iniEExisterSummonLevelTableConfig (UID);
    }
    
    void iniEExisterSummonLevelTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }

        if (EExisterSummonLevelTableConfig_DatabaseReference == null)
        {
            EExisterSummonLevelTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EExisterSummonLevelTableConfig_TAG);
			// This continuation runs on the Unity main thread, and so does the UI callback.
			EExisterSummonLevelTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // Failure or cancellation is logged and the continuation stops, so the table, the
                // flag and the callback are all left untouched.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EExisterSummonLevelTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EExisterSummonLevelTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {
                    IEnumerable<DataSnapshot> child1 = task.Result.Children;
                    foreach (DataSnapshot data1 in child1)
                    {
                        //可以獲得key, value
                        IEnumerable<DataSnapshot> child2 = task.Result.Child(data1.Key).Children;
                        // A new object is made per level; any of the three settings missing in the
                        // database keeps the object's default.
                        EExisterSummonLevelConfig EExisterSummonLevelConfig = new EExisterSummonLevelConfig();

                        foreach (DataSnapshot data2 in child2)
                        {
					        if (data2.Key == EExisterSummonLevelTag.HPPlusRate)
					        {
					            // Convert.ToInt32 throws for non-numeric text or a value outside
					            // the int range, which aborts the remaining levels and leaves
					            // isReady false. A fractional value such as 2.5 rounds to 2.
					            EExisterSummonLevelConfig.HPPlusRate = System.Convert.ToInt32(data2.Value);
					        }
					        else if (data2.Key == EExisterSummonLevelTag.MPPlusRate)
					        {
					            EExisterSummonLevelConfig.MPPlusRate = System.Convert.ToInt32(data2.Value);
					        }
					        else if (data2.Key == EExisterSummonLevelTag.SummonMax)
					        {
					            EExisterSummonLevelConfig.SummonMax = System.Convert.ToInt32(data2.Value);
					        }
					        else
					        {
					            // The key is logged and skipped; the other fields of this level
					            // are still applied.
					            Debug.LogError("EExisterSummonLevelTableConfig error Key - " + data2.Key);
					        }
                        }

                        // An entry with the same key is replaced, so the last parsed object wins.
                        if (EExisterSummonLevelConfigHashtable.ContainsKey(data1.Key))
                        {
                            EExisterSummonLevelConfigHashtable[data1.Key] = EExisterSummonLevelConfig;
                        }
                        else
                        {
                            EExisterSummonLevelConfigHashtable.Add(data1.Key, EExisterSummonLevelConfig);
                        }

                        
                    }

                    // Set first, so code run by the callback already finds isReady true.
                    isReceived = true;
                    if (updateEExisterSummonLevelUI != null)
                    {
                        updateEExisterSummonLevelUI();
                    }
                }
                else
                {
					// Reached only when the read succeeded but the node holds no data.
					Debug.LogError("EExisterSummonLevelTableConfig - without any info, need to check database");
                }
                
            });
        }
    }

    public void registerUpdateUI(Action updateUI)
    {
        // Replaces any earlier callback. Registering after the read has completed never triggers
        // it.
        updateEExisterSummonLevelUI = new UpdateEExisterSummonLevelUI(updateUI);
    }

    public EExisterSummonLevelConfig getEExisterSummonLevelConfig (int level)
    {
        // Level 10 looks up "10"; a missing level, or any call before the read finishes, returns
        // null.
        return (EExisterSummonLevelConfig)EExisterSummonLevelConfigHashtable[System.Convert.ToString(level)];
    }

    public int getLevelConfigSize()
    {
        // Counts loaded entries. With keys "1" to "5" it returns 5, but a gap in the numbering
        // makes it smaller than the highest level.
        return EExisterSummonLevelConfigHashtable.Count;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
