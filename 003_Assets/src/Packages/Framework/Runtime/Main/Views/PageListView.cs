/*
 * Shows one page of items at a time from data fetched through the getter set with SetGetData. That
 * getter is given a page number and page size and answers with that page's items and the total
 * record count. ShowPage then recycles the current items and stores the list and page numbers. It
 * asks the subclass to build items under the Content child, or under the view itself, then calls
 * the page text and animation callbacks. Item objects come from the prefab or from a pool.
 * RemoveAllItem returns shown items to the pool, and only DestroyAllItems destroys pooled ones.
 */
using System;
using System.Collections.Generic;
using Model.Response;
using Network;
using UnityEngine;

namespace UI.Main.Views
{
    // A list that shows one page of items at a time (pages count from 1), fetching each page through the getter
    // the subclass or the page sets; items are made from the item prefab and kept in a pool for reuse.
    public abstract class PageListView<T> : MonoBehaviour
    {
        public GameObject videoItemPre;

        public int OnePageSize { get; set; } = 6;
        protected CallBack<T> OnItemCallBack;

        private Action<int, int, CallBack<List<T>, int>> _getData;
        /// <summary>
        /// Can be replaced by SetItemPool, so several views can share one pool.
        /// </summary>
        private List<GameObject> _pool = new List<GameObject>();
        /// <summary>
        /// Objects currently shown. They are not in the pool until RemoveAllItem returns them.
        /// </summary>
        private readonly List<GameObject> _items = new List<GameObject>();
        private List<T> _dataList = new List<T>();
        private int _showingPage, _totalPage;
        private CallBack _animationFinish;
        private CallBack<int, int> _updatePageString;
        private Transform _content;

        protected virtual void Awake()
        {
            _content = transform.Find("Content");
            // Only a prefab placed in the scene has a parent and is hidden; a prefab asset is left
            // as it is.
            if (videoItemPre != null && videoItemPre.transform.parent != null) videoItemPre.SetActive(false);
        }

        protected abstract void CreateItems(Transform parent, List<T> dataList);
        protected abstract void RecycleItem(Transform item);

        public void SetGetData(Action<int, int, CallBack<List<T>, int>> getData) => _getData = getData;
        protected void SetItemPool(List<GameObject> pool) => _pool = pool;
        public void SetAnimationFinishCallBack(CallBack callBack) => _animationFinish = callBack;
        public void SetOnItemClickCallBack(CallBack<T> callBack) => OnItemCallBack = callBack;
        public void SetUpdatePageStringCallBack(CallBack<int, int> callBack) => _updatePageString = callBack;

        public List<T> GetDataList() => _dataList;
        public int GetShowingPage() => _showingPage;
        public int GetTotalPage() => _totalPage;
        /// <summary>
        /// The page number followed by "/total" inside a rich-text colour tag. For example, page 2
        /// of 5 shows as 2/5.
        /// </summary>
        public string GetShowingPageText() => $"{_showingPage}<color=#ffffff9f>/{_totalPage}</color>";

        protected GameObject GetItemGameObject()
        {
            GameObject item;
            if (_pool.Count > 0)
            {
                // Takes the last pooled object, so removing it does not shift the rest of the
                // list.
                item = _pool[_pool.Count - 1];
                _pool.RemoveAt(_pool.Count - 1);
            }
            else item = Instantiate(videoItemPre);
            item.SetActive(true);
            _items.Add(item);
            return item;
        }

        public void RefreshData() => LoadPage(1);
        public void SwitchNextPage() => LoadPage(_showingPage + 1);
        public void SwitchPreviousPage() => LoadPage(_showingPage - 1);

        private void LoadPage(int page)
        {
            // Page 1 is always fetched, even before any total is known, while other pages must lie
            // within the last known total. A rejected turn still calls the animation callback, so
            // a waiting animation ends.
            if (_getData == null || page < 1 || page > 1 && page > _totalPage)
            {
                _animationFinish?.Invoke();
                return;
            }
            _getData(page, OnePageSize, (list, totalRecords) =>
            {
                // The page count rounds up and is at least 1. For example, 13 records at 6 per
                // page give (13 + 5) / 6 = 3 pages, and 0 records give 1 page.
                var pages = (totalRecords + OnePageSize - 1) / OnePageSize;
                ShowPage(list ?? new List<T>(), page, Math.Max(pages, 1));
            });
        }

        /// <summary>
        /// Shows saved data without fetching. The list is copied, so later changes to the caller's
        /// list do not reach the view.
        /// </summary>
        public void RestoreData(List<T> list, int showingPage, int totalPage) => ShowPage(new List<T>(list ?? new List<T>()), showingPage, totalPage);

        private void ShowPage(List<T> list, int page, int totalPage)
        {
            RemoveAllItem();
            _dataList = list;
            _showingPage = page;
            _totalPage = totalPage;
            CreateItems(_content != null ? _content : transform, list);
            _updatePageString?.Invoke(page, totalPage);
            _animationFinish?.Invoke();
        }

        public void RemoveAllItem()
        {
            foreach (var item in _items)
            {
                // Skips objects that are already destroyed, which Unity reports as null.
                if (item == null) continue;
                RecycleItem(item.transform);
                item.transform.SetParent(null, false);
                item.SetActive(false);
                _pool.Add(item);
            }
            _items.Clear();
        }

        public void DestroyAllItems()
        {
            // Only pooled objects are destroyed, so items still on screen should be returned with
            // RemoveAllItem first.
            foreach (var item in _pool) Destroy(item);
            _pool.Clear();
        }
    }

    public class PersonalPageListView : PageListView<GetTopicContentsListResponse.TopicItem>
    {
        /// <summary>
        /// A static pool shared by every PersonalPageListView, so pooled items outlive any single
        /// view.
        /// </summary>
        public static readonly List<GameObject> PersonalPageLoadedList = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();
            SetItemPool(PersonalPageLoadedList);
        }

        protected override void CreateItems(Transform parent, List<GetTopicContentsListResponse.TopicItem> dataList)
        {
            for (var i = 0; i < dataList.Count; i++)
            {
                var bean = dataList[i];
                var item = GetItemGameObject();
                item.name = "VideoItem" + i;
                item.transform.SetParent(parent, false);
                var button = item.GetComponent<UnityEngine.UI.Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => OnItemCallBack?.Invoke(bean));
                item.GetComponent<TopicContentsItem>().UpdateUi(bean);
            }
        }

        protected override void RecycleItem(Transform item) => item.GetComponent<TopicContentsItem>().RecycleItem();
    }
}
