using System.Linq;
using GALBENIX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The OLD program's scenes, as the scenes would hold them. Serialized fields the engine fills by itself (a child named
    // after the field) are used as they come; only arrays, the layout of the panels and the start state are set here.
    public static class OldScenes
    {
        /// <summary>
        /// The components go onto the loaded prefab asset itself, so every player instantiated from
        /// it afterwards carries them.
        /// </summary>
        public static void Register()
        {
            // The EVDELIA player prefab (SDKGlobalManager.Init instantiates "Prefabs/Player_EVDELIA"): its camera rig.
            var rig = Resources.Load<GameObject>("Prefabs/Player_EVDELIA").transform.Find("EVDELIACamera").gameObject;
            rig.AddComponent<EVDELIALayoutCore>();
            rig.AddComponent<EVDELIADfx>();

            EngineHost.RegisterScene("AppUpdate", AppUpdate);
            EngineHost.RegisterScene("EVDELIAMainUi", () => new GameObject("RecoveryUI").AddComponent<RecoveryUI>());
            EngineHost.RegisterScene("IMAXScenePlayer", PlayScene);
            EngineHost.RegisterScene("VideoPlayScene180", PlayScene);
            EngineHost.RegisterScene("VideoPlayScene360", PlayScene);
            EngineHost.RegisterScene("ImagePlayScene", ImagePlayScene);
            // Both background scenes get the same controller; each lambda keeps its own name,
            // because a foreach variable is fresh on every pass.
            foreach (var bg in new[] { "IMAXSceneBG_VIP", "VideoPlayScene180_BGLive" })
                EngineHost.RegisterScene(bg, () => new GameObject(bg).AddComponent<PlayBGSceneCtroller>());
        }

        // The start: the update screen and the main UI, which lives on across the scenes (AppUpdateSceneUIMgr keeps its root).
        static void AppUpdate()
        {
            var root = new GameObject("SydeviaUpdate");
            root.AddComponent<SydeviaBuildConfig>();
            root.AddComponent<AndroidMgr>();
            var scene = root.AddComponent<AppUpdateSceneUIMgr>();
            // Children that AppUpdateMgr makes for its fields are appended from this index on.
            int before = root.transform.childCount;
            // Every child AppUpdateMgr adds, its renamed UpdatePanel among them, then moves under
            // the scene's update UI. Each move shifts the next child into index before, so the
            // loop stops once the count is back to before.
            root.AddComponent<AppUpdateMgr>().updateUI.name = "UpdatePanel";
            while (root.transform.childCount > before) root.transform.GetChild(before).SetParent(scene.updateUI.transform, false);
            new GameObject("LoadingManager").AddComponent<LoadingManager>().transform.SetParent(root.transform, false);

            // Main UI: its two canvases stay hidden until the start shows them (AppUpdateSceneUIMgr → RecoveryAllUI).
            var main = scene.mainUI.AddComponent<UIMainCenter>();
            main.m_mainMenuCanvasObj.SetActive(false);
            main.m_additionalMenuCanvasObj.SetActive(false);
            main.homeUI.transform.SetParent(main.m_mainMenuCanvasObj.transform, false);
            main.m_uiMainMenuDetail.transform.SetParent(main.homeUI.transform, false);
            foreach (var t in new Component[] { main.m_menuButtonObj.transform, main.exitbutton, main.login })
                t.transform.SetParent(main.m_additionalMenuCanvasObj.transform, false);
            // Use destroys the blank's whole GameObject and leaves the field null.
            Use(ref main.login.m_uiUserCenter, null); // found at its Start (uilist[4])
            // The order is fixed: OldScreens.Main reads uilist[1] to [6] as search, collect, top
            // list, user centre, video detail and special subject.
            main.uilist = new[]
            {
                main.homeUI, Panel<UISearch>(main, "Search"), Panel<Collect>(main, "Collect"), Panel<TopList>(main, "TopList"),
                Panel<UIUserCenter>(main, "UserCenter"), Panel<UIVedioDetail>(main, "VedioDetail"), Panel<UIMorePanel>(main, "SpecialSubject")
            };

            // Menu buttons of the seven channels and the channel views they open.
            var menu = main.m_menuButtonObj.AddComponent<UIMenuBtn>();
            menu.m_categoryButton = new Button[7];
            menu.m_iconImage = new Image[7];
            // Buttons are named Category00 to Category06, the same names the channel views below
            // carry.
            for (int i = 0; i < 7; i++)
            {
                menu.m_categoryButton[i] = Child(menu.transform, "Category0" + i).AddComponent<Button>();
                menu.m_iconImage[i] = Child(menu.m_categoryButton[i].transform, "Icon").AddComponent<Image>();
            }
            var detail = main.m_uiMainMenuDetail;
            detail.m_morePanelObj.SetActive(false);
            detail.m_noticeDetialObj.SetActive(false);
            var channels = detail.m_menuPanelObj.transform;
            var first = Child(channels, "Category00").AddComponent<UIFirstPage>();
            first.leftBotton = Buttons(first.transform, "AllView", 3);
            first.middleBotton = Buttons(first.transform, "AiRecommend", 4);
            first.rightBotton = Buttons(first.transform, "YouLike", 3);
            Use(ref first.noticeDetailUI, detail.m_noticeDetialObj.AddComponent<UINotice>());
            // Index 1 must stay the UIGeneralView, because OldScreens.Main builds the panorama
            // from m_menuUIObj[1]. Only Category01 keeps its list under "Vedio/".
            detail.m_menuUIObj = new[]
            {
                first.gameObject, Channel<UIGeneralView>(channels, "Category01", "Vedio/"), Channel<UISecondClassR>(channels, "Category02"),
                Channel<UISecondScene>(channels, "Category03"), Channel<UILocal>(channels, "Category04"),
                Channel<UIIMAX>(channels, "Category05"), Channel<UIWisdfomTravel>(channels, "Category06")
            };
            // Runs last: it reads uilist and m_menuUIObj, so both must be filled first.
            OldScreens.Main(main);
        }

        // IMAX / 180 / 360 play scenes: the player root (PlayUIManager parents it to the headset's player) and its background.
        static void PlayScene()
        {
            var root = new GameObject("VideoPlayerManager");
            var ui = root.AddComponent<PlayUIManager>();
            // OldScreens.Play takes index 0 as the VOD menu and 1 as the live menu.
            ui.m_playMenuUIObj = new[] { Child(ui.controllerUI.transform, "VodMenu"), Child(ui.controllerUI.transform, "LiveMenu") };
            var video = root.AddComponent<VideoPlayerManager>();
            Use(ref video.playSceneVideoDetail.playUiManager, ui);
            video.playSceneVideoDetail.videoPlayerManager = video;
            root.AddComponent<SettingPlayModel>();
            // The name BGManager must stay. OldScreens.Play finds this object by that name with
            // GameObject.Find, which sees only active objects.
            var bg = new GameObject("BGManager");
            Child(bg.transform, "BGList");
            bg.AddComponent<PlaySceneBGManager>();
            new GameObject("SwitchPlaySceneBG").AddComponent<SwitchPlaySceneBG>();
            // By now the root holds VideoPlayerManager and SettingPlayModel and BGManager exists;
            // Play reads all three.
            OldScreens.Play(ui);
        }

        static void ImagePlayScene()
        {
            var root = new GameObject("ImagePlayManager");
            root.AddComponent<ImagePlayManager>();
            root.AddComponent<ImagePlayUIManager>();
            // Image reads ImagePlayUIManager from root, so that component must be added first.
            OldScreens.Image(root);
        }

        // Puts a scene object into a field in place of the blank one the engine made for it.
        static void Use<T>(ref T field, T value) where T : Component
        {
            // The blank's whole GameObject goes, not just the component.
            if (field != null) Object.DestroyImmediate(field.gameObject);
            field = value;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject Panel<T>(UIMainCenter main, string name) where T : Component =>
            Child(main.transform, name).AddComponent<T>().gameObject;

        // A channel view: its posters (all-view, columns, you-like), paging buttons, titles, the list of its second-level
        // columns (under "LeftScroll View/Viewport/Content") and the toggles of the third-level columns (VR直播: of the contents).
        // The views are alike but share no base class: their arrays are set by field name, as the scene's serializer would.
        static GameObject Channel<T>(Transform parent, string name, string list = "") where T : Component
        {
            var go = Child(parent, name);
            // The view is added while its object is inactive, so its Awake and OnEnable wait until
            // its channel is shown.
            go.SetActive(false);
            var view = go.AddComponent<T>();
            var t = go.transform;
            void Set(string field, System.Func<object> make)
            {
                // Fields the view type lacks are skipped, so one list of fields serves all six
                // views.
                var f = typeof(T).GetField(field);
                if (f == null) return;
                // A Unity object already in the field is destroyed first, a component taking its
                // GameObject with it; arrays and nulls are left alone.
                if (f.GetValue(view) is Object made) Object.DestroyImmediate(made is Component c ? c.gameObject : made);
                f.SetValue(view, make());
            }
            Button[] Pair(string a, string b) => new[] { Child(t, a).AddComponent<Button>(), Child(t, b).AddComponent<Button>() };
            Set("leftBotton", () => Buttons(t, "AllView", 3));
            Set("middleBotton", () => Buttons(t, "Content", 8));
            Set("rightBotton", () => Buttons(t, "YouLike", 3));
            Set("m_catagoryTitleTxt", () => new[] { "Title", "AllViewTitle", "YouLikeTitle" }.Select(n => Child(t, n).AddComponent<TextMeshProUGUI>()).ToArray());
            Set("m_middleCatagoryBtn", () => Pair("PagePrev", "PageNext"));
            Set("m_leftToggleBtn", () => Pair("PagePrev", "PageNext"));
            Set("m_topToggleBtn", () => Pair("ColumnsPrev", "ColumnsNext"));
            // For Category01 the path is "Vedio/LeftScroll View/Viewport/Content"; the other views
            // use it without a prefix. The path must exist under the view, or .gameObject throws.
            // Both the left and right fields get this one object.
            var content = t.Find(list + "LeftScroll View/Viewport/Content").gameObject;
            Set("m_leftScrollViewContentObj", () => content);
            Set("m_rightScrollViewContentObj", () => content);
            // Views without m_topToggleGroup use m_leftToggleGroup instead; one of the two must be
            // declared and already filled.
            var group = (ToggleGroup)(typeof(T).GetField("m_topToggleGroup") ?? typeof(T).GetField("m_leftToggleGroup")).GetValue(view);
            // Six toggles, Column0 to Column5, each with a label; those of UISecondScene carry a
            // second label, "Label (1)".
            for (int i = 0; i < 6; i++)
            {
                var toggle = Child(group.transform, "Column" + i).AddComponent<Toggle>();
                toggle.group = group;
                Child(toggle.transform, "Label").AddComponent<TextMeshProUGUI>();
                if (typeof(T) == typeof(UISecondScene)) Child(toggle.transform, "Label (1)").AddComponent<TextMeshProUGUI>();
            }
            return go;
        }

        static UICatagoryBtn[] Buttons(Transform parent, string name, int count)
        {
            var buttons = new UICatagoryBtn[count];
            // Children are named from name0 upward, so a count of 3 on "AllView" gives AllView0 to
            // AllView2.
            for (int i = 0; i < count; i++) buttons[i] = Child(parent, name + i).AddComponent<UICatagoryBtn>();
            return buttons;
        }
    }
}
