/*
 * Fetches the skill table from the Config/ESkillTableConfig node of the Firebase Realtime Database
 * and caches one ESkillConfig per skill key. The constructor starts the asynchronous read. Its
 * continuation runs on the main thread, parses each skill's fields, stores the result and sets the
 * ready flag. Fields with known tag names become typed properties, and every other field is kept
 * as a raw value in the skill's SkillFunctionHashtable.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class ESkillTableConfig
{
    /// <summary>
    /// Evaluated once when the class is first used, so the path uses whatever
    /// MainDatabase.rootTable held at that moment.
    /// </summary>
    private static string ESkillTableConfig_TAG = MainDatabase.rootTable + "Config/ESkillTableConfig";
    private DatabaseReference ESkillTableConfig_DatabaseReference = null;

    private Hashtable ESkillConfigHashtable = new Hashtable();

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    /// <summary>
    /// Becomes true only after a successful read of an existing node; this class has no ready
    /// callback, so callers must poll isReady().
    /// </summary>
    bool isReceived = false;

    public ESkillTableConfig(string UID)
    {
        iniESkillTableConfig(UID);
    }

    private void iniESkillTableConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        // Each instance holds its own reference and performs its own fetch.
        if (ESkillTableConfig_DatabaseReference == null)
        {
            ESkillTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ESkillTableConfig_TAG);
            ESkillTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("ESkillTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EPlayerExisterTableConfig task.Result");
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
                                // Each skill node's children are its fields, and each skill is
                                // parsed into a fresh ESkillConfig.
                                IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                                ESkillConfig ESkillConfigTemp = new ESkillConfig();
                                foreach (DataSnapshot child in childSnapshots)
                                {
                                    if (child.Key == ESkillTag.A_HP_Cost)
                                    {
                                        // Integer fields go through Convert.ToInt32, so a stored 3
                                        // stays 3 and a fractional 1.5 rounds to even, giving 2.
                                        ESkillConfigTemp.A_HP_Cost = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESkillTag.A_MP_Cost)
                                    {
                                        ESkillConfigTemp.A_MP_Cost = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESkillTag.A_CD_Time)
                                    {
                                        ESkillConfigTemp.A_CD_Time = System.Convert.ToInt32(child.Value);
                                    }
                                    else if (child.Key == ESkillTag.A_SK_Description)
                                    {
                                        ESkillConfigTemp.A_SK_Description = System.Convert.ToString(child.Value);
                                    }
                                    else if (child.Key == ESkillTag.A_SK_Name)
                                    {
                                        ESkillConfigTemp.A_SK_Name = System.Convert.ToString(child.Value);
                                    }
                                    else
                                    {
                                        // A field that matches none of the branches above is
                                        // stored under its key with its raw database value,
                                        // unconverted; keys are unique within one node, so this
                                        // Add does not collide in the fresh object.
                                        ESkillConfigTemp.SkillFunctionHashtable.Add(child.Key, child.Value);
                                    }
                                }
                                // Assignment replaces an existing skill with the same key, where
                                // Hashtable.Add would throw.
                                if (ESkillConfigHashtable.ContainsKey(data.Key))
                                {
                                    ESkillConfigHashtable[data.Key] = ESkillConfigTemp;
                                }
                                else
                                {
                                    ESkillConfigHashtable.Add(data.Key, ESkillConfigTemp);
                                }
                            }
                            isReceived = true;
                        }
                        else
                        {
                            Debug.LogError("ESkillTableConfig - without any info, need to check database");
                        }
                    }
                }
            });
        }
    }

    public ESkillConfig getESkillConfig(string ESkillID)
    {
        // Looks the ID up exactly as the node key was stored; an unknown ID, or any call before
        // loading, gets null from the Hashtable.
        return (ESkillConfig)ESkillConfigHashtable[ESkillID];
    }

    public bool isReady()
    {
        return isReceived;
    }
}
