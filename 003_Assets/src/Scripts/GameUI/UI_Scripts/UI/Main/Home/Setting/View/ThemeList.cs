/*
 * Paged list of themes, three per page, that marks the active theme by making its button
 * non-interactable. Page counting and slicing follow the same steps as the downloaded-files list.
 * CreateItems also reads the current skybox name from ThemeUtils before building rows, and
 * InitItem disables the row whose Path matches it. Clicking a row re-enables the previously
 * disabled button, reports the absolute index to the click callback, and disables the clicked one.
 */
using System;
using System.Collections.Generic;
using Model.UI;
using Network;
using Plugin;
using UI.Main.Utils;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.Collections;
using Utils.Image;

namespace UI.Main.Home.Setting.View
{
    public class ThemeList : CustomList<ThemeData>
    {
        private CallBack<int> _onItemClick;
        private CallBack<int, int> _updatePageStringCallBack;
        /// <summary>
        /// Button currently disabled as the selection; only a row on the current page can hold it,
        /// because CreateItems clears it on every rebuild.
        /// </summary>
        private Button _lastSelected;
        /// <summary>
        /// Theme path to mark as selected; it is compared with ThemeData.Path, not Name.
        /// </summary>
        private string _selectedThemeName;
        private const int OnePageSize = 3;

        public void SetOnItemClickCallBack(CallBack<int> callBack)
        {
            _onItemClick = callBack;
        }
        
        public void SetUpdatePageStringCallBack(CallBack<int, int> updatePageStringCallBack)
        {
            _updatePageStringCallBack = updatePageStringCallBack;
        }
        
        public void SetThemeData(List<ThemeData> dataList)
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
        
        protected override void CreateItems(List<ThemeData> dataList)
        {
            _lastSelected = null;
            if (dataList == null)
            {
                _updatePageStringCallBack?.Invoke(ListState.Page, ListState.TotalPage);
                return;
            }
            var startPosition = (ListState.Page - 1) * OnePageSize;
            if (startPosition >= dataList.Count || startPosition < 0) return;
            var endPosition = ListState.Page * OnePageSize;
            if (endPosition > dataList.Count)
            {
                endPosition = dataList.Count;
            }
            // The active skybox name is read on every page build; when it is null or empty, the
            // first entry's Path is treated as selected instead.
            _selectedThemeName = ThemeUtils.GetSkyBoxName();
            if (string.IsNullOrEmpty(_selectedThemeName) && dataList.Count > 0)
            {
                _selectedThemeName = dataList[0].Path;
            }

            // Selection is reset before rows are built; InitItem sets it again only when the
            // matching theme is on this page, so on other pages no row is disabled.
            ListState.SelectedPosition = -1;
            _lastSelected = null;
            for (var i = startPosition; i < endPosition; i++)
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
        
        private void InitItem(ThemeData menuData, int position)
        {
            var menuItemObject = GetItemObject();
            var titleBgObj = menuItemObject.transform.Find("TitleBg/Text").GetComponent<Text>();
            var iconObj = menuItemObject.transform.Find("Image").GetComponent<RawImage>();
            var menuButton = menuItemObject.transform.GetComponent<Button>();

            titleBgObj.text = menuData.Name;

            var imageUrl = menuData.Thumbnail;
            if (string.IsNullOrEmpty(imageUrl))
            {
                ImageUtils.SetDefaultImg(iconObj);
            }
            else
            {
                StartCoroutine(ImageUtils.SetImage(iconObj, imageUrl));
            }

            menuButton.onClick.RemoveAllListeners();
            // Order on click: re-enable the old button, invoke the callback, then disable this one
            // and record its position, so the disabled marker moves to this row.
            menuButton.onClick.AddListener(() =>
            {
                if (_lastSelected != null)
                {
                    _lastSelected.interactable = true;
                }
                _onItemClick?.Invoke(position);
                menuButton.interactable = false;
                _lastSelected = menuButton;
                ListState.SelectedPosition = position;
            });
            AudioSourceCommon.AttachPointEnterAudio(menuButton.transform);
            // Each row's interactable flag is set explicitly either way rather than relying on the
            // value the item object already had.
            if (menuData.Path.Equals(_selectedThemeName))
            {
                menuButton.interactable = false;
                _lastSelected = menuButton;
                ListState.SelectedPosition = position;
            }
            else
            {
                menuButton.interactable = true;
            }
            
            menuItemObject.transform.SetParent(transform, false);
        }
    }
}
