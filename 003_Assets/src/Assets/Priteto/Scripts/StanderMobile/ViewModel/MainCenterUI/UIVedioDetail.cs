/*
 * Runs a video detail panel: it fills the cover, title, brief and like/collect state from catalog
 * and detail data, then routes the play button to a player scene. OnEnable attaches handlers to
 * the static callbacks of HttpInterface and VSPInterface and OnDisable removes them, so responses
 * reach the panel only while it is active. A single video goes play authentication, then
 * CVRPlayAuthenticateCallback, then PlayCotinuation, then either GoToPlayScene or a VSP
 * authentication whose success supplies the URL. A series goes PlayCotinuation, then
 * GetSeriesContentList, then SeriesContentListCallback, then an episode detail request handled in
 * GetCatagoryContentsDetail. Most state is shared through static Global fields such as isSerial,
 * SitcomRoot, cursitdetail and currentVspVedioURL. GoToPlayScene checks the URL, DownLoadUrldetail
 * may swap in a bandwidth variant from an m3u8 playlist, and LoadScene picks the scene from
 * videoType.
 */
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIVedioDetail : MonoBehaviour
{

    public UIUserCenterBtn login;
    /// <summary>
    /// 详情图片
    /// </summary>
    public RawImage coverRImage;
    /// <summary>
    /// 详情
    /// </summary>
    public TextMeshProUGUI vedioDetailTxt;

    /// <summary>
    ///影片名称
    /// </summary>
    public TextMeshProUGUI vedioNameTxt;

    /// <summary>
    ///点赞次数
    /// </summary>
    public TextMeshProUGUI goodTimesTxt;

    /// <summary>
    /// 底部四个分类按钮
    /// </summary>
    public UICatagoryBtn[] downButton;

    /// <summary>
    /// Start wires this object's Button, if it has one, to OnPlayButtonClick.
    /// </summary>
    public GameObject playButton;

    /// <summary>
    /// Start wires this object's Button, if it has one, to ExitMgr, the same handler the back key
    /// triggers.
    /// </summary>
    public GameObject exitButton;

    /// <summary>
    /// Shows the collect texture when detail isCollect is nonzero. Its parent object is hidden for
    /// categories 7 and 8.
    /// </summary>
    public RawImage ImageCollect;

    /// <summary>
    /// Shows the like texture when detail isLike is nonzero. OnlikeButtonClick switches it to liked
    /// at once, before the server answers.
    /// </summary>
    public RawImage ImageLikes;

    /// <summary>
    /// 直接退出模块对策
    /// </summary>
    public delegate void BackBtnClickMgrDelegate();

    [HideInInspector]
    public System.DateTime DateTimeStart;

    /// <summary>
    /// Invoked by ExitMgr, but only while the active scene name contains "EVDELIAMainUi". When
    /// null, back only hides the loading overlay.
    /// </summary>
    [HideInInspector]
    public BackBtnClickMgrDelegate BackBtnClickMgrDlgt;

    /// <summary>
    /// 是不是 由 hcs 进入
    /// </summary>
    [HideInInspector]
    public bool m_isFromHCS = false;

    private RecoveryUI recoveryUI;
    /// <summary>
    /// Set true when a detail response arrives. Reset by Init and by the ContentsData setter, and
    /// read only in GetVspVedioData.
    /// </summary>
    bool isGetContentsDone = false;
    /// <summary>
    /// Becomes true in GetVspVedioData only after the detail response has arrived.
    /// </summary>
    bool isGetVspDataDone = false;

    /// <summary>
    /// The catalog entry the panel was opened with. Init, OnPlayButtonClick and CornerImage read
    /// its category and corner info.
    /// </summary>
    private EPGCatagoryContentsData contentsData;
    public EPGCatagoryContentsData ContentsData
    {
        get
        {
            return contentsData;
        }
        set
        {
            // The placeholder goes in first so the previous video's cover is not left showing
            // while the new texture loads. onCoverImage ignores a null texture, so the placeholder
            // stays if the load fails.
            onCoverImage(MonoSingleton<ResourcesManager>.Instance.noitem);

            if (vedioNameTxt != null)
            {
                vedioNameTxt.text = string.Empty;
            }

            contentsData = value;

            isGetContentsDone = false;

            // For categories 7 and 8, the text and cover come straight from the catalog entry and
            // like/collect are hidden. For other categories the text waits for detail data, which
            // UpdateNormalUI applies.
            if (contentsData.category == 7 || contentsData.category == 8)
            {
                PhpShell.Instance.GetTexture(contentsData.posterListPath, onCoverImage, contentsData.id);
                // Ordinary spaces become non-breaking spaces, so TextMeshPro does not wrap the
                // brief at those spaces.
                vedioDetailTxt.text = contentsData.brief.Replace(" ", "\u00A0");
                vedioNameTxt.text = contentsData.contentName;

                //点赞和收藏都不显示
                ImageCollect.gameObject.transform.parent.gameObject.SetActive(false);
                ImageLikes.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                //点赞和收藏显示
                ImageCollect.gameObject.transform.parent.gameObject.SetActive(true);

                ImageLikes.gameObject.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Server detail for the current video. GetCatagoryContentsDetail writes it, and collect, like
    /// and GoToPlayScene read it, so it must be set before those run.
    /// </summary>
    private EPGContentsDetailsData contentsDetailData;

    public EPGContentsDetailsData ContentsDetailData
    {
        get
        {
            return contentsDetailData;
        }
    }

    /// <summary>
    /// Applies detail data to the cover, brief, title, like/collect icons and like count. In series
    /// mode it leaves contentsDetailData unchanged, so a refreshed root is shown without replacing
    /// the stored detail.
    /// </summary>
    public void UpdateNormalUI( EPGContentsDetailsData data)
    {
        Debug.Log("更新 首页详情");
        if(!Global.isSerial)
            contentsDetailData = data;
        PhpShell.Instance.GetTexture(data.posterListPath, onCoverImage, data.id);
        vedioDetailTxt.text = data.brief.Replace(" ", "\u00A0");
        vedioNameTxt.text = data.cnName;

        //VOD 点赞收藏
        if (data.isCollect != 0) ImageCollect.texture = MonoSingleton<ResourcesManager>.Instance.collect;
        else ImageCollect.texture = MonoSingleton<ResourcesManager>.Instance.nocollect;

        // Any nonzero flag counts as active. For example, isLike 1 shows the like texture and 0
        // shows nolike.
        if (data.isLike != 0) ImageLikes.texture = MonoSingleton<ResourcesManager>.Instance.like;
        else ImageLikes.texture = MonoSingleton<ResourcesManager>.Instance.nolike;

        goodTimesTxt.text = data.isLikeCount.ToString();
    }
    /// <summary>
    /// 初始化详情 UI  以及   请求界面数据
    /// </summary>
    public void Init()
    {
        // Clears the cached detail and play URL so a previous video's data cannot be reused when
        // this one is played.
        MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData = null;

        Global.currentVspVedioURL = null;
        isGetVspDataDone = false;
        isGetContentsDone = false;

        // When the user type string is "3", the main UI is shown here, and Update repeats the same
        // call every frame.
        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.ShowMainUI();
        }

        //VOD 
        if ( ContentsData.category == 2 || ContentsData.category == 4)
        {
            // Only categories 2, 4 and 9 request detail, and both branches make the same call.
            // Other categories rely on the catalog data already applied by the ContentsData
            // setter.
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(ContentsData.contentNumber, ContentsData.category);
        }else if(ContentsData.category == 9)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(ContentsData.contentNumber, ContentsData.category);
        }
    }

    //初始化chac
    private void OnEnable()
    {
        // Subscriptions here mirror the removals in OnDisable. The last step reports the page,
        // passing a null vodId when detail has not loaded yet because of the ?. operator.
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += this.ExitMgr;

        // Hides a corner badge left from an earlier video when the current entry has no corner
        // info. CornerImage shows it again.
        if (ContentsData ==  null || ContentsData.cornerInfo == null)
        {
            if (m_cornerImg != null)
            {
                m_cornerImg.gameObject.SetActive(false);
            }
        }

        // Fills min(downButton.Length, youLikeContentsData.Count) buttons. For example, 4 buttons
        // and 2 entries set the first two and leave the other two unchanged.
        for (int n = 0; n < downButton.Length && n < Global.youLikeContentsData.Count; n++)
            downButton[n].ContentsData = Global.youLikeContentsData[n];

        //网络请求绑定(垫底button)
        HttpInterface.GetCatagoryContentsDetailGlgt += GetCatagoryContentsDetail;
        HttpInterface.OnPlayCotinuationDlgt += this.PlayCotinuation;
        HttpInterface.OnSeriesContentListDlgt += this.SeriesContentListCallback;
        VSPInterface.GetPlayAuthenticateDataDlgt += this.OnGetVspPlayAuthenticateData;
        VSPInterface.GetPlayAuthenticateDataFailDlgt += this.OnGetVspPlayAuthenticateDataFail;
        VSPInterface.GetLiveAuthenticateDataDlgt += this.OnGetVspPlayAuthenticateData;
        VSPInterface.GetLiveAuthenticateDataFailDlgt += this.OnGetVspPlayAuthenticateDataFail;
        //点赞收藏回调

        HttpInterface.OnCollectionDlgt += OnCollectionAndLikedCallback;
        HttpInterface.OnLikedDlgt += OnCollectionAndLikedCallback;
        HttpInterface.OnPlayAuthenticateDlgt += this.CVRPlayAuthenticateCallback;

        //BI
        BiReportInterface.ReportPageInfo(PageTypeEnum.Detail, ContentsData.columnId, 0, "视频详情", string.Empty, ContentsDetailData?.vodId);
    }

    /// <summary>
    /// After a collect or like response, detail is requested again so the icons and like count come
    /// from the server. This needs contentsDetailData to be set.
    /// </summary>
    private void OnCollectionAndLikedCallback()
    {
        MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(contentsDetailData.contentNumber, contentsDetailData.category);
    }

    void Start()
    {
        // The scene must contain an active object named "RecoveryUI" with a RecoveryUI component,
        // or GetComponent is called on null.
        recoveryUI = GameObject.Find("RecoveryUI").GetComponent<RecoveryUI>();
        if (playButton.GetComponent<Button>())
        {
            playButton.GetComponent<Button>().onClick.AddListener(OnPlayButtonClick);
        }

        if (exitButton.GetComponent<Button>())
        {
            exitButton.GetComponent<Button>().onClick.AddListener(ExitMgr);
        }

        InitBottomCatagoryBtn();
    }

    /// <summary>
    /// 刷新 下边 四个 按钮
    /// </summary>
    private void SetDownButton()
    {
        for (int n = 0; n < downButton.Length && n < Global.youLikeContentsData.Count; n++)
            downButton[n].ContentsData = Global.youLikeContentsData[n];
    }

    //请求华为点播直播参数
    private void GetVspVedioData(EPGContentsDetailsData videodetail)
    {
        // Asks VSP for an authenticated address only when resourceType is nonzero. A zero
        // resourceType means GoToPlayScene uses broadcast4Address directly.
        Debug.Log("---------------------------******");

        // Category 2 authenticates by vodId and category 4 by channelId. Any other category sends
        // no request, so no success or failure callback follows.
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

        if (isGetContentsDone && !isGetVspDataDone)
        {
            isGetVspDataDone = true;
        }
    }

    /// <summary>
    /// Both the play and the live authentication successes end here. The returned playURL must
    /// contain "://" to pass the check in GoToPlayScene.
    /// </summary>
    private void OnGetVspPlayAuthenticateData(PlayAuthenticateResponse data)
    {
        Global.currentVspVedioURL = data.playURL;
        GoToPlayScene();
    }

    /// <summary>
    /// Shared by the play and live authentication failures. It only shows a message, and no retry
    /// is made.
    /// </summary>
    private void OnGetVspPlayAuthenticateDataFail(string result)
    {
        MessageBox.Instance.ShowNoBtnBox("哎呀，失败了！再试一下或者换个节目吧", Color.white, 3);
    }

    void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        // A null texture or a missing RawImage leaves the current cover as it is.
        if (null != data && null != coverRImage)
        {
            coverRImage.texture = data;
        }
    }

    void OnPlayButtonClick()
    {
        // Categories 2 and 4 take the single-video path: play authentication runs first and
        // CVRPlayAuthenticateCallback continues it. Other categories take the series path through
        // PlayContinuationReady and PlayCotinuation. Global.isSerial chooses between these paths
        // in every later callback.
        if (ContentsData.category == 2 || ContentsData.category == 4)
        {
            // The column id is 1 when the panel was entered from HCS, otherwise the column of the
            // Global play-auth content data.
            MonoSingleton<HttpInterfaceDataManager>.Instance.PlayAuthenticateReady(Global.s_cvrPlayAuthNdContentDetialData.contentNumber, m_isFromHCS ? 1 :  Global.s_cvrPlayAuthNeedContentData.columnId);
            Global.isSerial = false;
        }
        else
        {
            Global.isSerial = true;
            LoadingManager.Instance.LoadingSetActiv(true);
            //首页进入进入此方法
            MonoSingleton<HttpInterfaceDataManager>.Instance.PlayContinuationReady(BiReportInterface.s_appSystemInfo, Global.SitcomRoot.contentNumber);
        }
    }

    //获取视频播放地址
    void GoToPlayScene()
    {
        // Any exception in choosing the URL is caught here, and it hides the loading overlay and
        // shows a retry message.
        try
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData = null;

            // The series path plays cursitdetail. If its resourceType is nonzero,
            // currentVspVedioURL must already hold the address set by the VSP success callback.
            if (Global.isSerial)
            {
                if (Global.cursitdetail != null && Global.cursitdetail.resourceType == 0)
                    Global.currentVspVedioURL = Global.cursitdetail.broadcast4Address;

                Global.playSceneCurrentVedioDetail = Global.cursitdetail;
            }
            else
            {
                Global.playSceneCurrentVedioDetail = Global.currentVedioDetailData;
                // The single-video path plays currentVedioDetailData but takes the direct address
                // from contentsDetailData. Both are set from the same response in
                // GetCatagoryContentsDetail.
                if(contentsDetailData.resourceType == 0)
                    Global.currentVspVedioURL = contentsDetailData.broadcast4Address;
            }

            // Only a value containing "://" is treated as a playable URL. A null or bare value
            // shows the failure message instead.
            if (Global.currentVspVedioURL != null && Global.currentVspVedioURL.Contains("://"))
            {
                Global.playSceneURL = null;
                Debug.Log("------播放url-------:" + Global.currentVspVedioURL);

                StartCoroutine(DownLoadUrldetail(Global.currentVspVedioURL));//播放
            }
            else
            {
                MessageBox.Instance.ShowNoBtnBox("播放失败了，换一个节目试试", Color.white, 3);
            }
        }
        catch (Exception)
        {
            LoadingManager.Instance.LoadingSetActiv(false);
            MessageBox.Instance.ShowNoBtnBox("可能网络不稳定，请稍后重试",Color.white,3);
        }
    }

    /// <summary>
    /// Downloads an m3u8 master playlist to choose a bandwidth variant. For other URLs it only
    /// waits one frame, and the URL stays unchanged.
    /// </summary>
    IEnumerator DownLoadUrldetail(string url)
    {
        LoadingManager.Instance.LoadingSetActiv(true);

        Dictionary<string, string> urldic = new Dictionary<string, string>();
        if (url.Contains(".m3u8"))
        {
            Debug.Log("------下载 播放url 片头文件-------");
            WWW www = new WWW(url);
            yield return www;

            try
            {
                // Each line is split on commas. The part containing BANDWIDTH gives the key after
                // '=', and the next line, with its query string removed, gives the variant name.
                if (www.text.Contains(".m3u8"))
                {

                    string[] texts = www.text.Split('\n');

                    for (int i = 0; i < texts.Length; i++)
                    {

                        string[] s1 = texts[i].Split(',');
                        for (int j = 0; j < s1.Length; j++)
                        {
                            if (s1[j].Contains("BANDWIDTH"))
                            {
                                string[] s2 = s1[j].Split('=');
                                string[] s3 = texts[i + 1].Split('?');
                                // The variant name replaces "index.m3u8" in the master URL. For
                                // example, ".../index.m3u8" with next line "mid.m3u8?k=1" becomes
                                // ".../mid.m3u8" under key "2500000".
                                string urls = url.Replace("index.m3u8", s3[0]);
                                // Adding a duplicate bandwidth key throws. The catch below then
                                // ends parsing, and the entries already added are kept.
                                urldic.Add(s2[1], urls);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("m3u8 解析出错了！！！" + ex.Message);
            }
        }
        else
        {
            yield return null;
        }


        // Entries are checked in the dictionary's enumeration order. The first bandwidth strictly
        // between 2100000 and 3000000 wins and stops the loop.
        foreach (KeyValuePair<string, string> bandwidthUrl in urldic)
        {
            int bandwidth = 0;

            // Keys that do not parse as int are skipped. Exactly 2100000 falls in neither range,
            // and with no match the original URL is kept.
            if (int.TryParse(bandwidthUrl.Key, out bandwidth))
            {
                if (bandwidth > 2100000 && bandwidth < 3000000)
                {
                    Global.currentVspVedioURL = bandwidthUrl.Value;
                    Debug.Log("   码率：" + bandwidthUrl.Key + "    url：" + bandwidthUrl.Value);
                    break;
                }
                else if (bandwidth > 1400000 && bandwidth < 2100000)
                {
                    Global.currentVspVedioURL = bandwidthUrl.Value;
                    Debug.Log("   码率：" + bandwidthUrl.Key + "    url：" + bandwidthUrl.Value);
                }
            }
        }

        BiReportInterface.GetVideoPlayInfo(Global.playSceneCurrentVedioDetail);

        // This flag is also set by Update, and neither place in the code shown reads it.
        m_hasGetContentsFlg = true;
        //加载界面
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// 点击收藏事件
    /// </summary>
    public void OncollectButtonClick()
    {

        // The same user type "3" check as Init: the login button is clicked instead of changing
        // the collection.
        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.login.UserCenterBtnOnClick();
        }
        else
        {
            // The request sends 1 to collect or 0 to remove. The local flag flips at once, and the
            // icon changes only when OnCollectionAndLikedCallback reloads detail.
            if (contentsDetailData.isCollect == 0)
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientCollectionReady(contentsDetailData.contentNumber, contentsDetailData.category, 1);
                contentsDetailData.isCollect = 1;
            }
            else
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientCollectionReady(contentsDetailData.contentNumber, contentsDetailData.category, 0);
                contentsDetailData.isCollect = 0;
            }
        }
    }

    /// <summary>
    /// 点击喜欢事件
    /// </summary>
    public void OnlikeButtonClick()
    {

        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.login.UserCenterBtnOnClick();
        }
        else
        {
            // The icon shows liked even when the video was already liked. No request removes a
            // like, so a second click sends nothing.
            ImageLikes.texture = MonoSingleton<ResourcesManager>.Instance.like;
            if (contentsDetailData.isLike == 0)
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.SetClientLikesReady(contentsDetailData.contentNumber, contentsDetailData.category);
            }
        }
    }




    IEnumerator LoadScene()
    {
        Debug.Log("类型："+ Global.playSceneCurrentVedioDetail.videoType);
        string scenename = string.Empty;
        // videoType picks the scene and its background. 1, 2, 3 and 13 use the IMAX player, 4, 6,
        // 7 and 11 the 180 scene, and 5, 8 and 9 the 360 scene with no background. Any other type
        // leaves the scene name empty.
        switch (Global.playSceneCurrentVedioDetail.videoType)
        {
            case 1:
            case 2:
            case 3:
            case 13: scenename = "IMAXScenePlayer"; Global.playSceneBG = "IMAXSceneBG_VIP"; break;
            case 4:
            case 6:
            case 7:
            case 11: scenename = "VideoPlayScene180"; Global.playSceneBG = "VideoPlayScene180_BGLive"; break;
            case 5:
            case 8:
            case 9: scenename = "VideoPlayScene360"; Global.playSceneBG = null; break;
        }

        AsyncOperation op = SceneManager.LoadSceneAsync(scenename);

        if (op.progress > 0.9f)
        { LoadingManager.Instance.LoadingSetActiv(false); }
        yield return op;
    }

    //退出
    public void ExitMgr()
    {
        // Back and exit do nothing outside the main UI scene, which includes while a play scene is
        // active.
        if (SceneManager.GetActiveScene().name.Contains("EVDELIAMainUi"))
        {
            //快速点击 success ， 会关掉 数据请求界面  加一个保护

            LoadingManager.Instance.LoadingSetActiv(false);

            if (BackBtnClickMgrDlgt != null)
            {
                BackBtnClickMgrDlgt();
            }

        }
    }

    //角标
    private Image m_cornerImg;
    /// <summary>
    /// Builds or reuses the corner badge on the cover, sized 17% by 15% of the cover rect. For
    /// example, a 400x600 cover gives 68x90. Without a cover the size is fixed at 17x15, and a null
    /// sprite hides the badge.
    /// </summary>
    public void CornerImage(Sprite sprite)
    {
        if (sprite != null)
        {
            float width = 0;
            float height = 0;
            if (coverRImage != null)
            {
                width = coverRImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17 / 100;
                height = coverRImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15 / 100;
            }
            else
            {
                width = 17;
                height = 15;
            }
            Debug.Log("OnCornerImage:" + width + "," + height);
            if (m_cornerImg != null)
            {
                if (m_cornerImg != null)
                {
                    m_cornerImg.gameObject.SetActive(true);
                }
            }
            else
            {
                // The badge is created once from the Resources prefab "Prefabs/CornerImg" and kept
                // in m_cornerImg for later calls.
                var cornerObj = (GameObject)Instantiate(Resources.Load("Prefabs/CornerImg"));
                if (coverRImage != null)
                {
                    // Setting transform.parent keeps the world transform. This is why the scale,
                    // position and rotation are reset to local defaults right after.
                    cornerObj.transform.parent = coverRImage.gameObject.transform;
                }
                else
                {
                    cornerObj.transform.parent = gameObject.transform;
                }
                cornerObj.transform.localScale = Vector3.one;
                cornerObj.SetActive(true);
                m_cornerImg = cornerObj.GetComponent<Image>();
            }
            // Centring comes before the position branches, so a missing corner info or position 0
            // leaves the badge in the middle of the cover.
            m_cornerImg.gameObject.transform.localPosition = Vector3.zero;
            m_cornerImg.gameObject.transform.localEulerAngles = Vector3.zero;
            m_cornerImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            m_cornerImg.sprite = sprite;
            //左上右下
            if (contentsData == null || contentsData.cornerInfo == null || contentsData.cornerInfo.position == 0)
            {
                return;
            }
            else if (contentsData.cornerInfo.position == 1)//1为左上
            {
                // Each branch pins the badge to two parent edges with zero inset. It passes the
                // rect size read back from the badge so the size just set is kept.
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
            }
            else if (contentsData.cornerInfo.position == 2)//2右上
            {
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
            }
            else if (contentsData.cornerInfo.position == 3)//3左下
            {
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
            }
            else if (contentsData.cornerInfo.position == 4)//4右下
            {
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
            }
            else
            {
                // Any position outside 0 to 4 falls back to the top-right corner, the same as
                // position 2.
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
                m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
            }
        }
        else
        {
            if (m_cornerImg != null)
            {
                m_cornerImg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// call back of getting details
    /// </summary>
    /// <param name="data"></param>
    void GetCatagoryContentsDetail(EPGCatagoryContentDetailsResponse data)
    {
        //如果当前场景是播放场景 则 直接返回  快速点击  逻辑改变导致
        if (SceneManager.GetActiveScene().name.Contains("Play"))
            return;

        // Reached only when the active scene name does not contain "Play". Responses that arrive
        // during playback are dropped.
        isGetContentsDone = true;
        Debug.Log("  详情UI  接受到详情返回  ");

        //是否是剧集
        if(Global.isSerial)
        {

            
            // In series mode a response counts as the series root when no root is stored yet.
            // Later responses with the same contentNumber refresh the root, for example after
            // collect or like.
            if(Global.SitcomRoot == null)
            {
                Debug.Log("  是剧集 更新详情 ");
                //是剧集 第一次更新界面
                Global.SitcomRoot = data.data;
                contentsDetailData = data.data;
                UpdateNormalUI(Global.SitcomRoot);
            }
            else if(data.data.contentNumber == Global.SitcomRoot.contentNumber)
            {
                //是剧集 可以刷新界面  ---  收藏和 更多剧集 切换 源剧详情
                Global.SitcomRoot = data.data;
                Debug.Log(" 只是更新 详情  ");
                UpdateNormalUI(Global.SitcomRoot);
            }
            else
            {
                // Any other series response is an episode chosen by SeriesContentListCallback. It
                // becomes the play target for GoToPlayScene and for play authentication.
                Debug.Log("  是剧集 播放  ");
                Global.cursitdetail = data.data;
                Global.s_cvrPlayAuthNdContentDetialData = data.data;

                // A resourceType of 0 plays the direct address at once. Otherwise play
                // authentication runs, and CVRPlayAuthenticateCallback sends the episode to
                // GetVspVedioData.
                if (data.data.resourceType == 0)//丰富
                {

                    GoToPlayScene();
                }
                else
                {
                    MonoSingleton<HttpInterfaceDataManager>.Instance.PlayAuthenticateReady(Global.s_cvrPlayAuthNdContentDetialData.contentNumber, m_isFromHCS ? 1 : Global.s_cvrPlayAuthNeedContentData.columnId);
                }
            }

        }
        else
        {
            // In single-video mode each response replaces the panel's detail and the Global play
            // data. Only categories 2, 4 and 9 redraw the UI.
            Debug.Log("  不是 剧集  更新详情 ");
            contentsDetailData = data.data;

            Global.s_cvrPlayAuthNdContentDetialData = data.data; //当前选择的详情数据
            Global.currentVedioDetailData = contentsDetailData;

            if (contentsDetailData.category == 2 || contentsDetailData.category == 4 || contentsDetailData.category == 9) //特色展示
            {
                UpdateNormalUI(contentsDetailData);
            }
        }
    }

    /// <summary>
    /// getting seriescontentlist
    /// </summary>
    void GetSeriesContentList()
    {
        // When continuation info carries level children, that level's content number is requested
        // and the root's child with the same number becomes currentCatagoryData. If several
        // children match, the last one is used.
        if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren != null)
        {//play由播放页进入
            ContentNumber = Global.playCotinuationInfo.DramaSeriesLevelInfo.contentNumber;
            if (Global.SitcomRoot != null && Global.SitcomRoot.children != null && Global.SitcomRoot.children.Count > 0)
            {
                Debug.Log("有子级   获取  下一层");
                Global.sitcomClassification = Global.SitcomRoot.children;
                for (int i = 0; i < Global.sitcomClassification.Count; i++)
                {
                    if (Global.sitcomClassification[i].contentNumber == ContentNumber)
                    {
                        Global.currentCatagoryData = Global.sitcomClassification[i];
                    }
                }

            }

            // An empty level number falls back to the content number of the stored detail.
            if (string.IsNullOrEmpty(ContentNumber))
            {
                ContentNumber = contentsDetailData.contentNumber;
            }

            MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
        }
        else
        {
            // Without continuation children, the first child of the root is requested. A root with
            // no children requests its own detail content number.
            if (Global.SitcomRoot != null && Global.SitcomRoot.children != null && Global.SitcomRoot.children.Count > 0)
            {
                Debug.Log(" 获取  二层下列表");
                Global.sitcomClassification = Global.SitcomRoot.children;
                Global.currentCatagoryData = Global.sitcomClassification[0];
                ContentNumber = Global.currentCatagoryData.contentNumber;
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
            }
            else
            {
                Debug.Log(" 没有  二层");
                ContentNumber = contentsDetailData.contentNumber;
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(ContentNumber);
            }
        }
    }

    /// <summary>
    /// callback of seriescontentList
    /// </summary>
    /// <param name="data"></param>
    void SeriesContentListCallback(SeriesContentList data)
    {
        // Reached only outside play scenes. The list is cached in sitcomVideoDic under the level
        // number of its first item.
        if (SceneManager.GetActiveScene().name.Contains("Play"))
            return;

        Debug.Log("***************剧集下内容列表返回" + data.ToString());


        if (data.data != null && data.data.Count > 0)
        {
            Global.sitcomVideoDic[data.data[0].dramaSeriesLevelNum] = data.data;
        }

        // With no levels known, a single entry is made from ContentNumber and the detail name, so
        // the series view always has one level.
        if (Global.sitcomClassification.Count == 0)
        {
            SeriesVideo info = new SeriesVideo();
            info.contentNumber = ContentNumber;
            info.levelName = contentsDetailData.cnName;
            Global.sitcomClassification.Add(info);
            Global.currentCatagoryData = info;
        }

        if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null)
        {

            // Continuation without level children requests that level's detail when its number
            // differs from dramaSeriesContentNumber, otherwise the first listed episode. With
            // children, the child's content number is requested.
            if (Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren == null) //probably 集 or 播放按钮进入详情  的剧集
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
            else//epg点击进入详情 更新 切集播放
            {
                StartCoroutine(GetContentsDetailReady(Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren.contentNumber, Global.playCotinuationInfo.category));
            }
        }
        else
        {
            // With no continuation info, the first episode in the list is requested. Its detail
            // response goes through the episode branch of GetCatagoryContentsDetail.
            StartCoroutine(GetContentsDetailReady(data.data[0].contentNumber, data.data[0].category));
        }

    }

    IEnumerator GetContentsDetailReady(string contentNumber, int category)
    {
        // Waits one frame so the detail request is sent after the current callback returns, not
        // inside it.
        yield return null;
        Debug.Log("   获取 具体哪一集的 详情");

        MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(contentNumber, category);
    }

    /// <summary>
    /// Defers GetVspVedioData by one frame in the same way.
    /// </summary>
    IEnumerator GetVspVedioUrlData(EPGContentsDetailsData data)
    {
        yield return null;
        GetVspVedioData(data);

    }

    void PlayCotinuation(EPGPlayContinuationRespone data)
    {

        // Continuation responses are dropped while a play scene is active.
        if (SceneManager.GetActiveScene().name.Contains("Play"))
            return;

        // A null response keeps the previous continuation info. dramaSeriesLevelInfo arrives as a
        // JSON string, and LitJson parses it into DramaSeriesLevelInfo only when it is non-empty.
        if (data != null && data.data != null)
        {
            Global.playCotinuationInfo = data.data;
            if (!string.IsNullOrEmpty(Global.playCotinuationInfo.dramaSeriesLevelInfo))
            {//not null
                Global.playCotinuationInfo.DramaSeriesLevelInfo = LitJson.JsonMapper.ToObject<DramaSeriesLevel>(Global.playCotinuationInfo.dramaSeriesLevelInfo);
            }
        }

        if (Global.isSerial)
        {
            //go to seriesView
            GetSeriesContentList();

        }
        else
        {
            // Single videos with resourceType 0 play their direct address. Any other resourceType
            // goes through VSP authentication, whose callback calls GoToPlayScene.
            if (Global.currentVedioDetailData.resourceType == 0)
            {
                GoToPlayScene();
            }
            else
            {
                GetVspVedioData(Global.currentVedioDetailData);//通用
            }
        }
    }

    private void InitBottomCatagoryBtn()
    {
        for (int n = 0; n < this.downButton.Length; n++)
        {
            // Gives each bottom button the detail panel object from UIMainCenter and marks it as
            // outside the play scene.
            this.downButton[n].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            this.downButton[n].m_morePanelObj = null;
            this.downButton[n].GoToMorePanelDlgt += null;
            this.downButton[n].GoToVideoDetailPanelDlgt += null;
            this.downButton[n].IsInPlayScene = false;
        }
    }

    void Update()
    {
        if (Global.s_currentCvrUserType == "3")
        {
            MonoSingleton<UIMainCenter>.Instance.ShowMainUI();
        }

        // The flag is set once both the EPG and VSP interfaces report Waiting.
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus == EPGStatus.Waiting && MonoSingleton<VSPInterface>.Instance.vspStatus == VSPStatus.Waiting && !m_hasGetContentsFlg)
        {
            m_hasGetContentsFlg = true;
        }

    }

    void OnDisable()
    {
        // Every handler added in OnEnable is removed here, so the static delegates do not call
        // into a disabled panel. Both methods must be kept in step.
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= this.ExitMgr;

        //网络请求注销绑定
        HttpInterface.GetCatagoryContentsDetailGlgt -= GetCatagoryContentsDetail;
        HttpInterface.OnPlayCotinuationDlgt -= this.PlayCotinuation;
        HttpInterface.OnSeriesContentListDlgt -= this.SeriesContentListCallback;
        VSPInterface.GetPlayAuthenticateDataDlgt -= this.OnGetVspPlayAuthenticateData;
        VSPInterface.GetPlayAuthenticateDataFailDlgt -= this.OnGetVspPlayAuthenticateDataFail;
        VSPInterface.GetLiveAuthenticateDataDlgt -= this.OnGetVspPlayAuthenticateData;
        VSPInterface.GetLiveAuthenticateDataFailDlgt -= this.OnGetVspPlayAuthenticateDataFail;
        //点赞收藏回调
        HttpInterface.OnCollectionDlgt -= OnCollectionAndLikedCallback;
        HttpInterface.OnLikedDlgt -= OnCollectionAndLikedCallback;
        HttpInterface.OnPlayAuthenticateDlgt -= this.CVRPlayAuthenticateCallback;
    }

  
    /// <summary>
    /// 点击开始播放按钮 鉴权  回调
    /// </summary>
    /// <param name="flg"></param>
    /// <param name="requestStr"></param>
    private void CVRPlayAuthenticateCallback(bool flg, string requestStr)
    {
        //中间页直接播放   如果是 剧集
        if (Global.isSerial)
        {
            // Runs on every authentication response without reading its arguments. For a series,
            // the episode in cursitdetail goes straight to VSP address resolution.
            GetVspVedioData(Global.cursitdetail);
        }
        else
        {
            // Single videos request play continuation next, and PlayCotinuation then decides
            // between direct play and VSP.
            MonoSingleton<HttpInterfaceDataManager>.Instance.PlayContinuationReady(BiReportInterface.s_appSystemInfo, Global.currentVedioDetailData.contentNumber);
        }
    }
    /// <summary>
    /// Set true by DownLoadUrldetail and by Update. Nothing in this class resets it.
    /// </summary>
    private bool m_hasGetContentsFlg = false;
    /// <summary>
    /// The series level last requested from GetSeriesContentList. SeriesContentListCallback uses it
    /// when it creates the single level entry.
    /// </summary>
    private string ContentNumber;
}
