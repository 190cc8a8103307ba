/*
 * Shows search results six per page on top of CustomList, with paging done by explicit NextPage
 * and PreviousPage calls. A new keyword clears the items and reloads from page 1. Each load
 * requests ListState.Page, converts total_records into a page count, and hands the list and page
 * count to SetListData. CreateItems reports the current page and page total to the page-string
 * callback and binds each result. After each successful load, size subscribers receive the raw
 * record count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network;
using Network.DataSource;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class SearchResultListView : CustomList<GetSearchListResponse.SearchItem>
    {
        private const string GetSearchContentsErrorHint = "搜索内容出错，请重试！";
        /// <summary>
        /// Serves as both the request size and the divisor for the page count, so the two always
        /// agree.
        /// </summary>
        private const int OnePageSize = 6;

        public delegate void onDataSizeChanged(int size);

        private CallBack<GetSearchListResponse.SearchItem> _onItemClick;
        private CallBack<int, int> _updatePageStringCallBack;

        private event onDataSizeChanged _dataSizeChanged;

        /// <summary>
        /// Static, so the last keyword is shared by every instance of this list.
        /// </summary>
        private static string _keyword;

        /// <summary>
        /// 设置搜索关键字
        /// </summary>
        /// <param name="keyword"></param>
        public bool SetKeyword(string keyword)
        {
            // Returns true only when a new non-empty keyword started a reload. An empty keyword
            // clears the items and returns false, and a repeated keyword does nothing.
            if (string.IsNullOrEmpty(keyword))
            {
                _keyword = keyword;
                RemoveAllItem(transform);
            }
            else
            {
                if (!keyword.Equals( _keyword))
                {
                    _keyword = keyword;
                    RefreshData();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置 Item 的点击事件
        /// </summary>
        /// <param name="callBack"></param>
        public void SetOnItemClickCallBack(CallBack<GetSearchListResponse.SearchItem> callBack)
        {
            
            _onItemClick = callBack;
        }
        
        /// <summary>
        /// 设置更新翻页完后界面回调
        /// </summary>
        /// <param name="updatePageStringCallBack"></param>
        public void SetUpdatePageStringCallBack(CallBack<int,int> updatePageStringCallBack)
        {
            _updatePageStringCallBack = updatePageStringCallBack;
        }

        private void RefreshData()
        {
            // Resets to page 1 of 1 with no selection before fetching, so a new search never opens
            // on a page left over from the previous one.
            RemoveAllItem(transform);
            ListState.Page = 1;
            ListState.TotalPage = 1;
            ListState.SelectedPosition = -1;
            GetData();
        }

        protected override void CreateItems(List<GetSearchListResponse.SearchItem> dataList)
        {
            if (dataList==null)
            {
                // A null list reports page 0 of 0, so the page label can reflect an empty result.
                _updatePageStringCallBack?.Invoke(0, 0);
                return;
            }
            // The page numbers are reported before any items are created.
            _updatePageStringCallBack?.Invoke(ListState.Page, ListState.TotalPage);
            
            foreach (var item in dataList)
            {
                InitItem(item);
            }
        }

        private void InitItem(GetSearchListResponse.SearchItem data)
        {
            var viewGameObject = GetItemObject();
            var item = viewGameObject.GetComponent<Button>();
            item.onClick.RemoveAllListeners();
            item.onClick.AddListener(() =>
            {
                _onItemClick?.Invoke(data);
            });
            // Adds the pointer-enter sound to each result button.
            item.transform.AttachPointEnterAudio();
            viewGameObject.GetComponent<SearchContentsItem>().UpdateUi(data);
            viewGameObject.transform.SetParent(transform,false);
        }
        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            var nextPage = ListState.Page+1;
            // Example: on page 3 of 3, nextPage is 4, so the method returns without sending a
            // request.
            if (nextPage > ListState.TotalPage)
                return;
            ListState.Page = nextPage;
            ListState.SelectedPosition = -1;
            GetData();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void PreviousPage()
        {
            var previousPage = ListState.Page - 1;
            // On page 1, previousPage is 0, so nothing happens.
            if (previousPage <= 0)
                return;
            ListState.Page = previousPage;
            ListState.SelectedPosition = -1;
            GetData();
        }

        public void SetSizeChangeCallback(onDataSizeChanged sizeChanged)
        {
            // Uses +=, so each call adds another subscriber, and calling it twice with the same
            // handler makes it run twice.
            _dataSizeChanged += sizeChanged;
        }

        private void GetData()
        {
            // SetListData receives the list and the total page count computed in the response
            // handler.
            StartCoroutine(GetDataFromServer(SetListData));
        }

        private IEnumerator GetDataFromServer(CallBack<List<GetSearchListResponse.SearchItem>, int> back)
        {
            return NetworkHelper.SendHttpGetRequest<GetSearchListResponse>(UrlConstants.GetSearchContentsUrl(ListState.Page, OnePageSize, _keyword),
                (response =>
                {
                    if (response?.body?.Count > 0)
                    {
                        var totalSize = response.body[0].total_records ?? 0;
                        var list = response.body[0].data;
                        // Rounds up: 13 records give 13 / 6 = 2, plus 1 for the remainder, so 3
                        // pages. Exactly 12 records give 2 pages.
                        var totalPage = totalSize / OnePageSize;
                        if (totalSize % OnePageSize != 0)
                        {
                            totalPage += 1;
                        }

                        back?.Invoke(list, totalPage);
                        // Raised after the list is handed over, and it carries the record count,
                        // not the page count.
                        _dataSizeChanged?.Invoke(totalSize);
                    }
                    else
                    {
                        // The retry calls GetData again, which reads ListState.Page as it stands
                        // at that moment.
                        UiElementManager.ShowErrorDialog(GetSearchContentsErrorHint, GetData);
                    }
                }), GetSearchContentsErrorHint, (hint) =>
                {
                    UiElementManager.ShowErrorDialog(hint, GetData);
                });
        }
    }
}
