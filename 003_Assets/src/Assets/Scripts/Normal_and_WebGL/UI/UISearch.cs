/*
 * Runs a search panel. Typed or keyboard-entered text is saved to a history list and sent as a
 * search request. Results come back through HttpInterface.GetSearchdateGlgt and are shown six per
 * page on buttons that already exist under vidoelistContent. OnEnable subscribes to the search
 * callback and to the SDK back and swipe events; OnDisable unsubscribes them and saves the history
 * to PlayerPrefs as one string. Start must run before any search or page change, because it fills
 * the button list and finds the keyboard and the error image. searchhistory and cloneitem are kept
 * in the same order, so one index names the same entry in both.
 */
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISearch : MonoBehaviour
{
    /// <summary>
    /// 显示搜索结果
    /// </summary>
    private List<Button> vidoelist = new List<Button>();
    /// <summary>
    /// 输入框
    /// </summary>
    public InputField inputField;
    public Button delinputButton;
    public Button searchButton;
    public Transform vidoelistContent;
    public Button previouspageButton;
    public Button nextpageButton;
    public TextMeshProUGUI pageNumberText;
    public Transform historyContent;
    public Button delHistoryButton;
    public Button exitButton;
    private Image tipimage;
    public Scrollbar m_scrollBar;
    /// <summary>
    /// 专辑详情
    /// </summary>
    GameObject detailobj;
    private GameObject keyboard;
    private UIVedioDetail uIVedioDetail;
    /// <summary>
    /// Zero-based page index; each search callback resets it to 0.
    /// </summary>
    private int page = 1;
    /// <summary>
    /// Page count used for wraparound: the ceiling of results divided by six, or 1 when there are
    /// no results.
    /// </summary>
    private int maxPageNumber = 3;
    private MyKeyBoardMgr m_keyboardMgr;
    List<SearchVideoItemInfo> searchVideoItemInfo;
    /// <summary>
    /// Parallel to cloneitem: entry i here is the label of history button i there, oldest first.
    /// </summary>
    private List<string> searchhistory = new List<string>();
    private const string searchtag = "SeacrchHistory";
    private List<GameObject> cloneitem = new List<GameObject>();

    private Coroutine inputEnd;

    /// <summary>
    /// Seconds left on the empty-input warning fade; an empty search sets it to 4 and Update counts
    /// it down.
    /// </summary>
    private float timeconut = 0;
    public void OnEnable()
    {
        HttpInterface.GetSearchdateGlgt += OnSearchVideoListCallback;
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackButtonClick;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        BiReportInterface.ReportPageInfo(PageTypeEnum.Search, 0, 0, "搜索", null);
        // PointEvents is added if missing so that clicks on the input field reach OnInputClick.
        PointEvents pointEvents = inputField.GetComponent<PointEvents>();
        if (pointEvents == null)
        {
            pointEvents = inputField.gameObject.AddComponent<PointEvents>();
        }
        pointEvents.OnClickedEvent += OnInputClick;
    }

    // 初始化搜索+历史
    void Start()
    {
        tipimage = inputField.transform.Find("ErrorImage").GetComponent<Image>();
        // The second child is taken as the keyboard; BackButtonClick checks the first child.
        keyboard = transform.GetChild(1).gameObject;



        // Each result button's UICatagoryBtn is wired once to UIMainCenter's detail and
        // special-subject panels, then hidden until results arrive.
        for (int i = 0; i < vidoelistContent.childCount; i++)
        {
            GameObject obj = vidoelistContent.GetChild(i).gameObject;
            vidoelist.Add(obj.GetComponent<Button>());
            //给button添加子物体赋值方法及其他方法
            UICatagoryBtn uICatagory = obj.GetComponentInChildren<UICatagoryBtn>();
            uICatagory.m_videoDetailObj = MonoSingleton<UIMainCenter>.Instance.VideoDetailObj;
            uICatagory.m_morePanelObj = MonoSingleton<UIMainCenter>.Instance.SpecialSubjectObj;
            uICatagory.GoToMorePanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowSpecialSubjectUI;
            uICatagory.GoToVideoDetailPanelDlgt += MonoSingleton<UIMainCenter>.Instance.ShowVideoDetailUI;
            obj.SetActive(false);
        }

        m_keyboardMgr = keyboard.GetComponent<MyKeyBoardMgr>();
        // Subscribes only when the delegate has no handler yet, so it is never added twice.
        if (m_keyboardMgr.MyKeyBoardDisableMgr == null)
        {
            m_keyboardMgr.MyKeyBoardDisableMgr += KeyBoardDiableMgr;
        }

        exitButton.onClick.AddListener(BackButtonClick);
        previouspageButton.GetComponent<Button>().onClick.AddListener(() => { VideoPageBtnClick(-1); });
        nextpageButton.GetComponent<Button>().onClick.AddListener(() => { VideoPageBtnClick(1); });
        delHistoryButton.onClick.AddListener(DeleteHistory);

        // With non-empty text this shows loading, records the history, sends the request and
        // clears the data of the first six buttons; with empty text it starts the warning fade
        // instead.
        searchButton.onClick.AddListener(() =>
        {
            keyboard.SetActive(false);
            delinputButton.onClick.RemoveAllListeners();
            if (!string.IsNullOrEmpty(inputField.text))
            {
                LoadingManager.Instance.LoadingSetActiv(true, 5);
                SaveHistory(inputField.text);
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetSearchVideoListReady(inputField.text);
                for (int i = 0; i < 6; i++)
                {
                    UICatagoryBtn itemNum = vidoelist[i].gameObject.GetComponentInChildren<UICatagoryBtn>();
                    itemNum.ContentsData = null;
                }
                m_keyboardMgr.Clear();
            }
            else
            {
                // The warning image becomes fully opaque here, and Update fades it out over
                // timeconut seconds.
                tipimage.color = new Color(1, 0.003921569f, 0.003921569f, 1);
                timeconut = 4;
            }

        });

        InitHistoryList();

    }
    private void OnInputClick(GameObject obj)
    {
        if (inputField.gameObject == obj)
        {
            keyboard.SetActive(true);
            m_keyboardMgr.InputText = inputField.text;
            delinputButton.onClick.AddListener(m_keyboardMgr.Clear);
        }
    }

    #region 历史搜索存储
    /// <summary>
    /// 初始化历史记录
    /// </summary>
    private void InitHistoryList()
    {
        string get = PlayerPrefs.GetString(searchtag);
        // The saved string "aшbш" splits into "a", "b" and "". Empty pieces are skipped, and each
        // other piece goes through SaveHistory, which rebuilds its button in the stored order.
        string[] s = get.Split('ш');
        //根据长度生成预设点击方法赋值
        for (int i = 0; i < s.Length; i++)
        {
            Debug.Log(s[i]);
            if (!string.IsNullOrEmpty(s[i]))
            {
                SaveHistory(s[i]);
            }
        }
    }
    /// <summary>
    /// 储存历史搜索记录
    /// </summary>
    /// <param name="str">字符</param>
    private void SaveHistory(string str)
    {
        Debug.Log(" 存 历史：" + str);
        int id = -1;
        //交换顺位  去重
        id = searchhistory.IndexOf(str);
        if (id != -1)
        {
            searchhistory.Remove(str);
            Destroy(cloneitem[id]);
            cloneitem.RemoveAt(id);
        }

        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Searchhistoryitem"), historyContent);
        obj.name = str;
        obj.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = str;
        // The click reads the label text. In GVR mode outside VR it fills the input field and
        // fires the field's click to open the keyboard; otherwise it hands the text to the
        // keyboard manager's Init.
        obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            string texthistory = obj.transform.Find("Text").GetComponent<TextMeshProUGUI>().text;
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && !(MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode))
            {
                inputField.text = texthistory;
                inputField.gameObject.GetComponent<PointEvents>().OnClickedEvent(inputField.gameObject);
            }
            else
            {
                m_keyboardMgr.Init(false, texthistory);
            }
        });
        searchhistory.Add(str);

        // str was just appended, so this index is the last one and the Insert appends obj, keeping
        // both lists aligned. Example: history [a, b], search a → [b, a], id 1, and b's button
        // stays at 0.
        id = searchhistory.IndexOf(str);
        Debug.Log(" 下标：" + id);
        cloneitem.Insert(id, obj);
        id = cloneitem.IndexOf(obj);
        Debug.Log(" 下标：" + id);
        StartCoroutine(SetScrllorvalue());
    }

    // 设置滚动条位置
    IEnumerator SetScrllorvalue()
    {
        // Waits 0.2 s, then moves the scrollbar to value 1.
        yield return new WaitForSeconds(0.2f);
        m_scrollBar.value = 1;
    }

    /// <summary>
    /// 清理历史搜索记录
    /// </summary>
    void DeleteHistory()
    {
        searchhistory.Clear();
        foreach (var item in cloneitem)
        {
            Destroy(item);
        }
        cloneitem.Clear();
        // The key is removed here, and OnDisable writes nothing for an empty history, so the
        // removal lasts.
        PlayerPrefs.DeleteKey(searchtag);
    }
    #endregion


    void Update()
    {
        if (timeconut > 0)
        {
            timeconut -= Time.deltaTime;
            // Alpha is ceil(timeconut*60)/255: at 4 s it is 240/255, at 1 s it is 60/255, and it
            // reaches 0 as the timer runs out.
            tipimage.color = new Color(1, 0.003921569f, 0.003921569f, Mathf.CeilToInt(timeconut * 60) / 255f);
        }
    }

    void LateUpdate()
    {
        // While the keyboard is active, its InputStr is copied into the field every frame.
        if (m_keyboardMgr && keyboard != null && m_keyboardMgr.gameObject.activeSelf)
        {
            inputField.text = m_keyboardMgr.InputStr;
        }
    }
    /// <summary>
    /// Every 1.5 s this reselects the field and moves the caret to the end, looping until the
    /// coroutine is stopped.
    /// </summary>
    IEnumerator InputEnd()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.5f);
            inputField.Select();
            inputField.MoveTextEnd(true);
        }
    }
    private void OnSearchVideoListCallback(SearchData data)
    {
        LoadingManager.Instance.LoadingSetActiv(false);
        // Page 0 together with VideoPageBtnClick(0) shows the first page.
        page = 0;
        Debug.Log("-------------搜索回调");
        // With no results, the message box shows unless it is already up, the results are cleared
        // and one page is set, so every button is hidden and the label reads 1/1.
        if (data.data == null || data.data.Count == 0)
        {
            if (!MessageBox.Instance.CheckBoxObj("暂无相关内容"))
            {
                MessageBox.Instance.ShowNoBtnBox("暂无相关内容", Color.white, 3);
            }
            searchVideoItemInfo = null;
            maxPageNumber = 1;
            VideoPageBtnClick(0);
            return;
        }
        searchVideoItemInfo = data.data;
        // Example: 13 results → ceil(2.17) = 3 pages.
        maxPageNumber = (int)System.Math.Ceiling(searchVideoItemInfo.Count / 6f);
        VideoPageBtnClick(0);
    }

    /// <summary>
    /// 点击切换视频列表信息
    /// </summary>
    /// <param name="num">页码</param>
    public void VideoPageBtnClick(int num)
    {
        // Paging wraps both ways: with 3 pages, page 2 + 1 goes to 0 and page 0 − 1 goes to 2.
        page += num;
        if (page >= maxPageNumber)
        {
            page = 0;
        }
        else if (page < 0)
        {
            page = maxPageNumber - 1;
        }

        for (int i = 0; i < vidoelist.Count; i++)
        {
            Debug.Log("  生成----");
            var vidoebtn = vidoelist[i];
            UICatagoryBtn itemNum = vidoelist[i].gameObject.GetComponentInChildren<UICatagoryBtn>();
            // Button i on page p shows result i + p*6; for example, button 2 on page 1 shows
            // result 8. The result's fields are copied into an EPGCatagoryContentsData, with sort
            // and status turned into strings.
            if (searchVideoItemInfo != null && i + page * 6 < searchVideoItemInfo.Count)
            {
                vidoebtn.gameObject.SetActive(true);
                //给button添加子物体赋值方法及其他方法
                SearchVideoItemInfo item = searchVideoItemInfo[i + page * 6];
                EPGCatagoryContentsData contentsData = new EPGCatagoryContentsData();
                contentsData.contentName = item.contentName;
                contentsData.contentNumber = item.contentNumber;
                contentsData.category = item.category;
                contentsData.columnId = item.columnId;
                contentsData.contentType = item.contentType;
                contentsData.cornerInfo = item.cornerInfo;
                contentsData.duration = item.duration;
                contentsData.id = item.id;
                contentsData.posterDetailPath = item.posterDetailPath;
                contentsData.posterHomePath = item.posterHomePath;
                contentsData.posterListPath = item.posterListPath;
                contentsData.updateTime = item.updateTime;
                contentsData.brief = item.brief;
                contentsData.sort = item.sort.ToString();
                contentsData.status = item.status.ToString();
                itemNum.ContentsData = contentsData;
            }
            else
            {
                vidoebtn.gameObject.SetActive(false);
            }
            // The label is one-based, for example "2/3".
            pageNumberText.text = (page + 1).ToString() + "/" + maxPageNumber.ToString();
        }
        BiReportInterface.ReportPageInfo(PageTypeEnum.Search, 0, page, "搜索", null);
    }

    // 触摸板滑动
    private void TouchpadSwipeUp()
    {
        // Scrolls only when there are more than 8 history items; each step is 8/childCount, so 16
        // items move the bar by 0.5.
        if (historyContent.childCount > 8)
        {
            m_scrollBar.value += 1f / (historyContent.childCount / 8f);
        }
    }

    private void TouchpadSwipeDown()
    {
        if (historyContent.transform.childCount > 8)
        {
            m_scrollBar.value -= 1f / (historyContent.transform.childCount / 8f);
        }
    }

    private void BackButtonClick()
    {
        // The panel closes and the main UI returns only while the first child is active.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            MonoSingleton<UIMainCenter>.Instance.ShowMainUI();
        }
    }
    private void OnDisable()
    {
        LoadingManager.Instance.LoadingSetActiv(false, 5);
        HttpInterface.GetSearchdateGlgt -= OnSearchVideoListCallback;
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackButtonClick;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
        // temp starts as null and stays null when the history is empty, so nothing is saved. [a,
        // b] gives "aшbш", the format InitHistoryList splits.
        string temp = null;
        foreach (string s in searchhistory)
        {
            temp += s + "ш";
        }
        Debug.Log(" 存入历史 ：" + temp);
        if (!string.IsNullOrEmpty(temp))
        {
            PlayerPrefs.SetString(searchtag, temp);
        }
    }

    /// <summary>
    /// Handler for the keyboard's disable delegate; it copies the final keyboard text into the
    /// field.
    /// </summary>
    private void KeyBoardDiableMgr(string inputStr)
    {
        inputField.text = inputStr;
    }
}
