// Plain stand-in for Unity's Android bridge: there is no device here, so each call is logged with its arguments.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made through the bridge, as "Class.method(args)", so a host can read them.</summary>
        public static readonly List<string> calls = new List<string>();
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static void Log(string text) { calls.Add(text); Debug.Log("Android: " + text); }
        static string Args(object[] a) => string.Join(", ", (a ?? new object[0]).Select(x => x?.ToString() ?? "null"));
        public void Call(string method, params object[] args) => Log(className + "." + method + "(" + Args(args) + ")");
        public T Call<T>(string method, params object[] args) { Log(className + "." + method + "(" + Args(args) + ")"); return default; }
        public void CallStatic(string method, params object[] args) => Log(className + "." + method + "(" + Args(args) + ")");
        public T CallStatic<T>(string method, params object[] args) { Log(className + "." + method + "(" + Args(args) + ")"); return default; }
        public T GetStatic<T>(string field)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + field);
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
