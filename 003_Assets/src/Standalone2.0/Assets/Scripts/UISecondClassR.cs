/*
 * Drives a three-level category browser: a left list of second-level categories, a paged top row
 * of third-level tabs, and a middle grid that shows the contents of the selected tab eight at a
 * time. Update polls every frame. It builds the left list once, then loads the contents of each
 * child of the selected second-level node, one HTTP request at a time, into a dictionary keyed by
 * column id. When every child is cached, the top row and middle grid are rebuilt from that
 * dictionary. Side panels rotate shared global content every eight seconds. Most navigation steps
 * also send page and column info to BiReportInterface.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PriteTo.StanderMobile.Data;
using System;

public class UISecondClassR : MonoBehaviour
{
	/// <summary>
	/// Side, middle and side button sets; the middle set is filled from the cached contents of the
	/// selected tab, and the two side sets from Global lists.
	/// </summary>
	public UICatagoryBtn[] leftBotton;
    public UICatagoryBtn[] middleBotton;
    public UICatagoryBtn[] rightBotton;

    public TextMeshProUGUI pageNumberText;
    public GameObject m_leftScrollViewContentObj;
    public Scrollbar m_scrollBar;
    public ToggleGroup m_topToggleGroup;
    public Button[] m_middleCatagoryBtn;
    public Button[] m_topToggleBtn;
	public TextMeshProUGUI[] m_catagoryTitleTxt;

    /// <summary>
    /// Page count of the middle grid; it stays at 100 until UpdateMiddleCatagoryBtnUI first finds
    /// cached contents for a column.
    /// </summary>
    private int m_maxMiddleCatagoryPage = 100;
    private int m_middleCatagoryPage = 0;

    /// <summary>
    /// The first-level node is picked in Start by its columnTag. The second-level node is the child
    /// of that node whose left toggle is selected; it stays null until GetL2CatagoryList first
    /// runs.
    /// </summary>
    private EPGCatagoryDataNote epgCatagoryDataNoteL1;
    private EPGCatagoryDataNote epgCatagoryDataNoteL2;

    /// <summary>
    /// Contents cache keyed by third-level column id. It is never cleared, so children fetched
    /// under an earlier second-level selection are skipped on later visits.
    /// </summary>
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
    /// <summary>
    /// m_isGetContentStart marks that this component issued the request now in flight,
    /// isGetContentsDone ends polling, and getContentsCnt is the index of the child being fetched.
    /// </summary>
    private bool m_isGetContentStart = false;
    private bool isGetContentsDone = false;
    private int getContentsCnt = 0;
    private Toggle[] m_topToggle;
    /// <summary>
    /// Column id of the child whose contents the middle grid shows; it is zero until
    /// UpdateMiddleCatagoryBtnUI first runs, and OnEnable reads zero as nothing shown yet.
    /// </summary>
    private int m_currentL2Column;
    private int m_l2MenuPage = 0;
    private int m_maxL2MenuPage;
    private Coroutine VideoRollCoroutine;
    private int m_allViewRollIndex = 0;
    private int m_youLikeRollIndex = 0;
    /// <summary>
    /// Number of tabs per top-row page; UpdateL2Menu indexes m_topToggle up to this count, so the
    /// toggle group needs at least this many Toggle children.
    /// </summary>
    private int m_itemNumInL2MenuPage = 6;
    private bool m_hasGetCatagoryList = false;
    private List<Toggle> m_toggle = new List<Toggle>();
    private void Start()
    {
        // The loop does not break, so if several nodes carry the tag, the last one wins.
        for (int a = 0; a < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; a++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[a].columnTag == "category02")
            {
                this.epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[a];
                BiReportInterface.SetVideoPlayInfoData("firstColumn", this.epgCatagoryDataNoteL1.columnId.ToString());
            }
        }

        // Top arrows page the tab row and clamp at its ends, while the middle arrows page the grid
        // and wrap around.
        m_topToggleBtn[0].onClick.AddListener(delegate () {
            SwitchL2Menu(-1);
        });
        m_topToggleBtn[1].onClick.AddListener(delegate () {
            SwitchL2Menu(1);
        });

        m_middleCatagoryBtn[0].onClick.AddListener(delegate () {
            SwithMiddleCatagoryPage(-1);
        });
        m_middleCatagoryBtn[1].onClick.AddListener(delegate () {
            SwithMiddleCatagoryPage(1);
        });

        getContentsCnt = 0;
        // Collected once here; UpdateL2Menu later relabels these same toggles rather than creating
        // new ones.
        m_topToggle = m_topToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        
        // Start runs before the first Update, so existing children of the left content are
        // destroyed before GetL1CatagoryList adds the new toggles.
        InitLeftScrollView();

        m_catagoryTitleTxt[0].text = epgCatagoryDataNoteL1.name;
        InitAllCatagoryBtn();
    }

    /// <summary>
    /// Every subscription added here is removed in OnDisable, so repeated enable and disable cycles
    /// do not stack handlers. The rotation coroutine is also restarted on each enable.
    /// </summary>
    private void OnEnable()
    {
        if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
        {
            m_scrollBar.value = 1;
        }

        VideoRollCoroutine = StartCoroutine(TimeOutCoroutine());
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        PriteTo.StanderMobile.AndroidInterface.AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
        UpdateLeftRightBtnUI();
        // A nonzero column means a tab was already shown, so the current first, second and third
        // columns are sent again when the panel reappears.
        if (m_currentL2Column != 0)
        {
            BiReportInterface.SetVideoPlayInfoData("firstColumn", this.epgCatagoryDataNoteL1.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("secondColumn", this.epgCatagoryDataNoteL2.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, m_currentL2Column, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag);
        }
    }
    /// <summary>
    /// Polled each frame, it does nothing while a post is in progress, so only one request is ever
    /// outstanding. It first skips children that are already cached. It then stores a finished
    /// result only if this component started the request. Finally it starts the request for the
    /// next child, and it rebuilds the top row once the index passes the last child.
    /// </summary>
    private void GetContents()
    {
        if (!isGetContentsDone && epgCatagoryDataNoteL2.child.Length > 0 && !MonoSingleton<PriteTo.StanderMobile.Interface.HttpInterface>.Instance.IsPosting)
        {
            // Skips children already cached from an earlier visit. If that runs off the end,
            // loading is complete and the row is built without any request.
            while (epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
            {
                getContentsCnt++;
                if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
                {
                    isGetContentsDone = true;
                    UpdateL2Menu(m_l2MenuPage);
                    return;
                }
            }
            if (MonoSingleton<PriteTo.StanderMobile.Interface.HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
            {
                // An empty result is not cached, so that child is requested again after the next
                // reset, for example after a reconnect or a second-level switch.
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    // The shared list is copied before it is cleared below, so the cached entry
                    // does not change when the manager reuses that list for the next request.
                    List<EPGCatagoryContentsData> arrayList = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
                    Debug.Log("三级 : " + epgCatagoryDataNoteL2.child[getContentsCnt].name);
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
                    {
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, arrayList);
                        m_epgCatagoryNameDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, epgCatagoryDataNoteL2.child[getContentsCnt].columnName);
                    }

                    MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                }

                getContentsCnt++;
                m_isGetContentStart = false;
                if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
                {
                    isGetContentsDone = true;
                    UpdateL2Menu(m_l2MenuPage);
                }
            }
            if (getContentsCnt < epgCatagoryDataNoteL2.child.Length)
            {
                Debug.Log("哪个脚本请求得：" + this.name);
                m_isGetContentStart = true;
                // The result arrives through the manager's shared EPGCatagoryContentsDataList. A
                // later frame reads it once IsPostDone is true and m_isGetContentStart is still
                // set.
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, 1, 10000);
            }
        }
    }
    /// <summary>
    /// Called every frame from Update, but it builds the left toggles only on the first call. Each
    /// child of the first-level node gets one toggle with a name, a remotely loaded icon and a
    /// selection handler. The flag set at the end makes later calls do nothing.
    /// </summary>
    private void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
    {
        if (!m_hasGetCatagoryList)
        {
            for (int index = 0; index < Catagory.child.Length; index++)
            {
                Debug.Log("二级:" + Catagory.child[index].name);
                GameObject togglePrefab = Resources.Load<GameObject>("Prefabs/ClassRItemToggle");
                ToggleGroup toggleGroup = transform.Find("LeftScroll View").Find("Viewport").Find("Content").GetComponent<ToggleGroup>();
                GameObject togglePrefabObj = GameObject.Instantiate(togglePrefab, transform.Find("LeftScroll View").Find("Viewport").Find("Content").transform);
                TextMeshProUGUI togglePrefabName = togglePrefabObj.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                togglePrefabName.text = Catagory.child[index].name;
                Toggle toggle = togglePrefabObj.GetComponent<Toggle>();
                m_toggle.Add(toggle);
                toggle.group = toggleGroup;
                Image toggleIcon = togglePrefabObj.transform.Find("Background/Icon").GetComponent<Image>();
                var tempIndex = index;
                PhpShell.Instance.GetTexture(Catagory.child[tempIndex].posterPath, (Texture2D data) => {
                    if (data != null)
                        toggleIcon.sprite = Sprite.Create(data, new Rect(0, 0, data.width, data.height), Vector2.zero);
                }, Catagory.child[tempIndex].id);
                // The first toggle is turned on before its listener is added, so its second-level
                // list is loaded by this direct call rather than through onValueChanged.
                if (index == 0)
                {
                    toggle.isOn = true;
                    GetL2CatagoryList(Catagory.child[0].columnId);
                }
                else
                {
                    toggle.isOn = false;
                }
                toggle.onValueChanged.RemoveAllListeners();
                // Copied into a local so each listener keeps its own column id and does not read
                // the loop variable.
                var columnId = Catagory.child[index].columnId;
                toggle.onValueChanged.AddListener(delegate (bool bol)
                {
                    if (bol)
                    {
                        GetL2CatagoryList(columnId);
                    }
                });
                m_scrollBar.value = 0;
            }
            // After the list is built, the scrollbar is left at value 1, as in OnEnable.
            m_scrollBar.value = 1;
        }
        m_hasGetCatagoryList = true;
    }
    /// <summary>
    /// Selects the second-level node whose columnId matches, resets the tab page and recomputes the
    /// page count. It then clears the fetch flags, so GetContents starts loading this node's
    /// children on the next frame. Example: 14 children at 6 per page gives ceil(2.33) = 3 pages.
    /// </summary>
    private void GetL2CatagoryList(int columnId)
    {
        getContentsCnt = 0;

        //根据index来生成右侧视频分类
        for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
        {
            if (epgCatagoryDataNoteL1.child[i].columnId == columnId)
            {
                this.epgCatagoryDataNoteL2 = epgCatagoryDataNoteL1.child[i];
            }
        }

        Debug.Log("epgCatagoryDataNote:" + epgCatagoryDataNoteL2.child.Length);

        m_l2MenuPage = 0;
        m_maxL2MenuPage = (int)Math.Ceiling(epgCatagoryDataNoteL2.child.Length / (float)m_itemNumInL2MenuPage);
        BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());
        // During the first build m_hasGetCatagoryList is still false, so the first selection is
        // reported as the first page with first-level names. Later selections are reported as a
        // list page for the first tab.
        if (epgCatagoryDataNoteL2.child.Length > 0 && m_hasGetCatagoryList)
            BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag);
        else if (epgCatagoryDataNoteL2.child.Length > 0)
            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag);
        isGetContentsDone = false;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Sets the two side titles and fills each side button from the matching Global list, up to the
    /// shorter of the list and the button array.
    /// </summary>
    private void UpdateLeftRightBtnUI()
    {
        m_catagoryTitleTxt[1].text = Global.s_allViewName;
        m_catagoryTitleTxt[2].text = Global.s_youLikeName;
        if (Global.allViewContentsData != null && leftBotton != null)
        {
            for (int i = 0; i < Global.allViewContentsData.Count && i < leftBotton.Length; i++)
            {
                leftBotton[i].gameObject.SetActive(true);
                leftBotton[i].ContentsData = Global.allViewContentsData[i];
            }
        }

        if (Global.youLikeContentsData != null && rightBotton != null)
        {
            for (int i = 0; i < Global.youLikeContentsData.Count && i < rightBotton.Length; i++)
            {
                rightBotton[i].ContentsData = Global.youLikeContentsData[i];
            }
        }
    }

    /// <summary>
    /// Clears every middle button, then fills a slice of eight cached items for the page. Example:
    /// 20 items gives ceil(20/8) = 3 pages, and page 2 shows items 16 to 19 with the rest set to
    /// null. An uncached column leaves the buttons empty and the page text and page count
    /// unchanged.
    /// </summary>
    private void UpdateMiddleCatagoryBtnUI(int columnId, int page)
    {
        
        m_middleCatagoryPage = page;
        m_currentL2Column = columnId;

        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].ContentsData = null;
        }
        
        List<EPGCatagoryContentsData> contentDataList = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue(columnId, out contentDataList))
        {
            m_maxMiddleCatagoryPage = (int)Math.Ceiling(contentDataList.Count / 8.0f);
            pageNumberText.text = (page + 1).ToString() + "/" + m_maxMiddleCatagoryPage.ToString();
            for (int i = 0; i < middleBotton.Length; i++)
            {
                if (page * 8 + i < contentDataList.Count)
                {
                    middleBotton[i].ContentsData = contentDataList[page * 8 + i];
                }
                else
                {
                    middleBotton[i].ContentsData = null;
                }
            }
        }
    }

    /// <summary>
    /// Wraps instead of clamping. Moving back from page 0 goes to the last page, and moving forward
    /// from the last page goes to page 0.
    /// </summary>
    private void SwithMiddleCatagoryPage(int value)
    {
        m_middleCatagoryPage += value;
        if(m_middleCatagoryPage < 0)
        {
            m_middleCatagoryPage = m_maxMiddleCatagoryPage - 1;
        }
        else if(m_middleCatagoryPage >= m_maxMiddleCatagoryPage)
        {
            m_middleCatagoryPage = 0;
        }
        UpdateMiddleCatagoryBtnUI(m_currentL2Column, m_middleCatagoryPage);
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
        var itemName = string.Empty;
        var itemTag = string.Empty;
        // Looks up the name and tag of the current tab for the report; if no child matches, both
        // are reported empty.
        for (int i = 0; i < epgCatagoryDataNoteL2.child.Length; i++)
        {
            if (epgCatagoryDataNoteL2.child[i].columnId == m_currentL2Column)
            {
                itemName = epgCatagoryDataNoteL2.child[i].name;
                itemTag = epgCatagoryDataNoteL2.child[i].columnTag;
            }
        }
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL2Column, m_middleCatagoryPage, itemName, itemTag);
    }

    /// <summary>
    /// Shows or hides the arrows by page position. With three pages, page 0 hides the left arrow,
    /// page 2 hides the right one, and page 1 shows both. With a single page both stay hidden. It
    /// then relabels the tabs, selects the first one and fills the grid with that tab's contents.
    /// </summary>
    private void UpdateL2Menu(int page)
    {
        // A page that starts beyond the last child is ignored, leaving the row as it was.
        if (epgCatagoryDataNoteL2.child.Length <= page * m_itemNumInL2MenuPage)
        {
            return;
        }
        if (page <= 0)
        {
            m_topToggleBtn[0].gameObject.SetActive(false);
            if(m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[1].gameObject.SetActive(true);
            }
        }
        if (page >= m_maxL2MenuPage - 1)
        {
            if(m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[0].gameObject.SetActive(true);
            }
            m_topToggleBtn[1].gameObject.SetActive(false);
        }
        if (page > 0 && page < m_maxL2MenuPage - 1)
        {
            m_topToggleBtn[0].gameObject.SetActive(true);
            m_topToggleBtn[1].gameObject.SetActive(true);
        }

        for (int i = 0; i < m_itemNumInL2MenuPage; i++)
        {
            if (m_itemNumInL2MenuPage * page + i >= epgCatagoryDataNoteL2.child.Length)
            {
                m_topToggle[i].gameObject.SetActive(false);
            }
            else
            {
                m_topToggle[i].gameObject.SetActive(true);
                TextMeshProUGUI toggleTxt = m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                toggleTxt.text = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
                // Listeners are removed before isOn is changed, so selecting the first tab here
                // does not fire a handler left from an earlier build. The grid is filled by the
                // direct call instead.
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                if (i == 0)
                {
                    m_topToggle[i].isOn = true;
                    UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].columnId, 0);
                }
                else
                {
                    m_topToggle[i].isOn = false;
                }
                var index = m_itemNumInL2MenuPage * page + i;
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                // The handler captures the child index but reads epgCatagoryDataNoteL2 when it
                // fires, so it uses whichever second-level node is current at that moment.
                m_topToggle[i].onValueChanged.AddListener(delegate (bool bol) 
                {
                    if (bol)
                    {
                        UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[index].columnId, 0);
                        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[index].columnId.ToString());
                        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[index].columnId, 0, epgCatagoryDataNoteL2.child[index].name, epgCatagoryDataNoteL2.child[index].columnTag);
                    }
                        
                });
            }
        }
    }

    //切换L2面板
    private void SwitchL2Menu(int value)
    {
        // Clamps to the range 0 to m_maxL2MenuPage - 1, and reports the first tab of the resulting
        // page.
        m_l2MenuPage += value;
        if(m_l2MenuPage < 0)
        {
            m_l2MenuPage = 0;
        }
        else if(m_l2MenuPage >= m_maxL2MenuPage)
        {
            m_l2MenuPage = m_maxL2MenuPage - 1;
        }
        UpdateL2Menu(m_l2MenuPage);
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId.ToString());
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag);
    }

    // Update is called once per frame
    void Update()
    {
        // The order matters: GetL1CatagoryList sets the second-level node on its first run, before
        // GetContents reads it.
        GetL1CatagoryList(epgCatagoryDataNoteL1);
        GetContents();
    }

    /// <summary>
    /// After a 0.1 second wait, it turns on the first left toggle and turns off the rest, skipping
    /// entries that have been destroyed.
    /// </summary>
    private IEnumerator InitLeftToggleBtn()
    {
        yield return new WaitForSeconds(.1f);

        for (int i = 0; i < m_toggle.Count; i++)
        {
            if (m_toggle[i] != null)
            {
                if (i == 0)
                {
                    m_toggle[i].isOn = true;
                }
                else 
                {
                    m_toggle[i].isOn = false;
                }
            }
        }
    }
    private void Init()
    {
        // Starts the coroutine by its name string, so renaming the method would break this call.
        StartCoroutine("InitLeftToggleBtn");
    }

    /// <summary>
    /// Restarts loading from the first child. Cached children are skipped by GetContents, so only
    /// missing contents are requested again.
    /// </summary>
    private void ReconnectNetworkInit()
    {
        isGetContentsDone = false;
        getContentsCnt = 0;
        m_isGetContentStart = false;
    }

    private void OnDisable()
    {
        if (VideoRollCoroutine != null)
        {
            StopCoroutine(VideoRollCoroutine);
        }
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
        PriteTo.StanderMobile.AndroidInterface.AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }

    /// <summary>
    /// Runs until OnDisable stops it. Every eight seconds, while the active scene name contains
    /// "Main", it advances both side rotations by one item.
    /// </summary>
    private IEnumerator TimeOutCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(8);
            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName.Contains("Main"))
            {
                m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
                m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
            }
        }
    }

    /// <summary>
    /// Advances the start index by one and shows consecutive items from a copy of the list on the
    /// buttons, wrapping with the modulo. Example: with 5 items and 3 buttons, index 4 shows items
    /// 4, 0 and 1. It returns the new index, which the caller keeps in its own field.
    /// </summary>
    private int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
    {
        if (data != null && data.Count > 0)
        {
            List<EPGCatagoryContentsData> arrayList = new List<EPGCatagoryContentsData>(data.ToArray());

            currentIndex++;
            if (currentIndex > arrayList.Count)
            {
                currentIndex = 0;
            }

            for (int i = 0; i < itemlist.Length; i++)
            {
                int page = (currentIndex + i) % arrayList.Count;
                if (page < arrayList.Count)
                {
                    itemlist[i].ContentsData = arrayList[page];
                }
            }
        }
        return currentIndex;
    }

    private void InitLeftScrollView()
    {
        // GameObject.Destroy takes effect at the end of the frame, so childCount does not change
        // while this loop runs.
        for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount; i++)
        {
            GameObject.Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }

    private void TouchpadSwipeUp()
    {
        // The step depends on the number of children. Example: 14 children gives 1 / (14 / 7) =
        // 0.5 per swipe, and four or fewer children disable scrolling.
        if (m_leftScrollViewContentObj.transform.childCount > 4)
        {
            m_scrollBar.value += 1.0f / (m_leftScrollViewContentObj.transform.childCount / 7.0f);
        }
    }

    private void TouchpadSwipeDown()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 4)
        {
            m_scrollBar.value -= 1.0f / (m_leftScrollViewContentObj.transform.childCount / 7.0f);
        }
    }

    /// <summary>
    /// Gives every side and middle button the detail and special-subject objects and hooks its
    /// navigation delegates to UIMainCenter. This runs once from Start; calling it again would add
    /// the handlers a second time.
    /// </summary>
    private void InitAllCatagoryBtn()
    {
        for (int i = 0; i < leftBotton.Length; i++)
        {
            leftBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            leftBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            leftBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            leftBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }

        for (int i = 0; i < rightBotton.Length; i++)
        {
            rightBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            rightBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            rightBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            rightBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }

        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            middleBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            middleBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            middleBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
    }
}
