/*
 * Checks GameData's value events, SkillManager's level loading and SimpleAchievementHandler's
 * stars against fixed numbers. Each test attaches to static events or changes static values or the
 * environment, then detaches or restores what it must in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Tests in one xUnit collection run one at a time, which matters because these share GameData's
/// static values and the process environment.
/// </summary>
[Collection("InProcess")]
public class ProgressRulesTests
{
    [Fact]
    public void SilentAdds_RaiseNoEvent_UpdateReportsFromTheLastAnnouncedValue()
    {
        List<string> events = new List<string>();
        // The coins handler also reads GameData.Coins, which shows whether the setter raises the
        // event before or after storing the new value.
        Action<int, int> coins = (a, b) => events.Add("coins " + a + ">" + b + " read " + GameData.Coins);
        Action<int, int> exp = (a, b) => events.Add("exp " + a + ">" + b);
        Action<int, int> level = (a, b) => events.Add("level " + a + ">" + b);
        GameData.OnCoinsChanged += coins;
        GameData.OnExpChanged += exp;
        GameData.OnExpLevelChanged += level;
        try
        {
            // Setting each value and then calling UpdateSilentAddedValue lines up the last
            // announced value with it, so after events.Clear the reports start from 40 coins, 100
            // exp and level 2.
            GameData.Coins = 40;
            GameData.UpdateSilentAddedValue(ValuesType.COINS);
            GameData.Exp = 100;
            GameData.UpdateSilentAddedValue(ValuesType.EXP);
            GameData.ExpLevel = 2;
            GameData.UpdateSilentAddedValue(ValuesType.EXP_LEVEL);
            events.Clear();

            // The setter reports (old, new) before it writes.
            GameData.Coins = 50;
            // COINS keeps the pre-add value for the later report: 50 -> 70.
            GameData.AddValueSilent(ValuesType.COINS, 20);
            Assert.Equal(70, GameData.Coins);
            GameData.UpdateSilentAddedValue(ValuesType.COINS);
            // The Add*ValueSilent forms leave the cache: the report covers everything since.
            GameData.AddCoinsValueSilent(5);
            GameData.AddCoinsValueSilent(7);
            GameData.UpdateSilentAddedValue(ValuesType.COINS);
            // EXP moves the cache with the value (the counter was animated already); the level
            // check still gets the new total.
            GameData.AddValueSilent(ValuesType.EXP, 30);
            GameData.UpdateSilentAddedValue(ValuesType.EXP);
            GameData.AddExpValueSilent(10);
            GameData.UpdateSilentAddedValue(ValuesType.EXP);
            GameData.AddExpLevelValueSilent(1);
            GameData.UpdateSilentAddedValue(ValuesType.EXP_LEVEL);
            // Trace: coins 40 set to 50, then +20 silent reported as 50>70, then +5 and +7
            // reported together as 70>82; exp 100+30 reports 130>130 because the cache moved too,
            // then +10 reports 130>140.
            Assert.Equal(new[]
            {
                "coins 40>50 read 40", "coins 50>70 read 70", "coins 70>82 read 82",
                "exp 130>130", "exp 130>140", "level 2>3"
            }, events);
            Assert.Equal((82, 140, 3), (GameData.Coins, GameData.Exp, GameData.ExpLevel));
        }
        finally
        {
            // The events are static, so handlers left attached would keep writing into this list
            // during later tests.
            GameData.OnCoinsChanged -= coins;
            GameData.OnExpChanged -= exp;
            GameData.OnExpLevelChanged -= level;
        }
    }

    [Fact]
    public void SkillLevel_SavedLevelPastTheLastDefined_LoadsTheLastLevel()
    {
        SkillManager m = new UnityEngine.GameObject("Skills").AddComponent<SkillManager>();
        // Only levels 1 and 2 are defined while the saved level set below is 3, one past the last.
        m.skillLevels = new[] { new SkillLevel { level = 1, targetLevel = 2 }, new SkillLevel { level = 2, targetLevel = 3 } };
        int saved = GameData.ExpLevel;
        GameData.ExpLevel = 3;
        try
        {
            m.LoadData();
            Assert.Equal(2, m.currentSkillLevel.level);
        }
        finally
        {
            // Detaching m.OnExpChanged keeps the static event from calling this manager once the
            // test is over.
            GameData.OnExpChanged -= m.OnExpChanged;
            GameData.ExpLevel = saved;
        }
    }

    [Fact]
    public void Achievement_OnePendingClaimAtATime_ClaimingMovesToTheNextStar_Saved()
    {
        string previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        // A new folder per run, named from a fresh GUID, keeps saved progress from any earlier run
        // out of the test.
        string folder = Path.Combine(Path.GetTempPath(), "woodgame-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        List<int> ups = new List<int>();
        // Both handlers built here add to the same ups list, so popups are counted across the
        // first instance and the reloaded one.
        Func<SimpleAchievementHandler> make = () =>
        {
            SimpleAchievementHandler h = new SimpleAchievementHandler
            {
                type = Achievement.COLLECT_BRANCH,
                stageProperties = new[] { 10, 20, 30 }
                    .Select(c => new AchievementProperties { reward = new AchievementReward { coins = c } }).ToArray()
            };
            h.OnAchievementUp += a => ups.Add(a.reward.coins);
            h.Initialize();
            return h;
        };
        try
        {
            SimpleAchievementHandler h = make();
            h.Increment(30);
            // The star targets seen in this test are 50, 250 and 1000, and 30 is below the first.
            Assert.Equal("30/50", h.GetProgress().progressBarText);
            Assert.Empty(ups);
            // Crossing 50 and 250 at once flags one reward; nothing more while it waits.
            h.Increment(250);
            h.Increment(1000);
            Assert.Equal(new[] { 10 }, ups);
            h.SaveProgress();

            // A new start reads value, star and the pending claim back without a second popup.
            h = make();
            Assert.True(h.GetProgress().needsToClaimReward);
            // While the first reward waits, the bar still shows the first star's target of 50.
            Assert.Equal("1280/50", h.GetProgress().progressBarText);
            Assert.Equal(new[] { 10 }, ups);
            // Claiming moves to the next star, whose target is already passed: flagged at once.
            h.ClaimReward();
            // Each claim moves to the next star, and 1280 already passes 250 and 1000, so rewards
            // 20 and 30 are flagged at once.
            h.ClaimReward();
            Assert.Equal(new[] { 10, 20, 30 }, ups);
            h.ClaimReward();
            h.ClaimReward();
            h.Increment(5);
            AchievementProgress p = h.GetProgress();
            Assert.Equal((3, 3, false), (p.starsProgress, p.starsCount, p.needsToClaimReward));
            // 1285 exceeds the last target of 1000, and the bar value stays at 1.
            Assert.Equal(("1285/1000", 1f), (p.progressBarText, p.progressBarValue));
            Assert.Equal(new[] { 10, 20, 30 }, ups);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", previous);
            // Directory.Delete throws on a missing folder, so it runs only if a save created one.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
