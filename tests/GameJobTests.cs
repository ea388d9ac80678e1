using System.Linq;
using Xunit;

// The game's jobs (shared/DESIGN.md, "The jobs"), each driven through the host program as a user
// drives it. The classes only spread the tests over parallel collections.

/// <summary>Commands for the branch scene (CUT_BRANCHED_LOG), the scene the game starts in.</summary>
static class BranchSwipes
{
    /// <summary>Screen x of the log's 14 branch rings.</summary>
    static readonly int[] Columns = { 166, 194, 221, 249, 277, 304, 332, 360, 388, 416, 443, 471, 499, 526 };

    /// <summary>Vertical swipes across the first rings of the log, one each.</summary>
    public static string Swipes(int count = 14)
    {
        return string.Concat(Columns.Take(count).Select(x => "swipe " + x + " 760 " + x + " 520 8\n"));
    }

    /// <summary>
    /// Three branched logs in stock (the automated cutting takes one), Start once the tutorial's
    /// first stage is up (0.5 s), the claw's delivery, then vertical swipes across the log.
    /// </summary>
    public static string StartAndSwipe(int swipes)
    {
        return "console putitem BRANCHED_LOG OAK 3\nwait 0.7\ntap StartButton\nwait 1.5\n" + Swipes(swipes);
    }
}

public class StartJobTests
{
    [Fact]
    public void Start_FreshSave_50Coins_Level1_CountersShown_NoErrors()
    {
        HostRun run = HostRun.Run("wait 0.5\nshow");
        ShowBlock s = run.Show();
        Assert.Equal((50, 0, 0, 1), (s.Coins, s.Gems, s.Exp, s.Level));
        Assert.Equal(new[] { "50", "0", "1", "0/10" }, new[] { s.Text("CoinsText"), s.Text("GemsText"), s.Text("ExpLevelText"), s.Text("ExpText") });
        Assert.Equal("Start", s.Text("StartButton/Label"));
        foreach (string item in new[] { "BRANCHED_LOG", "LOG", "BRANCH", "SHORT_LOG", "BILLET", "DEBARKED_LOG", "COAL" })
            Assert.Equal(0, s.Stock(item));
        // The tutorial's first mask fades no caption (none was used yet), so no tween fails either.
        Assert.DoesNotContain(run.Lines(), l => l.StartsWith("Error:") || l.StartsWith("Warning:"));
        Assert.Equal(0, run.ExitCode);
    }

    [Fact]
    public void Analytics_LogsTheLoginEventOnce()
    {
        HostRun run = HostRun.Run("wait 0.5");
        Assert.Equal(1, run.Count("[Firebase] LogEvent login"));
    }

    [Fact]
    public void FpsCounter_ShowsFramesPerSecond()
    {
        HostRun run = HostRun.Run("wait 1\nshow");
        Assert.Equal("60 fps", run.Show().Text("FPSText"));
    }

    [Fact]
    public void LinqExamples_LoggedAtStart_LeftClickSaves_RightClickLoadsAndLogs()
    {
        HostRun run = HostRun.Run("wait 0.2\ndown 600 900\nup 600 900\ndown 600 900 1\nup 600 900 1\nwait 0.1");
        string[] lines = run.Lines();
        int start = System.Array.IndexOf(lines, "EX 1: ");
        Assert.True(start >= 0, run.Output);
        Assert.Equal(new[]
        {
            "EX 1: ", "5", "20", "10", "4", "6", "EX 2: ", "22", "59", "EX 3: ", "5", "10", "12", "22", "59",
            "EX 4: ", "5 German", "15 Small", "12 British", "5 Russian"
        }, lines.Skip(start).Take(20));
        Assert.Equal(1, run.Count("Dog1 20 Unknown"));
    }
}

