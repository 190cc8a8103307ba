/*
 * Checks MAIN browsing from the home page: the menu tabs, the recommend page, video paging, the
 * game page, search, the advert, items that cannot open, and token refresh. Each test clicks
 * through the host's commands and reads texts by path. The constructor resets state before every
 * test, and StartHome loads the scene and agrees to the first-launch terms. Path lookups here take
 * the first child of a given name, and home tabs, which all share one name, are found by their
 * label.
 */
using System;
using System.Linq;
using Model.Response;
using Network;
using network.DataSource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // MAIN browsing (M4, M8, M10–M14) and the session (M35), through the program from the main scene.
    public class BrowseTests
    {
        const string Main = "MainScene/Canvas/MainPage/", Home = Main + "HomePage/", Rcmd = Home + "RecommendPage/",
            Video = Home + "VideoPage/Normal/", Items = Video + "ListViewMask/ListView/Content";

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every one of them.
        /// </summary>
        public BrowseTests()
        {
            TestKit.Fresh();
            global::Server.MainApi.Current.LatestVersion = null; // up to date: no update prompt over the home page
        }

        // The main scene, the privacy terms agreed, the recommend page filled.
        static void StartHome()
        {
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene("MainScene");
            // Waits for the first-launch terms, then agrees to them.
            Assert.True(TestKit.RunUntil(() => Find(Main + "FirstLoginTips/argeeButton") != null));
            Click(Main + "FirstLoginTips/argeeButton");
            // The recommend page counts as filled once its left block shows its title.
            Assert.True(TestKit.RunUntil(() => Text(Rcmd + "Left/Title") == "热门视频"));
        }

        // Objects by path, without making any up (Transform.Find would).
        static Transform Under(Transform t, string path)
        {
            // Each segment takes the first child with that name. Once a step finds nothing, t
            // stays null.
            foreach (var n in path.Split('/'))
                t = t == null ? null : Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == n);
            return t;
        }

        static GameObject Find(string path)
        {
            // Splitting into at most two parts gives the root name and the rest of the path. A
            // bare root name returns the root itself.
            var names = path.Split('/', 2);
            var root = EngineHost.Roots.FirstOrDefault(r => r.name == names[0])?.transform;
            return (names.Length > 1 ? Under(root, names[1]) : root)?.gameObject;
        }

        static string TextOf(Transform t) => t?.GetComponents<Text>().FirstOrDefault()?.text;
        static string Text(string path) => TextOf(Find(path)?.transform);
        static bool Shown(string path) => Find(path)?.activeInHierarchy == true;
        static void Click(string path) => Host.Program.Execute("click " + path);

        /// <summary>
        /// Only children whose own active flag is set are listed, so hidden ones are skipped. A
        /// missing path gives an empty array.
        /// </summary>
        static Transform[] Children(string path) => Find(path) is { } go
            ? Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild).Where(c => c.gameObject.activeSelf).ToArray()
            : new Transform[0];

        /// <summary>
        /// Children that lack the text object, or whose text object has no Text component, are
        /// dropped, not returned as null.
        /// </summary>
        static string[] Texts(string listPath, string textPath) =>
            Children(listPath).Select(c => TextOf(Under(c, textPath))).Where(s => s != null).ToArray();

        static string[] Titles() => Texts(Items, "Mask/Mask/Title");

        // The home menu's tabs are clones of one prefab (same name): a tab is found by its text.
        static Button Tab(string name) =>
            Children(Home + "Bottom").First(c => TextOf(Under(c, "Text")) == name).Find("Button").GetComponent<Button>();

        /// <summary>
        /// Clicks the tab's button through EventSystem.SimulateClick, not through a host command.
        /// </summary>
        static void OpenTab(string name) => EventSystem.SimulateClick(Tab(name).gameObject);

        [Fact]
        public void HomeMenuShowsTheServerTabs()
        {
            StartHome();
            Assert.Equal(new[] { "推荐", "视频", "直播", "游戏", "应用" }, Texts(Home + "Bottom", "Text"));
            // The selected tab's button is not interactable.
            Assert.False(Tab("推荐").interactable); // the startup tab is the selected one
            Assert.Equal("未登录", Text(Home + "Top/User/UserName"));
            // Even as a guest, a token is held after startup.
            Assert.NotNull(TokenManager.GetToken()); // the first start fetched its guest token
        }

        [Fact]
        public void RecommendPageShowsBannerBlocksAndOpensATopic()
        {
            StartHome();
            Assert.Equal(new[] { "活动", "热门视频", "精选", "直播", "猜你喜欢" },
                new[] { "Ad", "Left", "Middle", "Right", "GuessYouLike" }.Select(b => Text(Rcmd + b + "/Title")));
            Assert.Equal("星空漫游", Text(Rcmd + "Middle/Banner/Banner1/Mask/Text"));
            Assert.Equal(new[] { "星空漫游", "深海探索", "海岛日落" }, new[] { 1, 2, 3 }.Select(i => Text(Rcmd + $"Left/Left{i}/Mask/Text")));
            Assert.Equal("直播精选", Text(Rcmd + "Right/Right3/Mask/Text"));

            Click(Rcmd + "Middle/MidItem6"); // a topic: the video tab opens on it
            Assert.True(TestKit.RunUntil(() => Shown(Items) && Titles().SequenceEqual(new[] { "深海探索", "极地之旅", "海岛日落" })));
            // The video tab became the selected one.
            Assert.False(Tab("视频").interactable);
        }

        [Fact]
        public void VideoTabListsTheTopicAndPagesOn()
        {
            StartHome();
            OpenTab("视频");
            Assert.True(TestKit.RunUntil(() => Shown(Items) && Titles().Length == 6 && Titles()[0] == "星空漫游"));
            Assert.Equal(new[] { "热门视频", "纪录片" }, Texts(Video + "TopicPanel/TypeList", "Name"));
            // The page label shows the current page, then "/total" inside a colour tag. Here that
            // is page 1 of 2.
            Assert.Equal("1<color=#ffffff9f>/2</color>", Text(Video + "PagePanel/PageText"));

            Click(Video + "PagePanel/RightBtn");
            Assert.True(TestKit.RunUntil(() => Titles().SequenceEqual(new[] { "球赛回放", "太空射击" })));
            Assert.Equal("2<color=#ffffff9f>/2</color>", Text(Video + "PagePanel/PageText"));
            // On the last page, the next-page button is hidden.
            Assert.False(Shown(Video + "PagePanel/RightBtn"));
        }

        [Fact]
        public void GamePageShowsRecommendedAndAllGames()
        {
            StartHome();
            OpenTab("游戏");
            var game = Home + "GamePage/";
            Assert.True(TestKit.RunUntil(() => Text(game + "rcmdGamePage/gameItem1/GameContent/Text") == "太空射击"));
            Assert.Equal("云端赛车", Text(game + "rcmdGamePage/gameItem2/GameContent/Text"));

            Click(game + "Tabs/All");
            Assert.True(TestKit.RunUntil(() => Text(game + "allGamePage/panel2/GameItem3/GameContent/Text") == "节奏方块"));
            // All games fit on one page.
            Assert.Equal("1<color=#ffffff9f>/1</color>", Text(game + "pagePanel/PageText"));
            Click(game + "allGamePage/panel2/GameItem1/GameContent");
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Toast") == "当前设备不支持该内容"));
        }

        [Fact]
        public void SearchListsEveryTitleWithTheWordAndShowsNoResultOtherwise()
        {
            StartHome();
            Click(Home + "Top/Search");
            var search = Main + "GlobalSearch/";
            Assert.True(TestKit.RunUntil(() => Shown(search + "Search/SearchBtn")));
            Host.Program.Execute("type " + search + "Search/KeyInputField 海");
            TestKit.Run(0.1f);
            Click(search + "Search/SearchBtn");
            // Waits for both results before comparing their order.
            Assert.True(TestKit.RunUntil(() => Texts(search + "SearchResult/List", "Mask/Mask/Title").Length == 2));
            Assert.Equal(new[] { "深海探索", "海岛日落" }, Texts(search + "SearchResult/List", "Mask/Mask/Title"));
            Assert.False(Shown(search + "NoResult"));

            Host.Program.Execute("type " + search + "Search/KeyInputField 火星");
            TestKit.Run(0.1f);
            Click(search + "Search/SearchBtn");
            Assert.True(TestKit.RunUntil(() => Shown(search + "NoResult")));
            Assert.Empty(Texts(search + "SearchResult/List", "Mask/Mask/Title"));
            // With no results, the paging panel is hidden as well.
            Assert.False(Shown(search + "Search/bg/PagePanel"));
        }

        [Fact]
        public void AdvertOpensTheAdPage()
        {
            StartHome();
            Assert.Equal("VR 一体机新年特惠，会员首月 9.9 元", Text(Rcmd + "Ad/Text"));
            Click(Rcmd + "Ad/More");
            Assert.True(TestKit.RunUntil(() => Shown(Main + "AdPage")));
            Assert.Equal("VR 一体机新年特惠，会员首月 9.9 元", Text(Main + "AdPage/Text"));
        }

        [Fact]
        public void ContentItemsThatCannotOpenSayWhy()
        {
            StartHome();
            Click(Rcmd + "Middle/MidItem4"); // a game: not on this device
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Toast") == "当前设备不支持该内容"));
            Click(Rcmd + "Left/Left2"); // a members' video, seen by a guest
            Assert.True(TestKit.RunUntil(() => Shown("MainScene/Canvas/Dialog")));
            // The dialog names the membership the video needs.
            Assert.Contains("黄金会员", Text("MainScene/Canvas/Dialog"));
            Click("MainScene/Canvas/Dialog/Button");

            OpenTab("直播"); // its third live is offline: the validation says so
            Assert.True(TestKit.RunUntil(() => Titles().ElementAtOrDefault(2) == "旧版发布会"));
            Click(Items + "/VideoItem2");
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Toast") == "该资源已下线"));
        }

        [Fact]
        public void ContentItemsOpenLiveDetailOrThePlayer()
        {
            StartHome();
            Click(Rcmd + "Right/Right1");
            // A live item opens the live detail page with that live's title.
            Assert.True(TestKit.RunUntil(() => Text(Main + "LiveDetail/Image/title") == "跨年音乐会直播"));
            Host.Program.Execute("key Escape");
            Assert.True(TestKit.RunUntil(() => Shown(Rcmd + "Left/Left1")));

            Click(Rcmd + "Left/Left1");
            Assert.True(TestKit.RunUntil(() => Find("PlayerScene") != null));
            // A playable video loads the player scene. The URL carries the video's stream path.
            Assert.Contains("m3u8_path=v1/4k/", UI.Player.VideoInfo.defaultData.Url);
        }

        /// <summary>
        /// Logs in through OauthDataSource.PwdLogin, run on the TokenManager object. The error
        /// callback is ignored, so a failure shows up as a timeout.
        /// </summary>
        static LoginResponse.LoginData Login()
        {
            LoginResponse.LoginData data = null;
            Find("TokenManager").GetComponent<TokenManager>()
                .StartCoroutine(OauthDataSource.PwdLogin("13800000001", "Test1234", "", d => data = d, h => { }));
            Assert.True(TestKit.RunUntil(() => data != null));
            return data;
        }

        [Fact]
        public void StaleTokenIsRefreshedAndTheRequestRetried()
        {
            StartHome();
            var login = Login();
            // Only the access token is broken. The refresh token is real, so loading the video tab
            // should renew the access token and retry.
            TokenManager.SetToken(new LoginResponse.LoginData { access_token = "stale", refresh_token = login.refresh_token });
            OpenTab("视频");
            Assert.True(TestKit.RunUntil(() => Shown(Items) && Titles().Length == 6));
            Assert.True(TokenManager.IsLogin());
            // The stale access token was replaced by a new one.
            Assert.NotEqual("stale", TokenManager.GetToken());
        }

        [Fact]
        public void DeadRefreshTokenLogsOutAfterTheNotice()
        {
            StartHome();
            Login();
            // Both tokens are invalid, so the refresh fails too.
            TokenManager.SetToken(new LoginResponse.LoginData { access_token = "stale", refresh_token = "dead" });
            OpenTab("视频");
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Dialog") == "登录失效\n请重新登录！"));
            Click("MainScene/Canvas/Dialog/Button");
            // Dismissing the notice ends the session.
            Assert.False(TokenManager.IsLogin());
            Assert.True(TestKit.RunUntil(() => Text(Rcmd + "Left/Title") == "热门视频")); // home again, as a guest
            Assert.Equal("未登录", Text(Home + "Top/User/UserName"));
        }
    }
}
