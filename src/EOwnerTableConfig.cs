/*
 * Loads owner records from a Firebase node into EOwnerConfig objects keyed by record key, through
 * a one-shot GetValueAsync continuation on the main thread. Four text fields are converted with
 * Convert.ToString. The EOwnerMac child is read as a set: its child keys become the keys of the
 * owner's EOwnerMac table. getEOwnerIDbyMac searches the loaded owners for one that lists a given
 * MAC key, and getEOwnerConfig looks an owner up by record key.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EOwnerTableConfig
{
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EOwnerTableConfig_TAG = MainDatabase.rootTable + "Config/EOwnerTableConfig";
    private DatabaseReference EOwnerTableConfig_DatabaseReference = null;

    private bool isReceived = false;
    private Hashtable EOwnerConfigHashtable = new Hashtable();

    public EOwnerTableConfig(string UID)
    {
        iniEOwnerTableConfig(UID);
    }

    void iniEOwnerTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        if (EOwnerTableConfig_DatabaseReference == null)
        {
            EOwnerTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EOwnerTableConfig_TAG);

            EOwnerTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EOwnerTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("ExisterTableConfigtask.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> EOwnerTableConfigFirebaseData = task.Result.Children;

                    foreach (var item in EOwnerTableConfigFirebaseData)
                    {
                        EOwnerConfig ownerConfig = new EOwnerConfig();

                        IEnumerable<DataSnapshot> EOwnerTableConfigchildren = task.Result.Child(item.Key).Children;

                        foreach (var chitem in EOwnerTableConfigchildren)
                        {
                            // Convert.ToString turns a null value into an empty string; keys that
                            // match no tag are ignored.
                            if (chitem.Key == EOwnerTag.EOwnerAddress)
                                ownerConfig.EOwnerAddress = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EOwnerTag.EOwnerDescription)
                                ownerConfig.EOwnerDescription = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EOwnerTag.EOwnerMessage)
                                ownerConfig.EOwnerMessage = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EOwnerTag.EOwnerSettingTime)
                                ownerConfig.EOwnerSettingTime = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EOwnerTag.EOwnerMac)
                            {
                                // Only the keys under EOwnerMac are used; each one is stored with
                                // an empty string as its value, so the table works as a set for
                                // ContainsKey.
                                IEnumerable<DataSnapshot> EOwnerTableConfigMacchildren = task.Result.Child(item.Key).Child(EOwnerTag.EOwnerMac).Children;

                                foreach (var Macitem in EOwnerTableConfigMacchildren)
                                {
                                    ownerConfig.EOwnerMac.Add(Macitem.Key, string.Empty);
                                }
                            }

                            // Overwriting an existing key avoids the exception Hashtable.Add
                            // raises on a duplicate.
                            if (EOwnerConfigHashtable.ContainsKey(item.Key))
                            {
                                EOwnerConfigHashtable[item.Key] = ownerConfig;
                            }
                            else
                            {
                                EOwnerConfigHashtable.Add(item.Key, ownerConfig);
                            }
                        }
                        isReceived = true;
                    }
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// An unknown ID gives the Hashtable indexer's null.
    /// </summary>
    public EOwnerConfig getEOwnerConfig(string EOwnerID)
    {
        return (EOwnerConfig)EOwnerConfigHashtable[EOwnerID];
    }

    /// <summary>
    /// Checks every owner in turn. Hashtable enumeration order is not defined, so if two owners
    /// list the same MAC key, either one may be returned. Returns an empty string when no owner
    /// matches, which includes every call made before the read has finished.
    /// </summary>
    public string getEOwnerIDbyMac(string mac)
    {
        foreach(DictionaryEntry item in EOwnerConfigHashtable)
        {
            EOwnerConfig ownerConfig = (EOwnerConfig) item.Value;
            if (ownerConfig.EOwnerMac.ContainsKey(mac)==true)
            {
                return (string)item.Key;
            }
        }
        return string.Empty;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
