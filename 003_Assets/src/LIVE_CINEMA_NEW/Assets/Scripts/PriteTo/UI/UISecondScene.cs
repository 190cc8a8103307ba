/*
 * Shows one top-level catalog column as a two-level menu: a left list of sub-column buttons, and
 * paged toggles that list the chosen sub-column's items, with the selected item pushed into a
 * shared middle button. Start picks the column and wires the controls. Every Update first builds
 * the sub-column buttons once, then advances a loop that fetches each sub-column's contents one
 * request at a time into a dictionary keyed by columnId. The first sub-column is shown as soon as
 * its data arrives; the others appear when their button is clicked. Paging, toggle refresh and the
 * middle button all share the stored page index and current columnId, and navigation steps also
 * send page-report calls.
 */
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Data;
using System.Collections.Generic;
using System;
using TMPro;
using DG.Tweening;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.AndroidInterface;

public class UISecondScene : MonoBehaviour
{
    /// <summary>
    /// 中部左侧的按钮预制体
    /// </summary>
    public UICatagoryBtn middleButton;
    public ToggleGroup m_leftToggleGroup;
    public GameObject m_rightScrollViewContentObj;
    public Scrollbar m_scrollBar;
    public TextMeshProUGUI m_leftTogglePageTxt;
    /// <summary>
    /// Index 0 pages backward and index 1 pages forward; Start reads only these two entries.
    /// </summary>
    public Button[] m_leftToggleBtn;
    public Button m_toGVRBtn;

    private EPGCatagoryDataNote epgCatagoryDataNoteL1;  // 一级目录（从中提取所有二级目录）
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();    // 所有二级目录的内容
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();   // 所有第二目录种类名称  id->name

    private bool m_isGetContentStart;    // 是否开始请求二级目录的内容
    private bool isGetContentsDone = false;      // 是否请求完二级目录的所有内容
    private int getContentsCnt = 0;              // 主要是下面 epgCatagoryDataNoteL1.child.Length
    private bool m_hasGetCatagoryList = false;   // 已经创建好了右侧的按钮
    private List<Button> m_rightButtonLst = new List<Button>();  // 第二栏表按钮
    private int m_maxLeftTogglePage = 100; // 这个数据乱改，跳转到新页面时会处理
    private int m_leftTogglePage;   // 目前二级页面的页数，不作为切换二级页面左右切换的唯一指标，是每次跳转二级页面时的内建指标
    private string m_currentPageName = string.Empty;        // 为了想数据中心请求数据用的
    private int m_currentL1Column = 0;     // 上一次点击一级目录右侧二级目录按钮的columnId

    /// <summary>
    /// Collected once in Start from under the toggle group; its length is the page size used for
    /// all paging arithmetic in UpdateL2Menu.
    /// </summary>
    private Toggle[] m_leftToggle;

