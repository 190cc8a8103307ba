/*
 * Shows a short list of recommended videos in either a horizontal or a vertical layout. Awake
 * finds both child panels and their lists and forwards item clicks from either list to
 * OnItemClickCallBack. RefreshData clears the active list, then fetches recommendations for a
 * topic id. It picks the layout from VideoInfo.isVertical, or from the response when that value is
 * -1, and fills the chosen list with at most three or four items. Awake must have run first,
 * because the panels and lists are looked up there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model.Response;
using Network;
using UI.Player.New.View;
using UnityEngine;
using Utils;
using Utils.Image;

namespace UI.Player.New
{
    public class RecommendPanel : MonoBehaviour
    {
        private const int MaxHorizontalCount = 3;
        
        private const int MaxVerticalCount = 4;
        
        private Transform _horizontalPanel;
        private Transform _verticalPanel;

        private RecommendVideoList _horizontalList;
        private RecommendVideoList _verticalList;

        private RecommendVideoList _currentList;

        private bool _verticalFlag;

        public CallBack<GetTopicContentsListResponse.TopicItem> OnItemClickCallBack { get; set; }

        private void Awake()
        {
            _horizontalPanel = transform.Find("RecommendH");
            _verticalPanel = transform.Find("RecommendV");

            _horizontalList = _horizontalPanel.Find("List").GetComponent<RecommendVideoList>();
            _verticalList = _verticalPanel.Find("List").GetComponent<RecommendVideoList>();

            _horizontalList.SetOnItemClick(s1 => { OnItemClickCallBack?.Invoke(s1); });
            _verticalList.SetOnItemClick(s1 => { OnItemClickCallBack?.Invoke(s1); });
        }

        /// <summary>
        /// Shows exactly one panel and points _currentList at that panel's list; until this is
        /// first set, _currentList stays null.
        /// </summary>
        private bool Model
        {
            set
            {
                _verticalFlag = value;
                _horizontalPanel.gameObject.SetActive(!_verticalFlag);
                _verticalPanel.gameObject.SetActive(_verticalFlag);
                _currentList = _verticalFlag ? _verticalList : _horizontalList;
            }
        }

        /// <summary>
        /// 是否竖视频播放
        /// </summary>
        /// <param name="value">推荐接口需要的 topicId</param>
        /// <param name="detailVertical">视频详情接口返回的是否是竖屏视频</param>
        public IEnumerator RefreshData(string value, bool detailVertical)
        {
            // Waits one frame before doing anything.
            yield return null;

            if (_currentList != null)
            {
                _currentList.RemoveAllItem();
            }

            // An empty topic id leaves the list cleared and sends no request.
            if (string.IsNullOrEmpty(value))
            {
                yield break;
            }

            // 1 means vertical and -1 means unknown, to be settled from the response; any other
            // value gives the horizontal layout.
            var isVertical = VideoInfo.isVertical;
            if (isVertical != -1)
            {
                Model = isVertical == 1;
            }

            // Runs the request on ImageRecycler's coroutine host, so the response is handled after
            // this coroutine has already finished.
            ImageRecycler.GetInstance().StartCoroutine(
                NetworkHelper.SendHttpGetRequest<GetTopicContentsRcmdListResponse>(
                    UrlConstants.GetTopicRecommendContentsUrl(value),
                    response =>
                    {
                        var first = response?.body?.FirstOrDefault();
                        if (isVertical == -1)
                        {
                            // display_type 2 forces vertical, and -1 defers to the detail flag;
                            // any other value stays horizontal.
                            if (first?.display_type is 2)
                            {
                                isVertical = 1;
                            }

                            if (first?.display_type is -1 && detailVertical)
                            {
                                isVertical = 1;
                            }

                            Model = isVertical == 1;
                        }

                        // Missing or empty contents leave the list cleared.
                        if ((first?.contents?.Count ?? 0) > 0)
                        {
                            var tops = first.contents;
                            // For example, 10 items in the vertical layout show 4, while 2 items
                            // in the horizontal layout show 2.
                            var count = _verticalFlag ? MaxVerticalCount : MaxHorizontalCount;
                            if (count > tops.Count)
                            {
                                count = tops.Count;
                            }

                            var list = new List<GetTopicContentsListResponse.TopicItem>();
                            for (var i = 0; i < count; i++)
                            {
                                list.Add(tops[i]);
                            }

                            _currentList.SetListData(list);
                        }
                    },
                    string.Empty, hint => { },
                    false,
                    true));
        }
    }
}
