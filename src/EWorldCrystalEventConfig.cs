/*
 * Reads one world crystal event record from the Config/EWorldCrystalEventConfig node of the
 * Firebase Realtime Database. It holds a single EWorldCrystalConfig built from three fixed child
 * values, which is set once the asynchronous read succeeds.
 */
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using Firebase;
using UnityEngine;
using System;

public class EWorldCrystalEventConfig
{
    private static string EWorldCrystalEventConfig_TAG = MainDatabase.rootTable + "Config/EWorldCrystalEventConfig";
    private DatabaseReference EWorldCrystalEventConfig_DatabaseReference = null;

    private const int kMaxLogSize = 16382;
    FirebaseApp app;
    bool isReceived = false;

    /// <summary>
    /// Keeps its default until the read succeeds, so getEWorldCrystalConfig should be called only
    /// after isReady() returns true.
    /// </summary>
    private EWorldCrystalConfig EWorldCrystalConfig;

    public EWorldCrystalEventConfig(string UID)
    {
        iniEWorldCrystalEventConfig(UID);
    }

    private void iniEWorldCrystalEventConfig(string UID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (EWorldCrystalEventConfig_DatabaseReference == null)
        {
            EWorldCrystalEventConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EWorldCrystalEventConfig_TAG);
            EWorldCrystalEventConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EWorldCrystalEventConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EWorldCrystalEventConfig task.Result is null");
                }
                else
                {
                    if (task.Result != null)
                    {
                        if (task.Result.Exists)
                        {
                            EWorldCrystalConfig = new EWorldCrystalConfig();
                            // Each value is read by a fixed child name; a missing child has a null
                            // value, which Convert.ToInt32 turns into 0.
                            EWorldCrystalConfig.ECrystalValue1 = System.Convert.ToInt32(task.Result.Child(EWorldCrystalConfigTag.ECrystalValue1).Value);
                            EWorldCrystalConfig.ECrystalValue2 = System.Convert.ToInt32(task.Result.Child(EWorldCrystalConfigTag.ECrystalValue2).Value);
                            EWorldCrystalConfig.ECrystalValue3 = System.Convert.ToInt32(task.Result.Child(EWorldCrystalConfigTag.ECrystalValue3).Value);
                            // The flag is set only after all three values are assigned, so a
                            // caller that sees it ready never gets a partly filled record.
                            isReceived = true;
                        }
                    }
                }
            });
        }
    }

    public EWorldCrystalConfig getEWorldCrystalConfig()
    {
        return EWorldCrystalConfig;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