public class InterstitialJobTests
{
    [Fact]
    public void Interstitial_ShownEvery10SecondsOfGameTime()
    {
        HostRun run = HostRun.Run("wait 9.7\nshow\nwait 0.6\nshow\nwait 9.4\nshow\nwait 0.6\nshow");
        string[] parts = run.Output.Split("-- screen");
        int[] shown = parts.Take(4).Select(p => p.Split('\n').Count(l => l == "[Ads] Interstitial shown")).ToArray();
        Assert.Equal(new[] { 0, 1, 0, 1 }, shown);
    }
}

public class ProductionJobTests
{
    [Fact]
    public void AutomatedProduction_BranchedLogsArriveAndAreCut_StorageRowsShowAndExpand()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap NavStorage\nwait 0.6\nshow\ntap GetBranchedLogRow\nwait 0.3\nshow\n"
            + "tap StorageShadow\nwait 0.3\nshow\nwait 5.4\nshow\nwait 3.2\nshow\n"
            + "tap GetBranchedLogRow\nwait 0.3\nwhere GetBranchedLogRow\ntap GetBranchedLogRow\ntap GetBranchedLogRow\nwait 0.3\nwhere GetBranchedLogRow");
        ShowBlock rows = run.Show(0);
        Assert.Equal(new[] { "1200 / h", "600 / h" }, rows.Texts("Speed"));
        Assert.Equal(new[] { "0", "10" }, new[] { rows.Text("Out_BRANCHED_LOG/CapacityGroup/Count"), rows.Text("Out_BRANCHED_LOG/CapacityGroup/Capacity") });
        Assert.Equal("50", rows.Text("Out_LOG/CapacityGroup/Capacity"));
        Assert.Equal("300", rows.Text("Out_BRANCH/CapacityGroup/Capacity"));
        Assert.True(rows.Line("/GetBranchedLogItem/") < rows.Line("/CutBranchedLogItem/"));
        // An expanded row is drawn last, above the others; tapping the shadow shrinks it back.
        Assert.True(run.Show(1).Line("/GetBranchedLogItem/") > run.Show(1).Line("/CutBranchedLogItem/"));
        Assert.True(run.Show(2).Line("/GetBranchedLogItem/") < run.Show(2).Line("/CutBranchedLogItem/"));

        // Delivery every 3 s; the first log is being cut (6 s), so the second one waits in stock.
        ShowBlock waiting = run.Show(3);
        Assert.Equal((1, 0), (waiting.Stock("BRANCHED_LOG"), waiting.Stock("LOG")));
        Assert.Equal("1", waiting.Text("Out_BRANCHED_LOG/CapacityGroup/Count"));

        // The cut gives one log and 7..9 branches, all of the species of the log taken.
        ShowBlock cut = run.Show(4);
        Assert.Equal(1, cut.Stock("LOG"));
        Assert.InRange(cut.Stock("BRANCH"), 7, 9);
        string wood = new[] { "OAK", "BIRCH", "PINE", "MAPLE", "HEVEA" }.Single(w => cut.Stock("LOG", w) == 1);
        Assert.Equal(cut.Stock("BRANCH"), cut.Stock("BRANCH", wood));
        Assert.Equal("1", cut.Text("Out_LOG/CapacityGroup/Count"));
        Assert.Equal(cut.Stock("BRANCH").ToString(), cut.Text("Out_BRANCH/CapacityGroup/Count"));
        Assert.Equal(cut.Stock("BRANCH").ToString(), cut.Text("Out_BRANCH/" + wood));
        // Shrunk and expanded again before the shrink ends: the row stands where an expanded row stands.
        string[] expanded = run.Lines().Where(l => l.StartsWith("where GetBranchedLogRow ")).ToArray();
        Assert.Equal(expanded[0], expanded[1]);
    }
}

