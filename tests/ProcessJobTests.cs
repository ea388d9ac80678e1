using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The five hands-on processes (jobs 4-8), played through the host program as a user plays them.
/// Each nested class is its own collection, so the jobs run side by side. Positions are on the
/// 720x1280 screen with GAME_RANDOM_SEED 7. The automated streams run all along: every few seconds
/// they take a branched log and stock a log and branches, so branch and log counts are read per
/// species or bounded, and what only a process makes (short logs, billets, debarked logs, coal,
/// exp) is read exactly.
/// </summary>
public class ProcessJobTests
{
    /// <summary>The x of every `where name` answer, in order.</summary>
    static List<float> WhereX(HostRun run, string name)
    {
        return run.Output.Split('\n').Where(l => l.StartsWith("where " + name + " ", StringComparison.Ordinal))
            .Select(l => float.Parse(l.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture)).ToList();
    }

    static void NoFailedCommand(HostRun run)
    {
        Assert.DoesNotContain("Error: tap", run.Output);
        Assert.DoesNotContain("Exception", run.Output);
    }

    public class BranchCutting
    {
        [Fact]
        public void NoLogShowsBadge_SwipesCutBranches_LastBranchStocksLogGivesExpBringsNext_Suspend_Ship()
        {
            string passes = "";
            for (int i = 0; i < 6; i++)
                passes += BranchSwipes.Swipes() + "show\n";
            HostRun run = HostRun.Run(
                "wait 0.2\ntap StartButton\nwait 0.3\nshow\n" +
                // The automated cutting stream, idle until now, takes the HEVEA log; Start gets the OAK one.
                "console putitem BRANCHED_LOG HEVEA 1\nwait 0.2\nconsole putitem BRANCHED_LOG OAK 1\n" +
                "tap StartButton\nwait 1.5\nshow\n" +
                passes +
                // Two logs reach level 2; closing its dialog lets the tutorial give Stop back. Stop is
                // refused from 2.5 to 4.5 s after a finished log.
                "wait 2.5\ntap SkillRiseCloseButton\nwait 2.2\ntap SuspendButton\nwait 0.5\nshow\n" +
                "tap ShipLogsButton\nwait 0.3\ntap AchievementsButton\nwait 0.6\nshow\n");
            List<ShowBlock> s = run.Shows();
            Assert.Equal(10, s.Count);
            NoFailedCommand(run);

            Assert.Equal("1", s[0].Text("NoResourcesCount0"));
            Assert.Equal("Start", s[0].Text("StartButton/Label"));
            Assert.Equal(0, s[1].Stock("BRANCHED_LOG", "OAK"));
            Assert.Equal(0, s[1].Exp);

            List<ShowBlock> afterPass = s.GetRange(2, 6);
            int first = afterPass.FindIndex(b => b.Exp > 0);
            Assert.True(first >= 0, "no log finished in 6 passes:\n" + run.Output);
            // The first log (OAK, 7 to 9 branches): every branch stocked, then the log, 5 exp.
            Assert.Equal(5, afterPass[first].Exp);
            Assert.InRange(afterPass[first].Stock("BRANCH", "OAK"), 7, 9);
            Assert.Equal(1, afterPass[first].Stock("LOG", "OAK"));
            // The next log came and was cut too.
            Assert.Contains(afterPass, b => b.Exp == 10);

            Assert.Equal(2, s[8].Level);
            Assert.Equal("Start", s[8].Text("StartButton/Label"));
            Assert.Null(s[8].Text("SuspendButton/Label"));

            // Branch cuts count towards "Pruner" (5 for the first star): its row can be claimed.
            int row = s[9].Screen.FindIndex(l => l.EndsWith("AchievementHeadline: Pruner", StringComparison.Ordinal));
            Assert.True(row >= 0);
            IEnumerable<string> rowLines = s[9].Screen.Skip(row + 1).TakeWhile(l => !l.Contains("AchievementHeadline: "));
            Assert.Contains(rowLines, l => l.EndsWith("ClaimButton/Label: Claim", StringComparison.Ordinal));
        }
    }

    public class Sawing
    {
        const string Cut = "swipe 200 600 380 600 10\n";

        [Fact]
        public void DragToCutPoint_MissChangesNothing_CutsGive1_LastGives2AndExp_NextLogComes()
        {
            HostRun run = HostRun.Run(ProcessSceneRoute.To(ProcessType.CUT_LOG) +
                "console putitem LOG OAK 2\ntap StartButton\nwait 1.5\nshow\n" +
                // 60 px leaves the log a third of a segment short of the cut point.
                "swipe 200 600 260 600 10\nwait 0.5\nshow\n" +
                // 120 px more brings it there; a cut lands 3.55 s after the release.
                "swipe 200 600 320 600 10\nwait 3.8\nshow\n" +
                Cut + "wait 3.8\n" + Cut + "wait 3.8\nshow\n" +
                // The last cut; a second later the next log slides in (0.8 s).
                Cut + "wait 5\nshow\n" +
                Cut + "wait 0.2\n");
            List<ShowBlock> s = run.Shows();
            Assert.Equal(5, s.Count);
            NoFailedCommand(run);

            Assert.Equal(0, s[0].Stock("SHORT_LOG"));
            Assert.Equal(10, s[0].Exp);
            Assert.Equal(1, run.Count("Fail"));
            Assert.Equal(0, s[1].Stock("SHORT_LOG"));
            Assert.Equal(10, s[1].Exp);
            Assert.Equal(1, s[2].Stock("SHORT_LOG"));
            Assert.Equal(3, s[3].Stock("SHORT_LOG"));
            Assert.Equal(10, s[3].Exp);
            Assert.Equal(5, s[4].Stock("SHORT_LOG"));
            Assert.Equal(18, s[4].Exp);
            // Four cuts of the first log and one of the next.
            Assert.Equal(5, run.Count("Success"));
        }

