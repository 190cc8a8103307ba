/*
 * Hands an external Android app, known only by its package and activity names, to the mobile
 * plugin for installing and opening. OpenSby first recopies a config file from streaming assets to
 * external storage, then passes the app id, token, user name and auth type to
 * MobilePluginManager.OpenActivity. InstallApk returns at once when the package reports a version;
 * otherwise it copies the bundled apk, copies the config, then passes the apk to the plugin
 * installer. All three routines are coroutines, so callers must run them with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Plugin;
using UnityEngine;
using Utils;
using Utils.File;

namespace UI.Main.Utils
{
    public class SbyUtils
    {
        private static readonly string SbyApkAsset = Application.streamingAssetsPath + "/Cyber.apk.1";
        private static readonly string SbyApkDownload = Application.persistentDataPath + "/download/Cyber.apk";
        private static readonly string ExternalStorage = FileTool.GetExternalStorage();
        private static readonly string SbyConfigAsset = Application.streamingAssetsPath + "/cybertls.txt";
        private static readonly string SbyConfigDownload = ExternalStorage + "/cybertls.txt";

        private const string SbyPackageName = "com.cybercloud.vr";

        private const string SbyMainActivity = "com.cybercloud.vr.CyberCloudVRActivity";
        
        public static IEnumerator OpenSby(string id)
        {
            // The config copy is finished before the activity is opened, so the app reads the
            // fresh file.
            yield return CopyConfig();
            // The placeholder "unLogin" is sent when nobody is logged in.
            var userName = "unLogin";
            if (Network.TokenManager.IsLogin())
            {
                userName = Network.TokenManager.GetUserName();
            }

            Dictionary<string, string> paramsMap = new()
            {
                { "appID", id },
                { "userToken",  Network.TokenManager.GetToken() },
                { "userName", userName },
                { "authType", "DrameNix" },
            };
            MobilePluginManager.OpenActivity(SbyPackageName, SbyMainActivity, paramsMap);
        }

        public static bool CheckSby()
        {
            string appVersion = MobilePluginManager.GetAppVersion(SbyPackageName);
            // A null or empty version string means the package is not installed.
            return !string.IsNullOrEmpty(appVersion);
        }
         
        public static IEnumerator CopyApk()
        {
            // The apk copy is done only once: an existing file at the download path is reused.
            if (FileTool.IsFileExists(SbyApkDownload))
            {
                yield break;
            }
            yield return Download.DownloadManager.Instance.StartDownload("Cyber",SbyApkAsset,SbyApkDownload);
        }
        
        private static IEnumerator CopyConfig()
        {
            // The old config is deleted first, so each call writes a new copy.
            FileTool.DeleteFile(SbyConfigDownload);
            yield return Download.DownloadManager.Instance.StartDownload("CyberConfig",SbyConfigAsset,SbyConfigDownload);
        }

        public static IEnumerator InstallApk()
        {
            if (CheckSby())
            {
                yield break;
            }
            // The apk is copied before the config, and the install starts only after both copies
            // have finished.
            yield return CopyApk();
            yield return CopyConfig();
            yield return MobilePluginManager.InstallApk(SbyApkDownload);
        }

    }
}
