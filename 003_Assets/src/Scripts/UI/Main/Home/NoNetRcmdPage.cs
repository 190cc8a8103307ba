/*
 * Shows an offline version of the home recommendation page. Every content card and banner slot
 * gets a default image, an empty title and a click handler that opens the network alert. A row of
 * up to three installed apps is filled in from an Android plugin. Awake collects the scene
 * references into the UiItem lists that initUiItems builds and attaches hover audio, and Start
 * then blanks the page through FillEmptyPage. Each OnEnable starts refreshRecentApps, which reads
 * app info over JNI into _recentApps and passes it to RefreshAppUi, which writes the app row.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using Model.UI;
using UI.Base;
using UI.Main.Home.Views;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home
{
    public class NoNetRcmdPage : BasePage<RecommendPageState>
    {
        public const string Path = "/HomePage/NoNetRcmdPage";

        private CustomBanner _banner;
        private Button _allAppBtn;
        private Button _adMoreBtn;

        /// <summary>
        /// initUiItems must run before AddAudioForUiItem, because the audio loop walks pageItems
        /// and appItems, which stay empty until initUiItems fills them.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            initUiItems();
            _banner = transform.Find("Middle/Banner").GetComponent<CustomBanner>();
            _allAppBtn = transform.Find("App/AllBtn").GetComponent<Button>();
            _adMoreBtn = transform.Find("Ad/More").GetComponent<Button>();
            // The Ad block's More button is hidden here, but initUiItems also stores it as the Ad
            // item's Btn, so FillEmptyPage still gives it the network-alert handler.
            _adMoreBtn.gameObject.SetActive(false);
            // The banner passes an argument on click, but it is ignored: every banner slot shows
            // the same network alert.
            _banner.SetOnItemClickCallBack(s1 => { OnItemClick(); });

            _allAppBtn.onClick.AddListener(() => { ShowPage("/AppPage"); });
            _allAppBtn.transform.AttachPointEnterAudio();
            _adMoreBtn.transform.AttachPointEnterAudio();
            AddAudioForUiItem();
        }

        /// <summary>
        /// Finds child objects by fixed hierarchy paths, so renaming any node in the prefab makes
        /// Find return null and the following GetComponent throw. The list order fixes the indexes:
        /// blockTitles 0 to 3 are Ad, Left, Middle and Right, and pageItems holds blocks 1 to 4 in
        /// that order.
        /// </summary>
        private void initUiItems()
        {
            blockTitles.Clear();
            block1Items.Clear();
            block2Items.Clear();
            block3Items.Clear();
            block4Items.Clear();
            bannerItems.Clear();
            pageItems.Clear();
            blockTitles.Add(transform.Find("Ad/Title").GetComponent<Text>());
            blockTitles.Add(transform.Find("Left/Title").GetComponent<Text>());
            blockTitles.Add(transform.Find("Middle/Title").GetComponent<Text>());
            blockTitles.Add(transform.Find("Right/Title").GetComponent<Text>());

            var block1Transform = transform.Find("Ad");
            var img = block1Transform.Find("Image").GetComponent<RawImage>();
            var text = block1Transform.Find("Text").GetComponent<Text>();
            var item1 = new UiItem
            {
                Image = img, ItemTransform = block1Transform, Title = text,
                Btn = block1Transform.Find("More").GetComponent<Button>()
            };
            block1Items.Add(item1);

            for (var i = 1; i < 4; i++)
            {
                var itemTransform = transform.Find($"Left/Left{i}");
                var img2 = itemTransform.Find("Mask/RawImage").GetComponent<RawImage>();
                var text2 = itemTransform.Find("Mask/Text").GetComponent<Text>();
                var flag = itemTransform.Find("Mask/Flag").GetComponent<ContentFlag>();
                var item2 = new UiItem
                    { Image = img2, ItemTransform = itemTransform, Title = text2, Btn = itemTransform.GetComponent<Button>(), Flag = flag};
                block2Items.Add(item2);
            }

            // This empty placeholder sits at index 0, so MidItem2 to MidItem6 land at indexes 1 to
            // 5. Its fields are all null, and the null checks in AddAudioForUiItem and
            // FillEmptyPage skip it.
            block3Items.Add(new UiItem());
            for (var i = 2; i < 7; i++)
            {
                var itemTransform = transform.Find($"Middle/MidItem{i}");
                var img2 = itemTransform.Find("Mask/RawImage").GetComponent<RawImage>();
                var text2 = itemTransform.Find("Mask/Text").GetComponent<Text>();
                var flag = itemTransform.Find("Mask/Flag").GetComponent<ContentFlag>();
                var item2 = new UiItem
                    { Image = img2, ItemTransform = itemTransform, Title = text2, Btn = itemTransform.GetComponent<Button>(), Flag = flag };
                block3Items.Add(item2);
            }

            for (var i = 1; i < 4; i++)
            {
                var itemTransform = transform.Find($"Right/Right{i}");
                var img2 = itemTransform.Find("Mask/RawImage").GetComponent<RawImage>();
                var text2 = itemTransform.Find("Mask/Text").GetComponent<Text>();
                var flag = itemTransform.Find("Mask/Flag").GetComponent<ContentFlag>();
                var item2 = new UiItem
                    { Image = img2, ItemTransform = itemTransform, Title = text2, Btn = itemTransform.GetComponent<Button>(), Flag = flag };
                block4Items.Add(item2);
            }
            
            for (var i = 1; i < 4; i++)
            {
                var itemTransform = transform.Find($"App/App{i}");
                var img2 = itemTransform.Find("Icon").GetComponent<RawImage>();
                var text2 = itemTransform.Find("Name").GetComponent<Text>();
                var btn = itemTransform.GetComponent<Button>();
                var item2 = new UiItem
                    { Image = img2, ItemTransform = itemTransform, Title = text2, Btn = btn};
                // appItems is not part of pageItems, so FillEmptyPage never resets the app row.
                // Only RefreshAppUi writes it.
                appItems.Add(item2);
            }
            
            pageItems.Add(block1Items);
            pageItems.Add(block2Items);
            pageItems.Add(block3Items);
            pageItems.Add(block4Items);
        }

        /// <summary>
        /// Adds the banner's own state to what the base class saves, so the banner can be restored
        /// along with the page.
        /// </summary>
        protected override void OnSavePageState(RecommendPageState pageState)
        {
            base.OnSavePageState(pageState);
            pageState.BannerState = _banner.GetBannerState();
        }

        protected override RecommendPageState GetPageState()
        {
            return new RecommendPageState();
        }

        private void AddAudioForUiItem()
        {
            foreach (var itemList in pageItems)
            {
                foreach (var uiItem in itemList)
                {
                    if (uiItem.Btn != null)
                    {
                        uiItem.Btn.transform.AttachPointEnterAudio();
                    }
                }
            }

            foreach (var uiItem in appItems)
            {
                if (uiItem.Btn != null)
                {
                    uiItem.Btn.transform.AttachPointEnterAudio();
                }
            }
        }

        /// <summary>
        /// Runs once from Start, after Awake has collected the UI references. Each card button's
        /// listeners are replaced, not added to, so every card ends up with exactly one handler,
        /// OnItemClick.
        /// </summary>
        private void FillEmptyPage()
        {
            blockTitles[0].text = "臻彩世界";
            blockTitles[1].text = "近期热门";
            blockTitles[2].text = "给你全世界";
            blockTitles[3].text = "臻选推荐";

            foreach (var itemList in pageItems)
            {
                foreach (var uiItem in itemList)
                {
                    if (uiItem.Image != null)
                    {
                        ImageUtils.SetDefaultImg(uiItem.Image);
                    }

                    if (uiItem.Title != null)
                    {
                        uiItem.Title.text = "";
                    }

                    uiItem.Btn?.onClick.RemoveAllListeners();
                    uiItem.Btn?.onClick.AddListener(OnItemClick);
                    
                    // Unity's object bool check is false for a missing Flag, for example on the
                    // block3 placeholder, so the call is skipped there.
                    if(uiItem.Flag)
                        uiItem.Flag.setFlagByTopicItem(null);
                }
            }


            // Three placeholder slots with ids item0, item1 and item2, no image URL and a 3-second
            // showing time, so the banner still cycles while offline.
            var bannerDataList = new List<CustomBannerData>();
            for (var i = 0; i < 3; i++)
            {
                var bannerData = new CustomBannerData
                    { Id = "item" + i, ImageUrl = null, Title = "", ShowingTime = 3f};
                bannerDataList.Add(bannerData);
            }

            _banner?.SetBannerData(bannerDataList);
        }

        private void OnItemClick()
        {
            WifiSettingButton.ShowNetworkAlert();
        }

        private void Start()
        {
            FillEmptyPage();
        }

        /// <summary>
        /// Runs on every enable, so the app row is read again each time the page is shown. The
        /// coroutine spreads the JNI work over several frames.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(refreshRecentApps());
        }

        private class UiItem
        {
            public Transform ItemTransform;
            public RawImage Image;
            public Text Title;
            public Button Btn;
            public ContentFlag Flag;
        }

        private readonly List<Text> blockTitles = new List<Text>();
        private readonly List<UiItem> block1Items = new List<UiItem>();
        private readonly List<UiItem> block2Items = new List<UiItem>();
        private readonly List<UiItem> block3Items = new List<UiItem>();
        private readonly List<UiItem> block4Items = new List<UiItem>();
        private readonly List<UiItem> appItems = new List<UiItem>();
        private readonly List<UiItem> bannerItems = new List<UiItem>();
        private readonly List<List<UiItem>> pageItems = new List<List<UiItem>>();


        private readonly List<LocalApp> _recentApps = new List<LocalApp>();
        /// <summary>
        /// Asks the plugin for recommended apps and falls back to the launcher app list when that
        /// list is empty. If the first call returns null, count is null: the == 0 test is false, so
        /// the fallback is skipped, and i &lt; count is false, so no apps are read and RefreshAppUi
        /// hides the whole row.
        /// </summary>
        private IEnumerator refreshRecentApps()
        {
            AndroidJavaClass pmUtils = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.PmUtils");
            AndroidJavaObject launcherApps = pmUtils.CallStatic<AndroidJavaObject>("loadRcmdAppsInfo");
            var count = launcherApps?.Call<int>("size");
            if (count == 0)
            {
                launcherApps = pmUtils.CallStatic<AndroidJavaObject>("loadLauncherAppsInfo");
                count = launcherApps?.Call<int>("size");
            }
            yield return null;
            _recentApps.Clear();
            for (var i = 0; i < count; i++)
            {
                // Yields once per app, so a list of 20 apps is read over about 20 frames rather
                // than in one blocking frame.
                yield return null;
                AndroidJavaObject item =
                    launcherApps.Call<AndroidJavaObject>("get", i);
                
                // A failure on one entry is logged and that app is skipped, so the remaining apps
                // still load.
                try
                {
                    var app = new LocalApp();
                    app.appName = item.Get<string>("appName");
                    app.packageName = item.Get<string>("packageName");
                    app.isSysApp = item.Get<bool>("isSysApp");
                    app.lastUpdateTime = item.Get<long>("lastUpdateTime");
                    app.iconByte =
                        pmUtils.CallStatic<byte[]>("getIcon", app.packageName);
                    _recentApps.Add(app);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e, this);
                }
            }

            RefreshAppUi();
            yield return null;
        }

        private void refreshLauncherAppsAsync()
        {
            Plugin.AppLoadCallBack appLoadCallBack = new Plugin.AppLoadCallBack();
            appLoadCallBack._appload += new Plugin.AppLoaded(onAppAsyncLoaded);
            using (AndroidJavaClass p = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.PmUtils"))
                p.CallStatic("loadLauncherAppsAsync", appLoadCallBack);
        }
        
        /// <summary>
        /// Sorts by lastUpdateTime with the comparison negated, which gives newest first. Update
        /// times 5 and 9 come out as 9, then 5.
        /// </summary>
        private void onAppAsyncLoaded(List<LocalApp> apps)
        {
            _recentApps.Clear();
            _recentApps.AddRange(apps);
            _recentApps.Sort((x, y) =>
            {
                return -x.lastUpdateTime.CompareTo(y.lastUpdateTime);
            });
            RefreshAppUi();
        }

        /// <summary>
        /// Hides all three app slots, then shows only the first min(3, _recentApps.Count). With two
        /// apps, App1 and App2 are filled and App3 stays hidden.
        /// </summary>
        private void RefreshAppUi()
        {
            Plugin.MobilePluginManager.Log("Recent App count: " + _recentApps.Count);
            foreach (var uiItem in appItems)
            {
                uiItem.ItemTransform.gameObject.SetActive(false);
            }
                        
            for (var i = 0; i < 3; i++)
            {
                if (i >= _recentApps.Count)
                {
                    break;
                }
                appItems[i].ItemTransform.gameObject.SetActive(true);
                appItems[i].Title.text = _recentApps[i].appName;
                BuildIcon(appItems[i].Image, _recentApps[i]);
                appItems[i].Btn.onClick.RemoveAllListeners();
                Debug.Log("Recent App Add click Listener: " + _recentApps[i].packageName);
                // Copied into a local for each iteration so that each lambda captures its own
                // package name rather than a shared loop variable.
                var packageName = _recentApps[i].packageName;
                appItems[i].Btn.onClick.AddListener(() =>
                {
                    Debug.Log("Launch Recent App: " + packageName);
                    Plugin.MobilePluginManager.OpenApp(packageName);
                });
            }
        }
        
        /// <summary>
        /// Texture2D.LoadImage resizes the 1x1 placeholder to the decoded image. The sprite's
        /// texture is that same Texture2D, and it is the only thing assigned to the RawImage.
        /// </summary>
        private void BuildIcon(RawImage image, LocalApp app)
        {
            Texture2D tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            tex2D.LoadImage(app.iconByte);
            Sprite sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
            image.texture = sprite.texture;
        }
    }
}
