/*
 * Loads summon missions from the Config/ESummonMissionTableConfig node of the Firebase Realtime
 * Database and checks the player's progress against them. Each mission is parsed into an
 * ESummonMissionConfig with a title, a reward table and a target table. The target table maps
 * exister IDs to required counts. The completion checks compare those counts with EExisterCount
 * values in the exister book held by MainDatabase's exister book controller, so both this table
 * and that book must be loaded first.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class ESummonMissionTableConfig
{
    private DatabaseReference ESummonMissionConfig_DatabaseReference = null;
    private static string ESummonMission_Tag = MainDatabase.rootTable + "Config/ESummonMissionTableConfig";
    
    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    bool isReceived = false;

    /// <summary>
    /// Maps mission node keys to their parsed ESummonMissionConfig.
    /// </summary>
    private Hashtable ESummonMissionConfigHashtable = new Hashtable();

    public ESummonMissionTableConfig()
    {
        iniESummonMissionConfig();
    }

    private void iniESummonMissionConfig()
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (ESummonMissionConfig_DatabaseReference == null)
        {
            ESummonMissionConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ESummonMission_Tag);
            ESummonMissionConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("ESummonMissionTableConfig read failed: " + task.Exception);
                    return;
                }

                // No Exists test is made, so any non-null result marks the table ready, even if no
                // mission was parsed.
                if (task.Result != null)
                {
                    IEnumerable<DataSnapshot> subsets = task.Result.Children;
                    foreach (DataSnapshot data in subsets)
                    {
                        IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                        ESummonMissionConfig ESummonMissionConfigTemp = new ESummonMissionConfig();
                        foreach (DataSnapshot child in childSnapshots)
                        {
                            if (child.Key == ESummonMissionTag.Title)
                            {
                                ESummonMissionConfigTemp.Title = System.Convert.ToString(child.Value);
                            }
                            else if (child.Key == ESummonMissionTag.RewardTable)
                            {
                                // Reward entries are copied only when the node has children, and
                                // their values stay as raw database objects keyed by child key.
                                if (task.Result.Child(data.Key).Child(child.Key).HasChildren)
                                {
                                    IEnumerable<DataSnapshot> subChild = task.Result.Child(data.Key).Child(child.Key).Children;
                                    foreach (DataSnapshot subData in subChild)
                                    {
                                        ESummonMissionConfigTemp.RewardTable.Add(subData.Key,subData.Value);
                                    }
                                }
                            }
                            else if (child.Key == ESummonMissionTag.TargetTable)
                            {
                                if (task.Result.Child(data.Key).Child(child.Key).HasChildren)
                                {
                                    IEnumerable<DataSnapshot> subChild = task.Result.Child(data.Key).Child(child.Key).Children;
                                    foreach (DataSnapshot subData in subChild)
                                    {
                                        // Target values are kept raw here and converted to int
                                        // only when a completion check reads them.
                                        ESummonMissionConfigTemp.TargetTable.Add(subData.Key, subData.Value);
                                    }
                                }
                            }
                        }
                        // Assignment replaces a mission with a repeated key, where Add would
                        // throw.
                        if (ESummonMissionConfigHashtable.ContainsKey(data.Key))
                        {
                            ESummonMissionConfigHashtable[data.Key] = ESummonMissionConfigTemp;
                        }
                        else
                        {
                            ESummonMissionConfigHashtable.Add(data.Key, ESummonMissionConfigTemp);
                        }
                    }
                    isReceived = true;
                }
            });
        }
    }

    public Hashtable getAllESummonMissionConfigHashtable()
    {
        // Returns the live table, not a copy, so changes made by the caller affect later lookups.
        return ESummonMissionConfigHashtable;
    }

    public ESummonMissionConfig getESummonMissionObject(string ESummonMissionID)
    {
        return (ESummonMissionConfig)ESummonMissionConfigHashtable[ESummonMissionID];
    }

    /// <summary>
    /// Returns true only when the player has at least the required count of every target exister.
    /// For example, a target of 3 for an exister the player holds 2 of gives false, and a mission
    /// with an empty target table gives true.
    /// </summary>
    public bool isCompleteSummonMission(string ESummonMissionID)
    {
        ESummonMissionConfig config = (ESummonMissionConfig)ESummonMissionConfigHashtable[ESummonMissionID];
        Hashtable Required = config.TargetTable;
        foreach (DictionaryEntry entry  in Required)
        {
            int neededNumber = System.Convert.ToInt32(entry.Value);
            // The exister book is looked up by the same key string used in the target table, so
            // both must use identical IDs.
            EExisterInfo info = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBookController().EPlayerExisterBookHashtable[entry.Key];
            if (info.EExisterCount < neededNumber)
            {
                return false;
            }
        }
        return true;
    }

    public string[] getAllESummonMissionChild(string ESummonMissionID)
    {
        ESummonMissionConfig config = (ESummonMissionConfig)ESummonMissionConfigHashtable[ESummonMissionID];
        Hashtable Required = config.TargetTable;
        // Copies the target exister IDs into an array; their order follows Hashtable enumeration,
        // not the order in the database.
        string[] tempArray = new string[Required.Keys.Count];
        Required.Keys.CopyTo(tempArray,0);
        return tempArray;
    }

    /// <summary>
    /// Checks one target exister of one mission: a requirement of 5 with a count of 5 returns true,
    /// since only a count below the requirement fails.
    /// </summary>
    public bool isCompleteSummonMissionChild(string ESummonMissionID, string existerID)
    {
        ESummonMissionConfig config = (ESummonMissionConfig)ESummonMissionConfigHashtable[ESummonMissionID];
        Hashtable Required = config.TargetTable;
        int neededNumber = System.Convert.ToInt32(Required[existerID]);
        EExisterInfo info = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBookController().EPlayerExisterBookHashtable[existerID];
        if (info.EExisterCount < neededNumber)
        {
            return false;
        }
        return true;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
