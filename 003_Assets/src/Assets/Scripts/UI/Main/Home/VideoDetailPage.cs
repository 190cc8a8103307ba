/*
 * Shows the detail page for one video. OnPageDataUpdate takes a video id and layout flag from the
 * bundle, and UpdateData fetches the video detail and then the recommended topic contents into
 * VideoDetailPageState. UpdateUi redraws the page from that state. The prefab has two layout
 * variants, the children "Image" and "ImageVertical". Before every redraw, SetNormalOrVertical
 * picks one from FromVertical and rebinds all widget fields and button listeners to that variant's
 * children. The play and collect buttons act on the loaded detail through coroutines and helper
 * classes.
 */
using DG.Tweening;
using Model.Response;
using Network;

using Network.TokenManagers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.VRTemplate;
using UI.Base;


using UI.Dialog.Articles;

using UI.Main.Home.Search;
using UI.Main.Home.Views;

using UI.Main.Utils;
using UI.Scripts.Main.Home.Search;
using UI.Service;

using UI.Service.Download;
using UnityEngine;
using UnityEngine.UI;
using Utils.Data;
using Utils.Image;
using Utils.Transform;
using Random = System.Random;


namespace UI.Main.Home
{
    /// <summary>
    /// The widget fields below are not assigned once. setBind reassigns them each time UpdateUi
    /// runs, so they always point into whichever layout variant is currently active.
    /// </summary>
    public class VideoDetailPage : BasePage<VideoDetailPageState>
    {
        public const string Path = "/VideoDetail";

        /// <summary>
        /// Bundle key that OnPageDataUpdate reads into PageState.VideoId.
        /// </summary>
        public const string KeyVideoId = "videoId";


        //视频信息
        private RawImage _cover1;
        private Text _title;
        private Text _timesText;


        private Text _createTimeText;
        // 视频简介
        private Text _contentText;
        //内容简介
        private Text _brandContentText;
        // 播放按钮
        private Button _playBtn;
        // 收藏按钮
        private Button _collectBtn;

        // 返回按钮
        private Button _backBtn;

        /// <summary>
        /// Content flag widget. The empty-state branch of UpdateUi hides it, and the loaded branch
        /// shows it.
        /// </summary>
        private ContentFlag _flag;
        /// <summary>
        /// A fresh state has a null VideoId, a FromVertical of 0 and no detail until
        /// OnPageDataUpdate and UpdateData fill them.
        /// </summary>
        protected override VideoDetailPageState GetPageState()
        {
            return new VideoDetailPageState();
        }

        void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Loads a fixed id and waits for the detail request before redrawing. UpdateData starts
        /// the recommendation request as a separate coroutine, so this UpdateUi can run before
        /// recommendations arrive.
        /// </summary>
        IEnumerator getTestData()
        {
            PageState.VideoId = "1e612b4d872c81b13498bfca222ebdc0";
            yield return UpdateData();
            UpdateUi();
        }

        bool IsCollected()
        {
            // Comparing with true means any status other than true counts as not collected.
            return PageState.VideoDetail.favorite_status == true;
        }
        /// <summary>
		/// 点击收藏按钮
		/// </summary>
		void OnClickCollect()
        {
            // Nothing happens until both an id and a loaded detail exist, because the request
            // needs VideoDetail.id.
            if (string.IsNullOrEmpty(PageState.VideoId) || PageState.VideoDetail == null)
            {
                return;
            }

            // The current status decides between cancel and collect. The label only changes in the
            // success callbacks, so a failed request leaves it as it was.
            if (IsCollected())
            {
                // 已收藏则取消收藏
                StartCoroutine(UserDataSource.CancelCollect(
                    PageState.VideoDetail.id,
                    1,
                    new CallBack(() =>
                    {
                        // The local status is flipped before the label is recomputed from
                        // IsCollected, so the label shows the new state.
                        PageState.VideoDetail.favorite_status = false;
                        _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
                        // Only the cancel path calls SetResult(1); collecting reports no result.
                        SetResult(1);
                    })
                    , true));
            }
            else
            {
                // 未收藏则收藏
                StartCoroutine(UserDataSource.Collect(
                    PageState.VideoDetail.id,
                    1,
                    new CallBack(() =>
                    {
                        PageState.VideoDetail.favorite_status = true;
                        _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
                    })
                    , true));
            }
        }

