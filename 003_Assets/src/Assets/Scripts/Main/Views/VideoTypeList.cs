/*
 * Shows the video catalog menu. GetMenu fetches the video types, keeps at most the first six, and
 * stores them as a single page. CreateItems creates one button per entry and marks the selected
 * one by making it non-interactable. With no selection, the first item drawn is selected and its
 * click callback fires, so loading the menu also opens the first catalog. RestoreData either
 * refetches the menu or restores saved state.
 */
using System.Collections.Generic;
using Model;
using Model.Response;
using Network;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class VideoTypeList : CustomList<VideoMenuData>
    {
        /// <summary>
        /// The button currently shown as selected, which is kept non-interactable until another
        /// item is chosen.
        /// </summary>
        private Button _selectedItemBtn;

        protected override void CreateItems(List<VideoMenuData> dataList)
        {
            var position = 0;
            foreach (var menuData in dataList)
            {
                // Positions are indices into the fetched list, matching
                // ListState.SelectedPosition.
                InitItem(menuData, position);
                position ++;
            }
        }

        private void InitItem(VideoMenuData menuData, int position)
        {
            var viewGameObject = GetItemObject();

            var itemName = viewGameObject.transform.Find("Name").GetComponent<Text>();
            var btn = viewGameObject.GetComponent<Button>();
            itemName.text = menuData.video_catalog_name;
            viewGameObject.transform.SetParent(transform,false);

            // A reused button may still have old listeners, so they are removed first.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnItemClick(btn, position);
                ItemClickCallBack?.Invoke(menuData);
            });

            if (ListState.SelectedPosition == position)
            {
                // A redraw keeps the saved selection highlighted without firing the click
                // callback.
                OnItemClick(btn, position);
            }
            //优化位置,控制不要死循环，进行后的就不会
            if (ListState.SelectedPosition==-1)
            {
                OnItemClick(btn, position);
                ItemClickCallBack?.Invoke(menuData);
                // SelectedPosition is now set, so later items skip this branch and the callback
                // fires once per draw.
                ListState.SelectedPosition = position;
            }
            
            
        }
        
        private void OnItemClick(Button btn, int position)
        {
            // Moves the non-interactable mark from the old selection to this button.
            ListState.SelectedPosition = position;
            if (_selectedItemBtn != null)
                _selectedItemBtn.interactable = true;
            _selectedItemBtn = btn;
            _selectedItemBtn.interactable = false;
        }

        public void GetMenu()
        {
            StartCoroutine(VideoDataSource.GetVideoType(
                (VideoMenuDataResponse response) =>
                {
                    var list = response.body;
    
                    var dataList = new List<VideoMenuData>();
                    var position = 0;
                    foreach (var item in list)
                    {
                        // Caps the menu at six entries, so ten types give six items. The page
                        // total is always 1.
                        if (position >= 6)
                        {
                            break;
                        }
                        dataList.Add(item);
                        position++;
                    }
                    SetListData(dataList, 1);
                },
                (hint) =>
                {
                    // The retry refetches the whole menu.
                    UiElementManager.ShowErrorDialog(hint, GetMenu);
                }));
        }

        /// <summary>
        /// 从详情返回，允许恢复数据
        /// </summary>
        /// <param name="state"></param>
        public void RestoreData(CustomListState<VideoMenuData> state)
        {
            // Without saved state, the menu is refetched and the selection reset to -1, so the
            // first drawn item is selected again. Otherwise the saved list and selection are
            // restored.
            if (state == null)
            {
                GetMenu();
                ListState.SelectedPosition = -1;
            }
            else
            {
                RestoreListState(state);
            }
        }
    }
}
