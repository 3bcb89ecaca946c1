/*
 * Covers start-up from the splash scene to the radar, the server status checks, the login consent
 * panel, the daily login reward, the order of the board's entries, and the HUD's bars and MP
 * recovery. Most tests seed the database or the player through Edit and EditPlayer, play a script,
 * and then read run.Texts, run.Player or the screen headers in run.Output. SoundTests instead
 * changes settings inside the in-process game through game.Do and checks the BGM and SE
 * AudioSource objects directly. It also holds a GameRun check that MP recovery stops at the
 * maximum.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>Start-up, the status gate, copyright consent, the daily reward, the board and the HUD.</summary>
public class StartUpTests
{
    private static string Scene(string screenHeader)
    {
        // A header reads like "== screen: LoginScene at 3.0 s", so splitting on spaces puts the
        // scene name at index 2.
        return screenHeader.Split(' ')[2];
    }

    [Fact]
    public void StartUpShowsTheSplashThenLoadsTheRadarWithAKeptHud()
    {
        GameRun run = new GameRun();
        // The splash is dumped at 1.5 s and the radar at 4.5 s. The scene-control tap then moves
        // on to the summon scene, and the HUD texts read at the end come from there.
        run.Play("wait 1.5\nscreen\nwait 3\nscreen\ntap SceneControl fromRadarToSummonScene\nwait 1\n");
        string[] screens = run.Output.Split('\n').Where(l => l.StartsWith("== screen:")).Select(Scene).ToArray();
        Assert.Equal(new[] { "SplashScene", "RadarScene", "SummonScene" }, screens);
        // The loading indicator must have reached 100% at some point in the output.
        Assert.Contains("  [TextIndicator] 100%", run.Output);
        Assert.Equal(new[] { "1000/1000" }, run.Texts("HPText"));
        Assert.Equal(new[] { "1000/1000" }, run.Texts("MPText"));
    }

    [Fact]
    public void MaintenanceShowsTheServersMessageAndAnOldVersionItsPanel()
    {
        GameRun run = GameRun.ExistingPlayer();
        // With Maintain set, the server's message is shown and the version panel is not.
        run.Edit(db => db["Config"]["EPlayActionTableConfig"]["Maintain"] = 1);
        run.Play("wait 4\n");
        Assert.Equal(new[] { "伺服器維護中，請稍後再試。" }, run.Texts("MaintainTitle"));
        Assert.Empty(run.Texts("VersionErrorText"));

        run.Edit(db =>
        {
            db["Config"]["EPlayActionTableConfig"]["Maintain"] = 0;
            // A server version one above the build's version_code marks the client as outdated.
            db["Config"]["EPlayActionTableConfig"]["Version"] = Version.version_code + 1;
        });
        run.Play("wait 4\n");
        Assert.Empty(run.Texts("MaintainTitle"));
        Assert.Single(run.Texts("VersionErrorText"));
    }

    [Fact]
    public void WithNobodySignedInTheLoginSceneAsksForConsent()
    {
        // A run built with null has nobody signed in, so it stops at the login scene.
        GameRun run = new GameRun(null);
        run.Play("wait 3\n");
        Assert.Equal(new[] { "確定" }, run.Texts("OKLabel"));
        Assert.Empty(run.Texts("CloseLabel"));

        run.Play("wait 3\ntap OK\n");
        Assert.Empty(run.Texts("CopyrightText"));

        run.Play("wait 3\ntap Cancel\nwait 5\n");
        Assert.Contains("Log: Application.Quit", run.Output);
        Assert.Contains("== screen: LoginScene at 3.0 s", run.Output);
    }

    [Fact]
    public void TheFirstStartOfADayGrantsTheDailyRewardOnce()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            // A last login one day ago with a streak of 1 makes this start day 2 of the streak.
            p["EPlayerInfo"]["ELastLoginTime"] = GameRun.Now - 86400;
            p["EPlayerInfo"]["EContiLoginDay"] = 1;
        });
        run.Play("wait 4\n");
        Assert.Equal(new[] { "連續第2天登入，獲得獎勵道具：" }, run.Texts("GetItemTitle"));
        Assert.Equal(new[] { "晶幣 x10" }, run.Texts("ItemCardText"));
        Assert.Equal(10, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);

        // A second start on the same day grants nothing more, and the coins stay at 10 and the
        // streak at 2.
        run.Play("wait 4\n");
        Assert.Empty(run.Texts("GetItemTitle"));
        Assert.Equal(10, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
        Assert.Equal(2, (int)run.Player["EPlayerInfo"]["EContiLoginDay"]);
    }

    [Fact]
    public void TheBoardShowsActiveEntriesSystemOnesFirst()
    {
        GameRun run = GameRun.ExistingPlayer();
        // Month % 12 + 1 is the next month, with December wrapping to January, so an entry that
        // starts then is not yet active.
        int otherMonth = DateTime.UtcNow.AddHours(8).Month % 12 + 1;
        run.Edit(db =>
        {
            JsonObject boards = db["Config"]["EBoardTableConfig"].AsObject();
            // Each copy goes through JSON text so that it is a separate node, because a node that
            // already has a parent cannot be added under another.
            JsonNode general = JsonNode.Parse(boards["EBoard000002"].ToJsonString());
            general["ETitle"] = "早期公告";
            boards["EBoard000000"] = general;
            JsonNode hidden = JsonNode.Parse(boards["EBoard000001"].ToJsonString());
            hidden["ETitle"] = "過期公告";
            hidden["EBoardStartMonth"] = otherMonth.ToString();
            boards["EBoard000003"] = hidden;
        });
        run.Play("wait 4\n");
        // The system entry comes first, and the copy keyed EBoard000000 comes before EBoard000002.
        // The copy with the other start month is absent.
        Assert.Equal(new[] { "系統公告", "早期公告", "一般公告" }, run.Texts("BoardItemTitle"));
    }

    [Fact]
    public void TheHudShowsTheBarsAndCoinsAndMpComesBackEvery30Seconds()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerCondition"]["EMP"] = 900;
            p["EPlayerCondition"]["EMPLastUpateTime"] = GameRun.Now;
            p["ECrystalWallet"]["ECrystalCoin"] = 25;
        });
        // The first dump shows MP at 900 at start, and after 30 s one recovery has added 10.
        run.Play("wait 4\nscreen\nwait 30\n");
        Assert.Contains("  [MPText] 900/1000", run.Output);
        Assert.Equal(new[] { "910/1000" }, run.Texts("MPText"));
        Assert.Equal(new[] { "1000/1000" }, run.Texts("HPText"));
        Assert.Equal(new[] { "25" }, run.Texts("CoinText"));
    }
}

/// <summary>Sound: the BGM and SE follow the player's settings.</summary>
[Collection("in-process game")]
public class SoundTests
{
    private readonly InProcessGame game;

    public SoundTests(InProcessGame game)
    {
        this.game = game;
    }

    [Fact]
    public void BgmAndSeFollowThePlaySetting()
    {
        AudioSource bgm = GameObject.Find("BGM").GetComponent<AudioSource>();
        AudioSource se = GameObject.Find("SE").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);

        // Turning BGM off must stop the BGM source at once, and turning it on again must restart
        // it.
        game.Do(() => MainDatabase.getInstance().getEPlaySettingController().update_EBGMSound(0));
        Assert.False(bgm.isPlaying);
        game.Do(() => MainDatabase.getInstance().getEPlaySettingController().update_EBGMSound(1));
        Assert.True(bgm.isPlaying);

        // With sound effects off, playing a button clip must leave the SE source silent.
        game.Do(() => MainDatabase.getInstance().getEPlaySettingController().update_EAudioSound(0));
        game.Do(() => SEControl.Play(Resources.Load<AudioClip>(SEControl.buttonBigPath)));
        Assert.False(se.isPlaying);
        game.Do(() => MainDatabase.getInstance().getEPlaySettingController().update_EAudioSound(1));
        game.Do(() => SEControl.Play(Resources.Load<AudioClip>(SEControl.buttonBigPath)));
        Assert.True(se.isPlaying);
        // The last setting is also written to the player file.
        Assert.Equal(1, (int)game.Files.Player["EPlaySetting"]["EAudioSound"]);
    }
    [Fact]
    public void MpThatFillsAndDropsBeforeTheNextRecoveryComesBackOnceEvery30Seconds()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerCondition"]["EMP"] = 990;
            p["EPlayerCondition"]["EMPLastUpateTime"] = GameRun.Now;
            p["EPlayerItemPackage"]["EItem00004"] = 1;
        });
        // MP is full after 30 s, with the next recovery still due; the charm then raises the max.
        run.Play("wait 4\ntap BoardOK\nwait 31\ntap ItemButton\ntap EItem00004 OnUseClick\nwait 32\n");
        // Recoveries fall at 30 and 60 s. The first fills 990 up to the 1000 maximum, the charm
        // then raises the maximum to 1600, and the second adds only 10, giving 1010.
        Assert.Equal(new[] { "1010/1600" }, run.Texts("MPText"));
    }
}
