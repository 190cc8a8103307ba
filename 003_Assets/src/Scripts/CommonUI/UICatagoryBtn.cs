/*
 * Shows one content entry in a category list and routes a click on it to the matching page.
 * Assigning ContentsData shows a placeholder cover, clears the title and resets a done flag.
 * Update then calls GetContents every frame until it has requested the poster and corner textures
 * once through PhpShell. Those requests report back through onCoverImage and OnCornerImage. The
 * click handler picks the target by the entry's category and by whether the button sits in the
 * play scene: the video detail panel, the more panel, the image play scene, or history deletion.
 * Pointer hover doubles the title's height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using PriteTo.StanderMobile.Data;

/// <summary>
/// 内容类型列表的按钮类
/// </summary>
public class UICatagoryBtn : MonoBehaviour
                            ,IPointerEnterHandler //声明事件触发器，鼠标在自身范围停留
                            ,IPointerExitHandler //声明事件触发器，鼠标离开自身范围
{
    [HideInInspector]
    public delegate void GoToMorePanelDelegate();    //更多页面跳转委托
    [HideInInspector]
    public GoToMorePanelDelegate GoToMorePanelDlgt; //更多页面跳转动作
    [HideInInspector]
    public delegate void GoToVideoDetailPanelDelegate();    //视频详情页面跳转委托
    [HideInInspector]
    public GoToVideoDetailPanelDelegate GoToVideoDetailPanelDlgt; //视频详情页面跳转动作

    public Image CoverImage;
    public RawImage CoverRImage;
    public TextMeshProUGUI Name;
    public Image IconImage;
    public GameObject m_playButtonObj;    //播放按钮面板元素
    public Image m_cornerImg;       //角标

    [HideInInspector]
    public GameObject m_videoDetailObj;    //普通视频详情页面元素
    [HideInInspector]
    public GameObject m_morePanelObj;    //极速版智能搜索视频详情页面元素
    public int m_nameFirstLength = 11;
    /// <summary>
    /// When false, SetCornerImg still builds and places the corner but then hides it.
    /// </summary>
    public bool m_showCornerFlg = true;

    /// <summary>
    /// Makes GetContents request the textures only once per assigned data; the ContentsData setter
    /// clears it so new data is fetched on the next Update.
    /// </summary>
    bool isGetContentsDone = false;
    EPGCatagoryContentsData contentsData;
    bool m_isInPlayScene = false;

    /// <summary>
    /// The title's normal height, taken in Start. It stays 0 until then, so the first OnEnable
    /// (which runs before Start) skips the height reset.
    /// </summary>
    private float m_oneSizeDeltaY = 0;
    private bool m_IPointIn = false;//指针是否在按钮上
    private RecoveryUI recoveryUI;

    private UIMorePanel m_uiMorePanel;

    
    /// <summary>
    /// Hooks OnButtonClick to the first Button under the play button object; without it a click on
    /// this entry does nothing.
    /// </summary>
    private void Awake()
    {
        if (m_playButtonObj != null)
        {
            if (m_playButtonObj.GetComponentInChildren<Button>() != null)
            {
                m_playButtonObj.GetComponentInChildren<Button>().onClick.AddListener(OnButtonClick);
            }
        }
    }

    private void OnEnable()
    {
        if (Name == null)
        {
            Name = transform.Find("Background/Title Text Hover") != null ? transform.Find("Background/Title Text Hover").GetComponent<TextMeshProUGUI>() : null;
        }
        // Puts the title back to one line height, so an entry that was turned off while hovered
        // does not come back with the doubled height.
        if (m_oneSizeDeltaY != 0)
            Name.rectTransform.sizeDelta = new Vector2(Name.rectTransform.sizeDelta.x, m_oneSizeDeltaY);
    }

    private void Start() {
        if (Name != null)
        {
            m_oneSizeDeltaY = Name.rectTransform.sizeDelta.y;
        }
    }

    void Update()
    {
        // Polls every frame; GetContents returns at once after its first successful pass for the
        // current data.
        GetContents();
    }

    /// <summary>
    /// Fills the given detail panel with this entry. Category 9 sets the serial flag and any other
    /// category clears the sitcom data, before the panel is initialised and given the corner sprite
    /// or null.
    /// </summary>
    public void SetContentsData(UIVedioDetail vedioDetailUI)
    {
        if (contentsData.category == 9)
        {
            Global.isSerial = true;
        }
        else
        {
            Global.ClearSitcomdata();
        }
        Debug.Log("--------------------------------------" + gameObject.name);
        vedioDetailUI.ContentsData = contentsData;
        vedioDetailUI.Init();
        if (contentsData!=null && contentsData.cornerInfo != null)
        {
            // Passes on the sprite already built on this button's corner image, so the panel shows
            // the same corner without downloading it again.
            vedioDetailUI.CornerImage(m_cornerImg.sprite);
        }
        else
        {
            vedioDetailUI.CornerImage(null);
        }
    }

    public EPGCatagoryContentsData ContentsData
    {
        get{ return contentsData; }
        // Shows the placeholder cover and clears the title first, so a reused entry does not keep
        // the old poster while the new one loads. Setting null leaves the placeholder in place,
        // and GetContents then hides the corner.
        set {
            Debug.Log(gameObject.name);
            onCoverImage(ResourcesManager.Instance.noitem);
            if (Name != null)
            {
                Name.text = string.Empty;
            }
            contentsData = value;
            isGetContentsDone = false;
        }
    }

    public bool IsInPlayScene
    {
        get { return m_isInPlayScene; }
        set { m_isInPlayScene =value; }
    }

    void GetContents()
    {
        if (isGetContentsDone == false)
        {
            if (ContentsData != null)
            {
                // The result comes back through onCoverImage; the content id is passed along with
                // the poster path.
                PhpShell.Instance.GetTexture(contentsData.posterListPath, onCoverImage, contentsData.id);

                if (contentsData.cornerInfo != null)
                {
                    Debug.Log(contentsData.contentName + "     角标下载  ：" + Global.s_panoramaListUrl + contentsData.cornerInfo.storagePath);
                    PhpShell.Instance.GetTexture(contentsData.cornerInfo.storagePath, OnCornerImage, contentsData.cornerInfo.id);
                    if (CoverImage!=null)
                    {
                        Debug.Log(CoverImage.gameObject.GetComponent<RectTransform>().rect.width + "," + CoverImage.gameObject.GetComponent<RectTransform>().rect.height);
                    }
                    if (CoverRImage!=null)
                    {
                        Debug.Log(CoverRImage.gameObject.GetComponent<RectTransform>().rect.width + "," + CoverRImage.gameObject.GetComponent<RectTransform>().rect.height);
                    }
                }
                else
                {
                    // No corner info: hides any corner left over from earlier data, but only while
                    // m_showCornerFlg is true.
                    if (m_cornerImg != null && m_showCornerFlg)
                    {
                        m_cornerImg.gameObject.SetActive(false);
                    }
                }

                if (Name != null)
                {
                    Name.text = ContentsData != null ? contentsData.contentName : null;
                    // Keeps the hover state: a pointer already on the entry gets the doubled
                    // height, for example 40 becomes 80.
                    if(m_IPointIn)
                        Name.rectTransform.sizeDelta = new Vector2(Name.rectTransform.sizeDelta.x, m_oneSizeDeltaY * 2);
                    else
                        Name.rectTransform.sizeDelta = new Vector2(Name.rectTransform.sizeDelta.x, m_oneSizeDeltaY);
                }
                // Set only in this branch, so while ContentsData is null each frame keeps hiding
                // the corner and checking again.
                isGetContentsDone = true;
            }
            else
            {
                if (m_cornerImg != null)
                {
                    m_cornerImg.gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// CoverImage takes priority over CoverRImage. On the Image path the old sprite is destroyed
    /// before a new one covering the whole texture is made, and any error from that destroy is
    /// swallowed.
    /// </summary>
    void onCoverImage(Texture data)
    {
        if (data != null)
        {
            Texture2D texture2D = (Texture2D)data;
            if (CoverImage != null)
            {
                try
                {
                    Destroy(CoverImage.sprite);
                }catch(Exception ex)
                { }
                CoverImage.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
            }
            else if (CoverRImage != null)
            {
                CoverRImage.texture = texture2D;
            }
        }
    }

    void onIconImage(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            IconImage.sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }

    /// <summary>
    /// Sizes the corner at 17% of the cover's width and 15% of its height. For example, a 200×300
    /// cover gives 34×45, and with no cover the size is 17×15. The cornerInfo check is repeated
    /// because the data may have changed since the download began.
    /// </summary>
    void OnCornerImage(Texture2D texture)
    {
        if (texture!=null)
        {
            float cornerWidth = 0.0f;
            float cornerHeight = 0.0f;
            if (CoverImage != null)
            {
                cornerWidth = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17.0f / 100.0f;
                cornerHeight = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15.0f / 100.0f;
            }
            else if (CoverRImage != null)
            {
                cornerWidth = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17.0f / 100.0f;
                cornerHeight = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15.0f / 100.0f;
            }
            else
            {
                cornerWidth = 17.0f;
                cornerHeight = 15.0f;
            }
            Debug.Log("OnCornerImage:" + cornerWidth + "," + cornerHeight);
            if (contentsData != null && contentsData.cornerInfo != null)
            {
                SetCornerImg(texture, contentsData.cornerInfo.position, cornerWidth, cornerHeight);
            }
        }
    }

    /// <summary>
    /// Reuses m_cornerImg when it exists. Otherwise it loads the CornerImg prefab and parents it
    /// beside the cover, so the corner overlays the cover rather than sitting inside it.
    /// </summary>
    void SetCornerImg(Texture texture, int position, float width, float height)
    {

        if (m_cornerImg != null)
        {
            if (m_cornerImg != null)
            {
                m_cornerImg.gameObject.SetActive(true);
            }
        }
        else
        {
            GameObject cornerImgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/CornerImg"));
            if (CoverImage != null)
            {
                cornerImgObj.transform.parent = CoverImage.gameObject.transform.parent;
            }
            else if (CoverRImage != null)
            {
                cornerImgObj.transform.parent = CoverRImage.gameObject.transform.parent;
            }
            else
            {
                cornerImgObj.transform.parent = this.gameObject.transform;
            }
            cornerImgObj.transform.localScale = Vector3.one;
            cornerImgObj.SetActive(true);

            m_cornerImg = cornerImgObj.GetComponent<Image>();
        }
        // Resets position and rotation so an instance that was reused or just created starts
        // centred before it is anchored below.
        m_cornerImg.gameObject.transform.localPosition = Vector3.zero;
        m_cornerImg.gameObject.transform.localEulerAngles = Vector3.zero;
        m_cornerImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        //      1
        //  4       2
        //      3
        m_cornerImg.type = Image.Type.Sliced;
        m_cornerImg.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        RectTransform.Edge edgeone;
        RectTransform.Edge edgetwo;
        // Position 1 is top-left, 2 top-right, 3 bottom-left and 4 bottom-right; any other value
        // falls back to top-right.
        if (position == 1)
        {
            edgeone = RectTransform.Edge.Top;
            edgetwo = RectTransform.Edge.Left;
        }
        else if (position == 2)
        {
            edgeone = RectTransform.Edge.Top;
            edgetwo = RectTransform.Edge.Right;
        }
        else if (position == 3)
        {
            edgeone = RectTransform.Edge.Bottom;
            edgetwo = RectTransform.Edge.Left;
        }
        else if (position == 4)
        {
            edgeone = RectTransform.Edge.Bottom;
            edgetwo = RectTransform.Edge.Right;
        }
        else
        {
            edgeone = RectTransform.Edge.Top;
            edgetwo = RectTransform.Edge.Right;
        }
        // Pins the corner flush against the chosen vertical and horizontal parent edges, keeping
        // the height and width it already has.
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edgeone, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edgetwo, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);

        if(m_showCornerFlg == false)
        {
            m_cornerImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The checks run in order: the user type gate, then history delete mode, then the empty entry,
    /// then the already-playing entry. Only after those does it branch on category.
    /// </summary>
    void OnButtonClick()
    {
        if (Global.s_currentCvrUserType == "3")   //CVR限时体验套餐，只能查看导航页面
        {
            UIMainCenter.Instance.ShowUserCenterUI();
            return;
        }

        // In delete mode on the panel at uilist[2], a click removes this entry instead of opening
        // it. The id is kept, the entry is emptied back to the placeholder, and the deletion is
        // requested.
        if (ContentsData!=null && UIMainCenter.Instance.uilist[2].activeSelf && Global.HistoryDeleteStatus)
        {
            List<long> list = new List<long>();
            list.Add(ContentsData.id);
            ContentsData = null;
            HttpInterfaceDataManager.Instance.DeleteHistoryReady(list);
            return;
        }

        Global.ClearSitcomdata();
        if (ContentsData==null)
        {
            return;
        }

        Debug.Log("  点击了   ：" + ContentsData.contentName);

        // The same content is already loaded in the play scene, so the click is ignored.
        if (Global.playSceneCurrentVedioDetail != null
            && Global.playSceneCurrentVedioDetail.contentNumber == ContentsData.contentNumber)
        {
            return;
        }
        Debug.Log("内容类型：" + ContentsData.category);
        
        // Stored for every category that reaches this point, before the branch runs.
        Global.s_cvrPlayAuthNeedContentData = contentsData;
        // Categories 2 and 4: in the play scene it clears the current category data and requests
        // the details directly; elsewhere it fills the detail panel and navigates.
        if (ContentsData.category == 2 || ContentsData.category == 4)
        {
            if (m_isInPlayScene)
            {
                Global.currentCatagoryData = null;
                HttpInterfaceDataManager.Instance.GetContentsDetailReady(contentsData.contentNumber, contentsData.category);
            }
            else
            {
                UIVedioDetail vedioDetailUI = m_videoDetailObj.GetComponentInChildren<UIVedioDetail>();
                SetContentsData(vedioDetailUI);

                if (GoToVideoDetailPanelDlgt != null)
                {
                    //跳转视频详情
                    GoToVideoDetailPanelDlgt();
                }
            }
        }
        else if (ContentsData.category == 5)
        {
            // Category 5 records the chosen content, then loads the image play scene.
            Global.SelcedScenicspotContents = contentsData;
            GotoImagePlay();
        }
        else if (ContentsData.category == 6)
        {
            // The true argument lets the lookup find a UIMorePanel that is currently inactive.
            UIMorePanel uiMorePanel = m_morePanelObj.GetComponentInChildren<UIMorePanel>(true);
            Debug.Log(contentsData.columnId);
            uiMorePanel.InitToSpecial(contentsData.contentName,contentsData,m_isInPlayScene);

            if (GoToMorePanelDlgt != null)
            {
                //转到极速版智能搜索面板
                GoToMorePanelDlgt();
            }
        }
        else if(ContentsData.category==9)
        {
            // Category 9 follows the same path as 2 and 4, but it also sets the serial flag and
            // leaves the current category data alone. Any other category does nothing beyond
            // clearing the sitcom data.
            Global.isSerial = true;
            if (m_isInPlayScene)
            {
                HttpInterfaceDataManager.Instance.GetContentsDetailReady(contentsData.contentNumber, ContentsData.category);
            }
            else
            {
                UIVedioDetail vedioDetailUI = m_videoDetailObj.GetComponentInChildren<UIVedioDetail>();
                SetContentsData(vedioDetailUI);

                if (GoToVideoDetailPanelDlgt != null)
                {
                    //跳转视频详情
                    GoToVideoDetailPanelDlgt();
                }
            }
        }
    }
    
    /// <summary>
    /// Caches the RecoveryUI component found by name if it is not already cached. It then shows the
    /// loading panel, starts the async scene load and hides all main UI. If any of that throws, it
    /// hides the loading panel and shows a network message.
    /// </summary>
    void GotoImagePlay()
    {
        GameObject rcUI = GameObject.Find("RecoveryUI");
        if (recoveryUI == null && rcUI != null)
        {
            recoveryUI = rcUI.GetComponent<RecoveryUI>();
        }

        try
        {
            HttpInterfaceDataManager.Instance.EGPContentsDetailData = null;
            LoadingManager.Instance.LoadingSetActiv(true, -1);
            StartCoroutine(LoadImagePlayScene());
            UIMainCenter.Instance.HideAllUI();
        }
        catch (Exception ex)
        {
            LoadingManager.Instance.LoadingSetActiv(false, -1);
            MessageBox.Instance.ShowNoBtnBox("可能网络不稳定，请稍后重试", Color.white, 3);
        }
    }

    /// <summary>
    /// Progress is read once, right after the load starts, so the loading panel is hidden here only
    /// if the scene is already past 0.9. The yield then waits for the load to finish.
    /// </summary>
    IEnumerator LoadImagePlayScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("ImagePlayScene");
        if (async.progress > 0.9f)
        {
            LoadingManager.Instance.LoadingSetActiv(false, -1);
        }
        yield return async;
    }

    // 指针离开
    public void OnPointerExit(PointerEventData eventData)
    {
        m_IPointIn = false;
        // The bool test on Name also fails for a destroyed component, not only for null.
        if (Name)
        {
            Name.rectTransform.sizeDelta = new Vector2(Name.rectTransform.sizeDelta.x, m_oneSizeDeltaY);
        }
    }

    // 指针移到范围内
    public void OnPointerEnter(PointerEventData eventData)
    {
        m_IPointIn = true;
        if (Name)
        {
            // Doubles the title's saved height so a long name can show a second line; a height of
            // 40 becomes 80.
            Name.rectTransform.sizeDelta = new Vector2(Name.rectTransform.sizeDelta.x, m_oneSizeDeltaY * 2);
        }
    }
}
