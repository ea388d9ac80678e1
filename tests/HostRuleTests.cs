using Xunit;

// The game's rules, driven through the host program: each test walks one path and checks what the
// game computed at every step.

public class SkillRuleTests
{
    [Fact]
    public void LevelProgress_BelowEndNoDialog_ExpCoveringTwoLevelsRaisesTwo_ClosingChecksTheNextLevel()
    {
        HostRun run = HostRun.Run("console addv EXP 4\nwait 1.3\nshow\nconsole addv EXP 41\nwait 2.7\nshow\n"
            + "tap SkillRiseCloseButton\ntap SkillRiseCloseButton\nwait 0.5\nshow\ntap NavCraft\nwait 0.6\ntap CraftItemBILLET\nwait 0.2\nshow");
        ShowBlock below = run.Show(0);
        Assert.Equal((4, 1, "4/10"), (below.Exp, below.Level, below.Text("ExpText")));
        Assert.Empty(below.Texts("SkillRiseLevel"));
        // 45 exp covers level 1 (end 10) and level 2 (end 40): a dialog for each, both applied.
        ShowBlock two = run.Show(1);
        Assert.Equal(new[] { "2", "3" }, two.Texts("SkillRiseLevel"));
        Assert.Equal(new[] { "+100", "+150" }, two.Texts("CoinsRewardText"));
        Assert.Equal(("New recipe", "CUT_SHORT_LOG"), (two.Text("CraftRewardText"), two.Text("RewardNodeCUT_SHORT_LOG/Label")));
        Assert.Equal((3, 45, 300, 2), (two.Level, two.Exp, two.Coins, two.Gems));
        Assert.Equal("3", two.Text("ExpLevelText"));
        // The counter reads against level 3's end (its count shows the level's start exp, 40).
        Assert.EndsWith("/100", two.Text("ExpText"));
        // 45 is short of level 3's end (100): closing raises no third dialog.
        ShowBlock closed = run.Show(2);
        Assert.Empty(closed.Texts("SkillRiseLevel"));
        Assert.Equal((3, 300), (closed.Level, closed.Coins));
        // The level-3 recipe is unlocked by the level change and can be selected.
        ShowBlock craft = run.Show(3);
        Assert.Equal(("x0", null), (craft.Text("CraftItemBILLET/Count"), craft.Text("CraftItemBILLET/LevelRequired")));
        Assert.Equal(("x4", "0/1"), (craft.Text("CraftResultCount"), craft.Text("CraftComponent0/Count")));
    }

    [Fact]
    public void LevelUp_DialogClosedBeforeTheNextLevelIsRaised_ClosingRaisesThatLevel_NoneSkipped()
    {
        // The level-2 dialog opens about 1.1 s after the exp lands; it is closed before exp 45
        // raises level 3 by itself, so the close raises it.
        HostRun run = HostRun.Run("console addv EXP 45\nwait 1.2\ntap SkillRiseCloseButton\nwait 1\nshow");
        ShowBlock s = run.Show();
        Assert.Equal((3, 45, 200), (s.Level, s.Exp, s.Coins));
        Assert.Equal(("3", "+150"), (s.Text("SkillRiseLevel"), s.Text("CoinsRewardText")));
    }
}

public class TradeRuleTests
{
    [Fact]
    public void SellCount_StaysWithinOneAndStock_KeptIfItFits_PriceIsCountTimesSpeciesPrice()
    {
        HostRun run = HostRun.Run("console putitem BRANCH PINE 7\nconsole putitem COAL 0 1\ntap NavSell\nwait 0.6\n"
            + "tap SellSlot0\nshow\ntap SellMinus\ntap SellMinus\ntap SellMinus\nshow\n"
            + "tap SellPlus\ntap SellPlus\ntap SellPlus\ntap SellPlus\ntap SellPlus\ntap SellPlus\ntap SellPlus\nshow\n"
            + "press SellMinus\nwait 1\nrelease SellMinus\nshow\ntap SellPlus\ntap SellPlus\ntap SellButton\nwait 0.2\nshow\n"
            + "tap SellButton\nwait 0.2\nshow\ntap SellSlot1\ntap SellPlus\nshow\ntap SellButton\nwait 0.2\nshow");
        // PINE branches are 3 coins each; the first count is half the stock (7 / 2 = 3). Minus
        // stops at 1, plus at the stock, a held minus at 1.
        string[][] counts = { new[] { "3x", "9" }, new[] { "1x", "3" }, new[] { "7x", "21" }, new[] { "1x", "3" }, new[] { "3x", "9" }, new[] { "1x", "3" } };
        for (int i = 0; i < counts.Length; i++)
            Assert.Equal(counts[i], new[] { run.Show(i).Text("SellCountText"), run.Show(i).Text("SellPriceText") });
        // 3 sold of 7: the count still fits the 4 left. 3 more: it does not fit the 1 left, so it
        // drops to half of that, at least 1.
        Assert.Equal((59, 4), (run.Show(4).Coins, run.Show(4).Stock("BRANCH", "PINE")));
        Assert.Equal((68, 1), (run.Show(5).Coins, run.Show(5).Stock("BRANCH", "PINE")));
        // A stock of one: the count is one and plus cannot pass it. Coal is 4 coins.
        Assert.Equal(new[] { "1x", "4" }, new[] { run.Show(6).Text("SellCountText"), run.Show(6).Text("SellPriceText") });
        ShowBlock empty = run.Show(7);
        Assert.Equal((72, 0), (empty.Coins, empty.Stock("COAL")));
        Assert.Equal(("1", null), (empty.Text("SellSlot0/Count"), empty.Text("SellSlot1/Count")));
    }

