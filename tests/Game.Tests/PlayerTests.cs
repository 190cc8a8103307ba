/*
 * Drives the main program end to end through the engine host and its "click" and "drag" commands,
 * reading scene objects by their path from a scene root. Start comes first in every test: it calls
 * TestKit.Fresh, registers the scenes, loads MainScene and, unless told not to, logs in through
 * the same data-source coroutines the login page uses. The other helpers follow one pattern: they
 * trigger an action, then poll with TestKit.RunUntil until the scene shows the result, and the
 * test fails when RunUntil returns false. Open, Play, OpenLive and Home need a started program,
 * and the page that Start or Home returns hosts later coroutines and item clicks.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Response;
using Network;
using network.DataSource;
using RenderHeads.Media.AVProVideo;
using UI.Base;
using UI.Main.Utils;
using UI.Player;
using UI.Player.New.Control;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Detail pages, playback in PlayerScene, favourites and history (MAIN jobs M15-M29).
    public class PlayerTests
    {
        /// <summary>
        /// Both prefixes end in '/' so that a child's name can be appended directly. Where the menu
        /// panel object itself is needed, the tests trim that slash with TrimEnd('/').
        /// </summary>
        const string Main = "MainScene/Canvas/MainPage/", Menu = "PlayerScene/Canvas/PlayerMenuPanel/";

        // The program started again at its main scene, with the user (小明 unless named) logged in as the login page does it.
        static BasePage Start(bool login = true, string phone = "13800000001", string password = "Test1234")
        {
            // Each call starts over, even a second call within one test.
            // VipContentShowsTheHintInsteadOfPlaying relies on this to switch from one account to
            // the other.
            TestKit.Fresh();
            global::Server.MainApi.Current.LatestVersion = null; // up to date: no update offer over the home page
            PlayerPrefs.SetInt("firstTimeLaunchPrefKey", 1); // the agreement was accepted at the first start
            // The scenes must be registered before LoadFirstScene can name one of them.
            Host.MainScenes.Register();
            EngineHost.LoadFirstScene("MainScene");
            Assert.True(TestKit.RunUntil(() => BaseScene.CurrentScene is UI.Main.MainScene));
            // Home also waits until the home page is active, so a guest start still returns a page
            // that is ready to open items.
            var home = Home();
            if (!login) return home;
            LoginResponse.LoginData token = null;
            // The login runs as a coroutine hosted by the home page. Its failure callback does
            // nothing, so a failed login only shows up as the RunUntil below timing out.
            home.StartCoroutine(OauthDataSource.PwdLogin(phone, password, "", d => token = d, h => { }));
            Assert.True(TestKit.RunUntil(() => token != null));
            // The token is stored first and the user info is asked for after it, in the same order
            // as the login page.
            TokenManager.SetToken(token);
            UserInfo user = null;
            // Only the first entry of the response body is kept as the user.
            home.StartCoroutine(UserDataSource.GetUserInfo(r => user = r.body[0], "", h => { }));
            Assert.True(TestKit.RunUntil(() => user != null));
            TokenManager.SaveUserInfo(user);
            return home;
        }

        // A content item clicked in a list (TopicContentPage / RecommendPage call it so).
        static void Open(BasePage page, string category, string id, string name = "", params string[] packages) =>
            VrResourcesUtils.OnResourceItemClick(page, 1, "", id, new GetTopicContentsListResponse.TopicItem
            {
                content_id = id, category_root_id = category, name = name,
                packages = packages.Select(p => new GetTopicContentsListResponse.Package { id = p, name = "黄金会员" }).ToList()
            });

        // The object at a path from its scene root, or null (GameObject.Find would make a missing one up).
        static GameObject At(string path) => Host.Program.Lookup(path);

        /// <summary>
        /// Returns the first component of type T on the object, or null when nothing exists at that
        /// path. This lets RunUntil predicates probe pages that are not built yet without throwing.
        /// </summary>
        static T Get<T>(string path) where T : Component => At(path)?.GetComponents<T>().FirstOrDefault();

        /// <summary>
        /// The player lives under PlayerScene, so this is null until that scene loads. Tests use
        /// that null to show that nothing played.
        /// </summary>
        static MediaPlayer Player() => Get<MediaPlayer>("PlayerScene/MediaPlayer");

        static MediaPlayer Play(BasePage page, string id)
        {
            // Category "1" is the route that plays. In these tests "4" opens a live detail page
            // and "2" is refused as unsupported.
            Open(page, "1", id);
            // The check waits for both a video path and actual playback, so callers can drag the
            // slider or click the menu as soon as Play returns. The first lookup uses ?. because
            // the player may not exist yet.
            Assert.True(TestKit.RunUntil(() => Player()?.m_VideoPath != null && Player().Control.IsPlaying()));
            return Player();
        }

        // 跨年音乐会直播's detail page, once it shows.
        static void OpenLive(BasePage page)
        {
            Open(page, "4", "l1");
            // A live item opens a detail page instead of playing, so the wait is on that page's
            // title text.
            Assert.True(TestKit.RunUntil(() => Text(Main + "LiveDetail/Image/title") == "跨年音乐会直播"));
        }

        /// <summary>
        /// Reads a legacy UI Text component. It yields null while the object or component is
        /// missing, so comparing it with an expected string simply stays false until the page is
        /// loaded.
        /// </summary>
        static string Text(string path) => Get<Text>(path)?.text;

        static void Click(string path) => Host.Program.Execute("click " + path);

        /// <summary>
        /// Invariant formatting keeps the decimal point as '.' whatever the machine's culture, so
        /// the command reads "0.5" and never "0,5".
        /// </summary>
        static void Drag(string path, float value) => Host.Program.Execute(System.FormattableString.Invariant($"drag {path} {value}"));

        // The home page once it shows again.
        static BasePage Home()
        {
            // Comparing with == true turns the null from a missing page into false.
            Assert.True(TestKit.RunUntil(() => Get<UI.Main.HomePage>(Main + "HomePage")?.isActiveAndEnabled == true));
            return Get<UI.Main.HomePage>(Main + "HomePage");
        }

        static List<GetTopicContentsListResponse.TopicItem> History()
        {
            List<GetTopicContentsListResponse.TopicItem> list = null;
            // The request runs through UiElementManager.StartTask rather than through a page. Only
            // the data of the first body entry is kept, and the tests read its first item as the
            // latest view.
            UiElementManager.StartTask(UserDataSource.GetUserHistoryVideoWithPageSize(1, 10, r => list = r.body[0].data, h => { }));
            Assert.True(TestKit.RunUntil(() => list != null));
            return list;
        }

        [Fact] // M15: 小红 lacks the package and gets the hint; 小明 holds it and plays
        public void VipContentShowsTheHintInsteadOfPlaying()
        {
            var home = Start(phone: "13900000002", password: "Abcd5678");
            // Open names every package "黄金会员". That is why the hint quotes that name for pkg-gold.
            Open(home, "1", "v2", "深海探索", "pkg-gold");
            // A fixed run is used here because the absence of a player cannot be waited for. The
            // null check after it covers that pause.
            TestKit.Run(0.3f);
            Assert.Equal("<color=#D775FF>“深海探索”</color>是<color=#D775FF>“黄金会员”</color>权益内容，请开通权益后观看", Text("MainScene/Canvas/Dialog"));
            Assert.Null(Player());
            // The default account holds the package, so the same item plays, and its path carries
            // the v2 id.
            Open(Start(), "1", "v2", "深海探索", "pkg-gold");
            Assert.True(TestKit.RunUntil(() => Player()?.m_VideoPath?.Contains("m3u8_path=v2/") == true));
        }

        [Fact] // M16
        public void LiveItemOpensItsDetailPage()
        {
            var home = Start();
            OpenLive(home);
            Assert.Equal("2024-12-31 20:00:00 至 2025-01-01 01:00:00", Text(Main + "LiveDetail/Image/liveTimeText"));
            Assert.Equal("收藏", Text(Main + "LiveDetail/Image/collectBtn/Text"));
            Assert.Equal("1280次", Text(Main + "LiveDetail/Image/timesText"));
        }

        [Fact] // M17: no route leads there; a page showing it with a video id gets its detail and plays it
        public void VideoDetailPageShowsTheVideoAndPlaysIt()
        {
            var home = Start();
            var bundle = new PageBundle();
            bundle.PutData(UI.Main.Home.VideoDetailPage.KeyVideoId, "v1");
            bundle.PutData("FromVertical", -1);
            // The page is shown through ShowPage with a bundle that holds the video id under the
            // page's own key.
            home.ShowPage(UI.Main.Home.VideoDetailPage.Path, bundle);
            Assert.True(TestKit.RunUntil(() => Text(Main + "VideoDetail/Image/title") == "星空漫游"));
            Click(Main + "VideoDetail/Image/playBtn");
            Assert.True(TestKit.RunUntil(() => Player()?.m_VideoPath != null));
            // The 4k segment shows that the first resolution is chosen, as it is for list
            // playback.
            Assert.Contains("m3u8_path=v1/4k/index.m3u8", Player().m_VideoPath);
        }

        [Fact] // M18
        public void VideoPlaysInThePlayerSceneAtItsFirstResolution()
        {
            var home = Start();
            var player = Play(home, "v1");
            // The token is appended last. StartsWith leaves room for anything that follows it.
            Assert.StartsWith("https://media.example/vod/hls?m3u8_path=v1/4k/index.m3u8?duration=600&vod_id=m1&token=" + TokenManager.GetToken(), player.m_VideoPath);
            // resolutionDataList is static on VideoInfo, so it describes the video opened last.
            Assert.Equal(new[] { "4K", "1080P", "720P" }, VideoInfo.resolutionDataList.Select(r => r.Title));
            // v1 plays with the 360 layout. The 2D video v5 in later tests plays with
            // VideoMapping.Normal.
            Assert.Equal(VideoMapping.EquiRectangular360, player.VideoLayoutMapping);
            Assert.Equal("星空漫游", Text(Menu + "VideoDetail/DetailContent/Title"));
        }

        [Fact] // M18, series
        public void SeriesPlaysItsFirstEpisodeAndListsTheEpisodes()
        {
            var home = Start();
            var player = Play(home, "v4");
            // The episode id e1 sits between the video id and the resolution in the path.
            Assert.Contains("m3u8_path=v4/e1/4k/", player.m_VideoPath);
            Assert.True(At(Menu + "VideoDetail/Title/Episode").activeSelf);
            Assert.Equal("第1集 北极", Text(Menu + "VideoDetail/EpisodeList/VideoItem0/Text"));
            Assert.Equal("第2集 南极", Text(Menu + "VideoDetail/EpisodeList/VideoItem1/Text"));
        }

        [Fact] // M19
        public void LivePlaysFromItsDetailPage()
        {
            var home = Start();
            OpenLive(home);
            Click(Main + "LiveDetail/Image/playBtn");
            Assert.True(TestKit.RunUntil(() => Player()?.m_VideoPath != null));
            Assert.StartsWith("https://media.example/live/lr1/index.m3u8?channel_id=luoyan", Player().m_VideoPath);
            // A live stream sets liveFlag and swaps the progress panel for the live panel, since
            // there is nothing to seek.
            Assert.True(VideoInfo.liveFlag);
            Assert.True(At(Menu + "Panel/LivePanel").activeSelf);
            Assert.False(At(Menu + "Panel/ProgressPanel").activeSelf);
        }

        [Fact] // M20
        public void PlayPauseSeekAndQuitBackToMainScene()
        {
            var home = Start();
            var player = Play(home, "v1");
            TestKit.Run(0.1f);
            Click(Menu + "Panel/MenuButtonGroup/Play");
            // The same button toggles playback. Its label reads "播放" while paused and "暂停" while
            // playing.
            Assert.False(player.Control.IsPlaying());
            Assert.Equal("播放", Text(Menu + "Panel/MenuButtonGroup/Play/Image/Text"));
            Click(Menu + "Panel/MenuButtonGroup/Play");
            Assert.True(player.Control.IsPlaying());
            // The label is read after a short run, while IsPlaying is checked at once.
            TestKit.Run(0.1f);
            Assert.Equal("暂停", Text(Menu + "Panel/MenuButtonGroup/Play/Image/Text"));
            Click(Menu + "Panel/MenuButtonGroup/Play"); // paused a second time
            Assert.False(player.Control.IsPlaying());
            // The path says duration=600, so half the slider is 300 s, or 300000 ms. The range
            // allows one second of slack.
            Drag(Menu + "Panel/ProgressPanel/Slider", 0.5f);
            Assert.InRange(player.Control.GetCurrentTimeMs(), 300000, 301000);
            TestKit.Run(0.2f);
            // "05:00" and "10:00" are 300 s and 600 s written as minutes and seconds.
            Assert.Equal("05:00", Text(Menu + "Panel/ProgressPanel/CurrentText"));
            Assert.Equal("10:00", Text(Menu + "Panel/ProgressPanel/TotalText"));
            Drag(Menu + "Panel/ProgressPanel/Slider", 0.8f);
            TestKit.Run(0.1f);
            // The time over the handle: (0.3 of the 980 wide slide area + a quarter of the handle's 20) / 1000 + 0.5
            Assert.Equal("07:59", Text(Menu + "Panel/ProgressPanel/Slider/Handle Slide Area/Handle/Image/Text"));
            Host.Program.Execute("swipe 100 300 400 300"); // M25: a finger drawn to the right turns the view to the left
            TestKit.Run(0.3f);
            // A range of 1 to 359 accepts any yaw away from zero in either direction, allowing for
            // wrap-around.
            Assert.InRange(Host.Program.Lookup("MobileSdk/Camera Holder").transform.eulerAngles.y, 1, 359);
            Click(Menu + "BackPanel/Back");
            Assert.True(TestKit.RunUntil(() => BaseScene.CurrentScene is UI.Main.MainScene));
        }

        [Fact] // M21
        public void SwitchingResolutionReopensAtTheSamePlace()
        {
            var home = Start();
            var player = Play(home, "v1");
            // A quarter of the 600 s video is 150000 ms, the place the reopened stream must reach
            // again.
            Drag(Menu + "Panel/ProgressPanel/Slider", 0.25f);
            Click(Menu + "Panel/MenuButtonGroup/Resolution");
            Click(Menu + "ResolutionPanel/Menu/item2");
            Assert.Contains("m3u8_path=v1/1080p/", player.m_VideoPath);
            Assert.Equal("1080P", Text(Menu + "Panel/MenuButtonGroup/Resolution/Text"));
            // The wait is needed because the new stream reaches the old place only after it has
            // loaded.
            Assert.True(TestKit.RunUntil(() => player.Control.GetCurrentTimeMs() >= 150000));
        }

        [Fact] // M22
        public void VolumeAndBrightnessGoToTheDevice()
        {
            var home = Start();
            Play(home, "v1");
            Click(Menu + "Panel/MenuButtonGroup/Sound");
            var sound = Get<Slider>(Menu + "SoundPanel/Slider");
            Assert.True(TestKit.RunUntil(() => sound.value == 9 / 15f)); // the phone's volume
            Drag(Menu + "SoundPanel/Slider", 0.5f);
            // The using declaration releases the Java class handle at the end of the test.
            using var phone = new AndroidJavaClass("com.selmelin.hy.vr.plugin.PluginManager");
            Assert.Equal(7, phone.CallStatic<int>("getCurrentVolumeNumber"));
            Drag(Menu + "SoundPanel/Slider", 0); // silent
            Assert.Equal(0, phone.CallStatic<int>("getCurrentVolumeNumber"));
            Click(Menu + "Panel/MenuButtonGroup/Settings");
            Drag(Menu + "SettingsPanel/Panel/SystemLight/Slider", 0.5f);
            Assert.Equal(127, phone.CallStatic<int>("getLightLevel"));
        }

        [Fact] // M23
        public void ScreenPositionIsKeptForTheNextVideo()
        {
            var home = Start();
            Play(home, "v5");
            // v5 is a 2D video, which is why it has a screen position to set.
            Assert.Equal(VideoMapping.Normal, Player().VideoLayoutMapping);
            Click(Menu + "Panel/MenuButtonGroup/Settings");
            Drag(Menu + "SettingsPanel/Panel/Position/Slider", 9);
            Assert.Equal(39, Sdk.SdkHolder.Sdk.GetMainCamera().fieldOfView);
            Drag(Menu + "SettingsPanel/Panel/ScreenLight/Slider", 4); // and the screen's light
            Assert.Equal(0.4f, LightControl.LightValue, 2);
            Click(Menu + "BackPanel/Back");
            Assert.True(TestKit.RunUntil(() => BaseScene.CurrentScene is UI.Main.MainScene));
            home = Home();
            // The camera and light are set back by hand before the replay. Seeing 39 and 0.4 again
            // then proves the player restored the kept values, not leftovers.
            Sdk.SdkHolder.Sdk.GetMainCamera().fieldOfView = 60;
            LightControl.LightValue = 1;
            Play(home, "v5");
            TestKit.Run(0.1f);
            Assert.Equal(39, Sdk.SdkHolder.Sdk.GetMainCamera().fieldOfView);
            Assert.Equal(0.4f, LightControl.LightValue, 2);
        }

        [Fact] // M24
        public void RecommendedVideoAndEpisodeSwitchInThePlayer()
        {
            var home = Start(phone: "13900000002", password: "Abcd5678"); // 小红, without 小明's package
            var player = Play(home, "v1");
            const string list = Menu + "Recommend/RecommendH/List/";
            // The wait is on the third item, so the list is filled before the first items are
            // read.
            Assert.True(TestKit.RunUntil(() => Text(list + "VideoItem2/Mask/Mask/Title") == "极地之旅"));
            Assert.Equal("深海探索", Text(list + "VideoItem0/Mask/Mask/Title"));
            Click(list + "VideoItem0"); // a package the user lacks
            Assert.StartsWith("<color=#D775FF>“深海探索”</color>", Text("PlayerScene/Canvas/Dialog"));
            // An item the user may watch switches the video in place: the same MediaPlayer gets a
            // new path and the detail title follows.
            Click(list + "VideoItem1");
            Assert.True(TestKit.RunUntil(() => player.m_VideoPath.Contains("m3u8_path=v3/")));
            Assert.True(TestKit.RunUntil(() => Text(Menu + "VideoDetail/DetailContent/Title") == "海岛日落"));
        }

        [Fact] // M26
        public void PlayingIsReportedAtStartAndQuit()
        {
            var home = Start();
            var reports = global::Server.MainApi.Current.Reports;
            // Reports is the server's list and may already hold entries, so indices are offset by
            // its count before playing. The start and the quit add one each.
            var before = reports.Count;
            var played = System.Diagnostics.Stopwatch.StartNew();
            Play(home, "v1");
            Assert.True(TestKit.RunUntil(() => reports.Count == before + 1));
            TestKit.Run(0.3f);
            Click(Menu + "BackPanel/Back");
            Assert.True(TestKit.RunUntil(() => reports.Count == before + 2));
            Assert.Equal(new[] { "v1", "v1" }, reports.Skip(before).Select(r => (string)r["content_id"]));
            // The start report carries watch_duration 0. The quit report's duration is capped by
            // the stopwatch started before Play, so it cannot exceed the real time elapsed.
            Assert.Equal(0, (long)reports[before]["watch_duration"]);
            Assert.InRange((long)reports[before + 1]["watch_duration"], 1, played.ElapsedMilliseconds); // in milliseconds
            // The shared session_id pairs a start report with its quit report.
            Assert.Equal((string)reports[before]["session_id"], (string)reports[before + 1]["session_id"]);
        }

        [Fact] // M27
        public void LiveIsFavouritedAndUnfavouritedFromItsDetailPage()
        {
            var home = Start();
            OpenLive(home);
            const string collect = Main + "LiveDetail/Image/collectBtn";
            Click(collect);
            Assert.True(TestKit.RunUntil(() => Text(collect + "/Text") == "已收藏"));
            Assert.Equal("收藏成功", Text("MainScene/Canvas/Toast"));
            Click(collect);
            Assert.True(TestKit.RunUntil(() => Text(collect + "/Text") == "收藏"));
            TestKit.Run(0.1f); // the last toast goes at the frame's end
            Assert.Equal("取消收藏成功", Text("MainScene/Canvas/Toast"));
        }

        [Fact] // M28
        public void FavouritesAndHistoryListsInThePersonalCentre()
        {
            var home = Start();
            OpenLive(home);
            Click(Main + "LiveDetail/Image/collectBtn");
            Assert.True(TestKit.RunUntil(() => Text(Main + "LiveDetail/Image/collectBtn/Text") == "已收藏"));
            // BackEvent leaves the live detail page, so the video is played from the home page.
            BaseScene.BackEvent();
            Play(home, "v1");
            Click(Menu + "BackPanel/Back");
            Home();
            Click(Main + "HomePage/Top/User");
            const string list = Main + "PersonalPage/PersonalListPage/ListViewMask/ListView/Content/";
            Click(Main + "PersonalPage/LeftPanel/PCollectBtn");
            Assert.True(TestKit.RunUntil(() => Text(list + "VideoItem0/Mask/Mask/Title") == "跨年音乐会直播"));
            Click(Main + "PersonalPage/LeftPanel/PHistoryBtn");
            // v1 was played after l1 was favourited and opened, so it leads the history.
            Assert.True(TestKit.RunUntil(() => Text(list + "VideoItem0/Mask/Mask/Title") == "星空漫游"));
            Assert.Equal("跨年音乐会直播", Text(list + "VideoItem1/Mask/Mask/Title"));
        }

        [Fact] // M29
        public void OpeningADetailOrPlayingRecordsAView()
        {
            Play(Start(), "v3");
            // Each History call is a fresh request, polled until the view appears at the front.
            Assert.True(TestKit.RunUntil(() => History().FirstOrDefault()?.content_id == "v3"));
            Click(Menu + "BackPanel/Back");
            // Only the detail page is opened here, and that alone is enough for l1 to lead the
            // history.
            Open(Home(), "4", "l1");
            Assert.True(TestKit.RunUntil(() => History().FirstOrDefault()?.content_id == "l1"));
        }

        [Fact] // M25
        public void FloatingToolbarResetsTheView()
        {
            Start(login: false);
            // The camera's parent is the holder that the reset turns back.
            var holder = Sdk.SdkHolder.Sdk.GetMainCamera().transform.parent;
            Assert.Equal("Camera Holder", holder.name);
            holder.eulerAngles = new Vector3(10, 90, 0); // looked around
            Click("FloatingToolbar/TopButton");
            Assert.True(At("FloatingToolbar/ToolbarBody").activeSelf);
            Click("FloatingToolbar/ToolbarBody/ResetButton");
            // Reset sets all three angles to zero, including the x tilt.
            Assert.Equal(Vector3.zero, holder.eulerAngles);
            Click("FloatingToolbar/ToolbarBody/GyscopeSwitch"); // this device has no gyroscope: touch-drag stays
            Assert.Equal("陀螺仪", Text("FloatingToolbar/ToolbarBody/GyscopeSwitch/Text"));
        }

        [Fact] // M18, M20: the play record written on quitting is read back, episode and place
        public void SeriesResumesTheEpisodeAndPlaceLastWatched()
        {
            var home = Start();
            var player = Play(home, "v4");
            Click(Menu + "VideoDetail/Title/Episode");
            // The episode list switches to e2 on the same MediaPlayer object.
            Click(Menu + "VideoDetail/EpisodeList/VideoItem1");
            Assert.Contains("m3u8_path=v4/e2/", player.m_VideoPath);
            Assert.True(TestKit.RunUntil(() => player.Control.IsPlaying()));
            Drag(Menu + "Panel/ProgressPanel/Slider", 0.75f);
            Click(Menu + "BackPanel/Back");
            player = Play(Home(), "v4");
            Assert.Contains("m3u8_path=v4/e2/", player.m_VideoPath);
            // The drag to 0.75 reached this place in e2. The replay must return to e2 and to at
            // least this place, not to e1's start.
            Assert.True(TestKit.RunUntil(() => player.Control.GetCurrentTimeMs() >= 675000));
        }

        [Fact] // M20
        public void EndOfAnEpisodePlaysTheNextAndTheLastStops()
        {
            var player = Play(Start(), "v4");
            var progress = Get<Slider>(Menu + "Panel/ProgressPanel/Slider");
            // Dragging to the end finishes e1. The player moves on to e2, and the slider
            // restarting below 1 shows the new episode began.
            Drag(Menu + "Panel/ProgressPanel/Slider", 1);
            Assert.True(TestKit.RunUntil(() => player.m_VideoPath.Contains("m3u8_path=v4/e2/") && progress.value < 1));
            // e2 is the last episode, so its end leaves the label at "播放" and the path still on
            // e2.
            Drag(Menu + "Panel/ProgressPanel/Slider", 1);
            Assert.True(TestKit.RunUntil(() => Text(Menu + "Panel/MenuButtonGroup/Play/Image/Text") == "播放"));
            Assert.False(player.Control.IsPlaying());
            Assert.Contains("m3u8_path=v4/e2/", player.m_VideoPath);
        }

        [Fact] // M20
        public void CancelKeyClosesThePanelThenTheMenuThenTheTapShowsItAndCancelQuits()
        {
            Play(Start(), "v1");
            Click(Menu + "Panel/MenuButtonGroup/Sound");
            Assert.True(At(Menu + "SoundPanel").activeSelf);
            EngineHost.PressKey(KeyCode.Escape);
            Assert.True(TestKit.RunUntil(() => !At(Menu + "SoundPanel").activeSelf));
            // Closing the sound panel leaves the menu panel itself showing.
            Assert.True(At(Menu.TrimEnd('/')).activeSelf);
            EngineHost.PressKey(KeyCode.Escape);
            Assert.True(TestKit.RunUntil(() => !At(Menu.TrimEnd('/')).activeSelf));
            EngineHost.PressKey(KeyCode.Mouse0);
            Assert.True(TestKit.RunUntil(() => At(Menu.TrimEnd('/')).activeSelf));
            // The tap showed the menu again, so one Escape hides it and the second, with the menu
            // gone, quits to the main scene.
            EngineHost.PressKey(KeyCode.Escape);
            TestKit.Run(0.1f);
            EngineHost.PressKey(KeyCode.Escape);
            Assert.True(TestKit.RunUntil(() => BaseScene.CurrentScene is UI.Main.MainScene));
        }

        [Fact] // M23: the full-screen lock is for 2D videos only
        public void LockTurnsA2DVideoFullScreen()
        {
            var home = Start();
            Play(home, "v1");
            Click(Menu + "Panel/MenuButtonGroup/Lock");
            // v1 is a 360 video, so the lock leaves full-screen mode off.
            Assert.False(PlayerSceneControl.currentInstance.IsUsing2dFullScreenMode());
            Click(Menu + "BackPanel/Back");
            Play(Home(), "v5");
            Click(Menu + "Panel/MenuButtonGroup/Lock");
            Assert.True(PlayerSceneControl.currentInstance.IsUsing2dFullScreenMode());
            // Full-screen mode hides the floating toolbar, and unlocking brings it back.
            Assert.False(At("FloatingToolbar").activeSelf);
            Assert.True(TestKit.RunUntil(() => At(Menu.TrimEnd('/')).activeSelf)); // the menu is laid out again for the flat screen
            Click(Menu + "Panel/MenuButtonGroup/Lock");
            Assert.False(PlayerSceneControl.currentInstance.IsUsing2dFullScreenMode());
            Assert.True(At("FloatingToolbar").activeSelf);
        }

        [Fact] // M16, M19: an ended live plays its recording; an offline one does not open
        public void EndedLivePlaysItsRecordingAndOfflineLiveDoesNotOpen()
        {
            var home = Start();
            Open(home, "4", "l3");
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Toast") == "该资源已下线"));
            // An offline item builds no detail page at all, so At returns null rather than an
            // inactive object.
            Assert.Null(At(Main + "LiveDetail"));
            Open(home, "4", "l2");
            Assert.True(TestKit.RunUntil(() => Text(Main + "LiveDetail/Image/title") == "球赛回放"));
            Click(Main + "LiveDetail/Image/playBtn");
            Assert.True(TestKit.RunUntil(() => Player()?.m_VideoPath != null));
            Assert.Contains("m3u8_path=l2/record/1080p/", Player().m_VideoPath);
            // An ended live plays its recording path with RecordFlag set, and the video detail
            // panel stays hidden.
            Assert.True(VideoInfo.RecordFlag);
            Assert.False(At(Menu + "VideoDetail").activeSelf);
        }

        [Fact] // M27: favourites are the user's
        public void GuestIsAskedToLogInToFavourite()
        {
            var home = Start(login: false);
            OpenLive(home);
            Click(Main + "LiveDetail/Image/collectBtn");
            Assert.Equal("请先登录！", Text("MainScene/Canvas/Toast"));
            // The guest's click changes neither the label nor the favourite count.
            Assert.Equal("收藏", Text(Main + "LiveDetail/Image/collectBtn/Text"));
            Assert.Equal("1280次", Text(Main + "LiveDetail/Image/timesText"));
        }

        [Fact] // games and apps do not play on this device
        public void GameItemIsNotSupported()
        {
            var home = Start();
            // Category "2" items get the toast and never load the player scene.
            Open(home, "2", "g1");
            Assert.True(TestKit.RunUntil(() => Text("MainScene/Canvas/Toast") == "当前设备不支持该内容"));
            Assert.Null(Player());
        }

        [Fact] // the player's pages (held by PlayerScene's page manager; no code routes there)
        public void PlayerScenesPageManagerShowsThePlayerPages()
        {
            Play(Start(), "v1");
            // The page manager sits on the PlayerScene root object and routes by each page's Path.
            var pages = Get<PageManager>("PlayerScene");
            pages.PageRoute(UI.Player.Page.PageSettingPage.Path);
            Assert.True(Get<UI.Player.Page.PageSettingPage>("PlayerScene/PlayerSettingPage").isActiveAndEnabled);
            Assert.False(At("PlayerScene/PlayerSettingPage/SettingPanel/Position").activeSelf); // a 360 video has no screen position
            foreach (var path in new[] { UI.Player.Page.VideoPlayerControllerPage.Path, UI.Player.Page.ResolutionPage.Path, UI.Player.Page.ModeSwitchPage.Path })
            {
                pages.PageRoute(path);
                // Each shown page's object name is its Path without the leading slash.
                Assert.Equal(path.TrimStart('/'), pages.GetShowingPage().name);
            }
            // Routing to another page hides the settings page.
            Assert.False(At("PlayerScene/PlayerSettingPage").activeSelf);
        }
    }
}
