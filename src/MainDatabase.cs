/*
 * Gives every script one shared object that reaches the player's records, the game's tables and
 * the reward and leaderboard collections. getInstance builds it on first use under a lock, and the
 * constructor creates all 43 parts in one pass, most of them for the UID read at that moment, so
 * that UID holds for the rest of the run. Readiness is not stored: getProgress polls the 35
 * delegates in readyChecks on each call, and isReady asks for exactly 100. The getters pass on
 * either a part or the record or table that part holds, to callers such as the crystal, item,
 * guardian and lottery scripts.
 */
using System;
using System.Collections;

/// <summary>
/// The one hub to the player's data: built once, after sign-in, for PlayerLogin.UID, it creates
/// every controller, table config and collection at once and hands them out. Ready when every part
/// that can report ready does.
/// </summary>
public class MainDatabase
{
    /// <summary>
    /// Prefix of every database path, "" or ending in "/". The parts read it once, when their class
    /// is first used, so it must be set before the first getInstance().
    /// </summary>
    public static string rootTable = "";

    /// <summary>
    /// Marked volatile so the unlocked first test in getInstance cannot see the reference before
    /// the constructor's writes are visible to that thread; the field is written only inside the
    /// lock.
    /// </summary>
    private static volatile MainDatabase instance = null;
    /// <summary>
    /// Private, so no other code can take this lock and hold up or deadlock the first build.
    /// </summary>
    private static readonly object instanceLock = new object();

    /// <summary>
    /// The player's own records, one controller each; all eighteen are built with the UID, and all
    /// but the game point use log and the surprise reward log are in readyChecks.
    /// </summary>
    private EPlayerInfoController ePlayerInfoController;
    private EPlayerInfoLogController ePlayerInfoLogController;
    private EPlayerConditionController ePlayerConditionController;
    private EPlayerConditionGuardianController ePlayerConditionGuardianController;
    private EPlayerConditionUnlockController ePlayerConditionUnlockController;
    private EPlayerConditionUsageController ePlayerConditionUsageController;
    private EPlayerItemPackageController ePlayerItemPackageController;
    private EPlayerExisterPackageController ePlayerExisterPackageController;
    private EPlayerExisterBookController ePlayerExisterBookController;
    private EPlayerLeaderboardController ePlayerLeaderboardController;
    private EPlayerSummonMissionLogController ePlayerSummonMissionLogController;
    private EPlaySettingController ePlaySettingController;
    private EADInfoController eADInfoController;
    private ECrystalWalletController eCrystalWalletController;
    private EGamePointController eGamePointController;
    private EGamePointUseLogController eGamePointUseLogController;
    private EStoreLogController eStoreLogController;
    private ESurpriseRewardLogController eSurpriseRewardLogController;

    /// <summary>
    /// Game tables; all eighteen are in readyChecks, and the summon mission table is the only one
    /// built without the UID.
    /// </summary>
    private EBoardTableConfig eBoardTableConfig;
    private EDailyRewardTableConfig eDailyRewardTableConfig;
    private EDailyShareRewardTableConfig eDailyShareRewardTableConfig;
    private EExisterTableConfig eExisterTableConfig;
    private EExisterSkillLevelTableConfig eExisterSkillLevelTableConfig;
    private EExisterSummonLevelTableConfig eExisterSummonLevelTableConfig;
    private EGamePointEventConfig eGamePointEventConfig;
    private EGamePointRewardTableConfig eGamePointRewardTableConfig;
    private EItemTableConfig eItemTableConfig;
    private EPlayActionTableConfig ePlayActionTableConfig;
    private EPlayerLevelTableConfig ePlayerLevelTableConfig;
    private ESkillTableConfig eSkillTableConfig;
    private EStoreTableConfig eStoreTableConfig;
    private ESummonMissionTableConfig eSummonMissionTableConfig;
    private ESurpriseRewardRandomTableConfig eSurpriseRewardRandomTableConfig;
    private ESurpriseRewardTableConfig eSurpriseRewardTableConfig;
    private WorldCrystalTableConfig worldCrystalTableConfig;
    private WorldCrystalGPSTableConfig worldCrystalGPSTableConfig;

