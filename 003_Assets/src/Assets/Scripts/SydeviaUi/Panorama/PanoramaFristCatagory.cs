/*
 * Shows the first-level panorama categories in pages of four buttons, filled from the children of
 * the category node tagged "qjtv4". Start finds that node and draws page one. The previous and
 * next buttons call PageButtonClick, which wraps around and redraws every slot. Clicking a filled
 * slot stores its column ID globally, passes it to the second-level panel and swaps the two
 * panels. The return button or the SDK back event hides this panel and shows the video UI.
 */
using PriteTo.StanderMobile.Data;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanoramaFristCatagory : MonoBehaviour
{
    public GameObject videoUI;
    public GameObject fristcatagoryUI;
    public GameObject SecondcatagoryUI;

    public GameObject catagorycontent;
    /// <summary>
    /// Replaced in Start by the Buttons found under catagorycontent, in the order Unity returns
    /// them; slot index follows that order.
    /// </summary>
    public UnityEngine.UI.Button[] catagoryItemlist;

    public GameObject previousCatagoryBtn;
    public GameObject nextCatagoryBtn;

    public UnityEngine.UI.Button returnBtn;

    private EPGCatagoryDataNote epgCatagoryDataNote;
    private bool isGetContentsDone = false;
    private int getContentsCnt = 0;

    private int catagoryid = 487;//栏目ID

    //一页行数
    private int pagecount = 4;
    //总页数
    private int maxPageNumber = 3;
    //正在浏览第几页
    private int page = 1;
    public TextMeshProUGUI pageNumberText;

    private string currentItemName;
    /// <summary>
    /// Set at the end of Start, after the first page is drawn; the click handlers read this field
    /// only when clicked, so by then it is set.
    /// </summary>
    private UIPanoramSndCatagory m_uiPanoramSndCatagory;
    // Use this for initialization
    void OnEnable()
    {
        fristcatagoryUI.SetActive(true);
        SecondcatagoryUI.SetActive(false);
        // Added on each enable and removed in OnDisable, so the handler is attached only while the
        // panel is active.
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackButtonClick;
    }

    void Start()
    {
        returnBtn.onClick.AddListener(BackButtonClick);
        catagoryItemlist = catagorycontent.GetComponentsInChildren<UnityEngine.UI.Button>();
        // Each node tagged "qjtv4" replaces the previous one and redraws the page, so the last
        // match is the one kept. With no match epgCatagoryDataNote stays null, and PageButtonClick
        // expects it to be set.
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "qjtv4")
            {
                epgCatagoryDataNote = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
                ShowFristCatagor();
            }
        }

        previousCatagoryBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            PageButtonClick(-1);
        });
        nextCatagoryBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            PageButtonClick(1);
        });

        m_uiPanoramSndCatagory = SecondcatagoryUI.GetComponentInChildren<UIPanoramSndCatagory>();
    }

    private void ShowFristCatagor()
    {
        Debug.Log("显示 一级栏目");
        page = 0;
        // Page count rounds up: 9 children give 9 / 4 = 2.25, so 3 pages. The divisor 4 matches
        // pagecount.
        maxPageNumber = (int)Math.Ceiling((float)(epgCatagoryDataNote.child.Length / 4f));
        for (int i = 0; i < pagecount; i++)
        {
            // Only the first page is drawn here; slots past the child count keep whatever they
            // already showed.
            if (i < catagoryItemlist.Length && i < epgCatagoryDataNote.child.Length)
            {
                PriteTo.StanderMobile.Data.EPGCatagoryDataNote childCatagoryVedioList = epgCatagoryDataNote.child[i] as PriteTo.StanderMobile.Data.EPGCatagoryDataNote;
                Button tempGameObj = catagoryItemlist[i];
                // Copied into a new local on each pass so every click handler captures its own
                // column ID.
                int _catagoryId = childCatagoryVedioList.columnId;
                tempGameObj.transform.Find("Background/Title Text Hover").GetComponent<TextMeshProUGUI>().text = childCatagoryVedioList.name;
                //大图
                if (!string.IsNullOrEmpty(childCatagoryVedioList.posterPath))
                {
                    RawImage CoverRImage = tempGameObj.transform.Find("Background/Image_Video").GetComponent<RawImage>();
                    PhpShell.Instance.GetTexture(childCatagoryVedioList.posterPath,
                        delegate (Texture2D data)
                        {
                            // A null texture leaves the current cover unchanged.
                            if (data != null)
                            {
                                CoverRImage.texture = data;
                            }
                        }, childCatagoryVedioList.id);
                }

                // Cleared first so a redraw never adds a second handler to the same button.
                tempGameObj.onClick.RemoveAllListeners();
                tempGameObj.onClick.AddListener(delegate ()
                {
                    Global.columnId = _catagoryId.ToString();
                    m_uiPanoramSndCatagory.SetParentCatagoryColumnId(_catagoryId);
                    fristcatagoryUI.SetActive(false);
                    SecondcatagoryUI.SetActive(true);
                    Debug.Log("  Global.columnId :" + Global.columnId);
                });
            }
        }
        // page is zero-based, so the label shows page + 1, for example "1/3".
        pageNumberText.text = (page + 1).ToString() + "/" + maxPageNumber.ToString();
    }
    #region panorama ui funciton
    /// <summary>
    /// close this ui and return to the video ui.
    /// </summary>
    void BackButtonClick()
    {
        // Deactivating this object also runs OnDisable, which removes the back-event handler.
        this.gameObject.SetActive(false);
        videoUI.SetActive(true);
    }
    /// <summary>
    /// 点击左右页面按钮 翻转页面
    /// </summary>
    /// <param name="num"></param>
    public void PageButtonClick(int num)
    {
        // Wraps at both ends: with 3 pages, 2 + 1 becomes 0 and 0 - 1 becomes 2.
        page += num;
        if (page >= maxPageNumber)
            page = 0;
        else if (page < 0)
            page = maxPageNumber - 1;
        for (int i = 0; i < pagecount; i++)
        {
            // Indexed before the length test below, so catagoryItemlist must hold at least
            // pagecount buttons.
            Button tempGameObj = catagoryItemlist[i];
            RawImage CoverRImage = tempGameObj.transform.Find("Background/Image_Video").GetComponent<RawImage>();
            TextMeshProUGUI CoverText = tempGameObj.transform.Find("Background/Title Text Hover").GetComponent<TextMeshProUGUI>();
            // Removed for every slot, so empty slots are left with no click handler.
            tempGameObj.onClick.RemoveAllListeners();
            // Child index is the slot plus the page offset: page 1, slot 2 reads child 6.
            if (i + page * pagecount < epgCatagoryDataNote.child.Length && i < catagoryItemlist.Length)
            {
                PriteTo.StanderMobile.Data.EPGCatagoryDataNote childCatagoryVedioList = epgCatagoryDataNote.child[i + page * pagecount] as PriteTo.StanderMobile.Data.EPGCatagoryDataNote;

                CoverText.text = childCatagoryVedioList.name;
                int _catagoryId = childCatagoryVedioList.columnId;
                if (CoverRImage)
                {
                    PhpShell.Instance.GetTexture(childCatagoryVedioList.posterPath,
                    delegate (Texture2D data)
                    {
                        if (data != null)
                        {
                            CoverRImage.texture = data;
                        }
                    }, childCatagoryVedioList.id);
                }
                tempGameObj.onClick.AddListener(delegate ()
                {
                    Global.columnId = _catagoryId.ToString();
                    m_uiPanoramSndCatagory.SetParentCatagoryColumnId(_catagoryId);
                    fristcatagoryUI.SetActive(false);
                    SecondcatagoryUI.SetActive(true);
                    Debug.Log("  Global.columnId :" + Global.columnId);
                });
            }
            else
            {
                // Slots past the last child get the placeholder texture and a blank title.
                CoverRImage.texture = MonoSingleton<ResourcesManager>.Instance.noitem;
                CoverText.text = string.Empty;
            }
        }
        pageNumberText.text = (page + 1).ToString() + "/" + maxPageNumber.ToString();
    }
    #endregion

    void OnDisable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackButtonClick;
    }

}
