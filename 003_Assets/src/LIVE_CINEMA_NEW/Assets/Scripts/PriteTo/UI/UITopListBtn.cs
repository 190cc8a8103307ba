/*
 * Displays one content item as a clickable tile. Assigning ContentsData shows the placeholder
 * poster and clears the title; the next Update call to GetContents then starts the poster and
 * corner-badge downloads and fills the title, once per assignment. The textures come back through
 * onCoverImage and OnCornerImage, which draw on the Image or, failing that, on the RawImage. A
 * click hides the object three levels above the tile and opens the video detail panel with the
 * item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.Data;
using System;

public class UITopListBtn : MonoBehaviour
{
    public Image CoverImage;
    public RawImage CoverRImage;
    public Text Name;
    public Image IconImage;
    public UIVedioDetail vedioDetail;

    // http接口相关变量
    private bool isGetContentsDone = false;      // 是否请求完二级目录的所有内容

    private EPGCatagoryContentsData contentsData;
    public EPGCatagoryContentsData ContentsData
    {
        get
        {
            return contentsData;
        }
        set
        {
            // 赋值之前先显示默认海报并清空名称，防止出现前一个数据和后一个数据的拼接
            onCoverImage(ResourcesManager.Instance.noitem);


            // 这一部分是在给没有海报的文字按钮赋值
            if (Name != null)
            {
                Name.text = string.Empty;
            }

            contentsData = value;
            // Resetting the flag makes the next Update request this item's images, so a reused
            // tile redraws for each new assignment.
            isGetContentsDone = false;

        }
    }

    private Items itemData;

    /// <summary>
    /// Created by SetCornerImg for the first badge and reused for later items.
    /// </summary>
    private Image m_cornerImg;     // 角标图片

    // Use this for initialization
    void Awake()
    {

    }

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
    }

    private void GetContents()
    {
        if (!isGetContentsDone && ContentsData != null)
        {
            Debug.Log("海报下载   " + contentsData.contentName + "   " + contentsData.id + " " + contentsData.posterListPath);

            // The requests are asynchronous; their results arrive through onCoverImage and
            // OnCornerImage when the textures are delivered.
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
            // 这一部分是在给没有海报的文字按钮赋值
            if (Name != null)
            {
                Name.text = contentsData.contentName;
            }

            // Set immediately, so each assignment triggers one round of requests whether or not
            // they succeed.
            isGetContentsDone = true;
        }


    }

    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector value with the first RawImage found on this object or its
        // children. Name is replaced only when a child Text is named "Title Text Hover", and the
        // last such match wins.
        CoverRImage = GetComponentInChildren<RawImage>();
        Text[] arrayText = GetComponentsInChildren<Text>();
        foreach (Text text in arrayText)
        {
            if (text.name == "Title Text Hover")
            {
                Name = text;
            }
        }

        GetComponent<Button>().onClick.AddListener(OnButtonClick);

    }

    /// <summary>
    /// 将历史记录数据转换为目录内容数据
    /// </summary>
    /// <param name="VedioHistoryData"></param>
    /// <returns></returns>
    public EPGCatagoryContentsData DataTranslation_History_To_Catagory(EPGVedioHistoryData VedioHistoryData)
    {
        // Only these seven fields are copied into a new object.
        EPGCatagoryContentsData data = new EPGCatagoryContentsData
        {
            id = VedioHistoryData.id,
            contentNumber = VedioHistoryData.contentNumber,
            contentName = VedioHistoryData.contentName,
            posterHomePath = VedioHistoryData.posterHomePath,
            posterListPath = VedioHistoryData.posterListPath,
            posterDetailPath = VedioHistoryData.posterDetailPath,
            contentType = VedioHistoryData.contentType,
        };
        return data;
    }

    public void SetContentsData(UIVedioDetail vedioDetailUI)
    {
        // Passes the data on without checking whether GetContents has run, unlike
        // SetContentsData_Pro.
        vedioDetailUI.ContentsData = contentsData;
        vedioDetailUI.Init();
    }

    public void SetContentsData_Pro(UIVedioDetail vedioDetailUI)
    {
        Debug.Log("AA" + isGetContentsDone);

        // The flag only shows that the image requests were started, so the detail panel can open
        // before the poster has arrived.
        if (isGetContentsDone)
        {
            // 关闭搜索页面
            gameObject.transform.parent.parent.parent.gameObject.SetActive(false);
            // 开启详情页面
            vedioDetailUI.gameObject.SetActive(true);
            // 赋值数据
            vedioDetailUI.ContentsData = contentsData;
            // 改写详情页面
            vedioDetailUI.Init();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 更新URL图片
        GetContents();
    }

    public void OnClick()
    {
    }

    /// <summary>
    /// 通过链接到图片获取图片，只有两种可用方式下载中央图片和左右图片
    /// </summary>
    /// <param name="data"></param>
    private void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        // A null texture leaves the current picture in place, so a failed download keeps the
        // placeholder.
        if (data != null)
        {
            // 优先赋值Image的海报，没有Image时赋值RawImage
            if (CoverImage != null)
            {
                try
                {
                    // Only the sprite object is destroyed here, not its texture; the empty catch
                    // ignores any error from the destroy.
                    if (CoverImage.sprite)
                    {
                        Destroy(CoverImage.sprite);
                    }
                }
                catch (System.Exception)
                {
                }

                // The texture must be a Texture2D for these casts; a zero pivot places the
                // sprite's pivot at its bottom-left corner.
                CoverImage.sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
            }
            else if (CoverRImage != null)
            {
                try
                {
                    // The shared placeholder texture is skipped because every tile reuses it;
                    // destroying it would blank the placeholder everywhere.
                    if (CoverRImage.texture && CoverRImage.texture != ResourcesManager.Instance.noitem)
                    {
                        Destroy(CoverRImage.texture);
                    }
                }
                catch (System.Exception)
                {
                }

                CoverRImage.texture = data;
            }
        }
    }

    /// <summary>
    /// 通过链接到图片获取图片
    /// </summary>
    /// <param name="data"></param>
    private void onIconImage(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            IconImage.sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }

    private void OnCornerImage(Texture texture)
    {
        if (texture != null)
        {
            float widht = 0;
            float height = 0;
            if (CoverImage != null)
            {
                // The badge is sized to 17% of the cover's width and 15% of its height: a 300 by
                // 400 cover gives 51 by 60. With no cover at all, the fixed 17 by 15 is used.
                widht = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17f / 100f;
                height = CoverImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15f / 100f;
            }
            else if (CoverRImage != null)
            {
                widht = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.x * 17f / 100f;
                height = CoverRImage.gameObject.GetComponent<RectTransform>().rect.size.y * 15f / 100f;
            }
            else
            {
                widht = 17f;
                height = 15f;
            }

            Debug.Log("OnCornerImage:" + widht + "," + height);
            // Checked again because contentsData may have been reassigned by the time the texture
            // arrives.
            if (contentsData != null && contentsData.cornerInfo != null)
            {
                SetCornerImg(texture, contentsData.cornerInfo.position, widht, height);
            }
        }
    }

    public void OnTogalValueChanged(bool value)
    {
    }

    public void UpdateButton()
    {
    }

    private void SetCornerImg(Texture texture, int position, float width, float height)
    {
        if (m_cornerImg == null)
        {
            // The badge is placed under the cover's parent so it shares the cover's frame.
            // Assigning transform.parent keeps the world transform, so scale, position and
            // rotation are reset to local values afterwards.
            GameObject sample = (GameObject)Instantiate(Resources.Load("Prefabs/CornerImg"));
            if (CoverImage != null)
            {
                sample.transform.parent = CoverImage.gameObject.transform.parent;
            }
            else if (CoverRImage != null)
            {
                sample.transform.parent = CoverRImage.gameObject.transform.parent;
            }
            else
            {
                sample.transform.parent = gameObject.transform;
            }

            sample.transform.localScale = Vector3.one;
            sample.SetActive(true);
            m_cornerImg = sample.GetComponent<Image>();
        }
        m_cornerImg.gameObject.transform.localPosition = Vector3.zero;
        m_cornerImg.gameObject.transform.localEulerAngles = Vector3.zero;
        m_cornerImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        m_cornerImg.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, ((Texture2D)texture).width, ((Texture2D)texture).height), Vector2.zero);
        RectTransform.Edge edge1;
        RectTransform.Edge edge2;
        // Position codes: 1 is top-left, 2 top-right, 3 bottom-left, 4 bottom-right; any other
        // value falls back to top-right.
        if (position == 1)
        {
            edge1 = RectTransform.Edge.Top;
            edge2 = RectTransform.Edge.Left;
        }
        else if (position == 2)
        {
            edge1 = RectTransform.Edge.Top;
            edge2 = RectTransform.Edge.Right;
        }
        else if (position == 3)
        {
            edge1 = RectTransform.Edge.Bottom;
            edge2 = RectTransform.Edge.Left;
        }
        else if (position == 4)
        {
            edge1 = RectTransform.Edge.Bottom;
            edge2 = RectTransform.Edge.Right;
        }
        else
        {
            edge1 = RectTransform.Edge.Top;
            edge2 = RectTransform.Edge.Right;
        }
        // An inset of 0 with the current size pins the badge flush to both chosen edges, keeping
        // the width and height set above.
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edge1, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.y);
        m_cornerImg.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(edge2, 0, m_cornerImg.gameObject.GetComponent<RectTransform>().rect.size.x);
    }

    private void OnButtonClick()
    {
        // Unlike SetContentsData_Pro, a click opens the detail panel as soon as data is assigned,
        // without waiting for GetContents.
        if (ContentsData == null)
        {
            return;
        }


        if (ContentsData != null)
        {
            // 关闭搜索页面
            gameObject.transform.parent.parent.parent.gameObject.SetActive(false);
            // 开启详情页面
            vedioDetail.gameObject.SetActive(true);
            // 赋值数据
            vedioDetail.ContentsData = contentsData;
            // 改写详情页面
            vedioDetail.Init();
        }
    }
}