    /// <summary>
    /// Of these seven collections only gPRewardInfoCollection counts toward readiness; the three
    /// creature collections take no UID.
    /// </summary>
    private EExisterEvolutionCollection eExisterEvolutionCollection;
    private EExisterGuardianCollection eExisterGuardianCollection;
    private EExisterSummonCollection eExisterSummonCollection;
    private GPRewardInfoCollection gPRewardInfoCollection;
    private SPRewardInfoCollection sPRewardInfoCollection;
    private ELeaderboardGlobalCollection eLeaderboardGlobalCollection;
    private ELeaderboardLocalCollection eLeaderboardLocalCollection;

    /// <summary>
    /// The isReady of every part that becomes ready. Left out: the six counter collections, whose
    /// isReady never turns true, and the parts without one.
    /// </summary>
    private Func<bool>[] readyChecks;

    /// <summary>
    /// The first call builds the hub for PlayerLogin.UID. No part's constructor asks for the hub;
    /// the listeners that do (addNewPlayer) run later, so they find it stored.
    /// </summary>
    public static MainDatabase getInstance()
    {
        // Fast path: once the hub exists, callers get it without taking the lock.
        if (instance == null)
        {
            lock (instanceLock)
            {
                // Tested again under the lock because another thread may have built the hub
                // between the first test and taking the lock; without this second test two hubs
                // could be built, and the later one would replace the earlier.
                if (instance == null)
                {
                    // PlayerLogin.UID is read only here, so a later change to it does not reach
                    // the parts already built.
                    instance = new MainDatabase(PlayerLogin.UID);
                }
            }
        }
        return instance;
    }

    /// <summary>
    /// The player info comes first, so its listener is the first to answer and the others' new
    /// player checks read its flag; the creature table comes before the book that waits for it.
    /// </summary>
    private MainDatabase(string UID)
    {
        ePlayerInfoController = new EPlayerInfoController(UID);
        ePlayerInfoLogController = new EPlayerInfoLogController(UID);
        ePlayerConditionController = new EPlayerConditionController(UID);
        ePlayerConditionGuardianController = new EPlayerConditionGuardianController(UID);
        ePlayerConditionUnlockController = new EPlayerConditionUnlockController(UID);
        ePlayerConditionUsageController = new EPlayerConditionUsageController(UID);
        ePlayerItemPackageController = new EPlayerItemPackageController(UID);
        ePlayerExisterPackageController = new EPlayerExisterPackageController(UID);
        eExisterTableConfig = new EExisterTableConfig(UID);
        ePlayerExisterBookController = new EPlayerExisterBookController(UID, eExisterTableConfig);
        ePlayerLeaderboardController = new EPlayerLeaderboardController(UID);
        ePlayerSummonMissionLogController = new EPlayerSummonMissionLogController(UID);
        ePlaySettingController = new EPlaySettingController(UID);
        eADInfoController = new EADInfoController(UID);
        eCrystalWalletController = new ECrystalWalletController(UID);
        eGamePointController = new EGamePointController(UID);
        eGamePointUseLogController = new EGamePointUseLogController(UID);
        eStoreLogController = new EStoreLogController(UID);
        eSurpriseRewardLogController = new ESurpriseRewardLogController(UID);

        // The tables follow the player records; eExisterTableConfig is not built again here
        // because the book above needed it first.
        eBoardTableConfig = new EBoardTableConfig(UID);
        eDailyRewardTableConfig = new EDailyRewardTableConfig(UID);
        eDailyShareRewardTableConfig = new EDailyShareRewardTableConfig(UID);
        eExisterSkillLevelTableConfig = new EExisterSkillLevelTableConfig(UID);
        eExisterSummonLevelTableConfig = new EExisterSummonLevelTableConfig(UID);
        eGamePointEventConfig = new EGamePointEventConfig(UID);
        eGamePointRewardTableConfig = new EGamePointRewardTableConfig(UID);
        eItemTableConfig = new EItemTableConfig(UID);
        ePlayActionTableConfig = new EPlayActionTableConfig(UID);
        ePlayerLevelTableConfig = new EPlayerLevelTableConfig(UID);
        eSkillTableConfig = new ESkillTableConfig(UID);
        eStoreTableConfig = new EStoreTableConfig(UID);
        eSummonMissionTableConfig = new ESummonMissionTableConfig();
        eSurpriseRewardRandomTableConfig = new ESurpriseRewardRandomTableConfig(UID);
        eSurpriseRewardTableConfig = new ESurpriseRewardTableConfig(UID);
        worldCrystalTableConfig = new WorldCrystalTableConfig(UID);
        worldCrystalGPSTableConfig = new WorldCrystalGPSTableConfig(UID);

        // These take no arguments, so they are not tied to the UID at construction.
        eExisterEvolutionCollection = new EExisterEvolutionCollection();
        eExisterGuardianCollection = new EExisterGuardianCollection();
        eExisterSummonCollection = new EExisterSummonCollection();
        gPRewardInfoCollection = new GPRewardInfoCollection(UID);
        sPRewardInfoCollection = new SPRewardInfoCollection(UID);
        eLeaderboardGlobalCollection = new ELeaderboardGlobalCollection(UID);
        eLeaderboardLocalCollection = new ELeaderboardLocalCollection(UID);

        // Method groups bound to the parts just built. This has to come after every constructor
        // above, because binding an instance method on a null field throws NullReferenceException.
        // To make a part count toward readiness, add its isReady here; the number of entries, now
        // 35, is the divisor in getProgress.
        readyChecks = new Func<bool>[]
        {
            ePlayerInfoController.isReady, ePlayerInfoLogController.isReady, ePlayerConditionController.isReady,
            ePlayerConditionGuardianController.isReady, ePlayerConditionUnlockController.isReady,
            ePlayerConditionUsageController.isReady, ePlayerItemPackageController.isReady,
            ePlayerExisterPackageController.isReady, ePlayerExisterBookController.isReady,
            ePlayerLeaderboardController.isReady, ePlayerSummonMissionLogController.isReady,
            ePlaySettingController.isReady, eADInfoController.isReady, eCrystalWalletController.isReady,
            eGamePointController.isReady, eStoreLogController.isReady,
            eBoardTableConfig.isReady, eDailyRewardTableConfig.isReady, eDailyShareRewardTableConfig.isReady,
            eExisterTableConfig.isReady, eExisterSkillLevelTableConfig.isReady, eExisterSummonLevelTableConfig.isReady,
            eGamePointEventConfig.isReady, eGamePointRewardTableConfig.isReady, eItemTableConfig.isReady,
            ePlayActionTableConfig.isReady,
            ePlayerLevelTableConfig.isReady, eSkillTableConfig.isReady, eStoreTableConfig.isReady,
            eSummonMissionTableConfig.isReady, eSurpriseRewardRandomTableConfig.isReady,
            eSurpriseRewardTableConfig.isReady, worldCrystalTableConfig.isReady,
            worldCrystalGPSTableConfig.isReady, gPRewardInfoCollection.isReady
        };
    }

