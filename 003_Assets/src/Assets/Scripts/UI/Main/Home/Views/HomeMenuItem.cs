/*
 * One entry of the home menu: an icon button plus a label, bound to a CommonResourceData.
 * InitMenuItem fills both from the data and keeps it. A button click and TriggerMenu both pass
 * that data to the callback set through SetOnItemClick.
 */
using Model;
using Network;
using Utils.Image;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Views
{
    public class HomeMenuItem : MonoBehaviour
    {
        public Texture defaultIcon;
        private Text _text;
        private Button _button;
        private RawImage _icon;

        private CommonResourceData _menuData;
        //点击菜单回调
        private CallBack<CommonResourceData> _onItemClick;

        private void Awake()
        {
            _text = transform.Find("Text").GetComponent<Text>();
            _button = transform.Find("Button").GetComponent<Button>();
            _icon = _button.transform.Find("Image").GetComponent<RawImage>();
            _button.onClick.AddListener(() =>
            {
                _onItemClick?.Invoke(_menuData);
            });
        }


        public void InitMenuItem(CommonResourceData data)
        {
            var url = data.image;
            if (!url.StartsWith("resource://"))
            {
                url = ImageUtils.GetImageUrl(url);
            }

            ImageUtils.LoadImage(_icon, url, -1, -1, defaultIcon, false);
            _text.text = data.name ?? "";

            _menuData = data;
        }

        /// <summary>
        /// 设置点击菜单回调
        /// </summary>
        /// <param name="onItemClick"></param>
        public void SetOnItemClick(CallBack<CommonResourceData> onItemClick)
        {
            _onItemClick = onItemClick;
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        public bool Selected
        {
            // A selected item becomes non-interactable, so its button cannot be clicked while
            // selected; TriggerMenu still invokes the callback.
            set => _button.interactable = !value;
        }

        /// <summary>
        /// 触发菜单点击事件
        /// </summary>
        public void TriggerMenu()
        {
            _onItemClick?.Invoke(_menuData);
        }
    }
}
