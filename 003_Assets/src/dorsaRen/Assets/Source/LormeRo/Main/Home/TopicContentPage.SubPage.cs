/*
 * A home sub-page that shows one category's topics in a paged topic list next to a paged grid of
 * that topic's contents, in a normal or a vertical layout. OnPageDataUpdate reads the category, a
 * topic to preselect and the layout mode from the incoming bundle. OnPageStart then binds the
 * matching layout's controls, wires every callback and restores both lists from any saved state.
 * Arrow keys, mask edges and on-screen buttons all share the _inPaging flag, which only the list
 * view's animation-finish callback clears, so one page switch runs at a time.
 */
using Model.Response;
using System.Collections.Generic;
using UI.Base;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using UI.Main.Utils;

namespace UI.Main.Home
{
    /// <summary>
    /// 对应Video/VideoPanelTopic
    /// </summary>
    public class TopicContentPage : BasePage<VideoPageState>, IHomeSubPage
    {
        /// <summary>
        /// Kept equal to PageState.CategoryId whenever either is set here, and passed to the topic
        /// list and to item-click handling.
        /// </summary>
        public string categoryId;
        public const string NeedSelectedTopicId = "NeedSelectedTopicId";
        public const string FromVertical = "FromVertical";

        public const string VideoPath = "/HomePage/VideoPage";
        public const string LivePath = "/HomePage/LivePage";
        public const string AppPath = "/HomePage/AppPage";

        private TopicContentsPageListView _listView;

        /// <summary>
        /// Static, so every instance shares it; it keeps the mode from the last non-null bundle so
        /// an update without a bundle reuses it.
        /// </summary>
        private static bool _lastIsVertical = false; //上次是否是竖向

        private TopicList _topicList;
        private Button _leftBtn;
        private Button _rightBtn;
        private Text _pageText;
        private Text _topicPageText;
        private Button _topicUpBtn;
        private Button _topicDownBtn;
        /// <summary>
        /// Held from OnPageDataUpdate until the next OnPageStart hands it to the topic list, then
        /// cleared so it applies once.
        /// </summary>
        private string _needSelectedTopicId;
        /// <summary>
        /// Set true by every page-switch trigger and reset only when the list view reports its
        /// animation finished; while true, further switch requests are dropped.
        /// </summary>
        private bool _inPaging;
        private GameObject _listPagePanel;
        private GameObject _topicPagePanel;
        private GameObject _coming;

        #region Base

        void Awake()
        {
            base.Awake();
        }

        public override void OnPageStart(VideoPageState savedState)
        {
            base.OnPageStart(savedState);
            // Must run first: it binds every UI field through SetBind, and the lines below use
            // those fields.
            InitNormalOrVertical();
            // Placeholder "1/1" with both topic arrows hidden until the topic list reports real
            // paging through its callback.
            _topicPageText.text = "1<color=#ffffff9f>/1</color>";
            _topicUpBtn.gameObject.SetActive(false);
            _topicDownBtn.gameObject.SetActive(false);

            //------------ logic ------------------
            _topicList.RestoreData(savedState?.TypeListState,_needSelectedTopicId);
            _needSelectedTopicId = null;

            // Category, selected topic and content pages are restored only when a saved state
            // exists.
            if (savedState != null)
            {
                PageState = savedState;
                categoryId = PageState.CategoryId;
                _topicList.SetCategoryId(categoryId);

                _listView.SetTopicId(PageState.TopicId);
                _listView.RestoreData(savedState.List, savedState.ShowingPage, savedState.TotalPage);
            }
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            _needSelectedTopicId = bundle?.GetData<string>(NeedSelectedTopicId);

            // A missing or empty id keeps the previous category.
            string resourceId = bundle?.GetData<string>("KeyPageResourceId");
            if (!string.IsNullOrEmpty(resourceId))
            {
                PageState.CategoryId = resourceId;
                categoryId = PageState.CategoryId;
                // The topic list is bound only in OnPageStart, so it is null if data arrives
                // before the first start.
                if (_topicList != null)
                {
                    _topicList.SetCategoryId(categoryId);
                }
            }

            if (bundle != null)
            {
                bool isVerticalMode = bundle.GetData<bool>("KeyIsVerticalMode");
                PageState.IsVerticalMode = isVerticalMode;
                _lastIsVertical = PageState.IsVerticalMode;
            }
            else
            {
                // No bundle: fall back to the mode remembered from an earlier update.
                PageState.IsVerticalMode = _lastIsVertical;
            }
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            // Stop only removes items; OnDestroy destroys them.
            _listView.RemoveAllItem();
        }

        void OnDestroy()
        {
            _listView.DestroyAllItems();
        }

