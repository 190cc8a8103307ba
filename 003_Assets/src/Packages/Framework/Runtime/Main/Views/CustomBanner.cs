/*
 * Rotates banner items through two slots: one shows the current item at x 0, and the other waits
 * one view width to the right. An advance plays the left or right clip and loads the next or
 * previous item into the waiting slot. SwitchBanner then swaps the two roles and schedules the
 * next automatic advance. CustomBannerState holds the index for save and restore, and a click
 * reports the current item.
 */
using System.Collections;
using System.Collections.Generic;
using Model.UI;
using Network;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Views
{
    public class CustomBanner : MonoBehaviour
    {
        public AnimationClip animationLeft;
        public AnimationClip animationRight;
        private const string AnimationLeftName = "AnimationLeft";
        private const string AnimationRightName = "AnimationRight";

        public class CustomBannerState
        {
            public int ShowingPage = 0;
        }

        private CustomBannerState _state = new CustomBannerState();

        /// <summary>
        /// Readonly and never null; SetBannerData copies items in, so later changes to the caller's
        /// list don't show here.
        /// </summary>
        private readonly List<CustomBannerData> _dataList = new List<CustomBannerData>();

        /// <summary>
        /// Role pointers over _banner1 and _banner2, exchanged by SwitchBanner; SetBanner tells
        /// them apart by comparing with _banner1.
        /// </summary>
        private Transform _showingBanner;
        private Transform _hideBanner;

        private Transform _banner1;
        private Transform _banner2;

        private RawImage _bannerImage1;
        private RawImage _bannerImage2;
        private Text _bannerText1;
        private Text _bannerText2;
        private ContentFlag _bannerFlag1;
        private ContentFlag _bannerFlag2;

        private Indicator _indicator;
        private Animation _animation;
        private CallBack<CustomBannerData> _onItemClickCallBack;
        private IEnumerator _autoTask;
        private float _width;

        private void Awake()
        {
            _animation = GetComponent<Animation>();
            _showingBanner = _banner1 = transform.Find("Banner1");
            _hideBanner = _banner2 = transform.Find("Banner2");
            _bannerImage1 = _banner1.Find("Mask/RawImage").GetComponent<RawImage>();
            _bannerText1 = _banner1.Find("Mask/Text").GetComponent<Text>();
            _bannerFlag1 = _banner1.Find("Mask/Flag").GetComponent<ContentFlag>();
            _bannerImage2 = _banner2.Find("Mask/RawImage").GetComponent<RawImage>();
            _bannerText2 = _banner2.Find("Mask/Text").GetComponent<Text>();
            _bannerFlag2 = _banner2.Find("Mask/Flag").GetComponent<ContentFlag>();
            _indicator = transform.Find("Indicator").GetComponent<Indicator>();
            _state = new CustomBannerState();
            var button = GetComponent<Button>();
            // Drops runtime listeners before adding the handler; the bounds check makes clicks on
            // an empty banner do nothing.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (_state.ShowingPage < _dataList.Count)
                {
                    _onItemClickCallBack?.Invoke(_dataList[_state.ShowingPage]);
                }
            });
            _width = global::Utils.ViewUtils.GetViewWidth(transform);
        }

        private void Start()
        {
            AudioSourceCommon.AttachPointEnterAudio(transform);
        }

        /// <summary>
        /// Waits once and advances once; the following wait is scheduled by SwitchBanner.
        /// </summary>
        private IEnumerator AutoNextBanner(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            SwitchNextBanner();
        }

        private void SwitchNextBanner()
        {
            _animation.AddClip(animationLeft, AnimationLeftName);
            animationLeft.legacy = true;
            _animation.clip = animationLeft;
            _animation.Play();
            PrepareBannerData(true);
        }

        public void SwitchPreviousBanner()
        {
            animationRight.legacy = true;
            _animation.clip = animationRight;
            _animation.AddClip(animationRight, AnimationRightName);
            _animation.Play();
            PrepareBannerData(false);
        }

        private void OnEnable()
        {
            // For example, with a width of 800 the showing slot sits at x 0 and the waiting one at
            // x 800.
            _showingBanner.localPosition = new Vector3(0, 0, 0);
            _hideBanner.localPosition = new Vector3(_width, 0, 0);
        }


        private void PrepareBannerData(bool leftFlag)
        {
            if ((_dataList?.Count ?? 0) == 0)
            {
                return;
            }
            
            // The index wraps: with 3 items, forward from 2 gives 0 and back from 0 gives 2.
            // ShowingPage changes before the slide ends, so a click during the animation reports
            // the incoming item.
            var id = _state.ShowingPage;
            if (leftFlag)
            {
                id++;
                if (id >= _dataList.Count)
                {
                    id = 0;
                }
            }
            else
            {
                id--;
                if (id < 0)
                {
                    id = _dataList.Count - 1;
                }
            }
            _state.ShowingPage = id;
            var bean = _dataList[id];
            SetBanner(_hideBanner, bean);
        }

        private void SetBanner(Transform banner, CustomBannerData data)
        {
            RawImage image;
            Text text;
            ContentFlag flag;
            // Picks the slot's widgets; a null item resets the image, empties the text and hides
            // the flag.
            if (banner == _banner1)
            {
                image = _bannerImage1;
                text = _bannerText1;
                flag = _bannerFlag1;
            }
            else
            {
                image = _bannerImage2;
                text = _bannerText2;
                flag = _bannerFlag2;
            }

            if (data != null)
            {
                if (data.ImageUrl != null)
                {
                    StartCoroutine(ImageUtils.SetImage(image, data.ImageUrl));
                }
                else
                {
                    ImageUtils.SetDefaultImg(image);
                }

                text.text = data.Title;
                flag.gameObject.SetActive(true);
                flag.setFlagByRecommendItem(data.channelResource);
                // Follows ShowingPage rather than the slot, so it marks the current index even
                // when the waiting slot is filled.
                _indicator.SetSelectedItem(_state.ShowingPage);
            }
            else
            {
                ImageUtils.SetDefaultImg(image);
                text.text = null;
                flag.gameObject.SetActive(false);
            }
        }

        private void SwitchBanner()
        {
            // Names are swapped with the references, so clip curves that address a child by name
            // reach whichever object now holds that role.
            var name = _showingBanner.name;
            _showingBanner.name = _hideBanner.name;
            _hideBanner.name = name;
            var temp = _showingBanner;
            _showingBanner = _hideBanner;
            _hideBanner = temp;
            var time = _dataList[_state.ShowingPage].ShowingTime;
            StartAutoNextBanner(time);
        }

        private void StartAutoNextBanner(float? time)
        {
            // Stopping the pending coroutine keeps a single timer. A null time means 3 seconds and
            // a non-positive one means 5; for example, 4.5 stays 4.5.
            if (_autoTask != null)
            {
                StopCoroutine(_autoTask);
            }

#pragma warning disable CS0162
            var seconds = time ?? 3;
            if (seconds <= 0)
            {
                seconds = 5;
            }
#pragma warning restore CS0162
            _autoTask = AutoNextBanner(seconds);
            StartCoroutine(_autoTask);
        }

        public CustomBannerState GetBannerState()
        {
            return _state;
        }

        public void RestoreBannerState(CustomBannerState state)
        {
            // Keeps the caller's object itself, so later index changes show through it.
            _state = state;
        }

        public void SetBannerData(List<CustomBannerData> list, bool resetShowing = true)
        {
            // Null or empty input leaves the list empty. A kept index past the end falls back to
            // 0; for example, index 5 with 3 items shows item 0.
            _dataList.Clear();
            if (list != null && list.Count != 0)
            {
                _dataList.AddRange(list);
            }

            if (resetShowing)
            {
                _state.ShowingPage = 0;
            }

            if (_state.ShowingPage >= _dataList.Count)
            {
                _state.ShowingPage = 0;
            }

            _indicator?.InitItems(_dataList.Count);
            // With items, it fills the showing slot and starts the timer; with none, it stops any
            // pending advance and clears the slot.
            if (_dataList.Count > 0)
            {
                var bean = _dataList[_state.ShowingPage];
                SetBanner(_showingBanner, bean);
                if (_dataList.Count > 0)
                {
                    var time = _dataList[_state.ShowingPage].ShowingTime;
                    StartAutoNextBanner(time);
                }
            }
            else
            {
                if (_autoTask != null)
                {
                    StopCoroutine(_autoTask);
                }

                SetBanner(_showingBanner, null);
            }
        }

        /// <summary>
        /// Flags, index and timer are left unchanged.
        /// </summary>
        public void ResetUi(bool defaultFlag)
        {
            if (defaultFlag)
            {
                ImageUtils.SetDefaultImg(_bannerImage1);
                ImageUtils.SetDefaultImg(_bannerImage2);
            }
            else
            {
                _bannerImage1.texture = null;
                _bannerImage2.texture = null;
            }

            _bannerText1.text = "";
            _bannerText2.text = "";
        }

        public void SetOnItemClickCallBack(CallBack<CustomBannerData> callBack)
        {
            _onItemClickCallBack = callBack;
        }
    }
}
