/*
 * Displays one search result as a list cell. Awake resolves the child views once by fixed
 * hierarchy paths. UpdateUi starts a coroutine that sets the animator's Normal parameter, writes
 * the title and downloads the cover into the raw image, choosing cover_id first and
 * vertical_cover_id as the fallback. RecycleItem clears the texture so a pooled cell shows no old
 * cover. Awake must have run before UpdateUi or RecycleItem, because both use the fields it fills.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using TMPro;
using UI.VideoList.NewList;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Image;
using Video;

namespace UI.Main.Views
{
    public class SearchContentsItem : MonoBehaviour
    {
        /// <summary>
        /// Hashed once so each SetBool call uses the integer id instead of hashing the parameter
        /// name again.
        /// </summary>
        private static readonly int Normal = Animator.StringToHash("Normal");
        private Text _title;
        private RawImage _icon;
        private LiveItemFlag _liveFlag;
        private GameObject _appFlagObject;
        private Transform _videoFlag;
        private Image _videoBgImg;
        private Text _videoFlagText;
        private Transform _videoFlagIcon;
        private float _flagIconWidth;
        private Animator _animator;
        private RawImage _vipIcon;
        private Transform _gameFlag;
        private Transform _game3Dof;
        private Transform _game6Dof;

        private void Awake()
        {
            // Every path here is fixed, so renaming or moving a child in the prefab makes Find
            // return null and the GetComponent call throw.
            _title = transform.Find("Mask/Mask/Title").GetComponent<Text>();
            _icon = transform.Find("Mask/RawImage").GetComponent<RawImage>();
            _liveFlag = transform.Find("Mask/LiveFlag").GetComponent<LiveItemFlag>();
            _appFlagObject = transform.Find("Mask/AppFlag").gameObject;
            _videoFlag = transform.Find("Mask/VideoFlag");
            _videoBgImg = _videoFlag.Find("Image").GetComponent<Image>();
            _videoFlagText = _videoFlag.Find("Image/Text").GetComponent<Text>();
            _videoFlagIcon = _videoFlag.Find("Image/Icon");
            _flagIconWidth = _videoFlagIcon.GetViewWidth();
            _vipIcon = transform.Find("vipIcon").GetComponent<RawImage>();
            _gameFlag = transform.Find("Mask/GameFlag");
            _game3Dof = _gameFlag.Find("3DOF");
            _game6Dof = _gameFlag.Find("6DOF");
            _animator = GetComponent<Animator>();
        }

        public void UpdateUi(Model.Response.GetSearchListResponse.SearchItem bean)
        {
            StartCoroutine(InitItemViewData(bean));
        }

        public void RecycleItem()
        {
            _icon.texture = null;
        }

        private IEnumerator InitItemViewData(Model.Response.GetSearchListResponse.SearchItem bean)
        {
            // The Normal parameter is set to true on every bind, because cells are reused across
            // results.
            _animator.SetBool(Normal, true);
            _title.text = bean?.name ?? "";
            var url = ImageUtils.GetImageUrl(getCoverId(bean));
            // Clears the previous texture before the download starts, so a reused cell does not
            // show the last item's cover while the new one loads.
            _icon.texture = null;
            StartCoroutine(ImageUtils.SetImage(_icon,url));
            yield return null;
        }

        private string getCoverId(Model.Response.GetSearchListResponse.SearchItem bean)
        {
            // Example: cover_id "" and vertical_cover_id "v1" give "v1". A null bean, or both ids
            // empty, gives "".
            if (string.IsNullOrEmpty(bean?.cover_id))
            {
                if (!string.IsNullOrEmpty(bean?.vertical_cover_id))
                {
                    return bean.vertical_cover_id;
                }
            }
            return bean?.cover_id ?? "";
        }

        private bool IsHdResolutionRatio(string resolutionRatio)
        {
            // Accepts values such as "8K" or "16K": the trailing K is stripped and the number must
            // be at least 8. "4K" gives false, and a prefix that int.Parse rejects, such as "xK",
            // is caught and also gives false.
            if (resolutionRatio.EndsWith("K"))
            {
                var num = resolutionRatio.Substring(0,resolutionRatio.Length - 1);
                try
                {
                    var intNum = int.Parse(num);
                    return intNum >= 8;
                }
                catch
                {
                    // ignored
                }
            }
            return false;
        }

        private static string GetVideoTypeString(int? type)
        {
            // Maps a numeric video type to a display label, and some codes share one label (2 and
            // 3 both give "3D"). Null, or any code outside 0 to 8, gives an empty string.
            if (type==null)
            {
                return "";
            }
            switch (type)
            {
                case 0:
                    return "2D·360°";
                case 1:
                    return "2D";
                case 2:
                case 3:
                    return "3D";
                case 4:
                    return "2D·180°";
                case 5:
                case 6:
                    return "3D·180°";
                case 7:
                case 8:
                    return "3D·360°";
            }
            return "";
        }
    }
}
