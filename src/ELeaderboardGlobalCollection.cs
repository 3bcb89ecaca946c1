/*
 * Reads and writes a global leaderboard node that is stored as one list of score records. Both
 * queries fetch the whole node ordered by score: one walks it to work out the player's rank, the
 * other rebuilds a local list with the highest score first, and each ends by calling a UI callback
 * that must be registered beforehand. Writes go through a transaction that builds the new record
 * from instance fields, so those fields are set before the transaction starts. The static
 * reference is shared by all instances and is cleared when a query's callback finishes.
 */
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ELeaderboardGlobalCollection {
        private delegate void UpdateELeaderboardGlobalRankUI();
        private delegate void UpdateELeaderboardGlobalUI();

        /******************************* Get Global Rank Section ***************************/
        private UpdateELeaderboardGlobalUI updateELeaderboardGlobalUI;///< the callback when leaderboardArrayList has done
        private UpdateELeaderboardGlobalRankUI updateELeaderboardGlobalRankUI;///< the callback when leaderboardArrayList has done
        private ArrayList leaderBoardArrayList;///< The record
        /// <summary>
        /// Cap on stored entries; once the node holds this many, a new score must reach the lowest
        /// stored score to enter, and it then takes that entry's place.
        /// </summary>
        public const int maxEntries = 1000;//get the maximum of ... entries for ranking
        private static string slash = "/";
        // Note an array is used because in the future we could wish to break down scores into region values.
        private static string ELeaderboardGlobalRoot = MainDatabase.rootTable + "LeaderboardGlobal" + slash;
        /// <summary>
        /// Set by each query and set back to null in that query's callback; it is static, so every
        /// instance shares it.
        /// </summary>
        private static DatabaseReference ELeaderboardGlobal_DatabaseReference = null;
        /// <summary>
        /// These six fields hold the pending record; AddScoreTransaction and implementUpdate read
        /// them rather than taking parameters, so they must hold the new values before
        /// RunTransaction is called.
        /// </summary>
        private string EUpdateTime;///< This is deperated. Score hasn't time change.
        private string EMail;///< The Score record EMail of someone
        private string ELoginName;///< The login name
        private string ENickName;///< The nickname
        private string EUID;///< UID
        private long EScore;///< The score of someone
        /// <summary>
        /// Matched against each stored record's UID, both to find the player's rank and to find the
        /// player's existing entry during a write.
        /// </summary>
        private string UID = string.Empty;///< The player of specficed UID 
        private long playerRank;///< The player rank
        /// <summary>
        /// Stays false until the player's UID turns up in a query result, in which case
        /// getGlobalRank reports -1 instead of playerRank.
        /// </summary>
        private bool hasGlobalRank;///< Does request successful
        
        public ELeaderboardGlobalCollection(string UID) {
            this.UID = UID;
            leaderBoardArrayList = new ArrayList();
            initELeaderboardGlobalCollection();
        }
        private void initELeaderboardGlobalCollection() {
            FirebaseApp app = FirebaseApp.DefaultInstance;
        }
        /// <summary>
        /// Results arrive later on the main thread; getGlobalRank gives a valid answer only after
        /// the registered rank callback has fired.
        /// </summary>
        public void inquireLeaderboardGlobalRankFromServer() {
            ELeaderboardGlobal_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ELeaderboardGlobalRoot);
            hasGlobalRank = false;
            playerRank = 0;
            // The query sorts ascending by score, so the loop meets the lowest score first.
            ELeaderboardGlobal_DatabaseReference.OrderByChild(ELeaderboardGlobalTag.EScore)
                .GetValueAsync().ContinueWithOnMainThread(task => {
                    if (task.IsFaulted || task.IsCanceled) {
                        Debug.LogError("ELeaderboardGlobalCollection read failed: " + task.Exception);
                        return;
                    }
                    if (task.Result == null) {
                        Debug.Log("task Result null");
                    }
                    else {
                        if (task.Result.ChildrenCount > 0) {
                            foreach (DataSnapshot data in task.Result.Children) {
                                // Intercept the data
                                if (data.Child(ELeaderboardGlobalTag.EScore) == null || data.Child(ELeaderboardGlobalTag.EScore).Value == null) {
                                    Debug.LogError("Bad data");
                                }
                                else {
                                    // Counts the valid records seen so far, including the player's
                                    // own record when it matches.
                                    playerRank++;
                                    if (data.Child(ELeaderboardGlobalTag.EUID).Value.ToString() == UID)
                                    {
                                        hasGlobalRank = true;
                                        // Turns the ascending position into a rank counted from
                                        // the top: with 10 children and the player 8th in
                                        // ascending order, the rank is 10 - 8 + 1 = 3.
                                        playerRank = task.Result.ChildrenCount - playerRank + 1;
                                        break;
                                    }
                                }
                            }
                        }
                        // Fires whether or not the player was found; only a null Result or a
                        // failed read skips it.
                        if (updateELeaderboardGlobalRankUI != null) {
                            updateELeaderboardGlobalRankUI();
                        }
                    }
                    ELeaderboardGlobal_DatabaseReference = null;
                });
        }
        public long getGlobalRank() {
            if (hasGlobalRank)
                return playerRank;
            else
                return -1;
        }
        /// <summary>
        /// Only one callback is kept, so a second registration replaces the first.
        /// </summary>
        public void registerUpdateRankUI(Action updateUI) {
            updateELeaderboardGlobalRankUI = new UpdateELeaderboardGlobalRankUI(updateUI);
        }
        /******************************* Get Global Rank Section ***************************/


        /******************************* Get Global List Section ***************************/
        public void inquireLeaderboardGlobalFromServer() {
            ELeaderboardGlobal_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ELeaderboardGlobalRoot);
            ELeaderboardGlobal_DatabaseReference.OrderByChild(ELeaderboardGlobalTag.EScore)
                .GetValueAsync().ContinueWithOnMainThread(task => {
                if (task.IsFaulted || task.IsCanceled) {
                    Debug.LogError("ELeaderboardGlobalCollection read failed: " + task.Exception);
                    return;
                }
                if (task.Result == null) {

                }
                else {
                    // Cleared only after a successful read, so a failed or cancelled read leaves
                    // the previous list in place.
                    leaderBoardArrayList.Clear();
                    if (task.Result.ChildrenCount > 0) {
                        foreach (DataSnapshot data in task.Result.Children) {
                            // Intercept the data
                            if (data.Child(ELeaderboardGlobalTag.EScore) == null || data.Child(ELeaderboardGlobalTag.EScore).Value == null) {
                                Debug.LogError("Bad data");
                            }
                            else {
                                ELeaderboardGlobalContent content = new ELeaderboardGlobalContent(
                                                                    Convert.ToInt64(data.Child(ELeaderboardGlobalTag.EScore).Value.ToString()),
                                                                 data.Child(ELeaderboardGlobalTag.EUpdateTime).Value.ToString(),
                                                                 data.Child(ELeaderboardGlobalTag.EMail).Value.ToString(),
                                                                 data.Child(ELeaderboardGlobalTag.ELoginName).Value.ToString(),
                                                                 data.Child(ELeaderboardGlobalTag.ENickName).Value.ToString(),
                                                                 data.Child(ELeaderboardGlobalTag.EUID).Value.ToString());
                                // Inserting at the front reverses the ascending query order, so
                                // index 0 ends up holding the highest score.
                                leaderBoardArrayList.Insert(0, content);
                            }
                        }
                        if (updateELeaderboardGlobalUI != null) {
                            updateELeaderboardGlobalUI();
                        }
                    } else {
                            // An empty node is seeded with a single default record worth 1000000,
                            // written through the same transaction as real scores.
                            Debug.Log("task Result ChildrenCount <0, and create one for fantasytraveler");
                            newScore(1000000, DatabaseUtility.getUpateTimeString(),
                            "support@game.example", "奇幻行者", "聖",
                            "FantasyTravelerUID");
                    }
                }
                ELeaderboardGlobal_DatabaseReference = null;
            });
        }
        /// <summary>
        /// Only one list callback is kept; newScore also fires it after seeding.
        /// </summary>
        public void registerUpdateUI(Action updateUI) {
            updateELeaderboardGlobalUI = new UpdateELeaderboardGlobalUI(updateUI);
        }
        public ArrayList getLeaderBoardArrayList() {
            return leaderBoardArrayList;
        }

        /// <summary>
        /// Copies the record into the pending fields, runs the transaction, and once it completes
        /// puts the record at the front of the local list and fires the list callback.
        /// </summary>
        private void newScore(long EScore,string EUpdateTime ,string EMail, string ELoginName, string ENickName, string EUID) {
            this.EScore = EScore;
            this.EUpdateTime = EUpdateTime;
            this.EMail = EMail;
            this.ELoginName = ELoginName;
            this.ENickName = ENickName;
            this.EUID = EUID;
            DatabaseReference leaderBoard_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ELeaderboardGlobalRoot);
            leaderBoard_DatabaseReference.RunTransaction(AddScoreTransaction).ContinueWithOnMainThread(task =>
            {
                // Check for errors first.
                if (task.Exception != null)
                {
                    Debug.LogError(task.Exception.ToString());
                }
                else if (task.IsCompleted)
                {
                    Debug.LogError("Transaction complet newScoree.");
                    ELeaderboardGlobalContent n_content = new ELeaderboardGlobalContent(this.EScore, this.EUpdateTime,
                    this.EMail,
                    this.ELoginName,
                    this.ENickName,
                    this.EUID);
                    leaderBoardArrayList.Insert(0, n_content);
                    if (updateELeaderboardGlobalUI != null) {
                        updateELeaderboardGlobalUI();
                    }
                }
            });
        }
        public void saveGlobalScore(long EScore, string EUpdateTime, 
            string EMail, string ELoginName, string ENickName, string EUID) {
            this.EScore = EScore;
            this.EUpdateTime = EUpdateTime;
            this.EMail = EMail;
            this.ELoginName = ELoginName;
            this.ENickName = ENickName;
            this.EUID = EUID;
            // A zero score or any null or empty string stops the write before the database is
            // touched.
            if (EScore == 0 || String.IsNullOrEmpty(EUpdateTime) || String.IsNullOrEmpty(EUpdateTime)
                || String.IsNullOrEmpty(EMail) || String.IsNullOrEmpty(ELoginName) || String.IsNullOrEmpty(ENickName)
                || String.IsNullOrEmpty(EUID)) {
                Debug.LogError("invalid score data.");
                return;
            }
            Debug.Log(String.Format("Attempting to add score {0} {1}", ELoginName, EScore.ToString()));
            DatabaseReference leaderBoard_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(ELeaderboardGlobalRoot);
            // This continuation runs off the main thread and takes no action on either outcome.
            leaderBoard_DatabaseReference.RunTransaction(AddScoreTransaction).ContinueWith(task => {
                // Check for errors first.
                if (task.Exception != null) {
                }else if (task.IsCompleted) {
                }
            });
        }

        /// <summary>
        /// Replaces the player's own entry when the new score is higher, adds a new entry when
        /// there is room, or, at capacity, evicts the lowest entry when the new score reaches it;
        /// any other case aborts and leaves the node unchanged.
        /// </summary>
        private TransactionResult AddScoreTransaction(MutableData mutableData) {
            // The node is read as a list; a missing node, or a value of any other shape, yields
            // null and the search is skipped.
            List<object> entries = mutableData.Value as List<object>;

            if (entries != null) {
                foreach (var e in entries) {
                    if (!(e is Dictionary<string, object>))
                        continue;
                    string EUID_p = (string)((Dictionary<string, object>)e)[ELeaderboardGlobalTag.EUID];
                    long EScore_p = (long)((Dictionary<string, object>)e)[ELeaderboardGlobalTag.EScore];
                    // An existing entry for this player is replaced only by a strictly higher
                    // score; an equal or lower score aborts the transaction.
                    if (UID == EUID_p) {
                        if (EScore_p < this.EScore) {
                            // Removing from the list means the foreach cannot go on, so the method
                            // writes the update and returns at once.
                            entries.Remove(e);
                            implementUpdate(entries, mutableData);
                            return TransactionResult.Success(mutableData);
                        }
                        else {
                            return TransactionResult.Abort();
                        }
                    }
                }
            }
            if (entries == null) {
                entries = new List<object>();
            }
            else if (mutableData.ChildrenCount >= maxEntries) {
                long minScore = long.MaxValue;
                object minVal = null;
                foreach (var child in entries) {
                    if (!(child is Dictionary<string, object>))
                        continue;
                    long EScore_p = (long)((Dictionary<string, object>)child)[ELeaderboardGlobalTag.EScore];
                    if (EScore_p < minScore) {
                        minScore = EScore_p;
                        minVal = child;
                    }
                }

                // With 1000 entries and a lowest stored score of 50, a new score of 40 aborts,
                // while a new score of 50 replaces that entry, since a tie passes this check.
                if (minScore > this.EScore) {
                    return TransactionResult.Abort();
                }
                entries.Remove(minVal);
            }
            implementUpdate(entries, mutableData);
            return TransactionResult.Success(mutableData);
        }
        /// <summary>
        /// Appends the pending record at the end and writes the whole list back as the node's
        /// value, so the stored list is kept in insertion order, not score order.
        /// </summary>
        private void implementUpdate(List<object> entries, MutableData mutableData) {
            Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
            newScoreMap[ELeaderboardGlobalTag.EScore] = this.EScore;
            newScoreMap[ELeaderboardGlobalTag.EUpdateTime] = this.EUpdateTime;
            newScoreMap[ELeaderboardGlobalTag.EMail] = this.EMail;
            newScoreMap[ELeaderboardGlobalTag.ELoginName] = this.ELoginName;
            newScoreMap[ELeaderboardGlobalTag.ENickName] = this.ENickName;
            newScoreMap[ELeaderboardGlobalTag.EUID] = this.EUID;
            entries.Add(newScoreMap);
            mutableData.Value = entries;
        }

        /******************************* Get Global List Section ***************************/

}
