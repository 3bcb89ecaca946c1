/*
 * Reads a Firebase Realtime Database node once per instance and caches each child record as an
 * EExisterConfig, keyed by its snapshot key. The constructor starts an asynchronous GetValueAsync.
 * Its main-thread continuation goes through every child of each record, converts the keys it
 * recognizes into typed fields and copies two nested maps. Each loaded key is also written to a
 * second table with the value 0. isReady turns true only after that whole parse has finished;
 * until then both tables are empty.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EExisterTableConfig
{
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    /// <summary>
    /// A static field initializer runs once for the type, so the path uses whatever
    /// MainDatabase.rootTable held when this class was first used; later changes to rootTable do
    /// not move it.
    /// </summary>
    private static string EExisterTableConfig_TAG = MainDatabase.rootTable + "Config/EExisterTableConfig";
    private DatabaseReference EExisterTableConfig_DatabaseReference = null;

    private bool isReceived = false;
    /// <summary>
    /// Public map from record key to EExisterConfig, so outside code can read or change it directly
    /// as well as through getExisterConfig.
    /// </summary>
    public Hashtable EExisterConfigHashtable = new Hashtable();
    private Hashtable EExisterConfigForBookHashtable = new Hashtable();

    /// <summary>
    /// Returns before any data arrives, so a new instance starts with empty tables and isReady
    /// false.
    /// </summary>
    public EExisterTableConfig(string UID)
    {
        iniEExisterTableConfig(UID);
    }

    /// <summary>
    /// Sets the editor database URL from the app options when one is configured, then starts one
    /// read of the whole config node.
    /// </summary>
    void iniEExisterTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        // Each instance holds its own reference and starts its own read.
        if (EExisterTableConfig_DatabaseReference == null)
        {
            EExisterTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EExisterTableConfig_TAG);

            // The continuation runs on the Unity main thread, which polls these tables.
            EExisterTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // Reading Result throws if the task faulted or was cancelled, so that is checked
                // first; the null check covers a completed task with no snapshot.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EExisterTableConfig read failed: " + task.Exception);
                    return;
                }
                // A null snapshot is logged and ends the continuation with isReady still false;
                // nothing starts the read again.
                if (task.Result == null)
                {
                    Debug.LogError("ExisterTableConfig task.Result is null");
                    return;
                }

                // A node that does not exist goes to the else branch, which logs and leaves both
                // tables empty.
                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> ExisterTableConfigFirebaseData = task.Result.Children;

                    foreach (var item in ExisterTableConfigFirebaseData)
                    {
                        EExisterConfig existerConfig = new EExisterConfig();

                        IEnumerable<DataSnapshot> ExisterTableConfigchildren = task.Result.Child(item.Key).Children;
                        foreach (var chitem in ExisterTableConfigchildren)
                        {

                            // Each child key is matched against the EExisterTag names, and keys
                            // that match none are dropped. Convert.ToInt32 gives 0 for null and
                            // rounds a double to even on ties (2.5 gives 2, 3.5 gives 4). It
                            // throws on non-numeric text or an out-of-range value, which stops the
                            // continuation before isReceived is set. Convert.ToString gives an
                            // empty string for null.
                            if (chitem.Key == EExisterTag.SummonCapacity)
                                existerConfig.SummonCapacity = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonImage)
                                existerConfig.SummonImage = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonName)
                                existerConfig.SummonName = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonPara1)
                                existerConfig.SummonPara1 = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonPara2)
                                existerConfig.SummonPara2 = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonPara3)
                                existerConfig.SummonPara3 = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonSkill)
                                existerConfig.SummonSkill = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonTime)
                                existerConfig.SummonTime = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonDifficult)
                                existerConfig.SummonDifficult = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonAttribute)
                                existerConfig.SummonAttribute = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonRace)
                                existerConfig.SummonRace = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonDescription)
                                existerConfig.SummonDescription = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonStory)
                            {
                                existerConfig.SummonStory = Convert.ToString(chitem.Value);
                            }
                            else if (chitem.Key == EExisterTag.SummonEvolutionNext)
                                existerConfig.SummonEvolutionNext = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EExisterTag.SummonEvolutionItem)
                            {
                                // This key holds a nested node, so each grandchild key is stored
                                // with its integer value; keys under one node are distinct, so
                                // each key is added once to this fresh config.
                                IEnumerable<DataSnapshot> MyDataChildSnapShot = task.Result.Child(item.Key).Child(chitem.Key).Children;
                                foreach (var chItem in MyDataChildSnapShot)
                                {
                                    existerConfig.SummonEvolutionItem.Add(chItem.Key, Convert.ToInt32(chItem.Value));
                                }
                            }
                            else if (chitem.Key == EExisterTag.SummonDropProps)
                            {
                                // Drop props are nested the same way and are copied key by key
                                // with integer values.
                                IEnumerable<DataSnapshot> MyDataChildSnapShot = task.Result.Child(item.Key).Child(chitem.Key).Children;
                                foreach (var chItem in MyDataChildSnapShot)
                                {
                                    existerConfig.SummonDropProps.Add(chItem.Key, Convert.ToInt32(chItem.Value));
                                }
                            }


                        }

                        // Hashtable.Add throws on an existing key, so a key that is already
                        // present is overwritten instead. The book table is written in the same
                        // step, so both tables hold the same keys.
                        if (EExisterConfigHashtable.ContainsKey(item.Key))
                        {
                            EExisterConfigHashtable[item.Key] = existerConfig;
                            EExisterConfigForBookHashtable[item.Key] = 0;
                        }
                        else
                        {
                            EExisterConfigHashtable.Add(item.Key, existerConfig);
                            EExisterConfigForBookHashtable.Add(item.Key, 0);
                        }
                    }

                    // Set only after every record is stored, so isReady never reports a partly
                    // filled table.
                    isReceived = true;
                }
                else
                {
                    UnityEngine.Debug.LogError("ExisterTableConfig - without any info, need to check database");
                }
            });
        }
    }

    /// <summary>
    /// The Hashtable indexer returns null for a missing key, so an unknown ID, or any ID before
    /// isReady is true, gives the cast of null.
    /// </summary>
    public EExisterConfig getExisterConfig(string EExisterID)
    {
        return (EExisterConfig)EExisterConfigHashtable[EExisterID];
    }

    public bool isReady()
    {
        return isReceived;
    }

    /// <summary>
    /// Returns the live table rather than a copy, so changes made by the caller also appear here.
    /// </summary>
    public Hashtable getEExisterConfigForBookList()
    {
        return EExisterConfigForBookHashtable;
    }
}
