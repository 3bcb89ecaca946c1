/*
 * Times how long the database takes to become ready and logs the span once, and offers methods
 * that dump serial-number rewards, leaderboards and summon-mission reward flags to the error log.
 * Start records the start time, and Update polls readiness each frame until it first holds.
 */
using System;
using System.Collections;
using UnityEngine;

public class TestScript : MonoBehaviour {

	private double startTime;
	private double endTime;
	/// <summary>
	/// Set once the span is logged, so Update stops checking.
	/// </summary>
	private bool isFinish;
	// Use this for initialization
	void Start () {
		// The singleton is requested before the start time is read, so the measured span is the
		// wait from then until isReady returns true.
		MainDatabase.getInstance();
		startTime = DatabaseUtility.getUpateTime();

	}
	
	// Update is called once per frame
	void Update () {
		if(!isFinish && MainDatabase.getInstance().isReady()){
			isFinish = true;
			endTime = DatabaseUtility.getUpateTime();
			// The difference is in whatever unit getUpateTime returns; LogError makes it show at
			// error level.
			Debug.LogError("Total Time = " + (endTime - startTime));
		}else{
		}
	}

	/// <summary>
	/// Logs the reward's description, usage and each key-value pair, then marks it as got before
	/// releasing it.
	/// </summary>
	public void showSNReward(){
		SNRewardContent snRewardContent = MainDatabase.getInstance().getSNRewardTableCollection().SNRewardContent;
		Debug.LogError("SNDescription : " + snRewardContent.SNDescription);
		Debug.LogError("SNUsage : " + snRewardContent.SNUsage);
		foreach(DictionaryEntry d in snRewardContent.SNRewardHashtable){
			Debug.LogError("SNReward : " + d.Key + " value : " + d.Value);
		}
		MainDatabase.getInstance().getSNRewardTableCollection().gotSNReward();
		MainDatabase.getInstance().getSNRewardTableCollection().releaseSNReward();
	}

	/// <summary>
	/// Only releases the reward, without marking it as got.
	/// </summary>
	public void errorSNReward(){
		MainDatabase.getInstance().getSNRewardTableCollection().releaseSNReward();
	}

	private void ELeaderboardLocalCollectionPrint(){
		ArrayList leaderBoardArrayList = MainDatabase.getInstance().getELeaderboardLocalCollection().getLeaderBoardArrayList();
		Debug.LogError("Player leader Local Count = " + leaderBoardArrayList.Count);
		for(int i = 0 ; i < leaderBoardArrayList.Count;i++){
			ELeaderboardLocalContent eLeaderboardLocalContent = (ELeaderboardLocalContent)leaderBoardArrayList[i];		
			Debug.LogError("Player NickName = " + eLeaderboardLocalContent.ENickName);	
			Debug.LogError("Player Score = " + eLeaderboardLocalContent.EScore);	

		}
	}

	private void ELeaderboardLocalRankPrint(){
		Debug.LogError("Rank = " + MainDatabase.getInstance().getELeaderboardLocalCollection().getLocalRank());
	}

	private void ELeaderboardGlobalCollectionPrint(){
		ArrayList leaderBoardArrayList = MainDatabase.getInstance().getELeaderboardGlobalCollection().getLeaderBoardArrayList();
		
		for(int i = 0 ; i < leaderBoardArrayList.Count;i++){
			// Entries of the global list are cast to the local content type.
			ELeaderboardLocalContent eLeaderboardLocalContent = (ELeaderboardLocalContent)leaderBoardArrayList[i];		
			Debug.LogError("GlobalPlayer NickName = " + eLeaderboardLocalContent.ENickName);	
			Debug.LogError("GlobalPlayer Player Score = " + eLeaderboardLocalContent.EScore);	
		}
	}

	private void ELeaderboardGlobalRankPrint(){
		Debug.LogError("Rank = " + MainDatabase.getInstance().getELeaderboardGlobalCollection().getGlobalRank());
	}

	public void test2(){

	}

	public void test(){
		
		Debug.LogError("test");
		// Hashtable order is unspecified, so missions log in no fixed order; each key is converted
		// to a string before the reward lookup.
		Hashtable eSummonMissionConfigHashtable = MainDatabase.getInstance().getESummonMissionTableConfig().getAllESummonMissionConfigHashtable();
		foreach(DictionaryEntry d in eSummonMissionConfigHashtable){
			String eSummonMissionKey = Convert.ToString(d.Key);
			bool isGotReward = MainDatabase.getInstance().getEPlayerSummonMissionLogController().isGotReward(eSummonMissionKey);
			Debug.LogError(eSummonMissionKey + " isGotReward - " + isGotReward);
		}
	}
}
