/*
 * Reads the world crystals placed by GPS position from the database node named by rootTable plus
 * "WorldCrystalGPS", using a single asynchronous read that the constructor starts. The
 * continuation runs on the main thread through ContinueWithOnMainThread. It builds one
 * WorldCrystal from the fields of each child snapshot and stores it in the Hashtable under that
 * child's key, the same table getAllWorldCrystalGPS hands out. Callers should poll isReady before
 * using the table, because a failed, cancelled or null result only logs an error and leaves the
 * table empty. The node is read once, so later changes to it are never picked up.
 */
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System.Collections;
using UnityEngine;

/// <summary>
/// GPS twin of WorldCrystalTableConfig: the world crystals placed by position, read once and keyed
/// by crystal ID instead of by Wi-Fi MAC.
/// </summary>
public class WorldCrystalGPSTableConfig
{
    private static string WorldCrystalGPSTableCongfig_TAG = MainDatabase.rootTable + "WorldCrystalGPS";
    private DatabaseReference WorldCrystalGPS_DatabaseReference = null;

    FirebaseApp app;
    bool isReceived = false;

    Hashtable WorldCrystalGPSHashtable = new Hashtable();

    public WorldCrystalGPSTableConfig(string UID)
    {
        iniWorldCrystalGPS(UID);
    }

    private void iniWorldCrystalGPS(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        // When the app options carry a database URL, it is also handed to the editor setup, so
        // runs inside the Unity editor reach the same database as device builds.
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        // A missing node leaves isReady false.
        if (WorldCrystalGPS_DatabaseReference == null)
        {
            WorldCrystalGPS_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(WorldCrystalGPSTableCongfig_TAG);
            WorldCrystalGPS_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("WorldCrystalGPSTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("WorldCrystalGPSTableConfig task.Result is null");
                    return;
                }

                if (task.Result.Exists)
                {
                    // Each child of the node is one crystal, and its key becomes the Hashtable
                    // key. A field value that System.Convert cannot turn into an int, such as a
                    // non-numeric attribute, throws inside this continuation. The read then stops
                    // with the crystals added so far, and isReceived is never set.
                    foreach (DataSnapshot crystalSnapshot in task.Result.Children)
                    {
                        WorldCrystal worldCrystal = new WorldCrystal();
                        foreach (DataSnapshot field in crystalSnapshot.Children)
                        {
                            // Keys that match no tag are ignored, as in the Wi-Fi table.
                            if (field.Key == WorldCrystalTag.ECrystalAttribute)
                                worldCrystal.ECrystalAttribute = System.Convert.ToInt32(field.Value);
                            else if (field.Key == WorldCrystalTag.ECrystalUrl)
                                worldCrystal.ECrystalUrl = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExisterID)
                                worldCrystal.EExisterID = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EItemID)
                                worldCrystal.EItemID = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.ELat)
                                worldCrystal.ELat = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.ELng)
                                worldCrystal.ELng = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EOwnerID)
                                worldCrystal.EOwnerID = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.ESetter)
                                worldCrystal.ESetter = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistStartMonth)
                                worldCrystal.EExistStartMonth = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistStartDay)
                                worldCrystal.EExistStartDay = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistStartWeekDay)
                                worldCrystal.EExistStartWeekDay = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistStartHour)
                                worldCrystal.EExistStartHour = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistStartMin)
                                worldCrystal.EExistStartMin = System.Convert.ToString(field.Value);
                            else if (field.Key == WorldCrystalTag.EExistContinuedTime)
                                worldCrystal.EExistContinuedTime = System.Convert.ToInt32(field.Value);
                        }

                        // The indexer is used rather than Add, so a key seen twice replaces the
                        // earlier crystal instead of throwing.
                        WorldCrystalGPSHashtable[crystalSnapshot.Key] = worldCrystal;
                    }

                    // This is set only after every child is stored, so isReady returning true
                    // means the table is complete.
                    isReceived = true;
                }
            });
        }
    }

    /// <summary>
    /// The live table, crystal ID to WorldCrystal; empty until the read is done.
    /// </summary>
    public Hashtable getAllWorldCrystalGPS()
    {
        return WorldCrystalGPSHashtable;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
