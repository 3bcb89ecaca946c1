/*
 * Drives the game through scripted input and checks the printed screens and the saved player data
 * for the menu panels, the back key, the radar's ad button and the ad test screen. Each test
 * builds a GameRun and plays a newline-separated script of waits, taps, key presses and screen
 * dumps. Screens then splits the output so that screens[i] is the i-th dump in script order. The
 * ad test class drives the in-process game through Host instead, and clears its ad result and
 * reloads the radar so that later tests in that collection start from the radar.
 */
using System.Linq;
using Stubs;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The menu panels, the back key, the quit panel, the radar's ad, the copyright in the radar and the ad test screen.</summary>
public class MenuTests
{
    /// <summary>The screens the last Play printed, each with the log that follows it.</summary>
    private static string[] Screens(GameRun run)
    {
        // Skip(1) drops the log printed before the first header, so index 0 is the first screen
        // command. Each entry runs up to the next header, so it also holds the log of the steps
        // that follow that dump.
        return run.Output.Split("== screen:").Skip(1).ToArray();
    }

    [Fact]
    public void MenuButtonsToggleTheirPanelsExceptBehindADialogOrInTheTutorial()
    {
        GameRun run = GameRun.ExistingPlayer();
        // The first WorldMapButton tap comes while the board is up and must do nothing. Escape
        // closes the board, so the second tap opens the map. MissionButton then swaps the map for
        // the mission panel, and the final tap closes it again.
        run.Play("wait 4\ntap WorldMapButton\nscreen\nkey Escape\ntap WorldMapButton\nscreen\n"
            + "tap MissionButton\nwait 1\nscreen\ntap MissionButton\n", 1);
        string[] screens = Screens(run);
        Assert.Contains("[BoardItemTitle]", screens[0]);
        Assert.DoesNotContain("[MapTitle]", screens[0]);
        Assert.Contains("[MapTitle] 地圖", screens[1]);
        Assert.Contains("[MissionTitle] 任務", screens[2]);
        Assert.DoesNotContain("[MapTitle]", screens[2]);
        // Texts reads what is left once the script ends, so the last MissionButton tap must have
        // toggled the panel shut.
        Assert.Empty(run.Texts("MissionTitle"));

        // A new player is still in the tutorial, where the setting button must not open its panel.
        GameRun newPlayer = new GameRun();
        newPlayer.Play("wait 4\ntap SettingButton\n");
        Assert.Empty(newPlayer.Texts("SettingTitle"));
    }

    [Fact]
    public void BackKeyClosesOneLayerAtATimeInItsOrderThenOffersTheQuitPanel()
    {
        GameRun run = GameRun.ExistingPlayer();
        // The first Escape closes the board. Each Escape after a screen dump removes the most
        // recently opened layer. When nothing is left open, Escape brings up the quit panel, and
        // the WorldMapButton tap behind it must be ignored.
        run.Play("wait 4\nkey Escape\ntap MissionButton\ntap NewsButton\nscreen\nkey Escape\nwait 1\nscreen\n"
            + "key Escape\nwait 1\ntap SettingButton\nkey Escape\nwait 1\nscreen\n"
            + "key Escape\nwait 1\nkey Escape\ntap WorldMapButton\nscreen\nkey Escape\nscreen\nkey Escape\ntap QuitGameOK\n");
        string[] screens = Screens(run);
        // The mission panel goes before the board opened after it.
        Assert.Contains("[MissionTitle]", screens[0]);
        Assert.Contains("[BoardItemTitle]", screens[0]);
        Assert.DoesNotContain("[MissionTitle]", screens[1]);
        Assert.Contains("[BoardItemTitle]", screens[1]);
        // The copyright panel goes before the setting panel that holds it.
        Assert.DoesNotContain("[BoardItemTitle]", screens[2]);
        Assert.DoesNotContain("[CopyrightText]", screens[2]);
        Assert.Contains("[SettingTitle] 設定", screens[2]);
        // With nothing open: the quit panel, which blocks the menu; a second Escape closes it.
        Assert.DoesNotContain("[SettingTitle]", screens[3]);
        Assert.Contains("[QuitGameText]", screens[3]);
        Assert.DoesNotContain("[MapTitle]", screens[3]);
        Assert.DoesNotContain("[QuitGameText]", screens[4]);
        // screens[4] runs to the end of the output, so it also holds the log of the QuitGameOK tap
        // that follows it.
        Assert.Contains("Application.Quit", screens[4]);
    }

