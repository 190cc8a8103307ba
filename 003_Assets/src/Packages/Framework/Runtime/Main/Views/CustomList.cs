/*
 * Base for pooled item lists. Clearing detaches child items into a private pool, and GetItemObject
 * reuses them before instantiating the prefab. SetListData stores the data and page count, clears
 * the children, unloads unused assets and collects garbage, then lets the subclass build items in
 * CreateItems.
 */
using System;
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace UI.Main.Views
{
    public abstract class CustomList<T> : MonoBehaviour
    {
        public GameObject videoItemPre;

        private readonly List<GameObject> _videoObjectPool = new List<GameObject>();
        private int _itemCount = 0;

        protected readonly CustomListState<T> ListState = new CustomListState<T>();

        protected CallBack<T> ItemClickCallBack;

        protected abstract void CreateItems(List<T> dataList);

        public void SetListData(List<T> dataList, int totalPage)
        {
            ListState.DataList = dataList;
            ListState.TotalPage = totalPage;
            RemoveAllItem(transform);
            Resources.UnloadUnusedAssets(); // force the unloading of all unused assets.
            GC.Collect();
            CreateItems(ListState.DataList);
        }

        /// <summary>
        /// Goes from last to first because SetParent(null) removes each child and would shift
        /// forward indices.
        /// </summary>
        protected void RemoveAllItem(Transform listView)
        {
            for (var index = listView.childCount - 1; index >= 0; index--)
            {
                var child = listView.GetChild(index);
                child.SetParent(null, false);
                _videoObjectPool.Add(child.gameObject);
            }
        }

        /// <summary>
        /// A negative index passes the check and throws in the indexer.
        /// </summary>
        protected T GetItemData(int index)
        {
            if (ListState.DataList != null && ListState.DataList.Count > index)
            {
                return ListState.DataList[index];
            }

            return default(T);
        }

        public void RemoveAllItem()
        {
            RemoveAllItem(transform);
        }

        /// <summary>
        /// Only pooled items are destroyed; attached children are untouched.
        /// </summary>
        public void DestroyAllItems()
        {
            foreach (var item in _videoObjectPool)
            {
                DestroyImmediate(item);
            }

            _videoObjectPool.Clear();
        }

        /// <summary>
        /// Reuses the most recently pooled item, otherwise names new copies VideoItem0, VideoItem1
        /// and so on.
        /// </summary>
        protected GameObject GetItemObject()
        {
            GameObject newItem = null;
            if (_videoObjectPool.Count > 0)
            {
                newItem = _videoObjectPool[_videoObjectPool.Count - 1];
                _videoObjectPool.Remove(newItem);
            }
            else
            {
                newItem = Instantiate(videoItemPre);

                newItem.name = "VideoItem" + _itemCount;
                _itemCount++;
            }

            return newItem;
        }

        public CustomListState<T> GetListState()
        {
            return ListState;
        }

        /// <summary>
        /// Page and SelectedPosition are set first, so CreateItems can read them.
        /// </summary>
        public void RestoreListState(CustomListState<T> state)
        {
            ListState.Page = state.Page;
            ListState.SelectedPosition = state.SelectedPosition;
            SetListData(state.DataList, state.TotalPage);
        }

        protected void OnEnable()
        {
            RemoveAllItem(transform);
        }

        public void SetOnItemClick(CallBack<T> itemClickCallBack)
        {
            ItemClickCallBack = itemClickCallBack;
        }
    }
}
