/*
 * Declares the string field names and plain data holders for player state, rewards, payments,
 * adverts, leaderboards, boards and world crystals. Each tag class holds public static strings
 * whose values equal their own field names, and a matching config or record class holds the values
 * under those names. Most holders are passive, with constructors that set defaults and create
 * fresh Hashtables so those members start non-null. Only three types carry logic:
 * EBoardConfig.isActive and WorldCrystal.isActive decide activity from the current NTP time read
 * through DatabaseUtility, and EExisterInfo.setEExisterCount keeps the count and found status in
 * step.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Names for the fields of EGamePointRewardConfig; every value is the same text as its field name.
/// </summary>
public class EGamePointRewardConfigTag {
	public static string EGamePointRewardID = "EGamePointRewardID";
	public static string EGamePointRewardUnit = "EGamePointRewardUnit";
	public static string EGamePointRewardContent = "EGamePointRewardContent";
	public static string EGamePointRewardDescription = "EGamePointRewardDescription";
	public static string EGamePointRewardInfoRequire = "EGamePointRewardInfoRequire";
	public static string EGamePointRewardGetOnce = "EGamePointRewardGetOnce";
	public static string EGamePointRewardCost = "EGamePointRewardCost";
	public static string EGamePointRewardQuota = "EGamePointRewardQuota";
}
/// <summary>
/// Names for the two fields of EGamePoint.
/// </summary>
public class EGamePointTag {
	public static string EGamePointTotal = "EGamePointTotal";
	public static string EGamePointUpdateTime = "EGamePointUpdateTime";
}
public class EGamePointUseLogTag {
	public static string EGamePointUsePcs = "EGamePointUsePcs";
	public static string EGamePointUseOwner = "EGamePointUseOwner";
}
/// <summary>
/// Each TimeS/TimeI pair names the matching string and double fields of EADInfo.
/// </summary>
public class EADInfoTag {
	public static string EADClickTotalCount = "EADClickTotalCount";
	public static string EADClick_RadarTotalCount = "EADClick_RadarTotalCount";
	public static string EADClick_RadarTimeS = "EADClick_RadarTimeS";
	public static string EADClick_RadarTimeI = "EADClick_RadarTimeI";
	public static string EADClick_RadarUnlockTotalCount = "EADClick_RadarUnlockTotalCount";
	public static string EADClick_RadarUnlockTimeS = "EADClick_RadarUnlockTimeS";
	public static string EADClick_RadarUnlockTimeI = "EADClick_RadarUnlockTimeI";
	public static string EADClick_SummonTotalCount = "EADClick_SummonTotalCount";
	public static string EADClick_SummonTimeS = "EADClick_SummonTimeS";
	public static string EADClick_SummonTimeI = "EADClick_SummonTimeI";
}
public class ECrystalWalletTag {
	public static string ECrystalCoin = "ECrystalCoin";
	public static string ECrystalCoinLastUpateTime = "ECrystalCoinLastUpateTime";
}
public class EDailyRewardTag {
	public static string EDescription = "EDescription";
}
/// <summary>
/// Names for EExisterInfo's usage fields; the level names are declared after the times here but
/// before them in EExisterInfo.
/// </summary>
public class EExisterInfoTag {
	public static string EExisterCount = "EExisterCount";
	public static string EExisterFoundStatus = "EExisterFoundStatus";
	public static string EExisterSkillUsageTimes = "EExisterSkillUsageTimes";
	public static string EExisterSummonUsageTimes = "EExisterSummonUsageTimes";
	public static string EExisterSkillUsageLevel = "EExisterSkillUsageLevel";
	public static string EExisterSummonUsageLevel = "EExisterSummonUsageLevel";
}
public class EPayLogTag {
	public static string EPayProductID = "EPayProductID";
	public static string EPayProductTime = "EPayProductTime";
	public static string EPayProductPrice = "EPayProductPrice";
}
public class EPlayerConditionGuardianTag {
	public static string EGuardianID = "EGuardianID";
	public static string EGuardianChangeLastUpateTime = "EGuardianChangeLastUpateTime";
}
/// <summary>
/// Names for player level, HP/MP, their maximums and the last-update stamps of each.
/// </summary>
public class EPlayerConditionTag {
	public static string ELevel = "ELevel";
	public static string EExp = "EExp";
	public static string EHP = "EHP";
	public static string EMP = "EMP";
	public static string EMaxExp = "EMaxExp";
	public static string EMaxHP = "EMaxHP";
	public static string EMaxMP = "EMaxMP";
	public static string EMissionComplete = "EMissionComplete";
	public static string EHPLastUpateTime = "EHPLastUpateTime";
	public static string EMPLastUpateTime = "EMPLastUpateTime";
	public static string EExisterChangeLastUpateTime = "EExisterChangeLastUpateTime";
	public static string EItemPackageSize = "EItemPackageSize";
	public static string ECrystalView = "ECrystalView";
}
public class EPlayerConditionUnlockTag {
	public static string ECrystalUnlockTimes = "ECrystalUnlockTimes";
	public static string ECrystalUnlockUpateTime = "ECrystalUnlockUpateTime";
	public static string ECrystalUnlockMaxTimes = "ECrystalUnlockMaxTimes";
}
/// <summary>
/// Each resource has a Limit, Usage and UsageTime name in that order.
/// </summary>
public class EPlayerConditionUsageTag {
	public static string EHP_Limit = "EHP_Limit";
	public static string EHP_Usage = "EHP_Usage";
	public static string EHP_UsageTime = "EHP_UsageTime";
	public static string EMP_Limit = "EMP_Limit";
	public static string EMP_Usage = "EMP_Usage";
	public static string EMP_UsageTime = "EMP_UsageTime";
	public static string ECrystalView_Limit = "ECrystalView_Limit";
	public static string ECrystalView_Usage = "ECrystalView_Usage";
	public static string ECrystalView_UsageTime = "ECrystalView_UsageTime";
}
public class EPlayerInfoLogTag {
	public static string PlayerName = "PlayerName";
	public static string PlayerPhone = "PlayerPhone";
	public static string PlayerAddress = "PlayerAddress";
	public static string PlayerMail = "PlayerMail";
}
public class EPlayerInfoTag {
	public static string ELastLoginTime = "ELastLoginTime";
	public static string ELoginType = "ELoginType";
	public static string ELoginName = "ELoginName";
	public static string ENickName = "ENickName";
	public static string EUID = "EUID";
	public static string EContiLoginDay = "EContiLoginDay";
	public static string ETotalLoginDay = "ETotalLoginDay";
	public static string EPayCash = "EPayCash";
	public static string EPayTimes = "EPayTimes";
	public static string EPayLastUpateTime = "EPayLastUpateTime";
	public static string EPlayerEmail = "EPlayerEmail";
	public static string EPlayerPhotoUrl = "EPlayerPhotoUrl";
	public static string EPlayerIsNewer = "EPlayerIsNewer";
	public static string EPlayerIsDailyFirstSummonGet = "EPlayerIsDailyFirstSummonGet";
	public static string EPlayerIsDailyFirstItemGet = "EPlayerIsDailyFirstItemGet";
	public static string EDailyShareTime = "EDailyShareTime";
}
/// <summary>
/// PlayerName, PlayerAddress, PlayerPhone and PlayerMail carry the same strings as the fields of
/// EPlayerInfoLogTag.
/// </summary>
public class EPlayerRewardInfoTag {
	public static string TorviVioRewardInfo = "TorviVioRewardInfo";
	public static string GP250Reward = "GP250Reward";
	public static string GP1000Reward = "GP1000Reward";
	public static string PlayerName = "PlayerName";
	public static string PlayerAddress = "PlayerAddress";
	public static string PlayerPhone = "PlayerPhone";
	public static string PlayerMail = "PlayerMail";
	public static string EOwner = "EOwner";
}
public class EPlayerSummonMissionLogTag {
	public static string GotReward = "GotReward";
	public static string Time = "Time";
}
public class EPlaySettingTag {
	public static string EBGMSound = "EBGMSound";
	public static string EAudioSound = "EAudioSound";
}
public class EStoreLogTag {
	public static string EStoreProductID = "EStoreProductID";
	public static string EStoreProductTime = "EStoreProductTime";
	public static string EStoreProductPcs = "EStoreProductPcs";
	public static string EStoreProductPrice = "EStoreProductPrice";
}
public class SNRewardTag {
	public static string SNDescription = "SNDescription";
	public static string SNReward = "SNReward";
	public static string SNUsage = "SNUsage";
	public static string SNUserUID = "SNUserUID";
	public static string SNUserMail = "SNUserMail";
	public static string SNUseTime = "SNUseTime";
}
/// <summary>
/// Derives from MonoBehaviour, unlike the other tag classes, yet holds only static strings; its
/// names match the fields of ESurpriseRewardConfig.
/// </summary>
public class ESurpriseRewardConfigTag : MonoBehaviour {
	public static string ESurpriseRewardID = "ESurpriseRewardID";
	public static string ESurpriseRewardUnit = "ESurpriseRewardUnit";
	public static string ESurpriseRewardContent = "ESurpriseRewardContent";
	public static string ESurpriseRewardDescription = "ESurpriseRewardDescription";
	public static string ESurpriseRewardInfoRequire = "ESurpriseRewardInfoRequire";
	public static string ESurpriseRewardGetOnce = "ESurpriseRewardGetOnce";
	public static string ESurpriseRewardCost = "ESurpriseRewardCost";
	public static string ESurpriseRewardQuota = "ESurpriseRewardQuota";
}
public class ESurpriseRewardLogTag {
	public static string ESurpriseRewardPcs = "ESurpriseRewardPcs";
	public static string ESurpriseRewardOwner = "ESurpriseRewardOwner";
}
public class EWorldCrystalConfigTag {
	public static string ECrystalValue1 = "ECrystalValue1";
	public static string ECrystalValue2 = "ECrystalValue2";
	public static string ECrystalValue3 = "ECrystalValue3";
}
/// <summary>
/// Names for WorldCrystal's fields; WorldCrystal.EMode has no entry here.
/// </summary>
public class WorldCrystalTag {
	public static string EExisterID = "EExisterID";
	public static string EItemID = "EItemID";
	public static string ELat = "ELat";
	public static string ELng = "ELng";
	public static string EOwnerID = "EOwnerID";
	public static string ECrystalUrl = "ECrystalUrl";
	public static string ECrystalAttribute = "ECrystalAttribute";
	public static string ESetter = "ESetter";
	public static string EExistStartMonth = "EExistStartMonth";
	public static string EExistStartDay = "EExistStartDay";
	public static string EExistStartWeekDay = "EExistStartWeekDay";
	public static string EExistStartHour = "EExistStartHour";
	public static string EExistStartMin = "EExistStartMin";
	public static string EExistContinuedTime = "EExistContinuedTime";
}
/// <summary>
/// Global and local leaderboard entries have identical fields and constructors; the constructor
/// takes EScore first, then EUpdateTime, which is not the field declaration order.
/// </summary>
public class ELeaderboardGlobalContent {
	public string EUpdateTime = string.Empty;
	public long EScore;
	public string EMail = string.Empty;
	public string ELoginName = string.Empty;
	public string ENickName = string.Empty;
	public string EUID = string.Empty;

	public ELeaderboardGlobalContent(long EScore, string EUpdateTime, string EMail, string ELoginName, string ENickName, string EUID){
    this.EScore = EScore;
    this.EUpdateTime = EUpdateTime;
    this.EMail = EMail;
    this.ELoginName = ELoginName;
    this.ENickName = ENickName;
    this.EUID = EUID;
  }
}
public class ELeaderboardLocalContent {
	public string EUpdateTime = string.Empty;
	public long EScore;
	public string EMail = string.Empty;
	public string ELoginName = string.Empty;
	public string ENickName = string.Empty;
	public string EUID = string.Empty;

	public ELeaderboardLocalContent(long EScore, string EUpdateTime, string EMail, string ELoginName, string ENickName, string EUID){
    this.EScore = EScore;
    this.EUpdateTime = EUpdateTime;
    this.EMail = EMail;
    this.ELoginName = ELoginName;
    this.ENickName = ENickName;
    this.EUID = EUID;
  }
}

/// <summary>
/// Board schedule: each start field is a comma-separated list, and a value of exactly "0" removes
/// that field's restriction in isActive.
/// </summary>
public class EBoardConfig {
	public string EBoardImageUrl;
	public string EBoardStartMonth = string.Empty;
	public string EBoardStartDay = string.Empty;
	public string EBoardStartWeekDay = string.Empty;
	public string EBoardStartHour = string.Empty;
	public string EBoardStartMin = string.Empty;
	public int EBoardType;
	public string ETitle;
	public string EDescription;
	public string ETime;
	public int EBoardContinuedTime;

	/// <summary>
	/// Leaves the schedule strings empty rather than "0", so a board built this way and never
	/// filled skips the all-zero shortcut in isActive and its empty strings are split and checked.
	/// </summary>
	public EBoardConfig(){}
	/// <summary>
	/// Decides from the current NTP month, day, weekday and hour whether the board is live, by
	/// nesting month, then day or weekday, then hour checks.
	/// </summary>
	public bool isActive(){
		// All five schedule fields equal to "0" means always active, before any splitting or NTP
		// reads.
		if(EBoardStartMonth == "0" && EBoardStartDay == "0"&& EBoardStartWeekDay == "0" && EBoardStartHour == "0" && EBoardStartMin == "0"){
			return true;
		}

		string[] EBoardStartMonthArray = EBoardStartMonth.Split(',');
		string[] EBoardStartDayArray = EBoardStartDay.Split(',');
		string[] EBoardStartWeekDayArray = EBoardStartWeekDay.Split(',');
		string[] EBoardStartHourArray = EBoardStartHour.Split(',');
		string[] EBoardStartMinArray = EBoardStartMin.Split(',');
		int ContinuedTime = EBoardContinuedTime;
		// The current time parts come from DatabaseUtility's NTP getters, so the result follows
		// that clock and not the device clock.
		int nowMon = DatabaseUtility.getNtpMonth();
		int nowDay = DatabaseUtility.getNtpDay();
		int nowDOW = DatabaseUtility.getNtpDayOfWeek();
		int nowHour = DatabaseUtility.getNtpHour();
		int nowMin = DatabaseUtility.getNtpMin();

		// The && binds before ||, so this reads as (month set and matched) or month is "0".
		if(EBoardStartMonth != "0" && DatabaseUtility.hasTimeValue(EBoardStartMonthArray, nowMon) || EBoardStartMonth == "0"){
			// When EBoardStartDay is "0" this branch is always taken, so the weekday list below is
			// consulted only when a day list is set and did not match.
			if((EBoardStartDay != "0" && DatabaseUtility.hasTimeValue(EBoardStartDayArray, nowDay)) || EBoardStartDay == "0" ){
				if(EBoardStartHour != "0"){
					// The hour list is passed with EBoardContinuedTime to
					// DatabaseUtility.inHourValue, whose answer is the result. Example: month "0",
					// day "0", hour "20", ContinuedTime 2 reaches this call with ["20"], the
					// current hour and 2.
					if(DatabaseUtility.inHourValue(EBoardStartHourArray, nowHour, ContinuedTime)){
						return true;
					}
					return false;
				}else if(EBoardStartHour == "0"){
					return true;
				}
			}else if((EBoardStartWeekDay != "0" &&DatabaseUtility.hasTimeValue(EBoardStartWeekDayArray, nowDOW) ) || EBoardStartWeekDay == "0"){
				if(EBoardStartHour != "0"){
					if(DatabaseUtility.inHourValue(EBoardStartHourArray, nowHour, ContinuedTime)){
						return true;
					}
					return false;
				}else if(EBoardStartHour == "0"){
					return true;
				}
			}
		}
		// Reached when the month list is set and does not match, or when neither the day nor the
		// weekday check passes.
		return false;
	}
}
/// <summary>
/// RewardHashtable is created by its field initialiser, so it is non-null even before the
/// constructor body runs.
/// </summary>
public class EDailyRewardConfig {
	public string EDescription = string.Empty;
	public Hashtable RewardHashtable = new Hashtable();

	public EDailyRewardConfig(){
		this.EDescription = string.Empty;
	}
}
public class EExisterConfig {
	public int SummonCapacity;
	public string SummonImage;
	public string SummonName;
	public int SummonPara1;
	public int SummonPara2;
	public int SummonPara3;
	public string SummonSkill;
	public int SummonTime;
	public int SummonDifficult;
	public int SummonAttribute;
	public int SummonRace;
	public string SummonDescription;
	public string SummonStory;
	public string SummonEvolutionNext;
	public Hashtable SummonEvolutionItem;
	public Hashtable SummonDropProps;

	/// <summary>
	/// Defaults: SummonCapacity 100, every other number 0, strings empty and both Hashtables new
	/// and empty.
	/// </summary>
	public EExisterConfig(){
		this.SummonCapacity = 100;
		this.SummonImage = string.Empty;
		this.SummonName = string.Empty;
		this.SummonPara1 = 0;
		this.SummonPara2 = 0;
		this.SummonPara3 = 0;
		this.SummonSkill = string.Empty;
		this.SummonTime = 0;
		this.SummonDifficult = 0;
		this.SummonAttribute = 0;
		this.SummonRace = 0;
		this.SummonDescription = string.Empty;
		this.SummonStory = string.Empty;
		this.SummonEvolutionNext = string.Empty;
		this.SummonEvolutionItem = new Hashtable();
		this.SummonDropProps = new Hashtable();
	}
}
/// <summary>
/// No constructor, so all members start at 0 until assigned.
/// </summary>
public class EExisterSkillLevelConfig {
	public int CDTime;
	public int HPConsumRate;
	public int MPConsumRate;
	public int UsageMax;
}
public class EExisterSummonLevelConfig {
	public int HPPlusRate;
	public int MPPlusRate;
	public int SummonMax;
}
public class EGamePointConfig {
	public int ECrystalTouch;
	public int ECrystalItem;
	public int ECrystalExisterLevel1;
	public int ECrystalExisterLevel2;
	public int ECrystalExisterLevel3;

	public EGamePointConfig(){
		ECrystalTouch = 0;
		ECrystalItem = 0;
		ECrystalExisterLevel1 = 0;
		ECrystalExisterLevel2 = 0;
		ECrystalExisterLevel3 = 0;
	}

	/// <summary>
	/// Arguments are stored as given, with no range checks.
	/// </summary>
	public EGamePointConfig(int ECrystalTouch, int ECrystalItem, 
		int ECrystalExisterLevel1, int ECrystalExisterLevel2, int ECrystalExisterLevel3){
		this.ECrystalTouch = ECrystalTouch;
		this.ECrystalItem = ECrystalItem;
		this.ECrystalExisterLevel1 = ECrystalExisterLevel1;
		this.ECrystalExisterLevel2 = ECrystalExisterLevel2;
		this.ECrystalExisterLevel3 = ECrystalExisterLevel3;
	}
}
public class EGamePointRewardConfig {
	public string EGamePointRewardID;
	public string EGamePointRewardUnit;
	public Hashtable EGamePointRewardContent;
	public string EGamePointRewardDescription;
	public int EGamePointRewardInfoRequire;
	public int EGamePointRewardGetOnce;
	public int EGamePointRewardCost;
	public int EGamePointRewardQuota;

	/// <summary>
	/// Quota starts at -1 while every other number starts at 0.
	/// </summary>
	public EGamePointRewardConfig(){
		EGamePointRewardID = string.Empty;
		EGamePointRewardUnit = string.Empty;
		EGamePointRewardContent = new Hashtable();
		EGamePointRewardDescription = string.Empty;
		EGamePointRewardInfoRequire = 0;
		EGamePointRewardGetOnce = 0;
		EGamePointRewardCost = 0;
		EGamePointRewardQuota = -1;
	}
}
/// <summary>
/// Only ItemFunctionHashtable is created up front; the string members stay null until assigned.
/// </summary>
public class EItemConfig {
	public int A_GetRate;
	public int A_UseTime;
	public int A_Cash;
	public string A_IT_Image;
	public Hashtable ItemFunctionHashtable = new Hashtable();
	public string A_IT_Description;
	public string A_IT_Name;
}
public class ELevelConfig {
	public int CrystalView;
	public int ExpMax;
	public int HPMax;
	public int MPMax;
}
public class EOwnerConfig {
	public string EOwnerAddress;
	public string EOwnerDescription;
	public Hashtable EOwnerMac;
	public string EOwnerMessage;
	public string EOwnerSettingTime;

	public EOwnerConfig(){
		this.EOwnerAddress = string.Empty;
		this.EOwnerDescription = string.Empty;
		this.EOwnerMac = new Hashtable();
		this.EOwnerMessage = string.Empty;
		this.EOwnerSettingTime = string.Empty;
	}
}
public class EPayConfig {
	public int E_CrystalCoin;
	public int E_Pay;
	public string E_Description;
	public string E_Target;
	public string E_Url;
}
/// <summary>
/// CrystalGetEXP's initialiser of -1 runs before the constructor body, which sets it to 0, so new
/// instances always hold 0.
/// </summary>
public class EPlayActionConfig {
	public int CrystalGetEXP = -1;
	public int AD_RadarIntervalTime;
	public int AD_RadarUnlockIntervalTime;
	public int AD_SummonIntervalTime;
	public int CrystalGetHP;
	public int MPRCRate;
	public int SummonCostHP;
	public int SummonGetEXP;
	public int UnLockMaxTimes;
	public int UnLockRCRate;
	public double PointIndex_Red;
	public double PointIndex_Orange;
	public double PointIndex_Yellow;
	public double PointIndex_Green;
	public int Attri_ExtraRate;
	public double Base_PointSpeed;
	public double Base_SummonTime;
	public double Base_GetExp;
	public double Base_GetGamePoint;
	public double Base_ReduceProcess;
	public double Version;
	public int Maintain;
	public string MaintainMessage;
	public string ESurpriseRewardRandomUse;
	public Hashtable BaseDropProps;

	/// <summary>
	/// The three advert intervals default to 720, 180 and 120; all other numbers default to 0,
	/// strings to empty, and BaseDropProps to a new Hashtable.
	/// </summary>
	public EPlayActionConfig(){
		this.AD_RadarIntervalTime = 720;
		this.AD_RadarUnlockIntervalTime = 180;
		this.AD_SummonIntervalTime = 120;
		this.CrystalGetEXP = 0;
		this.CrystalGetHP = 0;
		this.MPRCRate = 0;
		this.SummonCostHP = 0;
		this.SummonGetEXP = 0;
		this.UnLockMaxTimes = 0;
		this.UnLockRCRate = 0;
		this.PointIndex_Red = 0;
		this.PointIndex_Orange = 0;
		this.PointIndex_Yellow = 0;
		this.PointIndex_Green = 0;
		this.Attri_ExtraRate = 0;
		this.Base_PointSpeed = 0;
		this.Base_SummonTime = 0;
		this.Base_GetExp = 0;
		this.Base_GetGamePoint = 0;
		this.Base_ReduceProcess = 0;
		this.Version = 0;
		this.Maintain = 0;
		this.MaintainMessage = string.Empty;
		this.ESurpriseRewardRandomUse = string.Empty;
		this.BaseDropProps = new Hashtable();
	}
}
public class ESkillConfig {
	public int A_HP_Cost;
	public int A_MP_Cost;
	public int A_CD_Time;
	public Hashtable SkillFunctionHashtable = new Hashtable();
	public string A_SK_Description;
	public string A_SK_Name;
}
public class EStoreConfig {
	public int E_Cost;
	public int E_Count;
	public string E_Description;
	public string E_Target;
	public string E_Url;
}
/// <summary>
/// Title and both tables are set by field initialisers, so they are never null on a new instance.
/// </summary>
public class ESummonMissionConfig {
	public string Title = string.Empty;
	public Hashtable RewardTable = new Hashtable();
	public Hashtable TargetTable = new Hashtable();
}
/// <summary>
/// Mirrors EGamePointRewardConfig field for field, including the -1 quota default.
/// </summary>
public class ESurpriseRewardConfig {
	public string ESurpriseRewardID;
	public string ESurpriseRewardUnit;
	public Hashtable ESurpriseRewardContent;
	public string ESurpriseRewardDescription;
	public int ESurpriseRewardInfoRequire;
	public int ESurpriseRewardGetOnce;
	public int ESurpriseRewardCost;
	public int ESurpriseRewardQuota;

	public ESurpriseRewardConfig(){
		ESurpriseRewardID = string.Empty;
		ESurpriseRewardUnit = string.Empty;
		ESurpriseRewardContent = new Hashtable ();
		ESurpriseRewardDescription = string.Empty;
		ESurpriseRewardInfoRequire = 0;
		ESurpriseRewardGetOnce = 0;
		ESurpriseRewardCost = 0;
		ESurpriseRewardQuota = -1;
	}
}
public class EWorldCrystalConfig {
	public int ECrystalValue1;
	public int ECrystalValue2;
	public int ECrystalValue3;

	public EWorldCrystalConfig(){
		ECrystalValue1 = 0;
		ECrystalValue2 = 0;
		ECrystalValue3 = 0;
	}
}
/// <summary>
/// Timed crystal: the EExistStart* strings hold "start-end" pairs split on '-', read by isActive.
/// </summary>
public class WorldCrystal {
	public string EExisterID;
	public string EItemID;
	public string ELat;
	public string ELng;
	public string EOwnerID;
	public string ECrystalUrl;
	public int ECrystalAttribute;
	public string ESetter;
	public string EExistStartMonth;
	public string EExistStartDay;
	public string EExistStartWeekDay;
	public string EExistStartHour;
	public string EExistStartMin;
	public int EExistContinuedTime;
	public int EMode;

	/// <summary>
	/// ESetter is not set here and stays null; ECrystalAttribute and EExistContinuedTime start at
	/// -1, and EMode at 1.
	/// </summary>
	public WorldCrystal(){
		this.EExisterID = string.Empty;
		this.EItemID = string.Empty;
		this.ELat = string.Empty;
		this.ELng = string.Empty;
		this.EOwnerID = string.Empty;
		this.ECrystalUrl = string.Empty;
		this.ECrystalAttribute = -1;
		this.EExistStartMonth = string.Empty;
		this.EExistStartDay = string.Empty;
		this.EExistStartWeekDay = string.Empty;
		this.EExistStartHour = string.Empty;
		this.EExistStartMin = string.Empty;
		this.EExistContinuedTime = -1;
		this.EMode = 1;
	}
	/// <summary>
	/// Checks a date window within the current year, then a daily minute window, against NTP time
	/// from DatabaseUtility.GetNtpTime(8).
	/// </summary>
	public bool isActive(){
		// A month string shorter than two characters, such as "" from the constructor or "0",
		// means always active.
		if(this.EExistStartMonth.Length < 2){
			return true;
		}

		// Past the shortcut, each of the four strings must hold two '-' separated integers, since
		// index 1 is read below; one part throws IndexOutOfRangeException and a non-numeric part
		// makes int.Parse throw.
		string[] EExistStartMonthArray = EExistStartMonth.Split('-');
		string[] EExistStartDayArray = EExistStartDay.Split('-');
		string[] EExistStartHourArray = EExistStartHour.Split('-');
		string[] EExistStartMinArray = EExistStartMin.Split('-');

		int[] EExistStartMonthIntArray = convertIntArray(EExistStartMonthArray);
		int[] EExistStartDayIntArray = convertIntArray(EExistStartDayArray);
		int[] EExistStartHourIntArray = convertIntArray(EExistStartHourArray);
		int[] EExistStartMinIntArray = convertIntArray(EExistStartMinArray);

		DateTime nowTime = DatabaseUtility.GetNtpTime(8);
		// Minutes since midnight, e.g. 14:05 gives 14*60+5 = 845; with hours "9-18" and minutes
		// "0-30" the window runs from 540 to 1110, so 845 is inside.
		int nowTimeValue = nowTime.Hour * 60 + nowTime.Minute;
		int startTimeValue = EExistStartHourIntArray[0] * 60 + EExistStartMinIntArray[0];
		int endTimeValue = EExistStartHourIntArray[1] * 60 + EExistStartMinIntArray[1];

		// Date range applies only when all four month and day values are non-zero; a mix of zero
		// and non-zero falls through to false.
		if(EExistStartMonthIntArray[0] != 0 && EExistStartMonthIntArray[1] != 0 && 
			EExistStartDayIntArray[0] != 0 && EExistStartDayIntArray[1] != 0 ){
			// Both dates use the current year and the hour/minute pairs; DateTime's constructor
			// throws on an invalid month or day, such as month 13 or 30 February.
			DateTime startTime = new DateTime(nowTime.Year, EExistStartMonthIntArray[0], EExistStartDayIntArray[0],
				EExistStartHourIntArray[0], EExistStartMinIntArray[0], 0);
			DateTime endTime = new DateTime(nowTime.Year, EExistStartMonthIntArray[1], EExistStartDayIntArray[1],
				EExistStartHourIntArray[1], EExistStartMinIntArray[1], 0);
			// Example: months "3-5", days "1-10" give 1 March 09:00 to 10 May 18:30, with both
			// ends excluded. If start and end month and day are equal, this test passes on any
			// date and only the daily window below decides.
			if((nowTime.Ticks > startTime.Ticks && nowTime.Ticks < endTime.Ticks ) 
				|| (EExistStartMonthIntArray[0] == EExistStartMonthIntArray[1]  && EExistStartDayIntArray[0] == EExistStartDayIntArray[1] )){

				// Hour and minute pairs all zero means active for the whole of each day inside the
				// date range.
				if(EExistStartHourIntArray[0] == 0 && EExistStartMinIntArray[0] == 0 && EExistStartHourIntArray[1] == 0 && EExistStartMinIntArray[1] == 0){
					return true;
				}

				// The bounds are strict, so exactly 09:00 or 18:30 counts as inactive; a window
				// whose end is before its start, crossing midnight, never passes.
				if(nowTimeValue > startTimeValue && nowTimeValue < endTimeValue  ){
					return true;
				}
			}else{
				return false;
			}
		}else if(EExistStartMonthIntArray[0] == 0 && EExistStartMonthIntArray[1] == 0 &&
			EExistStartDayIntArray[0] == 0 && EExistStartDayIntArray[1] == 0){
			// With no date range set, all-zero hours and minutes mean always active; otherwise
			// only the daily minute window applies.
			if(EExistStartHourIntArray[0] == 0 && EExistStartMinIntArray[0] == 0 && EExistStartHourIntArray[1] == 0 && EExistStartMinIntArray[1] == 0){
				return true;
			}

			if(nowTimeValue > startTimeValue && nowTimeValue < endTimeValue  ){
				return true;
			}

		}
		// Reached for mixed zero and non-zero date values, or when the time falls outside the
		// daily window.
		return false;
	}

	/// <summary>
	/// Parses each element with int.Parse, which throws FormatException on empty or non-numeric
	/// text, so a stray "-" that makes an empty part fails here.
	/// </summary>
	private int[] convertIntArray(string[] string_array){
		int[] int_array = new int[string_array.Length];
		for(int i = 0 ; i < string_array.Length ; i ++){
			int_array[i] = int.Parse(string_array[i]);
		}
		return int_array;
	}
}
/// <summary>
/// Counters are doubles, and each TimeI holds a numeric time paired with the TimeS string.
/// </summary>
public class EADInfo{
	public double EADClickTotalCount;

	public double EADClick_RadarTotalCount;
	public double EADClick_RadarTimeI;
	public double EADClick_RadarUnlockTotalCount;
	public double EADClick_RadarUnlockTimeI;
	public double EADClick_SummonTotalCount;
	public double EADClick_SummonTimeI;

	public string EADClick_RadarTimeS = string.Empty;
	public string EADClick_RadarUnlockTimeS = string.Empty;
	public string EADClick_SummonTimeS = string.Empty;

	/// <summary>
	/// Radar and summon time strings default to "-", while the radar-unlock string defaults to
	/// empty.
	/// </summary>
	public EADInfo(){
		this.EADClickTotalCount = 0;
		this.EADClick_RadarTimeS = "-";
		this.EADClick_RadarTotalCount = 0;
		this.EADClick_RadarTimeS = "-";
		this.EADClick_RadarTimeI = 0;
		this.EADClick_RadarUnlockTotalCount = 0;
		this.EADClick_RadarUnlockTimeS = string.Empty;
		this.EADClick_RadarUnlockTimeI = 0;
		this.EADClick_SummonTotalCount = 0;
		this.EADClick_SummonTimeS = "-";
		this.EADClick_SummonTimeI = 0;
	}
}
public class ECrystalWallet{
	public int ECrystalCoin;
	public string ECrystalCoinLastUpateTime;
	public ECrystalWallet(){
		this.ECrystalCoin = 0;
		// The default constructor stamps the current time from DatabaseUtility.getUpateTimeString.
		this.ECrystalCoinLastUpateTime = DatabaseUtility.getUpateTimeString();
	}
	public ECrystalWallet(int ECrystalCoin, string ECrystalCoinLastUpateTime){
		this.ECrystalCoin = ECrystalCoin;
		this.ECrystalCoinLastUpateTime = ECrystalCoinLastUpateTime;
	}
}
/// <summary>
/// Tracks one exister's owned count and discovery status, plus usage times and levels for skill and
/// summon.
/// </summary>
public class EExisterInfo{
	public int EExisterCount;
	public int EExisterFoundStatus;
	public int EExisterSkillUsageTimes;
	public int EExisterSkillUsageLevel;
	public int EExisterSummonUsageTimes;
	public int EExisterSummonUsageLevel;

	/// <summary>
	/// Found status values 0 to 3; translatorEExisterFoundStatusString maps each to its name.
	/// </summary>
	public const int EXISTER_NO_FOUND = 0;
	public const int EXISTER_FOUND_NO_GOT = 1;
	public const int EXISTER_GOT = 2;
	public const int EXISTER_NO_ONE = 3;

	/// <summary>
	/// Both usage levels start at 1, and the counts and times start at 0.
	/// </summary>
	public EExisterInfo(){
		this.EExisterCount = 0;
		this.EExisterFoundStatus = EXISTER_NO_FOUND;
		this.EExisterSkillUsageTimes = 0;
		this.EExisterSummonUsageTimes = 0;
		this.EExisterSkillUsageLevel = 1;
		this.EExisterSummonUsageLevel = 1;
	}
	/// <summary>
	/// Sets only count and status, so the usage times and levels keep the int default of 0, not the
	/// 1 set by the parameterless constructor.
	/// </summary>
	public EExisterInfo(int EExisterCount, int EExisterFoundStatus){
		this.EExisterCount = EExisterCount;
		this.EExisterFoundStatus = EExisterFoundStatus;
	}

	/// <summary>
	/// Clamps negative counts to 0, then derives the status from the old status and the new count.
	/// </summary>
	public void setEExisterCount(int EExisterCount){
		if(EExisterCount < 0){
			EExisterCount = 0;
		}
		this.EExisterCount = EExisterCount;

		// A found-but-not-owned exister stays that way at count 0 and does not drop back to
		// NO_FOUND.
		if(EExisterFoundStatus == EXISTER_FOUND_NO_GOT && EExisterCount == 0){
			EExisterFoundStatus = EXISTER_FOUND_NO_GOT;	
			return;
		}else if((EExisterFoundStatus == EXISTER_GOT) || (EExisterFoundStatus == EXISTER_NO_ONE) ){
			// An exister once owned that falls to count 0 becomes NO_ONE; e.g. GOT at 3 set to 0
			// gives NO_ONE, and NO_ONE at 0 stays NO_ONE.
			if(EExisterCount == 0){
				EExisterFoundStatus = EXISTER_NO_ONE;	
				return;
			}
		}

		// Any positive count makes the status GOT whatever it was, e.g. FOUND_NO_GOT set to 2; a
		// zero count from NO_FOUND or an unknown status gives NO_FOUND.
		if(EExisterCount > 0){
			EExisterFoundStatus = EXISTER_GOT;
		}else{
			EExisterFoundStatus = EXISTER_NO_FOUND;
		}

	}

	/// <summary>
	/// Stores any value as given, so setting it directly can leave a status that disagrees with
	/// EExisterCount until the next setEExisterCount.
	/// </summary>
	public void setEExisterFoundStatus(int EExisterFoundStatus){
		this.EExisterFoundStatus = EExisterFoundStatus;
	}
	public void setEExisterSkillUsageLevel(int skillUsageLevel){
		EExisterSkillUsageLevel = skillUsageLevel;
	}
	public void setEExisterSummonUsageLevel(int summonUsageLevel){
		EExisterSummonUsageLevel = summonUsageLevel;
	}
	/// <summary>
	/// Returns the constant's name for the four known statuses and "UNKNOWN" for any other value.
	/// </summary>
	public string translatorEExisterFoundStatusString(){
		if(EExisterFoundStatus == EXISTER_NO_FOUND){
			return "EXISTER_NO_FOUND";
		}else if(EExisterFoundStatus == EXISTER_FOUND_NO_GOT){
			return "EXISTER_FOUND_NO_GOT";
		}else if(EExisterFoundStatus == EXISTER_GOT){
			return "EXISTER_GOT";
		}else if(EExisterFoundStatus == EXISTER_NO_ONE){
			return "EXISTER_NO_ONE";
		}else{
			return "UNKNOWN";
		}
	}
	/// <summary>
	/// Usage times and levels are stored as given, with no clamping or check against the status.
	/// </summary>
	public void setEExisterSkillUsageTimes(int EExisterSkillUsageTimes){
		this.EExisterSkillUsageTimes = EExisterSkillUsageTimes;
	}
	public void setEExisterSummonUsageTimes(int EExisterSummonUsageTimes){
		this.EExisterSummonUsageTimes = EExisterSummonUsageTimes;
	}
}
/// <summary>
/// The default constructor stamps the current time from DatabaseUtility.getUpateTimeString; the
/// two-argument one stores its values unchanged.
/// </summary>
public class EGamePoint{
	public int EGamePointTotal;
	public string EGamePointUpdateTime = string.Empty;

	public EGamePoint(){
		this.EGamePointTotal = 0;
		this.EGamePointUpdateTime = DatabaseUtility.getUpateTimeString();
	}
	public EGamePoint(int EGamePointTotal, string EGamePointUpdateTime){
		this.EGamePointTotal = EGamePointTotal;
		this.EGamePointUpdateTime = EGamePointUpdateTime;
	}
}
public class EGamePointUseLog {
	public int EGamePointUsePcs;
	public string EGamePointUseTime;
	public string EGamePointUseAddress;

	/// <summary>
	/// Starts with 0 pieces and empty time and address strings.
	/// </summary>
	public EGamePointUseLog(){
		this.EGamePointUsePcs = 0;
		this.EGamePointUseTime = string.Empty;
		this.EGamePointUseAddress = string.Empty;
	}
}
