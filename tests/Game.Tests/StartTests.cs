/*
 * Starts the program with a given first scene and checks the first-launch consent, back and exit
 * handling, offline behaviour, status icons and system settings shortcuts. After these come tests
 * of the page manager, the toast, dialog and loading overlays, and play records and prefs, using
 * objects built directly for those tests. Start always begins from fresh, offline data and by
 * default skips the consent. Restart reloads the main scene on the same data folder, so saved
 * prefs carry over. Android calls are checked only through an AndroidCalls scope, which points
 * Console.Error at its own writer until it is disposed, so only calls made inside the scope count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // MAIN start, first-launch consent, back and exit, network status, device icons and system settings
    // (jobs M1-M3, M5-M7), then the page framework rules they rest on.
    public class StartTests
    {
        /// <summary>
        /// Each path ends with a slash so child names can be appended. Children trims the slash
        /// before looking a path up.
        /// </summary>
        const string Canvas = "MainScene/Canvas/", Pages = Canvas + "MainPage/", Home = Pages + "HomePage/", Top = Home + "Top/";

        // ---- the jobs ----

        [Fact]
        public void M1_StartGoesFromTheSplashToTheHomePage()
        {
            // Opened before Start so that calls made during startup are recorded.
            using var android = new AndroidCalls();
            Start("SplashScene");
            Assert.NotNull(Find("SplashScene"));
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));
            // Once the home page shows, the splash scene's root object is gone.
            Assert.DoesNotContain(EngineHost.Roots, r => r.name == "SplashScene");
            Assert.Equal("未登录", Text(Top + "User/UserName"));
            // Matches one or two hour digits, a colon and two minute digits.
            Assert.True(TestKit.RunUntil(() => Regex.IsMatch(Text(Top + "Time"), @"^\d{1,2}:\d\d$"))); // the clock
            Assert.True(TestKit.RunUntil(() => !Children(Canvas, "Loading").Any())); // the phone answered the one-key login check
            Assert.True(TestKit.RunUntil(() => android.Has("utils.SsoUtils.init("))); // the UI manager, 2 s after the start
        }

        [Fact]
        public void M2_FirstLaunchConsentLeadsToTheOfflineRecommendPageOnce()
        {
            // Without the consent pref, the tips page shows first.
            Start(consented: false);
            const string tips = Pages + "FirstLoginTips/";
            Assert.True(TestKit.RunUntil(() => Shows(tips + "argeeButton")));
            Assert.Equal("温馨提示", Text(tips + "titleText"));
            // Declining does not leave the tips page. It moves to a second step whose button
            // continues.
            Do("click " + tips + "disargeeButton");
            Assert.Equal("个人信息指引", Text(tips + "titleText"));
            Assert.Equal("继续", Text(tips + "agreeButtonText"));
            Do("click " + tips + "argeeButton");
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage") && !Shows(Pages + "FirstLoginTips")));

            // Restart keeps the data folder, so the consent given above is remembered and the tips
            // stay hidden.
            Restart();
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));
            Assert.False(Shows(Pages + "FirstLoginTips"));
        }

        [Fact]
        public void M3_BackGoesBackAPageAndTwiceAtTheHomePageExits()
        {
            Start();
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));
            Do("click " + Top + "Setting");
            Assert.True(TestKit.RunUntil(() => Shows(Pages + "SettingPage/AboutPage") && !Shows(Home)));
            Do("key Escape");
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage") && !Shows(Pages + "SettingPage")));
            Do("click " + Top + "Setting");
            Do("click " + Pages + "SettingPage/Back");
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));

            // Opened only now, so only the exit call made after it is looked for.
            using var android = new AndroidCalls();
            Do("key Escape");
            // The first Escape on the home page only warns with a toast. The second calls
            // Android's exit.
            Assert.True(TestKit.RunUntil(() => Text(Canvas + "Toast") == "再次按下返回键退出"));
            Assert.False(android.Has("PluginManager.Exit()"));
            Do("key Escape");
            Assert.True(TestKit.RunUntil(() => android.Has("PluginManager.Exit()")));
        }

        [Fact]
        public void M5_OfflineMenuAlertsAndTheMenuComesBackWithTheNetwork()
        {
            Start();
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));
            Assert.True(Shows(Home + "NoNetBottom") && !Shows(Home + "Bottom"));
            Do("click " + Home + "NoNetBottom/menuItemPre(Clone)/Button"); // 视频, needs the network
            Assert.True(TestKit.RunUntil(() => Text(Canvas + "Dialog") == "设备未连接网络，请检查网络设置"));
            Do("click " + Canvas + "Dialog/Button");
            // The dialog is destroyed, not just hidden, once its button is pressed.
            Assert.True(TestKit.RunUntil(() => Find(Canvas + "Dialog") == null));
            Do("click " + Top + "User");
            Assert.True(TestKit.RunUntil(() => Text(Canvas + "Dialog") == "设备未连接网络，请检查网络设置"));
            Assert.False(Shows(Pages + "LoginPanel"));

            // Pointing GAME_SERVER at the test server brings the network back while the program
            // runs, and the online menu then replaces the offline one without a restart.
            Environment.SetEnvironmentVariable("GAME_SERVER", TestKit.ServerUrl);
            Assert.True(TestKit.RunUntil(() => Text(Home + "Bottom/menuItemPre(Clone)/Text") == "推荐"));
            Assert.True(Find(Home + "Bottom").activeSelf && !Find(Home + "NoNetBottom").activeSelf);
        }

        [Fact]
        public void M6_DeviceIconsFollowThePhonesReceivers()
        {
            using var android = new AndroidCalls();
            Start();
            // The default phone reports charging, and the battery slider is hidden while charging.
            Assert.True(TestKit.RunUntil(() => Text(Top + "Battery/Text") == "80%")); // the phone: 80 %, charging
            Assert.False(Shows(Top + "Battery/Slider"));
            Assert.True(android.Has("PluginManager.registerBluetooth()") && android.Has("PluginManager.registerWifi()"));

            // Changes what the phone reports. The new values take effect at the restart below.
            TestKit.Phone("{battery: 45, charging: false, bluetooth: 1}"); // another phone: 45 %, Bluetooth on
            Restart();
            var bluetooth = Find(Top + "BlueTooth").GetComponent<UI.Main.Home.Views.BlueToothButton>();
            bluetooth.enableIcon = new Texture2D(1, 1) { name = "bluetooth_on" }; // as the prefab holds it
            Assert.True(TestKit.RunUntil(() => Text(Top + "Battery/Text") == "45%"));
            Assert.Equal(45f, Find(Top + "Battery/Slider").GetComponent<Slider>().value);
            // Compared by reference: the icon shown must be the exact texture set on the button.
            Assert.True(TestKit.RunUntil(() => Find(Top + "BlueTooth/RawImage").GetComponent<RawImage>().texture == bluetooth.enableIcon));

            Do("click " + Top + "Setting"); // the home page hides: its receivers stop
            Assert.True(TestKit.RunUntil(() => android.Has("PluginManager.unRegisterBluetooth()") && android.Has("PluginManager.unRegisterWifi()")));
        }

        [Fact]
        public void M7_StatusIconsOpenTheSystemSettings()
        {
            Start();
            // The wait is needed only because the icons appear after the start. The three clicks
            // are asserted without polling, so their Android calls must be logged during the
            // clicks themselves.
            Assert.True(TestKit.RunUntil(() => Shows(Top + "Controller")));
            using var android = new AndroidCalls();
            Do("click " + Top + "Wifi");
            Do("click " + Top + "BlueTooth");
            Do("click " + Top + "Controller");
            Assert.True(android.Has("PluginManager.OpenAction(android.settings.WIFI_SETTINGS, null)"));
            Assert.True(android.Has("PluginManager.OpenAction(pui.settings.action.BLUETOOTH_SETTINGS, null)"));
            Assert.True(android.Has("PluginManager.OpenAction(pui.settings.action.CONTROLLER_SETTINGS, null)"));

            Do("click " + Top + "Setting"); // the settings page keeps its Bluetooth and safe-area buttons hidden
            Assert.True(TestKit.RunUntil(() => Shows(Pages + "SettingPage/Left/AboutTab")));
            Assert.False(Shows(Pages + "SettingPage/Left/MoreSettings") || Shows(Pages + "SettingPage/Left/SafeAreaSetting"));
        }

        // ---- the rules they rest on ----

        [Fact]
        public void PageManagerRoutesGoesBackWithSavedStatesAndReturnsResults()
        {
            TestKit.Fresh(false);
            // A root manager holding pages A and B. B is itself a manager whose default child is
            // C, so routing to B also shows C.
            var root = new GameObject("Pages").AddComponent<PageManager>();
            var a = Page(root.gameObject, "A");
            var b = Page(root.gameObject, "B");
            b.gameObject.AddComponent<PageManager>().defaultPagePath = "/B/C";
            var c = Page(b.gameObject, "C");

            // Routing shows only the target page. B starts inactive, as Page creates every page
            // inactive.
            root.PageRoute("/A");
            Assert.True(a.gameObject.activeSelf && !b.gameObject.activeSelf);
            // A's state list is changed before leaving it, and must come back unchanged when A is
            // shown again.
            a.State.Add("scrolled");
            var bundle = new PageBundle();
            bundle.PutData("id", "v1");
            // Request code 7, with a bundle that reaches both B and its default child.
            a.ShowPageForResult("/B", 7, bundle);
            Assert.True(!a.gameObject.activeSelf && b.gameObject.activeSelf && c.gameObject.activeSelf); // the container's default child
            Assert.Equal("v1", c.Data.GetData<string>("id")); // gets the bundle too
            Assert.Equal("/B/C", b.ChangedTo);

            // C sets result 1 and closes. The whole B container closes and A comes back with its
            // state and the result for request 7.
            c.Finish(1);
            Assert.True(a.gameObject.activeSelf && !b.gameObject.activeSelf && !c.gameObject.activeSelf);
            Assert.Equal(new[] { "scrolled" }, a.Restored); // its saved state
            Assert.Equal((7, 1), a.Result);
        }

        [Fact]
        public void ToastsDialogsAndLoadingLiveUnderTheSceneCanvas()
        {
            Start();
            Assert.True(TestKit.RunUntil(() => Shows(Home + "NoNetRcmdPage")));
            UiElementManager.Toast("一", 1);
            // The second toast replaces the first instead of stacking, so only one Toast child
            // remains.
            UiElementManager.Toast("二", 1);
            TestKit.Run(0.05f);
            Assert.Equal(new[] { "二" }, Children(Canvas, "Toast").Select(t => t.GetComponent<Text>().text));
            // The toast disappears by itself within the limit of 3 given to RunUntil.
            Assert.True(TestKit.RunUntil(() => !Children(Canvas, "Toast").Any(), 3));

            var retried = 0;
            // Only the retry text is given, and the dialog adds a cancel button with its own
            // default label.
            UiElementManager.ShowErrorDialog("加载失败", "重试", () => retried++, null);
            Assert.Equal("重试", Text(Canvas + "Dialog/Button"));
            Assert.Equal("取消", Text(Canvas + "Dialog/CancelButton"));
            Do("click " + Canvas + "Dialog/Button");
            TestKit.Run(0.05f);
            Assert.Equal(1, retried);
            Assert.Empty(Children(Canvas, "Dialog"));

            UiElementManager.StartLoading();
            // A second StartLoading adds no second spinner, and one StopLoading removes the only
            // one.
            UiElementManager.StartLoading();
            Assert.Single(Children(Canvas, "Loading"));
            UiElementManager.StopLoading();
            TestKit.Run(0.05f);
            Assert.Empty(Children(Canvas, "Loading"));
        }

        [Fact]
        public void PlayRecordsAndPrefsAreKeptInTheDataFolder()
        {
            TestKit.Fresh(false);
            var db = DatabaseService.GetDataBase();
            // Stores the play position for id "v4" with episode "m42". An unknown id gives null
            // rather than an empty record.
            db.CreateRecord("v4", "m42", 125000f);
            Assert.Equal("m42", db.GetRecord("v4").GetEpisodeId());
            Assert.Null(db.GetRecord("unknown"));
            var file = Path.Combine(Application.persistentDataPath, "play_records.json");
            // The records are written at once to play_records.json in the data folder, as a map
            // from id to record.
            var saved = JsonConvert.DeserializeObject<Dictionary<string, DatabaseService.PlayRecord>>(File.ReadAllText(file));
            Assert.Equal(125000f, saved["v4"].PlayedTime);

            Utils.PrefsUtils.SetString("KeySkyBoxPath", "Skybox/Night");
            // Prefs written before the reset are read back after it, as on a new start.
            EngineHost.Reset(); // a new start reads the saved prefs
            Assert.Equal("Skybox/Night", Utils.PrefsUtils.GetString("KeySkyBoxPath"));
        }

        // ---- helpers ----

        // A start of the MAIN program (offline unless asked), past the first-launch tips unless asked.
        static void Start(string scene = "MainScene", bool consented = true)
        {
            // Always offline, from a fresh data folder. The scene can be the splash scene or the
            // main scene.
            TestKit.Fresh(false);
            if (consented) PlayerPrefs.SetInt("firstTimeLaunchPrefKey", 1);
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene(scene);
        }

        // The program ends and starts again on the same data folder.
        static void Restart()
        {
            // Unlike Start, no Fresh call, so the data folder and prefs stay as the last run left
            // them.
            EngineHost.Reset();
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene("MainScene");
        }

        static void Do(string command) => Host.Program.Execute(command);
        static GameObject Find(string path) => Host.Program.Lookup(path);
        static bool Shows(string path) => Find(path) is { activeInHierarchy: true };
        /// <summary>
        /// Null when the path finds nothing or has no Text, so it can be used inside RunUntil
        /// conditions before the object exists.
        /// </summary>
        static string Text(string path) => Find(path)?.GetComponents<Text>().FirstOrDefault()?.text;

        static IEnumerable<GameObject> Children(string path, string name)
        {
            var t = Find(path.TrimEnd('/')).transform;
            // The check on g uses Unity's object truth test, which skips children that were
            // destroyed but are still being enumerated.
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g && g.name == name);
        }

        // The calls the program makes meanwhile to the phone's Java side (logged "[Android] class.method(args)").
        sealed class AndroidCalls : IDisposable
        {
            readonly StringWriter _log = new StringWriter();
            readonly TextWriter _error = Console.Error;
            public AndroidCalls() => Console.SetError(_log);
            /// <summary>
            /// A call counts if its logged line starts with the "[Android]" prefix and this fixed
            /// package, followed by the given class, method and argument text.
            /// </summary>
            public bool Has(string call) => _log.ToString().Contains("[Android] com.selmelin.hy.vr.plugin." + call);
            public void Dispose() => Console.SetError(_error);
        }

        static TestPage Page(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            // Made inactive before the page is added, so only the page manager's routing shows it
            // and activeSelf reflects routing.
            go.SetActive(false);
            return go.AddComponent<TestPage>();
        }

        // A page keeping a list as its state, recording what the page manager tells it.
        class TestPage : BasePage<List<string>>
        {
            public List<string> State => PageState;
            public List<string> Restored;
            public PageBundle Data;
            public string ChangedTo;
            public (int, int)? Result;
            /// <summary>
            /// The state a page starts with: a new empty list, which the test then fills through
            /// State.
            /// </summary>
            protected override List<string> GetPageState() => new List<string>();
            public override void OnPageDataUpdate(PageBundle bundle) => Data = bundle;
            public override void OnPageStart(List<string> savedState) => Restored = savedState;
            public override void OnPageChange(string path, PageBundle bundle) => ChangedTo = path;
            public override void OnPageResult(int requestCode, int responseCode, PageBundle bundle) => Result = (requestCode, responseCode);
            public void Finish(int code)
            {
                // The result is set before closing, so the page manager can hand it to the opening
                // page's OnPageResult.
                SetResult(code);
                ClosePage();
            }
        }
    }
}
