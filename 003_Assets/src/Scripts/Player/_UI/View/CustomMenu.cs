/*
 * Builds a vertical menu of prefab instances from a data list, sizes its container to fit them,
 * and tracks one selected item. InitMenu destroys the previous items, creates one per entry keyed
 * by list index in Map, has the subclass fill each one, and wires any Button to OnItemSelected.
 * _selectPosition survives rebuilds, so the same index starts selected again.
 */
using System.Collections.Generic;
using Network;
using UI.Share;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace UI.Player.New.View
{
    public abstract class CustomMenu<T> : MonoBehaviour
    {
        public GameObject menuPre;

        public void SetItemClickCallBack(CallBack<T> onItemClickCallBack)
        {
            this._onItemClickCallBack = onItemClickCallBack;
        }

        // 被选中的项
        private int _selectPosition;

        // 数据列表
        private List<T> _dataList;
        protected readonly Dictionary<int, GameObject> Map = new Dictionary<int, GameObject>();
        private CallBack<T> _onItemClickCallBack;

        protected abstract void InitItem(T data, GameObject menu, bool selected);
        protected abstract void InitItemSelection(GameObject menu, bool selected);

        protected void InitMenu(List<T> list)
        {
            ReleaseAll();
            _dataList = list;
            int index = 0;
            // Height sums every item's height while width keeps the widest, e.g. items 40 and 60
            // tall, 100 and 120 wide give 100 by 120 before padding.
            float sizeHeight = 0, widthMax = 0;
            foreach (var data in _dataList)
            {
                GameObject menu = Instantiate(menuPre, transform, false);
                menu.name = $"item{index}";
                Map.Add(index, menu);
                InitItem(data, menu, index == _selectPosition);
                var rect = menu.GetComponent<RectTransform>().rect;
                float width = rect.width;
                float height = rect.height;
                sizeHeight += height;
                if (width > widthMax)
                {
                    widthMax = width;
                }

                var button = menu.GetComponent<Button>();
                // A per-iteration copy is needed because index is declared outside the loop, so a
                // captured index would read its final value in every listener.
                int i1 = index;
                if (button != null)
                {
                    button.onClick.AddListener(() => { OnItemSelected(i1); });
                }

                index += 1;
            }

            // A VerticalLayoutGroup must be on this object; only its top and bottom padding are
            // added, so the width gets no horizontal padding.
            var verticalLayoutGroup = transform.GetComponent<VerticalLayoutGroup>();
            var padding = verticalLayoutGroup.padding;
            sizeHeight += padding.top;
            sizeHeight += padding.bottom;
            InitMenuSize(widthMax, sizeHeight);
        }

        // 释放所有对象
        private void ReleaseAll()
        {
            foreach (KeyValuePair<int, GameObject> kv in Map)
            {
                Destroy(kv.Value);
            }

            Map.Clear();
            _dataList = null;
        }

        // 重置菜单容器的大小
        protected virtual void InitMenuSize(float width, float height)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }

        /// <summary>
        /// The index must be a key in Map or Map[index] throws; pass callbackFlag false to move the
        /// highlight without invoking the callback.
        /// </summary>
        protected void OnItemSelected(int index, bool callbackFlag = true)
        {
            // 切换已选中的对象
            GameObject menu;
            // TryGetValue handles a stored position that has no item, such as after a rebuild with
            // fewer entries.
            if (Map.TryGetValue(_selectPosition, out menu))
            {
                InitItemSelection(menu, false);
            }
            _selectPosition = index;
            menu = Map[index];
            InitItemSelection(menu, true);
            // 调用回调函数
            if (callbackFlag)
            {
                var data = _dataList[index];
                _onItemClickCallBack?.Invoke(data);
            }
        }
    }
}
