/*
 * Fetches the skill level node once per instance and turns each child into an
 * EExisterSkillLevelConfig holding four integer settings, stored under the child's key. The
 * integer lookup converts the level to a string key, so an entry is found only when its database
 * key is a plain decimal number. Unrecognised field names and an empty node are logged as errors.
 * isReady becomes true before the registered callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// Loads the skill level table once per instance, keyed by level number as a string.
/// </summary>
public class EExisterSkillLevelTableConfig
{
    //Table Name
    static string EExisterSkillLevelTableConfig_TAG = MainDatabase.rootTable + "Config/EExisterSkillLevelTableConfig";
    /// <summary>
    /// Held per instance, so each instance fetches its own table.
    /// </summary>
    DatabaseReference EExisterSkillLevelTableConfig_DatabaseReference = null;

    delegate void UpdateEExisterSkillLevelUI ();
    /// <summary>
    /// One callback slot; registerUpdateUI replaces any earlier one.
    /// </summary>
    UpdateEExisterSkillLevelUI updateEExisterSkillLevelUI;

    //Firebase Def & Init
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    //ConfigTable
    Hashtable EExisterSkillLevelConfigHashtable = new Hashtable();
    private bool isReceived = false;
    
    public EExisterSkillLevelTableConfig(string UID)
    {
        iniEExisterSkillLevelTableConfig (UID);
    }
    
    void iniEExisterSkillLevelTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }

        if (EExisterSkillLevelTableConfig_DatabaseReference == null)
        {
            EExisterSkillLevelTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EExisterSkillLevelTableConfig_TAG);
			// This continuation runs on the Unity main thread, and so does the UI callback.
			EExisterSkillLevelTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // A failed or cancelled read is logged and abandoned, leaving the table empty and
                // isReady false.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EExisterSkillLevelTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EExisterSkillLevelTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {
                    IEnumerable<DataSnapshot> child1 = task.Result.Children;
                    foreach (DataSnapshot data1 in child1)
                    {
                        //可以獲得key, value
                        IEnumerable<DataSnapshot> child2 = task.Result.Child(data1.Key).Children;
                        // A setting absent from the database keeps the default of a new
                        // EExisterSkillLevelConfig.
                        EExisterSkillLevelConfig EExisterSkillLevelConfig = new EExisterSkillLevelConfig();

                        foreach (DataSnapshot data2 in child2)
                        {
					        if (data2.Key == EExisterSkillLevelTag.CDTime)
					        {
					            // Convert.ToInt32 rounds a fraction to the nearest even integer,
					            // so 1.5 becomes 2. It throws on non-numeric text or an
					            // out-of-range value, which ends the loop before isReady is set.
					            EExisterSkillLevelConfig.CDTime = System.Convert.ToInt32(data2.Value);
					        }
					        else if (data2.Key == EExisterSkillLevelTag.HPConsumRate)
					        {
					            EExisterSkillLevelConfig.HPConsumRate = System.Convert.ToInt32(data2.Value);
					        }
					        else if (data2.Key == EExisterSkillLevelTag.MPConsumRate)
					        {
					            EExisterSkillLevelConfig.MPConsumRate = System.Convert.ToInt32(data2.Value);
					        }
					        else if (data2.Key == EExisterSkillLevelTag.UsageMax)
					        {
					            EExisterSkillLevelConfig.UsageMax = System.Convert.ToInt32(data2.Value);
					        }
					        else
					        {
					            // An unknown key is only logged; the remaining keys of this child
					            // are still read.
					            Debug.LogError("EExisterSkillLevelTableConfig error Key - " + data2.Key);
					        }
                        }

                        // Overwrites an entry with the same key, keeping the last one parsed.
                        if (EExisterSkillLevelConfigHashtable.ContainsKey(data1.Key))
                        {
                            EExisterSkillLevelConfigHashtable[data1.Key] = EExisterSkillLevelConfig;
                        }
                        else
                        {
                            EExisterSkillLevelConfigHashtable.Add(data1.Key, EExisterSkillLevelConfig);
                        }

                        
                    }

                    // Set before the callback, so the callback can already rely on isReady and the
                    // getters.
                    isReceived = true;
                    if (updateEExisterSkillLevelUI != null)
                    {
                        updateEExisterSkillLevelUI();
                    }
                }
                else
                {
					// Reached when the read succeeded but the node does not exist, so this is
					// logged as missing data rather than as a read failure.
					Debug.LogError("EExisterSkillLevelTableConfig - without any info, need to check database");
                }
                
            });
        }
    }

    public void registerUpdateUI(Action updateUI)
    {
        updateEExisterSkillLevelUI = new UpdateEExisterSkillLevelUI(updateUI);
    }

    public EExisterSkillLevelConfig getEExisterSkillLevelConfig (int level)
    {
        // Level 4 looks up key "4"; a level with no entry, or any level before the read finishes,
        // yields null.
        return (EExisterSkillLevelConfig)EExisterSkillLevelConfigHashtable[System.Convert.ToString(level)];
    }

    /// <summary>
    /// Counts stored entries. This equals the highest level only when the keys run from 1 to N
    /// without gaps; keys "1", "2" and "5" give 3.
    /// </summary>
    public int getLevelConfigSize()
    {
        return EExisterSkillLevelConfigHashtable.Count;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
