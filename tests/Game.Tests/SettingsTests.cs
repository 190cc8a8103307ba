/*
 * Drives the main scene with Host.Program commands such as "click path" and "key Escape", polls
 * with TestKit.RunUntil, and checks on-screen text, files in the download and cache folders, and
 * the Android calls the program writes to standard error. StartMain resets the engine and clears
 * the token. It marks the first-launch consent as given and points Console.Error at a fresh
 * StringWriter, which it returns so a test can search it. Online starts also wait for the guest
 * token and close the update offer, which the home page makes only while AppUpdatePage's private
 * static check flag is still false. ShowUpdate and ShowDetail open pages directly through the home
 * page's BasePage.ShowPage with a PageBundle. Dispose puts the real standard error back after each
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Download;
using Model;
using Model.Response;
using Model.UI;
using Network;
using UI.Base;
using UI.Main.Home;
using UI.Main.Home.Setting;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;
using Xunit;

namespace Game.Tests
{
    // Settings, the app update, downloads, local apps, the app store and game pages (jobs M44-M53).
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Captured once, before any StartMain, so Dispose restores the real stream even when a
        /// test calls StartMain twice and replaces the writer again.
        /// </summary>
        static readonly TextWriter StdErr = Console.Error;
        /// <summary>
        /// Read by reflection because the field is private. If it is renamed, GetField returns null
        /// and the first GetValue call throws NullReferenceException.
        /// </summary>
        static readonly FieldInfo UpdateChecked = typeof(AppUpdatePage).GetField("_checkUpdateFlag", BindingFlags.NonPublic | BindingFlags.Static);
        const string Pages = "MainScene/Canvas/MainPage/";
        const string Setting = Pages + "SettingPage/";
        const string Update = Pages + "AppUpdate/";
        /// <summary>
        /// The key that GetDownloadProgress looks up for the update download in the update test.
        /// </summary>
        const string UpdatePackage = "update/vr-assistant-2.1.0.apk";

        // The main scene (the first-launch consent given before), with the Android calls it makes recorded.
        static StringWriter StartMain(bool online = true)
        {
            TestKit.Fresh(online);
            TokenManager.ClearToken(); // a new process holds no token
            // With the consent pref set, no first-launch tips page appears, so Restart's wait for
            // the home page can succeed.
            PlayerPrefs.SetInt("firstTimeLaunchPrefKey", 1);
            var log = new StringWriter();
            // From here on, every Android call the program logs lands in the returned writer, and
            // the install and open checks search it with Contains.
            Console.SetError(log);
            Restart();
            // the guest token the home page asked for (a test ending while it is fetched would leave TokenManager waiting)
            Assert.True(!online || TestKit.RunUntil(() => TokenManager.GetToken() != null));
            // The home page checks for an update once a run and offers data.json's newer version: the user closes it.
            if (online && !(bool)UpdateChecked.GetValue(null))
            {
                // Waits for the flag before looking for the page, because the check page can only
                // be showing after the check has run. The Cancel click is skipped when the
                // server's version did not lead to the page.
                Assert.True(TestKit.RunUntil(() => (bool)UpdateChecked.GetValue(null)));
                if (Showing(Update + "Check")) Click(Update + "Check/ButtonPanel/Cancel", Pages + "HomePage");
            }
            return log;
        }

        /// <summary>
        /// xUnit disposes the test class instance after each test, so the redirection made by
        /// StartMain does not leak into the next test.
        /// </summary>
        public void Dispose() => Console.SetError(StdErr);

        static void Restart()
        {
            EngineHost.Reset();
            // Cleared so that, after a restart, any skybox present was set by the program from
            // saved settings rather than left over from the previous start.
            RenderSettings.skybox = null;
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene("MainScene");
            // Every start and restart is expected to end on the home page. The consent pref set in
            // StartMain keeps the tips page from being shown instead.
            Assert.True(TestKit.RunUntil(() => Showing(Pages + "HomePage")));
        }

        // Whether the object at the path is shown (without making anything up).
        static bool Showing(string path) => Host.Program.Lookup(path) is { activeInHierarchy: true };

        /// <summary>
        /// Unlike Showing, this throws NullReferenceException when the path finds nothing or the
        /// object has no Text, so it is called once the object is known to be there.
        /// </summary>
        static string Text(string path) => Host.Program.Lookup(path).GetComponent<Text>().text;

        static void Click(string path, string then)
        {
            // The second argument to Assert.True is the failure message, so a timeout names the
            // page that never appeared.
            Host.Program.Execute("click " + path);
            Assert.True(TestKit.RunUntil(() => Showing(then)), then);
        }

        static BasePage Page(string path) => Host.Program.Lookup(path).GetComponent<BasePage>();

        static void OpenSettings() => Click(Pages + "HomePage/Top/Setting", Setting + "AboutPage");

        /// <summary>
        /// The tests pass update_type 1 for an update that cannot be left, with Cancel hidden and
        /// Escape ignored, and 0 for one that can.
        /// </summary>
        static GetAppUpdateResponse.UpdateData NewVersion(string packageUrl, int updateType) => new GetAppUpdateResponse.UpdateData
            { version = "9.0.0", content = "修复已知问题", package_url = packageUrl, update_type = updateType };

        // The update flow from its check page, as the update check opens it.
        static void ShowUpdate(GetAppUpdateResponse.UpdateData data)
        {
            var bundle = new PageBundle();
            // The data goes in under the key AppUpdatePage reads, so the page shows this version
            // instead of asking the server.
            bundle.PutData(AppUpdatePage.KeyUpdateData, data);
            Page(Pages + "HomePage").ShowPage(AppUpdatePage.Path, bundle);
            Assert.True(TestKit.RunUntil(() => Showing(Update + "Check")));
        }

        /// <summary>
        /// Joined by plain concatenation, so this relies on DefaultDownloadPath ending in a path
        /// separator.
        /// </summary>
        static string Downloaded(string name) => DownloadedFileManager.DefaultDownloadPath + name;

        static void LogIn()
        {
            LoginResponse.LoginData data = null;
            // The error callback is ignored, so a failed login surfaces as the RunUntil timeout
            // below rather than as an exception.
            UiElementManager.StartTask(network.DataSource.OauthDataSource.PwdLogin("13800000001", "Test1234", "", d => data = d, h => { }));
            Assert.True(TestKit.RunUntil(() => data != null));
            // Stores the token so later requests, such as collecting an app on its detail page,
            // run as this user.
            TokenManager.SetToken(data);
        }

        // An app store or game page (no route reaches them in this version), shown as a list item would show it.
        static void ShowDetail(string path, string key, string id, string title, string titlePath)
        {
            var bundle = new PageBundle();
            bundle.PutData(key, id);
            Page(Pages + "HomePage").ShowPage(path, bundle);
            // Waits for the title text as well as the page, because the page can be shown before
            // its details have loaded.
            Assert.True(TestKit.RunUntil(() => Showing(titlePath) && Text(titlePath) == title));
        }

        static void ClickUntil(string path, string textPath, string text)
        {
            Host.Program.Execute("click " + path);
            // Same pattern as Click, but waits for a text value to change, for buttons whose label
            // changes while the same page stays shown.
            Assert.True(TestKit.RunUntil(() => Showing(textPath) && Text(textPath) == text), text);
        }

        [Fact]
        public void SettingsOpenOnAboutAndSwitchTabs()
        {
            StartMain();
            OpenSettings();
            Assert.Equal("版本号:" + Application.version, Text(Setting + "AboutPage/TextVersion"));
            Assert.Equal("VR视界", Text(Setting + "AboutPage/AppNameText"));
            Assert.False(Host.Program.Lookup(Setting + "Left/AboutTab/Button").GetComponent<Button>().interactable);
            Assert.False(Showing(Setting + "Left/DownloadManagingTab"));
            Click(Setting + "Left/PrivacySettings/Button", Setting + "PrivacyPage");
            Assert.False(Showing(Setting + "AboutPage"));
            Assert.True(Host.Program.Lookup(Setting + "Left/AboutTab/Button").GetComponent<Button>().interactable);
            Assert.Equal("隐私政策", Text(Setting + "PrivacyPage/listText2"));
            Click(Setting + "PrivacyPage/listButton2", Pages + "PrivacyPolicyPopup");
            Assert.Equal("隐私政策", Text(Pages + "PrivacyPolicyPopup/title"));
            Assert.True(TestKit.RunUntil(() => Text(Pages + "PrivacyPolicyPopup/contentText").Length > 0));
            // Escape closes only the popup and leaves the settings page on the privacy tab.
            Host.Program.Execute("key Escape");
            Assert.True(TestKit.RunUntil(() => Showing(Setting + "PrivacyPage")));
            Click(Setting + "Back", Pages + "HomePage");
            Assert.False(Showing(Pages + "SettingPage"));
        }

        [Fact]
        public void AboutCheckOpensUpdateWithServerVersion()
        {
            StartMain();
            OpenSettings();
            Click(Setting + "AboutPage/BtnCheckUpdate", Update + "Check");
            // The newest version comes from the test server's data, not from the update data built
            // in NewVersion.
            Assert.Equal("最新版本：2.1.0", Text(Update + "Check/NewVersion"));
            Assert.Equal("当前版本：" + Application.version, Text(Update + "Check/OldVersion"));
            Assert.True(Showing(Update + "Check/ButtonPanel/Cancel"));
            Click(Update + "Check/ButtonPanel/Cancel", Setting + "AboutPage");
        }

        [Fact]
        public void SameVersionOnServerIsUpToDate()
        {
            StartMain();
            // Changes the test server's answer in place, so the check finds no newer version and
            // shows a toast instead of the update page.
            Server.MainApi.Current.LatestVersion["version"] = Application.version; // what the phone reports for the app
            OpenSettings();
            Host.Program.Execute("click " + Setting + "AboutPage/BtnCheckUpdate");
            Assert.True(TestKit.RunUntil(() => Showing("MainScene/Canvas/Toast") && Text("MainScene/Canvas/Toast") == "已经是最新版本！"));
            Assert.False(Showing(Pages + "AppUpdate"));
        }

        [Fact]
        public void UpdateCheckWithoutNetworkAlertsInstead()
        {
            StartMain(online: false);
            OpenSettings();
            Host.Program.Execute("click " + Setting + "AboutPage/BtnCheckUpdate");
            // Runs a fixed time rather than polling, because the second assertion checks that the
            // update page did not appear.
            TestKit.Run(0.2f);
            Assert.Equal("设备未连接网络，请检查网络设置", Text("MainScene/Canvas/Dialog"));
            Assert.False(Showing(Pages + "AppUpdate"));
        }

        [Fact]
        public void UpdateIsDownloadedIntoDataFolderAndInstalled()
        {
            var log = StartMain();
            OpenSettings();
            Click(Setting + "AboutPage/BtnCheckUpdate", Update + "Check");
            Click(Update + "Check/ButtonPanel/Confirm", Update + "Succeed");
            var file = Downloaded("vr-assistant-2.1.0.apk");
            // The downloaded file must have the same length as package.apk from the test output's
            // files folder.
            Assert.Equal(new FileInfo(Path.Combine(AppContext.BaseDirectory, "files", "package.apk")).Length, new FileInfo(file).Length);
            Assert.Equal(1f, DownloadManager.Instance.GetDownloadProgress(UpdatePackage));
            Assert.Equal("2.1.0版本已下载成功", Text(Update + "Succeed/VersionText"));
            // The install call is logged only after a short wait, so the log is searched after the
            // engine runs 0.1 s.
            TestKit.Run(0.1f);
            Assert.Contains("PluginManager.InstallApk(" + file + ")", log.ToString());
        }

        [Fact]
        public void ForceUpdateCannotBeLeftButNormalUpdateCan()
        {
            StartMain();
            ShowUpdate(NewVersion("update/force.apk", 1));
            Assert.False(Showing(Update + "Check/ButtonPanel/Cancel"));
            // With a forced update, Escape is expected to do nothing, so the check page is still
            // shown after 0.1 s.
            Host.Program.Execute("key Escape");
            TestKit.Run(0.1f);
            Assert.True(Showing(Update + "Check"));

            // A second start in the same test: the static flag is already true, so no update offer
            // appears and ShowUpdate opens the page itself.
            StartMain();
            ShowUpdate(NewVersion("update/normal.apk", 0));
            Host.Program.Execute("key Escape");
            Assert.True(TestKit.RunUntil(() => !Showing(Pages + "AppUpdate")));
        }

        [Fact]
        public void FailedUpdateDownloadGoesBackToCheckAndLeavesNoFile()
        {
            StartMain();
            ShowUpdate(NewVersion("update/missing.apk", 0));
            Host.Program.Execute("click " + Update + "Check/ButtonPanel/Confirm");
            // A package URL that fails to download shows an error toast and leaves the user on the
            // check page.
            Assert.True(TestKit.RunUntil(() => Showing("MainScene/Canvas/Toast") && Text("MainScene/Canvas/Toast") == "下载出现错误！"));
            Assert.True(Showing(Update + "Check"));
            // An empty folder shows that the partly written file was removed. GetFiles would throw
            // if the folder did not exist.
            Assert.Empty(Directory.GetFiles(DownloadedFileManager.DefaultDownloadPath));
        }

        [Fact]
        public void ThemeChoiceIsKeptAfterRestart()
        {
            StartMain();
            OpenSettings();
            Click(Setting + "Left/ThemeSettingTab/Button", Setting + "ThemePage");
            var list = Setting + "ThemePage/Background/List";
            // The list's items are created at run time, so the second one is reached by child
            // index and clicked by its generated name.
            var second = Host.Program.Lookup(list).transform.GetChild(1);
            Assert.Equal("主题2", second.Find("TitleBg/Text").GetComponent<Text>().text);
            Host.Program.Execute("click " + list + "/" + second.name);
            TestKit.Run(0.1f);
            Assert.Equal("Skybox_Daytime", RenderSettings.skybox.name);

            // Restart nulls the skybox first, so finding it set again proves the choice was saved
            // and applied at start.
            Restart();
            Assert.Equal("Skybox_Daytime", RenderSettings.skybox.name);
            OpenSettings();
            Click(Setting + "Left/ThemeSettingTab/Button", Setting + "ThemePage");
            var items = Host.Program.Lookup(list).GetComponentsInChildren<Button>();
            // Three themes: only the second, chosen before the restart, is not clickable, which
            // marks it as the current one.
            Assert.Equal(new[] { true, false, true }, items.Select(b => b.interactable));
        }

        [Fact]
        public void ClearingCacheEmptiesItsFolderAndFigureDrops()
        {
            StartMain();
            Directory.CreateDirectory(CacheManager.GetCachePath());
            // 300 KiB of zeros. The page shows the size as 300 with two decimals in rich-text
            // markup, checked by prefix so the unit part is ignored.
            File.WriteAllBytes(CacheManager.GetCachePath() + "images.bin", new byte[300 * 1024]);
            OpenSettings();
            Click(Setting + "Left/CacheClearTab/Button", Setting + "CachePage");
            Assert.True(TestKit.RunUntil(() => Showing(Setting + "CachePage/TextRemainInfo") && Text(Setting + "CachePage/TextRemainInfo").StartsWith("300<size=30>.00</size>")));
            Host.Program.Execute("click " + Setting + "CachePage/BtnClearCache");
            Assert.True(TestKit.RunUntil(() => Text(Setting + "CachePage/TextRemainInfo").StartsWith("0<size=30>.00</size>")));
            // Clearing removes the cache folder itself, not just its files.
            Assert.False(Directory.Exists(CacheManager.GetCachePath()));
        }

        [Fact]
        public void DownloadedFileIsListedAndDeleted()
        {
            StartMain();
            var file = Downloaded("space-shooter.apk");
            var task = DownloadManager.Instance.StartDownload("g1", "https://downloads.acme.example/customer-consumer/v1/m/games/download?id=g1",
                file, new DownloadedFileData { fileName = "太空射击", type = DownloadedFileData.FileTypeGame6dof });
            UiElementManager.StartTask(task);
            Assert.True(TestKit.RunUntil(() => DownloadManager.Instance.GetTaskStatus("g1") == DownloadTask.TaskStatus.Succeed));
            OpenSettings();
            // SettingPage's path without its trailing slash is the object carrying the BasePage
            // that switches tabs.
            Page(Setting.TrimEnd('/')).SwitchPage(DownloadManagerPage.Path); // its tab is hidden
            var list = Setting + "DownloadManager/Background/List";
            string item = null;
            // The item's name is unknown until it is created, so it is captured inside the polling
            // condition and reused for the Delete click.
            Assert.True(TestKit.RunUntil(() => Showing(list) && Text((item = list + "/" + Host.Program.Lookup(list).transform.GetChild(0).name) + "/Mask/Text") == "太空射击"));
            Assert.Equal(1, Host.Program.Lookup(list).transform.childCount);
            Host.Program.Execute("click " + item + "/Delete");
            TestKit.Run(0.1f);
            Assert.Equal("是否删除太空射击?", Text("MainScene/Canvas/Dialog"));
            // The dialog's Button confirms the delete. Both the file and its record must be gone
            // afterwards.
            Host.Program.Execute("click MainScene/Canvas/Dialog/Button");
            TestKit.Run(0.1f);
            Assert.False(File.Exists(file));
            Assert.False(File.Exists(file + ".config")); // its record
            // The total size falls back to 0 KB once the only downloaded file is gone.
            Assert.Equal("0<size=30>.00</size><size=30 color=#ccffffff>KB</size>", Text(Setting + "DownloadManager/Background/SizePanel/Number1"));
        }

        [Fact]
        public void DownloadRefusesSecondStartAndFailureLeavesNoFile()
        {
            StartMain();
            var file = Downloaded("missing.apk");
            UiElementManager.StartTask(DownloadManager.Instance.StartDownload("missing", "https://content.example/nas/update/missing.apk", file));
            // The status is Downloading immediately after StartTask, before the engine has run any
            // further.
            Assert.Equal(DownloadTask.TaskStatus.Downloading, DownloadManager.Instance.GetTaskStatus("missing"));
            // A second start under a key that is still registered returns null instead of a new
            // task.
            Assert.Null(DownloadManager.Instance.StartDownload("missing", "https://content.example/nas/update/missing.apk", file));
            Assert.True(TestKit.RunUntil(() => DownloadManager.Instance.GetTaskStatus("missing") == DownloadTask.TaskStatus.Error));
            Assert.Empty(Directory.GetFiles(DownloadedFileManager.DefaultDownloadPath));
            DownloadManager.Instance.RemoveTask("missing");
            // Once the task is removed, the key reports Preparing, the same as an unknown key.
            Assert.Equal(DownloadTask.TaskStatus.Preparing, DownloadManager.Instance.GetTaskStatus("missing"));
        }

        [Fact] // M9, M50
        public void ThePhonesAppsShowOfflineAndOpenThroughAndroid()
        {
            var log = StartMain(online: false);
            const string recent = Pages + "HomePage/NoNetRcmdPage/App/";
            // The phone's app list arrives after the start, so the test waits until the third
            // recent slot has a name.
            Assert.True(TestKit.RunUntil(() => Text(recent + "App3/Name") != ""));
            Assert.Equal(new[] { "全景相册", "VR 影院", "节奏方块" }, new[] { 1, 2, 3 }.Select(i => Text(recent + "App" + i + "/Name")));
            Click(recent + "AllBtn", Pages + "AppPage");
            var list = Host.Program.Lookup(Pages + "AppPage/Apps/List").transform;
            // The full list holds four apps, one more than the recent row, and fits on a single
            // page, as the 1/1 page text shows.
            Assert.Equal(new[] { "全景相册", "VR 影院", "节奏方块", "设置" }, Enumerable.Range(0, list.childCount).Select(i => Text(Pages + "AppPage/Apps/List/" + list.GetChild(i).name + "/Name")));
            Assert.Equal("1<color=#ffffff9f>/1</color>", Text(Pages + "AppPage/PagePanel/PageText"));
            Host.Program.Execute("click " + Pages + "AppPage/Apps/List/" + list.GetChild(1).name);
            // Opening a listed app goes through Android with a null first argument and the app's
            // package name.
            Assert.Contains("PluginManager.OpenApp(null, com.example.vrcinema)", log.ToString());
        }

        [Fact]
        public void AppDetailDownloadsCollectsAndInstallsApk()
        {
            var log = StartMain();
            LogIn();
            var detail = Pages + "AppDetail/Image/";
            ShowDetail(AppDetailPage.Path, AppDetailPage.KeyAppId, "a1", "VR 影院", detail + "title");
            Assert.Equal("收藏", Text(detail + "collectBtn/Text"));
            // Collecting needs the login made above. The label changes once the server has
            // answered.
            ClickUntil(detail + "collectBtn", detail + "collectBtn/Text", "已收藏");
            Assert.Equal("下载", Text(detail + "openBtn/Mask/Text"));
            // The first click downloads the apk. The label then offers to open it, and the file
            // must exist in the download folder.
            ClickUntil(detail + "openBtn", detail + "openBtn/Mask/Text", "打开");
            var file = Downloaded("vr-cinema.apk");
            Assert.True(File.Exists(file));
            // Installed at an older version than the store's: the install page offers to install it.
            var install = Pages + "AppInstall/Image/";
            // A second click opens the install page rather than the app, because the phone reports
            // an older installed version.
            ClickUntil(detail + "openBtn", install + "installOpenBtn/Text", "安装");
            Assert.Equal("应用下载完成，请安装", Text(install + "title2"));
            Host.Program.Execute("click " + install + "installOpenBtn");
            TestKit.Run(0.1f);
            Assert.Contains("PluginManager.InstallApk(" + file + ")", log.ToString());
        }

        [Fact]
        public void ContentAppGetsItsPluginDownloadedAndInstalled()
        {
            var log = StartMain();
            var detail = Pages + "AppDetail/Image/";
            // No login is made for this app. Its first open click downloads it, and the next one
            // asks for a plugin instead of opening it.
            ShowDetail(AppDetailPage.Path, AppDetailPage.KeyAppId, "a3", "星际漫游", detail + "title");
            ClickUntil(detail + "openBtn", detail + "openBtn/Mask/Text", "打开");
            var install = Pages + "AppInstall/Image/";
            ClickUntil(detail + "openBtn", install + "title2", "请先下载所需插件");
            // The plugin is downloaded from the install page itself, which then offers to install
            // the plugin's apk.
            ClickUntil(install + "installOpenBtn", install + "title2", "插件下载完成，请安装");
            var plugin = Downloaded("plugin-pl1.apk");
            Assert.True(File.Exists(plugin));
            Host.Program.Execute("click " + install + "installOpenBtn");
            TestKit.Run(0.1f);
            Assert.Contains("PluginManager.InstallApk(" + plugin + ")", log.ToString());
        }

        [Fact]
        public void GameDetailDownloadsGameAndCloudGameNeeds6Dof()
        {
            var log = StartMain();
            var detail = Pages + "GameDetail/Image/";
            ShowDetail(GameDetailPage.Path, GameDetailPage.KeyGameId, "g1", "太空射击", detail + "title");
            Assert.Equal("下载", Text(detail + "openBtn/Mask/Text"));
            // The click goes to the button's Mask child, unlike the app detail page, where the
            // button itself is clicked.
            ClickUntil(detail + "openBtn/Mask", detail + "openBtn/Mask/Text", "安装"); // not on the phone
            var file = Downloaded("space-shooter.apk");
            Assert.True(File.Exists(file));
            Host.Program.Execute("click " + detail + "openBtn/Mask");
            Assert.True(TestKit.RunUntil(() => log.ToString().Contains("PluginManager.InstallApk(" + file + ")")));

            // Closes the first game's page before the second is shown in the same place.
            BaseScene.BackEvent();
            ShowDetail(GameDetailPage.Path, GameDetailPage.KeyGameId, "g2", "云端赛车", detail + "title");
            // A cloud game offers to open at once with nothing to download, and opening it only
            // shows the toast checked below.
            Assert.Equal("打开", Text(detail + "openBtn/Mask/Text"));
            Host.Program.Execute("click " + detail + "openBtn/Mask");
            Assert.True(TestKit.RunUntil(() => Showing("MainScene/Canvas/Toast") && Text("MainScene/Canvas/Toast") == "当前版本暂不支持该VR云游戏，请到营业厅体验"));
        }
    }
}
