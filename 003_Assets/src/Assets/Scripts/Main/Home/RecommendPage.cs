/*
 * Fills a fixed home-screen layout of titled tiles and a rotating banner from a server-supplied
 * tree of channel resources, and routes tile and banner clicks to topic, ad or media screens.
 * Awake looks up the child UI objects and groups them into five block lists in pageItems, which
 * are addressed by the 1-based block and position numbers the server sends. OnPageStart resets the
 * visuals and then either reuses resources cached in the saved page state or fetches them through
 * GetDataFromServer, whose callback stores them in PageState and renders them via FillPage,
 * FillBlock, FillBanner and FillItem. A separate path reads installed Android apps into
 * _recentApps, and RefreshAppUi shows up to three of them in appItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Model;
using Model.Response;
using Model.UI;
using Network;
using Network.DataSource;
using Plugin;
using UI.Base;
using UI.Main.Modals;
using UI.Main.Utils;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UI.View;
using UI.Main;
using Utils.Image;
using UnityEngine.UI;
using SuperScrollView;

namespace UI.Main.Home
{
    public class RecommendPage : BasePage<RecommendPageState>, IHomeSubPage
    {
        public const string Path = "/HomePage/RecommendPage";

        /// <summary>
        /// Holds the references for one tile; Flag stays null for the ad item and for the empty
        /// block-3 placeholder, and every field is null in that placeholder.
        /// </summary>
        private class UiItem
        {
            public Transform ItemTransform;
            public RawImage Image;
            public Text Title;
            public Button Btn;
            public ContentFlag Flag;
        }

        /// <summary>
        /// Every tile that InitUi resets; initUiItems appends to it without clearing it, and the ad
        /// item and the block-3 placeholder are not in it.
        /// </summary>
        private readonly  List<UiItem> _fixedBanner = new List<UiItem>();
        
        /// <summary>
        /// Order matters: a block number n from the server writes blockTitles[n-1], so Ad=1,
        /// Left=2, Middle=3, Right=4, GuessYouLike=5.
        /// </summary>
        private readonly List<Text> blockTitles = new List<Text>();
        private readonly List<UiItem> block1Items = new List<UiItem>();
        private readonly List<UiItem> block2Items = new List<UiItem>();
        private readonly List<UiItem> block3Items = new List<UiItem>();
        private readonly List<UiItem> block4Items = new List<UiItem>();
        private readonly List<UiItem> appItems = new List<UiItem>();
        
        
        private readonly List<UiItem> bannerItems = new List<UiItem>();
        /// <summary>
        /// Indexed as pageItems[block-1][position-1] by GetUiItem, so list order here defines the
        /// server's block and position numbering.
        /// </summary>
        private readonly List<List<UiItem>> pageItems = new List<List<UiItem>>();
        
        /// <summary>
        /// Filled either by the coroutine refreshRecentApps or by the asynchronous plugin callback
        /// onAppAsyncLoaded, and read by RefreshAppUi.
        /// </summary>
        private readonly List<LocalApp> _recentApps = new List<LocalApp>();

        private CustomBanner _banner;
        private Button _allAppBtn;
        private Button _adMoreBtn;
      

        private void Awake() {
            base.Awake();
            // Must run before AddAudioForUiItem, which walks the pageItems lists built here.
            initUiItems();
            _banner = transform.Find("Middle/Banner").GetComponent<CustomBanner>();
            _allAppBtn = transform.Find("App/AllBtn").GetComponent<Button>();
            _adMoreBtn = transform.Find("Ad/More").GetComponent<Button>();
            // The banner passes back the wrapped ChannelResource, so banner clicks and tile clicks
            // share the same OnItemClick dispatch.
            _banner.SetOnItemClickCallBack((s1) =>
            {
                OnItemClick(s1.channelResource);
            });
            _allAppBtn.onClick.AddListener(() =>
            {
                ShowPage("/AppPage");
            });
            AudioSourceCommon.AttachPointEnterAudio(_allAppBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_adMoreBtn.transform);
            AddAudioForUiItem();
        }
      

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
            blockTitles.Add(transform.Find("GuessYouLike/Title").GetComponent<Text>());

            var adTransform = transform.Find("Ad");
            var adImg = adTransform.Find("Image").GetComponent<RawImage>();
            var adTitle = adTransform.Find("Text").GetComponent<Text>();
            var admore = adTransform.Find("More").GetComponent<Button>();
            // The ad block is position 1 of block 1; its Btn is the "More" button rather than the
            // tile itself.
            var adItem = new UiItem
                { Image = adImg, ItemTransform = adTransform, Title = adTitle, Btn = admore};
            block1Items.Add(adItem);

            for (var i = 1; i < 4; i++)
            {
                var left = transform.Find($"Left/Left{i}");
                var leftImage = left.Find("Mask/RawImage").GetComponent<RawImage>();
                var leftTitle = left.Find("Mask/Text").GetComponent<Text>();
                var leftContentFlag = left.Find("Mask/Flag").GetComponent<ContentFlag>();
                var leftItem = new UiItem
                    { Image = leftImage, ItemTransform = left, Title = leftTitle, Btn = left.GetComponent<Button>(),Flag = leftContentFlag};
                _fixedBanner.Add(leftItem);
                block2Items.Add(leftItem);
            }

            // Index 0 of block 3 is an empty item, so MidItem2..MidItem6 resolve to positions
            // 2..6.
            block3Items.Add(new UiItem());
            for (var i = 2; i <= 6; i++)
            {
                var mid = transform.Find($"Middle/MidItem{i}");
                var midImage = mid.Find("Mask/RawImage").GetComponent<RawImage>();
                var midTitle = mid.Find("Mask/Text").GetComponent<Text>();
                var midContentFlag = mid.Find("Mask/Flag").GetComponent<ContentFlag>();
                var midItem = new UiItem
                    { Image = midImage, ItemTransform = mid, Title = midTitle, Btn = mid.GetComponent<Button>(),Flag = midContentFlag};
                _fixedBanner.Add(midItem);
                block3Items.Add(midItem);
            }

            for (var i = 1; i < 4; i++)
            {
                var right = transform.Find($"Right/Right{i}");
                var rightImage = right.Find("Mask/RawImage").GetComponent<RawImage>();
                var rightTitle = right.Find("Mask/Text").GetComponent<Text>();
                var rightContentFlag = right.Find("Mask/Flag").GetComponent<ContentFlag>();
                var rightItem = new UiItem
                    {Image = rightImage, ItemTransform = right, Title = rightTitle, Btn = right.GetComponent<Button>(),Flag = rightContentFlag};
                _fixedBanner.Add(rightItem);
                block4Items.Add(rightItem);
            }

            // Block 5 is kept only through pageItems, not in a field of its own.
            var block5Items = new List<UiItem>();
            // Shows the GuessYouLike group and hides the App group.
            transform.Find("GuessYouLike").gameObject.SetActive(true);
            transform.Find("App").gameObject.SetActive(false);
            for (var i = 1; i < 3; i++)
            {
                var right = transform.Find($"GuessYouLike/Item{i}");
                var rightImage = right.Find("Mask/RawImage").GetComponent<RawImage>();
                var rightTitle = right.Find("Mask/Text").GetComponent<Text>();
                var rightContentFlag = right.Find("Mask/Flag").GetComponent<ContentFlag>();
                var rightItem = new UiItem
                    {Image = rightImage, ItemTransform = right, Title = rightTitle, Btn = right.GetComponent<Button>(),Flag = rightContentFlag};
                _fixedBanner.Add(rightItem);
                block5Items.Add(rightItem);
            }

            pageItems.Add(block1Items);
            pageItems.Add(block2Items);
            pageItems.Add(block3Items);
            pageItems.Add(block4Items);
            pageItems.Add(block5Items);
        }
        

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // With a null bundle the id becomes null and is still written to the page state.
            var resourceId = bundle?.GetData<string>("KeyPageResourceId");
            PageState.PageResourceId = resourceId;
        }

        public override void OnPageStart(RecommendPageState savedState)
        {
            base.OnPageStart(savedState);
            InitUi();
            // A null saved state means a first start: GetData only starts the request, and the
            // placeholders are filled at once.
            if (savedState == null)
            {
                GetData();
                FillEmptyPage();
            }
            else
            {
                // The restored state replaces the fresh one; cached resources are rendered without
                // a network call, and an empty or missing cache falls back to fetching.
                PageState = savedState;
                _banner.RestoreBannerState(PageState.BannerState);
                if (PageState._resources?.Count > 0)
                {
                    RefreshUi(false);
                }
                else
                {
                    GetData();
                }
            }

        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            // Passing false clears tile textures to null instead of the default image.
            InitUi(false);
        }

        private void InitUi(bool defaultFlag = true)
        {
            // Clears titles and images of every tracked tile, then lets the banner reset itself
            // with the same flag.
            foreach (var item in _fixedBanner){
                item.Title.text = "";
                if (defaultFlag)
                {
                    ImageUtils.SetDefaultImg(item.Image);
                    
                }
                else
                {
                    item.Image.texture = null;
                }
                AudioSourceCommon.AttachPointEnterAudio(item.ItemTransform);
            }

            _banner.ResetUi(defaultFlag);
        }


        private void RefreshUi(bool resetShowingFlag = true){
            // The flag argument is not passed on; rendering always goes through FillPage.
            FillPage();
        }
       

        protected override void OnSavePageState(RecommendPageState pageState)
        {
            base.OnSavePageState(pageState);

            // Stored so OnPageStart can hand it back to RestoreBannerState.
            pageState.BannerState = _banner.GetBannerState();
        }

        private void GetData()
        {
            StartCoroutine(GetDataFromServer());
        }

        private IEnumerator GetDataFromServer()
        {
            // A successful but empty list shows an error dialog whose retry calls GetData again; a
            // failure shows the returned hint with the same retry.
            yield return ResourceDataSource.GetResourceByParentId(PageState.PageResourceId, new CallBack<List<ChannelResource>>((resources) =>
            {
                if (resources.Count > 0)
                {
                    PageState._resources = resources;
                    RefreshUi();
                }
                else
                {
                    UiElementManager.ShowErrorDialog("获取首页数据错误，请重试！", GetData);
                }

                // The update check runs after either successful outcome but not on the failure
                // path.
                AppUpdatePage.CheckUpdateByFlag(this);
            }), (hint) =>
            {
                UiElementManager.ShowErrorDialog(hint, GetData);
            });
        }

        /// <summary>
        /// Maps a resource type to a media category string for the banner data and for resource
        /// clicks; for example type 13 yields "2", and any type outside 11–14 yields an empty
        /// string.
        /// </summary>
        private static string GetMediaCategoryId(int resourceType)
        {
            return resourceType switch
            {
                11 => "1",
                12 => "4",
                13 => "2",
                14 => "3",
                _ => ""
            };
        }


        /// <summary>
        /// Wraps the HTTP GET for a resource's type so it can be yielded from a coroutine.
        /// </summary>
        private static IEnumerator GetResourceType(string id, CallBack<GetResourceTypeResponse> callBack)
        {
            yield return NetworkHelper.SendHttpGetRequest(UrlConstants.GetResourcesTypeUrl(id), callBack);
        }
        
        /// <summary>
        /// Fetches the root page id of a topic; OnItemClick reads the first entry of the response
        /// body.
        /// </summary>
        private static IEnumerator GetTopicPageId(string topicId,CallBack<GetPageIdResponse> callBack)
        {
            yield return NetworkHelper.SendHttpGetRequest(UrlConstants.GetRootPageId(topicId), callBack);
        }

        protected override RecommendPageState GetPageState()
        {
            return new RecommendPageState();
        }

        public string GetPageId()
        {
            return PageState.PageResourceId;
        }

        /// <summary>
        /// Only buttons get the audio; items with a null Btn, such as the block-3 placeholder, are
        /// skipped.
        /// </summary>
        private void AddAudioForUiItem()
        {
            foreach (var item in pageItems)
            {
                foreach (var i in item)
                {
                    if (i.Btn != null)
                    {
                        AudioSourceCommon.AttachPointEnterAudio(i.Btn.transform);
                    }
                }
            }

            foreach (var item in appItems)
            {
                if (item.Btn != null)
                {
                    AudioSourceCommon.AttachPointEnterAudio(item.Btn.transform);
                }
            }
        }

        /// <summary>
        /// Placeholder state shown while data loads: every block title gets a placeholder label,
        /// every tile gets the default image and "N/A", and listeners are removed so the
        /// placeholders do nothing when clicked.
        /// </summary>
        private void FillEmptyPage()
        {
            foreach (var title in blockTitles)
            {
                title.text = "自定义名称";
            }

            foreach (var list in pageItems)
            {
                foreach (var item in list)
                {
                    if (item.Image != null)
                    {
                        ImageUtils.SetDefaultImg(item.Image);
                        
                    }

                    if (item.Title != null)
                    {
                        item.Title.text = "N/A";
                    }

                    // Null checks matter here because the block-3 placeholder has no Image, Title
                    // or Btn.
                    item.Btn?.onClick.RemoveAllListeners();
                }
            }
            _banner?.SetBannerData(null);
        }

        private void FillPage(){
            try
            {
                // Any exception is only logged with its stack trace, so a malformed block stops
                // the remaining blocks from rendering without telling the user.
                if (PageState._resources == null) return;
                foreach (var resource in PageState._resources)
                {
                    FillBlock(resource);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
            }
        }

        private void FillBlock(ChannelResource resource)
        {

            // The top-level position is the block number; a missing position becomes -1 and the
            // block is skipped, as is any resource whose type is not 7.
            var block = resource.position ?? -1;
            if (block < 0)
            {
                return;
            }
            if (resource.type != 7)
            {
                return;
            }

            // For example position 3 writes blockTitles[2], the Middle title.
            blockTitles[block - 1].text = resource.name;
            if (resource.resources == null)
            {
                return;
            }
            foreach (var resource1 in resource.resources)
            {
                // Type-8 children become the rotating banner; all other children are tried as
                // tiles in this block.
                if (resource1.type == 8)
                {
                    FillBanner(resource1);
                }
                else
                {
                    FillItem(resource1, block);
                }
            }
        }

        private void FillBanner(ChannelResource resource, int block=3)
        {
            // Each slide shows for the resource's duration, or 5 seconds when extra_properties or
            // duration is missing.
            var duration = resource?.extra_properties?.duration ?? 5f;
            // A null or empty child list clears the banner instead of leaving old slides.
            if ((resource.resources?.Count ?? 0) == 0)
            {
                _banner.SetBannerData(null);
                return;
            }
            var banner = new List<CustomBannerData>();
            foreach (var type_1 in resource.resources)
            {
                // Each child becomes one slide; the source resource is kept so a click can be
                // dispatched like a tile click.
                var data = new CustomBannerData
                {
                    Id = type_1.extra_properties?.id,
                    ImageUrl = ImageUtils.GetImageUrl(type_1.image),
                    Title = type_1.name,
                    ResourceCatalogId = GetMediaCategoryId(type_1.type ?? 0),
                    Type = type_1.type,
                    ShowingTime = duration,
                    channelResource = type_1
                };
                banner.Add(data);
            }
            _banner.SetBannerData(banner);
        }

        private void FillItem(ChannelResource resource, int block)
        {
            // Missing positions and types below 9 are skipped; a null type is not below 9 under C#
            // lifted comparison, so it passes this check.
            var position = resource.position ?? -1;
            if (position < 0 || resource.type < 9)
                return;
            
            // Example: block 2, position 3 resolves to Left3; a position past the end of the block
            // yields null and is only logged.
            var item = GetUiItem(block, position);
            if (item == null)
            {
                Debug.Log($"Cannot find ui for Item: {block} | {resource.position}");
                return;
            }
            item.Title.text = resource.name;
            item.Flag?.setFlagByRecommendItem(resource);
            // Old listeners are removed first so repeated fills do not stack several handlers on
            // one tile.
            item.Btn.onClick.RemoveAllListeners();
            item.Btn.onClick.AddListener(()=>
            {
                OnItemClick(resource);
            });
            // Without an image the tile keeps whatever InitUi or FillEmptyPage set.
            if (!string.IsNullOrEmpty(resource.image))
                StartCoroutine(ImageUtils.SetImage(item.Image,
                    ImageUtils.GetImageUrl(resource.image ?? "")));
            switch (resource.type)
            {
                case 9:
                    // Type-9 tiles show the description instead of the name set above.
                    item.Title.text = resource.description;
                    break;
                default:
                    break;
            }
            
        }
        private void OnItemClick(ChannelResource resource)
        {
            // A display value of 0 marks the resource as offline; a missing value counts as 1, so
            // the click goes ahead.
            if ((resource.extra_properties?.display ?? 1) == 0)
            {
                UiElementManager.Toast("该资源已下线");
                return;
            }

            switch (resource.type)
            {
                case 15:
                    // Topic items first resolve their root page; the topic opens only if HomePage
                    // reports that page as loaded, and a first body entry of type 16 adds the true
                    // flag.
                    StartCoroutine(GetTopicPageId(resource.resource_content, (pageIdResponse) =>
                    {
                        var pageId = pageIdResponse.body[0].id;
                        if (HomePage.IsMenuLoaded(pageId))
                        {
                            if (pageIdResponse.body[0].type == 16)
                            {
                                VrResourcesUtils.OnTopicItemClick(this, pageId,
                                    resource.resource_content, true);
                            }
                            else
                            {
                                VrResourcesUtils.OnTopicItemClick(this, pageId,
                                    resource.resource_content);
                            }
                        }
                        else
                        {
                            UiElementManager.Toast("该资源已下线");
                        }
                    }));
                    break;
                case 9:
                    // Ad items open the ad page with the tile's image and description.
                    var pageBundle = new PageBundle();
                    pageBundle.PutData("adImage", resource.image);
                    pageBundle.PutData("adText", resource.description);
                    ShowPage("/AdPage", pageBundle);
                    break;
                // Type 10 is intentionally given no action.
                case 10:
                    break;
                default:
                    // Other types open as media resources only when extra_properties exist,
                    // passing the category derived from the type.
                    if (resource.extra_properties != null)
                        VrResourcesUtils.OnResourceItemClick(this, 1,
                            GetMediaCategoryId(resource.type ?? -1),
                            resource.extra_properties?.id,
                            resource.extra_properties.packages,
                            resource.name);

                    break;
            }
        }

       

        private UiItem GetUiItem(int block, int position)
        {
            // Block and position are 1-based and only their upper bounds are checked; for example
            // block 3, position 4 returns pageItems[2][3], MidItem4, while block 6 returns null.
            if ((block <= pageItems.Count) && (position <= pageItems[block - 1].Count))
            {
                return pageItems[block - 1]?[position - 1];
            }
            return null;
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// Reads the recommended-app list from the Android plugin and falls back to the
        /// launcher-app list when it is empty.
        /// </summary>
        private IEnumerator refreshRecentApps()
        {
            var pmUtils = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.PmUtils");
            var launcherApps = pmUtils.CallStatic<AndroidJavaObject>("loadRcmdAppsInfo");
            // count is a nullable int: when the plugin returns null it stays null, and the loop
            // condition i < null is false, so no apps are added.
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
                // Yields one frame per app so the per-app JNI calls and icon loading are spread
                // over frames.
                yield return null;
                var item = launcherApps.Call<AndroidJavaObject>("get", i);
                try
                {
                    var app = new LocalApp();
                    app.appName = item.Get<string>("appName");
                    app.packageName = item.Get<string>("packageName");
                    app.isSysApp = item.Get<bool>("isSysApp");
                    app.lastUpdateTime = item.Get<long>("lastUpdateTime");
                    app.iconByte = pmUtils.CallStatic<byte[]>("getIcon", app.packageName);
                    _recentApps.Add(app);
                }
                catch (Exception ex)
                {
                    // A failing entry is logged and skipped; the other apps are still added.
                    Debug.LogError(ex, this);
                }
            }
            RefreshAppUi();
            yield return null;
        }


    

        private void refreshLauncherAppsAsync()
        {
            // The handler is attached before the plugin call so results delivered during the call
            // are not lost; the AndroidJavaClass is disposed by the using block.
            var callBack = new AppLoadCallBack();
            callBack._appload += onAppAsyncLoaded;

            using (var pmUtils = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.PmUtils"))
            {
                pmUtils.CallStatic("loadLauncherAppsAsync", callBack);
            }
        }

       

        private void onAppAsyncLoaded(List<LocalApp> apps)
        {
            _recentApps.Clear();
            _recentApps.AddRange(apps);
            // The comparison is negated, so the most recently updated apps come first and
            // RefreshAppUi shows the newest three.
            _recentApps.Sort(
                (x, y) => -(x.lastUpdateTime).CompareTo(y.lastUpdateTime));
            RefreshAppUi();
        }

        private void RefreshAppUi()
        {
            MobilePluginManager.Log($"Recent App count: {_recentApps.Count}");

            // All slots are hidden first, so slots without an app stay hidden when fewer than
            // three apps exist.
            foreach (var item in appItems)
            {
                item.ItemTransform.gameObject.SetActive(false);
            }

            for (var i = 0; i < 3; i++)
            {
                if (i >= _recentApps.Count)
                    break;
                appItems[i].ItemTransform.gameObject.SetActive(true);
                appItems[i].Title.text = _recentApps[i].appName;
                BuildIcon(appItems[i].Image, _recentApps[i]);
                appItems[i].Btn.onClick.RemoveAllListeners();
                Debug.Log($"Recent App Add click Listener: {_recentApps[i].packageName}");
                // Copied into a local so each listener launches its own package rather than
                // reading the list later.
                var app = _recentApps[i].packageName;
                appItems[i].Btn.onClick.AddListener(() =>
                {
                    Debug.Log($"Launch Recent App: {app}");
                    MobilePluginManager.OpenApp(app);
                });
            }
        }

        private void BuildIcon(RawImage image, LocalApp app)
        {
            Debug.Log($"BuildIcon: {app.iconByte.Length}");
            // Starts as a 1x1 texture; LoadImage resizes it to the decoded icon, and the true
            // argument makes it non-readable after upload.
            var icon = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            var isLoad = icon.LoadImage(app.iconByte, true);
            Debug.Log($"BuildIcon icon loaded: {isLoad}");

            // The sprite spans the whole loaded texture, and only its texture is assigned to the
            // RawImage.
            var sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height),
                new Vector2(0.5f, 0.5f));
            image.texture = sprite.texture;
        }
    }
}
