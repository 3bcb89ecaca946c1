/*
 * Plays the summon scene end to end: tapping the target with the pointer in the red zone, the
 * result panel's rewards and the daily first bonus, retries paid with coins or an ad, the share
 * reward, the screenshot, the AR switch, the mini game and the rankings. ToSummon and Summon form
 * the common start of most scripts. Results are read from the result panel's text in run.Output,
 * from run.Texts, the player file and the database. The ranking tests seed the global and local
 * boards with Entry records. MiniGameAgainTests counts LostItem components directly in the
 * in-process game and reloads the radar when it ends.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>The summon, the share, the mini game, the rankings, the summon's ad retry, the screenshot and AR.</summary>
public class SummonTests
{
    // The radar, then the summon scene of the default target (EExister00001: 100 energy, 3 × 20 s).
    private const string ToSummon = "wait 4\ntap BoardOK\ntap SceneControl fromRadarToSummonScene\n";
    // Two taps with the pointer on the red zone (60 energy each with the guardian's attribute),
    // then the 2 s before the result.
    private const string Summon = ToSummon + "wait 1.5\ntap TargetButton\nwait 1\ntap TargetButton\nwait 2.5\n";

    [Fact]
    public void SummonSucceedsWithRewardsTheDailyFirstBonusOnceAndExitsToTheRadar()
    {
        GameRun run = GameRun.ExistingPlayer();
        // A rate over 100 always drops, so the drops are the base one and this one.
        run.Edit(db => db["Config"]["EExisterTableConfig"]["EExister00001"]["SummonDropProps"] = new JsonObject { ["EItem00023"] = 101 });
        // Splitting before the ResultOK tap keeps only the output up to the result panel's dump.
        run.Play(Summon + "screen\ntap ResultOK\nwait 1\n");
        string result = run.Output.Split("tap ResultOK")[0];
        // The first success of the day gives 100 experience and 50 game points.
        Assert.Contains("[Result] 召喚成功\n  [ResultName] 聖\n  [ResultExp] 100\n  [ResultGP] 50", result);
        Assert.Contains("[ItemCardText] 願力藥水 x 1", result);
        Assert.Contains("[ItemCardText] 火之結晶 x 1", result);
        Assert.StartsWith("== screen: RadarScene", run.Output.Split('\n').Last(l => l.StartsWith("== screen:")));
        JsonNode p = run.Player;
        Assert.Equal(900, (int)p["EPlayerCondition"]["EHP"]);
        Assert.Equal(1, (int)p["EPlayerExisterPackage"]["EExister00001"]["EExisterCount"]);
        Assert.Equal(1, (int)p["EPlayerExisterBook"]["EExister00001"]["EExisterCount"]);
        // The database also counts summons for each creature.
        Assert.Equal(1, (int)run.Database["Collection"]["EExisterSummon"]["EExister00001"]);
        Assert.Equal(1, (int)p["EPlayerItemPackage"]["EItem00023"]);

        // A second summon on the same day gives 50 experience and 5 points, so the totals become
        // 100 + 50 = 150 and 50 + 5 = 55.
        run.Play(Summon);
        Assert.Equal(new[] { "50" }, run.Texts("ResultExp"));
        Assert.Equal(new[] { "5" }, run.Texts("ResultGP"));
        Assert.Equal(150, (int)run.Player["EPlayerCondition"]["EExp"]);
        Assert.Equal(55, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
    }

    [Fact]
    public void TapsAfterTheSummonEndedCostNothing()
    {
        GameRun run = GameRun.ExistingPlayer();
        // The second tap ends the summon; the pointer stays stopped, so later taps neither restart
        // it nor cost HP.
        run.Play(Summon + "tap TargetButton\nwait 0.1\ntap TargetButton\n");
        // HP stays at the 900 left after the summon's own cost.
        Assert.Equal(900, (int)run.Player["EPlayerCondition"]["EHP"]);
    }

    [Fact]
    public void TapWithoutEnoughHpIsRefused()
    {
        GameRun run = GameRun.ExistingPlayer();
        // 30 HP is not enough for a tap, so the tap is refused and the progress stays at 0%.
        run.EditPlayer(p => p["EPlayerCondition"]["EHP"] = 30);
        run.Play(ToSummon + "wait 1.5\ntap TargetButton\n");
        Assert.Equal(new[] { "願力不足" }, run.Texts("ToastText"));
        Assert.Equal(new[] { "0%" }, run.Texts("ProcessText"));
        Assert.Equal(30, (int)run.Player["EPlayerCondition"]["EHP"]);
    }

    [Fact]
    public void TimeOutFailsAndRetryForCoinsAddsThirtySeconds()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p => p["ECrystalWallet"]["ECrystalCoin"] = 12);
        // After 61 s the 3 × 20 s summon has run out. ResultAgain takes 5 of the 12 coins, and the
        // timer then shows 29.47 of its added 30 s.
        run.Play(ToSummon + "wait 61\nscreen\ntap ResultAgain\n");
        Assert.Contains("[Result] 召喚失敗", run.Output);
        Assert.Equal(new[] { "29.47" }, run.Texts("TimerText"));
        Assert.Empty(run.Texts("Result"));
        Assert.Equal(7, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
    }

    [Fact]
    public void RetryIsRefusedWithoutCoinsAndTheAdRetryWaitsForItsCooldown()
    {
        GameRun run = GameRun.ExistingPlayer();
        // Without coins, ResultAgain is not delivered and a lack-of-coins toast appears, and the
        // ad retry restarts the timer near 30 s. After wait 31 that retry has timed out too, and
        // the ad button stays blocked with its countdown showing.
        run.Play(ToSummon + "wait 61\ntap ResultAgain\ntap ResultPanel Continue\nwait 0.1\nscreen\ntap ResultAd\nwait 0.5\nscreen\nwait 31\ntap ResultAd\n");
        Assert.Contains("> tap ResultAgain\n(tap not delivered)", run.Output);
        Assert.Contains("[ToastText] 晶幣不足", run.Output);
        Assert.Contains("[TimerText] 29.47", run.Output.Split("wait 31")[0]);
        // The second failure: the ad button waits out AD_SummonIntervalTime (120 s, on the device clock).
        string again = run.Output.Split("wait 31")[1];
        Assert.Contains("> tap ResultAd\n(tap not delivered)", again);
        Assert.Contains("[Result] 召喚失敗", again);
        Assert.Contains("[ResultAdCountdown] 1:5", again);
        // The ad click time has been saved to the player.
        Assert.True((double)run.Player["EADInfo"]["EADClick_SummonTimeI"] > 0);
    }

    [Fact]
    public void FirstShareOfTheDayGrantsTheShareRewardASecondOnlyToasts()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Play(Summon + "tap GetItemOK\ntap ResultShare\nwait 0.2\nscreen\ntap GetItemOK\ntap ResultShare\nwait 0.2\n");
        Assert.Contains("[GetItemTitle] 每日分享，送你大獎：", run.Output);
        // The second share of the day only gives the success toast.
        Assert.Equal(new[] { "分享成功" }, run.Texts("ToastText"));
        // Only the first share pays: 10 coins from 0, and the share time is recorded.
        Assert.Equal(10, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
        Assert.True((double)run.Player["EPlayerInfo"]["EDailyShareTime"] > 0);
    }

    [Fact]
    public void ScreenshotHidesTheUiShowsTheNicknameAndWritesTheFile()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p => p["EPlayerInfo"]["ENickName"] = "Ann");
        run.Play(ToSummon + "wait 1\ntap CameraButton\nwait 0.1\nscreen\nwait 2\n");
        // The output before wait 2 covers the screenshot while it is being taken. After the camera
        // tap, the timer and HP texts are hidden and the nickname is shown with an @.
        string during = run.Output.Split("> wait 2")[0];
        Assert.Contains("[ScreenshotName] @Ann", during);
        Assert.DoesNotContain("[TimerText]", during.Split("tap CameraButton")[1]);
        Assert.DoesNotContain("[HPText]", during.Split("tap CameraButton")[1]);
        // By the end the UI is back, the nickname is gone, and exactly one PNG file exists under
        // the run folder.
        Assert.Equal(new[] { "已儲存截圖" }, run.Texts("ToastText"));
        Assert.Single(run.Texts("TimerText"));
        Assert.Empty(run.Texts("ScreenshotName"));
        Assert.Single(Directory.GetFiles(run.Folder, "*.png", SearchOption.AllDirectories));
    }

    [Fact]
    public void ArSwitchShowsAndHidesTheCameraImage()
    {
        GameRun run = GameRun.ExistingPlayer();
        // The name is quoted because the object's name contains a space.
        run.Play(ToSummon + "tap \"AR Switch\"\nscreen\ntap \"AR Switch\"\n");
        Assert.Contains("[CameraFeed] 相機畫面", run.Output);
        Assert.Empty(run.Texts("CameraFeed"));
    }

    [Fact]
    public void MiniGameScoresTapsByAgeAndOkAddsTheScoreToTheTotalsAndBoards()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Settings["GAME_GPS"] = "25.0478,121.5319";
        run.EditPlayer(p => p["EPlayerLeaderboard"] = new JsonObject { ["Global"] = 4, ["@Group_25-02_121-53"] = 4 });
        // Lost items live 10 s: touched at about 1.5, 6 and 8 s old they give 5, 3 and 1; a touch
        // after the 30 s round gives nothing.
        run.Play("wait 3\ntap BoardOK\ntap GuardianMask\nwait 0.2\ntouch " + run.MiniGameSlot() + "\nwait 1.5\ntouch LostItem\nwait 5\n"
            + "touch LostItem\nwait 2\ntouch LostItem\nwait 0.1\nscreen\nwait 25\ntouch LostItem\nscreen\ntap MiniGameOK\nwait 1\n");
        // The last touch scored +1, and the round total is 5 + 3 + 1 = 9.
        Assert.Contains("[LostItemScore] +1\n  [MiniGameScore] 9", run.Output);
        string over = run.Output.Split("> wait 25")[1];
        // The game-over dump shows the timer just below zero, and the touch after the round adds
        // no score line.
        Assert.Contains("[MiniGameScore] 9\n  [MiniGameTimer] -0.03\n  [GameOver] <size=150><color=#ff0000>Game Over</color></size>\\nscore: 9", over);
        Assert.DoesNotContain("[LostItemScore]", over);
        Assert.StartsWith("== screen: RadarScene", run.Output.Split('\n').Last(l => l.StartsWith("== screen:")));
        JsonNode totals = run.Player["EPlayerLeaderboard"];
        // The seeded totals of 4 each rise by 9 to 13, and the key 25-04_121-53, which was absent
        // before, now holds 9.
        Assert.Equal((13, 13, 9), ((int)totals["Global"], (int)totals["@Group_25-02_121-53"], (int)totals["25-04_121-53"]));
        // Each board holds the player's total of 13 under the nickname Tester.
        JsonNode global = run.Database["LeaderboardGlobal"].AsArray().Single(e => (string)e["EUID"] == run.UID);
        JsonNode local = run.Database["LeaderboardLocal"]["@Group_25-02_121-53"].AsArray().Single();
        Assert.Equal((13L, "Tester", 13L, "Tester"), ((long)global["EScore"], (string)global["ENickName"], (long)local["EScore"], (string)local["ENickName"]));
    }

    [Fact]
    public void BoardsRefuseTheScoreOfAPlayerWithoutANickname()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerInfo"]["ENickName"] = "";
            p["EPlayerLeaderboard"] = new JsonObject { ["Global"] = 4, ["@Group_0_0"] = 4 };
        });
        // OK at once: the totals stay 4, not 0, so the empty nickname alone refuses both boards.
        run.Play("wait 3\ntap BoardOK\ntap GuardianMask\nwait 0.2\ntouch " + run.MiniGameSlot() + "\nwait 1\ntap MiniGame OK\nwait 1\n");
        // The refusal is logged once and then counted as one repeat.
        Assert.Contains("Error: invalid score data.\n  (and 1 times more)", run.Output);
        // Neither board was created.
        Assert.Null(run.Database["LeaderboardGlobal"]);
        Assert.Null(run.Database["LeaderboardLocal"]);
        Assert.Equal(4, (int)run.Player["EPlayerLeaderboard"]["Global"]);
    }

    [Fact]
    public void RankingsListTheGlobalAndNearbyBoardsInScoreOrder()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Settings["GAME_GPS"] = "25.0478,121.5319";
        run.Edit(db =>
        {
            // The global entries are seeded out of score order, so the list must put Cy's 90 above
            // Bo's 20.
            db["LeaderboardGlobal"] = new JsonArray(Entry("Bo", 20), Entry("Cy", 90));
            db["LeaderboardLocal"] = new JsonObject { ["@Group_25-02_121-53"] = new JsonArray(Entry("Di", 7), Entry("Ed", 3)) };
        });
        // LocalRanking switches to the nearby board, whose list replaces the global one, so Texts
        // ends with Di and Ed.
        run.Play("wait 4\ntap BoardOK\ntap RankingButton\nwait 0.5\nscreen\ntap LocalRanking\nwait 0.5\n");
        Assert.Contains("[RankingRank] 1\n  [RankingNickName] Cy\n  [RankingScore] 90\n  [RankingRank] 2\n  [RankingNickName] Bo", run.Output);
        Assert.Equal(new[] { "Di", "Ed" }, run.Texts("RankingNickName"));
        Assert.Equal(new[] { "1", "2" }, run.Texts("RankingRank"));
        Assert.Empty(run.Texts("NoResult"));
    }

    [Fact]
    public void RankingsShowNoResultWhenNoReplyComesIn30Seconds()
    {
        GameRun run = GameRun.ExistingPlayer();
        // An entry with only a score makes the reply fail, so no list ever arrives.
        run.Edit(db => db["LeaderboardGlobal"] = new JsonArray(new JsonObject { ["EScore"] = 5 }));
        // The failed reply throws in the game's scripts, which this run is set to allow.
        run.ScriptsMayThrow = true;
        run.Play("wait 4\ntap BoardOK\ntap RankingButton\nwait 29\nscreen\nwait 1\n");
        // The no-result text is still absent at 29 s and appears once 30 s have passed.
        Assert.DoesNotContain("[NoResult]", run.Output.Split("> wait 1")[0]);
        Assert.Equal(new[] { "目前沒有排行資料" }, run.Texts("NoResult"));
    }

    /// <summary>
    /// Builds a complete board record from a name and a score, reusing the name for the login,
    /// nickname, UID and mail.
    /// </summary>
    private static JsonObject Entry(string name, long score)
    {
        return new JsonObject
        {
            ["EScore"] = score, ["EUpdateTime"] = "t", ["EMail"] = name + "@example.com",
            ["ELoginName"] = name, ["ENickName"] = name, ["EUID"] = name,
        };
    }
}

/// <summary>
/// The mini game's items are counted on its objects, so it runs in the test process's game, in the
/// summon scene, which then goes back to the radar.
/// </summary>
[Collection("in-process game")]
public class MiniGameAgainTests
{
    public MiniGameAgainTests(InProcessGame game)
    {
    }

    [Fact]
    public void AgainRightAfterGameOverSpawnsAtTheUsualRate()
    {
        // The flag is set before the scene loads, so the summon scene starts the mini game instead
        // of a summon.
        MiniGame.isMiniGameOn = true;
        Host.LoadScene("SummonScene");
        // Again as soon as the round is over, while its next item is still to come.
        Assert.True(Host.RunUntil(() => GameObject.Find("MiniGameAgain") != null, 31));
        Assert.True(Host.Tap("MiniGameAgain"));
        // One item every 0.5 to 1.5 s, each living 10 s: about 10 on screen, not about 20.
        Host.Run(12);
        int items = 0;
        // The count runs inside the game through Host.Call; the LostItem components under MiniGame
        // are the items on screen.
        Host.Call(() => items = GameObject.Find("MiniGame").GetComponentsInChildren<LostItem>().Length);
        Assert.InRange(items, 1, 15);
        // Reloading the radar and running 1 s returns the shared game to the radar for the rest of
        // the collection.
        Host.LoadScene("RadarScene");
        Host.Run(1);
    }
}
