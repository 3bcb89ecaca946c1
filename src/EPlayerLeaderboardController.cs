/*
 * Keeps one player's leaderboard scores at Player/<UID>/EPlayerLeaderboard/ in a Hashtable keyed
 * by location, with a "Global" entry holding the sum of the group scores. The listener merges
 * snapshots into the table unless the unlock flag is off, then calls the UI callback and marks the
 * controller ready; an empty node is seeded with Global set to 0. saveEPlayerLeaderboardScore
 * clears unlock and writes one location score. After a successful write it recomputes and writes
 * Global, and the completion of that write turns unlock back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;

public class EPlayerLeaderboardController
{
    private delegate void UpdateEPlayerLeaderboardUI();

    private UpdateEPlayerLeaderboardUI updateEPlayerLeaderboardUI;

    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    // firebase reference
    static string slash = "/";
    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private static DatabaseReference EGamePoint_DatabaseReference = null;
    private static string EPlayerLeaderboard_Tag = "EPlayerLeaderboard" + slash;
    private static string EPlayerLeaderboardGlobal_Tag = "Global";
    private string PlayerReference = string.Empty;
    private DatabaseReference EPlayerLeaderboardController_DatabaseReference = null;

    private bool isReceived = false;

    /// <summary>
    /// Values are boxed database numbers from snapshots, or longs from the save and global methods,
    /// so read them through Convert.
    /// </summary>
    public System.Collections.Hashtable EPlayerLeaderboardHashtable = new System.Collections.Hashtable();

    /// <summary>
    /// While false, incoming snapshots are not merged into the table, which leaves the locally set
    /// scores in place; the UI callback and the ready flag are still updated.
    /// </summary>
    private bool unlock = true;

    public EPlayerLeaderboardController(string UID)
    {
        iniEPlayerLeaderboardController(UID);
    }

    private void iniEPlayerLeaderboardController(string UID)
    {
        // Set up the Editor before calling into the realtime database.
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);

        if (EPlayerLeaderboardController_DatabaseReference == null)
        {
            EPlayerLeaderboardController_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReferenceRoot + UID + slash + EPlayerLeaderboard_Tag);
            EPlayerLeaderboardController_DatabaseReference.ValueChanged +=
            (sender2, e2) =>
            {
                // Handle the ValueChanged event.
                if (e2.DatabaseError != null)
                {
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists)
                {
                    if (unlock)
                    {
                        IEnumerable<DataSnapshot> MySnapshot = e2.Snapshot.Children;
                        foreach (var item in MySnapshot)
                        {
                            if (EPlayerLeaderboardHashtable.ContainsKey(item.Key))
                            {
                                EPlayerLeaderboardHashtable[item.Key] = item.Value;
                            }
                            else
                            {
                                EPlayerLeaderboardHashtable.Add(item.Key, item.Value);
                            }
                        }
                    }

                    if (updateEPlayerLeaderboardUI != null)
                    {
                        updateEPlayerLeaderboardUI();
                    }
                    isReceived = true;
                }
                else
                {
                    Debug.LogError("EPlayerLeaderboardController - without any info, create data log");
                    // Writing Global = 0 creates the node, which raises this event again with
                    // data.
                    initEPlayerLeaderboardGlobalScore(0);
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI)
    {
        updateEPlayerLeaderboardUI = new UpdateEPlayerLeaderboardUI(updateUI);
    }

    public long getEPlayerLeaderboardScoreByLocation(string location)
    {
        // An unknown location scores 0 instead of throwing.
        if (EPlayerLeaderboardHashtable.ContainsKey(location))
        {
            return Convert.ToInt64(EPlayerLeaderboardHashtable[location]);
        }
        else
        {
            return 0;
        }
    }

    public long getEPlayerLeaderboardScoreByGlobal()
    {
        // There is no key check: if Global is absent, the indexer gives null and
        // Convert.ToInt64(null) returns 0.
        return Convert.ToInt64(EPlayerLeaderboardHashtable[EPlayerLeaderboardGlobal_Tag]);
    }

    public System.Collections.Hashtable getAllEPlayerLeaderboard()
    {
        // Returns the live table, not a copy, so changes made by the caller alter this
        // controller's scores.
        return EPlayerLeaderboardHashtable;
    }

    public void saveEPlayerLeaderboardScore(string location, long score)
    {
        // Stays false until the global write's continuation resets it. If this write fails, Global
        // is not recomputed and unlock stays false, so snapshots go unmerged until a later save
        // completes.
        unlock = false;
        if (EPlayerLeaderboardHashtable.ContainsKey(location))
        {
            EPlayerLeaderboardHashtable[location] = score;
        }
        else
        {
            EPlayerLeaderboardHashtable.Add(location, score);
        }


        if (EPlayerLeaderboardController_DatabaseReference != null)
        {
            // This continuation runs on Unity's main thread, so the Global recompute reads the
            // table there.
            EPlayerLeaderboardController_DatabaseReference.Child(location).SetValueAsync(score).ContinueWithOnMainThread(task =>
            {
                // Task.IsCompleted is also true for faulted or cancelled tasks, so those are left out.
                if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
                {
                    updateEPlayerLeaderboardGlobalScore();
                    Debug.Log("saveEPlayerLeaderboardScore IsCompleted");
                }
                else
                {
                    Debug.Log("saveEPlayerLeaderboardScore failed");
                }

            });
        }
    }

    private void initEPlayerLeaderboardGlobalScore(long score)
    {
        if (EPlayerLeaderboardController_DatabaseReference != null)
        {
            EPlayerLeaderboardController_DatabaseReference.Child(EPlayerLeaderboardGlobal_Tag).SetValueAsync(score);
        }
    }

    private void updateEPlayerLeaderboardGlobalScore()
    {
        unlock = false;
        long output = 0;
        foreach (System.Collections.DictionaryEntry de in EPlayerLeaderboardHashtable)
        {
            // Sums every entry whose key contains "@Group": with "A@Group1"=120, "B@Group2"=80 and
            // "Solo"=50, Global becomes 200. The Global key itself never matches, so it is never
            // added to itself.
            if (de.Key.ToString().Contains("@Group"))
            {
                output += Convert.ToInt64(de.Value);
            }
        }

        // Set locally before the write, so readers of the table see the new total at once.
        EPlayerLeaderboardHashtable[EPlayerLeaderboardGlobal_Tag] = output;

        if (EPlayerLeaderboardController_DatabaseReference != null)
        {
            // A plain ContinueWith, so unlock is reset on whichever thread runs the continuation,
            // and it is reset whether or not the write succeeded.
            EPlayerLeaderboardController_DatabaseReference.Child(EPlayerLeaderboardGlobal_Tag).SetValueAsync(output).ContinueWith(task =>
            {
                if (task.IsCompleted)
                {
                    Debug.Log("updateEPlayerLeaderboardGlobalScore IsCompleted");
                }
                else
                {
                    Debug.Log("updateEPlayerLeaderboardGlobalScore failed");
                }
                unlock = true;
            });
        }
    }

    public bool isReady()
    {
        // True once any non-empty snapshot has arrived, whether or not it was merged.
        return isReceived;
    }

}