    /// <summary>
    /// Polled by scripts such as Guardian.Update every frame until it turns true; each call runs
    /// all 35 checks anew.
    /// </summary>
    public bool isReady()
    {
        // Integer division keeps this exact: with 34 of 35 ready, 3400 / 35 gives 97, so 100 comes
        // only when every check is true.
        return getProgress() == 100;
    }

    /// <summary>
    /// The percentage of the parts in readyChecks that are ready, 0 to 100, rounded down.
    /// </summary>
    public int getProgress()
    {
        int ready = 0;
        // Every check is called even after one returns false, so the result is a full tally rather
        // than a first failure.
        foreach (Func<bool> check in readyChecks)
        {
            if (check())
            {
                ready++;
            }
        }
        // Multiplying before dividing keeps the rounding to one step: 1 ready gives 100 / 35 = 2
        // and 18 ready gives 1800 / 35 = 51, where ready / 35 * 100 would give 0 for all but the
        // last.
        return ready * 100 / readyChecks.Length;
    }

    public EPlayerInfoController getEPlayerInfoController()
    {
        return ePlayerInfoController;
    }

    /// <summary>
    /// Reads the controller's property on each call rather than keeping a copy here, so callers get
    /// whatever record the controller holds at that moment; the other record getters below work the
    /// same way.
    /// </summary>
    public EPlayerInfo getEPlayerInfo()
    {
        return ePlayerInfoController.EPlayerInfo;
    }

    public EPlayerInfoLogController getEPlayerInfoLogController()
    {
        return ePlayerInfoLogController;
    }

    public EPlayerConditionController getEPlayerConditionController()
    {
        return ePlayerConditionController;
    }