    [Fact]
    public void CopyrightPanelInTheRadarShowsOnlyClose()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Play("wait 4\nkey Escape\ntap SettingButton\nscreen\ntap CopyrightClose\n");
        string[] screens = Screens(run);
        Assert.Contains("[CloseLabel] 關閉", screens[0]);
        Assert.DoesNotContain("[OKLabel]", screens[0]);
        Assert.DoesNotContain("[CancelLabel]", screens[0]);
        Assert.Empty(run.Texts("CopyrightText"));
        Assert.Equal(new[] { "設定" }, run.Texts("SettingTitle"));
    }

    [Fact]
    public void RadarAdGrantsCoinsAndHidesTheButtonUntilTheIntervalHasPassed()
    {
        GameRun run = GameRun.ExistingPlayer();
        // Going to the summon scene and back gives a freshly loaded radar, so the button's
        // visibility is checked there rather than on the radar where the ad was watched.
        const string roundTrip = "tap SceneControl fromRadarToSummonScene\nwait 1\ntap SceneControl fromSummonToRadarScene\n";
        run.Play("wait 4\nkey Escape\ntap ADButton\nwait 1\nscreen\ntap GetItemOK\n" + roundTrip, 1);
        string[] screens = Screens(run);
        // The player starts this run with 0 coins, so the 10-coin reward makes both the item card
        // and the HUD coin text read 10.
        Assert.Contains("[ItemCardText] 晶幣 x 10", screens[0]);
        Assert.Contains("[CoinText] 10", screens[0]);
        Assert.DoesNotContain("[ADButtonLabel]", screens[0]);
        Assert.Empty(run.Texts("ADButtonLabel"));
        Assert.Equal(10, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
        Assert.Equal(1, (int)run.Player["EADInfo"]["EADClick_RadarTotalCount"]);

        // Backdating the last radar ad click by 721 s puts it just over 720 s ago, and the
        // reloaded radar must then show the button again.
        run.EditPlayer(p => p["EADInfo"]["EADClick_RadarTimeI"] = GameRun.Now - 721);
        run.Play("wait 4\n" + roundTrip, 1);
        Assert.Equal(new[] { "看廣告" }, run.Texts("ADButtonLabel"));
    }

    [Theory]
    [InlineData("Failed", "下載廣告失敗，請確認網路連線狀態")]
    [InlineData("Skipped", "下載廣告失敗，請確認網路連線狀態")]
    [InlineData("NotReady", "廣告尚未準備好or已達到單日觀看上限")]
    public void RadarAdNotFinishedShowsItsToastAndGrantsNothing(string result, string toast)
    {
        GameRun run = GameRun.ExistingPlayer();
        // GAME_AD_RESULT sets the outcome the ad reports. Skipped gets the same toast as Failed,
        // and none of the three outcomes pays out.
        run.Settings["GAME_AD_RESULT"] = result;
        run.Play("wait 4\nkey Escape\ntap ADButton\nwait 0.2\n", 0);
        Assert.Equal(new[] { toast }, run.Texts("ToastText"));
        Assert.Equal(new[] { "0" }, run.Texts("CoinText"));
        Assert.Equal(new[] { "看廣告" }, run.Texts("ADButtonLabel"));
    }
}

/// <summary>
/// Nothing in the game loads the ad test screen, so it runs in the test process's game, which then
/// goes back to the radar.
/// </summary>
[Collection("in-process game")]
public class AdTestScreenTests
{
    [Fact]
    public void AdTestScreenToastsEachResult()
    {
        // The ADTest scene is loaded directly. Each pass sets Advertisement.testResult before the
        // tap so that the ad reports that result, then runs 0.2 s so the toast can appear.
        Host.LoadScene("ADTest");
        foreach (string[] pair in new[] { new[] { "Finished", "finish" }, new[] { "Skipped", "skip" }, new[] { "Failed", "fail" },
                                          new[] { "NotReady", "廣告尚未準備好or已達到單日觀看上限" } })
        {
            Advertisement.testResult = pair[0];
            Host.Tap("ShowAdButton");
            Host.Run(0.2f);
            Assert.Contains("[ToastText] " + pair[1], Host.Texts());
        }
        // Clearing testResult and reloading the radar returns the shared game to the radar for the
        // other tests in the collection.
        Advertisement.testResult = null;
        Host.LoadScene("RadarScene");
        Host.Run(1);
    }
}
