/*
 * Shows downloaded files three per page. SetDownloadedData works out the page count and clamps the
 * current page before handing the list to the base CustomList. CreateItems builds only the current
 * page's slice and reports page numbers through a callback, and NextPage and PreviousPage move the
 * page and rebuild. Each row's delete button reports the file's index in the full list to the
 * click callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model.UI;
using Network;
using Newtonsoft.Json;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.Collections;
using Utils.Image;

namespace UI.Main.Home.Setting.View
{
    public class DownloadedList: CustomList<DownloadedFileData>
    {
        [SerializeField] private Texture game6dofSprite;
        [SerializeField] private Texture game3dofSprite;
        [SerializeField] private Texture appSprite;
        
        private CallBack<int> _onItemClick;
        private CallBack<int, int> _updatePageStringCallBack;
        
        private const int OnePageSize = 3;
        
        public void SetOnItemClickCallBack(CallBack<int> callBack)
        {
            _onItemClick = callBack;
        }
        
        public void SetUpdatePageStringCallBack(CallBack<int, int> updatePageStringCallBack)
        {
            _updatePageStringCallBack = updatePageStringCallBack;
        }
        
        /// <summary>
        /// Page count is a ceiling division: 7 files give 7/3 = 2 with remainder 1, so 3 pages. A
        /// null or empty list gives 0 pages, which clamps the page to 0 and then up to 1.
        /// </summary>
        public void SetDownloadedData(List<DownloadedFileData> dataList)
        {
            int totalPage = 0;
            if (dataList != null)
            {
                var size = dataList.Count;
                totalPage = size / OnePageSize;
                if (size % OnePageSize != 0)
                {
                    totalPage++;
                }
            }
            if (ListState.Page > totalPage)
            {
                ListState.Page = totalPage;
            }
            if (ListState.Page <= 0)
            {
                ListState.Page = 1;
            }
            SetListData(dataList, totalPage);
        }
        
        protected override void CreateItems(List<DownloadedFileData> dataList)
        {
            if (dataList == null)
            {
                _updatePageStringCallBack?.Invoke(ListState.Page, ListState.TotalPage);
                return;
            }
            // Slice bounds for the current page: on page 3 of 7 files, start is 6 and end is
            // min(9, 7) = 7, so one row. When start falls outside the list the method returns
            // before the page callback, leaving the page label unchanged.
            var startPosition = (ListState.Page - 1) * OnePageSize;
            if (startPosition >= dataList.Count() || startPosition < 0) return;
            var endPosition = ListState.Page * OnePageSize;
            if (endPosition > dataList.Count())
            {
                endPosition = dataList.Count();
            }
            for (int i = startPosition; i < endPosition; i++)
            {
            
                var menuData = dataList[i];
                InitItem(menuData, i);
            }
            
            _updatePageStringCallBack?.Invoke(ListState.Page, ListState.TotalPage);
        }
        
        public void NextPage()
        {
            var pageIndex = ListState.Page + 1;
            if (pageIndex > ListState.TotalPage) return;
            ListState.Page = pageIndex;
            ListState.SelectedPosition = -1;
            UpdatePageItem();
        }
        
        /// <summary>
        /// Clears the current rows, unloads unused assets and runs garbage collection, then
        /// rebuilds from the list kept in ListState, so paging never needs the caller's list again.
        /// </summary>
        private void UpdatePageItem()
        {
            RemoveAllItem(transform);
            // 释放内存中没用的资源
            Resources.UnloadUnusedAssets();
            // 垃圾回收内存
            GC.Collect();
            CreateItems(ListState.DataList);
        }
        
        public void PreviousPage()
        {
            var pageIndex = ListState.Page - 1;
            if (pageIndex <= 0) return;
            ListState.Page = pageIndex;
            ListState.SelectedPosition = -1;
            UpdatePageItem();
        }
        
        private void InitItem(DownloadedFileData menuData, int position)
        {
            var itemObj = GetItemObject();
            var textComponent = itemObj.transform.Find("Mask/Text").GetComponent<Text>();
            var rawImage = itemObj.transform.Find("Mask/RawImage").GetComponent<RawImage>();
            var flagObj = itemObj.transform.Find("Mask/Flag").GetComponent<RawImage>();
            
            textComponent.text = menuData.fileName;
            var imageUrl = menuData.image;
            if (string.IsNullOrEmpty(imageUrl))
            {
                ImageUtils.SetDefaultImg(rawImage);
            }
            else
            {
                StartCoroutine(ImageUtils.SetImage(rawImage, imageUrl));
            }

            flagObj.gameObject.SetActive(false);

            var deleteButton = itemObj.transform.Find("Delete").GetComponent<Button>();
            // Listeners are cleared first so an object from GetItemObject ends up with only this
            // row's delete handler; position is the absolute index captured for this row.
            deleteButton.onClick.RemoveAllListeners();
            deleteButton.onClick.AddListener(() =>
            {
                _onItemClick?.Invoke(position);
            });
            AudioSourceCommon.AttachPointEnterAudio(deleteButton.transform);

            // Passing false keeps the item's local layout values once it is parented under the
            // list.
            itemObj.transform.SetParent(transform, false);
        }
    }
}
