/*
 * Drives a games tab with a recommended list and an "all" grid paged four items at a time.
 * switchToAll and swicthToRcmd toggle the panels, then start a fetch coroutine. With a
 * PageResourceId, items come from the resource tree (entry 0 is recommended, entry 1 is all);
 * without one, the all view uses the game list call and the recommended view loads nothing.
 * GamePageState holds the view, the current page and the page count. ToNext and ToPrev, reached
 * from buttons or arrow keys polled in Update, move the page, clear the paging handlers and fetch,
 * and RefreshPagePanel redraws the counter and arrows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network;
using Network.DataSource;
using UI.Base;
using UI.Main.Home.Game;
using UI.Main.Utils;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home
{
    public class GamePageState
    {
        // resource页面id，最外层是游戏资源，第一个list是推荐，第二个list是所有
        public string PageResourceId;
        public int pageIndex { get; set; } // 0 推荐 1 所有
        /// <summary>
        /// The 1-based page shown in the all view. ToPrev stops at 1 and ToNext stops at
        /// allGamePageNum, and both switchToAll and a fresh OnPageStart reset it to 1.
        /// </summary>
        public int allGamePageIndex { get; set; }
        /// <summary>
        /// Page count, recomputed after each fetch as the item count divided by 4 rounded up, and
        /// raised to 1 when that gives 0; for example 9 items gives ceiling(2.25) = 3, and 0 items
        /// gives 1.
        /// </summary>
        public int allGamePageNum { get; set; }
    }

    /// <summary>
    /// Home sub-page whose id, returned by GetPageId, is the resource id received in
    /// OnPageDataUpdate; GetPageState creates the state empty and OnPageStart fills it.
    /// </summary>
    public class GamePage : BasePage<GamePageState>, IHomeSubPage
    {
        public const string Path = "/HomePage/GamePage";


        public GameObject rcmdGamePage;
        public GameObject allGamePage;
        /// <summary>
        /// Holds the LeftBtn, RightBtn and PageText children looked up by name in Awake; it is
        /// hidden in the recommended view and when the all list is empty.
        /// </summary>
        public GameObject pagePanel;
        /// <summary>
        /// Optional extra paging buttons; every use checks them for null, so they may be left
        /// unassigned.
        /// </summary>
        public Button _pageNextBtn;
        public Button _pagePrevBtn;

        /// <summary>
        /// Tab markers: swicthToRcmd shows RcmdShow and switchToAll shows AllShow, and each hides
        /// the other.
        /// </summary>
        public GameObject RcmdShow;
        public GameObject AllShow;

        private Button _prevBtn;
        private Button _nextBtn;
        private Text _pageText;

        private RcmdPage rcmdPage;
        private AllGamePage allPage;

        private Sprite leftSelectedSprite;
        private Sprite leftNotSelectedSprite;
        private Sprite rightSelectedSprite;
        private Sprite rightNotSelectedSprite;

        /// <summary>
        /// The Mainbg/Coming object inside allGamePage, shown in place of the paging panel when the
        /// all list has no items.
        /// </summary>
        private GameObject _coming;
        /// <summary>
        /// Gates arrow-key paging in Update. A key press and disablePageBtn clear it; enablePageBtn
        /// sets it again, as does ToNext or ToPrev when already at the last or first page.
        /// </summary>
        private bool _pressPageEnable = true;

        protected override GamePageState GetPageState()
        {
            return new GamePageState();
        }


        void Awake()
        {
            // Base setup runs before the child lookups below.
            base.Awake();
            rcmdPage = rcmdGamePage.GetComponent<RcmdPage>();
            // Both child views report item clicks through the same handler with the same fixed
            // arguments, passing the item's id, packages and name.
            rcmdPage.SetOnItemClickCallBack((GetGameResponse.GameItem item) =>
            {
                VrResourcesUtils.OnResourceItemClick(this, 1, "2", item.id, item.packages, item.name);
            });
            allPage = allGamePage.GetComponent<AllGamePage>();
            allPage.SetOnItemClickCallBack((GetGameResponse.GameItem item) =>
            {
                VrResourcesUtils.OnResourceItemClick(this, 1, "2", item.id, item.packages, item.name);
            });
            // Transform.Find returns null when a child is renamed or missing, so GetComponent here
            // would then throw a NullReferenceException during Awake.
            _prevBtn = pagePanel.transform.Find("LeftBtn").GetComponent<Button>();
            _nextBtn = pagePanel.transform.Find("RightBtn").GetComponent<Button>();
            _pageText = pagePanel.transform.Find("PageText").GetComponent<Text>();
            leftSelectedSprite = Resources.Load("Image/tab-left-sel@2x", typeof(Sprite)) as Sprite;
            leftNotSelectedSprite = Resources.Load("Image/tab-left-nor@2x", typeof(Sprite)) as Sprite;
            rightSelectedSprite = Resources.Load("Image/tab-right-sel@2x", typeof(Sprite)) as Sprite;
            rightNotSelectedSprite = Resources.Load("Image/tab-right-nor@2x", typeof(Sprite)) as Sprite;

            AudioSourceCommon.AttachPointEnterAudio(_prevBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_nextBtn.transform);

            _coming = allGamePage.transform.Find("Mainbg/Coming").gameObject;
        }

        public void enablePageBtn()
        {
            // Listeners are removed before adding so repeated calls keep exactly one handler per
            // button; otherwise one click would page several times.
            _nextBtn.onClick.RemoveAllListeners();
            _prevBtn.onClick.RemoveAllListeners();
            _nextBtn.onClick.AddListener(() =>
            {
                ToNext();
            });
            _prevBtn.onClick.AddListener(() =>
            {
                ToPrev();
            });
            // The optional buttons play the sound in their click handler, while the panel arrows
            // had their sound attached in Awake.
            if (_pageNextBtn != null)
            {
                _pageNextBtn.onClick.RemoveAllListeners();
                _pageNextBtn.onClick.AddListener(() =>
                {
                    AudioSourceCommon.Instance.PlayPointEnterAudio();
                    ToNext();
                });
            }
            if (_pagePrevBtn != null)
            {
                _pagePrevBtn.onClick.RemoveAllListeners();
                _pagePrevBtn.onClick.AddListener(() =>
                {
                    AudioSourceCommon.Instance.PlayPointEnterAudio();
                    ToPrev();
                });
            }
            _pressPageEnable = true;
        }

        public void disablePageBtn()
        {
            // With no listeners the buttons still render but clicks do nothing, which prevents a
            // second page request while one is running.
            _nextBtn.onClick.RemoveAllListeners();
            _prevBtn.onClick.RemoveAllListeners();
            if (_pageNextBtn != null)
            {
                _pageNextBtn.onClick.RemoveAllListeners();
            }
            if (_pagePrevBtn != null)
            {
                _pagePrevBtn.onClick.RemoveAllListeners();
            }
            _pressPageEnable = false;
        }

        private void ToNext()
        {
            // At the last page nothing is fetched; the gate is reopened because Update cleared it
            // before calling here.
            if (this.PageState.allGamePageIndex == this.PageState.allGamePageNum)
            {
                _pressPageEnable = true;
                return;
            }
            // The index moves before the fetch, so FetchPageData sees the page now being shown.
            // The buttons stay without listeners until enablePageBtn is called.
            this.PageState.allGamePageIndex = this.PageState.allGamePageIndex + 1;
            disablePageBtn();
            StartCoroutine(FetchPageData(false));
            return;
        }

        private void ToPrev()
        {
            // Mirror of ToNext: page 1 is the lower bound, and the fetch runs with toPrev set.
            if (this.PageState.allGamePageIndex == 1)
            {
                _pressPageEnable = true;
                return;
            }
            this.PageState.allGamePageIndex = this.PageState.allGamePageIndex - 1;
            disablePageBtn();
            StartCoroutine(FetchPageData(true));
            return;
        }


        public void switchToAll()
        {
            RcmdShow.SetActive(false);
            AllShow.SetActive(true);
            rcmdGamePage.SetActive(false);
            allGamePage.SetActive(true);
            RefreshPagePanel();
            pagePanel.SetActive(true);
            this.PageState.pageIndex = 1;
            // Paging restarts at page 1 of 1; FetchInitData replaces the count once data arrives.
            this.PageState.allGamePageIndex = 1; 
            this.PageState.allGamePageNum = 1; 
            StartCoroutine(FetchInitData()); 
        }


        public void swicthToRcmd()
        {
            RcmdShow.SetActive(true);
            AllShow.SetActive(false);
            // The recommended view is reset and the all view's items hidden before switching. The
            // paging panel is hidden because this view has no pages.
            rcmdPage.InitAll();
            rcmdGamePage.SetActive(true);
            allPage.HideAll();
            allGamePage.SetActive(false);
            pagePanel.SetActive(false);
            this.PageState.pageIndex = 0;
            // Loads nothing when PageResourceId is null.
            StartCoroutine(FetchRcmdData()); 
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // A null bundle leaves the id null, which sends FetchInitData and FetchPageData to the
            // game list call and makes FetchRcmdData do nothing.
            var pageResId = bundle?.GetData<string>("KeyPageResourceId");
            this.PageState.PageResourceId = pageResId;
        }

        public override void OnPageStart(GamePageState savedState)
        {
            base.OnPageStart(savedState);
            // A fresh start opens the recommended view and fetches it. A saved state is restored
            // as is, without SwitchPage, so no fetch is started here.
            if(savedState == null)
            {
                this.PageState.pageIndex = 0;
                this.PageState.allGamePageIndex = 1;
                this.PageState.allGamePageNum = 1;
                SwitchPage(); 
            }
            else
            {
                this.PageState = savedState;
            }
            // Runs for both fresh and restored starts.
            allPage.resetAnimator();
        }

        private void SwitchPage()
        {
            // pageIndex values other than 0 and 1 switch to neither view.
            if (this.PageState.pageIndex == 0)
            {
                swicthToRcmd();
            }
            else if (this.PageState.pageIndex == 1)
            {
                switchToAll();
            }
        }

        IEnumerator FetchRcmdData()
        {
            if (this.PageState.PageResourceId != null)
            {
                yield return ResourceDataSource.GetResourceByParentId(this.PageState.PageResourceId, new CallBack<List<Model.ChannelResource>>((List<Model.ChannelResource> response) =>
                    {
                        // Entry 0 of the response is the recommended group; resources without
                        // extra_properties become null and are skipped.
                        List<Model.ChannelResource> rcmdList = response[0].resources;
                        List<GetGameResponse.GameItem> items = new List<GetGameResponse.GameItem>();
                        for (int i = 0; i < rcmdList.Count; i++)
                        {
                            GetGameResponse.GameItem item = getGameItemFromChannelResource(rcmdList[i]);
                            if (item != null)
                            {
                                items.Add(item);
                            }
                        }
                        this.rcmdGamePage.GetComponent<RcmdPage>().InitGameItem(items);
                    }),
            new ErrorCallBack((string errorHint) =>
            {
                // On failure the error is shown and the page navigates back.
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            }));
            }
        }

        IEnumerator FetchInitData()
        {
            if (this.PageState.PageResourceId != null)
            {
                DismissZeroBeforeLoading();
                yield return ResourceDataSource.GetResourceByParentId(this.PageState.PageResourceId, new CallBack<List<Model.ChannelResource>>((List<Model.ChannelResource> response) =>
                    {
                        List<Model.ChannelResource> videoList = null;
                        // Entry 1 is the all group. A response with fewer than two entries counts
                        // as zero items, which shows the Coming placeholder and hides paging.
                        if (response != null && response.Count > 1)
                        {
                            videoList = response[1].resources;
                        }
                        SwitchZeroOrNormal(videoList?.Count ?? 0);
                        if (videoList == null || videoList.Count == 0)
                        {
                            return;
                        }

                        List<GetGameResponse.GameItem> items = new List<GetGameResponse.GameItem>();
                        for (int i = 0; i < videoList.Count; i++)
                        {
                            // With TestPageSize 7 the loop keeps indices 0 through 7: the first
                            // eight items, which are pages 1 and 2 at four per page.
                            if (i > TestPageSize)
                            {
                                break;
                            }
                            GetGameResponse.GameItem item = getGameItemFromChannelResource(videoList[i]);
                            items.Add(item);
                        }
                        // Unreferenced assets are unloaded and a garbage collection is forced
                        // before the new items are handed to the view.
                        Resources.UnloadUnusedAssets();
                        GC.Collect();

                        // For example, 10 items gives 10 / 4 = 2.5, rounded up to 3 pages.
                        float total = (videoList?.Count ?? 0) / 4f;
                        this.PageState.allGamePageNum = (int)Math.Ceiling(total);
                        if (this.PageState.allGamePageNum < 1) this.PageState.allGamePageNum = 1;
                        RefreshPagePanel();
                        allPage.InitData(items);
                    }),
            new ErrorCallBack((string errorHint) =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            }));
            }
            else
            {
                // Without a resource id the first load passes arguments 1 and 8, and the page
                // count comes from total_records; for example, 13 records gives ceiling(3.25) = 4
                // pages.
                yield return global::Game.GameDataSource.GetGameAllList(1, 8, new CallBack<GetGameResponse.BodyItem>((GetGameResponse.BodyItem bodyItem) =>
                {
                    Resources.UnloadUnusedAssets();
                    GC.Collect();

                    float total = (bodyItem?.total_records ?? 0) / 4f;
                    this.PageState.allGamePageNum = (int)Math.Ceiling(total);
                    if (this.PageState.allGamePageNum < 1) this.PageState.allGamePageNum = 1;
                    RefreshPagePanel();
                    allPage.InitData(bodyItem.data);
                }),
            new ErrorCallBack((string errorHint) =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            }));
            }

        }

        IEnumerator FetchPageData(bool toPrev)
        {
            // When the page just moved to is the first or the last, no request is made and the
            // view pages with null items.
            if (this.PageState.allGamePageIndex == 1 || this.PageState.allGamePageIndex == this.PageState.allGamePageNum)
            {
                RefreshPagePanel();
                allPage.PageUpDown(null, this.PageState.allGamePageIndex, this.PageState.allGamePageNum);
                yield break;
            }
            // The page fetched is the neighbour beyond the one now shown, in the direction of
            // travel; for example, moving from 2 to 3 of 5 fetches page 4.
            int index = toPrev ? this.PageState.allGamePageIndex - 1 : this.PageState.allGamePageIndex + 1;
            if (this.PageState.PageResourceId != null)
            {
                yield return ResourceDataSource.GetResourceByParentId(this.PageState.PageResourceId, new CallBack<List<Model.ChannelResource>>((List<Model.ChannelResource> response) =>
                    {
                        // The whole group list is fetched again and sliced; an empty group
                        // navigates back.
                        List<Model.ChannelResource> videoList = response[1].resources;
                        if (videoList == null || videoList.Count == 0)
                        {
                            BaseScene.BackEvent();
                            return;
                        }

                        List<GetGameResponse.GameItem> items = new List<GetGameResponse.GameItem>();
                        for (int i = 0; i < videoList.Count; i++)
                        {
                            // Keeps the four items of page index, at indices (index - 1) * 4 to
                            // index * 4 - 1; for example, index 4 keeps 12 through 15.
                            if (i >= (index - 1) * 4 && i <= index * 4 - 1)
                            {
                                GetGameResponse.GameItem item = getGameItemFromChannelResource(videoList[i]);
                                items.Add(item);
                            }
                        }
                        Resources.UnloadUnusedAssets();
                        GC.Collect();

                        float total = (videoList?.Count ?? 0) / 4f;
                        this.PageState.allGamePageNum = (int)Math.Ceiling(total);
                        if (this.PageState.allGamePageNum < 1) this.PageState.allGamePageNum = 1;
                        RefreshPagePanel();
                        allPage.PageUpDown(items, this.PageState.allGamePageIndex, this.PageState.allGamePageNum);
                    }),
            new ErrorCallBack((string errorHint) =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            }));
            }
            else
            {
                // The game list call receives the target page and a size of 4; the count is
                // recomputed from total_records as in FetchInitData.
                yield return global::Game.GameDataSource.GetGameAllList(index, 4, new CallBack<GetGameResponse.BodyItem>((GetGameResponse.BodyItem bodyItem) =>
                {
                    Resources.UnloadUnusedAssets();
                    GC.Collect();

                    float total = (bodyItem?.total_records ?? 0) / 4f;
                    this.PageState.allGamePageNum = (int)Math.Ceiling(total);
                    if (this.PageState.allGamePageNum < 1) this.PageState.allGamePageNum = 1;
                    RefreshPagePanel();
                    allPage.PageUpDown(bodyItem.data, this.PageState.allGamePageIndex, this.PageState.allGamePageNum);
                }),
            new ErrorCallBack((string errorHint) =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            }));
            }
        }

        public void RefreshPagePanel()
        {
            // The count part is wrapped in a rich-text color tag, so the text reads like 2/5 with
            // /5 tinted.
            _pageText.text = $"{this.PageState.allGamePageIndex}<color=#ffffff9f>/{this.PageState.allGamePageNum}</color>";
            // Prev hides on page 1 and next on the last page; with one page or fewer both hide.
            // For example, 1/1 shows neither and 2/3 shows both.
            if (this.PageState.allGamePageIndex <= 1)
            {
                _prevBtn.gameObject.SetActive(false);
            }
            else
            {
                _prevBtn.gameObject.SetActive(true);
            }
            if (this.PageState.allGamePageIndex == this.PageState.allGamePageNum)
            {
                _nextBtn.gameObject.SetActive(false);
            }
            else
            {
                _nextBtn.gameObject.SetActive(true);
            }
            if (this.PageState.allGamePageNum <= 1)
            {
                _nextBtn.gameObject.SetActive(false);
                _prevBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// cnt 资源数量
        /// </summary>
        /// <param name="cnt"></param>
        private void SwitchZeroOrNormal(int cnt)
        {
            // A zero or negative count shows the Coming placeholder instead of the paging panel.
            if (cnt <= 0)
            {
                _coming.SetActive(true);
                pagePanel.SetActive(false);
                return;
            }
            _coming.SetActive(false);
            pagePanel.SetActive(true);
        }

        private void DismissZeroBeforeLoading()
        {
            // Called before a load so a placeholder left by an earlier empty result does not stay
            // visible during the request.
            _coming.SetActive(false);
            pagePanel.SetActive(true);
        }


        /// <summary>
        /// 测试数据
        /// </summary>
        private int TestPageSize = 7;


        /// <summary>
        /// Builds nine items, numbered 0 to 8, with only a name set.
        /// </summary>
        private List<GetGameResponse.GameItem> generateTestData()
        {
            List<GetGameResponse.GameItem> items = new List<GetGameResponse.GameItem>();
            for (int j = 0; j < 9; j++)
            {
                GetGameResponse.GameItem item = new GetGameResponse.GameItem();
                item.name = "测试游戏-" + j;
                items.Add(item);
            }
            return items;
        }

        public void Update()
        {
            // While the gate is closed, arrow keys are ignored. Each handled press closes it
            // before paging, and only enablePageBtn or a boundary hit in ToNext or ToPrev reopens
            // it.
            if (!_pressPageEnable)
            {
                return;
            }

            if (KeyUtiles.IsPressRight())
            {
                _pressPageEnable = false;
                AudioSourceCommon.Instance.PlayPointEnterAudio();
                ToNext();
            }
            if (KeyUtiles.IsPressLeft())
            {
                _pressPageEnable = false;
                AudioSourceCommon.Instance.PlayPointEnterAudio();
                ToPrev();
            }
        }

        /// <summary>
        /// Returns null when no resource id came in the bundle.
        /// </summary>
        public string GetPageId()
        {
            return this.PageState.PageResourceId;
        }

        private static GetGameResponse.GameItem getGameItemFromChannelResource(Model.ChannelResource cr)
        {
            // Resources without extra_properties give null, and FetchRcmdData skips these.
            if (cr.extra_properties == null)
            {
                return null;
            }
            // position, image and name come from the resource itself and the rest from
            // extra_properties, whose own name is kept separately in exname.
            GetGameResponse.GameItem item = new GetGameResponse.GameItem()
            {
                position = cr.position,
                catalog_id = cr.extra_properties.catalog_id,
                content_type = cr.extra_properties.content_type,
                create_by = cr.extra_properties.create_by,
                create_name = cr.extra_properties.create_name,
                create_time = cr.extra_properties.create_time,
                detail = cr.extra_properties.detail,
                enter_type = cr.extra_properties.enter_type,
                examination_state = cr.extra_properties.examination_state,
                favorite_status = cr.extra_properties.favorite_status,
                id = cr.extra_properties.id,
                introduction = cr.extra_properties.introduction,
                label = cr.extra_properties.label,
                main_cover_url = cr.extra_properties.main_cover_url,
                image = cr.image,
                name = cr.name,
                exname = cr.extra_properties.name,
                online_status = cr.extra_properties.online_status,
                packages = cr.extra_properties.packages,
                package_name = cr.extra_properties.package_name,
                size = cr.extra_properties.size,
                sub_cover_urls = cr.extra_properties.sub_cover_urls,
                terminal = cr.extra_properties.terminal,
                update_by = cr.extra_properties.update_by,
                update_name = cr.extra_properties.update_name,
                update_time = cr.extra_properties.update_time,
                url = cr.extra_properties.url,
            };
            return item;
        }

    }
}
