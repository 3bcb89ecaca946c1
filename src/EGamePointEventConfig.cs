/*
 * Reads one Firebase node that holds five crystal values and keeps them in a single
 * EGamePointConfig. The constructor starts a one-shot GetValueAsync whose main-thread continuation
 * fills that object and then sets isReady; getEGamePointConfig returns null until then.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using UnityEngine;

public class EGamePointEventConfig
{
    private DatabaseReference EGamePointEventConfig_DatabaseReference = null;
    /// <summary>
    /// Stays null until a read succeeds; a failed read, a null snapshot or a missing node leaves it
    /// null.
    /// </summary>
    private EGamePointConfig EGamePointConfig;
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EGamePointEventConfig_TAG = MainDatabase.rootTable + "Config/EGamePointEventConfig";
    private bool isReceived = false;

    public EGamePointEventConfig(string UID)
    {
        iniEGamePointEventConfig(UID);
    }

    void iniEGamePointEventConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        if (EGamePointEventConfig_DatabaseReference == null)
        {
            EGamePointEventConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EGamePointEventConfig_TAG);
            EGamePointEventConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EGamePointEventConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EGamePointEventConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {
                    this.EGamePointConfig = new EGamePointConfig();
                    // Child on a missing key gives a snapshot whose Value is null, and
                    // Convert.ToInt32 turns null into 0, so an absent field reads as 0 instead of
                    // failing.
                    this.EGamePointConfig.ECrystalTouch = Convert.ToInt32(task.Result.Child(EGamePointConfigTag.ECrystalTouch).Value);
                    this.EGamePointConfig.ECrystalItem = Convert.ToInt32(task.Result.Child(EGamePointConfigTag.ECrystalItem).Value);
                    this.EGamePointConfig.ECrystalExisterLevel1 = Convert.ToInt32(task.Result.Child(EGamePointConfigTag.ECrystalExisterLevel1).Value);
                    this.EGamePointConfig.ECrystalExisterLevel2 = Convert.ToInt32(task.Result.Child(EGamePointConfigTag.ECrystalExisterLevel2).Value);
                    this.EGamePointConfig.ECrystalExisterLevel3 = Convert.ToInt32(task.Result.Child(EGamePointConfigTag.ECrystalExisterLevel3).Value);
                    // Set after all five fields are assigned, so a true isReady means the object
                    // is complete.
                    isReceived = true;
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// Returns the same instance on each call, so every caller shares one object.
    /// </summary>
    public EGamePointConfig getEGamePointConfig()
    {
        return this.EGamePointConfig;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
