using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using LitJson;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The OLD program's start (O1), its main menu and channels (O2) and its background reports (O16), with the rules they rest on.
    public class OldStartTests
    {
        const string Menu = "SydeviaUpdate/mainUI/m_additionalMenuCanvasObj/m_menuButtonObj/";
        const string Channels = "SydeviaUpdate/mainUI/m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/";

        // The OLD program started through AppUpdate until its main menu shows.
        static void Start()
        {
            TestKit.Fresh();
            Host.OldScenes.Register();
            EngineHost.LoadFirstScene("AppUpdate");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "EVDELIAMainUi"
                && UIMainCenter.Instance.m_mainMenuCanvasObj.activeInHierarchy && HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting, 20));
            TestKit.Run(0.1f);
        }

        static string Text(string path) => Host.Program.Lookup(path).GetComponents<TMP_Text>().First().text;

        internal static JsonNode Reports(string type) =>
            JsonNode.Parse(new HttpClient().GetStringAsync(TestKit.ServerUrl + "/biClient/reports?type=" + type).Result)["data"];

        [Fact]
        public void StartChecksForAnUpdateThenShowsTheMainMenu()
        {
            Start();
            Assert.Equal("1.0.0", Global.AppUpdateinfo.newVersion); // the server's version: no update
            Assert.False(Host.Program.Lookup("SydeviaUpdate/updateUI").activeSelf);
            Assert.Equal(new[] { "首页", "VR影视", "VR体育", "VR直播", "本地精选", "IMAX影院", "智慧旅游" },
                Enumerable.Range(0, 7).Select(i => Text(Menu + "Category0" + i + "/Label")));
            Assert.Equal("太空漫步", Text(Channels + "Category00/AiRecommend0/Name"));
        }

        [Fact]
        public void AChannelButtonShowsItsColumnsAndPosters()
        {
            Start();
            Host.Program.Execute("click " + Menu + "Category05");
            Assert.True(TestKit.RunUntil(() => Host.Program.Lookup(Channels + "Category05/Content0/Name") is GameObject poster
                && poster.GetComponent<TextMeshProUGUI>().text != ""));
            Assert.False(Host.Program.Lookup(Channels + "Category00").activeSelf);
            Assert.Equal("IMAX影院", Text(Channels + "Category05/Title"));
            Assert.Equal("大片", Text(Channels + "Category05/m_topToggleGroup/Column0/Label"));
            Assert.Equal("纪录片", Text(Channels + "Category05/m_topToggleGroup/Column1/Label"));
            Assert.Equal("太空漫步", Text(Channels + "Category05/Content0/Name"));
        }

        [Fact]
        public void TheStartIsReportedWithTheDeviceAndHeartbeatsFollow()
        {
            BiReportInterface.s_hasGetExtenalIp = false; // as in a new process
            Start();
            string flow = BiReportInterface.s_clientStartBusinessFlowNumber;
            JsonNode Mine(string type) => Reports(type)["reports"].AsArray().LastOrDefault(r => (string)r["body"]["businessFlowNumber"] == flow)?["body"];
            Assert.True(TestKit.RunUntil(() => Mine("biHeart/clientUserHeart") != null
                && ((int?)Reports("VSP/OnLineHeartbeat")["counts"]["VSP/OnLineHeartbeat"] ?? 0) > 0));
            var start = Mine("biClientLoginout/report");
            Assert.Equal(1, (int)start["operation"]);
            Assert.Equal("com.pritetogd.cmccvrgvr", (string)start["appPackage"]);
            Assert.Equal("1.0.0", (string)start["appVersion"]);
            Assert.Equal(SystemInfo.systemMemorySize.ToString(), (string)start["clientMemory"]);
            Assert.Equal("Xiaomi", (string)start["clientBrand"]); // the phone's maker, this machine's CPU and MAC
            Assert.NotEmpty((string)start["clientCpu"]);
            Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", (string)start["mac"]);
            Assert.True(TestKit.RunUntil(() => BiReportInterface.s_hasGetExtenalIp)); // asked of the address service by the menu,
            Assert.Equal("127.0.0.1", BiReportInterface.s_appSystemInfo.extranetIp);  // for the reports that follow
        }

        // The update check's verdict: only a newer version of this package that the user has not set aside is offered.
        [Fact]
        public void OnlyANewerVersionOfThisPackageIsOffered()
        {
            Start();
            var update = Object.FindObjectOfType<AppUpdateMgr>();
            AppUpdateInfo Info(string package, string version) =>
                new AppUpdateInfo { packageName = package, newVersion = version, appOption = "1", updateDesc = "", downUrl = "/file/apk/x.apk" };
            Assert.False(update.ContrastAppInfo(Info("com.pritetogd.cmccvrgvr", "1.0.0")));
            Assert.False(update.ContrastAppInfo(Info("com.other.app", "2.0.0")));
            Assert.False(update.ContrastAppInfo(null));
            PlayerPrefs.SetString("IgnoreVersion", "1.2.0");
            Assert.False(update.ContrastAppInfo(Info("com.pritetogd.cmccvrgvr", "1.2.0")));
            Assert.True(update.ContrastAppInfo(Info("com.pritetogd.cmccvrgvr", "1.0.10")));
            Assert.False(update.dontUpdateBtn.gameObject.activeSelf); // a forced update leaves no way around it
            Assert.Contains("1.0.10", update.mShowText.text);
        }

        // PhpShell, under every request of the program: query escaped, JSON body sent, the finished request handed back,
        // a failed one too; a texture kept by its URL, a failed one handed on as null.
        [Fact]
        public void PhpShellHandsEveryRequestBackToItsCaller()
        {
            TestKit.Fresh();
            string server = TestKit.ServerUrl;
            var done = new System.Collections.Generic.Dictionary<string, UnityWebRequest>();
            JsonData Query(string key, object value) { var d = new JsonData(); d[key] = new JsonData(value); return d; }
            PhpShell.Instance.Get(server + "/cmsClient/content/searchByColumn", r => done["search"] = r, Query("keyword", "太空"));
            PhpShell.Instance.Get(server + "/cmsClient/content/searchByColumn", r => done["escaped"] = r, Query("keyword", "太空&x"));
            PhpShell.Instance.PostJson(server + "/cmsClient/content/getContentList", Query("columnId", 311), r => done["post"] = r);
            PhpShell.Instance.Get(server + "/no/such/route", r => done["missing"] = r, new JsonData());
            Texture2D poster = null, broken = new Texture2D(1, 1);
            bool brokenDone = false;
            PhpShell.Instance.GetTexture(server + "/file/img/vod0001.png", t => poster = t, 1);
            PhpShell.Instance.GetTexture(server + "/no/such.png", t => { broken = t; brokenDone = true; }, 2);
            Assert.True(TestKit.RunUntil(() => done.Count == 4 && poster != null && brokenDone));

            string Names(string key) => string.Join(",", JsonNode.Parse(done[key].downloadHandler.text)["data"].AsArray().Select(c => (string)c["contentName"]));
            Assert.Equal("太空漫步,太空站日记", Names("search"));
            Assert.Equal("", Names("escaped"));
            Assert.Equal("极限滑雪", Names("post"));
            Assert.True(done["missing"].isHttpError);
            Assert.Null(broken);
            Texture2D again = null;
            PhpShell.Instance.GetTexture(server + "/file/img/vod0001.png", t => again = t, 1);
            Assert.Same(poster, again); // from the cache, at once
        }

        // The saved login (PlayerPrefs) that the start signs in with again for 90 days (HttpInterfaceDataManager.OnGetCatagory).
        [Fact]
        public void TheSavedLoginLastsItsDaysThenIsDropped()
        {
            TestKit.Fresh();
            Global.SaveLoginState("13800000001", "Test1234", "0");
            Assert.False(Global.CheckSaveLoginState(90));
            Assert.Equal("13800000001", Global.UserNameInSave);
            Assert.Equal("Test1234", Global.UserPwdInSave);
            PlayerPrefs.SetString(PlayerPrefsKeys.SavePwdTime, System.DateTime.Now.AddDays(-91).ToString("yyyy/MM/dd HH:mm:ss"));
            Assert.True(Global.CheckSaveLoginState(90));
            Assert.Equal("", Global.UserNameInSave);
            Assert.True(Global.CheckSaveLoginState(90)); // nothing saved: nothing to sign in with
        }

        // MonoSingleton: the scene's own object when it holds one, else one made once and kept across scene loads.
        [Fact]
        public void ASingletonIsTheSceneOneOrOneKeptAcrossScenes()
        {
            TestKit.Fresh();
            var art = new GameObject("Art").AddComponent<ResourcesManager>();
            Assert.Same(art, ResourcesManager.Instance);
            var shell = PhpShell.Instance;
            Assert.Same(shell, PhpShell.Instance);
            Assert.Single(Object.FindObjectsOfType<PhpShell>());
            EngineHost.RegisterScene("Empty", () => { });
            SceneManager.LoadScene("Empty");
            EngineHost.Frame();
            Assert.True(art == null);
            Assert.True(shell != null && shell == PhpShell.Instance);
        }
    }
}
