/*
 * Holds an app update check result. AppUpdateClass wraps msg, a string code and one AppUpdateInfo,
 * which carries the new version, package MD5, size and status as ints, the download URL and a
 * description.
 */
namespace PriteTo.StanderMobile.Data
{
    public class AppUpdateClass
    {
        public string msg;
        public string code;
        public AppUpdateInfo data;
        public AppUpdateClass()
        {

        }
    }
    public class AppUpdateInfo
    {
        public string appId;
        public string projectName;
        public string packageName;
        public string appType;
        public string appOption;
        public string newVersion;
        public string appMD5;
        public int appSize;
        public string updateTime;
        public int status;
        public string downUrl;
        public string updateDesc;
    }
}
