// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJavaRunnable).
// The phone's Java side is not here: each call is logged as "[Android] Class.method(args)" and returns the type's
// default (empty string for string, null for objects and arrays, 0/false); no AndroidJavaProxy callback ever fires.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string _className;

        protected AndroidJavaObject(string className, bool isClass) { _className = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, false) { Log("<init>", args); }

        void Log(string member, object[] args) =>
            Debug.Log($"[Android] {_className}.{member}({string.Join(", ", args.Select(a => a ?? "null"))})");
        void LogField(string field, string rest = "") => Debug.Log($"[Android] {_className}.{field}{rest}");

        static T Default<T>() => typeof(T) == typeof(string) ? (T)(object)"" : default;

        public void Call(string methodName, params object[] args) => Log(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Default<T>(); }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Default<T>(); }
        public T Get<T>(string fieldName) { LogField(fieldName); return Default<T>(); }
        public T GetStatic<T>(string fieldName) { LogField(fieldName); return Default<T>(); }
        public void Set<T>(string fieldName, T val) => LogField(fieldName, " = " + val);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
