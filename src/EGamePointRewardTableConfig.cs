/*
 * Loads reward definitions from a Firebase node into EGamePointRewardConfig objects keyed by
 * record key. A one-shot GetValueAsync continuation on the main thread goes through each record's
 * children. It copies the nested reward content map as raw values and converts the scalar fields
 * with Convert. isReady turns true only after all records are stored. The accessors return the
 * cached table, a new table holding every entry, or one record's GetOnce value.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EGamePointRewardTableConfig
{
    private DatabaseReference EGamePointRewardConfig_DatabaseReference = null;
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EGamePointRewardTableConfig_TAG = MainDatabase.rootTable + "Config/EGamePointRewardTableConfig";
    private bool isReceived = false;

    /// <summary>
    /// Keyed by the record's snapshot key, not by the EGamePointRewardID field parsed from inside
    /// the record.
    /// </summary>
    private Hashtable EGamePointRewardConfigHashtable = new Hashtable();

    public EGamePointRewardTableConfig(string UID)
    {
        iniEGamePointRewardConfig(UID);
    }

    void iniEGamePointRewardConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        if (EGamePointRewardConfig_DatabaseReference == null)
        {
            EGamePointRewardConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EGamePointRewardTableConfig_TAG);
            EGamePointRewardConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EGamePointRewardTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EGamePointRewardConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> EGamePointRewardConfigData = task.Result.Children;

                    foreach (var item in EGamePointRewardConfigData)
                    {

                        IEnumerable<DataSnapshot> EGamePointRewardConfigchildren = task.Result.Child(item.Key).Children;
                        // A new config for each record keeps one record's fields from carrying
                        // into the next.
                        EGamePointRewardConfig rewardConfig = new EGamePointRewardConfig();
                        foreach (var chitem in EGamePointRewardConfigchildren)
                        {

                            // Content is a nested map; the other keys are scalars converted below,
                            // and keys that match no tag are ignored.
                            if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardContent)
                            {
                                // Only a content node with children is copied; a plain value under
                                // the content key is skipped and leaves the content map empty.
                                if (task.Result.Child(item.Key).Child(chitem.Key).HasChildren == true)
                                {
                                    IEnumerable<DataSnapshot> EGamePointRewardConfigchildrenchildren = task.Result.Child(item.Key).Child(chitem.Key).Children;
                                    foreach (var chchitem in EGamePointRewardConfigchildrenchildren)
                                    {
                                        // Values are stored exactly as the snapshot returns them,
                                        // without conversion, so code that reads them has to
                                        // convert them itself.
                                        rewardConfig.EGamePointRewardContent.Add(chchitem.Key, chchitem.Value);

                                    }
                                }
                                else
                                {
                                }
                            }
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardCost)
                                rewardConfig.EGamePointRewardCost = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardDescription)
                                rewardConfig.EGamePointRewardDescription = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardID)
                                rewardConfig.EGamePointRewardID = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardUnit)
                                rewardConfig.EGamePointRewardUnit = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardInfoRequire)
                                rewardConfig.EGamePointRewardInfoRequire = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardGetOnce)
                                rewardConfig.EGamePointRewardGetOnce = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EGamePointRewardConfigTag.EGamePointRewardQuota)
                                rewardConfig.EGamePointRewardQuota = Convert.ToInt32(chitem.Value);
                        }
                        // Convert.ToInt32 above gives 0 for null and throws on non-numeric text,
                        // which ends the parse with isReady false. Overwriting an existing key
                        // here avoids the exception Hashtable.Add raises on a duplicate.
                        if (EGamePointRewardConfigHashtable.ContainsKey(item.Key))
                        {
                            EGamePointRewardConfigHashtable[item.Key] = rewardConfig;
                        }
                        else
                        {
                            EGamePointRewardConfigHashtable.Add(item.Key, rewardConfig);
                        }
                    }

                    isReceived = true;
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// Returns the live cache, so edits made by the caller change it.
    /// </summary>
    public Hashtable getAllEGamePointRewardConfigHashtable()
    {
        return EGamePointRewardConfigHashtable;
    }

    /// <summary>
    /// Builds a new table holding every cached entry. The caller can add or remove entries without
    /// touching the cache, but the entry objects are the same ones the cache holds.
    /// </summary>
    public Hashtable getNotCompleteEGamePointRewardConfigHashtable()
    {
        Hashtable EGamePointRewardConfigHashtable_NotComplete = new Hashtable();
        foreach (DictionaryEntry entry in EGamePointRewardConfigHashtable)
        {
            EGamePointRewardConfigHashtable_NotComplete.Add(entry.Key, entry.Value);
        }

        return EGamePointRewardConfigHashtable_NotComplete;
    }

    public int getEGamePointRewardChangeQuota(string EGamePointRewardID)
    {
        // Reads the entry's EGamePointRewardGetOnce. For an unknown ID the indexer returns null,
        // and the member access then throws.
        return ((EGamePointRewardConfig)EGamePointRewardConfigHashtable[EGamePointRewardID]).EGamePointRewardGetOnce;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
