/*
 * Builds a three-level category browser from the shared EPG category tree. Start picks the
 * level-one node by its columnTag. Update then builds the left toggles for its children once and,
 * frame by frame, fetches the contents of each third-level column under the selected second-level
 * node, one request at a time. Fetched lists are cached by columnId and shown eight per page on
 * the middle buttons, while the top toggles page through third-level columns six at a time. The
 * side buttons show global lists that rotate every 8 seconds, and each navigation step pushes
 * column ids and page info to BiReportInterface.
 */
using DG.Tweening;
using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
/// <summary>
/// 智慧旅游
/// </summary>
public class UIWisdfomTravel : MonoBehaviour
{
    public UICatagoryBtn[] leftBotton;
    public UICatagoryBtn[] middleBotton;
    public UICatagoryBtn[] rightBotton;
    public TextMeshProUGUI pageNumberText;
    public GameObject m_leftScrollViewContentObj;  
    public UnityEngine.UI.Scrollbar m_scrollBar;
    public UnityEngine.UI.ToggleGroup m_topToggleGroup;
    public UnityEngine.UI.Button[] m_middleCatagoryBtn;
    public UnityEngine.UI.Button[] m_topToggleBtn;
    public TextMeshProUGUI[] m_catagoryTitleTxt;

    /// <summary>
    /// Content lists keyed by third-level columnId. Entries are only ever added, so a column
    /// fetched once is reused after switching to another second-level node, and GetContents skips
    /// keys already present.
    /// </summary>
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    private int m_middleCatagoryPage;

