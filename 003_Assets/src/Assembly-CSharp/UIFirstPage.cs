/*
 * Loads the home page's column contents, fills three rows of content buttons, a notice and section
 * titles from them, and opens a "more" panel for a chosen column. Start finds the node tagged
 * "category00" and wires buttons. Update then calls GetContents each frame, which requests the
 * node's children one at a time through the HTTP singletons and files each answer by column tag.
 * When every child has been answered, UpdateUI pushes the data into the buttons and shared Global
 * lists. While the object is enabled, a coroutine rotates the left and right rows every eight
 * seconds, and a network-reconnect event restarts the whole fetch.
 */
using UnityEngine;
using System.Collections;
using PriteTo.StanderMobile.Interface;
using TMPro;
using PriteTo.StanderMobile.Data;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using PriteTo.StanderMobile.Module;
using PriteTo.StanderMobile.AndroidInterface;

public class UIFirstPage : MonoBehaviour
{
    public UICatagoryBtn[] leftBotton;
    public UICatagoryBtn[] middleBotton;
    public UICatagoryBtn[] rightBotton;

    public UICatagoryBtn noticeBotton;

    public UINotice noticeDetailUI;
    public TextMeshProUGUI noticeDetailTxt;

    public GameObject[] otherMenuObj;
    public GameObject m_aiMoreBtnObj;
    public GameObject m_allViewMoreBtnObj;
    public GameObject m_guessLoveMoreBtnObj;

    public TextMeshProUGUI m_leftTitleTxt;
    public TextMeshProUGUI m_middleTitleTxt;
    public TextMeshProUGUI m_rightTitleTxt;
    public TextMeshProUGUI m_noticeTitleTxt;

    public Button m_noticeBtn;


    /// <summary>
    /// Set in Start to the node tagged "category00"; stays null if no node has that tag, a case
    /// ReportPageInfo checks for.
    /// </summary>
    private EPGCatagoryDataNote epgCatagoryDataNote;
    /// <summary>
    /// True while a request for child[getContentsCnt] is outstanding, so that a finished post is
    /// read as that child's answer.
    /// </summary>
    private bool m_isGetContentStart = false;
    private bool isGetContentsDone = false;
    /// <summary>
    /// Index of the child column being fetched; it reaches child.Length once all children are
    /// answered.
    /// </summary>
    private int getContentsCnt = 0;

    /// <summary>
    /// Keyed by child columnTag; the ContainsKey guards keep the first list stored for a tag, even
    /// after a reconnect refetch.
    /// </summary>
    private Dictionary<string, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<string, List<EPGCatagoryContentsData>>();
    private Dictionary<string, string> epgCatagoryNameDict = new Dictionary<string, string>();

    /// <summary>
    /// These three stay 0 until their column is answered, so button reports made earlier send 0.
    /// </summary>
    private int m_aiRecommendColumnId = 0;
    private int m_guessLoveColumnId = 0;
    private int m_allviewColumnId = 0;

    /// <summary>
    /// 视频列表是否需要滚动
    /// </summary>
    private Coroutine VideoRollCoroutine;
    /// <summary>
    /// 查看全部 列表当前索引
    /// </summary>
    private int m_allViewRollIndex = 0;
    /// <summary>
    /// 猜你喜欢 列表当前索引
    /// </summary>
    private int m_youLikeRollIndex = 0;

    private int page;
    private int maxPageNumber;