    [Fact]
    public void CraftBatch_AtLeastOne_NoMoreThanStockCovers_ShortRecipeRefused()
    {
        HostRun run = HostRun.Run("console putitem BRANCH OAK 25\ntap NavCraft\nwait 0.6\ntap CraftMinus\nshow\n"
            + "tap CraftPlus\ntap CraftPlus\ntap CraftPlus\nshow\ntap CraftButton\nwait 0.2\nshow\ntap CraftButton\nwait 0.2\nshow\n"
            + "tap CraftItemSHORT_LOG\ntap CraftButton\nwait 0.2\nshow");
        // Coal: 1 from 10 branches.
        Assert.Equal(("x1", "25/10"), (run.Show(0).Text("CraftResultCount"), run.Show(0).Text("CraftComponent0/Count")));
        Assert.Equal(("x2", "25/20"), (run.Show(1).Text("CraftResultCount"), run.Show(1).Text("CraftComponent0/Count")));
        ShowBlock crafted = run.Show(2);
        Assert.Equal((5, 2), (crafted.Stock("BRANCH"), crafted.Stock("COAL")));
        Assert.Equal("5/20", crafted.Text("CraftComponent0/Count"));
        // Five branches no longer cover the batch: nothing is taken, nothing made.
        Assert.Equal((5, 2), (run.Show(3).Stock("BRANCH"), run.Show(3).Stock("COAL")));
        // Another recipe starts at a batch of one; with no logs it is refused too.
        ShowBlock shortLog = run.Show(4);
        Assert.Equal(("x2", "0/1"), (shortLog.Text("CraftResultCount"), shortLog.Text("CraftComponent0/Count")));
        Assert.Equal(0, shortLog.Stock("SHORT_LOG"));
    }

    [Fact]
    public void ProcessUnlock_ComponentsPriceAndLevelEachRefused_UnlockedDrawnWhenTheCoinsLand()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap SkillRiseButton\nwait 1.2\ntap SkillRiseCloseButton\n"
            + "tap SwitchButton\nwait 0.4\ntap NodeCUT_LOG\nwait 0.3\ntap TreeUnlockButton\nwait 0.3\nshow\n"
            + "console putitem BRANCH OAK 5\nconsole addv COINS -60\ntap TreeUnlockButton\nwait 0.3\nshow\n"
            + "console putitem LOG OAK 3\nconsole putitem SHORT_LOG OAK 4\nconsole addv COINS 160\n"
            + "tap NodeCUT_SHORT_LOG\nwait 0.3\ntap TreeUnlockButton\nwait 0.3\nshow\n"
            + "tap NodeCUT_LOG\nwait 0.3\nconsole putitem BRANCH OAK 5\ntap TreeUnlockButton\ntap TreeUnlockButton\nwait 0.3\nshow\nwait 1\nshow");
        // Level 2 and 150 coins, but no branches.
        ShowBlock components = run.Show(0);
        Assert.Equal((2, 150, 0), (components.Level, components.Coins, components.Stock("BRANCH")));
        Assert.Equal("0/5", components.Text("UnlockComponent0/Count"));
        // Five branches, but 90 coins of 100.
        ShowBlock price = run.Show(1);
        Assert.Equal((90, 5), (price.Coins, price.Stock("BRANCH")));
        // CUT_SHORT_LOG: coins and components there, level 3 not.
        ShowBlock level = run.Show(2);
        Assert.Equal(("LVL 3", "200", "3/3", "4/4"), (level.Text("TreeRequiredLevel"), level.Text("TreeUnlockPrice"), level.Text("UnlockComponent0/Count"), level.Text("UnlockComponent1/Count")));
        Assert.Equal((250, 3, 4), (level.Coins, level.Stock("LOG"), level.Stock("SHORT_LOG")));
        // CUT_LOG: everything met, coins and branches taken at once, and once only for a second
        // click while the coins fly, though enough is there to pay twice ...
        ShowBlock paid = run.Show(3);
        Assert.Equal((150, 5, 4), (paid.Coins, paid.Stock("BRANCH"), paid.Stock("SHORT_LOG")));
        Assert.Equal(("LVL 2", null), (paid.Text("NodeCUT_LOG/LevelRequired"), paid.Text("GoToProcessButton/Label")));
        // ... and the node is drawn unlocked once the coin flight lands.
        ShowBlock drawn = run.Show(4);
        Assert.Equal((null, null, "Go"), (drawn.Text("NodeCUT_LOG/LevelRequired"), drawn.Text("TreeUnlockPrice"), drawn.Text("GoToProcessButton/Label")));
        Assert.Equal("LVL 3", drawn.Text("NodeCUT_SHORT_LOG/LevelRequired"));
    }

    [Fact]
    public void ProcessUnlock_LevelReachedInASave_LoadsAsAbleToUnlock()
    {
        HostRun first = HostRun.Run("wait 0.1\ntap SkillRiseButton\nwait 1.2\ntap SkillRiseCloseButton\nwait 0.2", keep: true);
        HostRun second = HostRun.Run("wait 0.1\ntap SwitchButton\nwait 0.4\nshow", first.DataPath);
        ShowBlock tree = second.Show();
        Assert.Equal(2, tree.Level);
        Assert.Equal((null, "LVL 3"), (tree.Text("NodeCUT_LOG/LevelRequired"), tree.Text("NodeCUT_SHORT_LOG/LevelRequired")));
    }
}

