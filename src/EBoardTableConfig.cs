/*
 * Reads the notice-board configuration node once per instance with a one-time Firebase fetch and
 * turns each child node into an EBoardConfig, stored in a public Hashtable under the child's key.
 * The constructor starts the read. The continuation fills the table on the Unity main thread, runs
 * the callback given to registerUpdateUI, and only then sets the flag that isReady reports.
 * Callers should check isReady or register a callback before reading the table, because it stays
 * empty until a read succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// Loads the notice-board table once per instance and caches each entry under its database key as an
/// EBoardConfig.
/// </summary>
public class EBoardTableConfig
{
    //Table Name
    static string EBoardTableConfig_TAG = MainDatabase.rootTable + "Config/EBoardTableConfig";
    /// <summary>
    /// Null until the constructor runs, so the guard in the initializer always sees null and each
    /// new instance starts its own read.
    /// </summary>
    DatabaseReference EBoardTableConfig_DatabaseReference = null;

    delegate void UpdateEBoardUI ();
    /// <summary>
    /// Holds at most one callback; registerUpdateUI overwrites it rather than adding to it.
    /// </summary>
    UpdateEBoardUI updateEBoardUI;

    //Firebase Def & Init
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    //ConfigTable
    public Hashtable EBoardTableConfigHashtable = new Hashtable();
    private bool isReceived = false;
    
    public EBoardTableConfig(string UID)
    {
        iniEBoardTableConfig (UID);
    }
    
    void iniEBoardTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }

        if (EBoardTableConfig_DatabaseReference == null)
        {
            EBoardTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EBoardTableConfig_TAG);
			// GetValueAsync reads the node once and sets no listener, so later database edits
			// never reach this table.
			EBoardTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                // A failed or cancelled read is logged and the method returns, leaving the table
                // empty, isReady false and the callback uncalled.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EBoardTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EBoardTableConfig task.Result is null");
                    return;
                }

                // A node that does not exist ends here with no log, in the same state as a failed
                // read.
                if (task.Result != null && task.Result.Exists)
                {
                    IEnumerable<DataSnapshot> child1 = task.Result.Children;
                    foreach (DataSnapshot data1 in child1)
                    {
                        //可以獲得key, value
                        IEnumerable<DataSnapshot> child2 = task.Result.Child(data1.Key).Children;
                        // A fresh object is made for each child; a field whose key is absent keeps
                        // whatever value a new EBoardConfig holds.
                        EBoardConfig EBoardConfigValue = new EBoardConfig();

                        //可以獲得key, value
                        foreach (DataSnapshot data2 in child2)
                        {
                            // Each grandchild key is compared with the EBoardTag names; a key that
                            // matches none of them is skipped without a log.
                            if (data2.Key == EBoardTag.EBoardContinuedTime)
                            {
                                // Convert.ToInt32 rounds a fractional number to the nearest even
                                // integer, so 2.5 becomes 2. It throws on text that is not a
                                // number or on a value outside the int range, and a throw stops
                                // the loop, so later children are not stored and isReady stays
                                // false.
                                EBoardConfigValue.EBoardContinuedTime = System.Convert.ToInt32(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardImageUrl)
                            {
                                EBoardConfigValue.EBoardImageUrl = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardStartDay)
                            {
                                EBoardConfigValue.EBoardStartDay = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardStartHour)
                            {
                                EBoardConfigValue.EBoardStartHour = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardStartMin)
                            {
                                EBoardConfigValue.EBoardStartMin = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardStartMonth)
                            {
                                EBoardConfigValue.EBoardStartMonth = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardStartWeekDay)
                            {
                                EBoardConfigValue.EBoardStartWeekDay = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EBoardType)
                            {
                                EBoardConfigValue.EBoardType = System.Convert.ToInt32(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.ETitle)
                            {
                                EBoardConfigValue.ETitle = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.EDescription)
                            {
                                EBoardConfigValue.EDescription = System.Convert.ToString(data2.Value);
                            }
                            else if (data2.Key == EBoardTag.ETime)
                            {
                                EBoardConfigValue.ETime = System.Convert.ToString(data2.Value);
                            }
                        }

                        // Replaces any entry under the same key, so a repeated key keeps the last
                        // object parsed.
                        if (EBoardTableConfigHashtable.ContainsKey(data1.Key))
                        {
                            EBoardTableConfigHashtable[data1.Key] = EBoardConfigValue;
                        }
                        else
                        {
                            EBoardTableConfigHashtable.Add(data1.Key, EBoardConfigValue);
                        }

                        
                    }

                    // Runs before isReceived is set, so a callback that calls isReady still gets
                    // false.
                    if (updateEBoardUI != null)
                    {
                        updateEBoardUI();
                    }
                    isReceived = true;
                }
                
            });
        }
    }

    /// <summary>
    /// Wraps the Action in the private delegate. It fires only if registered before the read
    /// completes, and a later call replaces the earlier one.
    /// </summary>
    public void registerUpdateUI(Action updateUI)
    {
        updateEBoardUI = new UpdateEBoardUI(updateUI);
    }

    /// <summary>
    /// True only after a read that found data; nothing resets it.
    /// </summary>
    public bool isReady()
    {
        return isReceived;
    }
}
