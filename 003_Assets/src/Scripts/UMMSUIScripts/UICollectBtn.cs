/*
 * Shows one content entry in the history or favourites list and opens it in a detail page.
 * Assigning ContentsData shows a placeholder and resets a flag. Update then calls GetContents,
 * which requests the poster and corner once, and the callbacks put them on the cover and corner
 * images. Start picks up the RawImage and the title text among the children and hooks the Button
 * click. A click hides the list container three levels up and hands the data to vedioDetail.
 * History records can be turned into the same data type with DataTranslation_History_To_Catagory.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Data;


/// <summary>
/// 收藏历史列表的按钮类
/// </summary>
public class UICollectBtn : MonoBehaviour{

    public Image CoverImage;
    public RawImage CoverRImage;
    public Text Name;
    public Image IconImage;
    /// <summary>
    /// The detail page opened by a click; it must be assigned, because OnButtonClick activates it
    /// and fills it.
    /// </summary>
    public UIVedioDetail vedioDetail;

    bool isGetContentsDone = false;
    EPGCatagoryContentsData contentsData;
    Items itemData;

    /// <summary>
    /// Created on demand by SetCornerImg on the first corner download and reused after that.
    /// </summary>
    Image m_cornerImg;   




    void Awake() {
    }


    void OnEnable()
    {
        Init();
    }

    void Init() {
    }

    public EPGCatagoryContentsData ContentsData
    {
        get { return contentsData; }
        // Resets the cover to the placeholder and clears the title, then clears the done flag so
        // the next Update fetches the new data.
        set
        {
            onCoverImage(ResourcesManager.Instance.noitem);
            if (Name != null)
            {
                Name.text = string.Empty;
            }

            contentsData = value;
            isGetContentsDone = false;
        }
    }

    void GetContents()
    {
        // Unlike the category button, a missing corner is only logged here: a corner made for
        // earlier data stays as it is.
        if (isGetContentsDone == false && ContentsData!=null)
        {
            Debug.Log("海报下载   " +contentsData.contentName+"   "+contentsData.id+" "+ contentsData.posterListPath);
            PhpShell.Instance.GetTexture(contentsData.posterListPath, onCoverImage, contentsData.id);

            if (contentsData.cornerInfo != null)
            {
                PhpShell.Instance.GetTexture(contentsData.cornerInfo.storagePath, OnCornerImage, contentsData.cornerInfo.id);
                if (CoverImage != null)
                {
                    Debug.Log(CoverImage.gameObject.GetComponent<RectTransform>().rect.width + "," + CoverImage.gameObject.GetComponent<RectTransform>().rect.height);
                }
                if (CoverRImage != null)
                {
                    Debug.Log(CoverRImage.gameObject.GetComponent<RectTransform>().rect.width + "," + CoverRImage.gameObject.GetComponent<RectTransform>().rect.height);
                }
            }
            else
            {
                Debug.Log("无角标信息");
            }


            if (Name != null)
            {
                Name.text = ContentsData != null ? contentsData.contentName : null;
            }
            // Set after both requests are made, so polling from Update does not send them again.
            isGetContentsDone = true;
        }
    }

    void Start () {
        // Replaces any assigned CoverRImage with the first RawImage found among the children. Name
        // ends up as the last Text named "Title Text Hover". A Button on this object is required.
        CoverRImage = GetComponentInChildren<RawImage>();
        foreach (Text text in GetComponentsInChildren<Text>())
        {
            if (text.name == "Title Text Hover")
            {
                Name = text;
            }
        }
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    /// <summary>
    /// Copies seven fields from a history record. Fields it does not list, such as category and
    /// cornerInfo, keep their defaults, so GetContents asks for no corner for converted entries.
    /// </summary>
    public EPGCatagoryContentsData DataTranslation_History_To_Catagory(EPGVedioHistoryData VedioHistoryData) {
        return new EPGCatagoryContentsData() {
            id = VedioHistoryData.id,
            contentNumber = VedioHistoryData.contentNumber,
            contentName = VedioHistoryData.contentName,
            posterHomePath = VedioHistoryData.posterHomePath,
            posterListPath = VedioHistoryData.posterListPath,
            posterDetailPath = VedioHistoryData.posterDetailPath,
            contentType = VedioHistoryData.contentType
        };
    }

    public void SetContentsData(UIVedioDetail vedioDetailUI)
    {
        vedioDetailUI.ContentsData = contentsData;
        vedioDetailUI.Init();
    }

    /// <summary>
    /// Opens the detail page only once the textures have been requested for the current data. It
    /// hides the object three parents up before it shows and fills the detail page.
    /// </summary>
    public void SetContentsData_Pro(UIVedioDetail vedioDetailUI)
    {
        Debug.Log("AA" + isGetContentsDone);
        if (isGetContentsDone)
        {

            gameObject.transform.parent.parent.parent.gameObject.SetActive(false);
            vedioDetailUI.gameObject.SetActive(true);

            vedioDetailUI.ContentsData = contentsData;
            vedioDetailUI.Init();
        }
    }

    void Update () {
        GetContents();
    }

    public void OnClick()
    {
       
    }

        /// <summary>
        /// Before the new texture goes on, the previous sprite or texture is destroyed. The
        /// placeholder noitem texture is skipped because ResourcesManager holds it and every entry
        /// uses it.
        /// </summary>
        void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        if (data != null)
        {
            if (CoverImage != null)
            {
                try
                {
                    if (CoverImage.sprite)
                    {
                        Destroy(CoverImage.sprite);
                    }
                }
                catch (Exception ex)
                { }
                CoverImage.sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
            }
            else if (CoverRImage != null)
            {
                try
                {
                    if (CoverRImage.texture && CoverRImage.texture != ResourcesManager.Instance.noitem)
                    {
                        Destroy(CoverRImage.texture);
                    }
                }
                catch (Exception ex)
                { }
                CoverRImage.texture = data;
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
    /// Uses the same rule as the category button: 17% of the cover width by 15% of its height, so a
    /// 200×300 cover gives a 34×45 corner. It places the corner only if the current data still has
    /// corner info.
    /// </summary>
    void OnCornerImage(Texture texture)
    {
        if (texture != null)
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

    public void OnTogalValueChanged(bool value)
    {
    }

    public void UpdateButton()
    {
    }

    /// <summary>
    /// Places the corner at the same positions as the category button, but it does not set the
    /// sliced image type and has no flag to hide the corner.
    /// </summary>
    void SetCornerImg(Texture texture, int position, float width, float height)
    {
        if (m_cornerImg == null)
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
        m_cornerImg.gameObject.transform.localPosition = Vector3.zero;
        m_cornerImg.gameObject.transform.localEulerAngles = Vector3.zero;
        m_cornerImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        //      1
        //  4       2
        //      3
        m_cornerImg.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, ((Texture2D)texture).width, ((Texture2D)texture).height), Vector2.zero);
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
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edgeone, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edgetwo, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
    }


    void OnButtonClick()
    {
        // Goes on only if a UIHistoryBtn or this component on the object is enabled; this lets the
        // list turn clicks off.
        if (!GetComponent<UIHistoryBtn>().enabled && !GetComponent<UICollectBtn>().enabled)
        {
            return;
        }
        // Unlike SetContentsData_Pro, this opens the page without waiting for the textures to be
        // requested.
        if (ContentsData != null)
        {
            gameObject.transform.parent.parent.parent.gameObject.SetActive(false);
            vedioDetail.gameObject.SetActive(true);

            vedioDetail.ContentsData = contentsData;
            vedioDetail.Init();
        }
    }
}
