/*
 * Receives callbacks from Java through AndroidJavaProxy objects. It also turns the Java list of
 * launcher app infos into LocalApp objects, reading each app's fields and its icon bytes from
 * PmUtils.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace Plugin
{
    public delegate void AppLoaded(List<LocalApp> apps);
    public delegate void AppInstalled(string packageName, int code, string msg);
    public delegate void AppChanged(string packageName, string action);

    // Java's PmUtils hands the launcher apps here when it has loaded them.
    public class AppLoadCallBack : AndroidJavaProxy
    {
        public const string PmUtils = "com.selmelin.hy.vr.plugin.utils.PmUtils";
        /// <summary>
        /// Subscribers get the converted list when Java calls onAppLoaded.
        /// </summary>
        public event AppLoaded _appload;

        /// <summary>
        /// Implements the Java interface nested in PmUtils, so the method names below must match
        /// that interface's methods.
        /// </summary>
        public AppLoadCallBack() : base(PmUtils + "$AppLoadCallBack")
        {
        }

        public void onAppLoaded(AndroidJavaObject apps) => _appload?.Invoke(ToLocalApps(apps));

        // A Java list of app infos as LocalApps.
        public static List<LocalApp> ToLocalApps(AndroidJavaObject list)
        {
            var apps = new List<LocalApp>();
            // A null list gives an empty result, and null entries are skipped.
            var count = list?.Call<int>("size") ?? 0;
            using (var pmUtils = new AndroidJavaClass(PmUtils))
                for (var i = 0; i < count; i++)
                {
                    var item = list.Call<AndroidJavaObject>("get", i);
                    if (item == null) continue;
                    var app = new LocalApp
                    {
                        appName = item.Get<string>("appName"), packageName = item.Get<string>("packageName"),
                        isSysApp = item.Get<bool>("isSysApp"), lastUpdateTime = item.Get<long>("lastUpdateTime")
                    };
                    // One static Java call per app fetches its icon by package name.
                    app.iconByte = pmUtils.CallStatic<byte[]>("getIcon", app.packageName);
                    apps.Add(app);
                }
            return apps;
        }
    }

    // Java calls back when a requested permission has been answered.
    public class AndroidPluginCallback : AndroidJavaProxy
    {
        public AndroidJavaRunnable Runnable { get; set; }

        public AndroidPluginCallback() : base("com.selmelin.hy.vr.plugin.PluginCallback")
        {
        }

        /// <summary>
        /// Does nothing when no Runnable has been set.
        /// </summary>
        public void onResult() => Runnable?.Invoke();
    }
}