        /// <summary>
		/// 点击播放按钮
		/// </summary>
		void OnClickPlay()
        {
            if (PageState.VideoId == null || PageState.VideoDetail == null)
            {
                return;
            }

            // When AuthUtils reports a missing entitlement for the video's packages, a dialog is
            // shown and playback does not start.
            if (AuthUtils.CheckNoVipPermission( PageState?.VideoDetail?.packages))
            {
                UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(PageState.VideoDetail.title,PageState?.VideoDetail?.packages),"知道了");
                return;
            }

            TokenManager.SetRefreshFlag(false);

            // Hands the detail and the layout flag to VrResourcesUtils, which handles the actual
            // playback.
            VrResourcesUtils.OnVideoClick(PageState.VideoDetail, PageState.FromVertical);
        }

        string getNoVipInfo()
        {
            string p = "";
            // maxCount is the message length with no package names inserted, and contentCount
            // starts there. For example, if that length is 40 and the names are 50, 30 and 10
            // characters long: 40+50=90 and 90+30=120 both pass, 120+10=130 exceeds 125, so the
            // loop stops and "等" is appended. Quotes and separators are not counted.
            int maxCount = $"“{PageState.VideoDetail.title}”是权益内容，当前用户未开通相关权益，请开通后观看".Length;
            int contentCount = maxCount;
            foreach (var package in PageState?.VideoDetail?.packages)
            {
                
                if (contentCount + package.name.Length > 125)
                {
                    if (contentCount > maxCount)
                    {
                        p = p + "等";
                    }
                    break;
                }
                contentCount += package.name.Length;
                if (!p.EndsWith(""))
                {
                    p += "、";
                }
                p = p +"“" +package.name + "”";
            }
            return $"“{PageState.VideoDetail.title}”是{p}权益内容，当前用户未开通相关权益，请开通后观看";
        }

        /// <summary>
        /// A saved state is redrawn as is, without any network requests. Otherwise the page starts
        /// empty and fetches its data.
        /// </summary>
        public override void OnPageStart(VideoDetailPageState savedState)
        {
            if (savedState != null)
            {
                // 如果有保存的状态信息，则使用保存的状态信息
                PageState = savedState;
                UpdateUi();
            }
            else
            {
                // Clearing the detail makes UpdateUi show the placeholder instead of a previous
                // video's data while the request runs.
                PageState.VideoDetail = null;
                UpdateUi();
                StartCoroutine(UpdateData());
                // The view report runs alongside the detail fetch and does not wait for it.
                StartCoroutine(ReportUserViews());
            }
        }