public class ShellJobTests
{
    [Fact]
    public void NavigationBar_TapASegment_SlidesItsTabInAndThePreviousOneOut()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap NavSell\nwait 0.1\nshow\nwait 0.6\nshow\ntap NavCraft\nwait 0.7\nshow\n"
            + "tap NavStorage\nwait 0.7\nshow\ntap NavProcess\nwait 0.7\nshow\n"
            + "console putitem BRANCHED_LOG OAK 3\nwhere NavMain\ntap StartButton\nwhere NavMain\nwait 1\nwhere NavMain");
        // Mid-slide both tabs are on screen; the previous one goes when its slide ends.
        Assert.Equal(("Sell", "Start"), (run.Show(0).Text("SellButton/Label"), run.Show(0).Text("StartButton/Label")));
        Assert.Equal(("Sell", null), (run.Show(1).Text("SellButton/Label"), run.Show(1).Text("StartButton/Label")));
        Assert.Equal(("Craft", null), (run.Show(2).Text("CraftButton/Label"), run.Show(2).Text("SellButton/Label")));
        Assert.Equal(("GET_BRANCHED_LOG", null), (run.Show(3).Text("GetBranchedLogRow/Drawer/Title"), run.Show(3).Text("CraftButton/Label")));
        Assert.Equal(("Start", null), (run.Show(4).Text("StartButton/Label"), run.Show(4).Text("GetBranchedLogRow/Drawer/Title")));
        // A started process slides the bar out of sight: part of the way a frame later, 200 lower at the end.
        int[] bar = run.Lines().Where(l => l.StartsWith("where NavMain ")).Select(l => int.Parse(l.Split(' ')[3])).ToArray();
        Assert.InRange(bar[1], bar[0] - 199, bar[0] - 1);
        Assert.Equal(bar[0] - 200, bar[2]);
    }

    [Fact]
    public void Dialogs_SettingsLinkOpensOnTheDevice_EachDialogOpensAndCloses()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap SettingsButton\nwait 0.4\nshow\ntap SettingsLinkButton\ntap SettingsCloseButton\nwait 0.5\n"
            + "tap OrdersButton\nwait 0.4\nshow\ntap OrdersCloseButton\nwait 0.5\n"
            + "tap WoodmanButton\nwait 0.4\nshow\nwhere WoodmanCharacter\nkey Keypad8\nwait 0.4\nkey Keypad7\nwait 0.6\nwhere WoodmanCharacter\n"
            + "tap WoodmanCloseButton\nwait 0.5\n"
            + "tap AchievementsButton\nwait 0.4\nshow\ntap AchievementsCloseButton\nwait 0.5\nshow");
        Assert.Equal("Settings", run.Show(0).Text("SettingsTitle"));
        Assert.Equal(1, run.Count("[Device] startActivity action=android.intent.action.VIEW uri=https://game-server.example/privacy"));
        Assert.Equal("Orders", run.Show(1).Text("OrdersTitle"));
        Assert.Equal("Woodman", run.Show(2).Text("WoodmanTitle"));
        // Closed and opened again from the keypad, the character is back where it stood.
        Assert.Single(run.Lines().Where(l => l.StartsWith("where WoodmanCharacter ")).Distinct());
        Assert.Equal("Achievements", run.Show(3).Text("AchievementsTitle"));
        Assert.Equal(new[] { "Lumberjack", "Pruner", "Sawyer", "Chopper", "Stoker" }, run.Show(3).Texts("AchievementHeadline"));
        // Each dialog closed before the next opened: one title on screen at a time.
        string[] titles = { "SettingsTitle", "OrdersTitle", "WoodmanTitle", "AchievementsTitle" };
        for (int i = 0; i < 4; i++)
            Assert.Single(titles, t => run.Show(i).Text(t) != null);
        Assert.All(titles.Append("AchievementHeadline"), t => Assert.Null(run.Show(4).Text(t)));
    }

    [Fact]
    public void DebugConsole_PutItemAndAddValues()
    {
        HostRun run = HostRun.Run("console putitem SHORT_LOG MAPLE 4\nconsole putitem coal 0 6\nconsole putitem LOG birch 2\n"
            + "console addv COINS 25\nconsole addv gems 3\nconsole addv EXP 4\nwait 1.4\nshow");
        ShowBlock s = run.Show();
        Assert.Equal((4, 4), (s.Stock("SHORT_LOG"), s.Stock("SHORT_LOG", "MAPLE")));
        Assert.Equal(6, s.Stock("COAL"));
        Assert.Equal(2, s.Stock("LOG", "BIRCH"));
        Assert.Equal((75, 3, 4, 1), (s.Coins, s.Gems, s.Exp, s.Level));
        Assert.Equal(new[] { "75", "3", "4/10" }, new[] { s.Text("CoinsText"), s.Text("GemsText"), s.Text("ExpText") });
    }
}

