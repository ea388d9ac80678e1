// Stand-in for the Unity engine's Android Java bridge (UnityEngine): AndroidJavaClass and
// AndroidJavaObject stand for the device, which is not rebuilt. They record the calls made on them.
// Call("startActivity", intent) prints the intent's action and the URI it carries. Static fields
// read with GetStatic give the Android constant where one is known (Intent.ACTION_VIEW), else the
// field's name; an object field gives a new recording object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, string> s_StringConstants = new Dictionary<string, string>
        {
            { "android.content.Intent.ACTION_VIEW", "android.intent.action.VIEW" }
        };

        internal readonly string m_ClassName;
        internal readonly object[] m_Arguments;
        internal readonly List<string> m_Calls = new List<string>();
        internal string m_Action;
        internal string m_Data;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Arguments = args ?? new object[0];
            // An intent made with (action[, uri]) keeps both.
            if (className == "android.content.Intent")
            {
                if (m_Arguments.Length > 0 && m_Arguments[0] is string)
                    m_Action = (string)m_Arguments[0];
                if (m_Arguments.Length > 1)
                    m_Data = Describe(m_Arguments[1]);
            }
        }

        public void Call(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            Record(methodName, args);
            if (methodName == "startActivity" && args.Length > 0)
            {
                AndroidJavaObject intent = args[0] as AndroidJavaObject;
                string action = intent != null ? intent.m_Action : null;
                string data = intent != null ? intent.m_Data : null;
                Debug.Log("[Device] startActivity action=" + (action ?? "(none)") + " uri=" + (data ?? "(none)"));
            }
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            Record(methodName, args);
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                // android.net.Uri.parse(s) gives a Uri object that carries s.
                string resultClass = m_ClassName == "android.net.Uri" ? "android.net.Uri" : m_ClassName + "." + methodName;
                return (ReturnType)(object)new AndroidJavaObject(resultClass, args);
            }
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record("get " + fieldName, new object[0]);
            if (typeof(FieldType) == typeof(string))
            {
                string value;
                if (!s_StringConstants.TryGetValue(m_ClassName + "." + fieldName, out value))
                    value = fieldName;
                return (FieldType)(object)value;
            }
            if (typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
            return default(FieldType);
        }

        public void Dispose()
        {
        }

        void Record(string methodName, object[] args)
        {
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                parts[i] = Describe(args[i]);
            m_Calls.Add(methodName + "(" + string.Join(", ", parts) + ")");
        }

        static string Describe(object value)
        {
            AndroidJavaObject o = value as AndroidJavaObject;
            if (o != null)
            {
                if (o.m_ClassName == "android.net.Uri" && o.m_Arguments.Length > 0)
                    return Convert.ToString(o.m_Arguments[0]);
                return o.m_ClassName;
            }
            return value == null ? "null" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
