using System.Collections.Generic;

/// <summary>
/// Host commands that take a game from the branch scene to another process's scene the way a player
/// does: level up, hold the coins and components, open the process tree, select the node, unlock it,
/// go. The needs are host/GameTreeData.cs's (BuildProcesses and the skill levels' exp ends).
/// With stop, the tutorial's first stage (Start, a branch cut) is played first, so the first
/// level-up gives Stop back and it works in the process scene as well.
/// </summary>
public static class ProcessSceneRoute
{
    static readonly int[] LevelEndExp = { 10, 40, 100, 200 };

    public static string To(ProcessType type, bool unlock = true, bool stop = false)
    {
        List<string> c = new List<string>();
        if (stop)
            c.Add(BranchSwipes.StartAndSwipe(3).TrimEnd('\n'));
        if (unlock)
        {
            switch (type)
            {
                case ProcessType.CUT_LOG:
                    Needs(c, 2, 100, "BRANCH 5");
                    break;
                case ProcessType.CUT_SHORT_LOG:
                    Needs(c, 3, 200, "LOG 3", "SHORT_LOG 4");
                    break;
                case ProcessType.DEBARKING:
                    Needs(c, 4, 300, "BILLET 8");
                    break;
                case ProcessType.FURNACE_COAL:
                    Needs(c, 5, 400, "BILLET 10", "DEBARKED_LOG 2");
                    break;
            }
        }
        if (stop)
            c.Add("tap SuspendButton\nwait 0.6");
        c.Add("wait 0.2");
        c.Add("tap SwitchButton");
        c.Add("wait 0.4");
        c.Add("tap Node" + type);
        c.Add("wait 0.4");
        if (unlock)
        {
            // The node turns unlocked when the coin effect lands (1 s).
            c.Add("tap TreeUnlockButton");
            c.Add("wait 1.2");
        }
        c.Add("tap GoToProcessButton");
        c.Add("wait 0.5");
        return string.Join("\n", c) + "\n";
    }

    /// <summary>
    /// Coins and components first, then one level at a time: exp up to the level's end, the dialog
    /// draws about 1.1 s later and grants its coins 1 s after that; then it is closed.
    /// </summary>
    static void Needs(List<string> c, int level, int coins, params string[] components)
    {
        c.Add("console addv coins " + coins);
        foreach (string component in components)
        {
            string[] w = component.Split(' ');
            c.Add("console putitem " + w[0] + " OAK " + w[1]);
        }
        int exp = 0;
        for (int i = 0; i < level - 1; i++)
        {
            c.Add("console addv exp " + (LevelEndExp[i] - exp));
            c.Add("wait 2.3");
            c.Add("tap SkillRiseCloseButton");
            exp = LevelEndExp[i];
        }
    }
}
