/*
 * Loads item definitions from a Firebase node into EItemConfig objects keyed by record key,
 * through a one-shot GetValueAsync continuation on the main thread. Six known keys become typed
 * fields. Every other child key is kept with its raw value in that item's ItemFunctionHashtable.
 * isReady turns true after all records are stored.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EItemTableConfig
{
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EItemTableConfig_TAG = MainDatabase.rootTable + "Config/EItemTableConfig";
    private DatabaseReference EItemTableConfig_DatabaseReference = null;

    private bool isReceived = false;
    /// <summary>
    /// Public map from record key to EItemConfig; it stays empty until the read completes.
    /// </summary>
    public Hashtable EItemConfigHashtable = new Hashtable();

    public EItemTableConfig(string UID)
    {
        iniEItemTableConfig(UID);
    }

    void iniEItemTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        // Each instance holds its own reference and loads its own data.
        if (EItemTableConfig_DatabaseReference == null)
        {
            EItemTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EItemTableConfig_TAG);

            EItemTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EItemTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EPlayerExisterTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> EItemTableConfigFirebaseData = task.Result.Children;

                    foreach (var item in EItemTableConfigFirebaseData)
                    {
                        IEnumerable<DataSnapshot> EItemTableConfigchildren = task.Result.Child(item.Key).Children;

                        // Created for each record, so extra keys from one record never land in
                        // another.
                        EItemConfig itemConfig = new EItemConfig();


                        foreach (var chitem in EItemTableConfigchildren)
                        {

                            // Integer fields go through Convert.ToInt32: null becomes 0, a stored
                            // 1.5 rounds to 2, and non-numeric text throws and stops the parse.
                            if (chitem.Key == EItemTag.A_Cash)
                                itemConfig.A_Cash = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EItemTag.A_GetRate)
                                itemConfig.A_GetRate = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EItemTag.A_IT_Description)
                                itemConfig.A_IT_Description = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EItemTag.A_IT_Name)
                                itemConfig.A_IT_Name = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EItemTag.A_IT_Image)
                                itemConfig.A_IT_Image = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EItemTag.A_UseTime)
                                itemConfig.A_UseTime = Convert.ToInt32(chitem.Value);
                            else
                            {
                                // Any key not matched above is stored here with its raw snapshot
                                // value; for a child that has its own children, that value is the
                                // whole nested structure.
                                itemConfig.ItemFunctionHashtable.Add(chitem.Key, chitem.Value);
                            }
                        }

                        // Overwriting an existing key keeps Hashtable.Add from throwing on a
                        // duplicate.
                        if (EItemConfigHashtable.ContainsKey(item.Key))
                        {
                            EItemConfigHashtable[item.Key] = itemConfig;
                        }
                        else
                        {
                            EItemConfigHashtable.Add(item.Key, itemConfig);
                        }
                    }

                    // Reached only after every record has been parsed; a conversion exception
                    // above leaves it false.
                    isReceived = true;
                }
                else
                {
                    UnityEngine.Debug.LogError("EItemTableConfig - without any info, need to check database");
                }
            });
        }
    }


    public EItemConfig getEItemConfig(string EItemID)
    {
        // An unknown ID, or any ID before isReady is true, gives the indexer's null.
        return (EItemConfig)EItemConfigHashtable[EItemID];
    }

    public bool isReady()
    {
        return isReceived;
    }
}
