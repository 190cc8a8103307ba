/*
 * Builds a three-level category browser on the home page from the EPG category tree held by
 * HttpInterfaceDataManager. The level-one children appear as a left scroll list, the selected
 * child's sub-columns appear as paged top toggles, and a middle grid shows eight contents per
 * page. Start finds the node tagged "category05" and wires the buttons. Update then builds the
 * left list once and polls GetContents every frame, which fetches each sub-column's contents one
 * request at a time and caches them by columnId; when all are cached, UpdateL2Menu fills the
 * toggles and the grid. OnEnable and OnDisable pair the swipe and reconnect subscriptions with an
 * 8-second coroutine that rotates the left and right showcase rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.CommonUI;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIIMAX : MonoBehaviour
{
    /// <summary>
    /// Showcase slots filled from Global.allViewContentsData (left) and Global.youLikeContentsData
    /// (right); VideoRoll shifts both rows every 8 seconds.
    /// </summary>
    public UICatagoryBtn[] leftBotton;
    /// <summary>
    /// Grid slots for the selected third-level column; UpdateMiddleCatagoryBtnUI fills them from
    /// offset page * 8 of that column's cached list.
    /// </summary>
    public UICatagoryBtn[] middleBotton;
    public UICatagoryBtn[] rightBotton;
    public TextMeshProUGUI pageNumberText;
    /// <summary>
    /// Parent of the left toggles; its child count sets the swipe scroll step.
    /// </summary>
    public GameObject m_leftScrollViewContentObj;
    public Scrollbar m_scrollBar;
    public ToggleGroup m_topToggleGroup;

    /// <summary>
    /// Index 0 moves the grid back one page, index 1 forward; both wrap around.
    /// </summary>
    public Button[] m_middleCatagoryBtn;
    /// <summary>
    /// Index 0 shows the previous page of top toggles, index 1 the next; UpdateL2Menu hides
    /// whichever cannot move.
    /// </summary>
    public Button[] m_topToggleBtn;
    /// <summary>
    /// Slot 0 takes the level-one name, slot 1 the all-view title and slot 2 the you-like title.
    /// </summary>
    public TextMeshProUGUI[] m_catagoryTitleTxt;

    /// <summary>
    /// Root node tagged "category05"; its children become the left toggles.
    /// </summary>
    EPGCatagoryDataNote epgCatagoryDataNoteL1;
    /// <summary>
    /// Selected level-one child; its children are the sub-columns shown as top toggles and fetched
    /// by GetContents.
    /// </summary>
    EPGCatagoryDataNote epgCatagoryDataNoteL2;

    /// <summary>
    /// Fetched contents keyed by sub-column columnId. Nothing removes entries, so revisiting a
    /// category skips the columns already fetched.
    /// </summary>
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
    /// <summary>
    /// Left toggles in creation order; the first one created starts selected.
    /// </summary>
    private List<Toggle> m_toggle = new List<Toggle>();


    /// <summary>
    /// Set once a request for child[getContentsCnt] has been issued, so the next poll that sees
    /// IsPostDone stores the response under that column.
    /// </summary>
    bool m_isGetContentStart;

    bool isGetContentsDone = false;
    /// <summary>
    /// Index into the current level-two node's children of the sub-column being fetched.
    /// </summary>
    int getContentsCnt = 0;

    int m_middleCatagoryPage;
    int m_maxMiddleCatagoryPage;
    Toggle[] m_topToggle;
    /// <summary>
    /// columnId shown in the grid; it stays 0 until the grid is first filled, which lets OnEnable
    /// skip reporting before any content exists.
    /// </summary>
    int m_currentL2Column;

    int m_l2MenuPage;
    /// <summary>
    /// UpdateL2Menu indexes m_topToggle from 0 to this count minus one, so the toggle group needs
    /// at least six Toggle children.
    /// </summary>
    int m_itemNumInL2MenuPage = 6;
    int m_maxL2MenuPage;

    /// <summary>
    /// Kept so OnDisable can stop the rotation started in OnEnable.
    /// </summary>
    Coroutine VideoRollCoroutine;
    int m_allViewRollIndex = 0;
    int m_youLikeRollIndex = 0;
    /// <summary>
    /// Makes GetL1CatagoryList create the left toggles once, although Update calls it every frame.
    /// </summary>
    bool m_hasGetCatagoryList;
    void Start()
    {
        //1.读取 活动分类 列表
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "category05")
            {         
                // Uses the root's first child as the initial level-two node, so GetContents has a
                // node to read before the left list exists. GetL2CatagoryList replaces it when the
                // first visible toggle is created.
                epgCatagoryDataNoteL2 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].child[0];
                epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
                BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            }
        }
        
        

        m_topToggleBtn[0].onClick.AddListener(delegate ()
        {
            SwitchL2Menu(-1);
        });

        m_topToggleBtn[1].onClick.AddListener(delegate ()
        {
            SwitchL2Menu(1);
        });

        m_middleCatagoryBtn[0].onClick.AddListener(delegate ()
        {
            SwithMiddleCatagoryPage(-1);
        });

        m_middleCatagoryBtn[1].onClick.AddListener(delegate ()
        {
            SwithMiddleCatagoryPage(1);
        });

        // GetComponentsInChildren returns toggles in hierarchy order, so toggle i shows the i-th
        // sub-column of the current page.
        m_topToggle = m_topToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        getContentsCnt = 0;
        // Clears any children already under the left content before GetL1CatagoryList adds the
        // real toggles on the first Update.
        InitLeftScrollView();
        m_catagoryTitleTxt[0].text = epgCatagoryDataNoteL1.name;
        InitAllCatagoryBtn();

    }
    void OnEnable()
    {
        //初始化滑动位置
        if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
        {
            // Restores the left scroll position only when the menu detail reports a menu switch.
            m_scrollBar.value = 1;
        }
        // A new rotation coroutine starts on each enable; OnDisable stops it, so only one runs at
        // a time.
        VideoRollCoroutine = StartCoroutine(TimeOutCoroutine());
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
        UpdateLeftRightBtnUI();

        // Re-reports all three column levels when the panel is shown again, but only after the
        // grid has been filled once.
        if (m_currentL2Column != 0) {
            BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("secondColumn", epgCatagoryDataNoteL2.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, m_currentL2Column, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag, null);

        }
        

    }
    /// <summary>
    /// Runs every frame as a polling state machine and does nothing while any post is in flight.
    /// Example with three uncached sub-columns: the first poll requests child[0] and sets
    /// m_isGetContentStart. A later poll sees IsPostDone, stores the response under child[0],
    /// advances to 1 and, in the same call, requests child[1]. After child[2] is stored the index
    /// reaches 3, fetching is marked done and UpdateL2Menu runs. An empty response caches nothing,
    /// but the index still advances.
    /// </summary>
    private void GetContents()
    {
        if (!isGetContentsDone && epgCatagoryDataNoteL2.child.Length > 0 && !MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
            // Skips sub-columns already cached; if every one is cached, fetching finishes at once
            // without a request.
            while (epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
            {
                getContentsCnt = getContentsCnt + 1;
                if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
                {
                    isGetContentsDone = true;
                    UpdateL2Menu(m_l2MenuPage);
                    return;
                }
            }
            if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
            {
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    // Copies the shared list, because that list is cleared below and reused by the
                    // next request.
                    List<EPGCatagoryContentsData> sublist1 = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
                    Debug.Log("三级 : " + epgCatagoryDataNoteL2.child[getContentsCnt].name );
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
                    {
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId,sublist1);
                        m_epgCatagoryNameDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, epgCatagoryDataNoteL2.child[getContentsCnt].columnName);

                    }

                    // Empties the shared result list so the next column's response is not mixed
                    // with this one.
                    MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                }
                getContentsCnt = getContentsCnt + 1;
                m_isGetContentStart = false;
                if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
                {
                    isGetContentsDone = true;
                    UpdateL2Menu(m_l2MenuPage);
                }
            }

            if (getContentsCnt < epgCatagoryDataNoteL2.child.Length) {
                Debug.Log("哪个脚本请求得："+this.name);
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, 1, 10000);
                m_isGetContentStart = true;
            }
        }
    }
    /// <summary>
    /// Creates one left toggle per visible level-one child, then sets the flag so later Update
    /// calls do nothing.
    /// </summary>
    private void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
    {
        if (!m_hasGetCatagoryList) { 
        for (int i = 0; i < Catagory.child.Length; i++)
        {
            Debug.Log("一级*****:" + Catagory.child[i].name);
            if (!Debug.unityLogger.logEnabled && Catagory.child[i].name.Contains("测试"))//测试标签隐藏
            {continue;}



            GameObject itemToggle = Resources.Load<GameObject>("Prefabs/IMAXItemToggle");

            ToggleGroup Group = this.transform.Find("LeftScroll View").Find("Viewport").Find("Content").GetComponent<ToggleGroup>();
                GameObject item = Instantiate(itemToggle, this.transform.Find("LeftScroll View").Find("Viewport").Find("Content").transform);
                TextMeshProUGUI Catagoryname = item.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                Catagoryname.text = Catagory.child[i].name;
                Toggle toggle = item.GetComponent<Toggle>();
                m_toggle.Add(toggle);
                toggle.group = Group;
                // The first toggle created is turned on before any listener is attached, so its
                // selection fires nothing and its level-two node is loaded by a direct call.
                // Because the flag is still false, that call reports FirstPage.
                if (m_toggle.Count == 1)
                {
                    toggle.isOn = true;
                    GetL2CatagoryList(Catagory.child[i].columnId);
                }
                else
                {
                    toggle.isOn = false;
                }
                toggle.onValueChanged.RemoveAllListeners();
                // Copied into a local so each listener captures its own column id rather than the
                // loop variable.
                int columnId = Catagory.child[i].columnId;
                toggle.onValueChanged.AddListener(
                    bol =>
                    {
                        if (bol)
                        {
                            // Selecting another left toggle switches the level-two node;
                            // GetContents then fetches that node's sub-columns.
                            GetL2CatagoryList(columnId);
                            

                        }

                    }


                        );
                m_scrollBar.value = 0;

            }
            m_scrollBar.value = 1;
        }
        m_hasGetCatagoryList = true;
    }

    /// <summary>
    /// Makes the level-one child with this columnId the current level-two node and restarts
    /// fetching from index 0. If no child matches, the previous node stays.
    /// </summary>
    private void GetL2CatagoryList(int columnId)
    {
        getContentsCnt = 0;
        for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
        {
            if (epgCatagoryDataNoteL1.child[i].columnId == columnId)
            {
                epgCatagoryDataNoteL2 = epgCatagoryDataNoteL1.child[i];

            }
        }
        Debug.Log("epgCatagoryDataNote:" + epgCatagoryDataNoteL2.child.Length);
        m_l2MenuPage = 0;
        // Top toggle page count, for example 13 sub-columns / 6 rounds up to 3 pages; an empty
        // node gives 0.
        m_maxL2MenuPage = (int)Math.Ceiling(epgCatagoryDataNoteL2.child.Length / (float)m_itemNumInL2MenuPage);

        BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());

        // After the left list exists, a switch is reported as a List page for the first
        // sub-column. During the initial build it is reported as FirstPage under the level-one
        // name.
        if (m_hasGetCatagoryList && epgCatagoryDataNoteL2.child.Length > 0)
        {
            BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag, null);
        }
        else if (!m_hasGetCatagoryList && epgCatagoryDataNoteL2.child.Length > 0)
        {

            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag, null);
        }
        // Clearing both flags makes the next Update start fetching this node, skipping any
        // sub-columns already cached.
        isGetContentsDone = false;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Refreshes the side titles and showcase rows from Global. The loops stop at the shorter of
    /// the data and the slots, and only left slots are switched on here.
    /// </summary>
    private void UpdateLeftRightBtnUI()
    {
        //初始化文字
        m_catagoryTitleTxt[1].text = Global.s_allViewName;
        m_catagoryTitleTxt[2].text = Global.s_youLikeName;
        if (Global.allViewContentsData != null&&leftBotton!=null)//有没有影片  显示影片文字图
        {
            for (int i = 0; i < Global.allViewContentsData.Count && i < leftBotton.Length; i++)
            {
                leftBotton[i].gameObject.SetActive(true);
                leftBotton[i].ContentsData = Global.allViewContentsData[i];
            }
        }
        if (Global.youLikeContentsData != null&&rightBotton!=null)
        {
            for (int i = 0; i < Global.youLikeContentsData.Count && i < rightBotton.Length; i++)
            {
                rightBotton[i].ContentsData = Global.youLikeContentsData[i];
            }
        }
    }
    /// <summary>
    /// Records the page and column first, then blanks every slot. If the column is not cached, the
    /// grid stays empty and the page count and page text keep their old values.
    /// </summary>
    private void UpdateMiddleCatagoryBtnUI(int columnId, int page)
    {
        m_middleCatagoryPage = page;
        m_currentL2Column = columnId;
        foreach (UICatagoryBtn btn in middleBotton)
        {
            btn.ContentsData = null;
        }
        List<EPGCatagoryContentsData> sublist = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue(columnId, out sublist))
        {
            // Example: 19 cached items give 3 pages and text "3/3" on page 2, which shows items 16
            // to 18 and leaves the remaining slots empty.
            m_maxMiddleCatagoryPage = (int)Math.Ceiling(sublist.Count / 8f);
            pageNumberText.text = (page + 1).ToString() + "/" + m_maxMiddleCatagoryPage.ToString();
            for (int i = 0; i < middleBotton.Length; i++)
            {
                if (page * 8 + i < sublist.Count)
                {
                    middleBotton[i].ContentsData = sublist[page * 8 + i];
                }
                else
                {
                    middleBotton[i].ContentsData = null;
                }
            }
        }


    }
    
    /// <summary>
    /// Moves the grid page with wraparound: with 3 pages, -1 from page 0 gives 2 and +1 from page 2
    /// gives 0. With 0 pages, either direction gives page 0.
    /// </summary>
    void SwithMiddleCatagoryPage(int value)
    {
        m_middleCatagoryPage += value;

        if (m_middleCatagoryPage < 0)
        {
            m_middleCatagoryPage = Math.Max(m_maxMiddleCatagoryPage - 1, 0);
        }
        if (m_middleCatagoryPage >= m_maxMiddleCatagoryPage)
        {
            m_middleCatagoryPage = 0;
        }

        UpdateMiddleCatagoryBtnUI(m_currentL2Column, m_middleCatagoryPage);

        BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
        string temppageName = String.Empty;
        string temppageTag = String.Empty;
        // Finds the name and tag of the shown column for the report; both stay empty if the
        // current level-two node does not contain it.
        for (int i = 0; i < epgCatagoryDataNoteL2.child.Length; i++)
        {
            if (epgCatagoryDataNoteL2.child[i].columnId == m_currentL2Column)
            {
                temppageName = epgCatagoryDataNoteL2.child[i].name;
                temppageTag = epgCatagoryDataNoteL2.child[i].columnTag;
            }
        }


        BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL2Column, m_middleCatagoryPage, temppageName, temppageTag, null);

    }

    /// <summary>
    /// Shows one page of six sub-column toggles and selects the first one, which loads its grid at
    /// page 0. A page past the children, including any page of an empty node, returns without
    /// changes.
    /// </summary>
    void UpdateL2Menu(int page)
    {
        if (epgCatagoryDataNoteL2.child.Length <= page * m_itemNumInL2MenuPage)
        { return; }

        // Arrow visibility: the first page hides back and shows forward if there are more pages,
        // and the last page hides forward. With a single page, both arrows stay hidden.
        if (page <= 0)
        {
            m_topToggleBtn[0].gameObject.SetActive(false);

            if (m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[1].gameObject.SetActive(true);
            }

        }

        if (page >= (m_maxL2MenuPage - 1))
        {
            if (m_maxL2MenuPage > 1)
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
            if ((m_itemNumInL2MenuPage * (page) + i) < epgCatagoryDataNoteL2.child.Length)
            {
                m_topToggle[i].gameObject.SetActive(true);
                TextMeshProUGUI Catagoryname = m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                Catagoryname.text = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
                // Removing the old listeners before setting isOn keeps the previous page's
                // callbacks from firing; the grid for toggle 0 is filled directly instead.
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
                // Captured per toggle so each listener reports and shows its own column.
                int columnId = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].columnId;
                string pageName = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
                string pageTag = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].columnTag;
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                m_topToggle[i].onValueChanged.AddListener(
                    bol =>
                    {
                        if (bol)
                        {
                            UpdateMiddleCatagoryBtnUI(columnId, 0);
                            BiReportInterface.SetVideoPlayInfoData("thirdColumn", columnId.ToString());
                            BiReportInterface.ReportPageInfo(PageTypeEnum.List, columnId, 0, pageName, pageTag, null);
                        }



                    }


                        );
            }
            else
            {
                m_topToggle[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Moves the top toggle page and clamps it to the valid range without wrapping, then reports
    /// the first sub-column on the resulting page.
    /// </summary>
    void SwitchL2Menu(int value)
    {
        m_l2MenuPage += value;

        if (m_l2MenuPage < 0)
        {
            m_l2MenuPage = 0;
        }
        else if (m_l2MenuPage > (m_maxL2MenuPage - 1))
        {
            m_l2MenuPage = m_maxL2MenuPage - 1;
        }
        UpdateL2Menu(m_l2MenuPage);

        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId.ToString());

        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag, null);

    }
    /// <summary>
    /// Builds the left list on the first frame, then keeps driving the fetch loop each frame.
    /// </summary>
    void Update()
    {
        GetL1CatagoryList(epgCatagoryDataNoteL1);

        GetContents();
    }

    void Init()
    {

        // Starts the coroutine by its string name, so it can also be stopped by name.
        StartCoroutine("InitLeftToggleBtn");

    }
    /// <summary>
    /// After a network reconnect, restarts fetching for the current node; cached columns are kept
    /// and skipped.
    /// </summary>
    void ReconnectNetworkInit()
    {
        isGetContentsDone = false;
        getContentsCnt = 0;
        m_isGetContentStart = false;
    }
    /// <summary>
    /// Waits 0.1 s, then selects the first left toggle; if it was off, its listener reloads that
    /// level-two node.
    /// </summary>
    IEnumerator InitLeftToggleBtn()
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < m_toggle.Count; i++)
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

    /// <summary>
    /// Undoes every subscription made in OnEnable so a hidden panel receives no swipe or reconnect
    /// callbacks.
    /// </summary>
    void OnDisable()
    {

        if (VideoRollCoroutine != null)
        {
            StopCoroutine(VideoRollCoroutine);
        }
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
        AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }
    private IEnumerator TimeOutCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(8);

            // Rotates only while the active scene name contains "Main".
            if (SceneManager.GetActiveScene().name.Contains("Main"))
            {
                m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
                m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
            }
        }

    }
    /// <summary>
    /// Advances the start offset by one and fills each slot with the item at (offset + i) modulo
    /// the count. With 5 items the offsets run 1, 2, 3, 4, 5, 0, and offsets 5 and 0 give the same
    /// layout. With fewer items than slots, items repeat across slots. Null or empty data leaves
    /// the slots and the offset unchanged.
    /// </summary>
    int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
    {
        if (data != null && data.Count > 0)
        {
            // Rotates a copy of the Global list rather than the list itself.
            List<EPGCatagoryContentsData> tempdata = new List<EPGCatagoryContentsData>(data.ToArray());
            currentIndex++;
            if ((currentIndex) > tempdata.Count)
            {
                currentIndex = 0;
            }
            for (int i = 0; i < itemlist.Length; i++)
            {
                int index = (currentIndex + i) % tempdata.Count;
                if (index < tempdata.Count)
                {
                    itemlist[i].ContentsData = tempdata[index];
                }
            }
        }

        return currentIndex;
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount does not shrink while this loop
    /// runs.
    /// </summary>
    void InitLeftScrollView()
    {
        for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount; i++)
        {
            Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Scrolls only when more than 7 toggles exist; the step is 7 / childCount, for example 0.5
    /// with 14 toggles. Unity's Scrollbar clamps the value to 0..1.
    /// </summary>
    void TouchpadSwipeUp()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 7)
        {
            m_scrollBar.value += (1f / ((float)m_leftScrollViewContentObj.transform.childCount / 7));
        }
    }
    void TouchpadSwipeDown()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 7)
        {
            m_scrollBar.value -= (1f / ((float)m_leftScrollViewContentObj.transform.childCount / 7));
        }
    }
    /// <summary>
    /// Points every showcase and grid button at UIMainCenter's detail and special-subject panels.
    /// It is called only from Start, so the handlers are added once per object lifetime.
    /// </summary>
    void InitAllCatagoryBtn()
    {
        foreach (UICatagoryBtn leftbtn in leftBotton)
        {
            leftbtn.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            leftbtn.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            leftbtn.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            leftbtn.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
        foreach (UICatagoryBtn rightbtn in rightBotton)
        {
            rightbtn.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            rightbtn.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            rightbtn.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            rightbtn.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
        foreach (UICatagoryBtn middlebtn in middleBotton)
        {
            middlebtn.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            middlebtn.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            middlebtn.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            middlebtn.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
        }
    }
}
