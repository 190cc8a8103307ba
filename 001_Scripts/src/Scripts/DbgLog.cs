/*
 * Static helpers that put a tag in front of each message and pass it to Unity's Debug logging,
 * adding the context object only when one is given.
 */
using UnityEngine;

namespace DbgLog
{
    public class Dbg
    {
        private Dbg() { }

        public static void Log(string tag, object message, Object context = null)
        {
            if (context != null)
                Debug.Log(tag + message, context);
            else
                Debug.Log(tag + message);
        }

        public static void LogError(string tag, object message, Object context = null)
        {
            if (context != null)
                Debug.LogError(tag + message, context);
            else
                Debug.LogError(tag + message);
        }

        public static void LogFormat(string tag, string format, params object[] args)
        {
            // The tag is joined to the format string, so any braces in the tag are read as format
            // placeholders.
            Debug.LogFormat(tag + format, args);
        }
    }
}
