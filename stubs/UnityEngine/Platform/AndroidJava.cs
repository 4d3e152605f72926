// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: the device. Every call is
// recorded ("Class.method(arg, ...)" in Calls); a call answers what the host set for
// "Class.method" in Answers, else the type's default (an AndroidJavaObject result is a stand-in
// object of that method's name, so chained calls reach the device too).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Host: every call the game made on the device, in order.
        public static readonly List<string> Calls = new List<string>();
        // Host: answers by "Class.method", e.g.
        // Answers["java.util.Locale.getDefault.getCountry"] = "HK".
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        static AndroidJavaObject()
        {
            EngineHost.ResetHooks += () =>
            {
                Calls.Clear();
                Answers.Clear();
            };
        }

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName, new object[0]);
        }

        ReturnType Answer<ReturnType>(string member, object[] args)
        {
            string key = className + "." + member;
            Calls.Add(key + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
            if (Answers.TryGetValue(key, out object answer))
            {
                return (ReturnType)answer;
            }
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                return (ReturnType)(object)new AndroidJavaObject(key);
            }
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
