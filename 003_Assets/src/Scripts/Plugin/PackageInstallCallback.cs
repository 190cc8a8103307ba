/*
 * Lets Java report an install result by calling onPackageInstalled. That method stores the package
 * name, return code and message in public fields for Unity code to read.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Plugin
{
    public class PackageInstallCallback : AndroidJavaProxy
    {
        public AndroidJavaRunnable Runnable { get; set; }
        public bool IsAppInstalled;
        public string BasePackageName;
        public int ReturnCode;
        public string Msg;

        public PackageInstallCallback() : base("com.selmelin.hy.vr.install.InstallCallback")
        {
        }

        public void onPackageInstalled(string basePackageName, int returnCode, string msg)
        {
            BasePackageName = basePackageName;
            ReturnCode = returnCode;
            Msg = msg;
            MobilePluginManager.Log(string.Format("安装完成！{0}/[{1}]{2}", basePackageName, returnCode, msg));
            // This flag is set last, after the other fields, and it is set whatever returnCode is.
            // It marks that a result arrived, not that the install succeeded.
            IsAppInstalled = true;
        }
    }
}
