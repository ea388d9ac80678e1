// Stand-in for the Unity engine's application services (UnityEngine): Application, Screen, Time and
// Debug. Time advances by a fixed 1/60 s per frame. Debug prints one line per call to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static int s_TargetFrameRate = -1;

        public static string identifier
        {
            get { return "com.example.woodprocessing"; }
        }

        /// <summary>The folder named by the environment variable GAME_DATA_PATH, or ./saves.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "saves");
                return Path.GetFullPath(path);
            }
        }

        /// <summary>Stored only: the player loop always runs at 60 frames per second.</summary>
        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }
    }

    public static class Screen
    {
        internal static int s_Width = 720;
        internal static int s_Height = 1280;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return (float)PlayerLoop.FrameSeconds; }
        }

        public static float time
        {
            get { return (float)PlayerLoop.s_Time; }
        }

        public static int frameCount
        {
            get { return PlayerLoop.s_FrameCount; }
        }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        /// <summary>An uncaught exception: its type, message and first stack line, as an error.</summary>
        internal static void LogException(Exception e)
        {
            string where = string.Empty;
            if (e.StackTrace != null)
            {
                // The first frame of the game's own code tells more than the engine's own frames.
                string[] lines = e.StackTrace.Split('\n');
                where = " " + lines[0].Trim();
                foreach (string line in lines)
                {
                    string l = line.Trim();
                    if (!l.StartsWith("at UnityEngine.") && !l.StartsWith("at DG.") && !l.StartsWith("at System."))
                    {
                        where = " " + l;
                        break;
                    }
                }
            }
            Write("Error: ", e.GetType().Name + ": " + e.Message + where);
        }

        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            text = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
        }
    }
}
