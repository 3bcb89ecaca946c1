/*
 * Loads the whole WorldCrystal table from the Firebase Realtime Database once, into an in-memory
 * Hashtable keyed by each child's key, and serves lookups by that key. The constructor starts a
 * single GetValueAsync read. Its continuation runs on the Unity main thread, copies the known
 * fields of every child into a WorldCrystal object, calls the registered UI callback and sets the
 * ready flag. No listener is attached, so later database changes are not picked up. The table
 * stays empty until isReady() is true, so lookups should wait for it.
 */
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class WorldCrystalTableConfig {
    /// <summary>
    /// Shared table path, not per player: rootTable followed by "WorldCrystal".
    /// </summary>
    private static string WorldCrystalTableCongfig_TAG = MainDatabase.rootTable + "WorldCrystal";
    private DatabaseReference WorldCrystal_DatabaseReference = null;

    private delegate void UpdateWorldCrystalUI();
    UpdateWorldCrystalUI updateWorldCrystalUI;

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    bool isReceived = false;

    /// <summary>
    /// Maps each crystal's database key, the "mac" argument of the getters, to its WorldCrystal;
    /// only the load callback writes to it.
    /// </summary>
    Hashtable WorldCrystalHashtable = new Hashtable();

    public WorldCrystalTableConfig(string UID) {
        iniWorldCrystal(UID);

        DatabaseUtility.setNtpTimeThread();
    }

    private void iniWorldCrystal(string UID) {
        app = FirebaseApp.DefaultInstance;
        if(app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (WorldCrystal_DatabaseReference == null) {
            WorldCrystal_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(WorldCrystalTableCongfig_TAG);
            // ContinueWithOnMainThread runs the callback on Unity's main thread, so the UI
            // callback may touch Unity objects.
            WorldCrystal_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task => {
                // A failed or canceled read is logged and leaves the table empty and isReady()
                // false.
                if (task.IsFaulted || task.IsCanceled) {
                    Debug.LogError("WorldCrystalTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null) {
                    Debug.LogError("WorldCrystalTableConfig task.Result is null");
                    return;
                }

                // A missing table also leaves isReceived false, so isReady() never becomes true
                // for this instance.
                if (task.Result != null && task.Result.Exists) {
                    IEnumerable<DataSnapshot> m_CrystalSnapshots = task.Result.Children;
                    foreach (DataSnapshot m_CrystalSnapshot in m_CrystalSnapshots) {
                        // Children of the current crystal, looked up again by key from the root
                        // snapshot.
                        IEnumerable<DataSnapshot> m_CrystalSnapshots_1 = task.Result.Child(m_CrystalSnapshot.Key).Children;
                        WorldCrystal m_WorldCrystal = new WorldCrystal();
                        // Each field child is matched by key; unmatched keys are skipped, and
                        // absent keys keep the values the WorldCrystal constructor gives them.
                        foreach (DataSnapshot Snapshot1 in m_CrystalSnapshots_1) {
                            if (Snapshot1.Key == WorldCrystalTag.ECrystalAttribute) {
                                // ECrystalAttribute and EExistContinuedTime are the only int
                                // fields; all others are stored as strings, including the
                                // coordinates ELat and ELng.
                                m_WorldCrystal.ECrystalAttribute = System.Convert.ToInt32(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.ECrystalUrl) {
                                m_WorldCrystal.ECrystalUrl = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExisterID) {
                                m_WorldCrystal.EExisterID = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EItemID) {
                                m_WorldCrystal.EItemID = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.ELat) {
                                m_WorldCrystal.ELat = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.ELng) {
                                m_WorldCrystal.ELng = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EOwnerID) {
                                m_WorldCrystal.EOwnerID = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.ESetter) {
                                m_WorldCrystal.ESetter = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistStartMonth) {
                                m_WorldCrystal.EExistStartMonth = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistStartDay) {
                                m_WorldCrystal.EExistStartDay = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistStartWeekDay) {
                                m_WorldCrystal.EExistStartWeekDay = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistStartHour) {
                                m_WorldCrystal.EExistStartHour = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistStartMin) {
                                m_WorldCrystal.EExistStartMin = System.Convert.ToString(Snapshot1.Value);
                            } else if (Snapshot1.Key == WorldCrystalTag.EExistContinuedTime) {
                                m_WorldCrystal.EExistContinuedTime = System.Convert.ToInt32(Snapshot1.Value);
                            } else {
                                //other json tag
                            }
                        }

                        // Overwrites an existing entry for the same key instead of calling Add,
                        // which throws on a duplicate key in a Hashtable.
                        if (WorldCrystalHashtable.ContainsKey(m_CrystalSnapshot.Key))
                            WorldCrystalHashtable[m_CrystalSnapshot.Key] = m_WorldCrystal;
                        else
                            WorldCrystalHashtable.Add(m_CrystalSnapshot.Key, m_WorldCrystal);
                    }

                    // Called once, after every crystal has been stored.
                    if (updateWorldCrystalUI != null) {
                        updateWorldCrystalUI();
                    }

                    isReceived = true;
                } else {
                    //no data
                }
            });
        }
    }

    public void registerUpdateUI(System.Action updateUI) {
        updateWorldCrystalUI = new UpdateWorldCrystalUI(updateUI);
    }

    /// <summary>
    /// The Hashtable indexer gives null for an unknown key, so this returns null then; check
    /// hasCrystalRegister first.
    /// </summary>
    public WorldCrystal getWorldCrystal(string mac) {
        return (WorldCrystal)WorldCrystalHashtable[mac];
    }

    public bool hasCrystalRegister(string mac) {
        return WorldCrystalHashtable.ContainsKey(mac);
    }

    /// <summary>
    /// Casts and dereferences directly, so an unknown key throws NullReferenceException; the same
    /// holds for getExisterID and getEItemID.
    /// </summary>
    public int getCrystalAttribute(string mac) {
        return ((WorldCrystal)WorldCrystalHashtable[mac]).ECrystalAttribute;
    }

    public string getExisterID(string mac) {
        return ((WorldCrystal)WorldCrystalHashtable[mac]).EExisterID;
    }

    public string getEItemID(string mac) {
        return ((WorldCrystal)WorldCrystalHashtable[mac]).EItemID;
    }

    public bool isReady() {
        return isReceived;
    }
}