        IEnumerator ReportUserViews()
        {
            yield return UserViewDataSource.PostUserViews(PageState.VideoId, Network.DataType.video);
        }


        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            if (bundle != null)
            {
                PageState.VideoId = bundle.GetData<string>(KeyVideoId);
                // A value of -1 lets UpdateData choose the layout from the recommendation
                // response. A value of 1 forces the vertical layout.
                PageState.FromVertical = bundle.GetData<int>("FromVertical");
               
            }
        }

        /// <summary>
		/// 更新视频详情数据
		/// </summary>
		IEnumerator UpdateData()
        {
            // Without an id nothing is fetched, and the page keeps its placeholder.
            if (PageState.VideoId == null)
            {
                yield break;
            }
            var trans = transform;
            var transImage = trans.Find("Image");
            var transImageVertical = trans.Find("ImageVertical");
            // Both layout variants stay hidden during loading. SetNormalOrVertical, called from
            // UpdateUi, reactivates exactly one of them.
            transImage.gameObject.SetActive(false);
            transImageVertical.gameObject.SetActive(false);
            
            var url = "https://vr-portal.example/customer-consumer/v1/m/home/videos/" + PageState.VideoId;
           
      
            yield return null;
            // The loading indicator is stopped only in the inner success callback or in one of the
            // two error callbacks.
            UiElementManager.StartLoading();
            yield return NetworkHelper.SendHttpGetRequest<GetVideoDetailResult>(url,
                (detail) =>
                {
                    // The first element of the response body becomes the detail. A null response
                    // or body leaves the detail null.
                    PageState.VideoDetail = detail?.body?[0];
                  
                    // The recommendation request starts inside the detail callback, so the detail
                    // is present when the layout is decided below.
                    var urlVesions = UrlConstants.GetTopicRecommendContentsUrl(PageState.VideoId);
                    StartCoroutine(NetworkHelper.SendHttpGetRequest<GetTopicContentsRcmdListResponse>(
                        urlVesions,
                        (response) => {
                            // The layout is resolved only while it is still undecided.
                            // display_type 2 selects vertical. display_type -1 selects vertical
                            // only when the video has a vertical cover but no mobile cover.
                            // Otherwise the value stays -1, which every check treats as the normal
                            // layout.
                            if ((PageState.FromVertical == -1))
                            {
                               if (response != null && (response.body?.FirstOrDefault()?.display_type == 2))
                                {
                                    PageState.FromVertical = 1;
                                }

                                if (response != null && (response.body?.FirstOrDefault()?.display_type == -1))
                                {
                                    //首先考虑mobile图片，如果没有mobile图片，则考虑用satelite图片
                                    if (string.IsNullOrEmpty(PageState.VideoDetail?.mobile_cover_id) && !string.IsNullOrEmpty(PageState.VideoDetail.vertical_cover_id))
                                    {
                                        PageState.FromVertical = 1;
                                    }
                                }
                            }

                            // Recommendations are stored only when the first body entry has
                            // contents. Otherwise RcmdList keeps its previous value.
                            if (response?.body?.FirstOrDefault()?.contents?.Count > 0)
                            {
                                var body = response.body[0].contents;
                                PageState.RcmdList = body;
                            }
                            UpdateUi();
                            UiElementManager.StopLoading();
                        },
                        "获取专题推荐错误",
                        (string errorHint) =>
                        {
                            UiElementManager.Toast(errorHint);
                            // Any failure shows a toast and leaves the page through the back
                            // event.
                            BaseScene.BackEvent();
                            UiElementManager.StopLoading();
                        },
                        false,
                        true));
                },
                "获取视频详情错误",
                (string errorHint) =>
                {
                    UiElementManager.Toast(errorHint);
                    BaseScene.BackEvent();
                    UiElementManager.StopLoading();
                },
                false,
                true
            );
        }


        /// <summary>
		/// 更新界面
		/// </summary>
		void UpdateUi()
        {
            // The widgets must be bound to the visible variant before any text or image is
            // written.
            SetNormalOrVertical();
            // Without a detail, the page shows a default cover, a zero count and empty texts, and
            // the recommendation slots are not touched.
            if (PageState.VideoDetail == null)
            {
                // 如果没有视频，则将封面图设置为默认图
                ImageUtils.SetDefaultImg(_cover1, keepRatio: true);

                // 数据为空

                _title.text = "";
                _timesText.text = "0次";
                _createTimeText.text = "";
                _brandContentText.text = "";
                _flag.gameObject.SetActive(false);
                return;
            }
            var url = ImageUtils.GetImageUrl(getCoverId());

            // 视频封面图片
            var setCoverImageCoroutine = ImageUtils.SetImage(
                _cover1,
                url);
            // The cover image loads asynchronously, so the texts below are filled before it
            // appears.
            StartCoroutine(setCoverImageCoroutine);

            _title.text = PageState.VideoDetail?.title;
            _timesText.text = PageState.VideoDetail?.watch_time + "次";
            _createTimeText.text = PageState.VideoDetail?.update_time;
            _brandContentText.text = PageState.VideoDetail?.summary;
            _flag.setFlagByViedoFlag(PageState.VideoDetail);
            _flag.gameObject.SetActive(true);
            _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";

            // Recommendations are drawn into the same layout variant that SetNormalOrVertical
            // selected.
            updateRcmdUi(transform, PageState.RcmdList, this, PageState.FromVertical);
        }

        /// <summary>
        /// Tries covers in order. A vertical layout with a vertical cover returns the vertical
        /// cover. If the mobile cover is missing but a vertical one exists, the vertical cover is
        /// used. Otherwise it returns the mobile cover, or "" when that is missing too.
        /// </summary>
        string getCoverId()
        {
            if (PageState.VideoDetail != null &&
              (PageState.FromVertical == 1) &&
              !String.IsNullOrEmpty(PageState.VideoDetail.vertical_cover_id))
            {
                return PageState.VideoDetail?.vertical_cover_id ?? "";
            }
            if (string.IsNullOrEmpty(PageState.VideoDetail?.mobile_cover_id) && !string.IsNullOrEmpty(PageState.VideoDetail.vertical_cover_id))
            {
                return PageState.VideoDetail?.vertical_cover_id ?? "";
            }

            return PageState.VideoDetail?.mobile_cover_id ?? "";

        }

        /// <summary>
        /// Prefers the cover that matches the orientation and otherwise falls back. For example,
        /// isVertical true with an empty vertical cover and cover_id "a" returns "a". isVertical
        /// false with an empty cover_id and vertical cover "v" returns "v".
        /// </summary>
        private static string getCoverIdByTopicItems(Model.Response.GetTopicContentsListResponse.TopicItem item, bool isVertical)
        {
            if (isVertical)
            {
                if (!String.IsNullOrEmpty(item?.vertical_cover_id))
                {
                    return item.vertical_cover_id;
                }
            }
            if (!isVertical)
            {
                if (!String.IsNullOrEmpty(item?.cover_id))
                {
                    return item?.cover_id ?? "";
                }
            }

            if (string.IsNullOrEmpty(item?.cover_id))
            {
                //首先考虑mobile图片，如果没有mobile图片，则考虑用satelite图片
                if (!string.IsNullOrEmpty(item?.vertical_cover_id))
                {
                    return item.vertical_cover_id;
                }
            }
            return item?.cover_id ?? "";
        }

        /// <summary>
        /// The vertical variant needs both a loaded detail and a flag of 1. Before data arrives the
        /// normal variant is always shown.
        /// </summary>
        void SetNormalOrVertical()
        {
            if (PageState.VideoDetail != null && (PageState.FromVertical == 1))
            {
                setBind("ImageVertical");
                transform.Find("Image").gameObject.SetActive(false);
                transform.Find("ImageVertical").gameObject.SetActive(true);
                return;
            }
            setBind("Image");
            transform.Find("Image").gameObject.SetActive(true);
            transform.Find("ImageVertical").gameObject.SetActive(false);

        }

        /// <summary>
        /// setBind runs on every UpdateUi. Listeners are removed before they are added so that one
        /// click does not fire a handler once per earlier redraw.
        /// </summary>
        void setBind(string preStr)
        {

            // 封面图
            _cover1 = transform.Find($"{preStr}/cover1").GetComponent<RawImage>();

            // 标题
            _title = transform.Find($"{preStr}/title").GetComponent<Text>();

            // 观看次数
            _timesText = transform.Find($"{preStr}/timesText").GetComponent<Text>();


            _createTimeText = transform.Find($"{preStr}/createTimeText").GetComponent<Text>();

            // 视频简介
            _contentText = transform.Find($"{preStr}/contentText").GetComponent<Text>();

            //内容简介
            _brandContentText = transform.Find($"{preStr}/brandContentText").GetComponent<Text>();

            // 播放按钮
            _playBtn = transform.Find($"{preStr}/playBtn").GetComponent<Button>();
            _playBtn.onClick.RemoveAllListeners();
            _playBtn.onClick.AddListener(() =>
            {
                OnClickPlay();
            });

            // 收藏按钮
            _collectBtn = transform.Find($"{preStr}/collectBtn").GetComponent<Button>();
            _collectBtn.onClick.RemoveAllListeners();
            _collectBtn.onClick.AddListener(() =>
            {
                OnClickCollect();
            });

            // 返回按钮
            _backBtn = transform.Find($"{preStr}/backBtn").GetComponent<Button>();
            _backBtn.onClick.RemoveAllListeners();
            _backBtn.onClick.AddListener(BaseScene.BackEvent);


            // 内容标志
            _flag = transform.Find($"{preStr}/Flag").GetComponent<ContentFlag>();

            AudioSourceCommon.AttachPointEnterAudio(_playBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_collectBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
        }

        /// <summary>
        /// Fills at most three recommendation slots, cover2 to cover4, in the variant chosen by
        /// isVertical: 1 picks "ImageVertical" and any other value picks "Image". basePage is
        /// passed in because a static method needs a MonoBehaviour to run the image coroutines.
        /// </summary>
        public static void updateRcmdUi(Transform transform, List<Model.Response.GetTopicContentsListResponse.TopicItem> RcmdList, BasePage basePage, int isVertical = -1)
        {
            GameObject cover2 = transform.Find("ImageVertical/cover2").gameObject;
            GameObject cover3 = transform.Find("ImageVertical/cover3").gameObject;
            GameObject cover4 = transform.Find("ImageVertical/cover4").gameObject;
            if (isVertical == 1)
            {
                cover2 = transform.Find("ImageVertical/cover2").gameObject;
                cover3 = transform.Find("ImageVertical/cover3").gameObject;
                cover4 = transform.Find("ImageVertical/cover4").gameObject;
            }
            else
            {
                cover2 = transform.Find("Image/cover2").gameObject;
                cover3 = transform.Find("Image/cover3").gameObject;
                cover4 = transform.Find("Image/cover4").gameObject;
            }

            // All slots are hidden first, so a null or shorter list leaves the unused slots
            // hidden. For example, two items leave cover4 hidden.
            cover2.SetActive(false);
            cover3.SetActive(false);
            cover4.SetActive(false);
            List<GameObject> coverList = new List<GameObject>();
            coverList.Add(cover2);
            coverList.Add(cover3);
            coverList.Add(cover4);
            if (RcmdList == null)
            {
                return;
            }
            for (int i = 0; i < RcmdList.Count; i++)
            {
                // Items after the third are ignored. Five items show only the first three.
                if (i > 2)
                {
                    break;
                }

                var item = RcmdList[i];
                GameObject cover = coverList[i]; ;
                cover.SetActive(true);
                cover.transform.Find("Flag").GetComponent<ContentFlag>().setFlagByTopicItem(item);
                cover.transform.Find("title").GetComponent<Text>().text = item.name;
                var url = ImageUtils.GetImageUrl(getCoverIdByTopicItems(item, isVertical == 1));
                // 推荐封面图片
                var setCoverImageCoroutine = ImageUtils.SetImage(
                    cover.GetComponent<RawImage>(),
                    url);
                basePage.StartCoroutine(setCoverImageCoroutine);

                var trans = cover.GetComponent<Button>();
                // Old handlers are removed because this method can run again for the same slots on
                // each redraw.
                trans.onClick.RemoveAllListeners();
                trans.onClick.AddListener(
                 () =>
                 {
                     // item is declared inside the loop, so each slot's handler captures its own
                     // item.
                     VrResourcesUtils.OnResourceItemClick(basePage, 1, "", item.content_id, item, isVertical);
                 });
            }
            AudioSourceCommon.AttachPointEnterAudio(cover2.transform);
            AudioSourceCommon.AttachPointEnterAudio(cover3.transform);
            AudioSourceCommon.AttachPointEnterAudio(cover4.transform);
        }

        //按视频组包权益判断用户是否有观看权益
        bool CheckNoVipPermission()
        {
            // A video without packages needs no entitlement, so the method returns false. A user
            // without packages lacks every entitlement, so it returns true. Otherwise it returns
            // false as soon as any video package id ends with any user package id. For example,
            // video package "x-12" and user package "12" match.
            if (PageState?.VideoDetail?.packages?.Count==0 || PageState?.VideoDetail?.packages == null)
            {
                return false;
            }

            var userPackges = TokenManager.GetUserInfo()?.packages;
            if (userPackges == null || userPackges?.Count == 0)
            {
                return true;
            }

            foreach (var package in PageState?.VideoDetail?.packages)
            {
                foreach (var userPackage in userPackges)
                {
                    if (package.id.EndsWith(userPackage.id))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


    }

      
    /// <summary>
    /// Holds everything UpdateUi draws from. OnPageStart can take it back as a saved state to
    /// redraw without refetching.
    /// </summary>
    public class VideoDetailPageState
    {
        /// <summary>
        /// 视频的id
        /// </summary>
        public string VideoId { get; set; }

        /// <summary>
        /// 1 selects the vertical layout and vertical covers. -1 leaves the choice to the
        /// recommendation response in UpdateData. Any other value uses the normal layout.
        /// </summary>
        public int FromVertical { get; set; }

        /// <summary>
        /// 视频信息
        /// </summary>
        public GetVideoDetailResult.BodyBean VideoDetail { get; set; }

        /// <summary>
        /// Recommended topic items. updateRcmdUi shows at most the first three.
        /// </summary>
        public List<GetTopicContentsListResponse.TopicItem> RcmdList { get; set; }
    }
}
