/*
 * Loads payment entries from a Firebase node into EPayConfig objects keyed by record key. The
 * constructor starts a one-shot GetValueAsync. Its main-thread continuation converts five known
 * child keys for each record, ignores all others and sets isReady once every record is stored.
 * getEPayConfig then looks an entry up by key.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EPayTableConfig
{
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EPayTableConfig_TAG = MainDatabase.rootTable + "Config/EPayTableConfig";
    private DatabaseReference EPayTableConfig_DatabaseReference = null;

    private bool isReceived = false;
    /// <summary>
    /// Public map from record key to EPayConfig; it stays empty until the read completes.
    /// </summary>
    public Hashtable EPayConfigHashtable = new Hashtable();

    public EPayTableConfig(string UID)
    {
        iniEPayTableConfig(UID);
    }

    void iniEPayTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;

        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        // Each instance holds its own reference and loads its own data.
        if (EPayTableConfig_DatabaseReference == null)
        {
            EPayTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EPayTableConfig_TAG);

            EPayTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EPayTableConfig read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null)
                {
                    Debug.LogError("EPlayerExisterTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> ExisterTableConfigFirebaseData = task.Result.Children;

                    foreach (var item in ExisterTableConfigFirebaseData)
                    {
                        // A fresh object for each record; a field missing from the record keeps
                        // whatever EPayConfig initializes it to.
                        EPayConfig bv = new EPayConfig();

                        IEnumerable<DataSnapshot> ExisterTableConfigchildren = task.Result.Child(item.Key).Children;

                        foreach (var chitem in ExisterTableConfigchildren)
                        {

                            // E_CrystalCoin and E_Pay go through Convert.ToInt32, which gives 0
                            // for null and throws on non-numeric text, ending the parse with
                            // isReady still false. The three text fields use Convert.ToString,
                            // which gives an empty string for null.
                            if (chitem.Key == EPayConfigTag.E_CrystalCoin)
                                bv.E_CrystalCoin = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EPayConfigTag.E_Pay)
                                bv.E_Pay = Convert.ToInt32(chitem.Value);
                            else if (chitem.Key == EPayConfigTag.E_Description)
                                bv.E_Description = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EPayConfigTag.E_Target)
                                bv.E_Target = Convert.ToString(chitem.Value);
                            else if (chitem.Key == EPayConfigTag.E_Url)
                                bv.E_Url = Convert.ToString(chitem.Value);
                        }

                        // Overwriting an existing key keeps Hashtable.Add from throwing on a
                        // duplicate.
                        if (EPayConfigHashtable.ContainsKey(item.Key))
                        {
                            EPayConfigHashtable[item.Key] = bv;
                        }
                        else
                        {
                            EPayConfigHashtable.Add(item.Key, bv);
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
    /// An unknown ID, or any ID before isReady is true, gives the indexer's null.
    /// </summary>
    public EPayConfig getEPayConfig(string EPayID)
    {
        return (EPayConfig)EPayConfigHashtable[EPayID];
    }

    public bool isReady()
    {
        return isReceived;
    }
}
