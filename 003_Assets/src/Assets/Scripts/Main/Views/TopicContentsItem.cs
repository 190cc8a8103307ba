/*
 * Displays one topic content cell and allows it to be bound while inactive. UpdateUi always stores
 * the item in data, but starts loading only when the object is active in the hierarchy, and
 * OnEnable rebinds the stored item later. Loading sets the content flag and shows a default image
 * for one frame, then applies the title and font sizes, refreshes the rounded graphics and
 * downloads the cover. The owner sets TitleSize and VerticalFlag before UpdateUi, and they decide
 * the font size and which cover id is used.
 */
using System.Collections;
using LitJson;
using Model.Response;
using Utils;
using Utils.Image;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class TopicContentsItem : MonoBehaviour
    {
        private ContentFlag _flag;
        private Text _title;
        private RoundRawImage _icon;
        
        /// <summary>
        /// Zero or a negative value means unset, and loading then replaces it with 28.
        /// </summary>
        public int TitleSize { get; set; }

        public bool VerticalFlag { get; set; }
        private RoundImage _titleMask;
        private RoundImage _normalBg;
        public Text pmdText;
        private void Awake()
        {
            _title = transform.Find("Mask/Mask/Title").GetComponent<Text>();
            _icon = transform.Find("Mask/RawImage").GetComponent<RoundRawImage>();
            _flag = transform.Find("Mask/Flag").GetComponent<ContentFlag>();
            _titleMask = transform.Find("Mask/Mask/titleBg").GetComponent<RoundImage>();
            // pmdText is public but is also looked up here, so Awake overwrites any value assigned
            // in the inspector.
            pmdText = transform.Find("PmdText/TextLong").GetComponent<Text>();
            _normalBg = transform.Find("Mask/Mask/NormalBg").GetComponent<RoundImage>();
            transform.AttachPointEnterAudio();
        }

        public GetTopicContentsListResponse.TopicItem data;

        public void UpdateUi(GetTopicContentsListResponse.TopicItem bean)
        {
          
            data = bean;
            // Unity cannot start a coroutine on an inactive object, so binding stops here and
            // OnEnable repeats it with the stored data.
            if(!gameObject.activeInHierarchy)
            {
                return;
            }
             StartCoroutine(InitItemViewData(bean));
        }

        public void RecycleItem()
        {
            _icon.texture = null;
        }

        private IEnumerator InitItemViewData(GetTopicContentsListResponse.TopicItem bean)
        {
            _flag.setFlagByTopicItem(bean);
            //先加载默认图片
            ImageUtils.SetDefaultImg(_icon, true);
            yield return null;
            // The default image stays for one frame before the title and the real cover are
            // applied.
            _title.text = bean?.name??"";

            //如果外面没有指定fontSize，则使用默认值.
            if (TitleSize <= 0)
            {
                // The default is written back to the property, so later binds of this cell keep 28
                // as well.
                TitleSize = 28;
            }
            _title.fontSize = TitleSize;
            pmdText.fontSize = TitleSize;
            var url = ImageUtils.GetImageUrl(GetCoverId(bean));
            // Clears the texture and refreshes the three rounded graphics before the download
            // starts.
            _icon.texture = null;
            _icon.Refresh();
            _titleMask.Refresh();
            _normalBg.Refresh();
            var loadImage= ImageUtils.SetImage(_icon, url);
            StartCoroutine(loadImage);
        }

        private string GetCoverId(GetTopicContentsListResponse.TopicItem bean)
        {
            //竖版内容
            if (VerticalFlag)
            {
                if (!string.IsNullOrEmpty(bean?.vertical_cover_id))
                {
                    return bean.vertical_cover_id;
                }
            }

            if (string.IsNullOrEmpty(bean?.cover_id))
            {
                if (!string.IsNullOrEmpty(bean?.vertical_cover_id))
                {
                    return bean.vertical_cover_id;
                }
            }
            return bean?.cover_id??"";
        }

        /// <summary>
        /// 设置透明度
        /// </summary>
        public void SetAlpha(float alpha)
        {
            // Only the alpha channel changes, and each color's RGB is kept.
            var color = _title.color;
            color = new Color(color.r, color.g, color.b, alpha);
            _title.color = color;
     
            var iconColor = _icon.color;
            iconColor = new Color(iconColor.r, iconColor.g, iconColor.b, alpha);
            _icon.color = iconColor;
            // Below 0.8 alpha the flag is hidden and at 0.8 or more it is shown, so a fading cell
            // drops its flag before the title and icon become fully transparent.
            if (alpha < 0.8)
            {
                _flag.gameObject.SetActive(false);
            }
            else
            {
                _flag.gameObject.SetActive(true);
            }
        }


        private void OnEnable()
        {
         
            // Rebinding on reactivation completes any bind that UpdateUi skipped while the object
            // was inactive.
            if (data!=null)
            {
                UpdateUi(data);
            }
        }
        
    }
}