        #endregion

        #region SaveState

        /// <summary>
        /// Supplies a fresh, empty VideoPageState.
        /// </summary>
        protected override VideoPageState GetPageState()
        {
            return new VideoPageState();
        }

        protected override void OnSavePageState(VideoPageState pageState)
        {
            base.OnSavePageState(pageState);

            // Cleared before AddRange so repeated saves into the same state object do not
            // duplicate entries.
            pageState.List.Clear();
            pageState.List.AddRange(_listView.GetDataList());
            pageState.ShowingPage = _listView.GetShowingPage();
            pageState.TotalPage = _listView.GetTotalPage();
            // Cloned so the saved state does not share the topic list's live state object.
            pageState.TypeListState = _topicList.GetListState().Clone();
        }

        #endregion

        #region 交换逻辑
        /// <summary>
        /// Polled each frame; if right starts a switch, a left press in the same frame hits the
        /// _inPaging guard and is ignored.
        /// </summary>
        public void Update()
        {
            if (KeyUtiles.IsPressRight())
            {
                if (_inPaging)
                {
                    return;
                }

                _inPaging = true;

                // The sound plays only when the switch is accepted.
                AudioSourceCommon.Instance.PlayPointEnterAudio();

                _listView.SwitchNextPage();
            }

            if (KeyUtiles.IsPressLeft())
            {
                if (_inPaging)
                {
                    return;
                }

                _inPaging = true;

                AudioSourceCommon.Instance.PlayPointEnterAudio();
                _listView.SwitchPreviousPage();
            }
        }

        /// <summary>
        /// Same guard as the key and button handlers, so mask, key and button paging cannot
        /// overlap.
        /// </summary>
        public void MaskToLeft()
        {
            if (_inPaging)
            {
                return;
            }

            _inPaging = true;

            AudioSourceCommon.Instance.PlayPointEnterAudio();
            _listView.SwitchPreviousPage();
        }

        public void MaskToRight()
        {
            if (_inPaging)
            {
                return;
            }

            _inPaging = true;

            AudioSourceCommon.Instance.PlayPointEnterAudio();
            _listView.SwitchNextPage();
        }

        #endregion

        #region Normal/Vertical 切换

