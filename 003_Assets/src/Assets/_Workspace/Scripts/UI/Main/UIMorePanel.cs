/*
 * Shows a paged grid of content posters on three panels arranged as a carousel, four posters per
 * panel, with the centred panel holding the current page and the side panels holding its
 * neighbours. Content arrives in one of two ways: directly through InitToMore, or for a subject by
 * polling a shared HTTP request each frame in GetContents. Both paths end in Init, which lays out
 * the first page. A page click snapshots the three panel positions, rotates the panels with
 * DOTween, moves the page index with wrap-around and refills the one panel that crosses behind the
 * others. Page buttons stay locked for the tween time so each snapshot is taken with the panels at
 * rest.
 */
using DG.Tweening;
using LitJson;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMorePanel : MonoBehaviour
{
    /// <summary>
    /// Invoked by BackBtnClick before the panel hides itself; the owner supplies the handler
    /// through BackBtnClickMgrDlgt.
    /// </summary>
    [HideInInspector]
    public delegate void BackBtnClickMgrDelegate();

    /// <summary>
    /// Poster slots of the front panel. ShowPoster and RefreshPage index all three arrays with i %
    /// 4, so each needs at least four entries.
    /// </summary>
    public UICatagoryBtn[] m_middleBotton;
    public UICatagoryBtn[] leftButton;
    public UICatagoryBtn[] rightButton;
    /// <summary>
    /// Which panel is centred changes with every page turn, so these names give only each panel's
    /// starting slot.
    /// </summary>
    public GameObject frontPanel;
    public GameObject leftPanel;
    public GameObject rightPanel;

    /// <summary>
    /// Snapshot of the front, left and right panel positions taken at each page click, in the same
    /// order as PagePanelArray, so index i is where PagePanelArray[i] sits before the turn.
    /// </summary>
    private Vector3[] postionArray;
    /// <summary>
    /// Panel的左边位置
    /// </summary>
    private Vector3 leftPosition;
    /// <summary>
    /// Panel的右边位置
    /// </summary>
    private Vector3 rightPostion;
    /// <summary>
    /// Panel的中间位置
    /// </summary>
    private Vector3 frontPosition;

    /// <summary>
    /// Built in Start as front, left, right; the move methods and RefreshPage rely on this order
    /// matching the position snapshot.
    /// </summary>
    private GameObject[] PagePanelArray;

    public TextMeshProUGUI m_titleText;
    public TextMeshProUGUI m_pageNumberText;
    public Button m_previousPageBtn;
    /// <summary>
    /// 下一页
    /// </summary>
    public Button m_nextpageBtn;
    /// <summary>
    /// Found by name under this object in Awake; they trigger the same page changes as the previous
    /// and next buttons.
    /// </summary>
    private Button lastPageBtn;
    private Button nextPageBtn;
    public Button m_backBtn;

    /// <summary>
    /// Set by SetBtnActive: the button belonging to the centred panel is hidden and the other two
    /// are shown.
    /// </summary>
    public Button leftBtn;
    public Button rightBtn;
    public Button middleBtn;

    /// <summary>
    /// 返回按钮回调
    /// </summary>
    [HideInInspector]
    public BackBtnClickMgrDelegate BackBtnClickMgrDlgt;
    // 点击时间
    private float pageChangeTime = 0.5f;
    /// <summary>
    /// Counts down after a page change while isOnClick is set; Update resets it to pageChangeTime
    /// once it reaches zero.
    /// </summary>
    private float countTime = 0.5f;

    [HideInInspector]
    public bool m_isInPlayScene;

    private byte m_type; // 0 列表／1专题
    /// <summary>
    /// With m_isGetContentStart this drives the subject fetch: both start false, sending the
    /// request sets the start flag, and consuming the result sets done.
    /// </summary>
    private bool m_isGetContentDone;
    private bool m_isGetContentStart;
    private int m_columnId; // 列表时才使用
    private List<EPGCatagoryContentsData> m_contentsDataList = new List<EPGCatagoryContentsData>();
    private EPGCatagoryContentsData m_contentsData; // 专题时才使用
    /// <summary>
    /// Stays 1000 until Init computes the real count. An empty list gives 0, and the guards in
    /// PageBtnClick then block both directions, as with a single page.
    /// </summary>
    private int m_maxPageNumber = 1000;
    /// <summary>
    /// Zero-based index of the page on the centred panel; the page label shows it plus one.
    /// </summary>
    private int m_page;
    private byte m_onePagePosterNum = 4;

    private Vector3 targetPos;//移动目标位置
    private Vector3 onePos;//第一个位置
    /// <summary>
    /// Set after a completed page change; while it is true, Update keeps all four page buttons
    /// non-interactable.
    /// </summary>
    private bool isOnClick = false;
    /// <summary>
    /// The poster group that RefreshPage picks for the panel being moved behind the others.
    /// </summary>
    private UICatagoryBtn[] toChangeBtnGrop;
    private bool isToMove;//判断是否超过最大页数

    /// <summary>
    /// RefreshPage compares against the positions recorded here, so they are captured before any
    /// tween moves the panels.
    /// </summary>
    private void Awake()
    {
        lastPageBtn = transform.Find("lastPageBtn").GetComponent<Button>();
        nextPageBtn = transform.Find("nextPageBtn").GetComponent<Button>();
        leftPosition = leftPanel.transform.position;
        rightPostion = rightPanel.transform.position;
        frontPosition = frontPanel.transform.position;
    }

    private void Start()
    {
        // Both previous buttons and both next buttons route to PageBtnClick, with -1 and +1.
        m_previousPageBtn.onClick.AddListener(() =>
        {
            PageBtnClick(-1);
        });

        lastPageBtn.onClick.AddListener(() =>
        {
            PageBtnClick(-1);
        });

        m_nextpageBtn.onClick.AddListener(() =>
        {
            PageBtnClick(1);
        });

        nextPageBtn.onClick.AddListener(() =>
        {
            PageBtnClick(1);
        });

        m_backBtn.onClick.AddListener(BackBtnClick);
        // Runs once, so it reads the mode and play-scene flag as they stand when Start runs.
        InitAllCatagoryBtn();
        PagePanelArray = new GameObject[] { frontPanel, leftPanel, rightPanel };
    }

    /// <summary>
    /// Returns the panels to their starting slots before a list is laid out. RefreshPage matches
    /// slots with == against the Awake positions, so these literals must equal those positions.
    /// </summary>
    private void ResetPosition()
    {
        leftPanel.transform.position = new Vector3(-3.4f, 0, 3.8f);
        rightPanel.transform.position = new Vector3(3.4f, 0, 3.8f);
        frontPanel.transform.position = new Vector3(0, 0, 3);
    }

    /// <summary>
    /// The back event is subscribed only while the panel is enabled, so a hidden panel does not
    /// react to it. In subject mode nothing is reported until content has arrived, and nothing is
    /// reported when the panel was opened from the play scene.
    /// </summary>
    private void OnEnable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackBtnClick;
        if (m_type == 0)
        {
            BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_columnId, m_page, m_titleText.text, string.Empty);
        }
        else if (m_type == 1) // 专题详情页
        {
            if (m_isGetContentDone)
            {
                if (!m_isInPlayScene)
                {
                    BiReportInterface.ReportPageInfo(PageTypeEnum.Special, m_contentsData.columnId, m_page, m_contentsData.contentName, string.Empty);
                }
            }
        }
    }

    private void OnDisable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackBtnClick;
    }

    /// <summary>
    /// GetContents runs every frame but returns at once in list mode. The lock below disables the
    /// page buttons for pageChangeTime after a turn, so the next click snapshots positions only
    /// after the tween has ended.
    /// </summary>
    void Update()
    {
        GetContents();
        if (isOnClick)
        {
            countTime -= Time.deltaTime;
            if (countTime <= 0)
            {
                isOnClick = false;
                m_previousPageBtn.interactable = true;
                m_nextpageBtn.interactable = true;
                nextPageBtn.interactable = true;
                lastPageBtn.interactable = true;
                countTime = pageChangeTime;
            }
            else
            {
                nextPageBtn.interactable = false; ;
                lastPageBtn.interactable = false;
                m_previousPageBtn.interactable = false;
                m_nextpageBtn.interactable = false;
            }
        }
    }

    /// <summary>
    /// Used for the next page. PagePanelArray[i] moves to the position of PagePanelArray[i + 1],
    /// and the last panel moves to the first one's position. The panel in the right slot slides to
    /// the centre, the centred one goes to the left slot, and the left one goes to the right slot.
    /// </summary>
    private void ToRightMove(Vector3[] postionArray)
    {
        onePos = postionArray[0];
        for (int i = 0; i < postionArray.Length; i++)
        {
            if (i == postionArray.Length - 1)
            {
                PagePanelArray[i].transform.DOMove(onePos, pageChangeTime);
            }
            else
            {
                targetPos = postionArray[i + 1];
                PagePanelArray[i].transform.DOMove(targetPos, pageChangeTime);
            }
        }
    }

    /// <summary>
    /// Waits for the tween to end before SetBtnActive, because that method decides from the panels'
    /// final positions.
    /// </summary>
    private IEnumerator SetActicve()
    {
        yield return new WaitForSeconds(pageChangeTime);
        SetBtnActive();
    }

    /// <summary>
    /// Used for the previous page, as the reverse of ToRightMove. The panel in the left slot comes
    /// to the centre, the centred one goes to the right slot, and the right one goes to the left
    /// slot.
    /// </summary>
    private void ToLeftMove(Vector3[] postionArray)
    {
        onePos = postionArray[postionArray.Length - 1];
        for (int i = 0; i < postionArray.Length; i++)
        {
            if (i == 0)
            {
                PagePanelArray[i].transform.DOMove(onePos, pageChangeTime);
            }
            else
            {
                targetPos = postionArray[i - 1];
                PagePanelArray[i].transform.DOMove(targetPos, pageChangeTime);
            }
        }
    }

    /// <summary>
    /// Resets the slots and the page, then rounds the page count up. For example, 10 items give 3
    /// pages, 8 give 2 and 0 give 0. With at most one page the side panels are hidden.
    /// </summary>
    private void Init()
    {
        ResetPosition();
        m_page = 0;
        m_maxPageNumber = (int)Math.Ceiling((float)m_contentsDataList.Count / m_onePagePosterNum); // 向上取整
        if (m_maxPageNumber <= 1)
        {
            rightPanel.gameObject.SetActive(false);
            rightBtn.gameObject.SetActive(false);
            leftPanel.gameObject.SetActive(false);
            leftBtn.gameObject.SetActive(false);
        }
        ShowPoster(m_page, m_contentsDataList.Count);
        m_pageNumberText.text = (m_page + 1).ToString() + "/" + m_maxPageNumber.ToString();
    }

    /// <summary>
    /// 展示海报
    /// </summary>
    /// <param name="pageNum"></param>
    /// <param name="maxNum"></param>
    private void ShowPoster(int pageNum, int maxNum)
    {
        SetBtnActive();
        // The start index is a multiple of four, so i % 4 is the slot 0 to 3 within the panel.
        for (int i = m_onePagePosterNum * pageNum; i < m_onePagePosterNum * pageNum + m_onePagePosterNum; i++)
        {
            if (i < maxNum)
            {
                m_middleBotton[i % 4].ContentsData = m_contentsDataList[i];
            }
            else
            {
                m_middleBotton[i % 4].ContentsData = null;
            }
        }

        // With exactly two pages the left panel stays hidden, and the guards in PageBtnClick stop
        // any turn past either end.
        if (m_maxPageNumber >= 2)
        {
            rightPanel.gameObject.SetActive(true);
            for (int i = m_onePagePosterNum * pageNum; i < m_onePagePosterNum * pageNum + m_onePagePosterNum; i++)
            {
                if (i + 4 < maxNum)
                {
                    rightButton[i % 4].ContentsData = m_contentsDataList[i + 4];
                }
                else
                {
                    rightButton[i % 4].ContentsData = null;
                }
            }

            if (m_maxPageNumber >= 3)
            {
                leftPanel.gameObject.SetActive(true);
                if (pageNum == 0)
                {
                    int leftGroupA = (m_maxPageNumber - 1);
                    for (int i = leftGroupA * 4; i < m_maxPageNumber * 4; i++)
                    {
                        if (i < maxNum)
                        {
                            leftButton[i % 4].ContentsData = m_contentsDataList[i];
                        }
                        else
                        {
                            leftButton[i % 4].ContentsData = null;
                        }
                    }
                }
            }
            else
            {
                leftPanel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs after m_page has moved, and only with three or more pages. Using the snapshot from
    /// before the turn, it finds the panel that crosses to the far side: the right-slot panel on a
    /// previous turn, which ends on the left, or the left-slot panel on a next turn, which ends on
    /// the right. That panel is hidden during the tween and refilled with the neighbouring page.
    /// </summary>
    private void RefreshPage(int pageNum, int maxNum, int num, Vector3[] postionArray)
    {
        for (int j = 0; j < postionArray.Length; j++)
        {
            // On a previous turn this panel becomes the new left neighbour, so it gets page
            // pageNum - 1, or the last page when pageNum is 0.
            if (postionArray[j] == rightPostion && num == -1)
            {
                if (j == 0)
                {
                    toChangeBtnGrop = m_middleBotton;
                    StartCoroutine(ChangeActive(frontPanel));
                }
                else if (j == 1)
                {
                    toChangeBtnGrop = leftButton;
                    StartCoroutine(ChangeActive(leftPanel));
                }
                else if (j == 2)
                {
                    toChangeBtnGrop = rightButton;
                    StartCoroutine(ChangeActive(rightPanel));
                }

                // With 10 items, going back from page 1 to 0 fills it with items 8, 9, null, null.
                // Going back from page 2 to 1 fills it with items 0 to 3.
                if (pageNum == 0)
                {
                    int leftGroupA = (m_maxPageNumber - 1);
                    for (int i = leftGroupA * 4; i < m_maxPageNumber * 4; i++)
                    {
                        if (i < maxNum)
                        {
                            toChangeBtnGrop[i % 4].ContentsData = m_contentsDataList[i];
                        }
                        else
                        {
                            toChangeBtnGrop[i % 4].ContentsData = null;
                        }
                    }
                }
                else
                {
                    for (int i = m_onePagePosterNum * pageNum; i < m_onePagePosterNum * pageNum + m_onePagePosterNum; i++)
                    {
                        if (i - 4 < maxNum)
                        {
                            toChangeBtnGrop[i % 4].ContentsData = m_contentsDataList[i - 4];
                        }
                        else
                        {
                            toChangeBtnGrop[i % 4].ContentsData = null;
                        }
                    }
                }
            }

            // On a next turn this panel becomes the new right neighbour, showing page pageNum + 1,
            // or page 0 when pageNum is the last page.
            if (postionArray[j] == leftPosition && num == 1)
            {
                if (j == 0)
                {
                    toChangeBtnGrop = m_middleBotton;
                    StartCoroutine(ChangeActive(frontPanel));
                }
                else if (j == 1)
                {
                    toChangeBtnGrop = leftButton;
                    StartCoroutine(ChangeActive(leftPanel));
                }
                else if (j == 2)
                {
                    toChangeBtnGrop = rightButton;
                    StartCoroutine(ChangeActive(rightPanel));
                }

                // Page 0 always holds four items here, since this runs only with three or more
                // pages, which needs at least nine items.
                if (pageNum + 1 == m_maxPageNumber)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        toChangeBtnGrop[i % 4].ContentsData = m_contentsDataList[i];
                    }
                }
                else
                {
                    // With 10 items, moving from page 0 to 1 fills it with items 8, 9, null, null.
                    for (int i = m_onePagePosterNum * pageNum; i < m_onePagePosterNum * pageNum + m_onePagePosterNum; i++)
                    {
                        if (i + 4 < maxNum)
                        {
                            toChangeBtnGrop[i % 4].ContentsData = m_contentsDataList[i + 4];
                        }
                        else
                        {
                            toChangeBtnGrop[i % 4].ContentsData = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps the panel hidden for the tween time, so its content swap and its pass across the back
    /// are not seen, then shows it again.
    /// </summary>
    private IEnumerator ChangeActive(GameObject obj)
    {
        obj.SetActive(false);
        yield return new WaitForSeconds(pageChangeTime);
        obj.SetActive(true);
    }

    /// <summary>
    /// Shows all three panel buttons, then hides the button of whichever panel sits at the centre
    /// position. The check uses Unity's Vector3 equality, so the panels must have reached their
    /// tween targets.
    /// </summary>
    private void SetBtnActive()
    {
        Vector3 position = new Vector3(0, 0, 3); // 中间位置
        middleBtn.gameObject.SetActive(true);
        rightBtn.gameObject.SetActive(true);
        leftBtn.gameObject.SetActive(true);

        if (position == leftPanel.transform.position)
        {
            leftBtn.gameObject.SetActive(false);
        }

        if (position == frontPanel.transform.position)
        {
            middleBtn.gameObject.SetActive(false);
        }

        if (position == rightPanel.transform.position)
        {
            rightBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// num is -1 for previous and +1 for next. With two pages or none, a turn past either end is
    /// refused. With three or more pages the index wraps: next from the last page goes to 0, and
    /// previous from 0 goes to the last page.
    /// </summary>
    private void PageBtnClick(int num)
    {
        isToMove = false;
        if (m_maxPageNumber == 1)
        {
            return;
        }

        // Taken before the tween starts; RefreshPage matches these pre-move positions against the
        // Awake slots.
        postionArray = new Vector3[]
        {
            frontPanel.transform.position,
            leftPanel.transform.position,
            rightPanel.transform.position
        };

        if (num == -1)
        {
            if (m_page == 0 && m_maxPageNumber <= 2)
            {
                isToMove = true;
                return;
            }
            ToLeftMove(postionArray);
        }
        else if (num == 1)
        {
            if (m_page + 1 >= m_maxPageNumber && m_maxPageNumber <= 2)
            {
                isToMove = true;
                return;
            }
            ToRightMove(postionArray);
        }

        // Re-evaluates the panel buttons once the tween has had time to finish.
        StartCoroutine(SetActicve());

        if (isToMove)
        {
            return;
        }

        m_page = m_page + num;

        if (m_page >= m_maxPageNumber)
        {
            m_page = 0;
        }
        else if (m_page < 0)
        {
            m_page = m_maxPageNumber - 1;
        }

        // Setting isOnClick starts the button lock in Update.
        toChangeBtnGrop = null;
        isOnClick = true;
        if (m_maxPageNumber >= 3)
        {
            RefreshPage(m_page, m_contentsDataList.Count, num, postionArray);
        }

        m_pageNumberText.text = (m_page + 1).ToString() + "/" + m_maxPageNumber.ToString();
        // Any exception from reporting is caught, so the page change above stays in effect.
        try
        {
            if (m_type == 0)
            {
                BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_columnId, m_page, m_titleText.text, string.Empty);
            }
            else if (m_type == 1)
            {
                BiReportInterface.ReportPageInfo(PageTypeEnum.Special, m_contentsData.columnId, m_page, m_contentsData.contentName, string.Empty);
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Shared by the back button and the SDK back event. The owner's callback runs first;
    /// deactivating then triggers OnDisable, which removes the SDK subscription.
    /// </summary>
    private void BackBtnClick()
    {
        if (BackBtnClickMgrDlgt != null)
        {
            BackBtnClickMgrDlgt();
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the caller's list object itself, not a copy, and lays it out at once because list
    /// mode needs no fetch.
    /// </summary>
    public void InitToMore(string titleName, List<EPGCatagoryContentsData> dataLst, int columnnId)
    {
        m_type = 0;
        m_columnId = columnnId;
        m_titleText.text = titleName;
        m_contentsDataList = dataLst;
        if (m_type == 0)
        {
            Init();
        }
    }

    /// <summary>
    /// Only records the subject and clears both fetch flags. The next Update calls GetContents,
    /// which requests the detail and calls Init once it has been read. The poster buttons copy the
    /// play-scene flag only once, in Start.
    /// </summary>
    public void InitToSpecial(string titleName, EPGCatagoryContentsData data, bool isInPlayScene)
    {
        m_type = 1;
        m_titleText.text = titleName;
        m_contentsData = data;
        m_isGetContentDone = false;
        m_isGetContentStart = false;
        m_isInPlayScene = isInPlayScene;
    }

    /// <summary>
    /// Polls the shared HTTP singleton once per frame in subject mode. The first pass with no post
    /// running sends the request and sets the start flag. Later passes wait while a post runs. Once
    /// a post is done with the start flag set, they build the poster list from the detail data,
    /// report the page and call Init.
    /// </summary>
    private void GetContents()
    {
        if (m_type == 0)
        {
            return;
        }
        if (!m_isGetContentDone && !MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
            if (MonoSingleton<HttpInterface>.Instance.IsPostDone)
            {
                if (m_isGetContentStart)
                {
                    // If no detail data is present, the previous list is kept and Init below still
                    // lays it out.
                    if (MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData != null)
                    {
                        m_contentsDataList.Clear();
                        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData.subjectList.Count; i++)
                        {
                            SubjectList item = MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData.subjectList[i];
                            EPGCatagoryContentsData data = new EPGCatagoryContentsData();
                            Debug.Log(item.cnName);

                            data.contentNumber = item.contentNumber;
                            data.contentType = item.contentType;
                            data.category = item.category;
                            data.contentName = item.cnName;
                            data.posterListPath = item.posterListPath;
                            data.posterHomePath = item.posterHomePath;
                            data.posterDetailPath = item.posterDetailPath;
                            data.id = item.id;
                            data.brief = item.brief;
                            m_contentsDataList.Add(data);
                        }
                        BiReportInterface.ReportPageInfo(PageTypeEnum.Special, m_contentsData.columnId, m_page, m_contentsData.contentName, string.Empty, MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData.vodId);
                        // Clearing the shared detail data means a later read sees null instead of
                        // this subject's result.
                        MonoSingleton<HttpInterfaceDataManager>.Instance.EGPContentsDetailData = null;
                    }
                    m_isGetContentStart = false;
                    // Setting done stops further polling until InitToSpecial clears it again.
                    m_isGetContentDone = true;
                    Init();
                    return;
                }
            }
            if (!m_isGetContentStart)
            {
                m_isGetContentStart = true;
                Debug.Log("哪个脚本请求得：" + this.name);
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(m_contentsData.contentNumber, m_contentsData.category);
            }
        }
    }

    /// <summary>
    /// Wires every poster button on all three panels to the main centre's detail and subject views.
    /// The column-report listener reads m_columnId at click time, so it follows later InitToMore
    /// calls. It is added only if list mode was set when Start ran.
    /// </summary>
    private void InitAllCatagoryBtn()
    {
        for (int i = 0; i < m_middleBotton.Length; i++)
        {
            m_middleBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            m_middleBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            m_middleBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI; // 查看更多按钮注册
            m_middleBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI; // 海报按钮跳转
            m_middleBotton[i].IsInPlayScene = m_isInPlayScene;
            if (m_type == 0)
            {
                m_middleBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    BiReportInterface.SetVideoPlayInfoData("firstColumn", m_columnId.ToString());
                });
            }
        }

        for (int i = 0; i < leftButton.Length; i++)
        {
            leftButton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            leftButton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            leftButton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI; // 查看更多按钮注册
            leftButton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI; // 海报按钮跳转
            leftButton[i].IsInPlayScene = m_isInPlayScene;
            if (m_type == 0)
            {
                leftButton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    BiReportInterface.SetVideoPlayInfoData("firstColumn", m_columnId.ToString());
                });
            }
        }

        for (int i = 0; i < rightButton.Length; i++)
        {
            rightButton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            rightButton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            rightButton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI; // 查看更多按钮注册
            rightButton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI; // 海报按钮注册
            rightButton[i].IsInPlayScene = m_isInPlayScene;
            if (m_type == 0)
            {
                rightButton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    BiReportInterface.SetVideoPlayInfoData("firstColumn", m_columnId.ToString());
                });
            }
        }
    }

}
