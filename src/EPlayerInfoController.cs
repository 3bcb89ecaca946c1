/*
 * Keeps one player's profile record in the realtime database in step with a local EPlayerInfo
 * object. The constructor resolves the node under the player's UID and subscribes to it. Each
 * non-empty ValueChanged snapshot copies the known child keys into EPlayerInfo, runs the
 * registered UI callback and marks the controller ready; an empty node is seeded through
 * addNewPlayer. Most update and set methods change a local field first and then write that one
 * child, while the two daily-flag setters only write the database. The login-day counters and
 * todayIsFirstLogin read ELastLoginTime, so they must run before update_ELastLoginTime replaces
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Firebase.Database;
using Firebase.Unity.Editor;


public class EPlayerInfoController
{
    private delegate void UpdatePlayerInfoUI();

    /// <summary>
    /// Holds at most one callback: registerUpdateUI replaces it rather than adding to it, and the
    /// listener skips it while it is null.
    /// </summary>
    private UpdatePlayerInfoUI updatePlayerInfoUI;

    /// <summary>
    /// A shared, mutable copy of the record: the listener writes into this same object, so fields
    /// absent from a later snapshot keep their previous values. Apart from the constructor, only
    /// addNewPlayer replaces the object.
    /// </summary>
    public EPlayerInfo EPlayerInfo;
    const int kMaxLogSize = 16382;
    Firebase.FirebaseApp app;

    // firebase reference
    static string slash = "/";
    /// <summary>
    /// Together with the UID and EPlayerInfo_Tag this gives the watched path; for UID "u1" it is
    /// rootTable + "Player/u1/EPlayerInfo/".
    /// </summary>
    static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private string PlayerReference = string.Empty;
    /// <summary>
    /// Held per instance, so each instance subscribes to its own UID's node.
    /// </summary>
    private DatabaseReference EPlayerInfo_DatabaseReference = null;
    private static string EPlayerInfo_Tag = "EPlayerInfo" + slash;
    
    /// <summary>
    /// Set once per instance, so the first-login answer is fixed for this player's controller.
    /// </summary>
    private bool isFirstCheck = false;
    private bool isFirstLoginInToday = false;
    /// <summary>
    /// Set only after a non-empty snapshot has been applied. An empty node or a database error
    /// leaves it false, and isReady reports that value.
    /// </summary>
    private bool isReceived = false;

    public EPlayerInfoController(string UID)
    {
        iniEPlayerInfoController(UID);
    }

    private void iniEPlayerInfoController(string UID)
    {
        // Set up the Editor before calling into the realtime database.
        app = Firebase.FirebaseApp.DefaultInstance;
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (EPlayerInfo_DatabaseReference == null)
        {
            EPlayerInfo = new EPlayerInfo();
            EPlayerInfo_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + EPlayerInfo_Tag);
            // Firebase raises this event once with the current contents after subscribing, and
            // again on each change, including the child writes made by this class, so local edits
            // come back through here.
            EPlayerInfo_DatabaseReference.ValueChanged +=
            (sender2, e2) =>
            {
                // Handle the ValueChanged event.
                if (e2.DatabaseError != null)
                {
                    // Errors are dropped: nothing is copied and isReceived is left as it was.
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists)
                {
                    System.Collections.Generic.IEnumerable<DataSnapshot> MySnapshot = e2.Snapshot.Children;
                    // Keys are matched against EPlayerInfoTag constants and unknown keys are
                    // ignored. Convert throws if a value cannot be turned into the target type,
                    // for example a non-numeric string for a count, or a number beyond int range
                    // for the Int32 fields.
                    foreach (var item in MySnapshot)
                    {
                        if (item.Key == EPlayerInfoTag.ELastLoginTime)
                        {
                            EPlayerInfo.ELastLoginTime = System.Convert.ToInt64(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.ELoginType)
                        {
                            EPlayerInfo.ELoginType = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.ELoginName)
                        {
                            EPlayerInfo.ELoginName = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.ENickName)
                        {
                            EPlayerInfo.ENickName = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EUID)
                        {
                            EPlayerInfo.EUID = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EContiLoginDay)
                        {
                            EPlayerInfo.EContiLoginDay = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.ETotalLoginDay)
                        {
                            EPlayerInfo.ETotalLoginDay = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPayCash)
                        {
                            EPlayerInfo.EPayCash = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPayTimes)
                        {
                            EPlayerInfo.EPayTimes = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPayLastUpateTime)
                        {
                            EPlayerInfo.EPayLastUpateTime = System.Convert.ToInt64(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPlayerEmail)
                        {
                            EPlayerInfo.EPlayerEmail = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPlayerPhotoUrl)
                        {
                            EPlayerInfo.EPlayerPhotoUrl = System.Convert.ToString(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPlayerIsNewer)
                        {
                            EPlayerInfo.EPlayerIsNewer = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EPlayerIsDailyFirstSummonGet)
                        {
                            EPlayerInfo.EPlayerIsDailyFirstSummonGet = System.Convert.ToInt32(item.Value);
                        }
                        else if (item.Key == EPlayerInfoTag.EDailyShareTime)
                        {
                            EPlayerInfo.EDailyShareTime = System.Convert.ToInt64(item.Value);
                        }
                    }

                    // Runs before isReceived is set, so on the first snapshot isReady still
                    // returns false inside the callback.
                    if (updatePlayerInfoUI != null)
                    {
                        updatePlayerInfoUI();
                    }
                    isReceived = true;
                }
                else
                {
                    // An empty node means no record exists yet. addNewPlayer writes one only under
                    // its new-player condition, and that write raises this event again with data.
                    addNewPlayer();
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI)
    {
        // Only one callback is kept; a second call replaces the first.
        updatePlayerInfoUI = new UpdatePlayerInfoUI(updateUI);
    }

    public void update_ELastLoginTime()
    {
        // Overwrites the time that the login-day checks compare against, so update_EContiLoginDay,
        // update_ETotalLoginDay and the first todayIsFirstLogin call belong before this one.
        EPlayerInfo.ELastLoginTime = DatabaseUtility.getUpateTime();

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.ELastLoginTime).SetValueAsync(EPlayerInfo.ELastLoginTime);
        }
    }

    public void update_ENickName(string ENickName)
    {
        EPlayerInfo.ENickName = ENickName;

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.ENickName).SetValueAsync(EPlayerInfo.ENickName);
        }
    }

    public void update_EContiLoginDay()
    {
        // Example: with EContiLoginDay at 3 and isNextDay true for the stored last-login time, the
        // value becomes 4; any other result resets the streak to 1.
        if (DatabaseUtility.isNextDay(EPlayerInfo.ELastLoginTime))
        {
            EPlayerInfo.EContiLoginDay += 1;
        }
        else
        {
            EPlayerInfo.EContiLoginDay = 1;
        }

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EContiLoginDay).SetValueAsync(EPlayerInfo.EContiLoginDay);
        }
    }

    public void update_ETotalLoginDay()
    {
        // Counts a day at most once: while the stored last-login time falls on the same day, the
        // total is rewritten unchanged.
        if (!DatabaseUtility.isSameDay(EPlayerInfo.ELastLoginTime))
        {
            EPlayerInfo.ETotalLoginDay += 1;
        }

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.ETotalLoginDay).SetValueAsync(EPlayerInfo.ETotalLoginDay);
        }
    }

    public bool todayIsFirstLogin()
    {
        // The answer is computed on the first call only and cached for the lifetime of this
        // instance, even if the day changes afterwards.
        if (!isFirstCheck)
        {
            // Reads the stored last-login time, so it must run before update_ELastLoginTime saves
            // the current time.
            isFirstLoginInToday = !DatabaseUtility.isSameDay(EPlayerInfo.ELastLoginTime);
            isFirstCheck = true;

            // Only the call that decides the answer writes both daily flags as 1, so a later call
            // does not give back a daily reward already claimed.
            if (isFirstLoginInToday)
            {
                setEPlayerDailyFirstSummonGet(1);
                setEPlayerDailyFirstItemGet(1);
            }
        }

        return isFirstLoginInToday;
    }

    /// <summary>
    /// Writes only the database child, not the local field; EPlayerInfo picks up the new value when
    /// the listener receives it. There is no null check, so it relies on the constructor having
    /// created the reference.
    /// </summary>
    public void setEPlayerDailyFirstSummonGet(int value)
    {
        EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPlayerIsDailyFirstSummonGet).SetValueAsync(value);
    }

    public void setEPlayerDailyFirstItemGet(int value)
    {
        EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPlayerIsDailyFirstItemGet).SetValueAsync(value);
    }

    public void update_PayCash(int EPayCash)
    {
        // Adds to the running total rather than replacing it: 500 stored plus 120 gives 620.
        EPlayerInfo.EPayCash = EPlayerInfo.EPayCash + EPayCash;

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPayCash).SetValueAsync(EPlayerInfo.EPayCash);
        }
    }

    public void update_EPayTimes()
    {
        // Counts one payment per call, and the new total is written as a whole value computed
        // locally.
        EPlayerInfo.EPayTimes += 1;

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPayTimes).SetValueAsync(EPlayerInfo.EPayTimes);
        }
    }

    public void update_EPayLastUpateTime()
    {
        EPlayerInfo.EPayLastUpateTime = DatabaseUtility.getUpateTime();

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPayLastUpateTime).SetValueAsync(EPlayerInfo.EPayLastUpateTime);
        }
    }

    public void isNotNewPlayer()
    {
        // 0 clears the flag. addNewPlayer seeds records only while the main database's player info
        // has this flag at 1.
        EPlayerInfo.EPlayerIsNewer = 0;
        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPlayerIsNewer).SetValueAsync(EPlayerInfo.EPlayerIsNewer);
        }
    }

    public void setNewPlayer()
    {
        EPlayerInfo.EPlayerIsNewer = 1;
        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EPlayerIsNewer).SetValueAsync(EPlayerInfo.EPlayerIsNewer);
        }
    }

    public void addNewPlayer()
    {
        // Seeds only when the main database's player info has EPlayerIsNewer equal to 1; otherwise
        // an empty node stays empty and isReady stays false.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1)
        {
            // Built from PlayerLogin's values, with loginName passed twice. The new object
            // replaces the one the listener fills.
            EPlayerInfo = new EPlayerInfo(
            PlayerLogin.UID,
            PlayerLogin.loginType,
            PlayerLogin.loginName,
            PlayerLogin.loginName,
            PlayerLogin.email,
            PlayerLogin.photoUrl);

            string json = JsonUtility.ToJson(EPlayerInfo);

            if (EPlayerInfo_DatabaseReference != null)
            {
                // Writes the whole object as the node's JSON, replacing any children already
                // there.
                EPlayerInfo_DatabaseReference.SetRawJsonValueAsync(json);
            }
        }
    }

    public void setDailyShareTime()
    {
        // Takes the current time from DatabaseUtility.getUpateTime, the same source used for the
        // login and payment timestamps.
        EPlayerInfo.EDailyShareTime = DatabaseUtility.getUpateTime();

        if (EPlayerInfo_DatabaseReference != null)
        {
            EPlayerInfo_DatabaseReference.Child(EPlayerInfoTag.EDailyShareTime).SetValueAsync(EPlayerInfo.EDailyShareTime);
        }
    }

    public bool isReady()
    {
        // True once any non-empty snapshot has been applied; it is never reset to false.
        return isReceived;
    }

}
