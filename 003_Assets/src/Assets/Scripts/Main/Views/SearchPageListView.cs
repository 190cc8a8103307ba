/*
 * Drives a paged search result list on top of PageListView. Awake sets four items per page,
 * registers GetData as the page loader and hands the base class a static item pool. SetKeyword
 * reloads only when the keyword changes. Each request passes the first body entry's item list and
 * total record count back to the base class, and CreateItems binds each item to a pooled
 * SearchContentsItem whose click forwards the item to OnItemCallBack.
 */
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class SearchPageListView : PageListView<GetSearchListResponse.SearchItem>
    {
        private const string GetSearchContentsErrorHint = "搜索内容出错，请重试！";
        /// <summary>
        /// Static, so every instance of this view shares the same pooled objects.
        /// </summary>
        public static readonly List<GameObject> TopicPageLoadedList = new List<GameObject>();
        /// <summary>
        /// Also static, so all instances share the last keyword, and a new instance given that same
        /// keyword does not refresh.
        /// </summary>
        private static string _keyword;

        protected void Awake()
        {
            base.Awake();
            OnePageSize = 4;
            SetGetData(GetData);
            SetItemPool(TopicPageLoadedList);
        }
        
        public void SetKeyword(string keyword) 
        {
            // An empty or null keyword is stored without refreshing, so the next non-empty keyword
            // always differs from it and triggers a reload.
            if (string.IsNullOrEmpty(keyword))
            {
                _keyword = keyword;
            }
            else 
            {
                if (!keyword.Equals(_keyword))
                {
                    _keyword = keyword;
                    RefreshData();
                }
            }
        }

        protected override void CreateItems(Transform parent, List<GetSearchListResponse.SearchItem> dataList)
        {
            var position = 0;
            if (dataList != null)
            {
                foreach (var item in dataList)
                {
                    CreateItem(parent, item, position);
                    position++;
                }
            }
        }

        protected override void RecycleItem(Transform item)
        {
            item.GetComponent<SearchContentsItem>().RecycleItem();
        }
        
        private void CreateItem(Transform parent, GetSearchListResponse.SearchItem bean, int position)
        {
            var viewGameObject = GetItemGameObject();
            // Names follow the position within the current page, so the third item becomes
            // "VideoItem2".
            viewGameObject.name = "VideoItem" + position;
            viewGameObject.transform.SetParent(parent, false);
            var item = viewGameObject.GetComponent<Button>();
            // A pooled button keeps the listeners from its earlier use, so they are removed before
            // this item's data is bound.
            item.onClick.RemoveAllListeners();
            item.onClick.AddListener(() =>
            {
                OnItemCallBack?.Invoke(bean);
            });
            viewGameObject.GetComponent<SearchContentsItem>().UpdateUi(bean);
        }

        private void GetData(int page, int size, CallBack<List<GetSearchListResponse.SearchItem>, int> back)
        {
            StartCoroutine(GetDataFromServer(page, size, back));
        }

        private IEnumerator GetDataFromServer(int page, int size, CallBack<List<GetSearchListResponse.SearchItem>, int> back)
        {
            // The page and size come from the base class, while the keyword is read at the moment
            // the request URL is built.
            return NetworkHelper.SendHttpGetRequest<GetSearchListResponse>(UrlConstants.GetSearchContentsUrl(page, size, _keyword),
                response =>
                {
                    if (response?.body?.Count > 0)
                    {
                        // Only the first body entry is used, and its total_records is a record
                        // count, not a page count. A missing value counts as 0.
                        var totalSize = response.body[0].total_records ?? 0;
                        var list = response.body[0].data;
                        back?.Invoke(list, totalSize);
                    }
                    else
                    {
                        // An empty or missing body shows the error dialog, and its retry repeats
                        // the same page and size with the same callback.
                        UiElementManager.ShowErrorDialog(GetSearchContentsErrorHint, () => { GetData(page,size,back); });
                    }
                }, GetSearchContentsErrorHint, hint => { UiElementManager.ShowErrorDialog(hint, () => { GetData(page,size,back); }); });
        }
    }
}
