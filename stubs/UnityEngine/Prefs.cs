// Stand-in for the Unity engine's PlayerPrefs and JsonUtility (UnityEngine). PlayerPrefs keep int and
// string values in memory and persist them as JSON in
// <Application.persistentDataPath>/playerprefs.json: the file is read on first use (again whenever
// the data path changes) and written by Save. JsonUtility hands on to Newtonsoft.Json, serializing
// public fields and [SerializeField] ones, not properties, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_LoadedPath;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Store Current
        {
            get
            {
                string path = FilePath;
                if (s_Store == null || s_LoadedPath != path)
                {
                    s_LoadedPath = path;
                    s_Store = Load(path);
                }
                return s_Store;
            }
        }

        static Store Load(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    Store loaded = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                    if (loaded != null)
                    {
                        loaded.ints = loaded.ints ?? new Dictionary<string, int>();
                        loaded.strings = loaded.strings ?? new Dictionary<string, string>();
                        return loaded;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return new Store();
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                int value;
                return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Store store = Current;
                store.strings.Remove(key);
                store.ints[key] = value;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                string value;
                return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Store store = Current;
                store.ints.Remove(key);
                store.strings[key] = value ?? string.Empty;
            }
        }

        /// <summary>Removes every key; the file changes at the next Save.</summary>
        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Store store = Current;
                store.ints.Clear();
                store.strings.Clear();
            }
        }

        /// <summary>Writes every key to the file.</summary>
        public static void Save()
        {
            // Only this call writes the file; Unity also saves PlayerPrefs by itself when the
            // application quits.
            lock (s_Lock)
            {
                Store store = Current;
                string path = s_LoadedPath;
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    string temp = path + ".tmp";
                    File.WriteAllText(temp, JsonConvert.SerializeObject(store, Formatting.Indented));
                    File.Move(temp, path, true);
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayerPrefs: could not write " + path + ": " + e.Message);
                }
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json still handles dictionaries, top-level arrays and fields whose class
        /// lacks [Serializable], so these serialize here, unlike Unity's JsonUtility, which does
        /// not handle them.
        /// </summary>
        sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                            continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver()
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
                return string.Empty;
            return JsonConvert.SerializeObject(obj, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }
    }
}
