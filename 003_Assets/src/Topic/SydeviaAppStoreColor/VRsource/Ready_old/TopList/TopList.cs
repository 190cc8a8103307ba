/*
 * Drives a paged top-list screen: a left toggle group picks a category by its label text, and the
 * middle area shows that category's contents across up to three pages, with page 1 filling the
 * middleBotton slots and pages 2 and 3 showing nine items each. Update polls GetContents every
 * frame, which loads the categories one at a time: it copies each finished response out of
 * HttpInterfaceDataManager's shared list into a dictionary keyed by category name, then requests
 * the next category. Once every category is loaded, the current category is drawn and a page
 * report goes out through BiReportInterface. Toggle changes and the previous/next buttons then
 * redraw the view and report again. OnEnable wipes the loaded data so each activation fetches
 * afresh, and the back-key handler is attached in OnEnable and detached in OnDisable.
 */
using PriteTo.StanderMobile;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TopList : MonoBehaviour
{
    //自定义页面布局
    public GameObject[] PageGameObject;
    /// <summary>
    /// Slots for page 1; UpdateUI and the category switch read UICatagoryBtn from each button's own
    /// GameObject.
    /// </summary>
    public Button[] middleBotton;
    /// <summary>
    /// Slots for pages 2 and 3, filled by a running index up to nine, so at least nine entries are
    /// needed.
    /// </summary>
    public Button[] middleBotton2;
    /// <summary>
    /// Rank labels for the page 2/3 slots; UpdateUI writes exactly nine of them.
    /// </summary>
    public TextMeshProUGUI[] NumberText;
    public TextMeshProUGUI pageNumberText;
    public ToggleGroup m_leftToggleGroup;
    /// <summary>
    /// Index 0 steps one page back and index 1 one page forward, both with wrap-around.
    /// </summary>
    public Button[] m_bottomBtn;
    public Button exitButton;

    private EPGCatagoryDataNote epgCatagoryDataNote = null;
    /// <summary>
    /// Loaded contents per category, keyed by the category name that toggle labels and
    /// currentItemName are compared against.
    /// </summary>
    private Dictionary<string, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<string, List<EPGCatagoryContentsData>>();
    /// <summary>
    /// isGetContentsDone stops polling once all categories are stored, m_isGetContentsStart marks a
    /// request as in flight, and getContentsCnt is the index of the next category to store.
    /// </summary>
    private bool isGetContentsDone;
    private bool m_isGetContentsStart;
    private int getContentsCnt;

    private string currentItemName;

    /// <summary>
    /// Recomputed from the current category's item count; the value set in the Inspector only
    /// matters before the first count is known.
    /// </summary>
    public int maxPageNumber = 3;
    public int PageNumber = 1;
    /// <summary>
    /// Current page, 1-based, kept between 1 and maxPageNumber by the paging method.
    /// </summary>
    private int page = 1;

    void Start()
    {
        // Starting category; it must equal a top-list entry name for UpdateUI and ReportPageInfo
        // to find anything.
        currentItemName = "最近上新";
        page = 1;
        //退出/返回
        exitButton.onClick.AddListener(BackButtonClick);
        // Called once here; GetContents later polls EPGCatagoryDataNoteListTopList, which this
        // list is expected to fill.
        HttpInterfaceDataManager.Instance.GetCategoryTopListReady();
        getContentsCnt = 0;

        ToggleAddListener();

        m_bottomBtn[0].onClick.AddListener(() => {
            UpdateMiddleCatagoryBtnUI(-1);
        });
        m_bottomBtn[1].onClick.AddListener(() => {
            UpdateMiddleCatagoryBtnUI(1);
        });

        for (int i = 0; i < middleBotton.Length; i++)
        {
            // These wire the child UICatagoryBtn so that clicks open the video detail or special
            // subject panels in UIMainCenter.
            var tmpUICatagoryBtn = middleBotton[i].gameObject.GetComponentInChildren<UICatagoryBtn>();
            tmpUICatagoryBtn.m_videoDetailObj = UIMainCenter.Instance.VideoDetailObj;
            tmpUICatagoryBtn.m_morePanelObj = UIMainCenter.Instance.SpecialSubjectObj;
            tmpUICatagoryBtn.GoToMorePanelDlgt += UIMainCenter.Instance.ShowSpecialSubjectUI;
            tmpUICatagoryBtn.GoToVideoDetailPanelDlgt += UIMainCenter.Instance.ShowVideoDetailUI;
        }
        for (int i = 0; i < middleBotton2.Length; i++)
        {
            var tmpUICatagoryBtn = middleBotton2[i].gameObject.GetComponentInChildren<UICatagoryBtn>();
            tmpUICatagoryBtn.m_videoDetailObj = UIMainCenter.Instance.VideoDetailObj;
            tmpUICatagoryBtn.m_morePanelObj = UIMainCenter.Instance.SpecialSubjectObj;
            tmpUICatagoryBtn.GoToMorePanelDlgt += UIMainCenter.Instance.ShowSpecialSubjectUI;
            tmpUICatagoryBtn.GoToVideoDetailPanelDlgt += UIMainCenter.Instance.ShowVideoDetailUI;
        }
    }

    private void OnEnable()
    {
        //Action
        SDKGlobalManager.Instance.BackSingleClickEvent += BackButtonClick;
        // Resetting here makes GetContents reload every category on each enable, and clearing the
        // dictionary keeps Add from throwing on names already stored.
        epgCatagoryContentsDataDict.Clear();
        isGetContentsDone = false;
        m_isGetContentsStart = false;
        getContentsCnt = 0;
        if (isGetContentsDone)
        {
            ReportPageInfo();
        }
    }

    private void ToggleAddListener()
    {
        Toggle[] toggles = m_leftToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            // The toggle's child named Label supplies the category name, so its text must match a
            // top-list entry name exactly.
            TextMeshProUGUI temGameObject = toggles[i].gameObject.transform.Find("Label").GetComponent<TextMeshProUGUI>();
            // Dropping earlier listeners stops a second setup from firing the handler twice.
            toggles[i].onValueChanged.RemoveAllListeners();
            toggles[i].onValueChanged.AddListener((bool bol) =>
            {
                // A toggle group also fires with false on the toggle being switched off; only the
                // newly selected one redraws.
                if (bol == true)
                {
                    UpdateMiddleCatagoryBtnUI(temGameObject);
                    ReportPageInfo();
                }
            }
            );
        }
    }

    //返回键
    private void BackButtonClick()
    {
        // The panel closes only while its first child is active, so the back key does nothing when
        // that child is hidden.
        if (this.transform.GetChild(0).gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            UIMainCenter.Instance.ShowMainUI();
        }
    }

    private void GetContents()
    {
        // Each frame runs at most one store step and one request, and only while no post is under
        // way.
        if(isGetContentsDone==false)
        if (HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList.Count > 0 && HttpInterface.Instance.IsPosting == false)
        {
            if (HttpInterface.Instance.IsPostDone == true)
            {
                if (m_isGetContentsStart == true)
                {
                    if (getContentsCnt < HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList.Count)
                    {
                        Debug.Log(HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[getContentsCnt].name);
                        // The response is copied into a new list because the shared list is
                        // cleared two lines below to take the next response.
                        List<EPGCatagoryContentsData> tmpDataList = new List<EPGCatagoryContentsData>(HttpInterfaceDataManager.Instance.EPGCatagoryContentsDataList.ToArray());
                        // Dictionary.Add throws on a repeated key, so category names in the top
                        // list must be unique.
                        epgCatagoryContentsDataDict.Add(HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[getContentsCnt].name, tmpDataList);
                        HttpInterfaceDataManager.Instance.EPGCatagoryContentsDataList.Clear();
                        getContentsCnt++;
                        m_isGetContentsStart = false;
                    }


                    // For example, with 4 categories the fourth stored response sets
                    // getContentsCnt to 4, which ends polling and draws the current category once.
                    if (getContentsCnt >= HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList.Count)
                    {
                        isGetContentsDone = true;
                        ReportPageInfo();
                        //Update UI
                        UpdateUI();
                    }
                }
            }
            if (getContentsCnt < HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList.Count)
            {
                m_isGetContentsStart = true;
                // Requests the next category by its columnId with the arguments 1 and 24; the next
                // frame that sees the post done stores the result under that category's name.
                HttpInterfaceDataManager.Instance.GetGatagoryContentsReady(HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[getContentsCnt].columnId, 1, 24);
            }
        }
    }

    private void UpdateUI()
    {
        UIMainCenter mainCenter = gameObject.transform.root.GetComponent<UIMainCenter>();
        List<EPGCatagoryContentsData> tmpData = new List<EPGCatagoryContentsData>();
        // If the current category is not loaded, no slots change, but the page text and rank
        // labels below are still written.
        if (epgCatagoryContentsDataDict.TryGetValue(currentItemName, out tmpData))
        {
            Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");

            // Thresholds follow the slot layout of 6 + 9 + 9: for example, 10 items give 2 pages
            // and 20 give 3.
            if (tmpData.Count <= 6)
            {
                maxPageNumber = 1;
            }
            else if (tmpData.Count <= 15)
            {
                maxPageNumber = 2;
            }
            else
            {
                maxPageNumber = 3;
            }
            Debug.Log("tmpData.Count" + tmpData.Count);

            pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();

            if (page == 1)
            {
                if (middleBotton != null)
                {
                    for (int i = 0; i < middleBotton.Length; i++)
                    {
                        // Slots are blanked first so a short list leaves no items from the
                        // previous category in the unused slots.
                        middleBotton[i].gameObject.GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }

                if (middleBotton != null)
                {
                    for (int i = 0; i < tmpData.Count && i < middleBotton.Length; i++)
                    {
                        Debug.Log(tmpData[i].contentName);
                        middleBotton[i].gameObject.GetComponent<UICatagoryBtn>().ContentsData = tmpData[i];
                    }
                }
            }
            else
            {
                if (middleBotton2 != null)
                {
                    for (int i = 0; i < middleBotton2.Length; i++)
                    {
                        middleBotton2[i].GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }

                int tmpIndex = 0;

                if (middleBotton2 != null)
                {
                    // The start index page*9-12 gives items 6..14 on page 2 and 15..23 on page 3,
                    // both ending at the 9-slot bound or the list end.
                    for (int i = page * 9 - 12; i < tmpData.Count && i < (page * 9 - 12 + 9); i++)
                    {
                        Debug.Log(tmpData[i].contentName);
                        middleBotton2[tmpIndex].gameObject.GetComponent<UICatagoryBtn>().ContentsData = tmpData[i];
                        tmpIndex++;
                    }
                }
            }
        }
        if (page > 1)
        {
            for (int i = 0; i < 9; i++)
            {
                // Shows 1-based ranks: page 2 labels read 7..15 and page 3 labels read 16..24.
                NumberText[i].text = (7 + (page - 2) * 9 + i).ToString();
            }
        }
        pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
    }
    /// <summary>
    /// Selecting a category always returns to page 1 and fills only the first-page slots.
    /// </summary>
    public void UpdateMiddleCatagoryBtnUI(TextMeshProUGUI name)
    {
        PageGameObject[0].SetActive(true);
        PageGameObject[1].SetActive(false);
        currentItemName = name.text;
        page = 1;

        for (int i = 0; i < middleBotton.Length; i++)
        {
            // Turning each slot off and on again re-runs its OnDisable and OnEnable before its
            // data is cleared.
            middleBotton[i].gameObject.SetActive(false);
            middleBotton[i].gameObject.SetActive(true);

            middleBotton[i].gameObject.GetComponent<UICatagoryBtn>().ContentsData = null;
        }

        List<EPGCatagoryContentsData> tmpData = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue(name.text, out tmpData))
        {
            if (tmpData.Count <= 6)
            {
                maxPageNumber = 1;
            }
            else if (tmpData.Count <= 15)
            {
                maxPageNumber = 2;
            }
            else
            {
                maxPageNumber = 3;
            }
            // The page text is updated only when the category is loaded, so an unknown name leaves
            // the old text in place.
            pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();

            for (int i = 0; i < tmpData.Count && i < middleBotton.Length; i++)
            {
                middleBotton[i].gameObject.GetComponent<UICatagoryBtn>().ContentsData = tmpData[i];
            }
        }

        Debug.Log("UpdateMiddleCatagoryBtnUI:" + currentItemName);
    }

    /// <summary>
    /// Moves by num pages with wrap-around: with maxPageNumber 3, going forward from page 3 gives
    /// page 1, and going back from page 1 gives page 3.
    /// </summary>
    public void UpdateMiddleCatagoryBtnUI(int num)
    {
        page += num;

        if (page > maxPageNumber)
        {
            page = 1;
        }

        if (page < 1)
        {
            page = maxPageNumber;
        }
        pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();

        if (page == 1)
        {
            PageGameObject[0].SetActive(true);
            PageGameObject[1].SetActive(false);
        }
        else
        {
            PageGameObject[0].SetActive(false);
            PageGameObject[1].SetActive(true);
        }

        UpdateUI();
        ReportPageInfo();
    }

    void Update()
    {
        // Polling keeps the load running across frames until isGetContentsDone is set.
        GetContents();
    }

    private void OnDisable()
    {
        // Pairs with the subscription in OnEnable so repeated enables do not stack handlers.
        SDKGlobalManager.Instance.BackSingleClickEvent -= BackButtonClick;
    }

    private void ReportPageInfo()
    {
        // Sends one report for every top-list entry whose name equals the current category, with
        // its columnId, columnTag and the current page.
        for (int i = 0; i < HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList.Count; i++)
        {
            if (HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[i].name == currentItemName)
            {
                BiReportInterface.ReportPageInfo(PageTypeEnum.TopList, HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[i].columnId, page, HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[i].name,
                    HttpInterfaceDataManager.Instance.EPGCatagoryDataNoteListTopList[i].columnTag, null);
            }
        }
    }
}