public class ConsoleRuleTests
{
    [Fact]
    public void Console_UnknownNamesAndAMissingArgument_PrintOneErrorEach_ChangeNothing()
    {
        HostRun run = HostRun.Run("console putitem PLANK 0 3\nconsole putitem LOG ASH 3\nconsole putitem LOG BIRCH\n"
            + "console addv DIAMONDS 5\nconsole putitem LOG BIRCH 2\nwait 0.2\nshow");
        Assert.Equal(new[]
        {
            "Error: [Console] Command putitem failed: ArgumentException: Requested value 'PLANK' was not found.",
            "Error: [Console] Command putitem failed: ArgumentException: Requested value 'ASH' was not found.",
            "Error: [Console] Wrong argument count for putitem: expected 3, got 2",
            "Error: [Console] Command addv failed: ArgumentException: Requested value 'DIAMONDS' was not found."
        }, System.Array.FindAll(run.Lines(), l => l.StartsWith("Error:")));
        ShowBlock s = run.Show();
        Assert.Equal((50, 0, 0), (s.Coins, s.Gems, s.Exp));
        Assert.Equal((2, 2), (s.Stock("LOG"), s.Stock("LOG", "BIRCH")));
    }
}

public class ProductionStreamRuleTests
{
    [Fact]
    public void Streams_StopWhenOutputsFull_WithdrawOncePerCycle_DistributeAfterTheSpan()
    {
        HostRun run = HostRun.Run("console putitem LOG OAK 50\nconsole putitem BRANCH OAK 300\nconsole putitem BRANCHED_LOG OAK 9\n"
            + "wait 3.6\nshow\ntap NavCraft\nwait 0.6\ntap CraftItemSHORT_LOG\ntap CraftButton\nwait 0.5\nshow\nwait 6.5\nshow");
        // The delivery put its log after 3 s; the cutting, its outputs full, took none.
        ShowBlock full = run.Show(0);
        Assert.Equal((10, 50, 300), (full.Stock("BRANCHED_LOG"), full.Stock("LOG"), full.Stock("BRANCH")));
        // A craft takes a log: cutting withdraws one branched log for its cycle, not one a frame.
        ShowBlock room = run.Show(1);
        Assert.Equal((9, 49, 2), (room.Stock("BRANCHED_LOG"), room.Stock("LOG"), room.Stock("SHORT_LOG")));
        // After its 6 s span it puts the log (branches stay capped at 300) and, full again, stops;
        // the delivery has refilled the branched logs meanwhile.
        ShowBlock again = run.Show(2);
        Assert.Equal((10, 50, 300), (again.Stock("BRANCHED_LOG"), again.Stock("LOG"), again.Stock("BRANCH")));
    }

    [Fact]
    public void APickFromAnIdleStreamsOutput_WithItsInputEmpty_LeavesItIdle()
    {
        // The first branched log comes after 3 s; before that a craft takes a log, the cutting's output.
        HostRun run = HostRun.Run("console putitem LOG OAK 1\ntap NavCraft\nwait 0.6\ntap CraftItemSHORT_LOG\ntap CraftButton\nwait 0.5\nshow");
        Assert.DoesNotContain("Exception", run.Output);
        Assert.Equal((0, 0, 2), (run.Show().Stock("BRANCHED_LOG"), run.Show().Stock("LOG"), run.Show().Stock("SHORT_LOG")));
    }
}