    /// <summary>
    /// Listeners are added here and not in OnEnable, so re-enabling the object does not stack
    /// duplicate handlers.
    /// </summary>
    private void Start()
    {
        // The loop does not break, so if several nodes carry the tag, the last one wins.
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "category00")
            {
                epgCatagoryDataNote = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
            }
        }
        // On first activation OnEnable runs before Start while the node is still null, so this is
        // the call that reports the page that time.
        ReportPageInfo();

        getContentsCnt = 0;
        m_aiMoreBtnObj.GetComponentInChildren<Button>().onClick.AddListener(AiMoreButtonClickMgr);
        m_allViewMoreBtnObj.GetComponentInChildren<Button>().onClick.AddListener(AllViewMoreButtonClickMgr);
        m_guessLoveMoreBtnObj.GetComponentInChildren<Button>().onClick.AddListener(GuessLoveMoreButtonClickMgr);
        m_noticeBtn.onClick.AddListener(GoToNoticeDetial);

        InitAllCatagoryBtn();
    }

    private void OnEnable()
    {
        Init();
        // OnDisable stops this coroutine, so each enable has exactly one rotation running.
        VideoRollCoroutine = StartCoroutine(TimeOutCoroutine());

        // Any request pending when the object was disabled is dropped, and the current child is
        // requested again.
        m_isGetContentStart = false;

        // Paired with the removal in OnDisable, so the handler is attached only while enabled.
        AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
        ReportPageInfo();
    }

    /// <summary>
    /// Runs as a two-step poll each frame, and nothing happens while a post is in flight. Once the
    /// post is done and a request was ours, the shared result is stored for the current child and
    /// the counter advances. In the same frame the next child is requested. Trace for three
    /// children: request 0, store 0, request 1, store 1, request 2, store 2, then UpdateUI.
    /// </summary>
    private void GetContents()
    {
        if (!isGetContentsDone 
            && epgCatagoryDataNote.child.Length > 0 
            && !MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
            if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
            {
                // An empty result still advances the counter, but the column gets no entries, so
                // UpdateUI skips its section.
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    // A copy is taken because the shared list is cleared below and reused for the
                    // next request.
                    List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNote.child[getContentsCnt].columnTag))
                    {
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNote.child[getContentsCnt].columnTag, temp);
                    }

                    if (!epgCatagoryNameDict.ContainsKey(epgCatagoryDataNote.child[getContentsCnt].columnTag))
                    {
                        epgCatagoryNameDict.Add(epgCatagoryDataNote.child[getContentsCnt].columnTag, epgCatagoryDataNote.child[getContentsCnt].name);
                    }

                    // Only these three columns are published to the Global dictionaries, keyed by
                    // columnId, and only on the first insert.
                    if (epgCatagoryDataNote.child[getContentsCnt].columnTag == "aitjv4" || epgCatagoryDataNote.child[getContentsCnt].columnTag == "cjxhv4" || epgCatagoryDataNote.child[getContentsCnt].columnTag == "djzkv4")
                    {
                        if (!Global.currentCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNote.child[getContentsCnt].columnId))
                        {
                            Global.currentCatagoryContentsDataDict.Add(epgCatagoryDataNote.child[getContentsCnt].columnId, temp);
                            Global.currentCatagoryContentsNameDict.Add(epgCatagoryDataNote.child[getContentsCnt].columnId, epgCatagoryDataNote.child[getContentsCnt].name);
                        }
                    }

                    //查看ID
                    if (epgCatagoryDataNote.child[getContentsCnt].columnTag == "aitjv4")
                    {
                        m_aiRecommendColumnId = epgCatagoryDataNote.child[getContentsCnt].columnId;
                    }
                    else if (epgCatagoryDataNote.child[getContentsCnt].columnTag == "cjxhv4")
                    {
                        m_guessLoveColumnId = epgCatagoryDataNote.child[getContentsCnt].columnId;
                    }
                    else if (epgCatagoryDataNote.child[getContentsCnt].columnTag == "djzkv4")
                    {
                        m_allviewColumnId = epgCatagoryDataNote.child[getContentsCnt].columnId;
                    }


                    // Clearing leaves the list empty for the next request, so stale items are not
                    // taken as the next column's answer.
                    MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                }

                getContentsCnt++;
                m_isGetContentStart = false;
                if (getContentsCnt >= epgCatagoryDataNote.child.Length)
                {
                    isGetContentsDone = true;
                    //update ui
                    UpdateUI();
                }
            }

            // Reached in the same frame as the store above, so the next child is requested without
            // waiting a frame.
            if (getContentsCnt < epgCatagoryDataNote.child.Length)
            {
                m_isGetContentStart = true;
                Debug.Log("哪个脚本请求得：" + name);
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNote.child[getContentsCnt].columnId, 1, 10000);
            }
        }

    }

    /// <summary>
    /// Each block runs only if its tag was fetched. Missing columns leave their buttons and titles
    /// unchanged.
    /// </summary>
    private void UpdateUI()
    {
        Debug.Log("   显示推荐----------");
        List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>();

        if (epgCatagoryContentsDataDict.TryGetValue("aitjv4", out temp))
        {
            Debug.Log("1");
            Global.aiRecommendData.Clear();
            Global.aiRecommendData = temp;
            // Pages of four items, rounded up. For example, 10 items give 2.5, which becomes 3.
            maxPageNumber = (int)Math.Ceiling((double)(temp.Count / 4f));

            // The middle row shows only its first middleBotton.Length items and is not rotated by
            // the coroutine.
            for (int i = 0; i < temp.Count && i < middleBotton.Length; i++)
            {
                middleBotton[i].ContentsData = temp[i];
            }
        }
        if (epgCatagoryContentsDataDict.TryGetValue("djzkv4", out temp))
        {
            Debug.Log("2");
            Global.allViewContentsData.Clear();

            // Every item goes into the Global list used for rotation, but only the first
            // leftBotton.Length items reach the buttons here.
            for (int i = 0; i < temp.Count; i++)
            {
                if (i < leftBotton.Length)
                {
                    leftBotton[i].ContentsData = temp[i];
                }

                Global.allViewContentsData.Add(temp[i]);
            }
        }

        if (epgCatagoryContentsDataDict.TryGetValue("cjxhv4", out temp))
        {
            Debug.Log("3");
            Global.youLikeContentsData.Clear();

            for (int i = 0; i < temp.Count; i++)
            {
                if (i < rightBotton.Length)
                {
                    rightBotton[i].ContentsData = temp[i];
                }

                Global.youLikeContentsData.Add(temp[i]);
            }
        }

        // The notice button and detail view both take only the first item of the column.
        if (epgCatagoryContentsDataDict.TryGetValue("ggv4", out temp))
        {
            Debug.Log("4");
            noticeBotton.ContentsData = temp[0];
            noticeDetailUI.ContentsData = temp[0];

            // 发布数据替换
            if (temp[0].brief.Contains("、"))
            {
                temp[0].brief.Replace("､", "₰");
            }

            // Ordinary spaces become non-breaking spaces, so TextMeshPro does not wrap the notice
            // text at them.
            string str = temp[0].brief.Replace(" ", "\u00A0");

            if (str.Contains("₰"))
            {
                str.Replace("､", "、");
            }

            noticeDetailTxt.text = str;
        }

        if (epgCatagoryContentsDataDict.TryGetValue("gggv4", out temp))
        {
            // At most three posters are requested. The loop index is passed along so
            // SaveAdTextures can store each texture under its slot.
            for (int i = 0; i < 3 && i < temp.Count; i++)
            {
                PhpShell.Instance.GetTexture(Global.imageListUrl + temp[i].posterHomePath, SaveAdTextures, i);
            }
        }


        // Each title is set from the child's name saved in GetContents. The left and right names
        // are also published for other screens.
        string columnName;
        if (epgCatagoryNameDict.TryGetValue("aitjv4", out columnName))
        {
            m_middleTitleTxt.text = columnName;
        }
        if (epgCatagoryNameDict.TryGetValue("djzkv4", out columnName))
        {
            m_leftTitleTxt.text = columnName;
            Global.s_allViewName = columnName;
        }

        if (epgCatagoryNameDict.TryGetValue("cjxhv4", out columnName))
        {
            m_rightTitleTxt.text = columnName;
            Global.s_youLikeName = columnName;
        }

        if (epgCatagoryNameDict.TryGetValue("ggv4", out columnName))
        {
            m_noticeTitleTxt.text = columnName;
        }

    }

    private void Init()
    {
    }

    /// <summary>
    /// Restarts the fetch from child 0 on the next Update, while the dictionaries keep their
    /// earlier entries.
    /// </summary>
    private void ReconnectNetworkInit()
    {
        isGetContentsDone = false;
        getContentsCnt = 0;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Drives the fetch. After isGetContentsDone is set, GetContents returns at its first check.
    /// </summary>
    private void Update()
    {
        GetContents();
    }

    private void OnDisable()
    {
        if (VideoRollCoroutine != null)
        {
            StopCoroutine(VideoRollCoroutine);
        }

        AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }

    /// <summary>
    /// 定时刷新视频列表图片信息
    /// </summary>
    /// <returns></returns>
    private IEnumerator TimeOutCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(8);

            if (SceneManager.GetActiveScene().name.Contains("Main"))
            {
                Debug.Log(this.gameObject + "  猜你喜欢  滚动回调");

                // The returned indexes are kept in fields, so rotation carries on from where the
                // previous tick stopped.
                m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
                m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
            }
        }
    }

    /// <summary>
    /// 列表数据滚动
    /// </summary>
    /// <param name="currentIndex">当前索引</param>
    /// <param name="itemlist">当前列表</param>
    /// <param name="data">当前数据</param>
    private int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
    {
        // 容器图片组件
        if (data != null && data.Count > 0)
        {
            // Works from a copy, so changes to the shared list during this pass do not affect it.
            List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>(data.ToArray());
            currentIndex++;

            if (currentIndex > temp.Count)
            {
                currentIndex = 0;
            }

            for (int i = 0; i < itemlist.Length; i++)
            {
                int index = (currentIndex + i) % temp.Count;
                if (index < temp.Count)
                {
                    itemlist[i].ContentsData = temp[index];
                }
            }
        }

        return currentIndex;
    }

    /// <summary>
    /// 智能推荐更多按钮
    /// </summary>
    private void AiMoreButtonClickMgr()
    {
        List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue("aitjv4", out temp))
        {
 
            UIMorePanel m_morePanel = MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.m_morePanelObj.GetComponentInChildren<UIMorePanel>();

            // 展示更多
            string str;
            if (epgCatagoryNameDict.TryGetValue("aitjv4", out str))
            {

                m_morePanel.InitToMore(str, temp , m_aiRecommendColumnId);
            }

            MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.ShowMorePanel();
        }
    }

    /// <summary>
    /// 查看全部更多按钮
    /// </summary>
    private void AllViewMoreButtonClickMgr()
    {
        List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>();
        if (epgCatagoryContentsDataDict.TryGetValue("djzkv4", out temp))
        {
            UIMorePanel m_morePanel = MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.m_morePanelObj.GetComponentInChildren<UIMorePanel>();

            // 展示更多
            string str;
            if (epgCatagoryNameDict.TryGetValue("djzkv4", out str))
            {
                m_morePanel.InitToMore(str, temp , m_allviewColumnId);
            }

            MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.ShowMorePanel();
        }
    }

    /// <summary>
    /// 猜你喜欢更多按钮
    /// </summary>
    private void GuessLoveMoreButtonClickMgr()
    {
        List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>();
        for (int i = 0; i < epgCatagoryDataNote.child.Length; i++)
        {
            if (epgCatagoryDataNote.child[i].columnTag == "cjxhv4")
            {
            }
        }

        if (epgCatagoryContentsDataDict.TryGetValue("cjxhv4", out temp))
        {
            UIMorePanel m_morePanel = MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.m_morePanelObj.GetComponentInChildren<UIMorePanel>();

            // 展示更多
            string str;
            if (epgCatagoryNameDict.TryGetValue("cjxhv4", out str))
            {
                m_morePanel.InitToMore(str, temp , m_guessLoveColumnId);
            }

            MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.ShowMorePanel();
        }
    }

    /// <summary>
    /// 存储广告图片
    /// </summary>
    /// <param name="texture2D"></param>
    /// <param name="index"></param>
    public void SaveAdTextures(Texture2D texture2D, int index)
    {
        if (!Global.s_adTextures.ContainsKey(index))
        {
            Global.s_adTextures.Add(index, texture2D);
        }
    }

    /// <summary>
    /// 前往全部公告页面
    /// </summary>
    private void GoToNoticeDetial()
    {
        MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.ShowNoticeDetial();
    }

    /// <summary>
    /// 初始化所有目录回调
    /// </summary>
    private void InitAllCatagoryBtn()
    {
        for (int i = 0; i < leftBotton.Length; i++)
        {
            leftBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            leftBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;

            leftBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            leftBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
            leftBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => { BiReportInterface.SetVideoPlayInfoData("firstColumn", m_allviewColumnId.ToString()); });
        }

        for (int i = 0; i < rightBotton.Length; i++)
        {
            rightBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            rightBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;

            rightBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            rightBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
            rightBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => { BiReportInterface.SetVideoPlayInfoData("firstColumn", m_guessLoveColumnId.ToString()); });
        }

        for (int i = 0; i < middleBotton.Length; i++)
        {
            middleBotton[i].m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            middleBotton[i].m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;

            middleBotton[i].GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            middleBotton[i].GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
            middleBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => { BiReportInterface.SetVideoPlayInfoData("firstColumn", m_aiRecommendColumnId.ToString()); });
        }
    }

    /// <summary>
    /// Reports the first-page view once for each child tagged "aitjv4", sending that child's id and
    /// name with the parent node's tag. It does nothing before Start has found the node.
    /// </summary>
    private void ReportPageInfo()
    {
        if (epgCatagoryDataNote != null)
        {
            for (int i = 0; i < epgCatagoryDataNote.child.Length; i++)
            {
                if (epgCatagoryDataNote.child[i].columnTag == "aitjv4")
                {
                    BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, epgCatagoryDataNote.child[i].columnId, 0, epgCatagoryDataNote.child[i].name, epgCatagoryDataNote.columnTag, null);
                }
            }
        }
    }
}