public class EconomyJobTests
{
    [Fact]
    public void Sell_SelectItemAndSpecies_ChangeCount_SellForCoins_EmptyStockOffTheGrid()
    {
        HostRun run = HostRun.Run("console putitem LOG OAK 10\nconsole putitem LOG BIRCH 4\nconsole putitem COAL 0 3\n"
            + "tap NavSell\nwait 0.6\nshow\ntap SellSlot0\nwait 0.2\nshow\ntap SellWoodBIRCH\ntap SellPlus\nshow\n"
            + "tap SellMax\nshow\ntap SellMin\nshow\npress SellPlus\nwait 1\nrelease SellPlus\nshow\ntap SellButton\nwait 0.2\nshow\n"
            + "tap SellSlot1\ntap SellMax\ntap SellButton\nwait 1.3\nshow");
        // The grid holds the items with stock, the largest first; empty stocks are left off.
        ShowBlock grid = run.Show(0);
        Assert.Equal(("14", "3", null), (grid.Text("SellSlot0/Count"), grid.Text("SellSlot1/Count"), grid.Text("SellSlot2/Count")));
        // A wood-typed item opens its species; the first with stock is chosen at half its stock.
        ShowBlock log = run.Show(1);
        Assert.Equal(new[] { "10", "4", "0", "0", "0" }, new[] { "OAK", "BIRCH", "PINE", "MAPLE", "HEVEA" }.Select(w => log.Text("SellWood" + w + "/Count")));
        Assert.Equal(("5x", "25"), (log.Text("SellCountText"), log.Text("SellPriceText")));
        // BIRCH logs are 6 coins each: half of 4, plus one, max, min, then held plus sweeps to the stock.
        string[][] counts = { new[] { "3x", "18" }, new[] { "4x", "24" }, new[] { "1x", "6" }, new[] { "4x", "24" } };
        for (int i = 0; i < counts.Length; i++)
            Assert.Equal(counts[i], new[] { run.Show(2 + i).Text("SellCountText"), run.Show(2 + i).Text("SellPriceText") });
        // The species sold out, so the item's next species with stock is chosen.
        ShowBlock birch = run.Show(6);
        Assert.Equal((74, 10, 0), (birch.Coins, birch.Stock("LOG", "OAK"), birch.Stock("LOG", "BIRCH")));
        Assert.Equal(("0", "5x"), (birch.Text("SellWoodBIRCH/Count"), birch.Text("SellCountText")));
        // All 3 coal at 4 coins: coal leaves the grid.
        ShowBlock coal = run.Show(7);
        Assert.Equal((86, 0), (coal.Coins, coal.Stock("COAL")));
        Assert.Equal("86", coal.Text("CoinsText"));
        Assert.Equal(("10", null), (coal.Text("SellSlot0/Count"), coal.Text("SellSlot1/Count")));
        // The species pop-up closed when coal was chosen and stays closed; the sold-out panel is cleared.
        Assert.Equal(("0x", "0", null), (coal.Text("SellCountText"), coal.Text("SellPriceText"), coal.Text("SellWoodOAK/Count")));
    }

