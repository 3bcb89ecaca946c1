/*
 * Fetches the daily reward node once per instance and stores one EDailyRewardConfig per child,
 * keyed by the child's key as a string. Inside each child, the key that matches the EDescription
 * member name fills the description. Every other key is copied with its raw value into that
 * entry's RewardHashtable. getEDailyReward looks entries up by day number; the registered callback
 * runs once the table is filled, and isReady turns true after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// Loads the daily login reward table once per instance, keyed by day number as a string.
/// </summary>
public class EDailyRewardTableConfig
{
    //Table Name
    static string EDailyRewardTableConfig_TAG = MainDatabase.rootTable + "Config/EDailyRewardTableConfig";
    DatabaseReference EDailyRewardTableConfig_DatabaseReference = null;

    delegate void UpdateEDailyRewardUI ();
    UpdateEDailyRewardUI updateEDailyRewardUI;

    //Firebase Def & Init
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    //ConfigTable
    Hashtable EDailyRewardTableConfigHashtable = new Hashtable();
    private bool isReceived = false;
    
    public EDailyRewardTableConfig(string UID)
    {
        iniEDailyRewardTableConfig (UID);
    }
    
    void iniEDailyRewardTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }

        if (EDailyRewardTableConfig_DatabaseReference == null)
        {
            EDailyRewardTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EDailyRewardTableConfig_TAG);
            EDailyRewardTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // A failed or cancelled read is logged and abandoned; the table stays empty and
                // isReady stays false.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EDailyRewardTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EDailyRewardTableConfig task.Result is null");
                    return;
                }

                // A node that does not exist leaves everything unchanged, without a log.
                if (task.Result != null && task.Result.Exists)
                {
                    IEnumerable<DataSnapshot> child1 = task.Result.Children;
                    foreach (DataSnapshot data1 in child1)
                    {
                        //可以獲得key, value
                        IEnumerable<DataSnapshot> child2 = task.Result.Child(data1.Key).Children;
                        EDailyRewardConfig EDailyRewardConfig = new EDailyRewardConfig();

                        foreach (DataSnapshot data2 in child2)
                        {
                            // The key is compared with the name that DatabaseUtility.GetMemberName
                            // returns for the EDescription member, not with a tag constant.
                            if (data2.Key == DatabaseUtility.GetMemberName<string>(() => EDailyRewardConfig.EDescription))
                            {
                                EDailyRewardConfig.EDescription = System.Convert.ToString(data2.Value);
                            }
                            else
                            {
                                // Values are stored unconverted, so callers get whatever type the
                                // database client returned and must convert it themselves.
                                EDailyRewardConfig.RewardHashtable.Add(data2.Key, data2.Value);
                            }
                        }

                        if (EDailyRewardTableConfigHashtable.ContainsKey(data1.Key))
                        {
                            EDailyRewardTableConfigHashtable[data1.Key] = EDailyRewardConfig;
                        }
                        else
                        {
                            EDailyRewardTableConfigHashtable.Add(data1.Key, EDailyRewardConfig);
                        }

                        
                    }

                    // The callback runs before isReceived is set, so isReady is still false inside
                    // it.
                    if (updateEDailyRewardUI != null)
                    {
                        updateEDailyRewardUI();
                    }
                    isReceived = true;
                }
                
            });
        }
    }

    public void registerUpdateUI(Action updateUI)
    {
        updateEDailyRewardUI = new UpdateEDailyRewardUI(updateUI);
    }

    /// <summary>
    /// The day becomes its decimal string, so 3 looks up key "3", not "03". A day with no entry, or
    /// any day asked for before the read finishes, gets null from the Hashtable indexer, and the
    /// cast passes that null through.
    /// </summary>
    public EDailyRewardConfig getEDailyReward(int daily)
    {
        return (EDailyRewardConfig)EDailyRewardTableConfigHashtable[System.Convert.ToString(daily)];
    }

    public bool isReady()
    {
        return isReceived;
    }
}
