/*
 * Drives the play scene's side panel, which shows a title's details and, for series, its episode
 * pickers. It also chains the network calls that end by handing a playable URL to the video
 * player. Awake and Start hook static HttpInterface and VSPInterface events, and each response
 * handler issues the next request: a detail response leads to play authentication, then either a
 * continuation lookup or URL resolution. Series titles first go through a continuation lookup, an
 * episode-list fetch and a second detail request for the chosen episode. State is shared through
 * Global fields (series root, current episode detail, continuation info, episode caches) and
 * contentsDetailData. Like and collect clicks send a request whose reply triggers a fresh detail
 * fetch to refresh the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Map.SDK;
using TMPro;

public class PlaySceneVideoDetail : MonoBehaviour {

    public GameObject m_detailUI;
    public GameObject m_sitcomUI;
    public GameObject m_videoSitcomUI;
    public GameObject m_varietySitcomUI;
    /// <summary>
    /// Init enables at most one of these two managers, chosen from the series root's contentType;
    /// HideSitcomUI disables both.
    /// </summary>
    public VideoSerialManager videoSerialManager;
    public VarietySitcomManager varietySitcomManager;

    public Toggle detailToggle;
    public Toggle sitcomToggle;

    public PlayUIManager playUiManager;

    public RawImage coverRImage;
    public Scrollbar detailScrollbar;
    public TextMeshProUGUI vedioDetailTxt;
    public TextMeshProUGUI vedioNameTxt;

    /// <summary>
    /// HideSitcomUI re-shows shoucangBtn and dianzanBtn; UpdateDetail switches the RawImages below
    /// between the collected or liked textures and the unset ones.
    /// </summary>
    public GameObject shoucangBtn;
    public GameObject dianzanBtn;
    public RawImage shoucang;
    public RawImage dianzan;
    public TextMeshProUGUI dianzanTxt;

    public VideoPlayerManager videoPlayerManager;
    private string url;

    /// <summary>
    /// Optional source badge. When it is assigned, Awake caches its CPIcon and CPName children, so
    /// those child names must exist.
    /// </summary>
    public GameObject cpItem;
    private RawImage cpIconRawImage;
    private TextMeshProUGUI cpNameTxt;

    // 详情 Toggle 文字
    private TextMeshProUGUI detailtext;

    // 视频 Toggle  文字
    private TextMeshProUGUI sitcomtext;

    private bool isSingle;

    /// <summary>
    /// Set before a detail re-request caused by like, collect or a user-type change. The next
    /// non-series detail response clears it and returns before requesting play authentication, so
    /// only the panel is refreshed.
    /// </summary>
    private bool islikeorCollection = false;

    /// <summary>
    /// Detail of the title currently shown. Awake takes it from Global, and detail responses
    /// replace it. For a series it holds the root, and it is the fallback content number when no
    /// continuation or child data exists.
    /// </summary>
    public EPGContentsDetailsData contentsDetailData;

    private int columnType = -1;

    /// <summary>
    /// Content number of the series level whose episode list was last requested;
    /// SeriesContentListCallback uses it to build a single fallback level.
    /// </summary>
    private string ContentNumber;

    #region
    /// <summary>
    /// Snapshot of Global.s_currentCvrUserType, taken on enable and at each detail response; Update
    /// compares against it to notice the user type changing.
    /// </summary>
    private string m_currentUserType = string.Empty;
    #endregion

    /// <summary>
    /// Runs before Start, so contentsDetailData is set before Init reads it. The serial flag picks
    /// Global.cursitdetail or Global.playSceneCurrentVedioDetail as the starting data.
    /// </summary>
    void Awake()
    {
        if (cpItem)
        {
            cpItem.SetActive(false);
            cpIconRawImage = cpItem.transform.Find("CPIcon").GetComponent<RawImage>();
            cpNameTxt = cpItem.transform.Find("CPName").GetComponent<TextMeshProUGUI>();
        }
        // Four handlers are subscribed here and four in Start. OnDestroy removes all eight,
        // because the events are static and would otherwise call into a destroyed component.
        HttpInterface.GetCatagoryContentsDetailGlgt += VideoDetailCallback;
        HttpInterface.OnPlayCotinuationDlgt += PlayCotinuation;
        HttpInterface.OnCollectionDlgt += OnCollectionAndLikedCallback;
        HttpInterface.OnLikedDlgt += OnCollectionAndLikedCallback;

        Debug.Log(" PlaySceneVideoDetail Awake（）---------------");

        if (Global.isSerial)
        {
            contentsDetailData = Global.cursitdetail;
        }
        else
        {
            contentsDetailData = Global.playSceneCurrentVedioDetail;
        }
    }

    void OnEnable()
    {
        m_currentUserType = Global.s_currentCvrUserType;
    }

    /// <summary>
    /// Called when a like or collect request returns. Re-requests the detail of the series root if
    /// one is set, else of the current title. islikeorCollection is set so the reply refreshes the
    /// panel without requesting playback.
    /// </summary>
    private void OnCollectionAndLikedCallback()
    {
        EPGContentsDetailsData temp;
        if (Global.SitcomRoot != null)
        {
            temp = Global.SitcomRoot;
        }
        else
        {
            temp = contentsDetailData;
        }

        Debug.Log(" 点赞收藏后 准备请求详情：" + temp.cnName);
        Debug.Log(" 点赞收藏后 contentNumber：" + temp.contentNumber);

        islikeorCollection = true;
        MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(temp.contentNumber, temp.category);
    }

    void Start()
    {
        VSPInterface.GetPlayAuthenticateDataDlgt += GetURLCallBack;
        VSPInterface.GetLiveAuthenticateDataDlgt += GetURLCallBack;
        HttpInterface.OnPlayAuthenticateDlgt += CVRPlayAuthenticateCallback;
        HttpInterface.OnSeriesContentListDlgt += SeriesContentListCallback;

        // Child index 1 of each toggle must hold its label text; the labels are cached before
        // Init, which colours them.
        detailtext = detailToggle.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        sitcomtext = sitcomToggle.transform.GetChild(1).GetComponent<TextMeshProUGUI>();

        // Both managers start disabled, and Init enables one only for a series whose root is
        // already known.
        videoSerialManager.enabled = false;
        varietySitcomManager.enabled = false;
        Init();

        // The listeners fire on any isOn change, including the delayed ones from SetToggleIson,
        // and act only on the toggle that became on. Each shows its own panel and highlights its
        // own label.
        detailToggle.onValueChanged.AddListener((bool bol) =>
        {
            if (bol)
            {
                ToggleTextHanlder(sitcomtext, "白");
                ToggleTextHanlder(detailtext, "蓝");
                m_detailUI.SetActive(true);
                m_sitcomUI.SetActive(false);
            }
        });

        sitcomToggle.onValueChanged.AddListener((bool bol) =>
        {
            if (bol)
            {
                ToggleTextHanlder(sitcomtext, "蓝");
                ToggleTextHanlder(detailtext, "白");
                m_detailUI.SetActive(false);
                m_sitcomUI.SetActive(true);
            }
        });

    }

    void Update()
    {
        // Runs only while the login manager exists, and drives its per-frame update. When the user
        // type goes from "3" to "0", the detail is re-fetched with the refresh flag set. The
        // snapshot is refreshed in VideoDetailCallback, which is what ends the condition.
        if (MonoSingleton<UIMainCenter>.Instance && MonoSingleton<UIMainCenter>.Instance.login)
        {
            if (m_currentUserType != Global.s_currentCvrUserType && m_currentUserType == "3"
                && Global.s_currentCvrUserType == "0")
            {
                Debug.Log(" PlaySceneVideoDetail   ******");
                islikeorCollection = true;
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(contentsDetailData.contentNumber, contentsDetailData.category);
            }
            MonoSingleton<UIMainCenter>.Instance.login.LoginMgrUpdate();
        }
    }

    /// <summary>
    /// Handles every detail response; categories 5 and 6 are ignored. A series response equal to
    /// the root refreshes the root, and any other series response is treated as an episode and goes
    /// to play authentication. A non-series response of category 2, 4 or 9 refreshes the panel and,
    /// unless flagged as a refresh, goes to play authentication.
    /// </summary>
    private void VideoDetailCallback(EPGCatagoryContentDetailsResponse data)
    {
        // Any exception from a malformed response or an unset reference is caught and dropped,
        // leaving the panel as it was.
        try
        {
            m_currentUserType = Global.s_currentCvrUserType;
			if (data.data.category == 6 || 5 == data.data.category)
			{
				return;
			}

			Debug.Log("--------------播放场景 详情返回   ");

			// Non-series content never shows episode pickers, so the panel is reset to the detail
			// tab.
			if (!Global.isSerial)
			{
				HideSitcomUI();
			}

			// Keeps the separate detail screen in step when it shows the same content number.
			if (data.data.category == 2 || data.data.category == 4)
			{
				UIVedioDetail uivedioDetail = MonoSingleton<UIMainCenter>.Instance.UIVedioDetailClass;
				if (uivedioDetail != null)
				{
					if (uivedioDetail.ContentsDetailData != null && data.data.contentNumber == uivedioDetail.ContentsDetailData.contentNumber)
					{
						MonoSingleton<UIMainCenter>.Instance.UIVedioDetailClass.UpdateNormalUI(data.data);
					}
				}
			}
			

			MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData = null;

            if (Global.isSerial)
            {
                Debug.Log("  是剧集 继续走  ");
                // The first series response is taken as the root. Init builds the episode UI for
                // its contentType, then a continuation request starts the chain through
                // PlayCotinuation and the episode list.
                if (Global.SitcomRoot == null)
                {
                    Global.SitcomRoot = data.data;
                    contentsDetailData = data.data;
                    Init();
                    MonoSingleton<HttpInterfaceDataManager>.Instance.PlayContinuationReady(BiReportInterface.s_appSystemInfo, Global.SitcomRoot.contentNumber);
                }
                else
                {
                    // Any other content number becomes the current episode, and its play
                    // authentication is requested; CVRPlayAuthenticateCallback continues from
                    // there.
                    if (data.data.contentNumber != Global.SitcomRoot.contentNumber)
                    {
                        Debug.Log("  是剧集 播放  ");
                        Global.s_cvrPlayAuthNdContentDetialData = data.data;
                        MonoSingleton<HttpInterfaceDataManager>.Instance.PlayAuthenticateReady(Global.s_cvrPlayAuthNdContentDetialData.contentNumber, 1);
                        Global.cursitdetail = data.data;
                        Global.playSceneCurrentVedioDetail = data.data;
                    }
                    else
                    {
                        Global.SitcomRoot = data.data;
                        contentsDetailData = data.data;
                        Debug.Log(" 只是更新 详情  ");
                    }
                    // Both branches show Global.cursitdetail, so the text follows the current
                    // episode, while UpdateDetail takes like and collect state from the root.
                    UpdateDetail(Global.cursitdetail);
                }
            }
            else
            {
                contentsDetailData = data.data;
                Global.playSceneCurrentVedioDetail = data.data;
                if (contentsDetailData.category == 2 || contentsDetailData.category == 4 || contentsDetailData.category == 9)
                {
                    UpdateDetail(contentsDetailData);
                    // A like, collect or user-type refresh stops here, so playback is not
                    // authenticated again.
                    if (islikeorCollection)
                    {
                        islikeorCollection = false;
                        return;
                    }
                    Global.s_cvrPlayAuthNdContentDetialData = data.data;
                    MonoSingleton<HttpInterfaceDataManager>.Instance.PlayAuthenticateReady(data.data.contentNumber, 1);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Resets to the detail tab and shows contentsDetailData. For a series with a known root it
    /// then switches to the episode tab: contentType 1 uses the video list, 2 and 3 the variety
    /// list, and any other value stays on details.
    /// </summary>
    private void Init()
    {
        HideSitcomUI();

        UpdateDetail(contentsDetailData);

        if (!Global.isSerial)
        {
            return;
        }
        // 推荐来连续剧的 需要判断是否有值
        if (Global.SitcomRoot == null)
        {
            return;
        }

        Debug.Log("    内容类型:  " + Global.SitcomRoot.contentType);

        switch (Global.SitcomRoot.contentType)
        {
            case 1:
                m_varietySitcomUI.SetActive(false);
                m_videoSitcomUI.SetActive(true);
                videoSerialManager.enabled = true;
                varietySitcomManager.enabled = false;
                ShowSitcomUI();
                break;
            case 2:
            case 3:
                m_varietySitcomUI.SetActive(true);
                m_videoSitcomUI.SetActive(false);
                videoSerialManager.enabled = false;
                varietySitcomManager.enabled = true;
                ShowSitcomUI();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The toggle is set one frame later by SetToggleIson, and its listener then reapplies the same
    /// panel and label state.
    /// </summary>
    private void ShowSitcomUI()
    {
        StartCoroutine(SetToggleIson(sitcomToggle));
        m_detailUI.SetActive(false);
        m_sitcomUI.SetActive(true);
        sitcomToggle.gameObject.SetActive(true);
        ToggleTextHanlder(sitcomtext, "蓝");
        ToggleTextHanlder(detailtext, "白");
    }

    /// <summary>
    /// Default state for non-series content: both episode managers off, like and collect buttons
    /// visible, detail tab selected and the episode toggle hidden.
    /// </summary>
    private void HideSitcomUI()
    {
        videoSerialManager.enabled = false;
        varietySitcomManager.enabled = false;
        shoucangBtn.SetActive(true);
        dianzanBtn.SetActive(true);

        StartCoroutine(SetToggleIson(detailToggle));
        m_detailUI.SetActive(true);
        m_sitcomUI.SetActive(false);
        sitcomToggle.gameObject.SetActive(false);

        ToggleTextHanlder(sitcomtext, "白");
        ToggleTextHanlder(detailtext, "蓝");
    }

    /// <summary>
    /// Sets isOn after a one-frame wait, so onValueChanged fires in a later frame rather than
    /// during the caller.
    /// </summary>
    IEnumerator SetToggleIson(Toggle toggle)
    {
        yield return null;
        toggle.isOn = true;
    }

    /// <summary>
    /// 更新Ui赞/收藏/简介
    /// </summary>
    private void UpdateDetail(EPGContentsDetailsData DetailData)
    {
        // Hidden first, so the badge shows only when this detail's cpId qualifies below.
        if (cpItem)
        {
            cpItem.SetActive(false);
        }

        Debug.Log("*********************UpdateDetail***************************");
        if (coverRImage != null)
        {
            // The poster loads asynchronously. When it arrives, the previous texture is destroyed
            // before the new one is assigned, so replaced Texture2D objects are freed. A null
            // result keeps the old poster.
            PhpShell.Instance.GetTexture(DetailData.posterListPath, (Texture2D data) =>
            {
                Debug.Log("onCoverImage");
                if (data != null)
                {
                    try
                    {
                        if (coverRImage.texture)
                        {
                            Destroy(coverRImage.texture);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    coverRImage.texture = data;
                }
            }, DetailData.id);
        }
        // Spaces become non-breaking spaces so TextMeshPro does not wrap the brief at them.
        vedioDetailTxt.text = DetailData.brief.Replace(" ", "\u00A0");
        StartCoroutine(SerDetailScrollbar());

        vedioNameTxt.text = DetailData.cnName;

        int outData = 0;
        // Only a cpId that parses to 88 shows the badge with a bundled icon; a non-numeric or
        // different id leaves it hidden.
        if (int.TryParse(DetailData.cpId, out outData))
        {
            if (outData == 88)
            {
                if (cpItem)
                {
                    Texture outTexture = Resources.Load<Texture>("Images/noitem");
                    cpIconRawImage.texture = outTexture;
                    cpNameTxt.text = "来源：芒果TV";
                    cpItem.SetActive(true);
                }
            }
        }

        // Like and collect state come from the series root when one is set, so every episode of a
        // series shows the root's icons and like count.
        EPGContentsDetailsData temp = null;
        if (Global.SitcomRoot != null)
        {
            temp = Global.SitcomRoot;
        }
        else
        {
            temp = DetailData;
        }
        shoucang.texture = temp.isCollect != 0 ? MonoSingleton<ResourcesManager>.Instance.collect : MonoSingleton<ResourcesManager>.Instance.nocollect;
        dianzan.texture = temp.isLike != 0 ? MonoSingleton<ResourcesManager>.Instance.like : MonoSingleton<ResourcesManager>.Instance.nolike;
        dianzanTxt.text = temp.isLikeCount.ToString();
    }

    /// <summary>
    /// Deactivating the scroll view and reactivating it one frame later makes it lay out again for
    /// the new brief. Value 1 is then the top for a scrollbar in the default bottom-to-top
    /// direction.
    /// </summary>
    private IEnumerator SerDetailScrollbar()
    {
        ((RectTransform)detailScrollbar.transform.parent).gameObject.SetActive(false);
        yield return null;
        ((RectTransform)detailScrollbar.transform.parent).gameObject.SetActive(true);
        detailScrollbar.value = 1;
    }

    /// <summary>
    /// User type "3" cannot collect: the user center opens and the player controls hide. Otherwise
    /// the root's or current title's collect state is flipped, sending 1 when isCollect is 0 and 0
    /// otherwise. The reply comes through OnCollectionAndLikedCallback, which re-fetches the detail
    /// to update the icon.
    /// </summary>
    public void OncollectButtonClick()
    {
        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.login.UserCenterBtnOnClick();
            playUiManager.ControllerUIShowOrhide(false);
        }
        else
        {
            EPGContentsDetailsData temp;
            if (Global.SitcomRoot != null)
            {
                temp = Global.SitcomRoot;
            }
            else
            {
                temp = contentsDetailData;
            }

            if (temp.isCollect == 0)
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientCollectionReady(temp.contentNumber, temp.category, 1);
            }
            else
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientCollectionReady(temp.contentNumber, temp.category, 0);
            }
        }
    }

    /// <summary>
    /// Same gate as collecting, but a like is sent only when isLike is 0; no request here removes a
    /// like.
    /// </summary>
    public void OnlikeButtonClick()
    {
        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.login.UserCenterBtnOnClick();
            playUiManager.ControllerUIShowOrhide(false);
        }
        else
        {
            EPGContentsDetailsData temp;
            if (Global.SitcomRoot != null)
            {
                temp = Global.SitcomRoot;
            }
            else
            {
                temp = contentsDetailData;
            }
            if (temp.isLike == 0)
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientLikesReady(temp.contentNumber, temp.category);
            }
        }
    }

    /// <summary>
    /// Resolves a URL through VSPInterface for content whose resourceType is not 0. Category 2
    /// requests on-demand authentication by vodId and mediaId, category 4 live authentication by
    /// channelId and mediaId, and other categories request nothing. Both replies arrive in
    /// GetURLCallBack.
    /// </summary>
    private void GetVspVedioData(EPGContentsDetailsData videodetail)
    {
        if (videodetail.resourceType != 0)
        {
            if (videodetail.category == 2)
            {
                Debug.Log("华为点播鉴权");
                MonoSingleton<VSPInterface>.Instance.PlayAuthenticateReady(videodetail.vodId, videodetail.mediaId, 0);
            }
            else if (videodetail.category == 4)
            {
                Debug.Log("华为直播鉴权");
                MonoSingleton<VSPInterface>.Instance.LiveAuthenticateReady(videodetail.channelId, videodetail.mediaId, 0);
            }
        }
    }

    /// <summary>
    /// CVR接口返回 检验播放合法性
    /// </summary>
    private void CVRPlayAuthenticateCallback(bool flg, string requestStr)
    {
        // A failed authentication ends the chain here.
        if (!flg)
        {
            return;
        }
        // A series episode is played at once: resourceType 0 plays broadcast4Address, and anything
        // else goes through VSPInterface with the current episode detail. Non-series content first
        // requests its continuation, and PlayCotinuation then makes the same choice.
        if (Global.isSerial)
        {
            if (Global.playSceneCurrentVedioDetail.resourceType == 0)
            {
                StartCoroutine(DownLoadUrldetail(Global.playSceneCurrentVedioDetail.broadcast4Address));
            }
            else
            {
                GetVspVedioData(Global.cursitdetail);
            }
            return;
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.PlayContinuationReady(BiReportInterface.s_appSystemInfo, contentsDetailData.contentNumber);
    }

    /// <summary>
    /// Only a non-null playURL is resolved; an exception from starting the coroutine is dropped.
    /// </summary>
    private void GetURLCallBack(PlayAuthenticateResponse data)
    {
        if (data != null && data.playURL != null)
        {
            try
            {
                StartCoroutine(DownLoadUrldetail(data.playURL));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Picks a stream URL and reloads the player with it. A URL without ".m3u8" is used as is.
    /// Otherwise the playlist is downloaded, and if its text also names .m3u8 files it is read as a
    /// master playlist that maps each BANDWIDTH value to a variant URL.
    /// </summary>
    private IEnumerator DownLoadUrldetail(string url)
    {

        Dictionary<string, string> urldic = new Dictionary<string, string>();

        Debug.Log("------下载 播放url 片头文件-------");
        string tempurl = url;
        if (url.Contains(".m3u8"))
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.text.Contains(".m3u8"))
            {
                // Each line is split on commas. The first token containing BANDWIDTH gives the key
                // after '=', and the next line, minus any query after '?', replaces "index.m3u8"
                // in the original URL. Example: ".../index.m3u8" with "BANDWIDTH=4000000" followed
                // by "hd/index.m3u8?t=1" maps 4000000 to ".../hd/index.m3u8". A repeated value
                // makes Add throw, which ends the coroutine before playback.
                string[] strarry = www.text.Split('\n');
                for (int i = 0; i < strarry.Length; i++)
                {
                    string[] str1 = strarry[i].Split(',');
                    for (int j = 0; j < str1.Length; j++)
                    {
                        if (str1[j].Contains("BANDWIDTH"))
                        {
                            string[] str2 = str1[j].Split('=');
                            string[] str3 = strarry[i + 1].Split('?');
                            string newurl = url.Replace("index.m3u8", str3[0]);
                            urldic.Add(str2[1], newurl);

                            break;
                        }
                    }
                }
            }
            else
            {
                yield return null;
            }
        }
        else
        {
            yield return null;
        }

        // A key containing "40" selects its URL, and the last match enumerated wins; keys 1400000
        // and 4000000 would both match. With no match or no variants, the original URL is played.
        foreach (var item in urldic)
        {
            if (item.Key.Contains("40"))
            {
                tempurl = item.Value;
            }

            Debug.Log("   码率：" + item.Key + "    url：" + item.Value);
        }
        videoPlayerManager.ReLoadVideoPlay(tempurl);
    }

    /// <summary>
    /// 返回续播结果
    /// </summary>
    private void PlayCotinuation(EPGPlayContinuationRespone data)
    {
        // Stores the continuation reply and parses its dramaSeriesLevelInfo JSON string into the
        // typed DramaSeriesLevelInfo read by GetSeriesContentList and SeriesContentListCallback. A
        // null reply keeps the previous Global.playCotinuationInfo.
        if (data != null && data.data != null)
        {
            Global.playCotinuationInfo = data.data;

            if (!string.IsNullOrEmpty(Global.playCotinuationInfo.dramaSeriesLevelInfo))
            {
                Global.playCotinuationInfo.DramaSeriesLevelInfo = JsonMapper.ToObject<DramaSeriesLevel>(Global.playCotinuationInfo.dramaSeriesLevelInfo);
            }
        }
        // A series goes on to fetch an episode list. Other content now resolves its URL, with
        // resourceType 0 playing broadcast4Address directly.
        if (Global.isSerial)
        {
            GetSeriesContentList();
        }
        else
        {
            Debug.Log("  点播  续播返回");

            if (Global.playSceneCurrentVedioDetail.resourceType == 0)
            {
                StartCoroutine(DownLoadUrldetail(Global.playSceneCurrentVedioDetail.broadcast4Address));
            }
            else
            {
                GetVspVedioData(contentsDetailData);
            }
        }

    }

    /// <summary>
    /// Chooses the series level to fetch episodes for. With a continuation record whose level has
    /// children, that level's number is used, the matching root child becomes currentCatagoryData,
    /// and the root's number is the fallback when the level's is empty. Otherwise the root's first
    /// child is used, or the root itself when it has no children.
    /// </summary>
    private void GetSeriesContentList()
    {
        // 获取剧集列表  有播放记录
        if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null
            && Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren != null)
        {
            ContentNumber = Global.playCotinuationInfo.DramaSeriesLevelInfo.contentNumber;
            if (Global.SitcomRoot != null && Global.SitcomRoot.children != null && Global.SitcomRoot.children.Count > 0)
            {
                Debug.Log("有子级   获取  下一层");
                Global.sitcomClassification = Global.SitcomRoot.children;
                for (int i = 0; i < Global.sitcomClassification.Count; i++)
                {
                    // There is no break, so if content numbers repeat, the last match is kept.
                    if (Global.sitcomClassification[i].contentNumber == ContentNumber)
                    {
                        Global.currentCatagoryData = Global.sitcomClassification[i];
                    }
                }
            }
            if (string.IsNullOrEmpty(ContentNumber))
            {
                ContentNumber = contentsDetailData.contentNumber;
            }
            // 请求剧集
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
        }
        // 自下而上  选择第一个 三层
        else if (Global.SitcomRoot != null && Global.SitcomRoot.children != null && Global.SitcomRoot.children.Count > 0)
        {
            Debug.Log(" 获取  二层下列表");
            Global.sitcomClassification = Global.SitcomRoot.children;
            Global.currentCatagoryData = Global.sitcomClassification[0];
            ContentNumber = Global.currentCatagoryData.contentNumber;

            MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
        }
        else
        {
            Debug.Log("**** 没有  二层");
            ContentNumber = contentsDetailData.contentNumber;
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
        }
    }
    /// <summary>
    /// 获取剧集回调
    /// </summary>
    private void SeriesContentListCallback(SeriesContentList data)
    {
        // Caches the list under its first item's level number. If no level list was set, a single
        // level is built from ContentNumber and the title's name, so the episode UI has one entry.
        // The episode whose detail to fetch is then chosen.
        Debug.Log("***************剧集下内容列表返回" + data.ToString());
        if (data.data != null && data.data.Count > 0)
        {
            Global.sitcomVideoDic[data.data[0].dramaSeriesLevelNum] = data.data;
        }
        if (Global.sitcomClassification.Count == 0)
        {
            SeriesVideo se = new SeriesVideo();
            se.contentNumber = ContentNumber;
            se.levelName = contentsDetailData.cnName;
            Global.sitcomClassification.Add(se);
            Global.currentCatagoryData = se;
        }

        //请求详情  根据记录 请求相应的集
        //请求真正的播放地址
        if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null)
        {
            // For a record level without children, that level's own number is fetched unless it
            // equals dramaSeriesContentNumber; in that case the list's first episode is fetched.
            if (Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren == null)
            {
                if (Global.playCotinuationInfo.DramaSeriesLevelInfo.contentNumber != Global.playCotinuationInfo.dramaSeriesContentNumber)
                {
                    StartCoroutine(GetContentsDetailReady(Global.playCotinuationInfo.DramaSeriesLevelInfo.contentNumber, Global.playCotinuationInfo.category));
                }
                else
                {
                    StartCoroutine(GetContentsDetailReady(data.data[0].contentNumber, data.data[0].category));
                }
            }
            else
            {
                // A record with children fetches that child's number; without any record, the
                // first episode of the list is fetched.
                StartCoroutine(GetContentsDetailReady(Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren.contentNumber, Global.playCotinuationInfo.category));
            }
        }
        else
        {
            StartCoroutine(GetContentsDetailReady(data.data[0].contentNumber, data.data[0].category));
        }
    }

    /// <summary>
    /// Requests the detail one frame later. The reply reaches VideoDetailCallback, where any number
    /// other than the root's leads to play authentication.
    /// </summary>
    private IEnumerator GetContentsDetailReady(string contentNumber, int category)
    {
        yield return null;
        Debug.Log("   获取 具体哪一集的 详情");
        MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(contentNumber, category);
    }

    private IEnumerator GetVspVedioUrlData(EPGContentsDetailsData data)
    {
        yield return null;
        GetVspVedioData(data);
    }

    /// <summary>
    /// "白" gives white at half alpha, and "蓝" gives opaque RGB 29, 184, 247 scaled to 0–1. Any
    /// other string leaves the colour unchanged.
    /// </summary>
    private void ToggleTextHanlder(TextMeshProUGUI text, string col)
    {
        var c_white = Color.white;
        c_white.a = 0.5f;

        Color c_blue = new Color(29f / 255, 184f / 255, 247f / 255, 1);
        if (col == "白")
        {
            text.color = c_white;
        }
        else if (col == "蓝")
        {
            text.color = c_blue;
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in Awake and Start.
    /// </summary>
    private void OnDestroy()
    {
        HttpInterface.OnPlayCotinuationDlgt -= PlayCotinuation;
        HttpInterface.GetCatagoryContentsDetailGlgt -= VideoDetailCallback;
        VSPInterface.GetPlayAuthenticateDataDlgt -= GetURLCallBack;
        VSPInterface.GetLiveAuthenticateDataDlgt -= GetURLCallBack;
        HttpInterface.OnPlayAuthenticateDlgt -= CVRPlayAuthenticateCallback;
        HttpInterface.OnSeriesContentListDlgt -= SeriesContentListCallback;
        HttpInterface.OnCollectionDlgt -= OnCollectionAndLikedCallback;
        HttpInterface.OnLikedDlgt -= OnCollectionAndLikedCallback;
    }
}