    [Fact]
    public void Craft_SelectRecipe_ChangeBatch_Craft_LockedRecipeRefused()
    {
        HostRun run = HostRun.Run("console putitem LOG BIRCH 3\nconsole putitem SHORT_LOG OAK 2\ntap NavCraft\nwait 0.6\nshow\n"
            + "tap CraftItemSHORT_LOG\ntap CraftPlus\nwait 0.2\nshow\ntap CraftButton\nwait 1.2\nshow\n"
            + "tap CraftItemBILLET\nwait 0.2\nshow\nkey E\nwait 0.4\nshow");
        ShowBlock open = run.Show(0);
        Assert.Equal(("x0", "x2", "LVL 3"), (open.Text("CraftItemCOAL/Count"), open.Text("CraftItemSHORT_LOG/Count"), open.Text("CraftItemBILLET/LevelRequired")));
        // Short logs: 2 from 1 log; a batch of 2 needs 2 logs.
        ShowBlock batch = run.Show(1);
        Assert.Equal(("x4", "3/2"), (batch.Text("CraftResultCount"), batch.Text("CraftComponent0/Count")));
        ShowBlock crafted = run.Show(2);
        Assert.Equal((1, 6), (crafted.Stock("LOG"), crafted.Stock("SHORT_LOG")));
        Assert.Equal(("x6", "1/2"), (crafted.Text("CraftItemSHORT_LOG/Count"), crafted.Text("CraftComponent0/Count")));
        // Billets wait for level 3: the tap leaves the short-log recipe selected.
        ShowBlock locked = run.Show(3);
        Assert.Equal(("1/2", "LVL 3"), (locked.Text("CraftComponent0/Count"), locked.Text("CraftItemBILLET/LevelRequired")));
        Assert.Equal(0, locked.Stock("BILLET"));
        // The E key draws no recipe in another state.
        Assert.Equal("LVL 3", run.Show(4).Text("CraftItemBILLET/LevelRequired"));
    }
}

public class ProgressJobTests
{
    [Fact]
    public void LevelUp_ExpAtLevelEnd_DialogAppliesLevel_GrantsRewards_CloseLeavesNoDialog()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap SkillRiseButton\nwait 0.3\nshow\nwait 1\nshow\ntap SkillRiseCloseButton\nwait 1\nshow");
        ShowBlock dialog = run.Show(0);
        Assert.Equal("2", dialog.Text("SkillRiseLevel"));
        Assert.Equal(("+100", "+2", "CUT_LOG"), (dialog.Text("CoinsRewardText"), dialog.Text("GemsRewardText"), dialog.Text("RewardNodeCUT_LOG/Label")));
        Assert.Equal((2, 10, 50), (dialog.Level, dialog.Exp, dialog.Coins));
        Assert.Equal(("2", "10/40"), (dialog.Text("ExpLevelText"), dialog.Text("ExpText")));
        // The coins and gems come a second after the rewards are drawn.
        Assert.Equal((150, 2), (run.Show(1).Coins, run.Show(1).Gems));
        ShowBlock closed = run.Show(2);
        Assert.Null(closed.Text("SkillRiseLevel"));
        Assert.Equal((2, 150, "150"), (closed.Level, closed.Coins, closed.Text("CoinsText")));
    }

    [Fact]
    public void ProcessTree_OpenSelectUnlock_TakesCoinsAndComponents_GoesToItsScene()
    {
        HostRun run = HostRun.Run("wait 0.1\ntap SkillRiseButton\nwait 1.2\ntap SkillRiseCloseButton\nconsole putitem BRANCH OAK 5\n"
            + "tap SwitchButton\nwait 0.4\ntap NodeCUT_LOG\nwait 0.4\nshow\ntap TreeUnlockButton\nwait 1.3\nshow\n"
            + "tap GoToProcessButton\nwait 0.5\nwhere Saw\nshow");
        ShowBlock info = run.Show(0);
        Assert.Equal(new[] { "LVL 2", "100", "5/5" }, new[] { info.Text("TreeRequiredLevel"), info.Text("TreeUnlockPrice"), info.Text("UnlockComponent0/Count") });
        Assert.Null(info.Text("GoToProcessButton/Label"));
        ShowBlock unlocked = run.Show(1);
        Assert.Equal((50, 0), (unlocked.Coins, unlocked.Stock("BRANCH")));
        Assert.Equal("Go", unlocked.Text("GoToProcessButton/Label"));
        // The saw scene replaced the branch scene: its saw is on screen, the branch counters are gone.
        ShowBlock scene = run.Show(2);
        Assert.Contains(run.Lines(), l => l.StartsWith("where Saw "));
        Assert.Null(scene.Text("BranchesCountText"));
        Assert.Equal("Start", scene.Text("StartButton/Label"));
    }
}

