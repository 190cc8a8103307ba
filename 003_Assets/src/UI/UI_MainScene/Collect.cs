/*
 * Pages through the user's play history or collection in two grid layouts. Page 1 uses
 * `middleBotton`, filled from a 6-item request, and later pages use `middleBotton2` with 9 slots.
 * Requests go to `HttpInterfaceDataManager`, whose result lists fill asynchronously. `Update`
 * polls those lists, fills the slots for the current page, then clears the list so each response
 * is used once. Tab toggles, page arrows and enabling the panel all reset the buttons and issue a
 * new request. A delete toggle swaps every slot's icon and sets `Global.HistoryDeleteStatus`.
 * After a history deletion event the current page reloads, or the view steps back one page if the
 * page is now empty.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;

public class Collect : MonoBehaviour
{
    /// <summary>
    /// Recomputed from the server total whenever data arrives; page arrows wrap around at this
    /// value.
    /// </summary>
    public int maxPageNumber = 3;
    /// <summary>
    /// Slot count of the current layout: 6 on page 1, 9 on later pages.
    /// </summary>
    public int PageNumber = 6;

    /// <summary>
    /// 1-based current page; page 1 selects the first layout, any other page selects the second.
    /// </summary>
    private int page = 1;
    /// <summary>
    /// Per-tab cache read by the label-based `UpdateMiddleCatagoryBtnUI` overload.
    /// </summary>
    private Dictionary<string, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<string, List<EPGCatagoryContentsData>>();

    public Sprite playIcon;
    public Sprite deleteIcon;
    public Toggle deleteBtn;//删除按钮

    /// <summary>
    /// Index 0 holds the page-1 layout and index 1 the later-page layout; exactly one is active at
    /// a time.
    /// </summary>
    public GameObject[] PageGameObject;

    public Button[] middleBotton;
    public Button[] middleBotton2;

    public Button exitButton;
    public Button[] m_bottomBtn;
    public TextMeshProUGUI pageNumberText;
    public ToggleGroup m_leftToggleGroup;
    bool isGetContentsDone;
    int getContentsCnt;
    /// <summary>
    /// Holds the tab label literal (`"播放历史"` or `"我的收藏"`), which decides which request is sent.
    /// </summary>
    string currentItemName;
    /// <summary>
    /// Server item count, capped at 456 before the page count is derived.
    /// </summary>
    int total;
    void Start()
    {
        // Subscribes to a static event, so a deletion reported anywhere triggers a reload here.
        HttpInterface.OnDeleteVedioHistroyGlgt += OnDeleteVedioHistroy;
        PageNumber = 6;
        currentItemName = "播放历史";
        deleteBtn.onValueChanged.AddListener((bool bol) => { OnDeletebtnClick(bol); });
        exitButton.onClick.AddListener(BackButtonClick);
        getContentsCnt = 0;
        // Gives every slot's `UICatagoryBtn` the shared detail and subject panels and routes its
        // navigation events to `UIMainCenter`.
        for (int i = 0; i < middleBotton.Length; i++)
        {
            UICatagoryBtn uICatagoryBtn = middleBotton[i].GetComponentInChildren<UICatagoryBtn>();
            uICatagoryBtn.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            uICatagoryBtn.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            uICatagoryBtn.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            uICatagoryBtn.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
        for (int i = 0; i < middleBotton2.Length; i++)
        {
            UICatagoryBtn uICatagoryBtn = middleBotton2[i].GetComponentInChildren<UICatagoryBtn>();
            uICatagoryBtn.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            uICatagoryBtn.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            uICatagoryBtn.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            uICatagoryBtn.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
        // The arrows step one page back or forward; wrap-around is handled in the receiving
        // method.
        m_bottomBtn[0].onClick.AddListener(() => { UpdateMiddleCatagoryBtnUI(-1); });
        m_bottomBtn[1].onClick.AddListener(() => { UpdateMiddleCatagoryBtnUI(1); });
    }
    private void OnEnable()
    {
        // Setting `isOn` fires `onValueChanged`, which restores the play icons if delete mode was
        // left on.
        if (deleteBtn.isOn)
        {
            deleteBtn.isOn = false;
        }
        getContentsCnt = 0;
        PageGameObject[0].SetActive(true);
        PageGameObject[1].SetActive(false);
        page = 1;

        if (middleBotton != null)
        {
            for (int i = 0; i < middleBotton.Length; i++)
            {
                middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = null;
            }
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
        // Unity calls `OnEnable` before `Start` on the first activation, so `currentItemName` is
        // still null then; the null check makes history the default tab.
        if (currentItemName== "我的收藏")
        {
            // Asks for page 1 with 6 items, matching the six slots of the first layout.
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientCollectionReady(1, 6);
        }
        if (currentItemName== "播放历史"||currentItemName==null)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientvideoHistoryReady(1,6);
        }
        Init();
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackButtonClick;

        // Reports a view of the Collection page with the current page and tab.
        BiReportInterface.ReportPageInfo(PageTypeEnum.Collection,0,page,currentItemName, currentItemName);
    }
    void Update()
    {
        // Polls every frame because the request methods do not return data directly.
        UpdateUI();
    }
    void Init()
    {

        // Placeholder label until `UpdateUI` sees data and writes the real page count.
        pageNumberText.text = "1/1";
        if (middleBotton != null)
        {
            for (int i = 0; i < middleBotton.Length; i++)
            {
                middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = null;
            }
        }
        if (middleBotton2 != null)
        {
            for (int i = 0; i < middleBotton2.Length; i++)
            {
                middleBotton2[i].GetComponent<UICatagoryBtn>().ContentsData = null;
            }
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
    }
    void UpdateUI()
    {
        
        // Collection results arrive in this list; a non-empty list means a fresh response.
        if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
        {
            List<EPGCatagoryContentsData> epgCatagoryContentsDataList = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList;
            total = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsPageable.total;
            // Page count for 6 items on page 1 and 9 on each later page. For example, total 15
            // gives 18/9+1 = 3; 18 is divisible by 9, so 2 pages (6+9). Total 16 gives 19/9+1 = 3
            // pages. The 456 cap gives 459/9+1 = 52, minus 1 = 51 pages.
            if (total>456)
            {
                total = 456;
            }
            maxPageNumber = (total + 3 )/ 9 + 1;
            if ((total + 3) % 9 == 0)
            {
                maxPageNumber--;
            }
            // Any total below 6 fits on the first layout.
            if (total<6)
            {
                maxPageNumber = 1;
            }
            pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
            if (page == 1)
            {
                if (middleBotton != null)
                {
                    for (int i = 0; i < middleBotton.Length; i++)
                    {
                        middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }
                if (middleBotton != null)
                {
                    for (int i = 0; i < epgCatagoryContentsDataList.Count && i < middleBotton.Length; i++)
                    {
                        Debug.Log(epgCatagoryContentsDataList[i].contentName);
                        middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = epgCatagoryContentsDataList[i];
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
                int j = 0;
                if (middleBotton2 != null)
                {
                    // Page p ≥ 2 starts at index 9p−12: page 2 covers 6–14 and page 3 covers
                    // 15–23. This assumes the list holds every item from the start, as the arrow
                    // requests ask for page 1 with size `total`.
                    for (int i = page * 9 - 12; i < epgCatagoryContentsDataList.Count && i < page * 9 - 12 + 9; i++)
                    {
                        Debug.Log(epgCatagoryContentsDataList[i].contentName);
                        middleBotton2[j].GetComponent<UICatagoryBtn>().ContentsData = epgCatagoryContentsDataList[i];
                        j++;
                    }
                }
            }
            // Clearing marks the response as consumed, so the next frame does not refill the
            // slots.
            MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
        }
        // Same paging as the collection branch, but history entries must be converted before the
        // buttons can show them.
        if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Count > 0)
        {
            Debug.Log("updata 检查到了 历史列表");
            List<EPGVedioHistoryData> epgCatagoryContentsDataList = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList;
            // The page total is read from `EPGCatagoryContentsPageable` in this branch as well.
            total = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsPageable.total;
            if (total>456)
            {
                total = 456;
            }
            maxPageNumber = (total + 3 )/ 9 + 1;
            if ((total + 3) % 9 == 0)
            {
                maxPageNumber--;
            }
            if (total < 6)
            {
                maxPageNumber = 1;
            }
            pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
            if (page == 1)
            {
                if (middleBotton != null)
                {
                    for (int i = 0; i < middleBotton.Length; i++)
                    {
                        middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }
                if (middleBotton != null)
                {
                    for (int i = 0; i < epgCatagoryContentsDataList.Count && i < middleBotton.Length; i++)
                    {
                        Debug.Log(epgCatagoryContentsDataList[i].contentName);
                        // The slot only accepts `EPGCatagoryContentsData`, so the listed history
                        // fields are copied into a new instance.
                        EPGCatagoryContentsData epgCatagoryContentsData = new EPGCatagoryContentsData();
                        epgCatagoryContentsData.id = epgCatagoryContentsDataList[i].id;
                        epgCatagoryContentsData.category = epgCatagoryContentsDataList[i].category;
                        epgCatagoryContentsData.contentName = epgCatagoryContentsDataList[i].contentName;
                        epgCatagoryContentsData.contentNumber = epgCatagoryContentsDataList[i].contentNumber;
                        epgCatagoryContentsData.contentType = epgCatagoryContentsDataList[i].contentType;
                        epgCatagoryContentsData.posterDetailPath = epgCatagoryContentsDataList[i].posterDetailPath;
                        epgCatagoryContentsData.posterHomePath = epgCatagoryContentsDataList[i].posterHomePath;
                        epgCatagoryContentsData.posterListPath = epgCatagoryContentsDataList[i].posterListPath;
                        middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = epgCatagoryContentsData;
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
                int j = 0;
                if (middleBotton2 != null)
                {
                    for (int i = page * 9 - 12; i < epgCatagoryContentsDataList.Count && i < page * 9 - 12 + 9; i++)
                    {
                        Debug.Log(epgCatagoryContentsDataList[i].contentName);
                        EPGCatagoryContentsData epgCatagoryContentsData = new EPGCatagoryContentsData();
                        epgCatagoryContentsData.id = epgCatagoryContentsDataList[i].id;
                        epgCatagoryContentsData.category = epgCatagoryContentsDataList[i].category;
                        epgCatagoryContentsData.contentName = epgCatagoryContentsDataList[i].contentName;
                        epgCatagoryContentsData.contentNumber = epgCatagoryContentsDataList[i].contentNumber;
                        epgCatagoryContentsData.contentType = epgCatagoryContentsDataList[i].contentType;
                        epgCatagoryContentsData.posterDetailPath = epgCatagoryContentsDataList[i].posterDetailPath;
                        epgCatagoryContentsData.posterHomePath = epgCatagoryContentsDataList[i].posterHomePath;
                        epgCatagoryContentsData.posterListPath = epgCatagoryContentsDataList[i].posterListPath;
                        middleBotton2[j].GetComponent<UICatagoryBtn>().ContentsData = epgCatagoryContentsData;
                        j++;
                    }
                }
            }
            // Consumed once, like the collection list.
            MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
        }
    }
    //我的收藏按钮
    public void getCollection()
    {
        // Turning delete mode off before hiding the toggle keeps the slot icons from staying in
        // delete state.
        if (deleteBtn.isOn)
        {
            deleteBtn.isOn = false;
        }
        // Only history entries can be deleted, so the collection tab hides the delete toggle.
        deleteBtn.gameObject.SetActive(false);
        Toggle[] toggle = m_leftToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggle.Length; i++)
        {
            // Acts only when the second toggle in child order is on; other toggles are ignored.
            if (toggle[i].isOn && i == 1)
            {
                Debug.Log("getCollection");
                currentItemName = "我的收藏";
                page = 1;

                // Shows the previous tab's page count until the new response updates it.
                pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
                if (middleBotton != null)
                {
                    for (int j = 0; j < middleBotton.Length; j++)
                    {
                        middleBotton[j].GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }
                PageGameObject[0].SetActive(true);
                PageGameObject[1].SetActive(false);
                MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
                MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                // Starts with 6 items for the first layout; later pages request the full list
                // through the page arrows.
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientCollectionReady(page, 6);
                Init();
            }
        }
    }
    /// <summary>
    /// Binds each left toggle to the label-based page refresh, passing its `Label` child's text.
    /// `RemoveAllListeners` stops repeated calls from stacking handlers, but it does not remove
    /// listeners set in the Inspector.
    /// </summary>
    void ToggleAddListener()
    {
        Toggle[] toggle = m_leftToggleGroup.gameObject.GetComponentsInChildren<Toggle>();

        for (int i = 0; i < toggle.Length; i++)
        {
            TextMeshProUGUI textmesh = toggle[i].gameObject.transform.Find("Label").GetComponent<TextMeshProUGUI>();
            toggle[i].onValueChanged.RemoveAllListeners();
            toggle[i].onValueChanged.AddListener((bool bol) =>
            {
                if (bol)
                {
                    UpdateMiddleCatagoryBtnUI(textmesh);
               
                }
            });
        }

    }
    //播放历史按钮
    public void getvideoHistory()
    {
        // History is the only tab where the delete toggle is shown.
        deleteBtn.gameObject.SetActive(true);
        Toggle[] toggle = m_leftToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggle.Length; i++)
        {
            // Acts only when the first toggle in child order is on.
            if (toggle[i].isOn && i == 0)
            {
                Debug.Log("getvideoHistory");
                currentItemName = "播放历史";
                page = 1;

                pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
                if (middleBotton != null)
                {
                    for (int j = 0; j < middleBotton.Length; j++)
                    {
                        middleBotton[j].GetComponent<UICatagoryBtn>().ContentsData = null;
                    }
                }
                PageGameObject[0].SetActive(true);
                PageGameObject[1].SetActive(false);
                MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
                MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientvideoHistoryReady(page, 6);
                Init();
            }
        }
    }
    //删除按钮
    void OnDeletebtnClick(bool bol)
    {
        // Shared through `Global` so other code can tell whether a slot click should delete or
        // play.
        Global.HistoryDeleteStatus = bol;
        Image borderimage = deleteBtn.transform.Find("Border").GetComponent<Image>();
        // Red (255, 34, 34) while delete mode is on, white when it is off.
        borderimage.color = bol ? new Color(255f / 255, 34f / 255, 34f / 255, 255f / 255) : Color.white;
        Image iconimage = deleteBtn.transform.Find("Image").GetComponent<Image>();
        iconimage.color = bol ? new Color(255f / 255, 34f / 255, 34f / 255, 255f / 255) : Color.white;
        // Swaps the icon on every slot in both layouts, including slots that are currently hidden.
        for (int i = 0; i < middleBotton.Length; i++)
        {
            Image playImage = middleBotton[i].transform.Find("Background/Icon_Play").GetComponent<Image>();
            playImage.sprite = bol ? deleteIcon : playIcon;
        }
        for (int i = 0; i < middleBotton2.Length; i++)
        {
            Image playImage = middleBotton2[i].transform.Find("Background/Icon_Play").GetComponent<Image>();
            playImage.sprite = bol ? deleteIcon : playIcon;
        }
    }
    void BackButtonClick()
    {
        // Acts only while the first child is shown, so a back press has no effect when that
        // content is hidden.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            MonoSingleton<UIMainCenter>.Instance.ShowMainUI();
        }
    }
    //自动刷新上方按钮 类型
    public void UpdateMiddleCatagoryBtnUI(TextMeshProUGUI name)
    {
        currentItemName = name.text;
        page = 1;
        // Deactivating and reactivating each slot reruns its components' `OnDisable`/`OnEnable`.
        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].gameObject.SetActive(false);
            middleBotton[i].gameObject.SetActive(true);
        }
        List<EPGCatagoryContentsData> epgCatagoryContentsDataList = new List<EPGCatagoryContentsData>();
        // Fills the page-1 slots only if the label has a cached list; otherwise just the tab and
        // page are reset.
        if (epgCatagoryContentsDataDict.TryGetValue(name.text, out epgCatagoryContentsDataList))
        {
            total = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsPageable.total;
            if (total>456)
            {
                total = 456;
            }
            maxPageNumber = (total + 3 )/ 9 + 1;
            if ((total + 3) % 9 == 0)
            {
                maxPageNumber--;
            }
            if (total < 6)
            {
                maxPageNumber = 1;
            }
            pageNumberText.text = page.ToString() + "/" + maxPageNumber.ToString();
            for (int i = 0; i < epgCatagoryContentsDataList.Count && i < middleBotton.Length; i++)
            {
                middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = epgCatagoryContentsDataList[i];
            }
        }
        Debug.Log("UpdateMiddleCatagoryBtnUI:" + currentItemName);
    }
    //自动刷新下方按钮 数字
    public void UpdateMiddleCatagoryBtnUI( int num )
    {
        // Wraps in both directions: next from the last page goes to 1, previous from page 1 goes
        // to `maxPageNumber`. A step of 0 reloads the current page.
        page = page + num;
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
            if (middleBotton != null)
            {
                for (int i = 0; i < middleBotton.Length; i++)
                {
                    middleBotton[i].GetComponent<UICatagoryBtn>().ContentsData = null;
                }
            }
            PageNumber = 6;
        }
        else
        {
            PageGameObject[0].SetActive(false);
            PageGameObject[1].SetActive(true);
            if (middleBotton2 != null)
            {
                for (int i = 0; i < middleBotton2.Length; i++)
                {
                    middleBotton2[i].GetComponent<UICatagoryBtn>().ContentsData = null;
                }
            }
            PageNumber = 9;
        }
        // Stale results are dropped so `UpdateUI` only fills the slots from the new request.
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGVedioHistoryDataList.Clear();
        total = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsPageable.total;
        if (total>456)
        {
            total = 456;
        }
        if (currentItemName== "我的收藏")
        {
            // Requests the whole list (up to 456) as one page; `UpdateUI` then slices out the
            // current page locally.
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientCollectionReady(1,total);
        }
        if (currentItemName== "播放历史")
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetClientvideoHistoryReady(1, total);
        }
        // Resets every slot and the "1/1" label; the response then rewrites them through
        // `UpdateUI`.
        Init();

        BiReportInterface.ReportPageInfo(PageTypeEnum.Collection, 0, page,currentItemName, currentItemName);
    }

    void OnDeleteVedioHistroy()
    {
        // Runs through a coroutine so the check happens one frame later, after the current frame's
        // updates.
        StartCoroutine(GetHistirtlist());
    }
    IEnumerator GetHistirtlist()
    {
        yield return null;
        // If the first two page-2 slots are empty on a later page, deleting removed that page's
        // last items, so the view steps back one page. Otherwise the same page reloads.
        if (middleBotton2[0].GetComponent<UICatagoryBtn>().ContentsData == null && middleBotton2[1].GetComponent<UICatagoryBtn>().ContentsData == null && page != 1)
        {
            UpdateMiddleCatagoryBtnUI(-1);
        }
        else
        {
            UpdateMiddleCatagoryBtnUI(0);
        }

    }

    private void OnDisable()
    {
        // Pairs with the subscription in `OnEnable`, so a hidden panel ignores the back button.
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackButtonClick;
    }
}
