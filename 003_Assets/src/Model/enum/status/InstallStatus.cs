/*
 * Names the stages of apk and plugin setup, ending at ready, when live play can start.
 */
namespace UI.Main.Home
{
    public enum InatallStatus
    {
        apkDownloaded, // apk下载成功
        pluginNotDownloaded, // plugin没下载
        pluginDownloaded, // plugin下载成功
        installing,
        pluginDownloading, // plugin正在下载中
        ready // 可以进行liveplay了

    }
}