public class AchievementsJobTests
{
    [Fact]
    public void Achievements_StageReachedShowsPopup_DialogListsRows_ClaimGivesRewardsAndNextStar()
    {
        HostRun cut = HostRun.Run(BranchSwipes.StartAndSwipe(14) + "wait 0.5\nshow", keep: true);
        // The fifth branch cut reaches Pruner's first stage; the finished log reaches Lumberjack's.
        ShowBlock popup = cut.Show();
        Assert.Equal(("Pruner", "5/5"), (popup.Text("PopupHeader"), popup.Text("PopupProgressText")));
        Assert.Equal(1, popup.Stock("LOG"));

        HostRun run = HostRun.Run("wait 0.5\ntap AchievementsButton\nwait 0.4\nshow\ntap ClaimButton\nwait 2\nshow\nkey U\nwait 2\nshow", cut.DataPath);
        ShowBlock rows = run.Show(0);
        Assert.Equal("2", rows.Text("AchievementsBadgeValue"));
        Assert.Equal(new[] { "Collect logs: 1", "Cut branches: 5", "Saw logs: 1", "Chop short logs: 1", "Burn coal: 1" }, rows.Texts("AchievementDescription"));
        Assert.Equal(2, rows.Texts("ClaimButton/Label").Count);
        Assert.Equal(new[] { "0/1", "0/1", "0/1" }, rows.Texts("ProgressText"));
        // The first row's claim: 20 coins and 2 exp, then its next stage counts on from the saved value.
        ShowBlock claimed = run.Show(1);
        Assert.Equal((rows.Coins + 20, rows.Exp + 2, rows.Gems), (claimed.Coins, claimed.Exp, claimed.Gems));
        Assert.Equal("Collect logs: 5", claimed.Texts("AchievementDescription")[0]);
        Assert.Equal(new[] { "1/5", "0/1", "0/1", "0/1" }, claimed.Texts("ProgressText"));
        Assert.Single(claimed.Texts("ClaimButton/Label"));
        // The U key grants nothing.
        Assert.Equal((claimed.Coins, claimed.Exp, claimed.Gems), (run.Show(2).Coins, run.Show(2).Exp, run.Show(2).Gems));
    }
}

public class TutorialJobTests
{
    [Fact]
    public void Tutorial_StartThenFirstBranch_AfterLevelUpSuspendTreeUnlockGo_DoesNotComeBack()
    {
        // The first level-up comes from the console rather than from two whole logs.
        HostRun run = HostRun.Run("wait 0.6\nshow\n" + BranchSwipes.StartAndSwipe(3).Replace("wait 0.7\n", "wait 0.1\n")
            + "show\nconsole addv EXP 10\nwait 2.4\ntap SkillRiseCloseButton\nwait 1.2\nshow\n"
            + "tap SuspendButton\nwait 0.6\nshow\ntap SwitchButton\nwait 0.7\nshow\ntap NodeCUT_LOG\nwait 0.5\nshow\n"
            + "console putitem BRANCH OAK 5\ntap TreeUnlockButton\nwait 1.8\nshow\ntap GoToProcessButton\nwait 0.5\nshow", keep: true);
        Assert.Equal("Press \"Start\"", run.Show(0).Text("TutorialTextTop"));
        // The first branch collected ends the first stage: its notification goes.
        ShowBlock branch = run.Show(1);
        Assert.True(branch.Stock("BRANCH") >= 1);
        Assert.Null(branch.Text("CollectLogsText"));
        string[] steps = { "Stop process", "Click ", "Select process" };
        for (int i = 0; i < steps.Length; i++)
            Assert.Equal(steps[i], run.Show(2 + i).Text("TutorialTextLeft"));
        Assert.Equal("Unlock", run.Show(5).Text("TutorialTextTop"));
        Assert.Equal("Go to process", run.Show(6).Text("TutorialTextLeft"));
        Assert.Equal(50, run.Show(6).Coins);
        Assert.Null(run.Show(7).Text("TutorialTextLeft"));

        HostRun again = HostRun.Run("wait 1\nshow", run.DataPath);
        Assert.DoesNotContain(again.Show().Screen, l => l.Contains("/Tutorial/"));
    }

