/*
 * Registers a builder lambda with EngineHost for each of three scenes. SplashScene is one object
 * with its script. PlayerScene adds a TokenManager and leaves the rest to PlayerSceneTable.Build.
 * MainScene sets up its page managers, top bar and banners, then hides every child of
 * Canvas/MainPage. After that, BrowseScreens and AccountScreens add their parts, and the scene
 * script is added last.
 */
using UI.Base;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // The MAIN program's scenes, as the scenes would hold them.
    public static partial class MainScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("SplashScene", () => new GameObject("SplashScene").AddComponent<UI.SplashScene>());

            EngineHost.RegisterScene("MainScene", () =>
            {
                var root = new GameObject("MainScene");
                new GameObject("EventSystem").AddComponent<EventSystem>();
                new GameObject("TokenManager").AddComponent<Network.TokenManager>();
                new GameObject("FloatingToolbar").AddComponent<UI.Player.New.Control.FloatingToolbar>();
                root.transform.Find("Canvas").gameObject.AddComponent<Canvas>();
                // The page manager and the pages whose child page managers open a default page; pages start hidden.
                Pages(root, "Canvas/MainPage", "/HomePage").SetActive(true);
                // Each default page path starts with a slash and is written from Canvas/MainPage,
                // not from the manager's object. For example, the SettingPage manager's default is
                // /SettingPage/AboutPage.
                Pages(root, "Canvas/MainPage/SettingPage", "/SettingPage/AboutPage");
                foreach (var tab in new[] { "AboutPage", "ThemePage", "CachePage", "DownloadManager", "PrivacyPage" })
                    root.transform.Find("Canvas/MainPage/SettingPage/" + tab).gameObject.SetActive(false);
                Pages(root, "Canvas/MainPage/PersonalPage/AccountPage", "/PersonalPage/AccountPage/AccountDataPage");
                Pages(root, "Canvas/MainPage/PersonalPage/AccountPage/AccountSecurityPage",
                    "/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage");
                Pages(root, "Canvas/MainPage/AppUpdate", "/AppUpdate/Check");
                // The home page's top bar: network, battery, Bluetooth and controller status.
                var top = root.transform.Find("Canvas/MainPage/HomePage/Top");
                top.Find("Wifi").gameObject.AddComponent<UI.Main.Home.Views.WifiSettingButton>();
                top.Find("Battery/Slider").gameObject.AddComponent<UnityEngine.UI.Slider>().maxValue = 100; // a percentage
                top.Find("Battery").gameObject.AddComponent<UI.Main.Home.Views.BatteryIcon>();
                top.Find("BlueTooth").gameObject.AddComponent<UI.Main.Home.Views.BlueToothButton>();
                top.Find("Controller").gameObject.AddComponent<UI.Main.Home.Views.ControllerButton>();
                // The recommend pages' banners and their slide animations.
                foreach (var page in new[] { "NoNetRcmdPage", "RecommendPage" })
                {
                    var pageObject = root.transform.Find("Canvas/MainPage/HomePage/" + page).gameObject;
                    pageObject.SetActive(false);
                    var banner = pageObject.transform.Find("Middle/Banner").gameObject.AddComponent<UI.Main.Views.CustomBanner>();
                    banner.animationLeft = new AnimationClip { name = "AnimationLeft" };
                    banner.animationRight = new AnimationClip { name = "AnimationRight" };
                }
                var mainPage = root.transform.Find("Canvas/MainPage");
                // Hides every direct child of MainPage, HomePage included, once the managers and
                // top bar above are set up.
                for (var i = 0; i < mainPage.childCount; i++) mainPage.GetChild(i).gameObject.SetActive(false);
                BrowseScreens.Build(root);
                AccountScreens(root);
                // Added after both builders, so every page and component set up above already
                // exists when the scene script is attached.
                root.AddComponent<UI.Main.MainScene>();
            });

            EngineHost.RegisterScene("PlayerScene", () =>
            {
                // PlayerScene gets its own TokenManager, made before PlayerSceneTable builds the
                // rest.
                new GameObject("TokenManager").AddComponent<Network.TokenManager>();
                PlayerSceneTable.Build();
            });
        }

        // What the login, personal and account prefabs hold (Host/AccountScreens.cs).
        static partial void AccountScreens(GameObject root);

        /// <summary>
        /// Adds a PageManager with its default page path, hides the object and returns it, so a
        /// caller can show it again.
        /// </summary>
        private static GameObject Pages(GameObject root, string path, string defaultPage)
        {
            var go = root.transform.Find(path).gameObject;
            go.AddComponent<PageManager>().defaultPagePath = defaultPage;
            go.SetActive(false);
            return go;
        }
    }
}