        [Fact]
        public void StopInTheSnapsLastFrame_NoTweenOrCutTouchesTheGoneLog()
        {
            // The snap to the cut point lasts 0.25 s; Stop comes as it ends.
            HostRun run = HostRun.Run(ProcessSceneRoute.To(ProcessType.CUT_LOG, stop: true) +
                "console putitem LOG OAK 1\ntap StartButton\nwait 2.5\n" + Cut + "wait 0.2\ntap SuspendButton\nwait 4\nshow\n");
            NoFailedCommand(run);
            Assert.DoesNotContain("has been destroyed", run.Output);
            Assert.Equal(0, run.Show().Stock("SHORT_LOG"));
            Assert.Equal("Start", run.Show().Text("StartButton/Label"));
        }
    }

    public class Chopping
    {
        [Fact]
        public void RotateAndReleaseSplits_TapALeftoverGroupToGoOn_FullySplitGives8BilletsAndExp()
        {
            // Each swipe turns the log (180 px a 45° step) and releases the axe; after a split the
            // next group to work on is tapped (its billet's screen point).
            Func<string[], string> split = steps =>
            {
                string commands = "";
                for (int i = 0; i < steps.Length; i += 2)
                    commands += "swipe " + steps[i] + " 10\nwait 1\ndown " + steps[i + 1] + "\nup " + steps[i + 1] + "\n";
                return commands;
            };
            // The second log's first split takes billets 2..5 out of the middle of the ring, so the
            // leftover group wraps past the last billet.
            HostRun run = HostRun.Run(ProcessSceneRoute.To(ProcessType.CUT_SHORT_LOG) +
                "console putitem SHORT_LOG OAK 1\ntap StartButton\nwait 0.5\nshow\n" +
                split(new[] {
                    "400 300 310 300", "236 573", "540 300 180 300", "236 573", "450 300 270 300", "360 707",
                    "180 300 540 300", "236 573", "450 300 270 300", "520 635", "270 300 450 300", "520 635" }) + "show\n" +
                "swipe 270 300 450 300 10\nwait 2\nshow\n" +
                "console putitem SHORT_LOG OAK 1\ntap StartButton\nwait 0.5\n" +
                split(new[] {
                    "180 300 450 300", "520 635", "270 300 450 300", "520 635", "270 300 450 300", "520 635",
                    "270 300 450 300", "200 635", "450 300 270 300", "236 573", "450 300 270 300", "236 573" }) +
                "swipe 450 300 270 300 10\nwait 2\nshow\n");
            List<ShowBlock> s = run.Shows();
            Assert.Equal(4, s.Count);
            NoFailedCommand(run);

            Assert.Equal(0, s[0].Stock("SHORT_LOG"));
            Assert.Equal(0, s[0].Stock("BILLET"));
            Assert.Equal(40, s[0].Exp);
            // Six splits: nothing is stocked until the log is split through.
            Assert.Equal(0, s[1].Stock("BILLET"));
            Assert.Equal(40, s[1].Exp);
            Assert.Equal(8, s[2].Stock("BILLET", "OAK"));
            Assert.Equal(50, s[2].Exp);
            // No short log left: the process suspended.
            Assert.Equal("Start", s[2].Text("StartButton/Label"));
            // The second log splits through in the same seven cuts.
            Assert.Equal(16, s[3].Stock("BILLET", "OAK"));
            Assert.Equal(60, s[3].Exp);
        }
    }

    public class Debarking
    {
        // The ring point laps in 2 s and is in the zone at each lap's end; a down/up and 1.967 s
        // is one lap. Each hit adds a fifth of the speed; the log moves from three fifths on.
        const string Hit = "down 360 390\nup 360 390\n";
        const string Lap = Hit + "wait 1.967\n";

