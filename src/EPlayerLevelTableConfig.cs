/*
 * Loads the player level table once from the Firebase Realtime Database node
 * Config/EPlayerLevelTableConfig and keeps it in memory, keyed by each child node's key. The
 * constructor starts an asynchronous read. Its continuation parses each child into an
 * ELevelConfig, fills the hashtable, sets the ready flag and then calls the UI callback if one is
 * registered. The table is empty until that read completes, so callers should check isReady() or
 * register a callback before using the lookups.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class EPlayerLevelTableConfig
{
    /// <summary>
    /// Built once when the class is first used, so a later change to MainDatabase.rootTable does
    /// not move this path.
    /// </summary>
    private static string EPlayerLevelTableConfig_TAG = MainDatabase.rootTable + "Config/EPlayerLevelTableConfig";
    private DatabaseReference EPlayerLevelTableConfig_DatabaseReference = null;

    private delegate void UpdateEPlayerLevelUI();
    private UpdateEPlayerLevelUI updateEPlayerLevelUI;

    /// <summary>
    /// Maps each child key of the table node to its ELevelConfig; getEPlayLevelConfig looks entries
    /// up by the level's decimal string.
    /// </summary>
    private Hashtable EPlayerLevelConfigHashtable = new Hashtable();

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    /// <summary>
    /// Stays false until a read succeeds with existing data; a failed, cancelled or empty read
    /// leaves it false, and nothing here starts another read.
    /// </summary>
    bool isReceived = false;

    public EPlayerLevelTableConfig(string UID)
    {
        iniEPlayerLevelTableConfig(UID);
    }

    private void iniEPlayerLevelTableConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        // Gives the editor the database URL from the app's options, and skips this when none is
        // configured.
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        // Each instance holds its own reference and starts its own fetch.
        if (EPlayerLevelTableConfig_DatabaseReference == null)
        {
            EPlayerLevelTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EPlayerLevelTableConfig_TAG);
            // The continuation, and so the registered callback, runs on the Unity main thread.
            EPlayerLevelTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EPlayerLevelTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EPlayerExisterTableConfig task.Result is null");
                }
                else
                {
                    if (task.Result != null)
                    {
                        if (task.Result.Exists)
                        {
                            IEnumerable<DataSnapshot> subsets = task.Result.Children;
                            foreach (DataSnapshot data in subsets)
                            {
                                // Each child node is one level, and its own children are that
                                // level's named stats.
                                IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                                ELevelConfig EPlayLevelConfigTemp = new ELevelConfig();
                                foreach (DataSnapshot child in childSnapshots)
                                {
                                    if (child.Key == ELevelTag.CrystalView)
                                    {
                                        // Values go through Convert.ToInt32, so a stored 120 stays
                                        // 120 and a fractional 2.5 rounds to even and becomes 2.
                                        EPlayLevelConfigTemp.CrystalView = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ELevelTag.ExpMax)
                                    {
                                        EPlayLevelConfigTemp.ExpMax = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ELevelTag.HPMax)
                                    {
                                        EPlayLevelConfigTemp.HPMax = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ELevelTag.MPMax)
                                    {
                                        EPlayLevelConfigTemp.MPMax = System.Convert.ToInt32(child.Value);
                                    }
                                    else
                                    {
                                        // Unknown stat names are logged and skipped, so that field
                                        // keeps its default.
                                        Debug.LogError("EPlayerLevelTableConfig error Key - " + child.Key);
                                    }

                                }
                                // Assignment replaces an entry with a repeated key, where
                                // Hashtable.Add would throw on the duplicate.
                                if (EPlayerLevelConfigHashtable.ContainsKey(data.Key))
                                {
                                    EPlayerLevelConfigHashtable[data.Key] = EPlayLevelConfigTemp;
                                }
                                else
                                {
                                    EPlayerLevelConfigHashtable.Add(data.Key, EPlayLevelConfigTemp);
                                }
                            }
                            // isReceived is set first, so a poll of isReady() inside the
                            // callback sees true.
                            isReceived = true;
                            if (updateEPlayerLevelUI != null) updateEPlayerLevelUI();
                        }
                        else
                        {
                            Debug.LogError("EPlayerLevelTableConfig - without any info, need to check database");
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Stores a single callback and replaces any earlier one; it runs only when the fetch
    /// completes, so registering after the data has arrived does not call it.
    /// </summary>
    public void registerUpdateUI(Action updateUI)
    {
        updateEPlayerLevelUI = updateUI.Invoke;
    }

    public ELevelConfig getEPlayLevelConfig(int level)
    {
        // The level becomes its decimal string, so level 5 looks up key "5" and would not match a
        // key stored as "05"; an absent key gets null from the Hashtable.
        return (ELevelConfig)EPlayerLevelConfigHashtable[System.Convert.ToString(level)];
    }

    public int getLevelConfigSize()
    {
        // Returns 0 until the read has filled the table.
        return EPlayerLevelConfigHashtable.Count;
    }

    public bool isReady()
    {
        return isReceived;
    }

}
