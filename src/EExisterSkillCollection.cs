using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using UnityEngine;

/// <summary>
/// Increments a stored skill counter for one character ID through a transaction that writes the
/// stored value plus one.
/// </summary>
public class EExisterSkillCollection
{
    private const int kMaxLogSize = 16382;
    private static string slash = "/";
    private static string EExisterSkillCollectionTableReferenceRoot = MainDatabase.rootTable + "Collection/EExisterSkill/";
    /// <summary>
    /// Shared by all instances; each request points it at its character's node and runs the
    /// transaction on it at once.
    /// </summary>
    private static DatabaseReference EExisterSkillCollection_DatabaseReference = null;
    private string EExisterID;///< Should use uid
    private FirebaseApp app;///< the instance of Firebase App
    private bool isReceived;
	private static EExisterSkillCollection instance;
    public SNRewardContent SNRewardContent;///< The SNReward Content
    private void iniEExisterIDLogCollection(string EExisterID)
    {
        app = FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        // The path is root plus the character ID plus a slash, so an empty ID points at the
        // whole skill table.
        EExisterSkillCollection_DatabaseReference = FirebaseDatabase.DefaultInstance
            .GetReference(EExisterSkillCollectionTableReferenceRoot + EExisterID + slash);
        // The transaction adds one on the server, so requests made back to back, or by two
        // clients at once, all count; a missing node reads as null, which converts to 0.
        EExisterSkillCollection_DatabaseReference.RunTransaction(data => {
            data.Value = Convert.ToInt32(data.Value) + 1;
            return TransactionResult.Success(data);
        });
    }
    public void implementAddEExisterIDCollection(string EExisterID)
    {
        iniEExisterIDLogCollection(EExisterID);
    }
    //is the manager ready for a request
    public bool isReady()
    {
        // Nothing in this class sets isReceived, so this stays false.
        return isReceived;
    }

}
