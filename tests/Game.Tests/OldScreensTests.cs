/*
 * UI tests that drive a program's screens the way a user would: they click objects by scene path,
 * type into fields, press keys on the in-scene VR keyboard and wait for state. Every test calls
 * Start first, which resets global login, playback and listener state before loading the first
 * scene, so tests do not depend on the order they run in. Most tests then call LogIn, and the
 * other helpers build on Click, Press and TestKit.RunUntil. Log and SmsCode redirect the console
 * to capture what the program writes. Dispose puts standard error back after each test, because
 * Log replaces it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRKeyboard.Utils;
using PriteTo.StanderMobile.Interface;
using Xunit;

namespace Game.Tests
{
    // The OLD program's screens, from EVDELIAMainUi as a user reaches them (jobs O3-O14, O17).
    public class OldScreensTests : System.IDisposable
    {
        /// <summary>
        /// Captured once, when the class is first used, so Dispose can restore the real
        /// standard-error writer even after several tests have each replaced it through Log.
        /// </summary>
        static readonly System.IO.TextWriter StdErr = System.Console.Error;
        /// <summary>
        /// xUnit disposes the test class after each test, so a log redirect made in one test never
        /// leaks into the next.
        /// </summary>
        public void Dispose() => System.Console.SetError(StdErr);

        /// <summary>
        /// Prefix for paths under the main UI root; At, Click and the "type" commands prepend it,
        /// while player-scene paths are passed to Host.Program without it.
        /// </summary>
        const string Main = "SydeviaUpdate/mainUI/";

        // The OLD program started through AppUpdate until its main menu shows the channels.
        static void Start()
        {
            // Runs before the globals are reset, so the global resets below act on a freshly
            // prepared kit.
            TestKit.Fresh();
            Global.DefaultCvrUserToGuester(); // a new start: a guest, nothing being played, no listeners of an earlier run
            Global.ClearSitcomdata();
            // Clears every public static delegate field on the two interface types, so callbacks
            // subscribed by an earlier test cannot fire into this one; fields of non-delegate
            // types are left untouched.
            foreach (var t in new[] { typeof(HttpInterface), typeof(VSPInterface) })
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
                    if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            // Scenes must be registered before the first one is loaded by name.
            Host.OldScenes.Register();
            EngineHost.LoadFirstScene("AppUpdate");
            // Start is done only when the main menu canvas is active and both interfaces have gone
            // back to Waiting, which means the startup requests have finished; the 20 passed here
            // is the wait limit for this longer startup.
            Assert.True(TestKit.RunUntil(() => UIMainCenter.Instance != null
                && UIMainCenter.Instance.m_mainMenuCanvasObj.activeInHierarchy && HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting
                && VSPInterface.Instance.vspStatus == VSPStatus.Waiting, 20));
            TestKit.Run(0.1f); // the menu's buttons wire themselves in their Start
        }

        /// <summary>
        /// Returns whatever Host.Program.Lookup returns for the path under Main; the tests compare
        /// that result with null to tell that an object does not exist.
        /// </summary>
        static GameObject At(string path) => Host.Program.Lookup(Main + path);
        // A click, then a frame (a user's next action never comes in the same frame).
        static void Click(string path)
        {
            // The click is a command string sent to the host program, the same way "type" and
            // "drag" are sent elsewhere.
            Host.Program.Execute("click " + Main + path);
            // Advancing one frame lets handlers that run on the next Update see the click before
            // the test acts again.
            EngineHost.Frame();
        }

        /// <summary>
        /// The tests treat EPG status Waiting as "no HTTP request in flight" and wait on it before
        /// checking results that depend on a server reply.
        /// </summary>
        static bool Idle() => HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting;
        /// <summary>
        /// Reads the first component that is either a TextMeshPro text or a legacy UI Text and
        /// returns its text; if the object has neither, the result is null, which never equals an
        /// expected string.
        /// </summary>
        static string Text(string path) => At(path).GetComponents<Component>().Select(c => (c as TMP_Text)?.text ?? (c as Text)?.text).FirstOrDefault(t => t != null);

        /// <summary>
        /// Searches all root objects each time it is read, so it finds the keyboard in whichever
        /// scene is loaded now; First throws if no KeyboardManager exists.
        /// </summary>
        static KeyboardManager Keyboard => EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<KeyboardManager>()).First();

        // Letters and digits pressed key by key on that keyboard (CapsLock for capitals).
        static void Press(string text)
        {
            // Each character becomes key clicks. For example "Test1234" gives CapsLock, t,
            // CapsLock, e, s, t, 1, 2, 3, 4, which is ten clicks.
            foreach (char ch in text)
            {
                // Read once for each character, so a keyboard that is replaced between characters
                // is found again.
                var keys = Keyboard.keys;
                // Keys are found by name: the lower-case letter or the digit itself, or a named
                // key such as "CapsLock" or "Clear".
                void Key(string name) => UnityEngine.EventSystems.EventSystem.SimulateClick(keys.Find(name).gameObject);
                // CapsLock is pressed before and after an upper-case letter, so it is on only for
                // that one key and the next character types in lower case again.
                if (char.IsUpper(ch)) Key("CapsLock");
                // char.ToLower leaves digits unchanged, so a digit maps to the key named by that
                // digit.
                Key(char.ToLower(ch).ToString());
                if (char.IsUpper(ch)) Key("CapsLock");
            }
            // A short run after the last key gives the input field time to take the typed text
            // before the caller clicks on.
            TestKit.Run(0.1f);
        }

        // What the program logs from now on, until the test ends (standard error is the program's log).
        static System.IO.StringWriter Log()
        {
            // Everything the program writes to standard error from here on goes into this writer
            // until Dispose restores the original, so the caller can search it for "Exception".
            var log = new System.IO.StringWriter();
            System.Console.SetError(log);
            return log;
        }

        /// <summary>
        /// Signs in with a fixed phone number and password through the real login form, using the
        /// VR keyboard for the password field.
        /// </summary>
        static void LogIn()
        {
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            const string login = "UserCenter/m_uiLogin/m_loginObj/";
            // The user name is set with a "type" command instead of key presses.
            Host.Program.Execute("type " + Main + login + "UserName 13800000001");
            Click(login + "Password");
            Press("Test1234"); // O14: on the VR keyboard
            // The agreement toggle must be on, or the form refuses to send the login and shows
            // Tips2.
            Click(login + "m_loginAgreeToggle");
            Click(login + "m_loginSureBtn");
            // Login is done only when the user type has become "0", the user centre has closed and
            // no request is still pending; a guest has type "3", as later tests assert.
            Assert.True(TestKit.RunUntil(() => Global.s_currentCvrUserType == "0" && !At("UserCenter").activeSelf && Idle()));
        }

        /// <summary>
        /// Home-page tiles are addressed by their slot names (AllView0, AiRecommend3 and so on)
        /// inside the first category panel.
        /// </summary>
        const string Home = "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category00/";
        /// <summary>
        /// Root path of the player's controller menu, used in the player scenes; these paths are
        /// looked up without the Main prefix.
        /// </summary>
        const string Menu = "Player_EVDELIA(Clone)/ControllerUI/Canvas/controllerUI/";

        // O4, O5: a poster opens its detail; play authenticates it and loads the IMAX scene, whose menu shows the title.
        [Fact]
        public void PosterDetailPlaysInTheImaxScene()
        {
            Start();
            LogIn();
            // AllView0 is the tile whose detail is expected to show the title checked next.
            Click(Home + "AllView0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => At("VedioDetail").activeSelf && Text("VedioDetail/vedioNameTxt") == "太空漫步"));
            Click("VedioDetail/playButton");
            // Both conditions are needed: the scene name changes before the controller menu has
            // been built.
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "IMAXScenePlayer" && Host.Program.Lookup(Menu + "VodMenu") != null));
            Assert.True(TestKit.RunUntil(() => Host.Program.Lookup(Menu + "playSceneVideoDetail/vedioNameTxt").GetComponent<TextMeshProUGUI>().text == "太空漫步"));
            // The player is found after the scene load, so this is the new scene's
            // VideoPlayerManager.
            var player = Object.FindObjectOfType<VideoPlayerManager>().mediaPlayer;
            Assert.True(TestKit.RunUntil(() => player.Control.IsPlaying()));
            // The duration=5400 query in the expected path is 5400 seconds, which is the 90
            // minutes the play-menu test shows as 01:30:00.
            Assert.EndsWith("vod0001.mp4?duration=5400", player.m_VideoPath);
            // The rate must be digits followed by " KB/s"; an empty text or a decimal value would
            // not match.
            Assert.True(TestKit.RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch( // O16: this machine's receive rate
                Host.Program.Lookup("SydeviaUpdate/LoadingManager/m_networkSpeed").GetComponent<TextMeshProUGUI>().text, @"^\d+ KB/s$")));
        }

        /// <summary>
        /// Logs in and checks two results: the server receives one more login report, and the user
        /// centre shows the user's name.
        /// </summary>
        [Fact]
        public void LoginShowsTheUserCentreName()
        {
            Start();
            // Counts the reports recorded for the login/logout endpoint whose body type is
            // "login", using the report store kept by OldStartTests.
            int Logins() => OldStartTests.Reports("api/biUserLoginout")["reports"].AsArray().Count(r => (string)r["body"]["type"] == "login");
            // Taken after Start and before LogIn, so the check below counts only the login made by
            // this test.
            var logins = Logins();
            LogIn();
            // The report is sent asynchronously, so the test waits for the count to grow by
            // exactly one.
            Assert.True(TestKit.RunUntil(() => Logins() == logins + 1)); // the login is reported
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            Assert.True(TestKit.RunUntil(() => At("UserCenter/m_uiPersonalCenter").activeInHierarchy));
            Assert.Equal("小明", Text("UserCenter/m_uiPersonalCenter/m_userNameTxt"));
        }

        // O7: the search panel finds the two contents whose names hold the word, and keeps the word in its history.
        [Fact]
        public void SearchFindsTheContentsHoldingTheWord()
        {
            Start();
            Click("m_additionalMenuCanvasObj/TopButtons/m_searchBtnObj");
            Click("Search/Panel/inputField");
            // The two lower-case letters are pressed on the VR keyboard while the input field has
            // focus.
            Press("vr");
            Click("Search/Panel/searchButton");
            // Only the first result tile is expected to hold "VR看世界"; the next assertion requires
            // the second tile to be hidden.
            Assert.True(TestKit.RunUntil(() => Text("Search/Panel/vidoelistContent/Item0/Name") == "VR看世界"));
            Assert.False(At("Search/Panel/vidoelistContent/Item1").activeSelf);
            // The search history creates an entry named after the word, so it can be found by the
            // path ".../historyContent/vr".
            Assert.NotNull(At("Search/Panel/historyContent/vr"));
            Click("Search/Panel/inputField"); // a word that nothing holds: no tiles of the last search
            // Clear empties the field, so "zz" replaces "vr" and is not appended to it.
            UnityEngine.EventSystems.EventSystem.SimulateClick(Keyboard.keys.Find("Clear").gameObject);
            Press("zz");
            Click("Search/Panel/searchButton");
            // With no match the program shows a message box, and the result tiles of the earlier
            // search must be hidden again.
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("暂无相关内容")));
            Assert.False(At("Search/Panel/vidoelistContent/Item0").activeSelf);
        }

        // O8: a guest's favourites button asks for the login; a user's collected content shows under favourites.
        [Fact]
        public void CollectedContentShowsUnderFavourites()
        {
            Start();
            Click("m_additionalMenuCanvasObj/TopButtons/m_collectBtnObj");
            // As a guest, the favourites button opens the user centre (the login) and the
            // favourites panel stays closed.
            Assert.True(At("UserCenter").activeSelf && !At("Collect").activeSelf);
            Click("UserCenter/m_closeBtn");
            LogIn();
            Click(Home + "AllView0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "太空漫步"));
            Click("VedioDetail/Collect");
            // Waiting for Idle makes sure the collect request has been answered before favourites
            // is opened.
            Assert.True(TestKit.RunUntil(Idle));
            Click("m_additionalMenuCanvasObj/TopButtons/m_collectBtnObj");
            Assert.True(TestKit.RunUntil(Idle));
            // The left toggle is addressed by its object name, which is the tab's visible label.
            Click("Collect/m_leftToggleGroup/我的收藏");
            Assert.True(TestKit.RunUntil(() => Text("Collect/Page1/Item0/Name") == "太空漫步"));
            // The second tile is blank, which shows the list holds exactly the one collected item.
            Assert.Equal("", Text("Collect/Page1/Item1/Name"));
        }

        // O8: a played content shows in the history; with delete on, clicking it removes it.
        [Fact]
        public void HistoryEntryIsDeleted()
        {
            Start();
            LogIn();
            Click(Home + "AllView0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "太空漫步"));
            Click("VedioDetail/playButton");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "IMAXScenePlayer"));
            // Half a second of playback before going back.
            TestKit.Run(0.5f);
            // This click goes straight through Host.Program and not through Click, because the
            // player menu is not under Main.
            Host.Program.Execute("click " + Menu + "VodMenu/m_backBtnobj");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "EVDELIAMainUi" && UIMainCenter.Instance.m_mainMenuCanvasObj.activeSelf));
            Click("m_additionalMenuCanvasObj/TopButtons/m_collectBtnObj");
            Assert.True(TestKit.RunUntil(() => Text("Collect/Page1/Item0/Name") == "太空漫步"));
            // The delete button switches the list into delete mode; from then on, clicking a tile
            // removes it instead of opening it.
            Click("Collect/deleteBtn");
            Click("Collect/Page1/Item0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("Collect/Page1/Item0/Name") == ""));
            // The detail panel stays closed, which shows the click deleted the entry rather than
            // opening it.
            Assert.False(At("VedioDetail").activeSelf);
        }

        // O9: the leaderboard shows its first list and switches to another, and nothing throws after it.
        [Fact]
        public void LeaderboardShowsItsLists()
        {
            Start();
            LogIn();
            // Capturing starts after login, so only exceptions raised by the leaderboard screens
            // are checked.
            var log = Log();
            Click("m_additionalMenuCanvasObj/TopButtons/m_leaderBoardBtnObj");
            Assert.True(TestKit.RunUntil(() => Text("TopList/Page1/Item0/Name") == "太空漫步"));
            // Switching tabs must replace the first tile with the other list's first entry.
            Click("TopList/m_leftToggleGroup/好评榜");
            Assert.True(TestKit.RunUntil(() => Text("TopList/Page1/Item0/Name") == "深海探秘"));
            // A short run after the switch lets late callbacks happen, so exceptions they throw
            // also reach the log.
            TestKit.Run(0.2f);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        // O10: the notice button of the home page opens the notice with its text; back returns to the menu.
        [Fact]
        public void NoticeOpensAndCloses()
        {
            Start();
            Click(Home + "m_noticeBtn");
            const string notice = "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_noticeDetialObj";
            // The notice opens in the same frame as the click; only its text arrives later.
            Assert.True(At(notice).activeSelf);
            Assert.True(TestKit.RunUntil(() => Text(notice + "/vedioNameTxt") == "服务升级公告"));
            Assert.Contains("系统升级", Text(notice + "/noticeDetailTxt"));
            Click(notice + "/mCloseButtonObj");
            // Closing is synchronous too: the notice is hidden right after Click's frame, and the
            // menu panel shows again.
            Assert.False(At(notice).activeSelf);
            Assert.True(At("m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj").activeSelf);
        }

        // O3: a special-subject poster opens the subject with its contents; "see more" lists a home column.
        [Fact]
        public void SpecialSubjectAndSeeMoreListTheirContents()
        {
            Start();
            LogIn();
            // AiRecommend3 is a special-subject poster, so its click opens the SpecialSubject
            // panel instead of a video detail.
            Click(Home + "AiRecommend3/m_playButtonObj");
            Assert.True(At("SpecialSubject").activeSelf);
            Assert.Equal("VR看世界", Text("SpecialSubject/m_titleText"));
            // Waits until the second tile is filled, which means the subject's content list has
            // arrived, before reading both names.
            Assert.True(TestKit.RunUntil(() => Text("SpecialSubject/frontPanel/Item1/Name") != ""));
            Assert.Equal(new[] { "太空漫步", "深海探秘" }, new[] { 0, 1 }.Select(i => Text("SpecialSubject/frontPanel/Item" + i + "/Name")));
            Click("SpecialSubject/m_backBtn");
            Assert.True(At("m_mainMenuCanvasObj/homeUI").activeSelf);
            // The "see more" button of the recommendation column opens the "more" panel titled
            // after that column.
            Click(Home + "m_aiMoreBtnObj");
            const string more = "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_morePanelObj";
            Assert.True(At(more).activeSelf);
            Assert.Equal("精选推荐", Text(more + "/m_titleText"));
            // The fourth tile (Item3) is checked, so the list must hold at least four entries.
            Assert.True(TestKit.RunUntil(() => Text(more + "/frontPanel/Item3/Name") == "VR看世界"));
        }

        // O5: the play menu pauses and plays, seeks to where the controller points, sizes the screen and goes back.
        [Fact]
        public void PlayMenuPausesSeeksSizesAndGoesBack()
        {
            Start();
            LogIn();
            Click(Home + "AllView0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "太空漫步"));
            Click("VedioDetail/playButton");
            // Logging starts once the player scene is loading, so only player-side exceptions are
            // checked at the end.
            var log = Log();
            var video = default(VideoPlayerManager);
            // The player object is created by the scene load, so it is found inside the wait and
            // kept for the checks below.
            Assert.True(TestKit.RunUntil(() => (video = Object.FindObjectOfType<VideoPlayerManager>()) != null && video.mediaPlayer.Control.IsPlaying()));
            Assert.True(Host.Program.Lookup("HDScreen/Panel/Model1").activeSelf); // videoType 1: the IMAX 2D screen
            // The same button toggles between pause and play, so two clicks return it to playing.
            Host.Program.Execute("click " + Menu + "VodMenu/m_playBtnObj");
            Assert.False(video.mediaPlayer.Control.IsPlaying());
            Host.Program.Execute("click " + Menu + "VodMenu/m_playBtnObj");
            Assert.True(video.mediaPlayer.Control.IsPlaying());

            // Traced: (-116.7 + 194.5) / 389 = 77.8 / 389 = 0.2, and 0.2 of 5,400,000 ms is
            // 1,080,000 ms. The range allows ±5,000 ms, and the hit label shows 00:18:00.
            Host.Program.Execute("drag " + Menu + "VodMenu/ProgressScrollbar 0.2"); // the controller points at a fifth of the bar
            Assert.InRange(video.mediaPlayer.Control.GetCurrentTimeMs(), 1_075_000, 1_085_000); // (-116.7 + 194.5) / 389 of 90 min
            Assert.Equal("00:18:00", Host.Program.Lookup(Menu + "VodMenu/ProgressScrollbar/ScrollbarHit/Text").GetComponent<TextMeshProUGUI>().text);
            // Traced: (116.7 + 203.5) / 389 = 320.2 / 389 ≈ 0.8231, and ≈ 0.8231 of 5,400,000 ms
            // is about 4,444,940 ms, inside 4,440,000–4,450,000. This is more than 0.8 of the film
            // because the offset on the right side is 203.5, not 194.5.
            Host.Program.Execute("drag " + Menu + "VodMenu/ProgressScrollbar 0.8"); // right of the middle the bar adds 203.5
            Assert.InRange(video.mediaPlayer.Control.GetCurrentTimeMs(), 4_440_000, 4_450_000); // (116.7 + 203.5) / 389
            TestKit.Run(0.1f);
            // The total time is 5400 seconds formatted as hours:minutes:seconds.
            Assert.Equal("01:30:00", Host.Program.Lookup(Menu + "VodMenu/t_totaltime").GetComponent<TextMeshProUGUI>().text);

            Host.Program.Execute("click " + Menu + "VodMenu/m_setBtnObj");
            // The settings panel needs a moment to open before its sliders can be dragged.
            TestKit.Run(0.05f);
            Host.Program.Execute("drag " + Menu + "VodMenu/m_settings_Panel/ScreenSize 1");
            // With the size slider at its end, the screen's x scale must be 1.01 to two decimal
            // places.
            Assert.Equal(1.01f, Host.Program.Lookup("HDScreen/Panel").transform.localScale.x, 2);
            Host.Program.Execute("drag " + Menu + "VodMenu/m_settings_Panel/Brightness 0.8");
            // The test expects a brightness of 0.8 to give a point-light range of 80, within 1.
            Assert.Equal(80, Host.Program.Lookup("CanSettingPointlight").GetComponent<Light>().range, 1);

            Host.Program.Execute("click " + Menu + "VodMenu/m_vedioListBtnObj");
            TestKit.Run(0.1f);
            // The first back closes the episode list; only the second one leaves the player.
            Host.Program.Execute("click " + Menu + "VodMenu/m_backBtnobj"); // closes the list
            Host.Program.Execute("click " + Menu + "VodMenu/m_backBtnobj");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "EVDELIAMainUi" && UIMainCenter.Instance.m_mainMenuCanvasObj.activeSelf));
            // The controller menu no longer exists once the main scene is back.
            Assert.Null(Host.Program.Lookup(Menu + "VodMenu"));
            Assert.DoesNotContain("Exception", log.ToString());
        }

        // O5: a series plays its first episode in its own scene (360); the in-player list holds its episodes.
        [Fact]
        public void SeriesPlaysWithItsEpisodeList()
        {
            Start();
            LogIn();
            // AllView2 is a series tile, so its play leads to the 360 scene and not to the IMAX
            // scene.
            Click(Home + "AllView2/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "太空站日记"));
            Click("VedioDetail/playButton");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "VideoPlayScene360"));
            const string detail = "ControllerUI/Canvas/controllerUI/playSceneVideoDetail/";
            Assert.True(TestKit.RunUntil(() => Host.Program.Lookup(detail + "vedioNameTxt")?.GetComponent<TextMeshProUGUI>().text == "太空站日记 第1集"));
            // The episode items are read right after the title has shown and are not waited for
            // separately.
            var items = Host.Program.Lookup(detail + "m_sitcomUI/m_varietySitcomUI/varietySitcomManager/episodesItemParent").GetComponentsInChildren<VarietySitcomItem>();
            Assert.Equal(new[] { "太空站日记 第1集", "太空站日记 第2集", "太空站日记 第3集" }, items.Select(i => i.m_nametext.text));
            // The global next-episode entry must point at episode 2 while episode 1 plays.
            Assert.True(TestKit.RunUntil(() => Global.nextSitcoms?.cnName == "太空站日记 第2集"));
        }

        // O6: the VR channel's panorama cover leads through its columns to a panorama, whose pictures the viewer shows.
        [Fact]
        public void PanoramaPicturesAreViewed()
        {
            Start();
            LogIn();
            const string panels = "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/";
            // Category01 is chosen from the side menu; Idle waits until its content has loaded
            // before its panorama item is clicked.
            Click("m_additionalMenuCanvasObj/m_menuButtonObj/Category01");
            Assert.True(TestKit.RunUntil(Idle));
            Click(panels + "Category01/m_panoramaItem");
            // The panorama panel replaces the category panel instead of covering it.
            Assert.True(At(panels + "Panorama").activeSelf && !At(panels + "Category01").activeSelf);
            // The column's title is read from its hover-text child.
            Assert.Equal("自然风光", Text(panels + "Panorama/fristcatagoryUI/catagorycontent/Column0/Background/Title Text Hover"));
            Click(panels + "Panorama/fristcatagoryUI/catagorycontent/Column0");
            Assert.True(TestKit.RunUntil(() => Text(panels + "Panorama/SecondcatagoryUI/Content0/Name") == "西湖全景"));
            Click(panels + "Panorama/SecondcatagoryUI/Content0/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "ImagePlayScene"));
            var viewer = Object.FindObjectOfType<ImagePlayManager>();
            // The viewer loads its first picture asynchronously, so the test waits for it before
            // comparing pictures.
            Assert.True(TestKit.RunUntil(() => viewer.currentPanorama != null));
            var first = viewer.currentPanorama;
            Host.Program.Execute("click ImagePlayManager/controllerUI/ImageList/Image1");
            // Choosing another picture must replace the current panorama object, not reuse it.
            Assert.NotSame(first, viewer.currentPanorama);
            Host.Program.Execute("click ImagePlayManager/controllerUI/ImageList/Image2"); // the panorama has two pictures
            // The test expects the Image2 toggle to stay off after the click.
            Assert.False(Host.Program.Lookup("ImagePlayManager/controllerUI/ImageList/Image2/Toggle").GetComponent<Toggle>().isOn);
            Host.Program.Execute("click ImagePlayManager/controllerUI/backbtn");
            Assert.True(TestKit.RunUntil(() => SceneManager.GetActiveScene().name == "EVDELIAMainUi"));
        }

        /// <summary>
        /// Root of the login, register and find-password forms inside the user centre.
        /// </summary>
        const string Login = "UserCenter/m_uiLogin/";

        // The verification code the server "sends" by SMS (it prints it), read as the user reads the message.
        static string SmsCode(string phone, System.Action ask)
        {
            // Waiting for idle first means an earlier request's output cannot be mistaken for this
            // code.
            Assert.True(TestKit.RunUntil(Idle));
            var console = System.Console.Out;
            var sms = new System.IO.StringWriter();
            // Standard output is swapped for a writer only while the request runs, and the finally
            // block puts it back even when the wait fails.
            System.Console.SetOut(sms);
            try { ask(); Assert.True(TestKit.RunUntil(() => sms.ToString().Contains("SMS code for " + phone))); }
            finally { System.Console.SetOut(console); }
            // The digits after "SMS code for <phone>: " are captured; if no digits follow,
            // Groups[1].Value is an empty string.
            return System.Text.RegularExpressions.Regex.Match(sms.ToString(), "SMS code for " + phone + ": (\\d+)").Groups[1].Value;
        }

        // O11: a new user registers with the SMS code and is signed in; a forgotten password is reset the same way.
        [Fact]
        public void RegisterAndFindPasswordSignIn()
        {
            Start();
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            // The register button swaps the login form for the register form in the same frame.
            Click(Login + "m_loginObj/m_loginRegisteBtn");
            Assert.True(At(Login + "m_registerObj").activeSelf && !At(Login + "m_loginObj").activeSelf);
            Host.Program.Execute("type " + Main + Login + "m_registerObj/UserName 13900000007");
            // The code is requested by the button inside SmsCode, so the output it prints is
            // captured.
            var code = SmsCode("13900000007", () => Click(Login + "m_registerObj/m_rgtGetVrfCodeBtn"));
            Host.Program.Execute("type " + Main + Login + "m_registerObj/VerifyCode " + code);
            Click(Login + "m_registerObj/PasswordCode");
            Press("Abcd1234");
            Click(Login + "m_registerObj/VerificationPasswordCode");
            Press("Abcd1234");
            Click(Login + "m_registerObj/m_rgtAgreeToggle");
            Click(Login + "m_registerObj/m_rgtSureBtn");
            // Registering also signs in: the current user ID becomes the new phone number and the
            // user centre closes.
            Assert.True(TestKit.RunUntil(() => Global.s_currentCvrUserID == "13900000007" && !At("UserCenter").activeSelf));

            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            Click("UserCenter/m_uiPersonalCenter/m_quitButton");
            // Quitting makes the user a guest at once; the panel then closes asynchronously.
            Assert.Equal("3", Global.s_currentCvrUserType);
            Assert.True(TestKit.RunUntil(() => !At("UserCenter").activeSelf)); // logged out: back where the user was
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            Click(Login + "m_loginObj/m_loginForgetPwdBtn");
            Host.Program.Execute("type " + Main + Login + "m_findPwdObj/UserName 13900000007");
            // The find-password form asks for a new code in the same way as registration.
            code = SmsCode("13900000007", () => Click(Login + "m_findPwdObj/m_findGetVrfyCodeBtn"));
            Host.Program.Execute("type " + Main + Login + "m_findPwdObj/VerifyCode " + code);
            Click(Login + "m_findPwdObj/PasswordCode");
            Press("Wxyz9876");
            Click(Login + "m_findPwdObj/VerificationPasswordCode");
            Press("Wxyz9876");
            Click(Login + "m_findPwdObj/m_findResetBtn");
            // After the reset the user is signed in again (type "0") and the message box confirms
            // it.
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("重置密码成功") && Global.s_currentCvrUserType == "0"));
            // The stored password becomes the new one.
            Assert.Equal("Wxyz9876", Global.s_currentCvrUserPwd);
        }

        // O11: the login form's own checks, a wrong password, a wrong SMS code, and the 4G one-key login without a number.
        [Fact]
        public void LoginChecksItsFormAndTheServersAnswer()
        {
            Start();
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            Click(Login + "m_loginObj/m_switch4GLoginBtn");
            Assert.True(At(Login + "m_4GquickObj").activeSelf);
            // With no phone number available, the 4G one-key login refuses at once and shows a
            // message box.
            Click(Login + "m_4GquickObj/loginButtton");
            Assert.True(MessageBox.Instance.CheckBoxObj("未获取到手机号,请用其他方式登录"));
            Click(Login + "m_4GquickObj/changeLogin");
            Assert.True(At(Login + "m_loginObj").activeSelf);
            Click(Login + "m_loginObj/m_loginSureBtn");
            // The checks run in order: the account is checked first, so an empty form reports only
            // in Tips0.
            Assert.Equal("请填写用户账号", Text(Login + "m_loginObj/Tips0"));
            Host.Program.Execute("type " + Main + Login + "m_loginObj/UserName 12345");
            Click(Login + "m_loginObj/m_loginSureBtn");
            // "12345" is not a valid phone number, so the error stays in Tips0.
            Assert.Equal("请输入正确的手机号码", Text(Login + "m_loginObj/Tips0"));
            Host.Program.Execute("type " + Main + Login + "m_loginObj/UserName 13800000001");
            Click(Login + "m_loginObj/Password");
            Press("12345678");
            Click(Login + "m_loginObj/m_loginSureBtn");
            // An all-digit password fails the password rule and is reported in Tips1.
            Assert.Equal("请输入8-16位字母/数字组合密码", Text(Login + "m_loginObj/Tips1"));
            // The field shows one asterisk per typed character: eight for "12345678".
            Assert.Equal("********", Text(Login + "m_loginObj/Password/m_loginPwdTxt")); // masked
            Click(Login + "m_loginObj/Password");
            Press("Wrong123");
            Click(Login + "m_loginObj/m_loginSureBtn");
            Assert.True(At(Login + "m_loginObj/Tips2").activeSelf); // the user agreement is not accepted
            Click(Login + "m_loginObj/m_loginAgreeToggle");
            Click(Login + "m_loginObj/m_loginSureBtn");
            // Only once the form passes its own checks does the server see the login; a wrong
            // password ends in LoginFail.
            Assert.True(TestKit.RunUntil(() => Global.s_loginState == LoginState.LoginFail));
            // A failed login leaves the user a guest.
            Assert.Equal("3", Global.s_currentCvrUserType);

            Click(Login + "m_loginObj/m_loginRegisteBtn");
            Host.Program.Execute("type " + Main + Login + "m_registerObj/UserName 13900000008");
            // The code is requested only so that a code exists on the server; the returned value
            // is not used.
            SmsCode("13900000008", () => Click(Login + "m_registerObj/m_rgtGetVrfCodeBtn"));
            // "000000" is sent in place of the real code, and the form then reports the error in
            // Tips1.
            Host.Program.Execute("type " + Main + Login + "m_registerObj/VerifyCode 000000");
            Click(Login + "m_registerObj/m_rgtSureBtn");
            Assert.Equal("验证码错误", Text(Login + "m_registerObj/Tips1"));

        }

        const string Personal = "UserCenter/m_uiPersonalCenter/";

        /// <summary>
        /// Opens the account-security tab and the password editor, then types the old password once
        /// and the new one twice. Pass m_exitBtn to type everything and then leave without sending.
        /// </summary>
        static void ChangePassword(string from, string to, string button = "m_sureBtn")
        {
            // All three password fields and both buttons live under this editor path.
            const string edit = Personal + "Personal/m_uiAccountPswEdit/";
            Click(Personal + "Personal/m_personalTopToggleGrp/账户安全");
            Click(Personal + "Personal/m_uiAccountSecurity/m_editPswBtn");
            Click(edit + "OldPasswordGRP/InputField");
            Press(from);
            Click(edit + "NewPassword/InputField");
            Press(to);
            Click(edit + "VertifyNewPassword/InputField");
            Press(to);
            Click(edit + button);
        }

        // O12: the user centre shows the user's info, saves an edit, changes the password (a wrong old one is refused),
        // shows the version in "about" and logs out to a guest.
        [Fact]
        public void UserCentreEditsChangesPasswordAndLogsOut()
        {
            Start();
            LogIn();
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            Assert.Equal("男", Text(Personal + "Personal/m_uiUserInfo/m_userSexTxt"));
            // The edit button is clicked only after this delay, while the centre is still choosing
            // its first tabs.
            TestKit.Run(0.2f); // the centre picks its first tabs a moment after it shows
            Click(Personal + "Personal/m_uiUserInfo/m_editBtn");
            Assert.True(At(Personal + "Personal/m_uiUserInfoEditObj").activeInHierarchy);
            // The sex toggle is set from the saved profile a moment after the editor opens, so the
            // test waits for it before changing it.
            Assert.True(TestKit.RunUntil(() => At(Personal + "Personal/m_uiUserInfoEditObj/m_sexToggleGroup/男").GetComponent<Toggle>().isOn)); // shown a moment later
            Click(Personal + "Personal/m_uiUserInfoEditObj/m_sexToggleGroup/女");
            Click(Personal + "Personal/m_uiUserInfoEditObj/NickName");
            // Clear empties the nickname field first, so the typed name replaces the old one.
            UnityEngine.EventSystems.EventSystem.SimulateClick(Keyboard.keys.Find("Clear").gameObject); // the nickname shown there
            Press("Ming01");
            Click(Personal + "Personal/m_uiUserInfoEditObj/Button0");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("修改个人信息成功！")));
            Assert.Equal("女", Text(Personal + "Personal/m_uiUserInfo/m_userSexTxt"));
            // The new nickname is shown in the centre's own name text, not only in the edit form.
            Assert.Equal("Ming01", Text(Personal + "m_userNameTxt"));

            ChangePassword("Wrong123", "Test5678");
            // The phone number is masked: 13800000001 is shown as 138****0001.
            Assert.Equal("138****0001", Text(Personal + "Personal/m_uiAccountSecurity/m_phoneNum"));
            // A wrong old password is refused with Tips0, and the stored password is left as it
            // was.
            Assert.Equal("原密码输入错误", Text(Personal + "Personal/m_uiAccountPswEdit/Tips0"));
            Click(Personal + "Personal/m_uiAccountPswEdit/m_exitBtn");
            ChangePassword("Test1234", "Test5678");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("修改密码成功") && Idle()));
            Assert.Equal("Test5678", Global.s_currentCvrUserPwd);
            // The password is changed back, so the account is left as the other tests expect it.
            ChangePassword("Test5678", "Test1234"); // and back, now from the new password
            Assert.True(TestKit.RunUntil(() => Global.s_currentCvrUserPwd == "Test1234" && Idle()));
            ChangePassword("Test1234", "Test5678", "m_exitBtn"); // typed, then left: opened again, nothing typed is sent
            // The editor is opened again right after leaving it; sure is clicked with the fields
            // untouched.
            Click(Personal + "Personal/m_uiAccountSecurity/m_editPswBtn");
            Click(Personal + "Personal/m_uiAccountPswEdit/m_sureBtn");
            // An old-password error now shows that the text typed before leaving was not kept.
            Assert.Equal("原密码输入错误", Text(Personal + "Personal/m_uiAccountPswEdit/Tips0"));
            Click(Personal + "Personal/m_uiAccountPswEdit/m_exitBtn");

            Click(Personal + "m_leftToggleGrp/关于");
            // The version text includes a rich-text colour tag around the "V".
            Assert.Equal("<color=#CCCCCCFF>V</color>1.0.0", Text(Personal + "m_uiAppAbout/m_appVersionTxt"));
            Click(Personal + "m_quitButton");
            Assert.True(TestKit.RunUntil(() => !At("UserCenter").activeSelf));
            Assert.Equal("3", Global.s_currentCvrUserType);
            // After logout the name text in the top bar is hidden.
            Assert.False(At("m_additionalMenuCanvasObj/login/m_userNameTxt").activeSelf);
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn"); // the login page again: the last password is not kept
            Host.Program.Execute("type " + Main + Login + "m_loginObj/UserName 13800000001");
            Click(Login + "m_loginObj/m_loginSureBtn");
            // Only the user name is typed, so the missing-password error in Tips1 shows the
            // password was not filled from the last login.
            Assert.Equal("请填写密码", Text(Login + "m_loginObj/Tips1"));
        }

        // O13: the golden VIP page lists the packages; ordering one is answered unpaid and the page says so.
        [Fact]
        public void VipPackagesAreListedAndOrderingIsNotPaid()
        {
            Start();
            LogIn();
            Click("m_additionalMenuCanvasObj/login/m_userCenterBtn");
            TestKit.Run(0.2f);
            Click(Personal + "m_leftToggleGrp/我的套餐");
            // The tab click needs this delay; clicking earlier would race with the page's own
            // first-tab choice.
            TestKit.Run(0.2f); // the package page picks its first tab a moment after it shows
            const string vip = Personal + "m_uiPackage/m_uiGoldenVIPGrp/";
            Click(Personal + "m_uiPackage/m_topToggleGrp/黄金会员");
            // The wait ends when the second package clone exists, so both packages have been
            // built.
            Assert.True(TestKit.RunUntil(() => At(vip + "m_goldenVIPToggleGrp/GoldenVIPItemToggle(Clone)#2") != null));
            // The plain-named clone is read for the first package and the "#2" name for the
            // second; the test expects them to show "月" and "年".
            Assert.Equal(new[] { "月", "年" }, new[] { "", "#2" }.Select(k => Text(vip + "m_goldenVIPToggleGrp/GoldenVIPItemToggle(Clone)" + k + "/m_monthTxt")));
            Assert.Equal("￥19.9", Text(vip + "m_goldenVIPToggleGrp/GoldenVIPItemToggle(Clone)/m_actualPriceTxt"));
            Click(vip + "m_goldenVIPToggleGrp/GoldenVIPItemToggle(Clone)");
            // Clicking a package shows the info panel right away.
            Assert.True(At(vip + "m_rightInfoPanelObj").activeSelf);
            Assert.Equal("有效期：月", Text(vip + "m_rightInfoPanelObj/m_rightInfoDetailTxt"));
            Click(vip + "m_rightInfoPanelObj/m_rightInfoOrderBtn");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("订购失败！")));
            // A failed order leaves the gold-VIP flag unset.
            Assert.False(Global.s_isGoldVIP);

            // The test waits for the first message box to go away, so the next check can only pass
            // on a new box from the second order.
            Assert.True(TestKit.RunUntil(() => !MessageBox.Instance.CheckBoxObj("订购失败！")));
            Click(vip + "m_goldenVIPToggleGrp/GoldenVIPItemToggle(Clone)#2"); // 年 ￥198: the carrier's billing (ECOP), through the phone
            Click(vip + "m_rightInfoPanelObj/m_rightInfoOrderBtn");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("订购失败！")));
            Assert.False(Global.s_isGoldVIP);
        }

        // O13: a paid content is not entitled (billing answers unpaid): play stays on the detail and says so.
        [Fact]
        public void PaidContentIsNotPlayed()
        {
            Start();
            LogIn();
            // AllView1 is the paid tile whose play is refused.
            Click(Home + "AllView1/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "极限滑雪"));
            Click("VedioDetail/playButton");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("哎呀，失败了！再试一下或者换个节目吧")));
            // After the refusal the scene stays on the main UI and the detail stays open.
            Assert.Equal("EVDELIAMainUi", SceneManager.GetActiveScene().name);
            Assert.True(At("VedioDetail").activeSelf);
        }

        // O13: a paid film played by its own address: try-see, then the coupon order panel, ordered unpaid.
        [Fact]
        public void PaidFilmOffersTrySeeAndItsCouponIsNotPaid()
        {
            Start();
            LogIn();
            // Category05 is opened from the side menu; its third tile (Content2) holds the film.
            Click("m_additionalMenuCanvasObj/m_menuButtonObj/Category05");
            Assert.True(TestKit.RunUntil(() => Text("m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category05/Content2/Name") == "星际救援"));
            Click("m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category05/Content2/m_playButtonObj");
            Assert.True(TestKit.RunUntil(() => Text("VedioDetail/vedioNameTxt") == "星际救援" && Idle()));
            Click("VedioDetail/playButton");
            const string coupon = "VideoPlayerManager/m_uiOrderPlayCoupon/";
            // Returns null when the object does not exist yet, which lets the waits below poll for
            // it.
            string Tmp(string path) => Host.Program.Lookup(coupon + path)?.GetComponent<TextMeshProUGUI>().text;
            // The try-see text is compared with "== true" because the null-conditional call yields
            // null while the panel is missing; the wait limit passed here is 15.
            Assert.True(TestKit.RunUntil(() => Tmp("m_trySeeTipsObj/m_trySeeTipsTxt")?.StartsWith("可试看6分钟") == true, 15));
            Host.Program.Execute("click " + coupon + "m_trySeeTipsObj/m_trySeeTipsBtn");
            // The click goes straight through Host.Program, so one frame is advanced here by hand.
            EngineHost.Frame();
            // The order panel's three texts are read by suffix: user nickname, film name and
            // price.
            Assert.Equal(new[] { "小明", "星际救援", "￥5" }, new[] { "NickName", "VideoName", "Price" }.Select(k => Tmp("m_orderPlayCouponPanelObj/m_orderPanel" + k + "Txt")));
            Host.Program.Execute("click " + coupon + "m_orderPlayCouponPanelObj/m_orderPanelSureBtn");
            Assert.True(TestKit.RunUntil(() => MessageBox.Instance.CheckBoxObj("订购失败！")));
        }

        // O17: the error popup's button opens the VR app market through the phone, and the popup goes.
        [Fact]
        public void ErrorPopupOpensTheAppMarket()
        {
            Start();
            var opened = new System.Collections.Generic.List<string>();
            // A fake Java side records each call as its method name plus the first argument and
            // returns true, so no real Android intent is sent.
            AndroidJavaObject.JavaSide["com.priteto.utils.IntentUtlis"] = (method, args) => { opened.Add(method + " " + args.FirstOrDefault()); return true; };
            try
            {
                Click("m_additionalMenuCanvasObj/ErrorPopup/OpenMarket");
                // The recorded call must open the VR app market's package through the intent
                // helper.
                Assert.Contains("openAPK com.huawei.appmarket.vr", opened);
                // The popup is destroyed rather than hidden: its path no longer resolves at all.
                Assert.Null(Host.Program.Lookup(Main + "m_additionalMenuCanvasObj/ErrorPopup"));
            }
            finally { AndroidJavaObject.JavaSide.Remove("com.priteto.utils.IntentUtlis"); }
        }
    }
}