        //如果是竖向，需要换成vertical的buttons等ui
        void InitNormalOrVertical()
        {
            // Vertical shows 7 topics and 10 contents per page; normal shows 6 and 6.
            if (PageState.IsVerticalMode)
            {
                SetBind("Vertical");
                _topicList.onePageSize = 7;
                _listView.OnePageSize = 10;
                _listView.VerticalFlag = true;
                // Called after SetBind because it attaches listeners to the controls just bound.
                ResetClick();
                transform.Find("Vertical").gameObject.SetActive(true);
                transform.Find("Normal").gameObject.SetActive(false);
            }
            else
            {
                SetBind("Normal");
                _topicList.onePageSize = 6;
                _listView.OnePageSize = 6;
                _listView.VerticalFlag = false;
                ResetClick();
                transform.Find("Vertical").gameObject.SetActive(false);
                transform.Find("Normal").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Paths are relative to the "Normal" or "Vertical" child, which must share the same inner
        /// structure, e.g. mode "Vertical" finds "Vertical/PagePanel/LeftBtn".
        /// </summary>
        private void SetBind(string mode)
        {
            //ListView
            _listView = transform.Find(mode + "/ListViewMask/ListView").GetComponent<TopicContentsPageListView>();
            _topicList = transform.Find(mode + "/TopicPanel/TypeList").GetComponent<TopicList>();
            _listPagePanel = transform.Find(mode + "/PagePanel").gameObject;
            _leftBtn = transform.Find(mode + "/PagePanel/LeftBtn").GetComponent<Button>();
            _rightBtn = transform.Find(mode + "/PagePanel/RightBtn").GetComponent<Button>();
            _pageText = transform.Find(mode + "/PagePanel/PageText").GetComponent<Text>();
            _topicPagePanel = transform.Find(mode + "/TopicPanel/PagePanel").gameObject;
            _topicUpBtn = transform.Find(mode + "/TopicPanel/PagePanel/UpBtn").GetComponent<Button>();
            _topicDownBtn = transform.Find(mode + "/TopicPanel/PagePanel/DownBtn").GetComponent<Button>();
            _topicPageText = transform.Find(mode + "/TopicPanel/PagePanel/PageText").GetComponent<Text>();
            _coming = transform.Find(mode + "/ListViewMask/ListView/Mainbg/Coming").gameObject;
        }

        #endregion

        #region 点击事件

        void ResetClick()
        {
            // Listeners are removed first so repeated page starts do not stack handlers on the
            // same button.
            _leftBtn.onClick.RemoveAllListeners();
            _leftBtn.onClick.AddListener(delegate
            {
                if (_inPaging)
                {
                    return;
                }

                _inPaging = true;
                _listView.SwitchPreviousPage();
            });
            _rightBtn.onClick.RemoveAllListeners();
            _rightBtn.onClick.AddListener(delegate
            {
                if (_inPaging)
                {
                    return;
                }

                _inPaging = true;
                _listView.SwitchNextPage();
            });
            // The only place _inPaging is reset; it also refreshes the page text once the
            // animation ends.
            _listView.SetAnimationFinishCallBack(delegate
            {
                _inPaging = false;
                _pageText.text = _listView.GetShowingPageText();
            });
            // The topic id goes into PageState so it is saved and restored, then the content list
            // reloads for that topic.
            _topicList.SetOnItemClick(delegate (GetTopicsListResponse.TopicData s1)
            {
                PageState.TopicId = s1.id;
                _listView.SetTopicId(PageState.TopicId);
                _listView.RefreshData();
            });

            //请求数据点击回调
            _listView.SetOnItemClickCallBack(delegate(GetTopicContentsListResponse.TopicItem s1)
            {
                // The vertical mode is passed as 1 or 0.
                VrResourcesUtils.OnResourceItemClick(
                    type: 1,
                    categoryId: categoryId,
                    id: s1.content_id,
                    topicItem: s1,
                    isVertical: PageState.IsVerticalMode ? 1 : 0,
                    showPageFlag: true,
                    page: this);//请求内容详情
            });

            //请求页码回调
            _listView.SetUpdatePageStringCallBack(delegate(int page, int totalPage)
            {
                // Page 2 of 5 renders "2" followed by a dimmed "/5"; left is hidden on page 1 and
                // right on the last page, so with one page both are hidden.
                _pageText.text = string.Format("{0}<color=#ffffff9f>/{1}</color>", page, totalPage);
                _leftBtn.gameObject.SetActive(!(page == 1));
                _rightBtn.gameObject.SetActive(!(page == totalPage));
            });

            //分类专题
            _topicList.SetCategoryId(categoryId);

            //请求页码页码
            _topicList.SetUpdatePageStringCallBack(delegate(int page, int totalPage)
            {
                // Same format and arrow rule as the content pager, applied to the topic pager's up
                // and down buttons.
                _topicPageText.text = string.Format("{0}<color=#ffffff9f>/{1}</color>", page, totalPage);
                _topicUpBtn.gameObject.SetActive(!(page == 1));
                _topicDownBtn.gameObject.SetActive(!(page == totalPage));
            });

            // Before loading, the empty placeholder is hidden; after loading, the item count picks
            // the placeholder or the pagers.
            _topicList.AddTopicDataLoadedBegin(DismissZeroBeforeLoading);
            _topicList.AddTopicDataLoadedBack(SwitchZeroOrNormal);

            //点击向上切换
            _topicUpBtn.onClick.RemoveAllListeners();
            _topicUpBtn.onClick.AddListener(delegate
            {
                _topicList.PreviousPage();
            });

            //点击向下切换
            _topicDownBtn.onClick.RemoveAllListeners();
            _topicDownBtn.onClick.AddListener(delegate
            {
                _topicList.NextPage();
            });

            // Pointer-enter audio for the buttons, separate from their click handlers, which play
            // no sound themselves.
            AudioSourceCommon.AttachPointEnterAudio(_topicUpBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_topicDownBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_leftBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_rightBtn.transform);
        }

        #endregion

        /// <summary>
        /// Returns the category id, which stays null until a category arrives by bundle or saved
        /// state.
        /// </summary>
        public string GetPageId()
        {
            return categoryId;
        }

        /// <summary>
        /// A count of 0 or less shows the "Coming" placeholder and hides both paging panels; any
        /// positive count does the reverse.
        /// </summary>
        void SwitchZeroOrNormal(int cnt)
        {
            if (cnt <= 0)
            {
                _coming.SetActive(true);
                _topicPagePanel.SetActive(false);
                _listPagePanel.SetActive(false);
            }
            else
            {
                _coming.SetActive(false);
                _topicPagePanel.SetActive(true);
                _listPagePanel.SetActive(true);
            }
        }

        /// <summary>
        /// Resets the view from an earlier empty result so the placeholder does not linger while
        /// new topics load.
        /// </summary>
        void DismissZeroBeforeLoading()
        {
            _coming.SetActive(false);
            _topicPagePanel.SetActive(true);
            _listPagePanel.SetActive(true);
        }
    }
}
