using UnityEngine;
using Firebase.Database;
using Firebase.Unity.Editor;

/// <summary>
/// Surprise-reward twin of GPRewardInfoCollection: stores one claim record per draw, holding the
/// crystal owner, and keeps per-reward claim counts on the server.
/// </summary>
public class SPRewardInfoCollection
{
    private static string slash = "/";
    private static string SPRewardInfoReferenceRoot = MainDatabase.rootTable + "Collection/SPReward/SPRewardInfoCollection" + slash;
    private static DatabaseReference ESPRewardInfo_DatabaseReference = null;

    private static string SPRewardInfoCountReferenceRoot = MainDatabase.rootTable + "Collection/SPReward/SPRewardInfoCountCollection" + slash;
    private static DatabaseReference ESPRewardInfoCount_DatabaseReference = null;

    private Firebase.FirebaseApp app;
    private string uid = string.Empty;

    public SPRewardInfoCollection(string UID)
    {
        uid = UID;
        iniSPRewardInfoCollection();
    }

    private void iniSPRewardInfoCollection()
    {
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (ESPRewardInfo_DatabaseReference == null)
        {
            ESPRewardInfo_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(SPRewardInfoReferenceRoot);
        }
        if (ESPRewardInfoCount_DatabaseReference == null)
        {
            ESPRewardInfoCount_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(SPRewardInfoCountReferenceRoot);
        }
    }

    /// <summary>
    /// Recounts the claim records under unit/event into UsageCount. A reward with a quota (0 or
    /// more) also gets RemainCount, the quota less the claims, e.g. quota 5 and 2 claims give 3.
    /// </summary>
    private void addEPlayerSurpriseRewardInfoCount(string rewardUnit, string rewardEvent)
    {
        ESPRewardInfo_DatabaseReference.Child(rewardUnit).Child(rewardEvent).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("SPRewardInfoCollection read failed: " + task.Exception);
                return;
            }
            if (task.Result == null)
            {
                return;
            }
            int usageCount = System.Convert.ToInt32(task.Result.ChildrenCount);
            DatabaseReference countReference = ESPRewardInfoCount_DatabaseReference.Child(rewardUnit).Child(rewardEvent);
            countReference.Child(SPRewardInfoCountCollectionTag.UsageCount).SetValueAsync(usageCount);

            ESurpriseRewardConfig config = MainDatabase.getInstance().getESurpriseRewardTableConfig().getESurpriseRewardObject(rewardEvent);
            if (config != null && config.ESurpriseRewardQuota >= 0)
            {
                countReference.Child(SPRewardInfoCountCollectionTag.RemainCount).SetValueAsync(config.ESurpriseRewardQuota - usageCount);
            }
        });
    }

    /// <summary>
    /// The claim is keyed by uid plus log time and holds the owner ID; the counts are recomputed
    /// once the write is done, so they include it.
    /// </summary>
    public void addEPlayerSurpriseRewardInfoWithoutPlayInfo(string rewardUnit, string rewardEvent, string EOwnerID)
    {
        ESPRewardInfo_DatabaseReference.Child(rewardUnit).Child(rewardEvent).Child(uid + "_" + DatabaseUtility.getUpateTimeStringForLog()).SetValueAsync(EOwnerID).ContinueWith(task =>
        {
            if (task.IsCompleted)
            {
                addEPlayerSurpriseRewardInfoCount(rewardUnit, rewardEvent);
            }
        });
    }
}
