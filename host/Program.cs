/*
 * Runs the game without a player window, driven by typed commands. Main registers one scene
 * builder for each process type except GET_BRANCHED_LOG, wrapping each in Kit.Build so blank
 * fields get filled, then loads the branch-cutting scene and runs one frame. A background thread
 * copies standard input lines into a blocking queue. The main thread then loops: it applies a
 * queued command when one is waiting, and otherwise runs a frame, so frames only advance while no
 * input is pending. Input commands set mouse or pointer state and then run a frame so the game
 * sees it; Quit ends the run on "quit" or at the end of input.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TMPro;
using UnityEngine;

/// <summary>
/// The program users start: it plays the part of the Unity player. It registers a scene per
/// process, loads the branch scene, runs frames at 60 per second and applies typed commands
/// (one per line on standard input) between frames. The end of input quits like "quit".
/// </summary>
public static class Program
{
    /// <summary>
    /// Only the reader thread adds lines and only the main loop takes them; CompleteAdding at the
    /// end of input lets IsCompleted end the loop once the queue is drained.
    /// </summary>
    static readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    public static void Main(string[] args)
    {
        // The invariant culture is set for new threads and for this one, so parsed and printed
        // numbers use a dot as the decimal separator whatever the system locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        EngineDriver.SetScreenSize(720, 1280);
        foreach (ProcessType type in Enum.GetValues(typeof(ProcessType)))
        {
            if (type == ProcessType.GET_BRANCHED_LOG)
                continue;
            ProcessType sceneType = type;
            // Each builder calls GameTree.EnsureBuilt before building the scene of its own process
            // type, all inside one Kit.Build.
            EngineDriver.RegisterScene(type.ToString(), () => Kit.Build(() =>
            {
                GameTree.EnsureBuilt();
                ProcessScenes.Build(sceneType);
            }));
        }
        EngineDriver.LoadFirstScene(ProcessType.CUT_BRANCHED_LOG.ToString());
        // One frame runs before any command is read.
        EngineDriver.RunFrame();

        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        });
        // As a background thread, a reader still blocked in ReadLine does not keep the process
        // alive after Main returns.
        reader.IsBackground = true;
        reader.Start();

        while (true)
        {
            string line;
            // TryTake with no timeout returns at once, so an empty but open queue costs one frame
            // per pass.
            if (lines.TryTake(out line))
            {
                if (!Apply(line.Trim()))
                    break;
            }
            else if (lines.IsCompleted)
            {
                break;
            }
            else
            {
                EngineDriver.RunFrame();
            }
        }
        Quit();
    }

    static void Quit()
    {
        EngineDriver.FocusLost();
        EngineDriver.Quit();
        Console.Out.Flush();
    }

    /// <summary>Applies one command; false for quit.</summary>
    static bool Apply(string line)
    {
        // Blank lines and lines starting with # are skipped and keep the loop running.
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        // Commands that name an object take the rest of the line after the command word rather
        // than w[1], so names containing spaces still work: "tap Ship Button" looks up "Ship
        // Button".
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // A bad number, a missing argument or an unknown object prints one Error line, and the
        // loop goes on with the next command.
        try
        {
            switch (w[0])
            {
                case "tap":
                    Tap(Find(line.Substring(4).Trim()));
                    break;
                case "down":
                    // An optional fourth word picks the mouse button; it defaults to 0.
                    Mouse(P(w[1], w[2]), true, w.Length > 3 ? int.Parse(w[3]) : 0);
                    break;
                case "move":
                    EngineDriver.SetMousePosition(P(w[1], w[2]));
                    EngineDriver.RunFrame();
                    break;
                case "up":
                    Mouse(P(w[1], w[2]), false, w.Length > 3 ? int.Parse(w[3]) : 0);
                    break;
                case "press":
                    Press(Find(line.Substring(6).Trim()));
                    break;
                case "release":
                    Release(Find(line.Substring(8).Trim()));
                    break;
                case "swipe":
                    // The arguments are swipe x1 y1 x2 y2 frames.
                    Swipe(P(w[1], w[2]), P(w[3], w[4]), int.Parse(w[5]));
                    break;
                case "where":
                    Vector2 p = ScreenPoint(Find(line.Substring(6).Trim()));
                    Console.WriteLine("where " + line.Substring(6).Trim() + " " + Num(p.x) + " " + Num(p.y));
                    break;
                case "key":
                    // The key name is matched against KeyCode ignoring case.
                    EngineDriver.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    EngineDriver.RunFrame();
                    break;
                case "wait":
                    EngineDriver.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "console":
                    IngameDebugConsole.DebugLogConsole.ExecuteCommand(line.Substring(7).Trim());
                    EngineDriver.RunFrame();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Error: unknown command " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + line + ": " + e.Message);
        }
        // Output is flushed after every command so a process reading the output sees each result
        // without delay.
        Console.Out.Flush();
        return true;
    }

    static Vector2 P(string x, string y)
    {
        return new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
    }

    static string Num(float f)
    {
        // Math.Round rounds halves to even, so 2.5 prints as 2 and 3.5 prints as 4.
        return Math.Round(f).ToString(CultureInfo.InvariantCulture);
    }

    static void Mouse(Vector2 p, bool held, int button = 0)
    {
        EngineDriver.SetMousePosition(p);
        EngineDriver.SetMouseButton(button, held);
        EngineDriver.RunFrame();
    }

    static void Swipe(Vector2 from, Vector2 to, int frames)
    {
        Mouse(from, true);
        // Step i sits at i/frames of the way, so the last step lands exactly on the end point.
        // From (100, 640) to (600, 640) in 5 frames, the pointer moves 100 px per frame. With 0
        // frames the loop is skipped and only the down and up events remain.
        for (int i = 1; i <= frames; i++)
        {
            EngineDriver.SetMousePosition(new Vector2(from.x + (to.x - from.x) * i / frames, from.y + (to.y - from.y) * i / frames));
            EngineDriver.RunFrame();
        }
        Mouse(to, false);
    }

    /// <summary>
    /// A UI object gets pointer enter and down, a frame, then up and click, as a finger tap on a
    /// button would. Anything else is tapped with the mouse at its screen point.
    /// </summary>
    static void Tap(GameObject go)
    {
        Vector2 p = ScreenPoint(go);
        // Objects without a RectTransform get a real mouse down and up, each followed by its own
        // frame.
        if (go.GetComponent<RectTransform>() == null)
        {
            Mouse(p, true);
            Mouse(p, false);
            return;
        }
        Press(go);
        Release(go);
    }

    /// <summary>Pointer enter and down on a UI object, then a frame; the press is held until release.</summary>
    static void Press(GameObject go)
    {
        Vector2 p = ScreenPoint(go);
        EngineDriver.SetMousePosition(p);
        EngineDriver.SendPointer(go, PointerEventKind.Enter, p);
        EngineDriver.SendPointer(go, PointerEventKind.Down, p);
        EngineDriver.RunFrame();
    }

    /// <summary>Pointer up and click on a UI object, then a frame.</summary>
    static void Release(GameObject go)
    {
        Vector2 p = ScreenPoint(go);
        EngineDriver.SendPointer(go, PointerEventKind.Up, p);
        EngineDriver.SendPointer(go, PointerEventKind.Click, p);
        EngineDriver.RunFrame();
    }

    /// <summary>UI objects sit in screen pixels; 3D objects go through the current process's camera.</summary>
    static Vector2 ScreenPoint(GameObject go)
    {
        Vector3 w = go.transform.position;
        // For a UI object, its world position is read directly as screen pixels.
        if (go.GetComponent<RectTransform>() != null)
            return new Vector2(w.x, w.y);
        // Non-UI objects are projected through the camera of Game.instance.currentProcess, so this
        // needs a current process.
        Camera cam = Game.instance.currentProcess.GetMiscellaneous().camera;
        Vector3 s = cam.WorldToScreenPoint(w);
        return new Vector2(s.x, s.y);
    }

    /// <summary>The first active object, in tree order, whose name or path ends with the given name.</summary>
    static GameObject Find(string name)
    {
        foreach (GameObject root in EngineDriver.RootObjects())
        {
            GameObject found = Find(root.transform, "", name);
            if (found != null)
                return found;
        }
        throw new ArgumentException("no active object named " + name);
    }

    static GameObject Find(Transform t, string parentPath, string name)
    {
        // An inactive object hides its whole subtree, so nothing under it can match.
        if (!t.gameObject.activeInHierarchy)
            return null;
        string path = parentPath.Length == 0 ? t.gameObject.name : parentPath + "/" + t.gameObject.name;
        // The "/" prefix makes only whole names match. "ShipLogsButton" and
        // "BranchProcessCanvas/ShipLogsButton" both find that button, but "LogsButton" does not.
        // The search is depth-first and returns the first match it reaches.
        if (path == name || path.EndsWith("/" + name))
            return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Find(t.GetChild(i), path, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>Every shown text with its object path, then the values and every stock's amounts.</summary>
    static void Show()
    {
        Console.WriteLine("-- screen");
        foreach (GameObject root in EngineDriver.RootObjects())
            ShowTexts(root.transform, "");
        Console.WriteLine("-- values");
        Console.WriteLine("coins " + GameData.Coins + " gems " + GameData.Gems + " exp " + GameData.Exp + " level " + GameData.ExpLevel);
        Console.WriteLine("-- stocks");
        foreach (IItemStock stock in GameData.instance.stock)
        {
            string line = stock.GetItemType() + " " + stock.GetAmount(null);
            // For generic stock types, the line also lists amounts for the WoodType values cast
            // from 3 to 7.
            if (stock.GetType().IsGenericType)
            {
                for (int i = 3; i < 8; i++)
                    line += " " + (WoodType)i + "=" + stock.GetAmount((WoodType)i);
            }
            Console.WriteLine(line);
        }
        Console.WriteLine("--");
    }

    /// <summary>Texts on inactive objects or under a zero scale are not on screen.</summary>
    static void ShowTexts(Transform t, string parentPath)
    {
        Vector3 s = t.localScale;
        // A zero x or y scale drops the object and all of its children, just as inactivity does.
        if (!t.gameObject.activeInHierarchy || s.x == 0f || s.y == 0f)
            return;
        string path = parentPath.Length == 0 ? t.gameObject.name : parentPath + "/" + t.gameObject.name;
        TMP_Text text = t.gameObject.GetComponent<TMP_Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            Console.WriteLine(path + ": " + text.text.Replace("\n", " "));
        for (int i = 0; i < t.childCount; i++)
            ShowTexts(t.GetChild(i), path);
    }
}