    [Fact]
    public void Tutorial_GoToProcessBeforeItsMaskShows_NoMaskLeftBehind()
    {
        HostRun run = HostRun.Run("wait 0.6\n" + BranchSwipes.StartAndSwipe(3).Replace("wait 0.7\n", "wait 0.1\n")
            + "console addv EXP 10\nwait 2.4\ntap SkillRiseCloseButton\nwait 1.2\ntap SuspendButton\nwait 0.6\n"
            + "tap SwitchButton\nwait 0.7\ntap NodeCUT_LOG\nwait 0.5\nconsole putitem BRANCH OAK 5\ntap TreeUnlockButton\nwait 1.2\n"
            + "tap GoToProcessButton\nwait 1\nshow");
        // Gone to the process 1.2 s after the unlock click, before the mask pointing at the button.
        ShowBlock scene = run.Show();
        Assert.Equal("Start", scene.Text("StartButton/Label"));
        Assert.DoesNotContain(scene.Screen, l => l.Contains("/Tutorial/"));
    }
}

public class SaveLoadJobTests
{
    [Fact]
    public void SaveAndLoad_FocusLostSavesValuesProcessStatesAndStocks_NextRunReadsThemBack()
    {
        HostRun first = HostRun.Run("wait 0.1\ntap SkillRiseButton\nwait 1.2\ntap SkillRiseCloseButton\nconsole putitem BRANCH OAK 5\n"
            + "tap SwitchButton\nwait 0.4\ntap NodeCUT_LOG\nwait 0.3\ntap TreeUnlockButton\nwait 1.2\n"
            + "console putitem SHORT_LOG MAPLE 3\nconsole putitem COAL 0 7\nconsole putitem BILLET PINE 2\n"
            + "console addv GEMS 3\nconsole addv EXP 4\nwait 0.2\nshow", keep: true);
        ShowBlock saved = first.Show();
        Assert.Equal((50, 5, 14, 2), (saved.Coins, saved.Gems, saved.Exp, saved.Level));

        HostRun second = HostRun.Run("wait 0.3\nshow\ntap SwitchButton\nwait 0.4\ntap NodeCUT_LOG\nwait 0.4\nshow", first.DataPath);
        ShowBlock loaded = second.Show(0);
        Assert.Equal((50, 5, 14, 2), (loaded.Coins, loaded.Gems, loaded.Exp, loaded.Level));
        Assert.Equal(new[] { "50", "5", "2", "14/40" }, new[] { loaded.Text("CoinsText"), loaded.Text("GemsText"), loaded.Text("ExpLevelText"), loaded.Text("ExpText") });
        Assert.Equal((3, 7, 2), (loaded.Stock("SHORT_LOG", "MAPLE"), loaded.Stock("COAL"), loaded.Stock("BILLET", "PINE")));
        Assert.Equal(saved.Stock("BRANCH"), loaded.Stock("BRANCH"));
        // CUT_LOG turned unlocked after the unlock click had saved, so the focus-lost save holds it.
        ShowBlock tree = second.Show(1);
        Assert.Equal("Go", tree.Text("GoToProcessButton/Label"));
        Assert.Null(tree.Text("NodeCUT_LOG/LevelRequired"));
        Assert.Equal("LVL 3", tree.Text("NodeCUT_SHORT_LOG/LevelRequired"));
    }
}
