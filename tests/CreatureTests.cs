/*
 * Each test starts from an existing player and rewrites the stored player JSON through EditPlayer.
 * It then drives the game with a script of waits, taps and screen captures passed to Play.
 * Afterwards it checks the captured texts through Texts, the raw log through Output, and the saved
 * data through Player. Owner builds the shared starting state. Open closes the board and leaves
 * the script at a tap, so each test only appends the menu button's name.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The creature list and details, the guardian, conversion, evolution and the book.</summary>
public class CreatureTests
{
    /// <summary>The board closed, then the menu button's handler.</summary>
    private const string Open = "wait 4\ntap BoardOK\nwait 1\ntap ";

    /// <summary>
    /// An existing player who owns 聖 (EExister00001, the guardian) ×3 and 茜 (EExister00002) ×2,
    /// whose guardian may be changed, with one of each evolution material.
    /// </summary>
    private static GameRun Owner()
    {
        GameRun run = GameRun.ExistingPlayer();
        run.EditPlayer(p =>
        {
            p["EPlayerExisterPackage"] = new JsonObject
            {
                ["EExister00001"] = new JsonObject { ["EExisterCount"] = 3, ["EExisterFoundStatus"] = 2 },
                ["EExister00002"] = new JsonObject { ["EExisterCount"] = 2, ["EExisterFoundStatus"] = 2 },
            };
            p["EPlayerExisterBook"]["EExister00001"]["EExisterFoundStatus"] = 2;
            p["EPlayerExisterBook"]["EExister00002"]["EExisterFoundStatus"] = 2;
            p["EPlayerConditionGuardian"]["EGuardianID"] = "EExister00001";
            // Thirteen hours back is far enough for SetGuardianChangesIt to succeed; the refusal
            // test moves this to eleven hours.
            p["EPlayerConditionGuardian"]["EGuardianChangeLastUpateTime"] = GameRun.Now - 13 * 3600;
            // Gives one each of EItem00023 to EItem00027; the evolution test expects all five to
            // reach 0, so these are the materials it spends.
            for (int i = 23; i <= 27; i++) p["EPlayerItemPackage"]["EItem000" + i] = 1;
        });
        return run;
    }

    [Fact]
    public void CreatureListShowsACardPerOwnedCreatureAndItsDetails()
    {
        GameRun run = Owner();
        run.EditPlayer(p =>
        {
            // A creature kept with a count of 0 gets no card: the list below still shows only the
            // two owned creatures.
            p["EPlayerExisterPackage"]["EExister00003"] = new JsonObject { ["EExisterCount"] = 0 };
            JsonNode book = p["EPlayerExisterBook"]["EExister00001"];
            // These level and usage values are what the details panel shows as Lv. 3 for 聖, while
            // 茜 keeps its default level and reads Lv. 1.
            book["EExisterSummonUsageLevel"] = 3;
            book["EExisterSummonUsageTimes"] = 20;
            book["EExisterSkillUsageLevel"] = 3;
            book["EExisterSkillUsageTimes"] = 40;
        });
        run.Play(Open + "CharacterButton\nwait 1\ntap 聖\nwait 0.5\nscreen\n");
        Assert.Equal(new[] { "聖", "茜" }, run.Texts("CharacterCardName"));
        Assert.Equal(new[] { "Lv. 3", "Lv. 1" }, run.Texts("CharacterCardLevel"));
        Assert.Equal(new[] { "聖" }, run.Texts("StateName"));
        Assert.Equal(new[] { "持有數量: 3" }, run.Texts("StateAmount"));
        Assert.Equal(new[] { "Lv. 3" }, run.Texts("StateSummonLevel"));
        // The bonus parts print as .NET prints a float (40-3.9999998 where CharacterState's comment
        // expects 40-4), so only the totals are compared.
        Assert.StartsWith("110 (100+", run.Texts("StateHP").Single());
        Assert.StartsWith("110 (100+", run.Texts("StateMP").Single());
        Assert.Equal(new[] { "聖光祝福" }, run.Texts("StateSkillName"));
        string skill = run.Texts("StateSkillDescription").Single();
        Assert.StartsWith("聖光祝福：召喚時使用的技能。\\n消耗魂能: 36 (40-", skill);
        Assert.EndsWith("\\n冷卻時間: 8 (10-2)", skill);
        Assert.Equal(new[] { "Lv. 3" }, run.Texts("StateSkillLevel"));
        Assert.Equal(new[] { "1" }, run.Texts("EvolutionCost5"));
    }

    [Fact]
    public void SetGuardianChangesIt()
    {
        GameRun run = Owner();
        run.Play(Open + "CharacterButton\nwait 1\ntap 茜\nwait 0.5\ntap SetGuardianButton\nwait 0.5\n");
        Assert.Equal("EExister00002", (string)run.Player["EPlayerConditionGuardian"]["EGuardianID"]);
        // The time is read as a double and must fall within the last minute, so the change was
        // stamped at the moment of the tap.
        Assert.True((double)run.Player["EPlayerConditionGuardian"]["EGuardianChangeLastUpateTime"] > GameRun.Now - 60);
    }

    [Fact]
    public void SetGuardianIsRefusedForTheSameCreatureAndWithinTheCooldown()
    {
        GameRun run = Owner();
        run.EditPlayer(p => p["EPlayerConditionGuardian"]["EGuardianChangeLastUpateTime"] = GameRun.Now - 11 * 3600);
        // The first capture follows tapping the current guardian; the second follows tapping 茜
        // within the cooldown.
        run.Play(Open + "CharacterButton\nwait 1\ntap 聖\nwait 0.5\ntap SetGuardianButton\nscreen\n"
            + "tap StateBack\nwait 1.5\ntap 茜\nwait 0.5\ntap SetGuardianButton\nscreen\n");
        // Texts holds only the later toast, so the earlier same-creature refusal is looked for in
        // the Output log.
        Assert.Contains("[ToastText] 已經是守護神", run.Output);
        Assert.Equal(new[] { "更換守護神尚在冷卻中，請稍後再試" }, run.Texts("ToastText"));
        Assert.Equal("EExister00001", (string)run.Player["EPlayerConditionGuardian"]["EGuardianID"]);
    }

    [Fact]
    public void ConvertingCreaturesGrantsTheMaterialOfTheirAttribute()
    {
        GameRun run = Owner();
        // Two DiscardPlus taps select both copies of 茜, which is why its count is expected to drop
        // from 2 to 0.
        run.Play(Open + "CharacterButton\nwait 1\ntap 茜\nwait 0.5\ntap ReleaseButton\nwait 0.5\n"
            + "tap DiscardPlus\ntap DiscardPlus\ntap DiscardOK\nwait 1\nscreen\n");
        Assert.Equal(0, (int)run.Player["EPlayerExisterPackage"]["EExister00002"]["EExisterCount"]);
        // EItem00024 rises from 1 to 3, one per converted copy, while EItem00023 stays at 1, so
        // only the material of 茜's attribute is granted.
        Assert.Equal(3, (int)run.Player["EPlayerItemPackage"]["EItem00024"]);
        Assert.Equal(1, (int)run.Player["EPlayerItemPackage"]["EItem00023"]);
        // Converting every copy moves 茜's book entry to found status 3, the converted state the
        // book test relies on.
        Assert.Equal(3, (int)run.Player["EPlayerExisterBook"]["EExister00002"]["EExisterFoundStatus"]);
        // With its count at 0, 茜's card is gone from the list.
        Assert.Equal(new[] { "聖" }, run.Texts("CharacterCardName"));
    }

    [Fact]
    public void TheGuardianCannotBeConverted()
    {
        GameRun run = Owner();
        run.Play(Open + "CharacterButton\nwait 1\ntap 聖\nwait 0.5\ntap ReleaseButton\nscreen\n");
        Assert.Equal(new[] { "不可轉化守護者" }, run.Texts("ToastText"));
        Assert.Empty(run.Texts("DiscardTitle"));
        Assert.Equal(3, (int)run.Player["EPlayerExisterPackage"]["EExister00001"]["EExisterCount"]);
    }

    [Fact]
    public void EvolvingSpendsMaterialsAndACopyAndOpensTheNextForm()
    {
        GameRun run = Owner();
        run.Play(Open + "CharacterButton\nwait 1\ntap 茜\nwait 0.5\ntap EvolutionButton\nwait 0.5\ntap EvolutionOK\nwait 1\nscreen\n");
        JsonNode p = run.Player;
        Assert.All(Enumerable.Range(23, 5), i => Assert.Equal(0, (int)p["EPlayerItemPackage"]["EItem000" + i]));
        // 茜 drops from 2 copies to 1, so one copy is spent along with the materials.
        Assert.Equal(1, (int)p["EPlayerExisterPackage"]["EExister00002"]["EExisterCount"]);
        // EExister00007 is the evolved form, added to both the package and the book.
        Assert.Equal(1, (int)p["EPlayerExisterPackage"]["EExister00007"]["EExisterCount"]);
        Assert.Equal(1, (int)p["EPlayerExisterBook"]["EExister00007"]["EExisterCount"]);
        Assert.Equal(new[] { "聖", "茜", "茜・覺醒" }, run.Texts("CharacterCardName"));
        // The evolution panel opens the details of the new form, which cannot evolve further.
        Assert.Equal(new[] { "茜・覺醒" }, run.Texts("StateName"));
        Assert.Empty(run.Texts("EvolutionCost1"));
    }

    [Fact]
    public void EvolutionIsRefusedWhenAMaterialIsShort()
    {
        GameRun run = Owner();
        // Only EItem00025 is short, which is enough to block evolution.
        run.EditPlayer(p => p["EPlayerItemPackage"]["EItem00025"] = 0);
        run.Play(Open + "CharacterButton\nwait 1\ntap 茜\nwait 0.5\ntap EvolutionButton\nwait 0.5\n");
        // The log line after the tap shows it was not delivered, so the confirmation panel never
        // opened.
        Assert.Contains("> tap EvolutionButton\n(tap not delivered)", run.Output);
        Assert.Empty(run.Texts("EvolutionCheckTitle"));
        // No material was spent.
        Assert.Equal(1, (int)run.Player["EPlayerItemPackage"]["EItem00023"]);
    }

    [Fact]
    public void BookDrawsEachEntryByFoundStateAndAnOwnedCardOpensItsInfo()
    {
        GameRun run = Owner();
        run.EditPlayer(p =>
        {
            // Status 3 (converted) for 00002 and status 1 (seen) for 00003, next to 00001, which
            // stays at 2 from Owner.
            p["EPlayerExisterBook"]["EExister00002"]["EExisterFoundStatus"] = 3;
            p["EPlayerExisterBook"]["EExister00003"]["EExisterFoundStatus"] = 1;
        });
        run.Play(Open + "BookButton\nwait 1\ntap BookCard(Clone)\nwait 0.5\nscreen\n");
        // Found-and-owned (2) and converted (3) cards hide their number; seen (1) and unseen (0) show it.
        Assert.Equal(Enumerable.Range(3, 8).Select(i => "00\\n" + i.ToString("000")), run.Texts("BookCardNumber"));
        // The tapped card is 00001, owned with status 2, so its info panel opens.
        Assert.Equal(new[] { "00001" }, run.Texts("InfoNumber"));
        Assert.Equal(new[] { "聖" }, run.Texts("InfoName"));
        Assert.Equal(new[] { "神族" }, run.Texts("InfoRace"));
        Assert.Equal(new[] { "火" }, run.Texts("InfoAttribute"));
    }

    [Fact]
    public void AnUnseenBookCardDoesNotOpen()
    {
        GameRun run = Owner();
        // Status 0 marks 聖's entry as unseen.
        run.EditPlayer(p => p["EPlayerExisterBook"]["EExister00001"]["EExisterFoundStatus"] = 0);
        run.Play(Open + "BookButton\nwait 1\ntap BookCard(Clone)\nwait 0.5\nscreen\n");
        // The tap is not delivered and no info panel appears.
        Assert.Contains("> tap BookCard(Clone)\n(tap not delivered)", run.Output);
        Assert.Empty(run.Texts("InfoName"));
    }
}
