/*
 * Shows the detail of one live item whose id and layout flag come from the page bundle. UpdateData
 * hides both layouts, fetches the live detail, then fetches the topic recommendations for the same
 * id. Only then does it call UpdateUi, which chooses the landscape ("Image") or vertical
 * ("ImageVertical") layout and, through setBind, rebinds every UI field and button to that
 * layout's children. The collect button toggles favorite status through UserDataSource, and play
 * checks VIP access before handing the id and layout flag to VrResourcesUtils.OnLiveClick.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Response;
using Network;
using Network.DataSource;
using UI.Base;
using UI.Main.Utils;
using UI.Main.VideoPlayer;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home
{
    public class LiveDetailPageState
    {
        public string LiveId { get; set; }
        /// <summary>
        /// 1 selects the vertical layout; -1 lets UpdateData switch a "影片" item to vertical based
        /// on the recommendation response; any other value keeps the landscape layout.
        /// </summary>
        public int FromVertical { get; set; }
        /// <summary>
        /// Taken from entry 0 of the detail response body; a null value sends the page back.
        /// </summary>
        public LiveResourceResponse.LiveResource LiveDetail { get; set; }

        /// <summary>
        /// Replaced only when the recommendation response has contents, so an empty response leaves
        /// a restored list in place.
        /// </summary>
        public List<GetTopicContentsListResponse.TopicItem> RcmdList { get; set; }
    }

    public class LiveDetailPage : BasePage<LiveDetailPageState>
    {
        public const string Path = "/LiveDetail";
        public const string KeyLiveId = "liveId";

        /// <summary>
        /// Assigned by setBind from the active layout. They stay null until UpdateUi first runs, so
        /// the click handlers only exist after a successful load.
        /// </summary>
        private RawImage _cover1;

        private Text _title;
        private Text _timesText;
        private Text _liveTimeText;
        private Text _summaryText;
        private ContentFlag _flag;

        private Button _playBtn;
        private Button _collectBtn;
        private Button _backBtn;

        // text
        Color32 colorLiving = new Color32(0xe2, 0x1d, 0x97, 0xff);
        Color32 colorNotStart = new Color32(0x1a, 0xaf, 0xe7, 0xff);
        Color32 colorEnded = new Color32(0xb3, 0xb2, 0xb3, 0x32);
        protected override LiveDetailPageState GetPageState()
        {
            return new LiveDetailPageState();
        }

        void Awake()
        {
            base.Awake();
        }

        IEnumerator getTestData()
        {
            PageState.LiveId = "0ac8152c794545321a114b27046edeb1";
            yield return UpdateData();
        }

        private void OnClickCollect()
        {
            // Removing a favorite updates the local status and label and calls SetResult(1);
            // adding one only updates the status and label.
            if (IsCollected())
            {
                StartCoroutine(UserDataSource.CancelCollect(this.PageState.LiveDetail.id, 4, new CallBack(() =>
                {
                    PageState.LiveDetail.favorite_status = false;
                    _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
                    SetResult(1);
                }), true));
                return;
            }
            StartCoroutine(UserDataSource.Collect(this.PageState.LiveDetail.id, 4, new CallBack(() =>
            {
                PageState.LiveDetail.favorite_status = true;
                _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
            }), true
            ));
        }

        private bool IsCollected()
        {
            // Comparing with true counts any other value as not collected.
            return PageState.LiveDetail.favorite_status == true;
        }


        private void OnClickPlay()
        {

            // 非VIP影片点进来则弹窗提示
            if (AuthUtils.CheckNoVipPermission((PageState?.LiveDetail?.packages)))
            {
                // Without VIP permission for the item's packages, a dialog naming the title is
                // shown and nothing plays.
                UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(PageState.LiveDetail.title, PageState?.LiveDetail?.packages), "知道了", null);
                return;
            }

            // Checked after the VIP test; an empty id does nothing.
            if (string.IsNullOrEmpty(this.PageState.LiveId))
            {
                return;
            }
            VrResourcesUtils.OnLiveClick(this, this.PageState.LiveId, PageState.FromVertical);
        }


        public override void OnPageStart(LiveDetailPageState savedState)
        {
            // A restored state skips the view report, while a fresh start reports the view before
            // the id is checked.
            if(savedState != null)
            {
                this.PageState = savedState; 
            }
            else
            {
                StartCoroutine(ReportUserViews());
            }

            // An empty id shows a toast and goes back; otherwise the detail is reloaded from the
            // network, even for a restored state.
            if (string.IsNullOrEmpty(this.PageState.LiveId))
            {
                UiElementManager.Toast("直播id为空！");
                BaseScene.BackEvent();
                return;
            }

            StartCoroutine(UpdateData());
        }


        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            if (bundle != null)
            {
                // Both values are overwritten whenever a non-null bundle arrives.
                this.PageState.LiveId = bundle.GetData<string>(KeyLiveId);
                this.PageState.FromVertical = bundle.GetData<int>("FromVertical");
            }
        }

        IEnumerator UpdateData()
        {
            // set default
            transform.Find("Image").gameObject.SetActive(false);
            // Both layouts stay hidden until UpdateUi picks one, so no stale content shows while
            // loading.
            transform.Find("ImageVertical").gameObject.SetActive(false);

            string url1 = "https://api.vr-portal.example/customer-consumer/v1/m/home/lives/" + this.PageState.LiveId;

            // Waits one frame before the loading indicator starts.
            yield return null;
            UiElementManager.StartLoading();
            yield return NetworkHelper.SendHttpGetRequest<LiveResourceResponse>(url1,  new CallBack<LiveResourceResponse>((detail) =>
            {
                // Only the first entry of the body is used; a null response, body or first entry
                // leaves LiveDetail null.
                this.PageState.LiveDetail = detail?.body?[0];
                if (this.PageState.LiveDetail == null)
                {
                    UiElementManager.Toast("直播详情为空！");
                    BaseScene.BackEvent();
                    return;
                }
                string rcmdUrl = UrlConstants.GetTopicRecommendContentsUrl(this.PageState.LiveId);
                // The recommendation request is started as its own coroutine inside the detail
                // callback, so the outer coroutine does not wait for it; that request's callbacks
                // stop the loading indicator.
                StartCoroutine(NetworkHelper.SendHttpGetRequest<GetTopicContentsRcmdListResponse>(rcmdUrl,
                    new CallBack<GetTopicContentsRcmdListResponse>(response =>
                    {
                        // Only a -1 flag on a "影片" item can change here. A Vertical display type
                        // sets it to 1, and so does Auto when the item has a vertical cover but no
                        // mobile cover.
                        if (this.PageState.FromVertical == -1 && "影片" == (this.PageState.LiveDetail?.type ?? ""))
                        {
                            if (response != null && response.body?.FirstOrDefault()?.display_type == (int)ResourceDisplayType.Vertical)
                            {
                                this.PageState.FromVertical = 1;
                            }
                            // 自动模式情况下，如果横版封面为空，且有竖版封面，则显示竖版
                            if (response != null && response.body?.FirstOrDefault()?.display_type == (int)ResourceDisplayType.Auto)
                            {
                                if (string.IsNullOrEmpty(PageState.LiveDetail?.mobile_cover_id))
                                {
                                    if (!string.IsNullOrEmpty(PageState.LiveDetail?.vertical_cover_id))
                                    {
                                        this.PageState.FromVertical = 1;
                                    }
                                }
                            }
                        }
                        if ((response?.body?.FirstOrDefault()?.contents?.Count ?? 0) > 0)
                        {
                            var list = response.body[0].contents;
                            this.PageState.RcmdList = list;
                        }
                        // update
                        UpdateUi();
                    UiElementManager.StopLoading();
                }),
                "获取专题推荐错误",
                    new ErrorCallBack((string errorHint) =>
                    {
                        UiElementManager.Toast(errorHint);
                        BaseScene.BackEvent();
                        UiElementManager.StopLoading();
                    })));
            }),
            "获取专题推荐错误",
            new ErrorCallBack((string errorHint) =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
                UiElementManager.StopLoading();
            }));
        }

        IEnumerator ReportUserViews()
        {
            yield return UserViewDataSource.PostUserViews(this.PageState.LiveId, DataType.live);
        }

        private void UpdateUi()
        {
            // The layout is chosen first because it rebinds the fields written below.
            SetNormalOrVertical();
            var urlCover1 = ImageUtils.GetImageUrl(getCoverId());
            StartCoroutine(ImageUtils.SetImage(_cover1, urlCover1));

            _title.text = this.PageState.LiveDetail?.title;
            // With a null detail these still write "次" and " 至 ", since null parts concatenate as
            // empty strings.
            _timesText.text = this.PageState.LiveDetail?.watch_time + "次";

            _liveTimeText.text = this.PageState.LiveDetail?.start_time + " 至 " + this.PageState.LiveDetail?.end_time;
            _summaryText.text = this.PageState.LiveDetail?.summary;
            _flag.setFlagByLiveDetail(PageState.LiveDetail);
            _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";

            // Recommendations are drawn by VideoDetailPage's shared helper with the same layout
            // flag.
            VideoDetailPage.updateRcmdUi(transform, PageState.RcmdList, this, PageState.FromVertical);
        }

        private void SetNormalOrVertical()
        {
            // The vertical layout requires both a loaded detail and a flag of 1; everything else
            // gets the landscape layout.
            if (this.PageState.LiveDetail != null && this.PageState.FromVertical == 1)
            {
                setBind("ImageVertical");
                transform.Find("Image").gameObject.SetActive(false);
                transform.Find("ImageVertical").gameObject.SetActive(true);
                return;
            }
            // 正常流程才会把Normal设为true
            setBind("Image");
            transform.Find("Image").gameObject.SetActive(true);
            transform.Find("ImageVertical").gameObject.SetActive(false);
        }

        private void setBind(string preStr)
        {
            _cover1 = transform.Find(preStr + "/cover1").GetComponent<RawImage>();
            _title = transform.Find(preStr + "/title").GetComponent<Text>();
            _timesText = transform.Find(preStr + "/timesText").GetComponent<Text>();

            _liveTimeText = transform.Find(preStr + "/liveTimeText").GetComponent<Text>();
            _summaryText = transform.Find(preStr + "/summaryText").GetComponent<Text>();

            _playBtn = transform.Find(preStr + "/playBtn").GetComponent<Button>();
            // Listeners are cleared before adding because setBind runs on every UpdateUi;
            // otherwise one click would play or collect more than once.
            _playBtn.onClick.RemoveAllListeners();
            _playBtn.onClick.AddListener(() => OnClickPlay());

            _collectBtn = transform.Find(preStr + "/collectBtn").GetComponent<Button>();
            _collectBtn.onClick.RemoveAllListeners();
            _collectBtn.onClick.AddListener(() => OnClickCollect());

            _backBtn = transform.Find(preStr + "/backBtn").GetComponent<Button>();
            _backBtn.onClick.RemoveAllListeners();
            _backBtn.onClick.AddListener(BaseScene.BackEvent);

            _flag = transform.Find(preStr + "/Flag").GetComponent<ContentFlag>();

            // 添加按下效果
            AudioSourceCommon.AttachPointEnterAudio(_playBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_collectBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
        }

        private string getCoverId()
        {
            // With flag 1 and a vertical cover, the vertical cover is used. Otherwise the mobile
            // cover is used, falling back to the vertical cover when the mobile one is empty, so a
            // landscape layout can show a vertical cover. If both are empty or there is no detail,
            // the result is an empty id.
            if (this.PageState.LiveDetail != null && this.PageState.FromVertical == 1 && !string.IsNullOrEmpty(this.PageState.LiveDetail.vertical_cover_id))
            {
                return this.PageState.LiveDetail?.vertical_cover_id ?? "";
            }
            else
            {
                if (string.IsNullOrEmpty(this.PageState.LiveDetail?.mobile_cover_id))
                {
                    if (!string.IsNullOrEmpty(this.PageState.LiveDetail?.vertical_cover_id))
                    {
                        return this.PageState.LiveDetail?.vertical_cover_id ?? "";
                    }
                }
                return this.PageState.LiveDetail?.mobile_cover_id ?? "";
            }
        }
    }
}
