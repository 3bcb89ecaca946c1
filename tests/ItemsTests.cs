/*
 * Plays the store, item bag, item use, game-point exchange and surprise draw in child processes.
 * Each test takes a returning player from GameRun.ExistingPlayer and edits the working database
 * before the start. It then feeds a tap script that begins with Start and checks the printed
 * screens, the toasts and the JSON the run leaves behind. Item reads one count from the player's
 * item package in that file. SkillTests instead uses the shared in-process game: it loads the
 * summon scene directly to call Item_Skill.UseSkill, then goes back to the radar scene for the
 * tests that follow.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>The store, the item bag, item use, the game-point exchange and the draw.</summary>
public class ItemsTests
{
    /// <summary>
    /// Every script opens with four seconds of loading and a tap on BoardOK.
    /// </summary>
    private const string Start = "wait 4\ntap BoardOK\n";
    /// <summary>
    /// The toast for a bag over its size, expected from both the store and the draw.
    /// </summary>
    private const string BagFull = "道具持有超過上限，請先整理道具或擴充背包";

    private static int Item(GameRun run, string id)
    {
        return (int)run.Player["EPlayerItemPackage"][id];
    }

    [Fact]
    public void StoreSellsItemsAndBagSpaceForCoins()
    {
        GameRun run = GameRun.ExistingPlayer();
        // 130 coins pays exactly for three of product 00001 at 10 each plus 100 for product 10000,
        // leaving 0.
        run.EditPlayer(p => p["ECrystalWallet"]["ECrystalCoin"] = 130);
        // Two BuyPlus taps raise the amount from 1 to 3; the store log below records 3 pieces for
        // 30.
        run.Play(Start + "tap StoreButton\nscreen\ntap EStoreProduct00001\ntap BuyPlus\ntap BuyPlus\ntap BuyOK\nwait 1\n"
            + "tap EStoreProduct10000\ntap BuyOK\n");
        Assert.Contains("  [StoreItemText] 願力藥水\n  [StoreItemCoin] 10\n  [StoreItemText] 魂能藥水", run.Output);
        Assert.Contains("[ToastText] 購買成功", run.Output);
        // 5 held plus 3 bought gives 8.
        Assert.Equal(8, Item(run, "EItem00001"));
        Assert.Equal(250, (int)run.Player["EPlayerCondition"]["EItemPackageSize"]);
        Assert.Equal(0, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
        var logs = run.Player["EStoreLog"].AsObject().Select(l => l.Value).ToList();
        Assert.Contains(logs, l => (string)l["EStoreProductID"] == "EStoreProduct00001" && (int)l["EStoreProductPcs"] == 3 && (int)l["EStoreProductPrice"] == 30);
        Assert.Contains(logs, l => (string)l["EStoreProductID"] == "EStoreProduct10000" && (int)l["EStoreProductPcs"] == 1);
    }

    [Fact]
    public void StoreRefusesAFullBagAndShortCoinsAndClampsTheAmount()
    {
        GameRun run = GameRun.ExistingPlayer();
        // A 10-slot bag makes the item purchase fail with BagFull. Two bag-space products at 100
        // each cost more than the 100 coins held.
        run.EditPlayer(p =>
        {
            p["ECrystalWallet"]["ECrystalCoin"] = 100;
            p["EPlayerCondition"]["EItemPackageSize"] = 10;
        });
        // Two BuyMinus taps after BuyPlus must stop at one piece and show 100. The held press then
        // raises the amount for 8 seconds, and it must stop at 9900.
        run.Play(Start + "tap Coin\ntap EStoreProduct00001\nscreen\n"
            + "tap EStoreProduct10000\ntap BuyPlus\ntap BuyOK\nscreen\ntap BuyMinus\ntap BuyMinus\nscreen\n"
            + "tap BuyItem ButtonPressed +\nwait 8\ntap BuyItem ButtonRelease\n");
        Assert.Contains("[ToastText] " + BagFull, run.Output);
        Assert.Contains("[ToastText] 晶幣不足無法購買", run.Output);
        Assert.Contains("[BuyCoin] 100\n", run.Output);
        Assert.Equal(new[] { "9900" }, run.Texts("BuyCoin"));
        Assert.Equal(100, (int)run.Player["ECrystalWallet"]["ECrystalCoin"]);
        Assert.Equal(10, (int)run.Player["EPlayerCondition"]["EItemPackageSize"]);
        // No purchase went through, so the store log node was never written.
        Assert.Null(run.Player["EStoreLog"]);
    }

    [Fact]
    public void BagListsItemsAndDiscardsAtMostWhatIsHeld()
    {
        GameRun run = GameRun.ExistingPlayer();
        // Two taps discard 2 of the 5 of EItem00001, leaving 3. Four taps on EItem00002, which is
        // held 3 times, stop at 3 and empty it.
        run.Play(Start + "tap ItemButton\nscreen\ntap EItem00002 OnDiscardClick\n"
            + "tap DiscardPlus\ntap DiscardPlus\ntap DiscardPlus\ntap DiscardPlus\ntap DiscardOK\nwait 1\n"
            + "tap EItem00001 OnDiscardClick\ntap DiscardPlus\ntap DiscardPlus\ntap DiscardOK\nwait 1\n");
        Assert.Contains("  [ItemBagName] 願力藥水\n  [ItemBagAmount] 5\n  [ItemBagName] 魂能藥水\n  [ItemBagAmount] 3\n", run.Output);
        Assert.Equal(0, Item(run, "EItem00002"));
        Assert.Equal(3, Item(run, "EItem00001"));
        // An emptied item leaves the list, so the first amount shown is EItem00001's 3.
        Assert.DoesNotContain("魂能藥水", run.Texts("ItemBagName"));
        Assert.Equal("3", run.Texts("ItemBagAmount")[0]);
    }

    [Fact]
    public void UsingItemsHealsBoostsUnlocksAndResetsTheGuardian()
    {
        GameRun run = GameRun.ExistingPlayer();
        // HP 500 leaves room to heal, and 2 unlock times leave room for one more.
        run.EditPlayer(p =>
        {
            p["EPlayerCondition"]["EHP"] = 500;
            p["EPlayerConditionUnlock"]["ECrystalUnlockTimes"] = 2;
        });
        run.Play(Start + "tap ItemButton\ntap EItem00001 OnUseClick\ntap EItem00003 OnUseClick\n"
            + "tap EItem00005 OnUseClick\ntap EItem00007 OnUseClick\nwait 1\n");
        JsonNode p2 = run.Player;
        // HP goes from 500 to 700 of 1600, and the use is counted in EHP_Usage under a 500 limit.
        Assert.Equal(700, (int)p2["EPlayerCondition"]["EHP"]);
        Assert.Equal(1, (int)p2["EPlayerConditionUsage"]["EHP_Usage"]);
        Assert.Equal(500, (int)p2["EPlayerConditionUsage"]["EHP_Limit"]);
        Assert.Equal(new[] { "700/1600" }, run.Texts("HPText"));
        Assert.Equal(3, (int)p2["EPlayerConditionUnlock"]["ECrystalUnlockTimes"]);
        // The guardian change time is reset to 0.
        Assert.Equal(0, (double)p2["EPlayerConditionGuardian"]["EGuardianChangeLastUpateTime"]);
        // EItem00001 and EItem00005 go from 5 to 4 after one use each; the other two end at 0.
        Assert.Equal(new[] { 4, 0, 4, 0 }, new[] { "EItem00001", "EItem00003", "EItem00005", "EItem00007" }.Select(id => Item(run, id)));
        Assert.Equal("4", run.Texts("ItemBagAmount")[0]);
    }

    [Fact]
    public void ItemUseIsRefusedAtFullHpAndMpWithABoostOnAtMaxChargesForADrawWithTheBagFullAndOutsideItsScene()
    {
        GameRun run = GameRun.ExistingPlayer();
        // Each setting stages one refusal: HP already at max with a use recorded just now, a
        // 10-slot bag for the draw item EItem90002, and EItem00008 used outside the summon scene.
        run.EditPlayer(p =>
        {
            p["EPlayerConditionUsage"]["EHP_Usage"] = 1;
            p["EPlayerConditionUsage"]["EHP_Limit"] = 500;
            p["EPlayerConditionUsage"]["EHP_UsageTime"] = GameRun.Now;
            p["EPlayerCondition"]["EHP"] = 1600;
            p["EPlayerCondition"]["EMaxHP"] = 1600;
            p["EPlayerItemPackage"]["EItem90002"] = 1;
            p["EPlayerCondition"]["EItemPackageSize"] = 10;
            p["EPlayerItemPackage"]["EItem00008"] = 1;
        });
        run.Play(Start + "tap ItemButton\ntap EItem00001 OnUseClick\ntap EItem00002 OnUseClick\n"
            + "tap EItem00003 OnUseClick\ntap EItem00005 OnUseClick\ntap EItem90002 OnUseClick\ntap EItem00008 OnUseClick\n");
        // All six counts stay unchanged, ECrystalUnlockTimes stays at 4, and BagFull is the only
        // toast.
        Assert.Equal(new[] { 5, 3, 1, 5, 1, 1 }, new[] { "EItem00001", "EItem00002", "EItem00003", "EItem00005", "EItem90002", "EItem00008" }.Select(id => Item(run, id)));
        Assert.Equal(new[] { "1600/1600" }, run.Texts("HPText"));
        Assert.Equal(4, (int)run.Player["EPlayerConditionUnlock"]["ECrystalUnlockTimes"]);
        Assert.Equal(new[] { BagFull }, run.Texts("ToastText"));
    }

    [Fact]
    public void SummonItemsAddTimeSlowThePointerAndTheDrainAndAreRefusedWhileTheirEffectRuns()
    {
        GameRun run = GameRun.ExistingPlayer();
        string[] ids = { "EItem00008", "EItem00009", "EItem00010", "EItem00011" };
        run.EditPlayer(p =>
        {
            // Each item starts at 2. The effect items are tapped twice, and each second tap must
            // be refused while the first effect runs, so every count ends at 1.
            foreach (string id in ids) p["EPlayerItemPackage"][id] = 2;
        });
        string effects = "tap EItem00009 OnUseClick\ntap EItem00010 OnUseClick\ntap EItem00011 OnUseClick\n";
        // The bag is opened inside the summon scene. The first screen shows the timer before any
        // item, and the second shows it after EItem00008.
        run.Play(Start + "tap SceneControl fromRadarToSummonScene\nwait 0.1\ntap ItemButton\nscreen\n"
            + "tap EItem00008 OnUseClick\nscreen\n" + effects + effects + "wait 0.8\ntap TargetButton\nwait 0.1\nscreen\nwait 10\n");
        // The text before the first marker lands at index 0, so screens[1] is the first printed
        // screen.
        string[] screens = run.Output.Split("== screen:");
        Assert.Contains("[TimerText] 59.87", screens[1]);
        // From 59.87 to 69.83: about ten seconds added, less the time that passed in between.
        Assert.Contains("[TimerText] 69.83", screens[2]);
        // At half speed the pointer is on orange (36 energy; at full speed on green, 12), and the
        // energy drains at half of 1 % a second.
        Assert.Contains("[ProcessText] 35%", screens[3]);
        // Ten more seconds at half of 1% a second take 35% down to 30%.
        Assert.Equal(new[] { "30%" }, run.Texts("ProcessText"));
        Assert.Equal(new[] { 1, 1, 1, 1 }, ids.Select(id => Item(run, id)));
        Assert.DoesNotContain("Exception:", run.Output);
    }

    [Fact]
    public void DrawFromAOneEntryTableGivesThatEntryAndFromAnUnknownTableNothing()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.Edit(db =>
        {
            // A table whose only key, 1, holds ESurpriseReward000005, so a draw from it can give
            // nothing else. EItem90001 is pointed at a table that does not exist.
            db["Config"]["ESurpriseRewardRandomTableConfig"]["ESurpriseRewardRandom000002"] = new JsonObject { ["1"] = "ESurpriseReward000005" };
            db["Config"]["EItemTableConfig"]["EItem90001"]["C_Draw"] = "ESurpriseRewardRandom999999";
            db["Config"]["EItemTableConfig"]["EItem90001"]["A_UseTime"] = 1;
            db["Player"][run.UID]["EPlayerItemPackage"]["EItem90001"] = 1;
            db["Player"][run.UID]["EPlayerItemPackage"]["EItem90002"] = 1;
        });
        run.Play(Start + "tap ItemButton\ntap EItem90001 OnUseClick\nscreen\ntap EItem90002 OnUseClick\n");
        // The unknown table fails with a toast and leaves EItem90001 at 1.
        Assert.Contains("[ToastText] 抽獎失敗", run.Output);
        Assert.Equal(1, Item(run, "EItem90001"));
        Assert.Equal(0, Item(run, "EItem90002"));
        // The draw through EItem90002 gives ESurpriseReward000005, shown as a card worth 30 that
        // is added to EGamePointTotal and logged.
        Assert.Equal(new[] { "徽章 x30" }, run.Texts("ItemCardText"));
        Assert.Equal(30, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
        Assert.NotNull(run.Player["ESurpriseRewardLog"]["ESurpriseReward000005"]);
    }

    [Fact]
    public void GamePointExchangeSpendsPointsGrantsTheItemAndCountsOnce()
    {
        GameRun run = GameRun.ExistingPlayer();
        // 50 points; the first reward costs 10, leaving 40, and adds 3 to the 5 of EItem00001.
        run.EditPlayer(p => p["EGamePoint"]["EGamePointTotal"] = 50);
        // Escape closes the panel, and it is opened again to check that its cards are not listed
        // twice.
        run.Play(Start + "tap GamePointButton\nscreen\ntap GamePointCard(Clone)\ntap GPBuyOK\nscreen\nwait 1\n"
            + "key Escape\nwait 1\ntap GamePointButton\n");
        Assert.Contains("[MedalAmount] 持有數量: 50", run.Output);
        Assert.Contains("[ToastText] 兌換成功", run.Output);
        Assert.Equal(40, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
        Assert.Equal(8, Item(run, "EItem00001"));
        Assert.Single(run.Player["EGamePointUseLog"]["EGamePointReward000001"].AsObject());
        // One use-log entry, and the global count under Collection/GPReward rises to 1.
        Assert.Equal(1, (int)run.Database["Collection"]["GPReward"]["GPRewardInfoCountCollection"]["GameSystem"]["EGamePointReward000001"]);

        // Closed and opened again in the same session: the panel's cards are its own.
        Assert.Equal(new[] { "魂能藥水", "驚喜禮盒" }, run.Texts("GPCardName"));
    }

    [Fact]
    public void GamePointConfirmTappedAgainWhileClosingBuysOnce()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p => p["EGamePoint"]["EGamePointTotal"] = 50);
        // A second GPBuyOK while the panel closes must not buy again: the points stay at 40 and
        // there is one log entry.
        run.Play(Start + "tap GamePointButton\ntap GamePointCard(Clone)\ntap GPBuyOK\ntap GPBuyOK\nwait 1\n");
        Assert.Equal(40, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
        Assert.Equal(8, Item(run, "EItem00001"));
        Assert.Single(run.Player["EGamePointUseLog"]["EGamePointReward000001"].AsObject());
    }

    [Fact]
    public void GamePointDrawRewardOpensADraw()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EGamePoint"]["EGamePointTotal"] = 50;
            // With rewards 1 and 2 already in the use log, only one card is listed. Buying it
            // takes 50 points to 30 and gives one EItem90002 and one surprise-reward log entry.
            p["EGamePointUseLog"] = JsonNode.Parse("{\"EGamePointReward000001\":{\"20180101000000000\":10},\"EGamePointReward000002\":{\"20180101000000001\":10}}");
        });
        run.Play(Start + "tap GamePointButton\ntap GamePointCard(Clone)\ntap GPBuyOK\nwait 1\n");
        Assert.Equal(new[] { "驚喜禮盒" }, run.Texts("GPCardName"));
        Assert.Equal(new[] { "獲得道具：" }, run.Texts("GetItemTitle"));
        Assert.Equal(30, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
        Assert.Equal(1, Item(run, "EItem90002"));
        Assert.Single(run.Player["ESurpriseRewardLog"].AsObject());
    }

    [Fact]
    public void GamePointExchangeIsRefusedWithoutPointsAndGreyedOutWhenTheQuotaIsGone()
    {
        GameRun run = GameRun.ExistingPlayer();
        // 5 points is below the price, so the only toast is the refusal.
        run.EditPlayer(p => p["EGamePoint"]["EGamePointTotal"] = 5);
        run.Play(Start + "tap GamePointButton\ntap GamePointCard(Clone)\n");
        Assert.Equal(new[] { "徽章不足，無法兌換" }, run.Texts("ToastText"));

        // For the second start the global count of reward 3 is set to 2 and rewards 1 and 2 are
        // logged. The remaining card is greyed out, the tap is not delivered, and the points stay
        // at 5.
        run.Edit(db => db["Collection"] = JsonNode.Parse("{\"GPReward\":{\"GPRewardInfoCountCollection\":{\"GameSystem\":{\"EGamePointReward000003\":2}}}}"));
        run.EditPlayer(p => p["EGamePointUseLog"] = JsonNode.Parse("{\"EGamePointReward000001\":{\"20180101000000000\":10},\"EGamePointReward000002\":{\"20180101000000001\":10}}"));
        run.Play(Start + "tap GamePointButton\ntap GamePointCard(Clone)\n");
        Assert.Contains("(tap not delivered)", run.Output);
        Assert.Equal(new[] { "商品已經兌換完畢!" }, run.Texts("GPCardStateText"));
        Assert.Equal(5, (int)run.Player["EGamePoint"]["EGamePointTotal"]);
    }
}

/// <summary>
/// Nothing calls Item_Skill.UseSkill (no skill button exists), so it runs in the test process's
/// game, in the summon scene, which then goes back to the radar.
/// </summary>
[Collection("in-process game")]
public class SkillTests
{
    private readonly InProcessGame game;

    public SkillTests(InProcessGame game)
    {
        this.game = game;
    }

    [Fact]
    public void SkillRaisesTheDifficultyOnceAndIsRefusedWithoutEnoughHpOrMp()
    {
        // UseSkill works on the summon scene's objects, such as SummonBarR, so that scene is
        // loaded first.
        Host.LoadScene("SummonScene");
        Host.Run(0.5f);
        ESkillConfig skill = MainDatabase.getInstance().getESkillConfig("ESkill00004");
        // The same call twice: the first returns true and raises the difficulty, the second
        // returns false, so the effect applies only once.
        Assert.True(game.Do(() => Item_Skill.UseSkill(skill, 0, 40)));
        Assert.False(game.Do(() => Item_Skill.UseSkill(skill, 0, 40)));
        float red = 0;
        // Read on the game's side through Host.Call; after one use the red bar's x scale is 0.15.
        Host.Call(() => red = GameObject.Find("SummonBarR").transform.localScale.x);
        Assert.Equal(0.15f, red);
        // A large second argument and then a large third one each give their own shortage toast.
        Assert.False(game.Do(() => Item_Skill.UseSkill(skill, 5000, 0)));
        Assert.False(game.Do(() => Item_Skill.UseSkill(skill, 0, 5000)));
        Assert.Contains("[ToastText] 願力不足", Host.Texts());
        Assert.Contains("[ToastText] 魂能不足", Host.Texts());
        // Returning to the radar scene leaves the shared game as the later tests expect it.
        Host.LoadScene("RadarScene");
        Host.Run(1);
    }

    [Fact]
    public void GamePointPanelDisabledAndEnabledAgainListsItsCardsOnce()
    {
        // The panel prefab is placed under Menu Canvas. Toggling it off and on must not add a
        // second set of cards.
        GameObject panel = game.Do(() => Object.Instantiate(Resources.Load<GameObject>("Prefabs/common/GamePoint/GamePointPanel"),
            GameObject.Find("Menu Canvas").transform, false));
        int cards = panel.GetComponentsInChildren<GamePointCard>().Length;
        game.Do(() => { panel.SetActive(false); panel.SetActive(true); });
        Assert.Equal(cards, panel.GetComponentsInChildren<GamePointCard>().Length);
        // Destroyed so the shared game's menu keeps no extra panel for later tests.
        game.Do(() => Object.Destroy(panel));
    }
}
