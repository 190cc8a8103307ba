// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJavaRunnable).
// The phone's Java plug-ins are not here: each call is logged as "[Android] Class.method(args)" and returns the type's
// default (empty string for string, null for objects and arrays, 0/false), unless the plain stand-in of the phone's
// Java side in PhoneJavaSide.cs answers it (JavaSide, or the object's own Java side for an object the phone handed
// over); fields read with Get/GetStatic are answered the same way. Java calling back into an AndroidJavaProxy goes through Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string _className;
        readonly Func<string, object[], object> _java;

        // The phone's Java side where it answers: class name -> (method, args) -> result (null: the default).
        public static readonly Dictionary<string, Func<string, object[], object>> JavaSide = new Dictionary<string, Func<string, object[], object>>();

        protected AndroidJavaObject(string className, bool isClass) { _className = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, false) { Log("<init>", args); }
        internal AndroidJavaObject(string className, Func<string, object[], object> java) : this(className, false) { _java = java; }

        void Log(string member, object[] args) =>
            Debug.Log($"[Android] {_className}.{member}({string.Join(", ", args.Select(a => a ?? "null"))})");
        void LogField(string field, string rest = "") => Debug.Log($"[Android] {_className}.{field}{rest}");

        static T Default<T>() => typeof(T) == typeof(string) ? (T)(object)"" : default;

        // A method call (args) or a field read (args null).
        T Answer<T>(string member, object[] args)
        {
            if (args == null) LogField(member); else Log(member, args);
            var java = _java ?? (JavaSide.TryGetValue(_className, out var side) ? side : null);
            return java?.Invoke(member, args ?? new object[0]) is T t ? t : Default<T>();
        }

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T Get<T>(string fieldName) => Answer<T>(fieldName, null);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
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

        // Java calling the proxy: the C# method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            return null;
        }
    }
}
