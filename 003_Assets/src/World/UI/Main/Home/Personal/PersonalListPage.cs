/*
 * Shows a paged list of the user's topic items, taken from watch history when FunctionIndex is 0
 * and from the collection when it is 1. A PersonalPageListView holds the items and does the
 * paging. This page supplies data through GetData, renders the page label, and routes the arrow
 * buttons, the edge mask buttons and the left and right keys to page switches. Each switch
 * disables all four buttons and key paging until the list view's animation-finished callback turns
 * them back on. Saved page state keeps the list, current page and page count, so a returning page
 * is restored without a new request.
 */
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using UI.Base;
using UI.Main.Views;
using Network;
using UI.Main.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Personal
{
    public class PersonalListPage : BasePage<PersonalListPageState>
    {
        public const string Path = "/PersonalPage/PersonalListPage"; // 页面路径


        public const string KeyFunctionIndex = "KeyFunctionIndex"; // 传入参数. 功能键索引.

        /// <summary>
        /// Request code used when opening an item's detail page; OnPageResult matches it to decide
        /// whether to refresh.
        /// </summary>
        private const int RequestCodeItemDetail = 100;

        private Button _prevBtn, _nextBtn;
        private Button _prevMaskBtn, _nextMaskBtn;
        private Text _pageText;
        private PersonalPageListView _listView;
        /// <summary>
        /// Gate for key paging in Update; cleared when a switch starts and set again when the slide
        /// animation finishes.
        /// </summary>
        private bool _pressPageEnable = true;

        private void Awake()
        {
            base.Awake();

            _listView = transform.Find("ListViewMask/ListView").GetComponent<PersonalPageListView>();

            _prevBtn = transform.Find("PagePanel/LeftBtn").GetComponent<Button>();
            _nextBtn = transform.Find("PagePanel/RightBtn").GetComponent<Button>();
            _nextMaskBtn = transform.Find("ListViewMask/ListView/MaskRight").GetComponent<Button>();
            _prevMaskBtn = transform.Find("ListViewMask/ListView/MaskLeft").GetComponent<Button>();
            _pageText = transform.Find("PagePanel/PageText").GetComponent<Text>();

            _nextBtn.onClick.AddListener(ToNext);

            _prevBtn.onClick.AddListener(ToPrev);

            _nextMaskBtn.onClick.AddListener(ToNextWithAudio);

            _prevMaskBtn.onClick.AddListener(ToPrevWithAudio);
            
            _listView.SetAnimationFinishCallBack(() =>
            {
                _prevBtn.enabled = true;
                _nextBtn.enabled = true;
                _prevMaskBtn.enabled = true;
                _nextMaskBtn.enabled = true;

                _pressPageEnable = true;
                // The label is also read from the list view after each slide, in addition to the
                // update-page callback below.
                _pageText.text = _listView.GetShowingPageText();
            });

            _listView.SetGetData(GetData);

            _listView.SetOnItemClickCallBack(
                topicItem => { VrResourcesUtils.OnPersonalItemClick(this, topicItem, RequestCodeItemDetail); });

            _listView.SetUpdatePageStringCallBack((page, totalPage) =>
            {
                // Example: page 2 of 5 shows 2 followed by a translucent /5, with both arrows
                // visible. Page 1 hides the previous arrow and mask, the last page hides the next
                // ones, and a single page hides both.
                _pageText.text = $"{page}<color=#ffffff9f>/{totalPage}</color>";
                _prevBtn.gameObject.SetActive(page != 1);
                _prevMaskBtn.gameObject.SetActive(page != 1);
                _nextBtn.gameObject.SetActive(page != totalPage);
                _nextMaskBtn.gameObject.SetActive(page != totalPage);
            });
            // Audio is attached one frame later through the coroutine. The mask buttons get no
            // attached audio and play it in their click handlers instead.
            StartCoroutine(SetButtonAudio());
        }
        
        
        private IEnumerator SetButtonAudio()
        {
            yield return null;
            AudioSourceCommon.AttachPointEnterAudio(_nextBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_prevBtn.transform);
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);

            // A missing bundle falls back to 0, the history list.
            var functionIndex = bundle?.GetData<int>(KeyFunctionIndex) ?? 0;
            PageState.FunctionIndex = functionIndex;
        }

        /// <summary>
        /// All four buttons are disabled together so a second switch cannot start during the
        /// animation; they come back in the animation-finished callback.
        /// </summary>
        public void ToNext()
        {
            _nextBtn.enabled = false;
            _prevBtn.enabled = false;
            _prevMaskBtn.enabled = false;
            _nextMaskBtn.enabled = false;

            _pressPageEnable = false;
            _listView.SwitchNextPage();
        }

        public void ToNextWithAudio()
        {
            AudioSourceCommon.Instance.PlayPointEnterAudio();
            ToNext();
        }

        public void ToPrev()
        {
            _nextBtn.enabled = false;
            _prevBtn.enabled = false;
            _prevMaskBtn.enabled = false;
            _nextMaskBtn.enabled = false;

            _pressPageEnable = false;
            _listView.SwitchPreviousPage();
        }

        public void ToPrevWithAudio()
        {
            AudioSourceCommon.Instance.PlayPointEnterAudio();
            ToPrev();
        }

        /// <summary>
        /// Called by the list view with a page and page size. The callback receives the items and
        /// the total record count from the first body entry, with a null total reported as 0. A
        /// FunctionIndex other than 0 or 1 sends no request, and the callback is never invoked.
        /// </summary>
        private void GetData(int page, int pageSize, CallBack<List<GetTopicContentsListResponse.TopicItem>, int> callBack)
        {
            switch (PageState.FunctionIndex)
            {
                // 历史记录
                case 0:
                    // On failure an error dialog offers a retry that calls GetData again with the
                    // same page, size and callback.
                    StartCoroutine(UserDataSource.GetUserHistoryVideoWithPageSize(page, pageSize,
                        response =>
                        {
                            var total = response.body[0].total_records ?? 0;
                            var data = response.body[0].data;
                            callBack?.Invoke(data, total);
                        },
                        hint => { UiElementManager.ShowErrorDialog(hint, () => { GetData(page,pageSize,callBack); }); }));
                    break;
                // 收藏
                case 1:
                    StartCoroutine(UserDataSource.GetUserCollectionVideoWithPageSize(page, pageSize,
                        response =>
                        {
                            var total = response.body[0].total_records ?? 0;
                            var data = response.body[0].data;
                            callBack?.Invoke(data, total);
                        },
                        hint => { UiElementManager.ShowErrorDialog(hint, () => { GetData(page,pageSize,callBack); }); }));
                    break;
            }
        }

        public override void OnPageStart(PersonalListPageState savedState)
        {
            base.OnPageStart(savedState);
            // A fresh start fetches from the server; a saved state is restored locally instead.
            if (savedState == null)
            {
                _listView.RefreshData();
                return;
            }

            RestoreState(savedState);
        }

        public override void OnPageResult(int requestCode, int responseCode, PageBundle bundle)
        {
            base.OnPageResult(requestCode, responseCode, bundle);
            // Refreshes only after returning from an item detail with response code 1 while the
            // collection is shown; the history list is left as it is.
            if (requestCode == RequestCodeItemDetail && responseCode == 1 && PageState.FunctionIndex == 1)
            {
                _listView.RefreshData();
            }
        }

        private void RestoreState(PersonalListPageState savedState)
        {
            // Replaces the page's state object with the saved one, so the saved FunctionIndex
            // takes effect as well.
            PageState = savedState;
            _listView.RestoreData(savedState.List, savedState.PageIndex, savedState.PageNum);
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            // Stopping only removes the items; they are destroyed in OnDestroy.
            _listView.RemoveAllItem();
        }

        private void OnDestroy()
        {
            _listView.DestroyAllItems();
        }

        protected override void OnSavePageState(PersonalListPageState pageState)
        {
            base.OnSavePageState(pageState);

            // List is readonly, so it is cleared and refilled rather than replaced.
            pageState.List.Clear();
            pageState.List.AddRange(_listView.GetDataList());
            pageState.PageIndex = _listView.GetShowingPage();
            pageState.PageNum = _listView.GetTotalPage();
        }

        public void Update()
        {
            // Keys are ignored while a switch is running.
            if(!_pressPageEnable) return;
            // The right key moves forward with the same lockout as ToNext; the left key below
            // moves back like ToPrev.
            if (KeyUtiles.IsPressRight())
            {
                _nextBtn.enabled = false;
                _prevBtn.enabled = false;
                _prevMaskBtn.enabled = false;
                _nextMaskBtn.enabled = false;

                _pressPageEnable = false;
                _listView.SwitchNextPage();
            }

            if (KeyUtiles.IsPressLeft())
            {
                _nextBtn.enabled = false;
                _prevBtn.enabled = false;
                _prevMaskBtn.enabled = false;
                _nextMaskBtn.enabled = false;

                _pressPageEnable = false;
                _listView.SwitchPreviousPage();
            }
        }

        protected override PersonalListPageState GetPageState()
        {
            // Supplies a new empty state when none has been saved.
            return new PersonalListPageState();
        }
    }


    public class PersonalListPageState
    {
        /// <summary>
        /// Copy of the list view's data taken on save and handed back to RestoreData.
        /// </summary>
        public readonly List<GetTopicContentsListResponse.TopicItem> List = new List<GetTopicContentsListResponse.TopicItem>();
        /// <summary>
        /// 0 selects history and 1 selects the collection in GetData.
        /// </summary>
        public int FunctionIndex { get; set; }
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
    }
}