        [Fact]
        public void ReleasesInRhythmSpeedUp_MissSlows_LogMovesAlongHandles_SwipePushes_DebarkedLogStocked()
        {
            const string Where = "where Handle0\nwhere Handle1\n";
            HostRun run = HostRun.Run(ProcessSceneRoute.To(ProcessType.DEBARKING) +
                "console putitem LOG OAK 1\ntap StartButton\n" + Where + "wait 1.967\n" +
                Lap + Lap + Where +
                Lap + Where +
                // The zone passes with no release, then a release half a lap off: two misses.
                "wait 1.1\n" + Hit + Where + "wait 2.833\n" + Where + "show\n" +
                Lap + Lap +
                // Four fifths: a hard left swipe pushes the log on.
                Hit + "swipe 600 200 200 200 10\nwait 2\nshow\n");
            List<ShowBlock> s = run.Shows();
            Assert.Equal(2, s.Count);
            NoFailedCommand(run);

            List<float> h0 = WhereX(run, "Handle0");
            List<float> h1 = WhereX(run, "Handle1");
            Assert.Equal(5, h0.Count);
            // Two hits: still. Three: handle 0 carries the log on, handle 1 follows in the middle.
            Assert.Equal(h0[0], h0[1]);
            Assert.True(h0[2] > h0[1] + 100, "handle 0 did not move: " + string.Join(" ", h0));
            Assert.True(h1[2] > h1[1], "handle 1 did not move: " + string.Join(" ", h1));
            // The misses took the speed below three fifths: stopped.
            Assert.Equal(h0[3], h0[4]);
            Assert.Equal(0, s[0].Stock("DEBARKED_LOG"));
            Assert.Equal(100, s[0].Exp);

            Assert.Equal(1, run.Count("Swipe"));
            Assert.Equal(1, s[1].Stock("DEBARKED_LOG", "OAK"));
            Assert.Equal(112, s[1].Exp);
        }

        [Fact]
        public void StopWhileTheLogMoves_ItWindsBackAndStays_StartDuringTheWindBackBringsTheNextToTheStart()
        {
            // Four hits: the log is well on its way.
            const string Moving = "wait 1.967\n" + Lap + Lap + Lap + Hit;
            HostRun run = HostRun.Run(ProcessSceneRoute.To(ProcessType.DEBARKING, stop: true) +
                "console putitem LOG OAK 3\ntap StartButton\nwhere Handle0\n" + Moving + "tap SuspendButton\nwait 6\nwhere Handle0\nshow\n" +
                "tap StartButton\n" + Moving + "tap SuspendButton\nwait 0.3\ntap StartButton\nwhere Handle0\nwait 0.5\nshow\n");
            List<ShowBlock> s = run.Shows();
            NoFailedCommand(run);
            List<float> h0 = WhereX(run, "Handle0");
            Assert.Equal(3, h0.Count);
            // After Stop the log winds back to the start and stays there.
            Assert.Equal(h0[0], h0[1]);
            Assert.Equal(0, s[0].Stock("DEBARKED_LOG"));
            Assert.Equal("Start", s[0].Text("StartButton/Label"));
            // A Start while the log still winds back ends the wind-back: the next log starts there.
            Assert.Equal(h0[0], h0[2]);
            Assert.Null(s[1].Text("StartButton/Label"));
        }
    }

    public class Furnace
    {
        [Fact]
        public void TapToFill_TapToHeat_BurnGoesOnAcrossARestart_CollectGivesCoalAndExp()
        {
            const string Tap = "down 360 900\nup 360 900\nwait 0.3\n";
            HostRun first = HostRun.Run(ProcessSceneRoute.To(ProcessType.FURNACE_COAL) +
                "console putitem BILLET OAK 35\ntap StartButton\nwait 0.5\nshow\n" +
                Tap + Tap + Tap + Tap + "wait 2\nshow\n" +
                Tap + Tap + Tap + "wait 2\nshow\n", keep: true);
            // The burn lasts 5 s of wall-clock time; the game is closed for part of it.
            HostRun second = HostRun.Run(ProcessSceneRoute.To(ProcessType.FURNACE_COAL, unlock: false) +
                "show\nwait 3\nshow\ntap CollectCoalButton\nwait 1.5\nshow\n", first.DataPath);
            List<ShowBlock> a = first.Shows();
            List<ShowBlock> b = second.Shows();
            Assert.Equal(3, a.Count);
            Assert.Equal(3, b.Count);
            NoFailedCommand(first);
            NoFailedCommand(second);

            // Exactly the 35 billets the furnace takes are enough to start it.
            Assert.Equal(0, a[0].Stock("BILLET"));
            Assert.Equal("0/35", a[0].Text("BilletsCountText"));
            Assert.NotNull(a[1].Text("TemperatureText"));
            Assert.StartsWith("00m 0", a[2].Text("CombustionTimeLeftText"));
            Assert.Null(a[2].Text("StartButton/Label"));

            // Back in the furnace scene after the restart: still burning or done, not idle.
            Assert.Null(b[0].Text("StartButton/Label"));
            Assert.Equal(200, b[0].Exp);
            Assert.Equal(0, b[0].Stock("COAL"));
            Assert.Equal("Collect", b[1].Text("CollectCoalButtonText"));
            Assert.Equal(35, b[2].Stock("COAL"));
            Assert.Equal(215, b[2].Exp);
            Assert.Equal("Start", b[2].Text("StartButton/Label"));
        }
    }
}
