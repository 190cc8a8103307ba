/*
 * Shows one watch-history entry as a poster button and opens the video detail panel when it is
 * clicked. Assigning ContentsData shows the placeholder cover, clears the title and clears the
 * loaded flag. Update then calls GetContents each frame, which requests the poster once and fills
 * in the title. Start finds the cover and title in the children and wires the click. A click hides
 * the list three parents up, shows vedioDetail and passes it a category-shaped copy of the record.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PriteTo.StanderMobile.Data;
using Newtonsoft.Json;

//历史按钮控制脚本
public class UIHistoryBtn : MonoBehaviour {

    public Image CoverImage;
    public RawImage CoverRImage;
    public Text Name;
    public Image IconImage;

    public UIVedioDetail vedioDetail;

    /// <summary>
    /// Cleared by the ContentsData setter and set by GetContents, so each assigned record issues
    /// one poster request, not one per frame.
    /// </summary>
    private bool isGetContentsDone = false;
    private EPGVedioHistoryData contentsData;
    private Items itemData;
    //角标图片
    Image m_cornerImg;
    void Awake()
	{

    }

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        

    }

    /// <summary>
    /// 内容数据
    /// </summary>
    public EPGVedioHistoryData ContentsData
    {
        get { return contentsData; }
        set
        {
            // Resets the cover to the placeholder first, so a reused button never shows the
            // previous record's poster while the new one downloads.
            onCoverImage(MonoSingleton<ResourcesManager>.Instance.noitem);
            if (Name != null)
                Name.text = string.Empty;

            contentsData = value;
            isGetContentsDone = false;
        }
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    void GetContents()
    {
        // While ContentsData is null the flag stays false, so the per-frame polling keeps retrying
        // until a record is assigned.
        if (!isGetContentsDone)
        {
            if (ContentsData != null)
            {
                Debug.Log("海报下载   " + contentsData.contentName + "   " + contentsData.id + " " + contentsData.posterListPath);

                // The poster texture arrives later through onCoverImage; the record id is passed
                // along with the path.
                PhpShell.Instance.GetTexture(contentsData.posterListPath, onCoverImage, contentsData.id);
                if (Name != null)
                    Name.text = contentsData.contentName;

                isGetContentsDone = true;
            }
        }
    }


    // Use this for initialization
    void Start()
	{
        // Replaces any Inspector value with the first RawImage found among the children.
        CoverRImage = GetComponentInChildren<RawImage>();
        // If several children are named "Title Text Hover", the last one found wins; if none is,
        // Name keeps its Inspector value.
        foreach (var item in GetComponentsInChildren<Text>())
        {
            if (item.name == "Title Text Hover")
            {
                Name = item;
            }
        }
        // Start runs once per component, so the listener is added once even though OnEnable can
        // run many times.
        GetComponent<Button>().onClick.AddListener(OnButtonClick);;
    }

    /// <summary>
    /// 数据转换
    /// </summary>
    /// <param name="VedioHistoryData"></param>
    /// <returns></returns>
    public EPGCatagoryContentsData DataTranslation_History_To_Catagory(EPGVedioHistoryData VedioHistoryData)
    {
        // Only these seven fields are copied; every other field of the new object keeps its
        // default.
        EPGCatagoryContentsData ContentsData = new EPGCatagoryContentsData
        {
            
            id = VedioHistoryData.id,
            contentNumber = VedioHistoryData.contentNumber,
            contentName = VedioHistoryData.contentName,
            posterHomePath = VedioHistoryData.posterHomePath,
            posterListPath = VedioHistoryData.posterListPath,
            posterDetailPath = VedioHistoryData.posterDetailPath,
            contentType = VedioHistoryData.contentType,
        };
        return ContentsData;
    }
    /// <summary>
    /// 设置发现单个视频数据
    /// </summary>
    /// <param name="vedioDetailUI"></param>
    public void SetContentsData(UIVedioDetail vedioDetailUI)
    {
        // Unlike SetContentsData_Pro, this does not wait for the poster request or change which
        // panels are active.
        vedioDetailUI.ContentsData = DataTranslation_History_To_Catagory(contentsData);
        vedioDetailUI.Init();
    }
    public void SetContentsData_Pro(UIVedioDetail vedioDetailUI)
    {
        Debug.Log("AA" + isGetContentsDone);
        // Until GetContents has issued the poster request, the call does nothing.
        if (isGetContentsDone)
        {
                // Hides the great-grandparent, which holds the history list, before the detail
                // panel is shown.
                transform.parent.parent.parent.gameObject.SetActive(false);
                vedioDetailUI.gameObject.SetActive(true);
                vedioDetailUI.ContentsData = DataTranslation_History_To_Catagory(contentsData);
                vedioDetailUI.Init();
        }
    }
    // Update is called once per frame
    void Update () {
        GetContents();


    }

    public void OnClick()
    {
    }


    void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        if (data != null)
        {

            if (CoverImage != null)
            {
                // Uses the whole texture as the sprite, with the pivot at the bottom-left corner.
                CoverImage.sprite = Sprite.Create(data as Texture2D,
                     new Rect(0, 0, (data as Texture2D).width, (data as Texture2D).height), Vector2.zero);
            }
            else if (CoverRImage != null)
            {
                // RawImage is only used when CoverImage is not assigned, so the two covers are
                // never both set.
                CoverRImage.texture = data;
            }
        }
    }



    void onIconImage(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            // Builds the sprite the same way as the cover, full texture and bottom-left pivot.
            IconImage.sprite = Sprite.Create(data as Texture2D,
                 new Rect(0, 0, (data as Texture2D).width, (data as Texture2D).height), Vector2.zero);

        }
    }


    void OnCornerImage(Texture texture)
    {
        if (texture != null)
        {
            float w = 0;
            float h = 0;
            if (CoverImage != null)
            {
                // Badge size is 17% of the cover width and 15% of its height, so a 200x300 cover
                // gives 34x45.
                w = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17 / 100;
                h = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15 / 100;
            }
            else if (CoverRImage != null)
            {
                w = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17 / 100;
                h = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15 / 100;
            }
            else
            {
                // With no cover at all, the badge falls back to a fixed 17x15.
                w = 17;
                h = 15;
            }
            Debug.Log("OnCornerImage:" + w + "," + h);
        }
    }


    public void OnTogalValueChanged(bool value)
    {

    }

    public void UpdateButton()
    {

    }

    void SetCornerImg(Texture texture, int position, float width, float height)
    {
        // The badge is created from the prefab only on the first call and reused afterwards.
        if (m_cornerImg == null)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/CornerImg")) as GameObject;
            if (CoverImage != null)
            {
                // Parented next to the cover, not under it, so it is positioned against the
                // cover's parent rect.
                obj.transform.parent = CoverImage.gameObject.transform.parent;
            }
            else if (CoverRImage != null)
            {
                obj.transform.parent = CoverRImage.gameObject.transform.parent;
            }
            else
            {
                obj.transform.parent = transform;
            }

            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            m_cornerImg = obj.GetComponent<Image>();
        }
        m_cornerImg.gameObject.transform.localPosition = Vector3.zero;
        m_cornerImg.gameObject.transform.localEulerAngles = Vector3.zero;
        // Sets the size first, so the rect read by the edge calls below already holds width and
        // height.
        m_cornerImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        m_cornerImg.sprite = Sprite.Create(
         texture as Texture2D,
         new Rect(0, 0, (texture as Texture2D).width, (texture as Texture2D).height),
         Vector2.zero);

        RectTransform.Edge edge;
        RectTransform.Edge rectEdge;
        // Position 1 is top-left, 2 top-right, 3 bottom-left and 4 bottom-right; any other value
        // falls back to top-right.
        if (position == 1)
        {
            edge = RectTransform.Edge.Top;
            rectEdge = RectTransform.Edge.Left;
        }
        else if (position == 2)
        {
            edge = RectTransform.Edge.Top;
            rectEdge = RectTransform.Edge.Right;
        }
        else if (position == 3)
        {
            edge = RectTransform.Edge.Bottom;
            rectEdge = RectTransform.Edge.Left;
        }
        else if (position == 4)
        {
            edge = RectTransform.Edge.Bottom;
            rectEdge = RectTransform.Edge.Right;
        }
        else
        {
            edge = RectTransform.Edge.Top;
            rectEdge = RectTransform.Edge.Right;
        }
        // Pins the badge flush to the vertical edge and then to the horizontal edge, each time
        // keeping its current height or width.
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edge, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(rectEdge, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
    }

    void OnButtonClick()
    {

        // Responds when either this component or a UICollectBtn on the same object is enabled.
        // Unlike SetContentsData_Pro, it needs only a record, not a finished poster request.
        if (GetComponent<UIHistoryBtn>().enabled || GetComponent<UICollectBtn>().enabled)
        {
            if (ContentsData != null)
            {
                transform.parent.parent.parent.gameObject.SetActive(false);
                vedioDetail.gameObject.SetActive(true);
                vedioDetail.ContentsData = DataTranslation_History_To_Catagory(contentsData);
                vedioDetail.Init();
            }
        }
    }
}