    // Use this for initialization
    void Start()
    {
        // The loop scans the whole list, so if several entries carry the tag, the last one wins;
        // the stored column is then read by Update every frame.
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "category03")
            {
                // 保存一级按钮的信息，从中读取二级按钮的信息
                epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i];
                BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            }
        }

        getContentsCnt = 0;

        m_leftToggle = m_leftToggleGroup.gameObject.GetComponentsInChildren<Toggle>();

        m_leftToggleBtn[0].onClick.AddListener(() => { SwitchL2Menu(-1); });
        m_leftToggleBtn[1].onClick.AddListener(() => { SwitchL2Menu(1); });

        // 判断当前设备型号，GVR设备就隐藏去GVR按钮
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            m_toGVRBtn.gameObject.SetActive(false);
        }
        else
        {
            m_toGVRBtn.onClick.AddListener(() => { GoToStore(); });
        }


        // Destroys any placeholder children in the right content object, then hooks the middle
        // button to the main centre panels; both run once per component.
        InitRightScrollView();
        InitAllCatagoryBtn();
    }


    void OnEnable()
    {
        // The toggles are re-cleared and the scrollbar set to 1 only when the main menu reports a
        // switch; otherwise the previous page stays as it was.
        if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
        {
            Init();
            m_scrollBar.value = 1;
        }

        // Clearing this means a request still flagged from before the disable is not consumed when
        // it returns; GetContents issues the request for the same index again instead.
        m_isGetContentStart = false;

        // These three subscriptions are paired with the removals in OnDisable, so repeated enable
        // and disable cycles never stack handlers.
        AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;

        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;

        // Zero means no sub-column has been shown yet; otherwise the last viewed one is reported
        // again, with its name and tag looked up among the children.
        if (m_currentL1Column != 0)
        {
            BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
            BiReportInterface.SetVideoPlayInfoData("secondColumn", m_currentL1Column.ToString());
            string pageName = string.Empty;
            string pageTag = string.Empty;

            for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
            {
                if (m_currentL1Column == epgCatagoryDataNoteL1.child[i].columnId)
                {
                    pageName = epgCatagoryDataNoteL1.child[i].name;
                    pageTag = epgCatagoryDataNoteL1.child[i].columnTag;
                }
            }

            BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL1Column, 0, pageName, pageTag, null);
        }
    }

    /// <summary>
    /// 将二级页面逐页请求（从每个二级页面的二级页面内容中随机找出需要展示出来的数据）
    /// </summary>
    private void GetContents()
    {
        // 保证一级目录至少有一个二级内容
        if (!isGetContentsDone && epgCatagoryDataNoteL1.child.Length > 0 && !(MonoSingleton<HttpInterface>.Instance.IsPosting))
        {
            // 等待上一次请求数据返回（上一次必须有返回数据）同时请求的时候标志位为true
            if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
            {
                // Reaching here means the request started for child[getContentsCnt] has finished.
                // An empty result stores nothing, but the counter still advances, so that column
                // is skipped.
                if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
                {
                    // The list is copied because the shared list is cleared below and refilled by
                    // the next request.
                    List<EPGCatagoryContentsData> temp = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());

                    // 当向字典中添加二级按钮的内容时，判断该二级按钮的id是否在字典中已经存在
                    if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL1.child[getContentsCnt].columnId))
                    {
                        // The ContainsKey check stops re-fetches after a reconnect or re-enable
                        // from throwing on a duplicate key; the first list stored for a column is
                        // kept.
                        epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL1.child[getContentsCnt].columnId, temp);
                        m_epgCatagoryNameDict.Add(epgCatagoryDataNoteL1.child[getContentsCnt].columnId, epgCatagoryDataNoteL1.child[getContentsCnt].columnName);
                    }

                    // 第一个二级目录的数据返回后，展示它的内容
                    if (getContentsCnt == 0)
                    {
                        UpdateL2Menu(epgCatagoryDataNoteL1.child[getContentsCnt].columnId, 0);
                    }




                    // Clearing lets the next request's results start from an empty list instead of
                    // being added to these.
                    MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
                }

                // Example with three children: requests go out for indices 0, 1 and 2 on
                // successive completions. After the third returns, the count reaches 3, the done
                // flag is set and no further request is made.
                getContentsCnt++;

                m_isGetContentStart = false;
                if (getContentsCnt >= epgCatagoryDataNoteL1.child.Length)
                {
                    isGetContentsDone = true;
                }
            }

            if (getContentsCnt < epgCatagoryDataNoteL1.child.Length)
            {
                Debug.Log("哪个脚本请求得：" + name);
                // The flag is set before the call, so the next frame with IsPostDone true treats
                // the returned data as this column's. IsPosting keeps the method idle while the
                // request is in flight.
                m_isGetContentStart = true;
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(epgCatagoryDataNoteL1.child[getContentsCnt].columnId, 1, 1000);
            }
        }

    }

    /// <summary>
    /// Builds the left sub-column buttons from the category's children the first time it runs, then
    /// does nothing more. The flag at the end is set even when there are no children. Called every
    /// frame from Update.
    /// </summary>
    private void GetL1Catagory(EPGCatagoryDataNote Catagory)
    {
        if (!m_hasGetCatagoryList)
        {
            // 构建左侧的二级菜单
            for (int i = 0; i < Catagory.child.Length; i++)
            {
                Debug.Log("二级:" + Catagory.child[i].name);
                GameObject SecondSceneItemBtn = Resources.Load("Prefabs/SecondSceneItemBtn", typeof(GameObject)) as GameObject;

                // Content速度必须勾选遮罩，才能和ScrollView一起往上走
                GameObject btnObj = Instantiate(SecondSceneItemBtn, transform.Find("LeftScroll View").Find("Viewport").Find("Content").transform);

                // 填充二级菜单的文字
                TextMeshProUGUI btnName = btnObj.transform.Find("Backgrounds/Text_name").GetComponent<TextMeshProUGUI>();
                btnName.text = Catagory.child[i].name;

                // 响应二级菜单的点击事件
                Button btn = btnObj.GetComponent<Button>();
                m_rightButtonLst.Add(btn);
                btn.onClick.RemoveAllListeners();           // 防止多次放入button的message
                // These values are copied into locals on each iteration because the for variable i
                // is shared by every closure; without the copies, every click and texture callback
                // would see the final index.
                int columnId = Catagory.child[i].columnId;
                string pageName = Catagory.child[i].name;
                string pageTag = Catagory.child[i].columnTag;
                btn.onClick.AddListener(() =>
                {
                    // A click always shows page 0 of that sub-column. If its contents have not
                    // been fetched yet, UpdateL2Menu changes only the stored page and column.
                    UpdateL2Menu(columnId, 0);

                    BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());
                    BiReportInterface.ReportPageInfo(PageTypeEnum.List, columnId, 0, pageName, pageTag, null);
                });

                // 重新快速滚视图动
                m_scrollBar.value = 0;

                Image btnIcon = btnObj.transform.Find("Backgrounds/Icon").GetComponent<Image>();
                int _i = i;
                // The texture arrives later through the callback; a null result leaves the
                // prefab's default icon.
                PhpShell.Instance.GetTexture(Catagory.child[_i].posterPath, (data) =>
                {
                    if (data != null)
                    {
                        btnIcon.sprite = Sprite.Create(data, new Rect(0, 0, data.width, data.height), Vector2.zero);
                    }
                }, Catagory.child[_i].id);
            }

            // 第一次进来的时候，展示第一个二级按钮的数据
            if (Catagory.child.Length > 0)
            {
                BiReportInterface.SetVideoPlayInfoData("secondColumn", Catagory.child[0].columnId.ToString());
                // Reported once as the first-page view, using the top-level column's name and tag
                // with the first child's columnId.
                BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, Catagory.child[0].columnId, 0, Catagory.name, Catagory.columnTag, null);
            }

            m_scrollBar.value = 1;


            // Resetting the fetch state here makes GetContents, which runs right after in the same
            // Update, start requesting from the first child.
            isGetContentsDone = false;
            m_isGetContentStart = false;
            getContentsCnt = 0;

        }
        m_hasGetCatagoryList = true;
    }

    /// <summary>
    /// 在点击中间任意一个按钮的时候触发
    /// 还要填充中部的内容
    /// </summary>
    /// <param name="columnId"></param>
    private void UpdateL2Menu(int columnId, int page)
    {
        // Page and column are recorded before the lookup, so clicking a column whose data is still
        // loading updates them without changing the display.
        m_leftTogglePage = page;
        m_currentL1Column = columnId;

        List<EPGCatagoryContentsData> lst = new List<EPGCatagoryContentsData>();
        // 整体
        if (epgCatagoryContentsDataDict.TryGetValue(columnId, out lst))
        {
            // 完善二级菜单的数据
            m_maxLeftTogglePage = (int)Math.Ceiling((float)lst.Count / m_leftToggle.Length);
            m_leftTogglePageTxt.text = (page + 1) + "/" + m_maxLeftTogglePage;

            // 找出第一个数据内容，优先显示第一个数据内容的海报
            UpdateMiddleCatagoryBtnUI(lst[page * m_leftToggle.Length]);

            for (int i = 0; i < m_leftToggle.Length; i++)
            {
                // On the last page of the 23-item example, page 4 covers indices 20 to 22, so
                // toggles 3 and 4 are hidden.
                if (page * m_leftToggle.Length + i < lst.Count)
                {
                    EPGCatagoryContentsData data = lst[page * m_leftToggle.Length + i];

                    // 满足数据显示个数
                    m_leftToggle[i].gameObject.SetActive(true);

                    TextMeshProUGUI txt = m_leftToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    txt.text = lst[page * m_leftToggle.Length + i].contentName;

                    txt = m_leftToggle[i].transform.Find("Label (1)").GetComponent<TextMeshProUGUI>();
                    // Content type 4 gets the live label; any other type gets the replay label.
                    if (lst[page * m_leftToggle.Length + i].contentType == 4)
                    {
                        txt.text = "直播中...";
                    }
                    else
                    {
                        txt.text = "回看...";
                    }

                    // Listeners are replaced each time the page is drawn, so a toggle only ever
                    // reports the item captured in data for its current slot.
                    m_leftToggle[i].onValueChanged.RemoveAllListeners();

                    m_leftToggle[i].onValueChanged.AddListener((bool bol) =>
                    {
                        if (bol)
                        {
                            UpdateMiddleCatagoryBtnUI(data);
                        }
                    });
                }
                else
                {
                    // 不满足数据显示个数
                    m_leftToggle[i].gameObject.SetActive(false);
                }
            }

            InitLeftToggleBtn();
        }

    }


    /// <summary>
    /// Moves one page forward or back with wrap-around, redraws and reports the list page. Example
    /// with 5 pages: from page 0, -1 gives -1, which wraps to 4; from page 4, +1 gives 5, which
    /// wraps to 0. Before any data is shown, m_maxLeftTogglePage is still its initial 100.
    /// </summary>
    private void SwitchL2Menu(int value)
    {
        m_leftTogglePage += value;

        if (m_leftTogglePage < 0)
        {
            m_leftTogglePage = m_maxLeftTogglePage - 1;
        }
        else if (m_leftTogglePage >= m_maxLeftTogglePage)
        {
            m_leftTogglePage = 0;
        }


        UpdateL2Menu(m_currentL1Column, m_leftTogglePage);

        string pageName = string.Empty;
        string pageTag = string.Empty;

        // Looks up the current column's name and tag for the report; a column not found among the
        // children reports empty strings.
        for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
        {
            if (epgCatagoryDataNoteL1.child[i].columnId == m_currentL1Column)
            {
                pageName = epgCatagoryDataNoteL1.child[i].name;
                pageTag = epgCatagoryDataNoteL1.child[i].columnTag;

            }
        }


        BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL1Column, 0, pageName, pageTag, null);

    }

    /// <summary>
    /// 关联中间部位的数据
    /// </summary>
    /// <param name="data"></param>
    private void UpdateMiddleCatagoryBtnUI(EPGCatagoryContentsData data)
    {
        middleButton.ContentsData = data;
    }

    /// <summary>
    /// 更新左侧的二级菜单的选中状态，左侧群组不是Group属性，用的是Toggle的isOn属性，从上到下第一次完成往下跑
    /// 布局要在下一帧之后才会进行，所以强制改了完成之后不会有正确的重新排列，要延迟一帧做
    /// </summary>
    private void InitLeftToggleBtn()
    {
        // 刷新Content达到目的
        StartCoroutine(ReToggleStatus());

    }

    /// <summary>
    /// 左侧二级菜单强制刷新
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator ReToggleStatus()
    {
        // 等待下一帧，再重置选中状态并强制刷新布局
        yield return null;

        // Setting toggle 0 on fires its listener when it was off, pushing that slot's item to the
        // middle button. The loop then turns every toggle off so none stays selected.
        m_leftToggle[0].isOn = true;
        for (int i = 0; i < m_leftToggle.Length; i++)
        {
            m_leftToggle[i].isOn = false;
        }
        // 强制刷新布局，否则要等到下一帧才会刷新
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_leftToggleGroup.transform as RectTransform);
    }

    // Update is called once per frame
    void Update()
    {
        // Order matters: the sub-column buttons and the reset fetch state are set up before
        // GetContents reads them in the same frame.
        GetL1Catagory(epgCatagoryDataNoteL1);
        GetContents();
    }

    private void Init()
    {
        InitLeftToggleBtn();
    }

    /// <summary>
    /// 断开网络之后，解除判断请求数据是否完成的逻辑，重新请求
    /// </summary>
    private void ReconnectNetworkInit()
    {
        // 断网设置为false
        isGetContentsDone = false;
        // 请求次数设置为0
        getContentsCnt = 0;

        // Stored columns are kept; when fetching restarts from the first child, the ContainsKey
        // guard in GetContents skips re-adding them.
        m_isGetContentStart = false;
    }

    private void OnDisable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;

        AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
    }

    #region 跳转GVR第二现场

    // 跳转GVR第二现场
    public void GoToStore()
    {
        // Launches a separate Android app through a Java helper called with the current activity.
        // The target package and activity depend on the device model, and models with no case do
        // nothing. The using blocks release the Java references, and any exception from these
        // calls is caught and shown as a notice instead.
        try
        {
            using (AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject obj = new AndroidJavaObject("com.priteto.utils.IntentUtlis"))
                {
                    switch (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel)
                    {
                        case EquipmentModel.Pico:
                        case EquipmentModel.PicoLauncher:
                            obj.Call("startAPK", new object[] { currentActivity, "com.gvr.gvrchat5", "com.unity3d.player.UnityPlayerNativeActivityPico", string.Empty, string.Empty });

                            break;
                        case EquipmentModel.EVDELIA:
                            obj.Call("startAPK", new object[] { currentActivity, "com.gvr.gvrtheaterol", "com.huawei.vrlab.EVDELIAActivity", string.Empty, string.Empty });
                            break;
                    }
                }
            }
        }
        catch
        {
            MessageBox.Instance.ShowNoBtnBox("您尚未下载GVR第二现场", UnityEngine.Color.white, 3);
        }
    }

    #endregion

    /// <summary>
    /// 初始化右侧滚轴的控件（只要滚轴一开始需要清除所有默认的button，不能把被赋值过Data逻辑的button克隆过去）
    /// 控制滚轴，将被赋值了data的childObj按顺序放到控制点object的下面，再刷新滚轴，这些步骤要进行（从显示部分去布局，而不是从逻辑部分布局）
    /// </summary>
    private void InitRightScrollView()
    {
        for (int i = 0; i < m_rightScrollViewContentObj.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is reached by index.
            Destroy(m_rightScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }

    private void TouchpadSwipeUp()
    {
        if (m_rightScrollViewContentObj.transform.childCount > 3)
        {
            // The step equals 7 divided by the child count: with 14 children, each swipe moves the
            // bar by 0.5. Nothing happens with 3 or fewer children; the down swipe below subtracts
            // the same step.
            m_scrollBar.value += 1f / (m_rightScrollViewContentObj.transform.childCount / 7f);
        }
    }

    private void TouchpadSwipeDown()
    {
        if (m_rightScrollViewContentObj.transform.childCount > 3)
        {
            m_scrollBar.value -= 1f / (m_rightScrollViewContentObj.transform.childCount / 7f);
        }
    }

    /// <summary>
    /// 将所有中部广告位的button进行赋值
    /// </summary>
    private void InitAllCatagoryBtn()
    {
        // Hands the middle button the detail and special-subject panels and routes its two
        // navigation delegates to the main centre's show methods. Called once from Start, so each
        // delegate is added once.
        middleButton.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
        middleButton.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
        middleButton.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
        middleButton.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;

    }
}
