using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

// Host-process tests mostly wait on the game's wall-clock pace, so more run at once than there are cores.
[assembly: Xunit.CollectionBehavior(MaxParallelThreads = 6)]

/// <summary>
/// Runs the host program as its own process: typed commands on stdin, the whole output back once it
/// has quit. Each run gets a fresh save folder (GAME_DATA_PATH) unless it is handed the folder of an
/// earlier run, and a fixed GAME_RANDOM_SEED. The folder is deleted after the run unless kept.
/// </summary>
public sealed class HostRun
{
    public string DataPath;
    public string Output;
    public string Errors;
    public int ExitCode;

    public static HostRun Run(string commands, string dataPath = null, bool keep = false, int timeoutSeconds = 120)
    {
        HostRun run = new HostRun();
        run.DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "woodgame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(run.DataPath);
        ProcessStartInfo info = new ProcessStartInfo("dotnet");
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        info.WorkingDirectory = run.DataPath;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.UseShellExecute = false;
        info.Environment["GAME_DATA_PATH"] = run.DataPath;
        info.Environment["GAME_RANDOM_SEED"] = "7";
        try
        {
            using (Process p = Process.Start(info))
            {
                Task<string> output = p.StandardOutput.ReadToEndAsync();
                Task<string> errors = p.StandardError.ReadToEndAsync();
                try
                {
                    p.StandardInput.Write(commands.Replace("\r", "").TrimEnd('\n') + "\n");
                    p.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The host quit before reading everything; its output tells why.
                }
                if (!p.WaitForExit(timeoutSeconds * 1000))
                {
                    p.Kill(true);
                    p.WaitForExit();
                    throw new TimeoutException("host still running after " + timeoutSeconds + " s; output:\n" + output.Result + errors.Result);
                }
                p.WaitForExit();
                run.Output = output.Result.Replace("\r", "");
                run.Errors = errors.Result.Replace("\r", "");
                run.ExitCode = p.ExitCode;
            }
        }
        finally
        {
            if (!keep)
                Directory.Delete(run.DataPath, true);
        }
        return run;
    }

    /// <summary>The output's lines.</summary>
    public string[] Lines()
    {
        return Output.Split('\n');
    }

    /// <summary>How many output lines equal the given line.</summary>
    public int Count(string line)
    {
        return Lines().Count(l => l == line);
    }

    /// <summary>Every `show` block in the output, in order.</summary>
    public List<ShowBlock> Shows()
    {
        List<ShowBlock> shows = new List<ShowBlock>();
        ShowBlock current = null;
        string part = null;
        foreach (string line in Output.Split('\n'))
        {
            if (line == "-- screen")
            {
                current = new ShowBlock();
                shows.Add(current);
                part = line;
            }
            else if (current == null)
                continue;
            else if (line == "--")
                current = null;
            else if (line == "-- values" || line == "-- stocks")
                part = line;
            else if (part == "-- screen")
                current.Screen.Add(line);
            else if (part == "-- values")
                current.ReadValues(line);
            else
                current.ReadStock(line);
        }
        return shows;
    }

    /// <summary>The n-th `show` block (0-based); negative counts from the end, -1 is the last.</summary>
    public ShowBlock Show(int n = -1)
    {
        List<ShowBlock> shows = Shows();
        if (shows.Count == 0)
            throw new InvalidOperationException("no show block in the output:\n" + Output + Errors);
        return shows[n < 0 ? shows.Count + n : n];
    }
}

/// <summary>One `show` block: the screen's "path: text" lines, the values and the stocks.</summary>
public sealed class ShowBlock
{
    public readonly List<string> Screen = new List<string>();
    public readonly Dictionary<string, int> Values = new Dictionary<string, int>();
    readonly Dictionary<string, Dictionary<string, int>> stocks = new Dictionary<string, Dictionary<string, int>>();

    public int Coins { get { return Values["coins"]; } }
    public int Gems { get { return Values["gems"]; } }
    public int Exp { get { return Values["exp"]; } }
    public int Level { get { return Values["level"]; } }

    /// <summary>"coins N gems N exp N level N"</summary>
    internal void ReadValues(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int v;
        for (int i = 0; i + 1 < w.Length; i += 2)
            if (int.TryParse(w[i + 1], out v))
                Values[w[i]] = v;
    }

    /// <summary>"LOG 3 OAK=3 BIRCH=0 ..." or "COAL 0"; other lines (an error) are skipped.</summary>
    internal void ReadStock(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int total, v;
        if (w.Length < 2 || !int.TryParse(w[1], out total))
            return;
        Dictionary<string, int> amounts = new Dictionary<string, int>();
        amounts[""] = total;
        for (int i = 2; i < w.Length; i++)
        {
            string[] kv = w[i].Split('=');
            if (kv.Length == 2 && int.TryParse(kv[1], out v))
                amounts[kv[0]] = v;
        }
        stocks[w[0]] = amounts;
    }

    /// <summary>A stock's total, or one species' amount.</summary>
    public int Stock(string item, string wood = "")
    {
        return stocks[item][wood];
    }

    /// <summary>The texts of every shown object whose path ends with the given name, in screen order.</summary>
    public List<string> Texts(string name)
    {
        List<string> texts = new List<string>();
        foreach (string line in Screen)
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            if (colon < 0)
                continue;
            string path = line.Substring(0, colon);
            if (path == name || path.EndsWith("/" + name, StringComparison.Ordinal))
                texts.Add(line.Substring(colon + 2));
        }
        return texts;
    }

    /// <summary>Index of the first screen line that contains the given part, or -1.</summary>
    public int Line(string part)
    {
        return Screen.FindIndex(l => l.Contains(part));
    }

    /// <summary>The text of the first shown object whose path ends with the given name, or null.</summary>
    public string Text(string name)
    {
        return Texts(name).FirstOrDefault();
    }
}
