/*
 * Drives a menu screen that lists a first-level category's children as toggles on the left, shows
 * up to six children of the chosen one as toggles along the top, and pages that column's contents
 * eight at a time in the middle, while the left and right button sets show two global lists that
 * rotate on a timer. Start picks the first-level entry and wires the buttons, and the first Update
 * builds the left toggles and selects the first one, which sets the second-level entry. Each later
 * Update polls a shared HTTP singleton, requesting one third-level column's contents at a time and
 * caching each answer by column id. Once all answers are in, it fills the top menu and the middle
 * page. OnEnable and OnDisable add and remove the touchpad, reconnect and roll-coroutine hooks,
 * and most user actions also send page info to the BI reporter.
 */
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System;

public class UIGeneralView : MonoBehaviour
{
    /// <summary>
    /// Filled from Global.allViewContentsData by UpdateLeftRightBtnUI, then rotated by VideoRoll
    /// every tick of TimeOutCoroutine.
    /// </summary>
    public UICatagoryBtn[] leftBotton;
    /// <summary>
    /// Shows one page of the selected third-level column's cached contents;
    /// UpdateMiddleCatagoryBtnUI pages these eight items at a time.
    /// </summary>
    public UICatagoryBtn[] middleBotton;
    /// <summary>
    /// Filled from Global.youLikeContentsData and rotated on the same timer as leftBotton.
    /// </summary>
    public UICatagoryBtn[] rightBotton;

    /// <summary>
    /// Shows the middle page as "current/total", both counted from 1.
    /// </summary>
    public TextMeshProUGUI pageNumberText;
    public GameObject m_panoramaItem;

    //左侧滚动父物体
    public GameObject m_leftScrollViewContentObj;

    public Scrollbar m_scrollBar;

    //中间3选1的Group
    public ToggleGroup m_topToggleGroup;
    //中间下方的切换按钮
    public Button[] m_middleCatagoryBtn;
    //中间上方的左右切换按钮
    public Button[] m_topToggleBtn;

    //中间上方的菜单
    public TextMeshProUGUI[] m_catagoryTitleTxt;

    /// <summary>
    /// Zero-based middle page, wrapped by SwithMiddleCatagoryPage within 0 to
    /// m_maxMiddleCatagoryPage - 1.
    /// </summary>
    private int m_middleCatagoryPage = 0;
    private int m_maxMiddleCatagoryPage = 0;

    /// <summary>
    /// Contents cache keyed by third-level column id. It persists across second-level switches, so
    /// a column already fetched is not added twice.
    /// </summary>
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    /// <summary>
    /// Column name for each key cached in epgCatagoryContentsDataDict, added in the same step.
    /// </summary>
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
    /// <summary>
    /// Left toggles created in GetL1CatagoryList, in the same order as the first-level entry's
    /// children.
    /// </summary>
    private List<Toggle> m_toggle = new List<Toggle>();

    /// <summary>
    /// Entry tagged "category01" from the data manager's list, found in Start; its children become
    /// the left toggles.
    /// </summary>
    private EPGCatagoryDataNote epgCatagoryDataNoteL1;
    /// <summary>
    /// Child of epgCatagoryDataNoteL1 chosen by the selected left toggle; its children are the
    /// columns whose contents get fetched.
    /// </summary>
    private EPGCatagoryDataNote epgCatagoryDataNoteL2;
    /// <summary>
    /// True while a contents request issued by GetContents is waiting to be read back.
    /// </summary>
    private bool m_isGetContentStart = false;
    private bool isGetContentsDone = false;
    /// <summary>
    /// Index into epgCatagoryDataNoteL2.child of the column whose contents are being fetched.
    /// </summary>
    private int getContentsCnt = 0;

