/*
 * Drives a GameRun through scripts of waits, taps, typed text and touches, then checks the printed
 * screens and the player and database JSON it leaves behind. Screens turns the output of a Play
 * into one entry per screen command, in order, so each index in a test matches the position of a
 * screen line in its script. Story is a shared script prefix that reaches the guardian choice, and
 * tests append their own steps to it. EditPlayer and Edit run between Plays, so a change made
 * there is in place when the next Play starts.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The new-player tutorial.</summary>
public class TutorialTests
{
    /// <summary>The story's two lines (each typed in about 3 s), to the guardian choice.</summary>
    private const string Story = "wait 6\ntap DialogBox\nwait 3\n";

    /// <summary>The screens the last Play printed, each with the log that follows it.</summary>
    private static string[] Screens(GameRun run)
    {
        // Text before the first marker is dropped by Skip(1). Each entry begins with what followed
        // the marker, for example " SummonScene", which is why the StartsWith checks keep a
        // leading space.
        return run.Output.Split("== screen:").Skip(1).ToArray();
    }

    [Fact]
    public void TheTutorialRunsFromTheStoryThroughTheGuidedSummonToItsEnd()
    {
        // This script has eight screen commands, so its assertions index screens[0] to screens[7].
        GameRun run = new GameRun();
        // A new player who left at the story with 30 HP, too little for a tap (50), and a guardian
        // whose own capacity is 200: the guided summon refills HP and needs only 100.
        run.Play("wait 4\n");
        run.EditPlayer(p => p["EPlayerCondition"]["EHP"] = 30);
        // This changes the guardian's own capacity in the shared config rather than on the player,
        // so it applies when that guardian is summoned.
        run.Edit(db => db["Config"]["EExisterTableConfig"]["EExister00002"]["SummonCapacity"] = 200);
        run.Play("""
            wait 3.5
            # dropped: the first line is still typing
            tap DialogBox
            wait 2.5
            screen
            tap DialogBox
            wait 3
            tap EExister00002
            wait 2
            tap GuardianConfirm
            wait 2
            type NameInput Ann
            tap NameConfirm
            wait 2
            screen
            tap GoOnGuide
            wait 1
            tap DialogBox
            wait 5
            tap GuardianMask
            wait 3
            screen
            touch "CRYSTAL_MODE_TYPE_EEXISTER_2(Clone)"
            wait 3
            tap DialogBox
            wait 2
            tap DialogBox
            wait 2
            tap DialogBox
            wait 2
            screen
            tap DialogBox
            tap ExitButton
            tap TargetButton
            wait 0.1
            screen
            # two taps on the red zone: 60 energy each
            wait 1.2
            tap TargetButton
            wait 1
            tap TargetButton
            wait 2
            screen
            tap ResultOK
            wait 1
            screen
            tap DialogBox
            wait 12
            tap BoardOK
            touch 3
            wait 0.1
            screen

            """);
        string[] screens = Screens(run);
        Assert.Contains("[DialogText] 遠古時期，人們與「存在」合作共榮萬物興盛，而現在人們活於「表世界，「存在」僅生活於「裡世界」無法互相感應。為了重回盛世，「存在」將與人們合作修補天柱地維，重現繁景。\n  [NextText] ▼", screens[0]);
        Assert.Contains("[DialogText] 你好，Ann \\n是否要跳過新手教學？", screens[1]);
        Assert.Contains("[GoOnLabel] 繼續教學", screens[1]);
        Assert.Contains("[DialogText] 點擊「存在」之靈的水晶，進入裡世界召喚「存在」。", screens[2]);
        Assert.StartsWith(" SummonScene", screens[3]);
        Assert.Contains("[DialogText] 現在，來試試看召喚「存在」吧！", screens[3]);
        // This screen comes after the three dialog taps, and it is also where the ExitButton tap
        // prints its refusal, checked two lines below.
        Assert.Contains("[TimerText] 89.90", screens[3]);
        // The exit is blocked during the tutorial; HP short for a tap is refilled.
        Assert.Contains("有其他畫面占用", screens[3]);
        Assert.Contains("[ToastText] 願力不夠了喔，因為是教學模式所以我幫你恢復吧", screens[4]);
        Assert.Contains("[HPText] 1000/1000", screens[4]);
        // Exp and GP are 0 here, and the saved totals checked at the end of the test are also 0.
        Assert.Contains("[Result] 召喚成功\n  [ResultName] 茜\n  [ResultExp] 0\n  [ResultGP] 0", screens[5]);
        Assert.StartsWith(" RadarScene", screens[6]);
        Assert.Contains("[DialogText] 新手教學已經全部結束了，盡情享受", screens[6]);
        // The radar has crystals of its own again (asleep), and the guide is gone.
        Assert.Contains("[ToastText] 請先點選左上角守護者圖像將水晶喚醒", screens[7]);
        Assert.DoesNotContain("[DialogText]", screens[7]);

        // After the run, the player keeps the chosen nickname and guardian, is no longer marked as
        // new, and has one copy of the guardian in the package and in the guardian collection.
        JsonNode p = run.Player;
        Assert.Equal(0, (int)p["EPlayerInfo"]["EPlayerIsNewer"]);
        Assert.Equal("Ann", (string)p["EPlayerInfo"]["ENickName"]);
        Assert.Equal("EExister00002", (string)p["EPlayerConditionGuardian"]["EGuardianID"]);
        Assert.Equal(1, (int)run.Database["Collection"]["EExisterGuardian"]["EExister00002"]);
        Assert.Equal(1, (int)p["EPlayerExisterPackage"]["EExister00002"]["EExisterCount"]);
        Assert.Equal(0, (int)p["EPlayerCondition"]["EExp"]);
        Assert.Equal(0, (int)p["EGamePoint"]["EGamePointTotal"]);
    }

    [Fact]
    public void ConfirmWithoutAGuardianOrANicknameIsRefused()
    {
        GameRun run = new GameRun();
        // screens[0] is a confirm with no guardian selected, and screens[1] is a name confirm with
        // nothing typed in NameInput.
        run.Play(Story + "tap GuardianConfirm\nwait 0.1\nscreen\ntap EExister00001\nwait 2\ntap GuardianConfirm\nwait 2\ntap NameConfirm\nwait 0.1\nscreen\n");
        string[] screens = Screens(run);
        Assert.Contains("[ToastText] 請選擇一位守護者", screens[0]);
        Assert.Contains("[GuardianConfirmLabel] 確定", screens[0]);
        Assert.Contains("[ToastText] 請輸入暱稱", screens[1]);
        Assert.Contains("[NameConfirmLabel] 確定", screens[1]);
        // Because both confirms were refused, the nickname is still the default the run starts
        // with.
        Assert.Equal("Tester", (string)run.Player["EPlayerInfo"]["ENickName"]);
    }

    [Fact]
    public void SkipGrantsTheGuardianAndEndsTheTutorialSoTheNextDayStartsWithTheDailyReward()
    {
        GameRun run = new GameRun();
        run.Play(Story + "tap EExister00001\nwait 2\ntap GuardianConfirm\nwait 2\ntype NameInput Bo\ntap NameConfirm\nwait 2\n"
            + "tap SkipGuide\nwait 3\nscreen\ntap DialogBox\nwait 1\n");
        Assert.Contains("[DialogText] 新手教學已經全部結束了，盡情享受", Screens(run)[0]);
        // Once the closing dialog is tapped, no DialogText is left on screen.
        Assert.Empty(run.Texts("DialogText"));
        JsonNode p = run.Player;
        Assert.Equal(0, (int)p["EPlayerInfo"]["EPlayerIsNewer"]);
        Assert.Equal("EExister00001", (string)p["EPlayerConditionGuardian"]["EGuardianID"]);
        Assert.Equal(1, (int)p["EPlayerExisterPackage"]["EExister00001"]["EExisterCount"]);
        Assert.Equal(1, (int)p["EPlayerExisterBook"]["EExister00001"]["EExisterCount"]);

        // Setting the last login to exactly one day (86400 s) before Now makes the next start
        // count as a second consecutive day.
        run.EditPlayer(p => p["EPlayerInfo"]["ELastLoginTime"] = GameRun.Now - 86400);
        run.Play("wait 4\n");
        Assert.Equal(new[] { "連續第2天登入，獲得獎勵道具：" }, run.Texts("GetItemTitle"));
        // Because the tutorial has ended, the day-two start shows only the reward and no tutorial
        // dialog.
        Assert.Empty(run.Texts("DialogText"));
    }
}