    public EPlayerCondition getEPlayerCondition()
    {
        return ePlayerConditionController.EPlayerCondition;
    }

    public EPlayerConditionGuardianController getEPlayerConditionGuardianController()
    {
        return ePlayerConditionGuardianController;
    }

    /// <summary>
    /// Guardian.Update reads EGuardianID from this to find the creature config and image of the
    /// portrait.
    /// </summary>
    public EPlayerConditionGuardian getEPlayerConditionGuardian()
    {
        return ePlayerConditionGuardianController.EPlayerConditionGuardian;
    }

    public EPlayerConditionUnlockController getEPlayerConditionUnlockController()
    {
        return ePlayerConditionUnlockController;
    }

    public EPlayerConditionUnlock getEPlayerConditionUnlock()
    {
        return ePlayerConditionUnlockController.EPlayerConditionUnlock;
    }

    public EPlayerConditionUsageController getEPlayerConditionUsageController()
    {
        return ePlayerConditionUsageController;
    }

    public EPlayerConditionUsage getEPlayerConditionUsage()
    {
        return ePlayerConditionUsageController.EPlayerConditionUsage;
    }

    public EPlayerItemPackageController getEPlayerItemPackageController()
    {
        return ePlayerItemPackageController;
    }

    /// <summary>
    /// Item ID to count, as the database gave it (a long, or the int of a local update).
    /// </summary>
    public Hashtable getEPlayerItemPackage()
    {
        return ePlayerItemPackageController.EPlayerItemPackageHashtable;
    }

    public EPlayerExisterPackageController getEPlayerExisterPackageController()
    {
        return ePlayerExisterPackageController;
    }

    /// <summary>
    /// Creature ID to EExisterInfo of the creatures the player holds.
    /// </summary>
    public Hashtable getEPlayerExisterPackage()
    {
        return ePlayerExisterPackageController.EPlayerExisterPackageHashtable;
    }

    public EPlayerExisterBookController getEPlayerExisterBookController()
    {
        return ePlayerExisterBookController;
    }

    /// <summary>
    /// Creature ID to EExisterInfo of the collection book.
    /// </summary>
    public Hashtable getEPlayerExisterBook()
    {
        return ePlayerExisterBookController.EPlayerExisterBookHashtable;
    }

    public EPlayerLeaderboardController getEPlayerLeaderboardController()
    {
        return ePlayerLeaderboardController;
    }

    public EPlayerSummonMissionLogController getEPlayerSummonMissionLogController()
    {
        return ePlayerSummonMissionLogController;
    }

    public EPlaySettingController getEPlaySettingController()
    {
        return ePlaySettingController;
    }

    public EPlaySetting getEPlaySetting()
    {
        return ePlaySettingController.EPlaySetting;
    }

    public EADInfoController getEADInfoController()
    {
        return eADInfoController;
    }

    public ECrystalWalletController getECrystalWalletController()
    {
        return eCrystalWalletController;
    }

    public ECrystalWallet getECrystalWallet()
    {
        return eCrystalWalletController.ECrystalWallet;
    }

    public EGamePointController getEGamePointController()
    {
        return eGamePointController;
    }

    public EGamePoint getEGamePoint()
    {
        return eGamePointController.EGamePoint;
    }

    public EGamePointUseLogController getEGamePointUseLogController()
    {
        return eGamePointUseLogController;
    }

    public EStoreLogController getEStoreLogController()
    {
        return eStoreLogController;
    }

    public ESurpriseRewardLogController getESurpriseRewardLogController()
    {
        return eSurpriseRewardLogController;
    }

    /// <summary>
    /// The whole board table, keyed as in the table; BoardScript shows only the active entries.
    /// </summary>
    public Hashtable getEBoardTable()
    {
        return eBoardTableConfig.EBoardTableConfigHashtable;
    }

    public EDailyRewardConfig getEDailyRewardConfig(int day)
    {
        return eDailyRewardTableConfig.getEDailyReward(day);
    }

    public EDailyShareRewardTableConfig getEDailyShareRewardTableConfig()
    {
        return eDailyShareRewardTableConfig;
    }

    /// <summary>
    /// CrystalerControl walks this table, casting each value to EExisterConfig and using each key
    /// as a creature ID, to pick the creatures of the day's attribute.
    /// </summary>
    public Hashtable getEExisterTable()
    {
        return eExisterTableConfig.EExisterConfigHashtable;
    }

