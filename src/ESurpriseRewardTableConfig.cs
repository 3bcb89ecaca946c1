/*
 * Loads surprise reward definitions from the Config/ESurpriseRewardTableConfig node of the
 * Firebase Realtime Database into ESurpriseRewardConfig objects keyed by node key. The constructor
 * starts the asynchronous read. Its main-thread continuation parses each reward's content table,
 * cost, description, ID, unit, info requirement, get-once value and quota, then sets the ready
 * flag. Getters return the stored objects or the live table, and give nothing useful before
 * isReady() is true.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class ESurpriseRewardTableConfig
{
    private DatabaseReference ESurpriseRewardConfig_DatabaseReference = null;
    private static string ESurpriseRewardTableConfig_TAG = MainDatabase.rootTable + "Config/ESurpriseRewardTableConfig";

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    /// <summary>
    /// Set only after an existing node is parsed; a failed, cancelled or absent read leaves it
    /// false, and this class starts no second read.
    /// </summary>
    bool isReceived = false;

    /// <summary>
    /// Maps each reward node key to its ESurpriseRewardConfig; the node key and the
    /// ESurpriseRewardID field are read separately, and nothing here requires them to match.
    /// </summary>
    private Hashtable ESurpriseRewardConfigHashtable = new Hashtable();

    public ESurpriseRewardTableConfig(string UID)
    {
        iniESurpriseRewardConfig(UID);
    }

    private void iniESurpriseRewardConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (ESurpriseRewardConfig_DatabaseReference == null)
        {
            ESurpriseRewardConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ESurpriseRewardTableConfig_TAG);
            ESurpriseRewardConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("ESurpriseRewardTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("ESurpriseRewardConfig task.Result is null");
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
                                // Each reward node's children are its fields; a new object per
                                // reward leaves fields absent from the node at their defaults.
                                IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                                ESurpriseRewardConfig ESurpriseRewardConfigTemp = new ESurpriseRewardConfig();
                                foreach (DataSnapshot child in childSnapshots)
                                {
                                    if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardContent)
                                    {
                                        // Content entries are copied only when that field has
                                        // children, each stored by child key with its raw database
                                        // value.
                                        if (task.Result.Child(data.Key).Child(child.Key).HasChildren)
                                        {
                                            IEnumerable<DataSnapshot> subChild = task.Result.Child(data.Key).Child(child.Key).Children;
                                            foreach (DataSnapshot subData in subChild)
                                            {
                                                ESurpriseRewardConfigTemp.ESurpriseRewardContent.Add(subData.Key, subData.Value);
                                            }
                                        }
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardCost)
                                    {
                                        // Numeric fields use Convert.ToInt32, so a stored 100
                                        // stays 100 and a fractional 0.5 rounds to even, giving 0.
                                        ESurpriseRewardConfigTemp.ESurpriseRewardCost = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardDescription)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardDescription = System.Convert.ToString(child.Value);
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardID)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardID = System.Convert.ToString(child.Value);
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardUnit)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardUnit = System.Convert.ToString(child.Value);
                                    } else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardInfoRequire)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardInfoRequire = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardGetOnce)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardGetOnce = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESurpriseRewardConfigTag.ESurpriseRewardQuota)
                                    {
                                        ESurpriseRewardConfigTemp.ESurpriseRewardQuota = System.Convert.ToInt32(child.Value);
                                    }
                                }
                                // Fields whose names match no branch above are skipped without a
                                // log; assignment then replaces a reward with a repeated key,
                                // where Add would throw.
                                if (ESurpriseRewardConfigHashtable.ContainsKey(data.Key))
                                {
                                    ESurpriseRewardConfigHashtable[data.Key] = ESurpriseRewardConfigTemp;
                                }
                                else
                                {
                                    ESurpriseRewardConfigHashtable.Add(data.Key, ESurpriseRewardConfigTemp);
                                }
                            }
                            isReceived = true;
                        }
                    }
                }
            });
        }
    }

    public Hashtable getAllESurpriseRewardConfigHashtable()
    {
        // Returns the live table, so changes made by the caller show up in later lookups.
        return ESurpriseRewardConfigHashtable;
    }

    public ESurpriseRewardConfig getESurpriseRewardObject(string ESurpriseRewardID)
    {
        // Gets null from the Hashtable for an unknown ID or before loading.
        return (ESurpriseRewardConfig)ESurpriseRewardConfigHashtable[ESurpriseRewardID];
    }

    public int getESurpriseRewardChangeQuota(string ESurpriseRewardID)
    {
        // Reads the quota straight from the stored object, so the ID must already be loaded; a
        // reward stored with a quota of 10 returns 10.
        return ((ESurpriseRewardConfig)ESurpriseRewardConfigHashtable[ESurpriseRewardID]).ESurpriseRewardQuota;
    }
    public bool isReady()
    {
        return isReceived;
    }
}
