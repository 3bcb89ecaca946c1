/*
 * Reads the store table from the Config/EStoreTableConfig node of the Firebase Realtime Database
 * and keeps one EStoreConfig per item key in a public hashtable. The constructor starts the
 * asynchronous read. Its main-thread continuation parses the cost, count, description, target and
 * URL fields and then sets the ready flag. Fields with any other name are ignored without a log,
 * and an absent node leaves the table empty and the flag false.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class EStoreTableConfig
{
    private static string EStoreTableConfig_TAG = MainDatabase.rootTable + "Config/EStoreTableConfig";
    private DatabaseReference EStoreTableConfig_DatabaseReference = null;

    /// <summary>
    /// Public, so callers can read or change entries directly as well as through getEStoreConfig;
    /// it stays empty until the read completes.
    /// </summary>
    public Hashtable EStoreConfigHashtable = new Hashtable();

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    /// <summary>
    /// Set only after an existing node has been parsed; a failed read or a missing node leaves it
    /// false.
    /// </summary>
    bool isReceived = false;

    public EStoreTableConfig(string UID)
    {
        iniEStoreTableConfig(UID);
    }

    private void iniEStoreTableConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        // Each instance holds its own reference and fetches its own table.
        if (EStoreTableConfig_DatabaseReference == null)
        {
            EStoreTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EStoreTableConfig_TAG);
            EStoreTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EStoreTableConfig read failed: " + task.Exception);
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
                                // Each item node's children are its fields; a new EStoreConfig per
                                // item means fields absent from the node keep their defaults.
                                IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                                EStoreConfig EStoreConfigTemp = new EStoreConfig();
                                foreach (DataSnapshot child in childSnapshots)
                                {
                                    if (child.Key == EStoreConfigTag.E_Cost)
                                    {
                                        // Cost and count go through Convert.ToInt32, so a stored
                                        // 250 stays 250 while a fractional 2.5 becomes 2 by
                                        // rounding to even.
                                        EStoreConfigTemp.E_Cost = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == EStoreConfigTag.E_Count)
                                    {
                                        EStoreConfigTemp.E_Count = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == EStoreConfigTag.E_Description)
                                    {
                                        EStoreConfigTemp.E_Description = System.Convert.ToString(child.Value);
                                    }
                                    else if (child.Key == EStoreConfigTag.E_Target)
                                    {
                                        EStoreConfigTemp.E_Target = System.Convert.ToString(child.Value);
                                    }
                                    else if (child.Key == EStoreConfigTag.E_Url)
                                    {
                                        EStoreConfigTemp.E_Url = System.Convert.ToString(child.Value);
                                    }
                                }
                                // Overwrites an existing key instead of calling Add, which would
                                // throw on a duplicate.
                                if (EStoreConfigHashtable.ContainsKey(data.Key))
                                {
                                    EStoreConfigHashtable[data.Key] = EStoreConfigTemp;
                                }
                                else
                                {
                                    EStoreConfigHashtable.Add(data.Key, EStoreConfigTemp);
                                }
                            }

                            isReceived = true;
                        }
                    }
                }
            });
        }
    }

    public EStoreConfig getEStoreConfig(string EStoreID)
    {
        // Looks up by the item's node key; an unknown key, or any key before loading, gets null
        // from the Hashtable.
        return (EStoreConfig)EStoreConfigHashtable[EStoreID];
    }

    public bool isReady()
    {
        return isReceived;
    }
}
