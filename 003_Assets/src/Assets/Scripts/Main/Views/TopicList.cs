/*
 * Shows the topic menu for one category. It fetches all topics once and pages through them
 * locally, onePageSize at a time. GetMenu fires the load-begin callback and requests the resources
 * under _categoryId. The response becomes topic entries and a page count, an optional id from
 * RestoreData picks the page and selection, and SetListData stores the result. CreateItems draws
 * only the slice for ListState.Page, and the selected button is marked by being non-interactable.
 * NextPage and PreviousPage rebuild the page from ListState.DataList without another request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model.Response;
using Network;
using Network.DataSource;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class TopicList : CustomList<GetTopicsListResponse.TopicData>
    {
        /// <summary>
        /// Must be positive, because it divides both the topic count and a topic's index.
        /// </summary>
        public int onePageSize = 6; //一个页面有几个数据，具体数值在预制体上适应界面时查看后主动设置
        private const string GetTopicListErrorHint = "获取专题数据错误，请重试！";
        /// <summary>
        /// The selected button is kept non-interactable to mark the selection, and it is re-enabled
        /// when another button takes over.
        /// </summary>
        private Button _selectedItemBtn;
        private string _categoryId;
        private CallBack<int, int> _updatePageStringCallBack;
        private CallBack _onTopicDataLoadBegin;
        private CallBack<int> _onTopicDataLoaded;
        /// <summary>
        /// Holds the id to select after the next load, and is cleared after each load whether or
        /// not it was found.
        /// </summary>
        private string _needSelectedId;
        /// <summary>
        /// Set by RestoreData so the first automatic selection also fires ItemClickCallBack once.
        /// It is cleared as soon as that happens.
        /// </summary>
        private bool _clickFlag;

        public void SetCategoryId(string id)
        {
            _categoryId = id;
        }

        /// <summary>
        /// 设置更新翻页完后界面回调
        /// </summary>
        /// <param name="updatePageStringCallBack"></param>
        public void SetUpdatePageStringCallBack(CallBack<int,int> updatePageStringCallBack)
        {
            _updatePageStringCallBack = updatePageStringCallBack;
        }

        /// <summary>
        /// 设置获取第一页数据完成后回调
        /// </summary>
        /// <param name="onTopicDataLoadedCallBack"></param>
        public void AddTopicDataLoadedBack(CallBack<int> onTopicDataLoadedCallBack)
        {
            _onTopicDataLoaded = onTopicDataLoadedCallBack;
        }

        /// <summary>
        /// 数据开始加载，用作插入loading页面
        /// </summary>
        /// <param name="onTopicDataLoadBeginCallBack"></param>
        public void AddTopicDataLoadedBegin(CallBack onTopicDataLoadBeginCallBack)
        {
            _onTopicDataLoadBegin = onTopicDataLoadBeginCallBack;
        }

        protected override void CreateItems(List<GetTopicsListResponse.TopicData> dataList)
        {
            // Example: with a page size of 6 and 15 topics, page 2 draws indices 6 to 11, and on
            // page 3 restCount 18 is capped to 15, so it draws 12 to 14. A page past the data
            // draws nothing and skips the page callback.
            var position = (ListState.Page - 1) * onePageSize;
            if (position >= dataList.Count())
            {
                return;
            }
            var restCount = ListState.Page * onePageSize;

            if (restCount > dataList.Count())
            {
                restCount = dataList.Count();
            }

            for (var i = position; i < restCount; i++)
            {
                var item = dataList[i];
                // Positions are indices into the whole list, not into the page, so
                // SelectedPosition stays meaningful across pages.
                InitItem(item, i, true);
            }
            _updatePageStringCallBack?.Invoke(ListState.Page, ListState.TotalPage);

        }

        private void InitItem(GetTopicsListResponse.TopicData menuData, int position, bool refreshFlag = true)
        {
            var viewGameObject = GetItemObject();
            var itemName = viewGameObject.transform.Find("Name").GetComponent<Text>();
            var btn = viewGameObject.GetComponent<Button>();
            itemName.text = menuData.name;
            // The same name fills both the Name and NameBold texts.
            viewGameObject.transform.Find("NameBold").GetComponent<Text>().text = menuData.name;
            viewGameObject.transform.SetParent(transform,false);

            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnItemClick(btn, position);
                ItemClickCallBack?.Invoke(menuData);
            });
            // When the selected item is redrawn, for example on returning to its page, its
            // highlight comes back, but the click callback fires only when _clickFlag is set.
            if (ListState.SelectedPosition == position)
            {
                OnItemClick(btn, position);
                //只有点击才刷新，恢复数据默认不刷新
                if (_clickFlag)
                {
                    ItemClickCallBack?.Invoke(menuData);
                    _clickFlag = false;
                }
               
            }
            // With no selection, the first item drawn becomes selected. SelectedPosition is then
            // set, so later items skip this branch.
            if (ListState.SelectedPosition==-1)
            {
                OnItemClick(btn, position);
                ListState.SelectedPosition = position;
                if (_clickFlag)
                {
                    ItemClickCallBack?.Invoke(menuData);
                    _clickFlag = false;
                }
            }
            btn.transform.AttachPointEnterAudio();
        }
        

        private void OnItemClick(Button btn, int position)
        {
            // Moves the non-interactable mark from the previously selected button to this one.
            ListState.SelectedPosition = position;
            if (_selectedItemBtn != null)
                _selectedItemBtn.interactable = true;
            _selectedItemBtn = btn;
            _selectedItemBtn.interactable = false;
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            var nextPage = ListState.Page+1;
            if (nextPage > ListState.TotalPage)
                return;
            ListState.Page = nextPage;
            // Re-enables the previous selection before the page is rebuilt. InitItem disables it
            // again if the selected item is on the new page.
            if (_selectedItemBtn != null)
                _selectedItemBtn.interactable = true;
            UpdatePageItem();
        }

        private void UpdatePageItem()
        {
            RemoveAllItem(transform);
            // Unused assets are unloaded and a garbage collection is forced on every page turn,
            // before the new slice is drawn from the stored list.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            CreateItems(ListState.DataList);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void PreviousPage()
        {
            var previousPage = ListState.Page - 1;
            if (previousPage <= 0)
                return;
            ListState.Page = previousPage;
            if (_selectedItemBtn != null)
                _selectedItemBtn.interactable = true;
            UpdatePageItem();
        }

        /// <summary>
        /// 获得当前分类下的专题数据
        /// </summary>
        public void GetMenu(int page=1)
        {
            // The page is set even when no category id exists, and in that case no request is
            // sent.
            ListState.Page = page;
            if(string.IsNullOrEmpty(_categoryId))
                return;
            _onTopicDataLoadBegin?.Invoke();
            StartCoroutine(GetDataFromServer());
        }

        private IEnumerator GetDataFromServer()
        {
            return ResourceDataSource.GetResourceByParentId(_categoryId,
                (response) =>
                {
                    var menuList = new List<GetTopicsListResponse.TopicData>();
                    for (var i = 0; i < response.Count; i++)
                    {
                        var recommend = response.ElementAt(i);
                        var data = new GetTopicsListResponse.TopicData();

                        // Resources without extra_properties are skipped, so menuList indices can
                        // differ from response indices.
                        if (recommend.extra_properties!=null)
                        {
                            data.name = recommend.extra_properties.name;
                            data.id = recommend.resource_content;
                            menuList.Add(data);
                        }
                    }
                    //计算总页数
                    var allDataSize = menuList?.Count ?? 0;
                    // Rounds up: 7 topics with a page size of 6 give 2 pages, and 0 topics give 0
                    // pages.
                    var totalPage = allDataSize / onePageSize;
                    if (allDataSize % onePageSize != 0)
                    {
                        totalPage += 1;
                    }
                    // Receives the topic count before the selection lookup and before SetListData
                    // runs.
                    _onTopicDataLoaded?.Invoke(menuList?.Count??0);
                    if(!string.IsNullOrEmpty(_needSelectedId))
                    {
                        var hasFind = false;
                        for (var i=0;i< menuList.Count;i++)
                        {
                            var data = menuList[i];
                            if (_needSelectedId == data.id)
                            {
                                ListState.SelectedPosition = i;
                                // Example: an id found at index 8 with a page size of 6 gives page
                                // 8 / 6 + 1 = 2 and selection 8.
                                ListState.Page = i / onePageSize + 1;
                                hasFind = true;
                                break;
                            }
                        }
                        if (!hasFind)
                        {
                            // When the id is not found, a toast is shown and the page stays as
                            // GetMenu set it.
                            UiElementManager.Toast("当前专题不存在");
                        }
                    }
                    _needSelectedId = null;
                    SetListData(menuList, totalPage);
                },
                (hint) =>
                {
                    // The retry calls GetMenu with its default, so it reloads page 1.
                    UiElementManager.ShowErrorDialog(hint, () => { GetMenu(); });
                });
        }

        

        /// <summary>
        /// 从详情返回，允许恢复数据, needSelected的Id是刚从详情页面返回，提示当前专题还能操作的任务
        /// 如果state为空，则直接进行网络请求，是指定了初始定位
        /// </summary>
        /// <param name="state"></param>
        public void RestoreData(CustomListState<GetTopicsListResponse.TopicData> state, string needSelectedId)
        {
            if (state == null)
            {
                // Without saved state, the selection is cleared and the list is reloaded from page
                // 1. With saved state, the stored list and selection are restored without a
                // request.
                _needSelectedId = needSelectedId;
                ListState.SelectedPosition = -1;
                //注意一定是先set再清除item，这样才能让第一个Item每次主动请求
                _clickFlag = true;
                RemoveAllItem(transform);
                GetMenu();
            }
            else
            {
                RestoreListState(state);
            }
        }
    }
}
