/*
 * Builds the home menu from a list of CommonResourceData, one HomeMenuItem prefab instance per
 * entry, and tracks which entry is selected. Items are stored by id in a dictionary, with a
 * parallel key list keeping insertion order. InitMenu rebuilds everything, and SetOnItemClick
 * hands one callback to current and future items. SetMenuSelected moves the selection, and
 * TriggerSelectedMenu fires the selected item's callback or the first item's.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Network;
using UnityEngine;

namespace UI.Main.Home.Views
{
    public class HomeMenuList : MonoBehaviour
    {
        //begin 预设
        public GameObject menuItemPre;
        //end 预设

        //begin 成员变量
        private readonly Dictionary<string, HomeMenuItem> _menuDictionary = new Dictionary<string, HomeMenuItem>();
        /// <summary>
        /// Keeps ids in the order they were added, which a Dictionary does not guarantee;
        /// TriggerSelectedMenu uses it to find the first item.
        /// </summary>
        private readonly List<string> _keyList = new List<string>();
        /// <summary>
        /// Stored so that items created by a later InitMenu get the same callback, whichever of the
        /// two calls comes first.
        /// </summary>
        private CallBack<CommonResourceData> _onItemClick;


        private string _selectedKey;
        //end 成员变量

       
        //begin 回调
        /// <summary>
        /// 设置菜单点击回调
        /// </summary>
        /// <param name="onItemClick"></param>
        public void SetOnItemClick(CallBack<CommonResourceData> onItemClick)
        {
            _onItemClick = onItemClick;
            foreach (var menuItem in _menuDictionary.Values)
            {
                menuItem.SetOnItemClick(onItemClick);
            }
        }
        //end 回调
        
        //begin 成员方法
        
        /// <summary>
        /// 获取当前选中的菜单id
        /// </summary>
        /// <returns></returns>
        public string GetSelectedKey()
        {
            return _selectedKey;
        }

        /// <summary>
        /// 设置菜单列表数据
        /// </summary>
        /// <param name="dataList"></param>
        public void InitMenu(List<CommonResourceData> dataList)
        {
            // Iterates the key list rather than the dictionary, so removing entries inside the
            // loop is allowed; each old item is detached before DestroyImmediate.
            foreach (var key in _keyList)
            {
                var com = _menuDictionary[key];
                _menuDictionary.Remove(key);
                com.transform.SetParent(null);
                DestroyImmediate(com.gameObject);
            }
            _keyList.Clear();
            _menuDictionary.Clear();

            // A null list just leaves the menu empty. _selectedKey is not reset here;
            // SetMenuSelected and TriggerSelectedMenu check it against the new dictionary.
            if (dataList != null)
            {
                foreach (var commonResourceData in dataList)
                {
                    var key = commonResourceData.id;
                    var menuItem = Instantiate(menuItemPre).GetComponent<HomeMenuItem>();
                    menuItem.SetOnItemClick(_onItemClick);
                    _menuDictionary[key] = menuItem;
                    _keyList.Add(key);
                    menuItem.InitMenuItem(commonResourceData);
                    // worldPositionStays false keeps the prefab's local layout under this parent.
                    menuItem.transform.SetParent(transform, false);
                }
            }
        }

        /// <summary>
        /// 设置被选中的菜单
        /// </summary>
        /// <param name="selectedId"></param>
        public bool SetMenuSelected(string selectedId)
        {
            HomeMenuItem selectedItem = null;
            var oldId = _selectedKey;

            if (_selectedKey != null && _menuDictionary.ContainsKey(_selectedKey))
            {
                selectedItem = _menuDictionary[_selectedKey];
            }

            if (selectedItem != null)
            {
                selectedItem.Selected = false;
            }

            if (selectedId != null && _menuDictionary.ContainsKey(selectedId))
            {
                selectedItem = _menuDictionary[selectedId];
                _selectedKey = selectedId;
            }
            else
            {
                selectedItem = null;
                _selectedKey = null;
            }

            if (selectedItem != null)
            {
                selectedItem.Selected = true;
            }

            // True when the selection changed or selectedId is null: with "a" selected, "a"
            // returns false and "b" true, and an id not in the menu clears the selection and
            // returns true.
            return selectedId == null || !string.Equals(oldId, selectedId);
        }

        /// <summary>
        /// 触发选中状态的菜单
        /// </summary>
        public void TriggerSelectedMenu()
        {
            HomeMenuItem selectedItem = null;
            if (_selectedKey != null && _menuDictionary.ContainsKey(_selectedKey))
            {
                selectedItem = _menuDictionary[_selectedKey];
            }

            // With no valid selection, the first item in key order is triggered; the selection
            // itself is left unchanged.
            if (selectedItem == null && _menuDictionary.Count > 0)
            {
                selectedItem = _menuDictionary[_keyList.First()];
            }

            if (selectedItem != null)
            {
                selectedItem.TriggerMenu();
            }
        }

        public bool ContainsKey(string key)
        {
            return _menuDictionary.ContainsKey(key);
        }
        //end 成员方法
    }
}
