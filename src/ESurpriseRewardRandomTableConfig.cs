/*
 * Loads the surprise reward random tables from the Config/ESurpriseRewardRandomTableConfig node of
 * the Firebase Realtime Database. Each child node becomes a Hashtable that maps its child keys to
 * string values. The outer table maps node keys to those pick tables. A caller passes a drawn
 * number to getESurpriseRewardRandomIDConfigHashtableWithRandom, which looks that number up as a
 * key and returns the stored string.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class ESurpriseRewardRandomTableConfig
{
    private static string ESurpriseRewardRandomTableConfig_TAG = MainDatabase.rootTable + "Config/ESurpriseRewardRandomTableConfig";
    private DatabaseReference ESurpriseRewardRandomConfig_DatabaseReference = null;

    private Hashtable ESurpriseRewardRandomConfigHashtable = new Hashtable();

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    bool isReceived = false;

    public ESurpriseRewardRandomTableConfig(string UID)
    {
        iniESurpriseRewardRandomConfig(UID);
    }

    private void iniESurpriseRewardRandomConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (ESurpriseRewardRandomConfig_DatabaseReference == null)
        {
            ESurpriseRewardRandomConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ESurpriseRewardRandomTableConfig_TAG);
            ESurpriseRewardRandomConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("ESurpriseRewardRandomTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("ESurpriseRewardRandomConfig task.Result is null");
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
                                IEnumerable<DataSnapshot> childSnapshots = task.Result.Child(data.Key).Children;
                                // Both keys and values are converted to strings, so numeric
                                // database values come back as text; a stored 7 becomes "7".
                                Hashtable pickHashtable = new Hashtable();
                                foreach (DataSnapshot child in childSnapshots)
                                {
                                    pickHashtable.Add(System.Convert.ToString(child.Key), System.Convert.ToString(child.Value));
                                }
                                if (ESurpriseRewardRandomConfigHashtable.ContainsKey(data.Key))
                                {
                                    ESurpriseRewardRandomConfigHashtable[data.Key] = pickHashtable;
                                }
                                else
                                {
                                    ESurpriseRewardRandomConfigHashtable.Add(data.Key, pickHashtable);
                                }
                            }

                            // Ready is set only after a non-null, existing node has been parsed.
                            isReceived = true;
                        }
                    }
                }
            });
        }
    }

    public Hashtable getAllESurpriseRewardRandomConfigHashtable()
    {
        // Returns the live outer table, not a copy.
        return ESurpriseRewardRandomConfigHashtable;
    }

    public Hashtable getESurpriseRewardRandomConfigHashtable(string ESurpriseRewardRandomID)
    {
        // Returns the pick table for one ID, or null for an unknown ID.
        return (Hashtable)ESurpriseRewardRandomConfigHashtable[ESurpriseRewardRandomID];
    }

    /// <summary>
    /// The random number is matched as its decimal string, so 3 finds key "3". The ID must already
    /// be loaded, and a number with no matching key returns null.
    /// </summary>
    public string getESurpriseRewardRandomIDConfigHashtableWithRandom(string ESurpriseRewardRandomID ,int random)
    {
        Hashtable pickHashtable = (Hashtable)ESurpriseRewardRandomConfigHashtable[ESurpriseRewardRandomID];
        return (string)pickHashtable[System.Convert.ToString(random)];
    }

    public bool isReady()
    {
        return isReceived;
    }

}
