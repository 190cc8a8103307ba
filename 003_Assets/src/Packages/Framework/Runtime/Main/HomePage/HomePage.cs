/*
 * Runs the home screen: a top bar with a clock, user, settings and search buttons, and a bottom
 * menu that switches the child page shown inside this page. When the wifi state is non-negative,
 * the online menu starts from built-in defaults. GetMenuFromServer then fetches the server menu
 * and ResetMenu applies it. When the state is negative, a separate offline menu opens a fixed
 * offline page. HomePageState carries the menu, selected id, load flag and login state across
 * restarts, and static fields keep the last menu and its fetch time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Model;
using Network;
using Network.DataSource;
using UI.Base;
using UI.Event;
using UI.Main.Home;
using UI.Main.Home.Setting;
using UI.Main.Home.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Image;
using WindowsPlugin;

namespace UI.Main
{
    public class HomePage : BasePage<HomePageState>
    {
        public static readonly string Path = "/HomePage";

        /// <summary>
        /// Last applied menu, shared by every instance so the static IsMenuLoaded can answer
        /// without a page reference; it is set together with PageState.MenuDataList.
        /// </summary>
        private static List<CommonResourceData> MenuDataList;

        /// <summary>
        /// Bundle keys that SwitchPage writes for the child page: the item id and, for video pages,
        /// the vertical-mode flag.
        /// </summary>
        public const string KeyPageResourceId = "KeyPageResourceId";
        public const string KeyIsVerticalMode = "KeyIsVerticalMode";

        /// <summary>
        /// Minutes that must pass since the last successful fetch before CheckUpdateMenu fetches
        /// again.
        /// </summary>
        private const int UpdateMinTime = 5;
        private RawImage _avatar;
        private Button _userBtn;
        private Button _settingBtn;
        private Button _searchBtn;
        private Button _filesBtn;
        /// <summary>
        /// Static, so the last instance to wake sets it; it serves as the logged-out avatar and as
        /// the fallback for remote loading.
        /// </summary>
        public static Texture _defaultAvatar;
        private HomeMenuList _menuList;
        private Text _userName;
        private Text _timeText;
        /// <summary>
        /// Time of the last successful ResetMenu; it starts at DateTime.MinValue, so the first
        /// CheckUpdateMenu always fetches.
        /// </summary>
        private static DateTime _updateMenuTime;

        /// <summary>
        /// Shown instead of _menuList while offline; it only ever holds the default items.
        /// </summary>
        private HomeMenuList _NoNetMenuList;

        protected override HomePageState GetPageState()
        {
            return new HomePageState();
        }

        private void Awake()
        {
            base.Awake();
            // One-key login is offered only when the callback returns a non-empty phone string;
            // null or "" turns it off.
            Mobile.MobileLoginUtil.getCurrentPhoneWithCallback(phone =>
            {
                if (phone != null && phone.Length > 0)
                {
                    Login.LoginPage.supportsOneKeyLogin = true;
                }
                else
                {
                    Login.LoginPage.supportsOneKeyLogin = false;
                }
            });
            // Each path must exist in the prefab, otherwise Find returns null and GetComponent
            // throws.
            _timeText = transform.Find("Top/Time").GetComponent<Text>();
            _avatar = transform.Find("Top/User/AvatarMask/Avatar").GetComponent<RawImage>();
            _userBtn = transform.Find("Top/User").GetComponent<Button>();
            _settingBtn = transform.Find("Top/Setting").GetComponent<Button>();
            _searchBtn = transform.Find("Top/Search").GetComponent<Button>();
            _filesBtn = transform.Find("Top/Files").GetComponent<Button>();
            _userName = transform.Find("Top/User/UserName").GetComponent<Text>();
            _menuList = transform.Find("Bottom").GetComponent<HomeMenuList>();
            _NoNetMenuList = transform.Find("NoNetBottom").GetComponent<HomeMenuList>();
            // Captured before any avatar load, so InitUserName can restore the original picture
            // after logout.
            _defaultAvatar = _avatar.texture;
            _userBtn.onClick.AddListener(() =>
            {
                // Throughout this class a non-negative wifi state counts as connected; a negative
                // one shows the network alert instead of navigating.
                if (Plugin.MobilePluginManager.GetWifiState() >= 0)
                {
                    if (TokenManager.IsLogin())
                    {
                        ShowPage("/PersonalPage");
                    }
                    else
                    {
                        ShowPage(Login.LoginPage.Path);
                    }
                }
                else
                {
                    WifiSettingButton.ShowNetworkAlert();
                }
            });
            _settingBtn.onClick.AddListener(() => { ShowPage(SettingPage.Path); });
            _searchBtn.onClick.AddListener(() =>
            {
                if (Plugin.MobilePluginManager.GetWifiState() >= 0)
                {
                    ShowPage("/GlobalSearch");
                }
                else
                {
                    WifiSettingButton.ShowNetworkAlert();
                }
            });
            _filesBtn.onClick.AddListener(() =>
            {
            });
            // Clicks do nothing while offline. While a fetch is pending (MenuLoadFlag false), a
            // click starts another fetch instead of opening a page from a menu about to be
            // replaced.
            _menuList.SetOnItemClick(data =>
            {
                Debug.Log("Homepage _menuList clicked: " + data?.id);
                Debug.Log(new System.Diagnostics.StackTrace().ToString());
                if (Plugin.MobilePluginManager.GetWifiState() >= 0)
                {
                    if (PageState.MenuLoadFlag)
                    {
                        PageState.SelectedPageId = data.id;
                        SwitchPage(data);
                        _menuList.SetMenuSelected(data.id);
                    }
                    else
                    {
                        GetMenuFromServer();
                    }
                }
            });

            _NoNetMenuList.InitMenu(GetDefaultData());
            _NoNetMenuList.SetOnItemClick(data =>
            {
                Debug.Log("Homepage _NoNetMenuList clicked: " + data?.id);
                // Only "xxx1" has an offline page; every other item shows the network alert.
                if ("xxx1".Equals(data?.id))
                {
                    SwitchPage("/HomePage/NoNetRcmdPage");
                }
                else
                {
                    WifiSettingButton.ShowNetworkAlert();
                }
            });
            WifiSettingButton.AddWifiStateAction(OnWifiStateChanged);
            AudioSourceCommon.AttachPointEnterAudio(_userBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_settingBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_searchBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_filesBtn.transform);
        }

        private void OnWifiStateChanged(int state)
        {
            Debug.Log("Homepage OnWifiStateChanged: " + state);
            // Online: show the online menu, seed the state with defaults so it has items before
            // the reply, record login state and request the server menu.
            if (state >= 0)
            {
                _NoNetMenuList?.gameObject.SetActive(false);
                _menuList?.gameObject.SetActive(true);
                PageState.MenuDataList = GetDefaultData();
                MenuDataList = PageState.MenuDataList;
                PageState.LoginState = TokenManager.IsLogin();
                GetMenuFromServer();
            }
            else
            {
                // Offline: start the offline menu on the only item that has an offline page.
                _NoNetMenuList?.gameObject.SetActive(true);
                _menuList?.gameObject.SetActive(false);
                _NoNetMenuList.SetMenuSelected("xxx1");
                _NoNetMenuList.TriggerSelectedMenu();
            }
        }

        private void Update()
        {
            // 24-hour clock without a leading zero on the hour, e.g. 9:05 or 21:30.
            _timeText.text = DateTime.Now.ToString("H:mm");
        }

        public override void OnPageStart(HomePageState savedState)
        {
            // On first launch everything after this is skipped, including base.OnPageStart and the
            // login listener registration.
            if (showFirstTipIfNeeded())
            { 
                return;
            }

            base.OnPageStart(savedState);
            // A fresh start builds the menu through the current network state, as if it had just
            // changed.
            if (savedState == null)
            {
                OnWifiStateChanged(Plugin.MobilePluginManager.GetWifiState());
            }
            else
            {
                // Restored start: refresh the menu if it is older than UpdateMinTime, and catch up
                // on a login change made while the page was stopped.
                PageState = savedState;
                CheckUpdateMenu();
                var isLogin = TokenManager.IsLogin();
                if (PageState.LoginState != isLogin)
                {
                    PageState.LoginState = isLogin;
                    OnLoginStateChange(PageState.LoginState);
                }
            }
            // Shows whatever menu PageState holds now; a later server reply rebuilds it again in
            // ResetMenu.
            _menuList.InitMenu(PageState.MenuDataList);
            _menuList.SetMenuSelected(PageState.SelectedPageId);
            InitUserName(TokenManager.IsLogin());
            // Paired with the unregister in OnPageStop.
            LoginStateChangeEvent.RegisterListener(OnLoginStateChange);
        }


        public override void OnPageStop()
        {
            LoginStateChangeEvent.UnRegisterListener(OnLoginStateChange);
        }

        protected override void OnSavePageState(HomePageState pageState)
        {
            base.OnSavePageState(pageState);
            pageState.SelectedPageId = _menuList.GetSelectedKey();
        }

        /// <summary>
        /// Keeps the highlight in step with the child page actually shown; pageId stays null when
        /// no child is shown or it is not an IHomeSubPage.
        /// </summary>
        public override void OnPageChange(string path, PageBundle bundle)
        {
            base.OnPageChange(path, bundle);
            var childPage = ChildPageManager.GetShowingPage();
            string pageId = null;
            if (childPage is IHomeSubPage subPage)
            {
                pageId = subPage.GetPageId();
            }

            _menuList.SetMenuSelected(pageId);
        }

        private void OnLoginStateChange(bool loginFlag)
        {
            PageState.LoginState = loginFlag;
            // The flag is always recorded, but the label and menu refresh only while the page is
            // active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                InitUserName(loginFlag);
                GetMenuFromServer();
            }
        }

        private void InitUserName(bool loginFlag)
        {
            LogUtils.Log($"loginFlag:{loginFlag}");
            if (loginFlag)
            {
                var nickName = TokenManager.GetUserName();
                // A null nickname leaves the previous label text in place.
                if (nickName != null)
                {
                    _userName.text = nickName;
                }

                var imgUrl = ImageUtils.GetImageUrl(TokenManager.GetUserInfo()?.head_portrait_url);
                var imageTask = ImageUtils.SetImage(_avatar, imgUrl, -1, -1, _defaultAvatar);
                StartCoroutine(imageTask);
            }
            else
            {
                // Logged out: reset the UV rectangle to the whole texture and restore the default
                // avatar.
                _userName.text = $"未登录";
                _avatar.uvRect = new Rect(0, 0, 1, 1);
                _avatar.texture = _defaultAvatar;
            }
        }

        /// <summary>
        /// pauseStatus false means the app has resumed; a stale menu is then refetched.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                CheckUpdateMenu();
            }
        }

        /// <summary>
        /// Maps an item type to a child route: 1 goes to the recommend page, 3 to the game page, 2
        /// and 16 to the video page with vertical mode false and true. For example, {id "7", type
        /// 16} opens /HomePage/VideoPage with KeyIsVerticalMode true. Any other type only shows a
        /// toast.
        /// </summary>
        private void SwitchPage(CommonResourceData data)
        {
            var pageBundle = new PageBundle();
            switch (data.type)
            {
                case 1:
                    pageBundle.PutData(KeyPageResourceId, data.id);
                    SwitchPage("/HomePage/RecommendPage", pageBundle);
                    break;
                case 2:
                    pageBundle.PutData(KeyPageResourceId, data.id);
                    pageBundle.PutData(KeyIsVerticalMode, false);
                    SwitchPage("/HomePage/VideoPage", pageBundle);
                    break;
                case 16: // 小精灵 固定高度
                    pageBundle.PutData(KeyPageResourceId, data.id);
                    pageBundle.PutData(KeyIsVerticalMode, true);
                    SwitchPage("/HomePage/VideoPage", pageBundle);
                    break;
                case 3:
                    pageBundle.PutData(KeyPageResourceId, data.id);
                    SwitchPage("/HomePage/GamePage", pageBundle);
                    break;
                default:
                    UiElementManager.Toast("暂不支持该类型，请检查是否是最新版本");
                    break;
            }
        }

        /// <summary>
        /// For example, a fetch at 10:00 and a resume at 10:06 give 6 &gt; 5, so it fetches; a
        /// resume at 10:04 does not.
        /// </summary>
        private void CheckUpdateMenu()
        {
            if (PageState == null)
            {
                return;
            }

            if ((DateTime.Now - _updateMenuTime).TotalMinutes > UpdateMinTime)
            {
                GetMenuFromServer();
            }
        }

        /// <summary>
        /// Does nothing offline. MenuLoadFlag is cleared so clicks refetch until ResetMenu sets it
        /// again. On failure, the dialog's retry calls this method again.
        /// </summary>
        private void GetMenuFromServer()
        {
            if (Plugin.MobilePluginManager.GetWifiState() >= 0)
            {
                PageState.MenuLoadFlag = false;
                var task = ResourceDataSource.GetHomeMenu(ResetMenu, hint =>
                {
                    UiElementManager.ShowErrorDialog(hint, GetMenuFromServer);
                });
                StartCoroutine(task);
            }
            
        }

        private void ResetMenu(List<CommonResourceData> list)
        {
            _updateMenuTime = DateTime.Now;
            PageState.MenuDataList = list;
            MenuDataList = list;
            _menuList.InitMenu(list);

            // The previous selection is kept if it still exists; otherwise the first item flagged
            // startup is chosen. If none is flagged, the old id stays. For example, saved "5"
            // against a new menu ["1", "4" startup, "9" startup] selects "4".
            if (string.IsNullOrEmpty(PageState.SelectedPageId) || !_menuList.ContainsKey(PageState.SelectedPageId))
            {
                foreach (var data in list.Where(data => data.startup))
                {
                    PageState.SelectedPageId = data.id;
                    break;
                }
            }

            // The item's page opens only when SetMenuSelected reports true; the flag is set after
            // selection.
            var triggerFlag = _menuList.SetMenuSelected(PageState.SelectedPageId);
            PageState.MenuLoadFlag = true;
            if (triggerFlag)
            {
                _menuList.TriggerSelectedMenu();
            }
        }

        /// <summary>
        /// Each call returns a fresh list of five fixed items.
        /// </summary>
        private List<CommonResourceData> GetDefaultData()
        {
            var list = new List<CommonResourceData>();

            var data = new CommonResourceData
            {
                id = "1",
                name = "视频",
                image = "resource://Image/Main/all_ic_video@2x",
                type = 2
            };
            list.Add(data);

            data = new CommonResourceData
            {
                id = "4",
                name = "直播",
                image = "resource://Image/Main/all_ic_live@2x",
                type = 2
            };
            list.Add(data);

            data = new CommonResourceData
            {
                id = "xxx1",
                name = "推荐",
                image = "resource://Image/Main/all_ic_recommend @2x",
                type = 1
            };
            list.Add(data);

            data = new CommonResourceData
            {
                id = "3",
                name = "应用",
                image = "resource://Image/Main/all_ic_app@2x",
                type = 2
            };
            list.Add(data);

            data = new CommonResourceData
            {
                id = "xxx2",
                name = "游戏",
                image = "resource://Image/Main/all_ic_game@2x",
                type = 3
            };
            list.Add(data);

            return list;
        }

        /// <summary>
        /// Exact ordinal match against the last applied menu; returns false before any menu has
        /// been set.
        /// </summary>
        public static bool IsMenuLoaded(string id)
        {
            if (MenuDataList == null)
            {
                return false;
            }

            foreach (var info in MenuDataList)
            {
                if (string.Equals(id, info.id))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returning true makes OnPageStart stop early.
        /// </summary>
        public bool showFirstTipIfNeeded()
        {
            if (FirstLoginTipsPage.IsFirstTimeLaunchApp())
            {
                SwitchPage(FirstLoginTipsPage.Path);
                return true;
            }

            return false;
        }
    }
}
