/*
 * Sends SDK log lines to Unity's console as "tag: msg": LOGE as errors, while LOGI and LOGD both
 * go out as plain logs.
 */
using UnityEngine;

namespace GALBENIX
{
    public static class EVDELIALogCore
    {
        public static void LOGE(string tag, string msg) { Debug.LogError(tag + ": " + msg); }
        public static void LOGI(string tag, string msg) { Debug.Log(tag + ": " + msg); }
        public static void LOGD(string tag, string msg) { Debug.Log(tag + ": " + msg); }
    }
}
