/*
 * Loads global gameplay settings from one flat Firebase node into a single EPlayActionConfig. The
 * constructor creates that object first and then starts a one-shot GetValueAsync, so
 * getEPlayActionConfig returns an object from the start, holding its initial values until the
 * continuation runs on the main thread. The continuation matches each top-level key to a field and
 * copies the nested Base_DropProps map. It then calls any callback set through registerUpdateUI,
 * and last it sets isReady. A callback registered after the read has finished is never called for
 * that data.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EPlayActionTableConfig
{
    private static string slash = "/";
    private DatabaseReference EPlayActionTableConfig_DatabaseReference = null;
    /// <summary>
    /// Holds at most one callback; each registerUpdateUI call replaces the one before it.
    /// </summary>
    private UpdatePlayActionUI updatePlayActionUI;
    /// <summary>
    /// Public and filled in place, so references handed out earlier see the loaded values once the
    /// read completes.
    /// </summary>
    public EPlayActionConfig EPlayActionConfig;
    private const int kMaxLogSize = 16382;
    private Firebase.FirebaseApp app;
    private static string EPlayAction_Tag = MainDatabase.rootTable + "Config/EPlayActionTableConfig";
    private bool isReceived = false;
    public EPlayActionTableConfig(string UID)
    {
        // Created before the read starts, so the continuation has an object to write into and
        // getEPlayActionConfig never has to hand out null while the read is pending.
        EPlayActionConfig = new EPlayActionConfig();
        iniEPlayActionTableConfig(UID);
    }

    void iniEPlayActionTableConfig(string UID)
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        if (EPlayActionTableConfig_DatabaseReference == null)
        {
            EPlayActionTableConfig_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(EPlayAction_Tag);
            EPlayActionTableConfig_DatabaseReference.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("EPlayActionTableConfig read failed: " + task.Exception);
                    return;
                }

                if (task.Result == null)
                {
                    Debug.LogError("EPlayActionTableConfig task.Result is null");
                    return;
                }

                if (task.Result != null && task.Result.Exists)
                {

                    IEnumerable<DataSnapshot> EPlayActionTableConfigFirebaseData = task.Result.Children;

                    foreach (var item in EPlayActionTableConfigFirebaseData)
                    {
                        // Unlike the table configs, this node is flat: each child is a single
                        // setting matched by its key, and keys that match no tag are ignored.
                        if (item.Key == EPlayActionTag.CrystalGetEXP)
                        {
                            EPlayActionConfig.CrystalGetEXP = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.CrystalGetHP)
                        {
                            EPlayActionConfig.CrystalGetHP = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.MPRCRate)
                        {
                            EPlayActionConfig.MPRCRate = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.SummonCostHP)
                        {
                            EPlayActionConfig.SummonCostHP = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.SummonGetEXP)
                        {
                            EPlayActionConfig.SummonGetEXP = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.UnLockMaxTimes)
                        {
                            EPlayActionConfig.UnLockMaxTimes = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.UnLockRCRate)
                        {
                            EPlayActionConfig.UnLockRCRate = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.PointIndex_Red)
                        {
                            EPlayActionConfig.PointIndex_Red = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.PointIndex_Orange)
                        {
                            EPlayActionConfig.PointIndex_Orange = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.PointIndex_Yellow)
                        {
                            EPlayActionConfig.PointIndex_Yellow = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.PointIndex_Green)
                        {
                            EPlayActionConfig.PointIndex_Green = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Attri_ExtraRate)
                        {
                            EPlayActionConfig.Attri_ExtraRate = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Base_PointSpeed)
                        {
                            EPlayActionConfig.Base_PointSpeed = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Base_SummonTime)
                        {
                            EPlayActionConfig.Base_SummonTime = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Base_GetExp)
                        {
                            EPlayActionConfig.Base_GetExp = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Base_GetGamePoint)
                        {
                            EPlayActionConfig.Base_GetGamePoint = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Base_ReduceProcess)
                        {
                            EPlayActionConfig.Base_ReduceProcess = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Version)
                        {
                            // Version is stored as a double, so it compares numerically and not as
                            // text.
                            EPlayActionConfig.Version = Convert.ToDouble(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.Maintain)
                        {
                            // Only keys present in the node are visited, so a missing Maintain key
                            // leaves the field at its initial value rather than 0.
                            EPlayActionConfig.Maintain = Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.MaintainMessage)
                        {
                            EPlayActionConfig.MaintainMessage = Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayActionTag.ESurpriseRewardRandomUse)
                        {
                            EPlayActionConfig.ESurpriseRewardRandomUse = Convert.ToString(item.Value);
                        }

                        else if (item.Key == EPlayActionTag.Base_DropProps)
                        {
                            // Base_DropProps is the one nested key; each of its children is added
                            // to BaseDropProps with an integer value.
                            IEnumerable<DataSnapshot> MyDataChildSnapShot = task.Result.Child(item.Key).Children;
                            foreach (var chItem in MyDataChildSnapShot)
                            {
                                EPlayActionConfig.BaseDropProps.Add(chItem.Key, Convert.ToInt32(chItem.Value));
                            }
                        }

                        else if (item.Key == EPlayActionTag.AD_RadarIntervalTime)
                            EPlayActionConfig.AD_RadarIntervalTime = Convert.ToInt32(item.Value);
                        else if (item.Key == EPlayActionTag.AD_RadarUnlockIntervalTime)
                            EPlayActionConfig.AD_RadarUnlockIntervalTime = Convert.ToInt32(item.Value);
                        else if (item.Key == EPlayActionTag.AD_SummonIntervalTime)
                            EPlayActionConfig.AD_SummonIntervalTime = Convert.ToInt32(item.Value);


                    }

                    // The callback runs after every field is set but before isReceived is true, so
                    // isReady still returns false inside it.
                    if (updatePlayActionUI != null)
                        updatePlayActionUI();

                    isReceived = true;
                }
                else
                {
                    UnityEngine.Debug.LogError("EPlayActionTableConfig - without any EPlayActionTableConfig, so need to check system");
                }
            });
        }
    }

    /// <summary>
    /// Wraps the Action in the private delegate type. The continuation checks for a callback only
    /// once, so it must be registered before the read completes in order to fire.
    /// </summary>
    public void registerUpdateUI(Action updateUI)
    {
        updatePlayActionUI = new UpdatePlayActionUI(updateUI);
    }

    /// <summary>
    /// Private delegate type used only to hold the registered callback.
    /// </summary>
    private delegate void UpdatePlayActionUI();


    public EPlayActionConfig getEPlayActionConfig()
    {
        return this.EPlayActionConfig;
    }

    public bool isReady()
    {
        return isReceived;
    }
}
