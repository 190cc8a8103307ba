/*
 * Shows an advert page: each data update copies an image reference and a caption from the bundle
 * into the page state, sets the caption text and starts a coroutine that loads the image. Awake
 * must run first, because it finds the child components the update writes to.
 */
using System;
using Network;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home
{
    public class AdPage : BasePage<AdPageState>
    {
        public const string Path = "/AdPage";

        private RawImage _image;
        private Text _text;
        public const string ImageKey = "adImage";
        public const string TextKey = "adText";

        protected override AdPageState GetPageState()
        {
            return new AdPageState();
        }

        private void Awake()
        {
            base.Awake();
            _image = transform.Find("Image").GetComponent<RawImage>();
            _text = transform.Find("Text").GetComponent<Text>();
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // A null bundle leaves both values null, so the caption becomes empty and no image is
            // loaded.
            String image = bundle?.GetData<String>(ImageKey);
            String name = bundle?.GetData<String>(TextKey);
            PageState.name = name;
            PageState.imageUrl = image;
            _text.text = PageState.name??"";
            // A missing image reference skips loading, so the RawImage keeps whatever texture it
            // already had.
            if (!String.IsNullOrEmpty(PageState.imageUrl))
            {
                StartCoroutine(ImageUtils.SetImage(_image, ImageUtils.GetImageUrl(PageState.imageUrl ?? ""), -1, -1));
            }
        }
    }

    public class AdPageState
    {
        public String name;
        public String imageUrl;
    }
}