    /// <summary>
    /// Holds 100 until UpdateMiddleCatagoryBtnUI computes the real page count from a cached list;
    /// SwithMiddleCatagoryPage wraps against this value.
    /// </summary>
    private int m_maxMiddleCatagoryPage = 100;
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
    private EPGCatagoryDataNote epgCatagoryDataNoteL1;
    private EPGCatagoryDataNote epgCatagoryDataNoteL2;
    /// <summary>
    /// Set when a request for child[getContentsCnt] is sent, so that a later frame seeing
    /// IsPostDone stores the result under that child's columnId.
    /// </summary>
    private bool m_isGetContentStart;
    private bool isGetContentsDone;
    /// <summary>
    /// Index into epgCatagoryDataNoteL2.child of the column being fetched; it is reset to 0
    /// whenever the second-level node changes or the network reconnects.
    /// </summary>
    private int getContentsCnt;
    private List<UnityEngine.UI.Toggle> m_toggle = new List<UnityEngine.UI.Toggle>();
    /// <summary>
    /// Filled in Start from the top toggle group; UpdateL2Menu indexes up to m_itemNumInL2MenuPage
    /// entries, so the group needs at least six toggles.
    /// </summary>
    private UnityEngine.UI.Toggle[] m_topToggle;
    /// <summary>
    /// ColumnId shown in the middle area; it stays 0 until content is first displayed, and OnEnable
    /// uses that to skip re-reporting.
    /// </summary>
    private int m_currentL2Column;
    private int m_l2MenuPage;
    private int m_maxL2MenuPage;
    /// <summary>
    /// Third-level columns per top-menu page; 14 children give ceil(14/6) = 3 pages.
    /// </summary>
    private int m_itemNumInL2MenuPage = 6;
    Coroutine VideoRollCoroutine;
    private int m_allViewRollIndex;
    private int m_youLikeRollIndex;
    /// <summary>
    /// Lets Update call GetL1CatagoryList every frame while the left toggles are built only once.
    /// </summary>
    private bool m_hasGetCatagoryList;
    private void Start()
    {
        // The loop does not break, so if several entries carry the tag, the last one wins.
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "category06")
            {
                epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
                BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            }
        }
        getContentsCnt = 0;      
        // The top arrows move the third-level menu one page at a time, clamped; the middle arrows
        // move the content pages one at a time, wrapping.
        m_topToggleBtn[0].onClick.AddListener(() => { SwitchL2Menu(-1); });
        m_topToggleBtn[1].onClick.AddListener(() => { SwitchL2Menu(1); });
        m_middleCatagoryBtn[0].onClick.AddListener(() => { SwithMiddleCatagoryPage(-1); });
        m_middleCatagoryBtn[1].onClick.AddListener(() => { SwithMiddleCatagoryPage(1); });
        m_topToggle = m_topToggleGroup.gameObject.GetComponentsInChildren<UnityEngine.UI.Toggle>();
        // Destroys the existing children of the left content object so that only the toggles built
        // later in Update remain.
        InitLeftScrollView();
        m_catagoryTitleTxt[0].text = epgCatagoryDataNoteL1.name;
        InitAllCatagoryBtn();
    }

    private void OnEnable()
    {
        if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
        {
            m_scrollBar.value = 1;
        }       
        // The rotation coroutine and the three event subscriptions are started here and undone in
        // OnDisable, so repeated enable and disable cycles keep a single coroutine and a single
        // handler each.
        VideoRollCoroutine = StartCoroutine(TimeOutCoroutine());
        SDKGlobalManager.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        SDKGlobalManager.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
        UpdateLeftRightBtnUI();
        // Returning to a panel that already showed content re-reports all three column levels and
        // the current middle page.
        if(m_currentL2Column != 0)
        {
            BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("secondColumn", epgCatagoryDataNoteL2.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, m_currentL2Column, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag);
        }

    }

    /// <summary>
    /// 左边获取内容
    /// </summary>
    private void GetContents()
    {
        // Polled from Update as a small state machine. It acts only while no post is in flight: it
        // skips cached children, stores a finished result, then sends the next request. For
        // example, with children A, B and C where B is cached, A is requested; once its post is
        // done A is stored and B is requested at once. On the next frame B is skipped and C is
        // requested, and after C is stored the count reaches 3, which marks fetching done and
        // refreshes the top menu.
        if (!isGetContentsDone && epgCatagoryDataNoteL2.child.Length > 0 && !MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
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

            if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
            {
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    // Copied because the shared list is cleared right after storing and can be
                    // refilled by the next request.
                    List<EPGCatagoryContentsData> tmp = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
                    Debug.Log("三级 : " + epgCatagoryDataNoteL2.child[getContentsCnt].name);
                    // Guards the Add, since a column can be requested straight after the previous
                    // store, before the skip loop has checked whether it is cached.
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
                    {
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, tmp);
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
                Debug.Log("哪个脚本请求得："+ this.name);
                m_isGetContentStart = true;
                // The result is picked up on a later frame, once the request has finished and
                // m_isGetContentStart is still true.
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, 1, 10000);
            }
        }
    }

    /// <summary>
    /// 获取左侧2级菜单
    /// </summary>
    private void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
    {
        // Creates one toggle per child of the level-one node. The first toggle is switched on and
        // its second-level node is loaded directly, because the listeners are attached only after
        // isOn is set.
        if (!m_hasGetCatagoryList)
        {
            for (int i = 0; i < Catagory.child.Length; i++)
            {
                Debug.Log("二级:" + Catagory.child[i].name);
                GameObject classRItemTogglePrefab = Resources.Load<GameObject>("Prefabs/ClassRItemToggle");
                UnityEngine.UI.ToggleGroup toggleGroup = transform.Find("LeftScroll View").Find("Viewport").Find("Content").GetComponent<UnityEngine.UI.ToggleGroup>();
                GameObject m_BeforeToggle = Instantiate(classRItemTogglePrefab, transform.Find("LeftScroll View").Find("Viewport").Find("Content").transform);
                TextMeshProUGUI tmp = m_BeforeToggle.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                tmp.text = Catagory.child[i].name;
                UnityEngine.UI.Toggle toggle = m_BeforeToggle.GetComponent<UnityEngine.UI.Toggle>();
                m_toggle.Add(toggle);
                toggle.group = toggleGroup;

                UnityEngine.UI.Image toggleIcon =m_BeforeToggle.transform.Find("Background/Icon").GetComponent<UnityEngine.UI.Image>();
                // These per-iteration copies give each callback its own index and columnId instead
                // of the shared loop variable.
                int m_i = i;
                PhpShell.Instance.GetTexture(Catagory.child[m_i].posterPath, (Texture2D data) =>
                {
                    if (data != null)
                    {
                        toggleIcon.sprite = Sprite.Create(data, new Rect(0, 0, data.width, data.height), Vector2.zero);
                    }
                }, Catagory.child[m_i].id);
                if (i == 0)
                {
                    toggle.isOn = true;
                    GetL2CatagoryList(Catagory.child[0].columnId);
                }
                else
                {
                    toggle.isOn = false;
                }
                //首先清空已有监听 
                toggle.onValueChanged.RemoveAllListeners();
                int m_columnId = Catagory.child[i].columnId;
                toggle.onValueChanged.AddListener((bol) =>
                {
                    if (bol)
                    {
                        GetL2CatagoryList(m_columnId);
                    }
                });
                m_scrollBar.value = 0;
            }
            m_scrollBar.value = 1;
        }  
        // Set even when the node has no children, so an empty tree is not rebuilt every frame.
        m_hasGetCatagoryList = true;
    }

    /// <summary>
    /// Makes the chosen child of the level-one node current and resets the menu paging and the
    /// fetch state, so GetContents walks the new node's children from the start.
    /// </summary>
    private void GetL2CatagoryList(int columnId)
    {
        
        getContentsCnt = 0;     
        // No break, so if ids repeat, the last matching child is used.
        for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
        {
            if (epgCatagoryDataNoteL1.child[i].columnId == columnId)
            {
                epgCatagoryDataNoteL2 = epgCatagoryDataNoteL1.child[i];
            }
        }
        Debug.Log("epgCatagoryDataNote:" + epgCatagoryDataNoteL2.child.Length);
        m_l2MenuPage = 0;
        // The float division makes the ceiling work, for example 7 children give ceil(7/6) = 2
        // pages, and no children give 0.
        m_maxL2MenuPage = (int)System.Math.Ceiling((float)epgCatagoryDataNoteL2.child.Length / m_itemNumInL2MenuPage);
        BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());
        // During the initial build this runs before m_hasGetCatagoryList is set, so the first load
        // reports as FirstPage with the level-one name, while later user selections report as List
        // with the page's first third-level column.
        if (epgCatagoryDataNoteL2.child.Length > 0 && m_hasGetCatagoryList)
        {
            BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag);
        }else if (epgCatagoryDataNoteL2.child.Length > 0)
        {
            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag);
        }
        // Clearing these restarts GetContents on the next frame; columns cached earlier are
        // skipped by its loop.
        isGetContentsDone = false;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Copies the global lists into the side buttons, bounded by both the list and the array
    /// lengths. Left buttons are also activated, while right buttons only receive data.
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
    /// 刷新中间内容ui
    /// </summary>
    /// <param name="columnId"></param>
    /// <param name="page"></param>
    private void UpdateMiddleCatagoryBtnUI(int columnId,  int page)
    {
        // Shows page `page` of a cached column using eight items per page. For 19 items there are
        // ceil(19/8) = 3 pages, and page 2 shows items 16 to 18 with the remaining buttons
        // cleared. If the column is not cached yet, every button is cleared, and the page text and
        // the maximum page keep their old values.
        m_middleCatagoryPage = page;
        m_currentL2Column = columnId;
        //重置
        for (int j = 0; j < middleBotton.Length; j++)
        {
            middleBotton[j].ContentsData = null;
        }
        List<EPGCatagoryContentsData> tmp = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue(columnId, out tmp))
        {
            m_maxMiddleCatagoryPage = (int)System.Math.Ceiling(tmp.Count / (float)8);
            pageNumberText.text = (page + 1).ToString() + "/" + m_maxMiddleCatagoryPage.ToString();
            for (int j = 0; j < middleBotton.Length; j++)
            {
                if (page * 8 + j < tmp.Count)
                {
                    middleBotton[j].ContentsData = tmp[page * 8 + j];                 
                }
                else
                {
                    middleBotton[j].ContentsData = null;
                }
            }
        }
    }

    private void SwithMiddleCatagoryPage(int value)
    {
        // Wraps at both ends; with 3 pages, -1 from page 0 gives page 2, and +1 from page 2 gives
        // page 0.
        m_middleCatagoryPage += value;
        if (m_middleCatagoryPage < 0)
        {
            m_middleCatagoryPage = m_maxMiddleCatagoryPage - 1;
        }
        else if (m_middleCatagoryPage >= m_maxMiddleCatagoryPage)
        {
            m_middleCatagoryPage = 0;
        }
        UpdateMiddleCatagoryBtnUI(m_currentL2Column, m_middleCatagoryPage);
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
        string columnName = string.Empty;
        string columnTag = string.Empty;
        // Looks up the name and tag of the shown column for the report; both stay empty if it is
        // not among the current node's children.
        for (int i = 0; i < epgCatagoryDataNoteL2.child.Length; i++)
        {
            if (epgCatagoryDataNoteL2.child[i].columnId == m_currentL2Column)
            {
                columnName = epgCatagoryDataNoteL2.child[i].name;
                columnTag = epgCatagoryDataNoteL2.child[i].columnTag;
            }
        }
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL2Column, m_middleCatagoryPage, columnName, columnTag);
    }

    /// <summary>
    /// 根据页码刷新二级菜单
    /// </summary>
    /// <param name="page"></param>
    private void UpdateL2Menu(int page)
    {
        // Leaves everything unchanged when the page would start past the last child, which
        // includes a node with no children.
        if (epgCatagoryDataNoteL2.child.Length <= page*m_itemNumInL2MenuPage)
        {
            return;
        }
        // Arrow visibility: the first page hides the left arrow, the last page hides the right
        // arrow, and middle pages show both. With one page both end up hidden; with 3 pages, page
        // 0 shows only the right arrow and page 2 only the left.
        if (page <= 0)
        {
            m_topToggleBtn[0].gameObject.SetActive(false);
            if (m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[1].gameObject.SetActive(true);
            }
        }
        if(page >= m_maxL2MenuPage - 1)
        {
            if (m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[0].gameObject.SetActive(true);
            }
            m_topToggleBtn[1].gameObject.SetActive(false);
        }
        if(page >0 && page<m_maxL2MenuPage - 1)
        {
            m_topToggleBtn[0].gameObject.SetActive(true);
            m_topToggleBtn[1].gameObject.SetActive(true);
        }
        for (int i = 0; i < m_itemNumInL2MenuPage; i++)
        {           
            if (m_itemNumInL2MenuPage * page + i < epgCatagoryDataNoteL2.child.Length)
            {
                m_topToggle[i].gameObject.SetActive(true);
                TextMeshProUGUI tmp = m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                tmp.text = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
                // Listeners are removed before isOn changes, so selecting the first toggle here
                // does not fire the previous page's handler; the middle area is refreshed directly
                // instead.
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                if (i == 0)
                {
                    m_topToggle[i].isOn = true;
                    UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].columnId,  0);
                }
                else
                {
                    m_topToggle[i].isOn = false;
                }
                //首先清空已有监听 
                int m_i = m_itemNumInL2MenuPage * page + i;
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                m_topToggle[i].onValueChanged.AddListener((bol) =>
                {
                    if (bol)
                    {
                        UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[m_i].columnId, 0);
                        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[m_i].columnId.ToString());
                        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_i].columnId, 0, epgCatagoryDataNoteL2.child[m_i].name, epgCatagoryDataNoteL2.child[m_i].columnTag);
                    }
                });

            }
            else
            {
                // Hides slots beyond the last child on a partial final page.
                m_topToggle[i].gameObject.SetActive(false);
            }
        }
    }


    private void SwitchL2Menu(int value)
    {
        // Clamps rather than wraps, then reports the first third-level column of the resulting
        // page.
        m_l2MenuPage += value;
        if (m_l2MenuPage < 0)
        {
            m_l2MenuPage = 0;
        }
        else if(m_l2MenuPage > m_maxL2MenuPage-1)
        {
            m_l2MenuPage = m_maxL2MenuPage-1;
        }
        UpdateL2Menu(m_l2MenuPage);
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId.ToString());
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag);
    }
    /// <summary>
    /// Runs every frame; GetL1CatagoryList does nothing after its first run, and GetContents polls
    /// the fetch state.
    /// </summary>
    private void Update()
    {
        GetL1CatagoryList(epgCatagoryDataNoteL1);
        GetContents();
    }

    /// <summary>
    /// After 0.1 seconds, selects the first left toggle and deselects the rest, skipping destroyed
    /// entries.
    /// </summary>
    IEnumerator InitLeftToggleBtn()
    {
        yield return new WaitForSeconds(0.1f);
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
        // Started by its method name, so renaming InitLeftToggleBtn needs this string changed too.
        StartCoroutine("InitLeftToggleBtn");
    }


    /// <summary>
    /// Restarts the fetch walk over the current second-level node after a reconnect; already cached
    /// columns are still skipped.
    /// </summary>
    private void ReconnectNetworkInit()
    {
        isGetContentsDone = false;
        getContentsCnt = 0;
        m_isGetContentStart = false;
    }

    private void OnDisable()
    {
        if(VideoRollCoroutine != null)
        {
            StopCoroutine(VideoRollCoroutine);
        }
        SDKGlobalManager.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        SDKGlobalManager.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
        AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }

    /// <summary>
    /// Every 8 seconds, while the active scene name contains "Main", advances both rotations and
    /// keeps their indices for the next tick.
    /// </summary>
    IEnumerator TimeOutCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(8);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Main"))
            {
                    m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
                    m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
            }
        }
    }
    /// <summary>
    /// 广告轮播
    /// </summary>
    /// <param name="currentIndex"></param>
    /// <param name="itemlist"></param>
    /// <param name="data"></param>
    private int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
    {
        // Advances the start index and fills the buttons from it, wrapping with modulo. With 5
        // items and 3 buttons, index 1 becomes 2 and the buttons get items 2, 3 and 4, while index
        // 3 becomes 4 and they get items 4, 0 and 1. Null or empty data leaves the buttons and the
        // index unchanged.
        if (data != null && data.Count > 0)
        {
            List<EPGCatagoryContentsData> itemPool = new List<EPGCatagoryContentsData>(data.ToArray());      
            currentIndex++;
            if (currentIndex > itemPool.Count)
            {
                currentIndex = 0;
            }        
            for (int i = 0; i < itemlist.Length; i++)
            {
                int ind = (currentIndex  + i) % itemPool.Count;
                if (ind  < itemPool.Count)
                {
                    itemlist[i].ContentsData = itemPool[ind];
                }
            }
        }
        return currentIndex;
    }

    private void InitLeftScrollView()
    {
        for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount; i++)
        {
            Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }
    private void TouchpadSwipeUp()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 4)
        {
            // The step is 7 divided by the child count, for example 0.5 per swipe with 14 toggles.
            // It applies only when there are more than 4 children, and Unity's Scrollbar clamps
            // the value to the range 0 to 1.
            m_scrollBar.value += 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
        }
    }

    private void TouchpadSwipeDown()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 4)
        {
            m_scrollBar.value -= 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
        }
    }

    /// <summary>
    /// Gives every side and middle button the main center's detail and special-subject objects and
    /// handlers. The handlers are added with +=, and this runs only from Start, so each button is
    /// wired once per instance.
    /// </summary>
    private void InitAllCatagoryBtn()
    {
        for (int i = 0; i < leftBotton.Length; i++)
        {
            leftBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            leftBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            leftBotton[i].GoToMorePanelDlgt += new UICatagoryBtn.GoToMorePanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI);
            leftBotton[i].GoToVideoDetailPanelDlgt +=new UICatagoryBtn.GoToVideoDetailPanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI);
        }
        for (int i = 0; i < rightBotton.Length; i++)
        {
            rightBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            rightBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            rightBotton[i].GoToMorePanelDlgt += new UICatagoryBtn.GoToMorePanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI);
            rightBotton[i].GoToVideoDetailPanelDlgt +=new UICatagoryBtn.GoToVideoDetailPanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI);
        }
        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            middleBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            middleBotton[i].GoToMorePanelDlgt += new UICatagoryBtn.GoToMorePanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI);
            middleBotton[i].GoToVideoDetailPanelDlgt += new UICatagoryBtn.GoToVideoDetailPanelDelegate(MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI);
        }
    }
}