    public EExisterConfig getExisterConfig(string EExisterID)
    {
        return eExisterTableConfig.getExisterConfig(EExisterID);
    }

    public EExisterSkillLevelTableConfig getEExisterSkillLevelTableConfig()
    {
        return eExisterSkillLevelTableConfig;
    }

    public EExisterSkillLevelConfig getEExisterSkillLevelConfig(int level)
    {
        return eExisterSkillLevelTableConfig.getEExisterSkillLevelConfig(level);
    }

    public EExisterSummonLevelTableConfig getEExisterSummonLevelTableConfig()
    {
        return eExisterSummonLevelTableConfig;
    }

    public EExisterSummonLevelConfig getEExisterSummonLevelConfig(int level)
    {
        return eExisterSummonLevelTableConfig.getEExisterSummonLevelConfig(level);
    }

    public EGamePointConfig getEGamePointConfig()
    {
        return eGamePointEventConfig.getEGamePointConfig();
    }

    public EGamePointRewardTableConfig getEGamePointRewardTableConfig()
    {
        return eGamePointRewardTableConfig;
    }

    public Hashtable getEItemTable()
    {
        return eItemTableConfig.EItemConfigHashtable;
    }

    /// <summary>
    /// ItemPanel looks up each held item here to fill its card, and the card reads its name and
    /// image from the result.
    /// </summary>
    public EItemConfig getEItemConfig(string EItemID)
    {
        return eItemTableConfig.getEItemConfig(EItemID);
    }

    public EPlayActionConfig getEPlayActionConfig()
    {
        return ePlayActionTableConfig.getEPlayActionConfig();
    }

    public ELevelConfig getELevelConfig(int level)
    {
        return ePlayerLevelTableConfig.getEPlayLevelConfig(level);
    }

    public ESkillConfig getESkillConfig(string ESkillID)
    {
        return eSkillTableConfig.getESkillConfig(ESkillID);
    }

    public Hashtable getEStoreTable()
    {
        return eStoreTableConfig.EStoreConfigHashtable;
    }

    public ESummonMissionTableConfig getESummonMissionTableConfig()
    {
        return eSummonMissionTableConfig;
    }

    /// <summary>
    /// For the lottery, which draws a reward ID from a random table and looks it up here.
    /// </summary>
    public ESurpriseRewardRandomTableConfig getESurpriseRewardRandomTableConfig()
    {
        return eSurpriseRewardRandomTableConfig;
    }

    /// <summary>
    /// Lottery uses this table to turn the reward ID drawn from the random table into the reward
    /// object.
    /// </summary>
    public ESurpriseRewardTableConfig getESurpriseRewardTableConfig()
    {
        return eSurpriseRewardTableConfig;
    }

    public WorldCrystalTableConfig getWorldCrystalTableConfig()
    {
        return worldCrystalTableConfig;
    }

    public WorldCrystalGPSTableConfig getWorldCrystalGPSTableConfig()
    {
        return worldCrystalGPSTableConfig;
    }

    public EExisterEvolutionCollection getEExisterEvolutionCollection()
    {
        return eExisterEvolutionCollection;
    }

    public EExisterGuardianCollection getEExisterGuardianCollection()
    {
        return eExisterGuardianCollection;
    }

    public EExisterSummonCollection getEExisterSummonCollection()
    {
        return eExisterSummonCollection;
    }

    /// <summary>
    /// ItemScript.SetRecord adds a record here with the prize's item ID and the contact details the
    /// player entered.
    /// </summary>
    public GPRewardInfoCollection getGPRewardInfoCollection()
    {
        return gPRewardInfoCollection;
    }

    public SPRewardInfoCollection getSPRewardInfoCollection()
    {
        return sPRewardInfoCollection;
    }

    /// <summary>
    /// Neither leaderboard collection is in readyChecks, so isReady does not wait for either of
    /// them.
    /// </summary>
    public ELeaderboardGlobalCollection getELeaderboardGlobalCollection()
    {
        return eLeaderboardGlobalCollection;
    }

    public ELeaderboardLocalCollection getELeaderboardLocalCollection()
    {
        return eLeaderboardLocalCollection;
    }
}