    /// <summary>
    /// Top toggles found under m_topToggleGroup; UpdateL2Menu indexes up to m_itemNumInL2MenuPage
    /// of them, so at least six must exist.
    /// </summary>
    private Toggle[] m_topToggle;
    /// <summary>
    /// Column id shown in the middle, set by UpdateMiddleCatagoryBtnUI. It stays 0 until a column
    /// has been shown, and OnEnable relies on that.
    /// </summary>
    private int m_currentL2Column;
    private int m_l2MenuPage = 0;
    private int m_maxL2MenuPage = 0;
    /// <summary>
    /// Number of top toggles per top-menu page.
    /// </summary>
    private int m_itemNumInL2MenuPage = 6;

    /// <summary>
    /// Set after the first Update, so the left toggles are built only once.
    /// </summary>
    private bool m_hasGetCatagoryList = false;

    private Coroutine VideoRollCoroutine;

    private int m_allViewRollIndex = 0;

    private int m_youLikeRollIndex = 0;
    /// <summary>
    /// Reports the "category01" entry as the first column, puts a placeholder and then the
    /// downloaded poster on the "qjtv4" panorama item, wires the page arrows, clears the left list
    /// and hooks the content buttons. Start must assign epgCatagoryDataNoteL1 because Update
    /// dereferences it every frame.
    /// </summary>
    void Start()
    {
        //去全景进来 选中一级菜单 bi埋点
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "category01")
            {
                epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
                BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            }
        }
        //初始化全景菜单内容
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "qjtv4")
            {
                EPGCatagoryDataNote panoramiaEPGdata = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];

                RawImage imageCoverR = m_panoramaItem.transform.Find("Background/Image_Video").GetComponent<RawImage>();
                imageCoverR.texture = MonoSingleton<ResourcesManager>.Instance.noitem;
                m_panoramaItem.transform.Find("Background/Title Text Hover").GetComponent<TextMeshProUGUI>().text = panoramiaEPGdata.name;
                print(" 下载全景图海报 " + panoramiaEPGdata.name);
                if (!string.IsNullOrEmpty( panoramiaEPGdata.posterPath))
                {
                    PhpShell.Instance.GetTexture(panoramiaEPGdata.posterPath, (data) =>
                    {
                        // The download can finish after the item is destroyed, so the image is
                        // checked again before use.
                        if (imageCoverR != null && data != null)
                        {
                            imageCoverR.texture = data;
                        }
                    }, panoramiaEPGdata.id);
                }
            }
        }

        m_topToggleBtn[0].onClick.AddListener(() =>
        {
            SwitchL2Menu(-1);
        });
        m_topToggleBtn[1].onClick.AddListener(() =>
        {
            SwitchL2Menu(1);
        });
        m_middleCatagoryBtn[0].onClick.AddListener(() =>
        {
            SwithMiddleCatagoryPage(-1);
        });
        m_middleCatagoryBtn[1].onClick.AddListener(() =>
        {
            SwithMiddleCatagoryPage(1);
        });
        m_topToggle = m_topToggleGroup.gameObject.GetComponentsInChildren<Toggle>();

        getContentsCnt = 0;

        // Destroy is deferred to the end of the frame, so only children present now are removed;
        // toggles built by the first Update are not in this loop.
        InitLeftScrollView();

        m_catagoryTitleTxt[0].text = epgCatagoryDataNoteL1.name;
        InitAllCatagoryBtn();
    }
    /// <summary>
    /// Unity runs OnEnable before Start on first activation, so epgCatagoryDataNoteL1 is still
    /// unset then. The m_currentL2Column check skips the BI block until a column has been shown.
    /// </summary>
    private void OnEnable()
    {
        if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
        {
            m_scrollBar.value = 1;
        }
        

        VideoRollCoroutine = StartCoroutine( TimeOutCoroutine());

        // Any request left pending before the disable is not read back; GetContents issues a fresh
        // request for the same index.
        m_isGetContentStart = false;
        AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        UpdateLeftRightBtnUI();

        //bi埋点
        if (m_currentL2Column != 0)
        {
            BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("secondColumn", epgCatagoryDataNoteL2.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());

            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, m_currentL2Column, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag, null);
        }
    }
    /// <summary>
    /// GetL1CatagoryList does work only on its first call, while GetContents advances the fetch by
    /// at most one response per frame.
    /// </summary>
    void Update()
    {
        GetL1CatagoryList( epgCatagoryDataNoteL1);
        GetContents();
    }
    /// <summary>
    /// Fetches contents for the current second-level entry's columns one at a time through shared
    /// singletons. When the HTTP helper is idle and finished and this view has a request pending,
    /// it copies and caches the shared result list, clears it for the next request, and advances
    /// the index. It then requests the next column's contents. For example, with three columns it
    /// takes three request/response rounds, and after the third the top menu is built from page
    /// m_l2MenuPage.
    /// </summary>
    private void GetContents()
    {

        if (!isGetContentsDone && epgCatagoryDataNoteL1.child.Length > 0 && !MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
            if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart == true)
            {
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    List<EPGCatagoryContentsData> list = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
                    // An empty result still advances the index, but nothing is cached, so that
                    // column later shows no items.
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
                    {
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, list);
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
                // Arguments 1 and 10000 are passed through as given to the data manager.
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, 1, 10000);
            }
        }

    }
    /// <summary>
    /// Instantiates one toggle per child of Catagory under the left scroll content, loads each icon
    /// asynchronously, and turns on only the first toggle. Turning it on also selects that child as
    /// the second-level entry. Each toggle's handler captures its own columnId copy, so switching a
    /// toggle on loads that child.
    /// </summary>
    void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
    {
        if (!m_hasGetCatagoryList)
        {
            for (int i = 0; i < Catagory.child.Length; i++)
            {
                Debug.Log("二级:" + Catagory.child[i].name);
                GameObject prefab = Resources.Load<GameObject>("Prefabs/GeneralViewItemToggle");
                ToggleGroup toggleGroup = transform.Find("Vedio/LeftScroll View").Find("Viewport").Find("Content").GetComponent<ToggleGroup>();
                GameObject menuItem = GameObject.Instantiate(prefab, transform.Find("Vedio/LeftScroll View").Find("Viewport").Find("Content").transform);
                TextMeshProUGUI labelTMP = menuItem.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                labelTMP.text = Catagory.child[i].name;
                Toggle toggle = menuItem.GetComponent<Toggle>();
                m_toggle.Add(toggle);
                toggle.group = toggleGroup;
                Image toggleIcon = menuItem.transform.Find("Background/Icon").GetComponent<Image>();
                // A copy is taken so each lambda keeps its own index rather than the loop
                // variable.
                int index = i;
                PhpShell.Instance.GetTexture(Catagory.child[index].posterPath, (data) =>
                {
                    if (data != null)
                    {
                        toggleIcon.sprite = Sprite.Create(data, new Rect(0, 0, data.width, data.height), Vector2.zero);
                    }
                }, Catagory.child[index].id);
                if (i == 0)
                {
                    toggle.isOn = true;
                    GetL2CatagoryList( Catagory.child[0].columnId);
                }
                else
                {
                    toggle.isOn = false;
                }
                int columnId = Catagory.child[i].columnId;
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((bol) =>
                {
                    if (bol)
                    {
                        GetL2CatagoryList( columnId);
                    }
                });
                m_scrollBar.value = 0;
            }
            m_scrollBar.value = 1;
        }
        // Set even when nothing was built, so this method never runs its loop again.
        m_hasGetCatagoryList = true;
    }

    /// <summary>
    /// Makes the child of epgCatagoryDataNoteL1 with this columnId the second-level entry and
    /// resets the top menu to page 0. For example, 13 children at six per page gives ceil(13/6) = 3
    /// pages. Clearing the done flag and the counter makes the next Update start fetching this
    /// entry's columns from index 0. If no child matches, epgCatagoryDataNoteL2 keeps its earlier
    /// value.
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
        m_maxL2MenuPage = (int)Math.Ceiling( (float)epgCatagoryDataNoteL2.child.Length / (float)m_itemNumInL2MenuPage);

        //bi埋点
        BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());
        // When a request is pending, the first column is reported as a list page; otherwise the
        // first-level entry is reported as the first page.
        if (epgCatagoryDataNoteL2.child.Length > 0 && m_isGetContentStart)
        {
            BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag, null );
        }
        else if (epgCatagoryDataNoteL2.child.Length > 0)
        {

            BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL1.name, epgCatagoryDataNoteL1.columnTag, null);
        }

        isGetContentsDone = false;
        m_isGetContentStart = false;
    }


    /// <summary>
    /// Copies the two global titles and lists into the title texts and the left and right buttons.
    /// Only as many buttons as both the list and the array allow are filled, and the rest keep
    /// their earlier data.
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
    /// Clears every middle button, then, if the column's contents are cached, fills them from page
    /// * 8. For example, 19 items give ceil(2.375) = 3 pages; page 2 shows items 16 to 18, and
    /// buttons 3 onward stay null. If the column is not cached, the buttons stay empty and the page
    /// text is unchanged.
    /// </summary>
    private void UpdateMiddleCatagoryBtnUI(int columnId, int page)
    {
        m_middleCatagoryPage = page;
        m_currentL2Column = columnId;
        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].ContentsData = null;
        }

        List<EPGCatagoryContentsData> list;
        if (epgCatagoryContentsDataDict.TryGetValue(columnId, out list))
        {
            m_maxMiddleCatagoryPage = (int)Math.Ceiling((double)(list.Count / (float)8));

            pageNumberText.text = (page + 1).ToString() + "/" + m_maxMiddleCatagoryPage.ToString();
            for (int i = 0; i < middleBotton.Length; i++)
            {
                if ((page * 8 + i) < list.Count)
                {
                    middleBotton[i].ContentsData = list[page * 8 + i];
                }
                else
                {
                    middleBotton[i].ContentsData = null;
                }
            }
        }
    }
    //切换中间菜单的页数
    private void SwithMiddleCatagoryPage(int value)
    {
        // Paging wraps around: with 3 pages, going back from page 0 lands on page 2 and going
        // forward from page 2 lands on page 0.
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


        //bi埋点
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
        string jumpNameA = string.Empty;
        string jumpTagA = string.Empty;
        // Name and tag stay empty strings if the current column is not among the second-level
        // children.
        for (int childNum = 0; childNum < epgCatagoryDataNoteL2.child.Length; childNum++)
        {
            if (epgCatagoryDataNoteL2.child[childNum].columnId == m_currentL2Column)
            {
                jumpNameA = epgCatagoryDataNoteL2.child[childNum].name;
                jumpTagA = epgCatagoryDataNoteL2.child[childNum].columnTag;
            }
        }
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL2Column, m_middleCatagoryPage, jumpNameA, jumpTagA, null);
    }

    //刷新顶部的二级菜单
    private void UpdateL2Menu(int page)
    {
        // A page that starts past the last child leaves the menu as it is.
        if (epgCatagoryDataNoteL2.child.Length <= page * m_itemNumInL2MenuPage)
        {
            return;
        }

        if (page <= 0)
        {
            m_topToggleBtn[0].gameObject.SetActive(false);
            if (m_maxL2MenuPage > 1)
            {
                m_topToggleBtn[1].gameObject.SetActive(true);
            }
        }
        if (page >= m_maxL2MenuPage - 1)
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
            if (m_itemNumInL2MenuPage * page + i < epgCatagoryDataNoteL2.child.Length)
            {
                m_topToggle[i].gameObject.SetActive(true);
                TextMeshProUGUI labelTMP = m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                labelTMP.text = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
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
                // Captured per toggle so the handler reloads that toggle's column, not the last
                // one in the loop.
                int index = m_itemNumInL2MenuPage * page + i;
                m_topToggle[i].onValueChanged.RemoveAllListeners();
                m_topToggle[i].onValueChanged.AddListener((bol) =>
                {
                    if (bol)
                    {
                        UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[index].columnId, 0);

                        //bi埋点
                        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[index].columnId.ToString());
                        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[index].columnId, 0, epgCatagoryDataNoteL2.child[index].name, epgCatagoryDataNoteL2.child[index].columnTag, null);
                    }
                });
            }
            else
            {
                m_topToggle[i].gameObject.SetActive(false);
            }
        }
    }

    //切换顶部的左右menu
    private void SwitchL2Menu(int value)
    {
        m_l2MenuPage += value;
        if (m_l2MenuPage < 0)
        {
            m_l2MenuPage = 0;
        }
        else if (m_l2MenuPage > m_maxL2MenuPage - 1)
        {
            m_l2MenuPage = m_maxL2MenuPage - 1;
        }
        UpdateL2Menu(m_l2MenuPage);

        //bi埋点
        BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId.ToString());
        BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].name, epgCatagoryDataNoteL2.child[m_l2MenuPage * m_itemNumInL2MenuPage].columnTag, null);

    }
    /// <summary>
    /// Waits 0.1 seconds, then switches the first left toggle on and all others off, skipping any
    /// that were destroyed.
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
    //初始化左侧toggle状态
    void Init()
    {
        StartCoroutine("InitLeftToggleBtn");
    }
    /// <summary>
    /// Restarts fetching the current second-level entry's columns from index 0 on the next Update.
    /// </summary>
    private void ReconnectNetworkInit()
    {
        isGetContentsDone = false;
        getContentsCnt = 0;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Undoes the subscriptions made in OnEnable, so repeated enabling does not stack handlers.
    /// </summary>
    private void OnDisable()
    {
        if (VideoRollCoroutine != null) 
        {
            StopCoroutine(VideoRollCoroutine);
        }
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
        AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }

    /// <summary>
    /// Every eight seconds, while the active scene name contains "Main", advances both rotating
    /// button sets. The loop ends only when OnDisable stops it.
    /// </summary>
    IEnumerator TimeOutCoroutine() 
    {
        while (true)
        {
            yield return new WaitForSeconds(8);
            if (SceneManager.GetActiveScene().name.Contains("Main"))
            {
                m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
                m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
            }
        }
    }

    /// <summary>
    /// Returns the next start index and shows data[(start + i) % Count] on button i. For example,
    /// with 5 items and 3 buttons, index 4 becomes 5, which is not above 5, so it shows items 0, 1,
    /// 2; the next tick 6 exceeds 5 and resets to 0, showing 0, 1, 2. With more buttons than items,
    /// items repeat, e.g. 2 items on 3 buttons show 0, 1, 0. Null or empty data leaves the buttons
    /// and the index unchanged.
    /// </summary>
    private int VideoRoll( int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data )
    {
        if (data != null && data.Count > 0 )
        {
            List<EPGCatagoryContentsData> list = new List<EPGCatagoryContentsData>(data.ToArray());

            currentIndex++;
            if (currentIndex > list.Count)
            {
                currentIndex = 0;
            }
            for (int i = 0; i < itemlist.Length; i++)
            {
                int k = (currentIndex + i) % list.Count;
                if (k < list.Count)
                {
                    itemlist[i].ContentsData = list[k];
                }
            }
        }

        return currentIndex;
    }
    /// <summary>
    /// Destroy is deferred, so the child count and indexes stay stable while this loop runs.
    /// </summary>
    private void InitLeftScrollView()
    {
        for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount;i++) 
        {
            Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Moves the scrollbar by 7/childCount, e.g. 0.5 for 14 children. Unity's Scrollbar keeps its
    /// value within 0 to 1, and lists of four or fewer children do not scroll.
    /// </summary>
    private void TouchpadSwipeUp()
    {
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

    private void GoToPanorama()
    {
    }

    /// <summary>
    /// Gives every left, right and middle button the detail and special-subject panels and
    /// subscribes UIMainCenter's handlers to their navigation delegates. Start calls it once, so
    /// each handler is added once per button.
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
