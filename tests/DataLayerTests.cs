/*
 * Checks MainDatabase and its controllers inside the one in-process game that the collection
 * fixture shares. Each test runs controller calls through game.Do, which then lets database events
 * arrive, and compares the in-memory records with the JSON written to the working database file.
 * The first test starts a separate child-process GameRun for a new UID instead. The day and
 * time-window tests only compute clock values in UTC+8 against the current time. All tests share
 * one game and one player, so writes made by one test remain in place for the next.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine.UI;
using Xunit;

/// <summary>The data layer as the game joins it: MainDatabase over the database replacement.</summary>
[Collection("in-process game")]
public class DataLayerTests
{
    /// <summary>
    /// The collection fixture. Every test in this class works on the same booted game and the same
    /// returning player.
    /// </summary>
    private readonly InProcessGame game;

    public DataLayerTests(InProcessGame game)
    {
        this.game = game;
    }

    /// <summary>
    /// Fetched on each use rather than cached; it is the instance the in-process game booted.
    /// </summary>
    private static MainDatabase db
    {
        get { return MainDatabase.getInstance(); }
    }

    /// <summary>
    /// Parses the database file afresh on every call, so it shows what the last write stored rather
    /// than the controller's in-memory record.
    /// </summary>
    private JsonNode Saved(string node)
    {
        return game.Files.Player[node];
    }

    [Fact]
    public void ANewPlayerGetsEveryDefaultNodeAndTheDatabaseBecomesReady()
    {
        // A child process with its own database copy, so this new UID leaves the shared in-process
        // player untouched.
        GameRun run = new GameRun("newcomer");
        // The wait gives the first start time to write its nodes; the indicator check below
        // confirms loading got to 100%.
        run.Play("wait 4\n");
        JsonObject player = run.Player.AsObject();
        foreach (string node in new[] { "EADInfo", "ECrystalWallet", "EGamePoint", "EPlaySetting", "EPlayerCondition",
            "EPlayerConditionGuardian", "EPlayerConditionUnlock", "EPlayerConditionUsage", "EPlayerExisterBook",
            "EPlayerInfo", "EPlayerInfoLog", "EPlayerItemPackage", "EPlayerLeaderboard" })
        {
            Assert.True(player.ContainsKey(node), node);
        }
        // A first start flags the player as newer (1) and gives 5 of EItem00001.
        Assert.Equal(1, (int)player["EPlayerInfo"]["EPlayerIsNewer"]);
        Assert.Equal("newcomer", (string)player["EPlayerInfo"]["EUID"]);
        Assert.Equal(5, (int)player["EPlayerItemPackage"]["EItem00001"]);
        Assert.Equal(new[] { "100%" }, run.Texts("TextIndicator"));
    }

    [Fact]
    public void DaysAreCountedInUtcPlus8()
    {
        // Current wall time in UTC+8; midnight is the start of that local day as Unix seconds.
        DateTimeOffset now = DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(8));
        double midnight = new DateTimeOffset(now.Date, TimeSpan.FromHours(8)).ToUnixTimeSeconds();
        Assert.True(DatabaseUtility.isSameDay(midnight));
        Assert.False(DatabaseUtility.isNextDay(midnight));
        // One second before that midnight already belongs to the previous day.
        Assert.False(DatabaseUtility.isSameDay(midnight - 1));
        Assert.True(DatabaseUtility.isNextDay(midnight - 1));
        // isNextDay covers the whole previous day: midnight - 86400 is its first second, while
        // midnight - 86401 is two days back.
        Assert.True(DatabaseUtility.isNextDay(midnight - 86400));
        Assert.False(DatabaseUtility.isNextDay(midnight - 86401));
    }

    [Fact]
    public void ALevelSetsTheStatsOfItsRow()
    {
        // Emptying the unlock counter first lets the check below show that a level change refills
        // ECrystalUnlockTimes to its maximum.
        game.Do(() => db.getEPlayerConditionUnlockController().update_ECrystalUnlockTimes(0));
        game.Do(() => db.getEPlayerConditionController().update_ELevel(2));
        // The level-2 row of the level table; the player's max stats and crystal view must be
        // copied from it.
        ELevelConfig level = db.getELevelConfig(2);
        EPlayerCondition condition = db.getEPlayerCondition();
        Assert.Equal((level.ExpMax, level.HPMax, level.MPMax, level.CrystalView), (condition.EMaxExp, condition.EMaxHP, condition.EMaxMP, condition.ECrystalView));
        Assert.Equal(db.getEPlayerConditionUnlock().ECrystalUnlockMaxTimes, db.getEPlayerConditionUnlock().ECrystalUnlockTimes);
        // Checked in the file as well, because the controller writes through to the database.
        Assert.Equal(2, (int)Saved("EPlayerCondition")["ELevel"]);
        Assert.Equal(level.HPMax, (int)Saved("EPlayerCondition")["EMaxHP"]);
    }

    [Fact]
    public void UsageLimitsAreStoredUnderTheRecordsOwnNames()
    {
        game.Do(() => db.getEPlayerConditionUsageController().update_ECrystalView_Limit(2));
        JsonObject usage = Saved("EPlayerConditionUsage").AsObject();
        Assert.Equal(2, (int)usage["ECrystalView_Limit"]);
        // The stored node has exactly as many keys as EPlayerConditionUsage has public fields, so
        // each field is written under its own name and nothing else is added.
        Assert.Equal(typeof(EPlayerConditionUsage).GetFields().Length, usage.Count);
    }

    [Fact]
    public void SummonsRaiseACreaturesLevelAndFoundStatesAreKept()
    {
        // The test needs EExister00004 to start with no summons in the returning player's data.
        EExisterInfo before = (EExisterInfo)db.getEPlayerExisterBook()["EExister00004"];
        Assert.Equal(0, before.EExisterSummonUsageTimes);
        // Level 1's SummonMax is the usage count that reaches level 2. Setting the usage times to
        // it should therefore give EExisterSummonUsageLevel 2.
        int needed = db.getEExisterSummonLevelConfig(1).SummonMax;
        game.Do(() => db.getEPlayerExisterBookController().update_EExisterSummonUsageTimes("EExister00004", needed));
        game.Do(() => db.getEPlayerExisterBookController().update_EExisterFoundStatus("EExister00004", 2));
        EExisterInfo after = (EExisterInfo)db.getEPlayerExisterBook()["EExister00004"];
        Assert.Equal(2, after.EExisterSummonUsageLevel);
        Assert.Equal(2, after.EExisterFoundStatus);
        JsonNode saved = Saved("EPlayerExisterBook")["EExister00004"];
        Assert.Equal((needed, 2, 2), ((int)saved["EExisterSummonUsageTimes"], (int)saved["EExisterSummonUsageLevel"], (int)saved["EExisterFoundStatus"]));
    }

    [Fact]
    public void TheSummonMissionLogAnswersPerMission()
    {
        // Completing mission 1 marks only that mission; mission 2 stays without a reward.
        game.Do(() => db.getEPlayerSummonMissionLogController().completeSummonMission("ESummonMission000001"));
        Assert.True(db.getEPlayerSummonMissionLogController().isGotReward("ESummonMission000001"));
        Assert.False(db.getEPlayerSummonMissionLogController().isGotReward("ESummonMission000002"));
    }

    [Fact]
    public void AControllerForAnotherPlayerLoadsAndWritesItsOwnNode()
    {
        // Seeds a second player's coins at its database path before the controller is built, so
        // the constructor has a value to load.
        game.Do(() => Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference("Player/other/ECrystalWallet/ECrystalCoin").SetValueAsync(40));
        ECrystalWalletController other = game.Do(() => new ECrystalWalletController("other"));
        Assert.Equal(40, other.ECrystalWallet.ECrystalCoin);
        // The shared player's coins, kept to show that a write for the other UID leaves this node
        // alone.
        int mine = db.getECrystalWallet().ECrystalCoin;
        game.Do(() => other.update_ECrystalCoin(45));
        Assert.Equal(45, (int)game.Files.Database["Player"]["other"]["ECrystalWallet"]["ECrystalCoin"]);
        Assert.Equal(mine, (int)Saved("ECrystalWallet")["ECrystalCoin"]);
    }

    [Fact]
    public void ACountUpdateKeepsTheStoredLevelsOfAPackageEntry()
    {
        // Seeded with all four fields, so the check can see which stored levels survive a count
        // update.
        string entry = "Player/" + game.Files.UID + "/EPlayerExisterPackage/EExister00019";
        game.Do(() => Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference(entry).SetRawJsonValueAsync(
            "{\"EExisterCount\":1,\"EExisterFoundStatus\":2,\"EExisterSkillUsageLevel\":3,\"EExisterSummonUsageLevel\":4}"));
        game.Do(() => db.getEPlayerExisterPackageController().update_EExisterCount("EExister00019", 2));
        JsonNode saved = Saved("EPlayerExisterPackage")["EExister00019"];
        // Only the count changes to 2; the skill and summon levels keep their seeded 3 and 4.
        Assert.Equal((2, 3, 4), ((int)saved["EExisterCount"], (int)saved["EExisterSkillUsageLevel"], (int)saved["EExisterSummonUsageLevel"]));
    }

    [Fact]
    public void TheDailyFlagsAreSetOnlyOnTheFirstCheckOfTheDay()
    {
        // A last login exactly 86400 seconds ago falls on the previous UTC+8 day, so today counts
        // as the first login for this separate UID.
        game.Do(() => Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference("Player/daily/EPlayerInfo/ELastLoginTime").SetValueAsync(GameRun.Now - 86400));
        EPlayerInfoController daily = game.Do(() => new EPlayerInfoController("daily"));
        Assert.True(game.Do(() => daily.todayIsFirstLogin()));
        // After the summon flag is cleared, the second first-login check must not set it again.
        // The stored flags end at 0 for summon and 1 for item.
        game.Do(() => daily.setEPlayerDailyFirstSummonGet(0));
        game.Do(() => daily.todayIsFirstLogin());
        JsonNode info = game.Files.Database["Player"]["daily"]["EPlayerInfo"];
        Assert.Equal((0, 1), ((int)info["EPlayerIsDailyFirstSummonGet"], (int)info["EPlayerIsDailyFirstItemGet"]));
    }

    [Fact]
    public void ACollectionCounterCountsEachSummon()
    {
        game.Do(() =>
        {
            // Two adds for the same id must count up to 2 under Collection/EExisterSummon, not
            // overwrite each other.
            db.getEExisterSummonCollection().implementAddEExisterIDCollection("EExister00005");
            db.getEExisterSummonCollection().implementAddEExisterIDCollection("EExister00005");
        });
        Assert.Equal(2, (int)game.Files.Database["Collection"]["EExisterSummon"]["EExister00005"]);
    }

    [Fact]
    public void ALevelTableIsReadyWhenItsCallbackRuns()
    {
        bool readyInCallback = false;
        game.Do(() =>
        {
            EExisterSummonLevelTableConfig table = new EExisterSummonLevelTableConfig(game.Files.UID);
            // The flag is taken inside the callback, so the check shows the table already reports
            // ready when its update callback runs.
            table.registerUpdateUI(() => readyInCallback = table.isReady());
        });
        Assert.True(readyInCallback);
    }

    [Fact]
    public void TheGlobalLeaderboardKeepsTheHighestScorePerPlayerInOrder()
    {
        // Two leaderboard collections, each saving under its own UID.
        ELeaderboardGlobalCollection ann = new ELeaderboardGlobalCollection("ann");
        ELeaderboardGlobalCollection bob = new ELeaderboardGlobalCollection("bob");
        string time = DatabaseUtility.getUpateTimeString();
        game.Do(() => ann.saveGlobalScore(300, time, "a@example.com", "Ann", "Ann", "ann"));
        game.Do(() => bob.saveGlobalScore(500, time, "b@example.com", "Bob", "Bob", "bob"));
        // The lower scores 100 and 0 must not replace a higher one. The player's entry ends at 700
        // and ranks above the other player's 500.
        game.Do(() => ann.saveGlobalScore(100, time, "a@example.com", "Ann", "Ann", "ann"));
        game.Do(() => ann.saveGlobalScore(700, time, "a@example.com", "Ann", "Ann", "ann"));
        game.Do(() => ann.saveGlobalScore(0, time, "a@example.com", "Ann", "Ann", "ann"));
        game.Do(() => ann.inquireLeaderboardGlobalFromServer());
        var board = ann.getLeaderBoardArrayList().Cast<ELeaderboardGlobalContent>().Select(c => (c.EUID, c.EScore)).ToList();
        // Other players on the shared board may also appear, so only these two entries are
        // compared; Equal also checks their descending order.
        Assert.Equal(new[] { ("ann", 700L), ("bob", 500L) }, board.Where(e => e.EUID == "ann" || e.EUID == "bob"));
    }

    [Fact]
    public void AskingTheRankKeepsTheLoadedBoards()
    {
        ELeaderboardGlobalCollection global = new ELeaderboardGlobalCollection("cy");
        ELeaderboardLocalCollection local = new ELeaderboardLocalCollection("cy");
        string time = DatabaseUtility.getUpateTimeString();
        game.Do(() => global.saveGlobalScore(40, time, "c@example.com", "Cy", "Cy", "cy"));
        game.Do(() => local.saveLocalScore("@Group_1_1", 40, time, "c@example.com", "Cy", "Cy", "cy"));
        game.Do(() => global.inquireLeaderboardGlobalFromServer());
        game.Do(() => local.inquireLeaderboardLocalFromServer("@Group_1_1"));
        // Asking for ranks after both boards are loaded must leave the loaded lists as they were.
        game.Do(() => global.inquireLeaderboardGlobalRankFromServer());
        game.Do(() => local.getLeaderboardLocalRankFromServer("@Group_1_1"));
        Assert.Contains(global.getLeaderBoardArrayList().Cast<ELeaderboardGlobalContent>(), c => c.EUID == "cy");
        Assert.Equal(new[] { "cy" }, local.getLeaderBoardArrayList().Cast<ELeaderboardLocalContent>().Select(c => c.EUID));
    }

    [Fact]
    public void TimeWindowsAreOpenOnlyAroundNow()
    {
        DateTime now = DateTime.UtcNow.AddHours(8);
        // Minutes since midnight in UTC+8, from 0 to 1439.
        int minute = now.Hour * 60 + now.Minute;
        // An open window of an hour either side of now, clamped to the day; at 10:30 (minute 630)
        // it spans 570 to 690.
        int start = Math.Max(0, minute - 60), end = Math.Min(1439, minute + 60);
        // A 30-minute closed window that never covers now or passes midnight. It starts an hour
        // ahead, or two hours back from minute 1200 on; minute 630 gives 690 to 720.
        int closedStart = minute < 1200 ? minute + 60 : minute - 120, closedEnd = closedStart + 30;
        // Hours and minutes are stored as separate from-to ranges; for 570 to 690 they are "9-11"
        // and "30-30".
        Func<int, int, WorldCrystal> crystal = (from, to) => new WorldCrystal
        {
            EExistStartMonth = "0-0", EExistStartDay = "0-0",
            EExistStartHour = from / 60 + "-" + to / 60, EExistStartMin = from % 60 + "-" + to % 60
        };
        Assert.True(crystal(start, end).isActive());
        Assert.False(crystal(closedStart, closedEnd).isActive());

        Func<string, int, EBoardConfig> board = (hour, month) => new EBoardConfig
        {
            EBoardStartMonth = month.ToString(), EBoardStartDay = "0", EBoardStartWeekDay = "0",
            EBoardStartHour = hour, EBoardStartMin = "0", EBoardContinuedTime = 1
        };
        // A board starting this hour in this month, running for EBoardContinuedTime 1, is active
        // now.
        Assert.True(board(now.Hour.ToString(), now.Month).isActive());
        // Three hours later, wrapping past 23, is not active.
        Assert.False(board(((now.Hour + 3) % 24).ToString(), now.Month).isActive());
        // Next month, with 12 wrapping to 1, is not active.
        Assert.False(board(now.Hour.ToString(), now.Month % 12 + 1).isActive());
    }

    [Fact]
    public void AConfigBuiltAfterTheGamesOwnLoadsItsTableToo()
    {
        // Built after MainDatabase has loaded its own copy of the table, this config must still
        // load the table and match it.
        EDailyRewardTableConfig again = game.Do(() => new EDailyRewardTableConfig("ann"));
        Assert.True(again.isReady());
        Assert.Equal(db.getEDailyRewardConfig(1).EDescription, again.getEDailyReward(1).EDescription);
    }
}
