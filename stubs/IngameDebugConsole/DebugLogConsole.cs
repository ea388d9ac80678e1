// Stand-in for the In-game Debug Console (IngameDebugConsole): the ConsoleMethod attribute and the
// console that runs a typed command line. There is no console window; the host passes the lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace IngameDebugConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ConsoleMethodAttribute : Attribute
    {
        internal readonly string command;

        /// <summary>Only the command name is used; there is no help listing here.</summary>
        public ConsoleMethodAttribute(string command, string description, params string[] parameterNames)
        {
            this.command = command;
        }
    }

    public static class DebugLogConsole
    {
        // Command name (any case) -> the static methods carrying it.
        static readonly Dictionary<string, List<MethodInfo>> commands = new Dictionary<string, List<MethodInfo>>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<Assembly> scannedAssemblies = new HashSet<Assembly>();

        /// <summary>
        /// Runs a command line: the first word names the command, the rest are its arguments
        /// (string, int, or an enum name in any case). Errors print one line and never throw.
        /// </summary>
        public static void ExecuteCommand(string line)
        {
            // Arguments are split on whitespace only, so a quoted argument cannot hold spaces
            // here, unlike the In-game Debug Console, which keeps a quoted string together as one
            // argument.
            string[] words = (line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;

            ScanAssemblies();
            List<MethodInfo> candidates;
            if (!commands.TryGetValue(words[0], out candidates))
            {
                PrintError("Unknown command: " + words[0]);
                return;
            }

            int argumentCount = words.Length - 1;
            MethodInfo method = candidates.Find(m => m.GetParameters().Length == argumentCount);
            if (method == null)
            {
                PrintError("Wrong argument count for " + words[0] + ": expected " + candidates[0].GetParameters().Length + ", got " + argumentCount);
                return;
            }

            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!TryConvert(words[i + 1], parameters[i].ParameterType, out arguments[i]))
                {
                    PrintError("Cannot convert '" + words[i + 1] + "' to " + parameters[i].ParameterType.Name + " (" + parameters[i].Name + ") for " + words[0]);
                    return;
                }
            }

            try
            {
                method.Invoke(null, arguments);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                PrintError("Command " + words[0] + " failed: " + inner.GetType().Name + ": " + inner.Message);
            }
        }

        static void PrintError(string message)
        {
            UnityEngine.Debug.LogError("[Console] " + message);
        }

        static bool TryConvert(string word, Type type, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = word;
                return true;
            }
            if (type == typeof(int))
            {
                int i;
                if (!int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return false;
                value = i;
                return true;
            }
            if (type.IsEnum)
            {
                foreach (string name in Enum.GetNames(type))
                {
                    if (string.Equals(name, word, StringComparison.OrdinalIgnoreCase))
                    {
                        value = Enum.Parse(type, name);
                        return true;
                    }
                }
                return false;
            }
            // Every other parameter type fails to convert in this stub, so commands that take
            // float or bool parameters report a conversion error here, whereas the In-game Debug
            // Console also parses those types.
            return false;
        }

        /// <summary>
        /// Collects [ConsoleMethod] static methods from loaded assemblies that can use the attribute
        /// (this one and those referencing it), each assembly once.
        /// </summary>
        static void ScanAssemblies()
        {
            Assembly own = typeof(ConsoleMethodAttribute).Assembly;
            string ownName = own.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!scannedAssemblies.Add(assembly))
                    continue;
                if (assembly != own && !References(assembly, ownName))
                    continue;

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }

                foreach (Type type in types)
                {
                    MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    foreach (MethodInfo method in methods)
                    {
                        foreach (ConsoleMethodAttribute attribute in method.GetCustomAttributes<ConsoleMethodAttribute>(false))
                        {
                            List<MethodInfo> list;
                            if (!commands.TryGetValue(attribute.command, out list))
                            {
                                list = new List<MethodInfo>();
                                commands.Add(attribute.command, list);
                            }
                            list.Add(method);
                        }
                    }
                }
            }
        }

        static bool References(Assembly assembly, string name)
        {
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                if (reference.Name == name)
                    return true;
            }
            return false;
        }
    }
}
