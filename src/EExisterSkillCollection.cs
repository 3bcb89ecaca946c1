using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using UnityEngine;

/// <summary>
/// Increments a stored skill counter for one character ID by reading it and then writing the value
/// plus one.
/// </summary>
public class EExisterSkillCollection
{
    private const int kMaxLogSize = 16382;
    private static string slash = "/";
    private static string EExisterSkillCollectionTableReferenceRoot = MainDatabase.rootTable + "Collection/EExisterSkill/";
    /// <summary>
    /// Shared by all instances; while a read is in flight, further requests are silently dropped
    /// because the reference is not null.
    /// </summary>
    private static DatabaseReference EExisterSkillCollection_DatabaseReference = null;
    private string EExisterID;///< Should use uid
    private FirebaseApp app;///< the instance of Firebase App
    private bool isReceived;
	private static EExisterSkillCollection instance;
    public SNRewardContent SNRewardContent;///< The SNReward Content
    //read in for once, step 1
    private void iniEExisterIDLogCollection(string EExisterID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        if (EExisterSkillCollection_DatabaseReference == null)
        {
            // The path is root plus the character ID plus a slash, so an empty ID points at the
            // whole skill table.
            EExisterSkillCollection_DatabaseReference = FirebaseDatabase.DefaultInstance
                .GetReference(EExisterSkillCollectionTableReferenceRoot + EExisterID + slash);
            EExisterSkillCollection_DatabaseReference.GetValueAsync().ContinueWith(task => {
                int times = 0;
                // A missing node still yields a snapshot with a null Value, which Convert.ToInt32
                // turns into 0, so a first write stores 1.
                if (task.Result == null)
                {
                    times = 0;
                }
                else
                {
                    times = Convert.ToInt32(task.Result.Value);
                    times++;
                    // The write goes through the shared reference, so it has to run before that
                    // reference is cleared below.
                    addEExisterIDCollection(times);
                }
                // Clearing the reference lets the next request start; a faulted read throws on
                // task.Result and never reaches this line.
                EExisterSkillCollection_DatabaseReference = null;
            });
        }
    }
    public void implementAddEExisterIDCollection(string EExisterID)
    {
        iniEExisterIDLogCollection(EExisterID);
    }
    //Step three, update the accumulation time of EExister skill
    private void addEExisterIDCollection(int times)
    {
        EExisterSkillCollection_DatabaseReference.SetValueAsync(times);
    }
    //is the manager ready for a request
    public bool isReady()
    {
        // Nothing in this class sets isReceived, so this stays false.
        return isReceived;
    }

}
