/*
 * Checks the radar scene: which crystals appear for a given GPS fix and Wi-Fi scan, the guardian's
 * wake charges and how they recover, the ad that refills them, and what touching each kind of
 * crystal grants. AtTheWorldCrystals sets the GPS fix and a scan string, Start closes the board,
 * and Wake taps the guardian; the tests combine these into the scripts they play. SetWindow and
 * MinuteNow work together to place GPS crystal 2's daily window around the current UTC+8 minute or
 * away from it. Player values are read back through Int after each run.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>The radar (crystals, waking, refresh, charges) and touching a crystal.</summary>
public class RadarTests
{
    private const string Asleep = "請先點選左上角守護者圖像將水晶喚醒";
    private const string BagFull = "道具持有超過上限，請先整理道具或擴充背包";

    /// <summary>A returning player at the world crystals, with a Wi-Fi scan, the board closed.</summary>
    private static GameRun AtTheWorldCrystals(string gps = "25.0330,121.5654")
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Settings["GAME_GPS"] = gps;
        // Entries are separated by semicolons, and each is a MAC and a number separated by a
        // comma. The number shows up as the crystal's mode, for example mode = 7 for the first
        // entry. The last entry is expected never to appear on the radar.
        run.Settings["GAME_WIFI_SCAN"] = "AA:BB:CC:DD:EE:01,7;AA:BB:CC:DD:EE:02,5;AA:BB:CC:DD:EE:03,4;11:22:33:44:55:66,9";
        return run;
    }

    /// <summary>
    /// Start waits out start-up and closes the board. Wake taps the guardian and lets 0.2 s pass so
    /// the wake has taken effect before the next step.
    /// </summary>
    private const string Start = "wait 3\ntap BoardOK\n";
    private const string Wake = "tap GuardianMask\nwait 0.2\n";

    /// <summary>Sets GPS crystal 2's daily window to these minutes of the UTC+8 day.</summary>
    private static void SetWindow(GameRun run, int from, int to)
    {
        // Hours and minutes are stored as from-to strings in two fields. For example, a window of
        // 570 to 630 becomes EExistStartHour "9-10" and EExistStartMin "30-30".
        run.Edit(db =>
        {
            var crystal = db["WorldCrystalGPS"]["EWorldCrystalGPS000002"];
            crystal["EExistStartHour"] = (from / 60) + "-" + (to / 60);
            crystal["EExistStartMin"] = (from % 60) + "-" + (to % 60);
        });
    }

    /// <summary>The current minute of the UTC+8 day, kept off the day's first and last minutes.</summary>
    private static int MinuteNow()
    {
        // Rejects minute 0 and minutes 1438 and 1439, reading the clock again every 5 s until it
        // has left them, so a window built around the result has room on both sides.
        while (true)
        {
            DateTime now = DateTime.UtcNow.AddHours(8);
            int minute = now.Hour * 60 + now.Minute;
            if (minute > 0 && minute < 1438) return minute;
            Thread.Sleep(5000);
        }
    }

    private static int Int(GameRun run, string node, string key)
    {
        // Reads the JSON number as a double and truncates it, so a stored 3.0 or 3.7 both give 3.
        return (int)(double)run.Player[node][key];
    }

    [Fact]
    public void RadarShowsRandomWiFiAndGpsCrystalsAsleep()
    {
        GameRun run = AtTheWorldCrystals();
        int now = MinuteNow();
        // The window spans 30 minutes on each side of now, clamped to 0 and 1439, so GPS crystal 2
        // stays active for the whole run.
        SetWindow(run, Math.Max(0, now - 30), Math.Min(1439, now + 30));
        run.Play(Start + "touch AA:BB:CC:DD:EE:01\ntouch EWorldCrystalGPS000001\ntouch EWorldCrystalGPS000002\ntouch 6\nwait 0.2\nscreen\n");
        Assert.Contains("WorldCrystalWiFi = AA:BB:CC:DD:EE:01 : mode = 7", run.Output);
        Assert.DoesNotContain("WorldCrystalWiFi = 11:22:33:44:55:66", run.Output);
        Assert.DoesNotContain("(nothing to touch)", run.Output);
        // Seven slots: two GPS and three Wi-Fi crystals, then the four random kinds in two of them.
        Assert.Equal(2, Regex.Matches(run.Output, "Random Crystaler type").Count);
        // The touches come before the guardian is tapped, so a crystal gives the asleep toast
        // instead of a reward.
        Assert.Contains(Asleep, run.Texts("ToastText"));
    }

    [Fact]
    public void WorldCrystalsKeyedLikeASlotLeaveTheOtherCrystalsOnTheRadar()
    {
        GameRun run = AtTheWorldCrystals();
        // The extra scan entry named 6, together with GPS and Wi-Fi crystals keyed 5 and 6, gives
        // world crystals the same keys as radar slots. The random crystals must still appear, and
        // the real Wi-Fi crystal must still be touchable.
        run.Settings["GAME_WIFI_SCAN"] += ";6,8";
        run.Edit(db =>
        {
            db["WorldCrystalGPS"]["5"] = db["WorldCrystalGPS"]["EWorldCrystalGPS000001"].DeepClone();
            db["WorldCrystal"]["6"] = db["WorldCrystal"]["AA:BB:CC:DD:EE:03"].DeepClone();
        });
        run.Play(Start + "touch AA:BB:CC:DD:EE:03\n");
        Assert.DoesNotContain("(nothing to touch)", run.Output);
        Assert.Contains("Random Crystaler type", run.Output);
    }

    [Fact]
    public void GpsCrystalsBeyond100mOrOutsideTheirWindowStayAway()
    {
        // This fix is 0.0009° of latitude, about 100 m, north of the default fix, so GPS crystal 1
        // falls out of range.
        GameRun run = AtTheWorldCrystals("25.0339,121.5654");
        int now = MinuteNow();
        // The window is placed one to two hours ahead of now, or behind once the minute passes
        // 1200, so it stays inside the day.
        if (now < 1200) SetWindow(run, now + 60, now + 120);
        else SetWindow(run, now - 120, now - 60);
        run.Play(Start + "touch EWorldCrystalGPS000001\ntouch EWorldCrystalGPS000002\n");
        Assert.Equal(2, Regex.Matches(run.Output, "nothing to touch").Count);
        Assert.Contains("worldCrystalGPS no-active = EWorldCrystalGPS000002", run.Output);
    }

    [Fact]
    public void GuardianWakesCrystalsForOneChargeThenOffersTheRefresh()
    {
        GameRun run = AtTheWorldCrystals();
        // The second Wake brings the refresh panel, dumped in screens[1]. After CrystalRefreshOK,
        // another Wake gives the toast seen in screens[2]. Twelve seconds later, slot 6 gives the
        // asleep toast in screens[3].
        run.Play(Start + Wake + Wake + "screen\ntap CrystalRefreshOK\nwait 1\n" + Wake + "screen\nwait 12\ntouch 6\nwait 0.2\nscreen\n");
        Assert.Equal(3, Int(run, "EPlayerConditionUnlock", "ECrystalUnlockTimes"));
        Assert.Contains("== screen: RadarScene", run.Output);
        // This split keeps the leading part, so index 0 is the log before the first dump and
        // screens[1] is the first dump.
        string[] screens = run.Output.Split("== screen:");
        Assert.Contains("[CrystalRefreshText]", screens[1]);
        Assert.Contains("[ToastText] 沒有可喚醒的水晶", screens[2]);
        Assert.Contains("[ToastText] " + Asleep, screens[3]);
    }

    [Fact]
    public void ChargesMissedWhileAwayComeBackOnStart()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerConditionUnlock"]["ECrystalUnlockTimes"] = 1;
            p["EPlayerConditionUnlock"]["ECrystalUnlockUpateTime"] = GameRun.Now - 650;
        });
        run.Play("wait 3\n");
        // UnLockRCRate is 300 s: 650 s give two charges.
        Assert.Equal(3, Int(run, "EPlayerConditionUnlock", "ECrystalUnlockTimes"));
        // The update time must move up to about now, not stay at the backdated value.
        Assert.True(Int(run, "EPlayerConditionUnlock", "ECrystalUnlockUpateTime") >= GameRun.Now - 60);
    }

    [Fact]
    public void NoChargesOpenThePanelWhoseAdRefillsThemAfterItsCooldown()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerConditionUnlock"]["ECrystalUnlockTimes"] = 0;
            p["EPlayerConditionUnlock"]["ECrystalUnlockUpateTime"] = GameRun.Now;
            // AD_RadarUnlockIntervalTime is 180 s: the last ad 170 s ago leaves 10 s.
            p["EADInfo"]["EADClick_RadarUnlockTimeI"] = GameRun.Now - 170;
        });
        // The first ViewAdButton tap comes within the remaining 10 s and must not show an ad. The
        // tap 11 s later plays it once, and the refill takes the charges from 0 to 4.
        run.Play(Start + Wake + "screen\ntap ViewAdButton\nwait 11\ntap ViewAdButton\nwait 0.2\n");
        Assert.Contains("[UnlockEmptyText] 喚醒次數已用完", run.Output);
        // The countdown is shown as minutes:seconds, here 0:0 followed by the single-digit seconds
        // left.
        Assert.Matches(@"\[CountdownText\] 0:0\d", run.Output);
        Assert.Single(Regex.Matches(run.Output, "Ad shown: rewardedVideo -> Finished"));
        Assert.Equal(4, Int(run, "EPlayerConditionUnlock", "ECrystalUnlockTimes"));
        Assert.Equal(1, Int(run, "EADInfo", "EADClick_RadarUnlockTotalCount"));
    }

    [Fact]
    public void CreatureCrystalSetsTheTargetAndGoesToSummonWithTheGuardiansHpBonus()
    {
        GameRun run = AtTheWorldCrystals();
        run.EditPlayer(p =>
        {
            p["EPlayerConditionGuardian"]["EGuardianID"] = "EExister00002";
            p["EPlayerCondition"]["EHP"] = 500;
        });
        run.Play(Start + Wake + "touch AA:BB:CC:DD:EE:01\nwait 0.5\nscreen\n");
        Assert.Contains("fromRadarToSummonScene1", run.Output);
        Assert.Contains("== screen: SummonScene", run.Output);
        // CrystalGetHP 10 times 1.5 for the guardian's attribute (2, as the crystal's).
        Assert.Equal(515, Int(run, "EPlayerCondition", "EHP"));
        // Each crystal touch in these tests adds 10 experience.
        Assert.Equal(10, Int(run, "EPlayerCondition", "EExp"));
    }

    [Fact]
    public void CrystalsReactAgainAfterASummon()
    {
        GameRun run = AtTheWorldCrystals();
        run.EditPlayer(p => p["EPlayerCondition"]["EHP"] = 500);
        // After ExitButton the radar is back and a second crystal must still respond. HP rises by
        // 10 for each touch from the 500 set here, and experience by 10 for each touch.
        run.Play(Start + Wake + "touch AA:BB:CC:DD:EE:01\nwait 0.5\ntap ExitButton\nwait 3\ntouch AA:BB:CC:DD:EE:03\nwait 0.2\nscreen\n");
        Assert.Contains("== screen: RadarScene", run.Output);
        Assert.Equal(520, Int(run, "EPlayerCondition", "EHP"));
        Assert.Equal(20, Int(run, "EPlayerCondition", "EExp"));
    }

    [Fact]
    public void MiniGameCrystalTurnsTheMiniGameOn()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p => p["EPlayerCondition"]["EHP"] = 500);
        // MiniGameSlot gives the slot holding the mini-game crystal. Touching it reaches the
        // summon scene without the fromRadarToSummonScene call that creature crystals make.
        run.Play(Start + Wake + "touch " + run.MiniGameSlot() + "\nwait 0.5\nscreen\n");
        Assert.DoesNotContain("fromRadarToSummonScene", run.Output);
        Assert.Contains("== screen: SummonScene", run.Output);
        Assert.Equal(510, Int(run, "EPlayerCondition", "EHP"));
        Assert.Equal(10, Int(run, "EPlayerCondition", "EExp"));
    }

    [Fact]
    public void ItemCrystalGrantsTheDrawnItemAndGamePoints()
    {
        GameRun run = AtTheWorldCrystals();
        run.Play(Start + Wake + "touch AA:BB:CC:DD:EE:03\nwait 0.2\nscreen\n");
        // ESurpriseRewardRandom000004 draws one 願力藥水 (EItem00001, 5 held) or one 魂能藥水 (EItem00002, 3 held).
        Assert.Equal(9, Int(run, "EPlayerItemPackage", "EItem00001") + Int(run, "EPlayerItemPackage", "EItem00002"));
        Assert.Equal(1, Int(run, "EGamePoint", "EGamePointTotal"));
        // run.Screen holds the lines of the last dump: one must end with the badge label and one
        // with the drawn potion's name.
        Assert.Contains(run.Screen, l => l.EndsWith("] 徽章"));
        Assert.Contains(run.Screen, l => l.EndsWith("] 願力藥水") || l.EndsWith("] 魂能藥水"));
        Assert.Equal(10, Int(run, "EPlayerCondition", "EExp"));
    }

    [Fact]
    public void SurpriseCrystalDrawsIntoTheGetItemPanel()
    {
        GameRun run = AtTheWorldCrystals();
        run.Play(Start + Wake + "touch AA:BB:CC:DD:EE:02\nwait 0.2\nscreen\n");
        Assert.Equal(new[] { "獲得道具：" }, run.Texts("GetItemTitle"));
        Assert.Equal(10, Int(run, "EPlayerCondition", "EExp"));
    }

    [Fact]
    public void CrystalsAreRefusedWhenTheBagIsFull()
    {
        GameRun run = AtTheWorldCrystals();
        // A bag size of 1 is already exceeded by the items the player holds, so both the surprise
        // crystal and the item crystal are refused, and no experience is granted.
        run.EditPlayer(p => p["EPlayerCondition"]["EItemPackageSize"] = 1);
        run.Play(Start + Wake + "touch AA:BB:CC:DD:EE:02\nwait 0.2\nscreen\nwait 1.5\ntouch AA:BB:CC:DD:EE:03\nwait 0.2\nscreen\n");
        string[] screens = run.Output.Split("== screen:");
        Assert.Contains("[ToastText] " + BagFull, screens[1]);
        Assert.Contains("[ToastText] " + BagFull, screens[2]);
        Assert.Equal(0, Int(run, "EPlayerCondition", "EExp"));
    }
}
