/*
 * Receives package change notices from Java through the plugin's listener interface, logs each
 * package name and action, and then raises _appChanged. A handler must be subscribed first,
 * because raising the event with no handler throws a NullReferenceException.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Plugin
{
    public class PackageChangeListener : AndroidJavaProxy
    {
        public AndroidJavaRunnable Runnable { get; set; }

        // ReSharper disable once InconsistentNaming
        public event AppChanged _appChanged;
        
        public PackageChangeListener() : base("com.selmelin.hy.vr.install.IPackageListener")
        {
        }

        public void onPackageChanged(String packageName, String action)
        {
            Debug.Log("package: " + packageName + " | " + action);
            _appChanged(packageName, action);
        }
    }
}
