/*
 * Drives a category browsing screen in Unity. Start picks the category node tagged "category04" as
 * the top level and wires the paging buttons. The first Update builds a left list of toggles from
 * that node's children, and selecting one loads its children into a row of top toggles, six per
 * page. Update then polls GetContents every frame, which fetches each of those children's contents
 * one request at a time through the shared HttpInterface and caches them by columnId. Once every
 * child is handled, UpdateL2Menu draws the top row and the middle grid shows eight contents per
 * page. A coroutine rotates the left and right lists from Global data every eight seconds, and
 * most navigation steps report through BiReportInterface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile;
using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILocal : MonoBehaviour
{
  /// <summary>
  /// Filled from Global.allViewContentsData and rotated by TimeOutCoroutine; rightBotton is filled
  /// the same way from Global.youLikeContentsData.
  /// </summary>
  public UICatagoryBtn[] leftBotton;
  /// <summary>
  /// Shows one page, eight items, of the cached contents of the column currently selected in the
  /// top row.
  /// </summary>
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
  /// Zero-based page of the middle grid; the maximum is derived from the cached item count at eight
  /// per page.
  /// </summary>
  private int m_middleCatagoryPage;
  private int m_maxMiddleCatagoryPage;
  private EPGCatagoryDataNote epgCatagoryDataNoteL1;
  private EPGCatagoryDataNote epgCatagoryDataNoteL2;
  private List<Toggle> m_toggle = new List<Toggle>();
  /// <summary>
  /// Cache of fetched contents keyed by child columnId. Nothing in this class clears it, so entries
  /// survive switching to another left-list category, and GetContents skips columns that are
  /// already cached.
  /// </summary>
  private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
  private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
  /// <summary>
  /// Set once a contents request has been issued and cleared when its result is collected;
  /// GetContents only reads the shared result list while it is true, so it doesn't take a result
  /// requested by someone else.
  /// </summary>
  private bool m_isGetContentStart;
  private bool isGetContentsDone;
  /// <summary>
  /// Index into epgCatagoryDataNoteL2.child of the next column to fetch.
  /// </summary>
  private int getContentsCnt;
  private int m_l2MenuPage;
  private int m_maxL2MenuPage;
  /// <summary>
  /// UpdateL2Menu indexes m_topToggle[0..5] with this, so the top toggle group needs at least this
  /// many active toggles at Start.
  /// </summary>
  private int m_itemNumInL2MenuPage = 6;
  private Toggle[] m_topToggle;
  /// <summary>
  /// Column id shown in the middle grid; it stays zero until something has been shown, and OnEnable
  /// uses that to skip reporting on the first enable.
  /// </summary>
  private int m_currentL2Column;
  private Coroutine VideoRollCoroutine;
  private int m_allViewRollIndex;
  private int m_youLikeRollIndex;
  /// <summary>
  /// Makes the left list build only once. GetL2CatagoryList also checks it: the first-category call
  /// made during building reports FirstPage, while later selections report List.
  /// </summary>
  private bool m_hasGetCatagoryList;

  private void Start()
  {
    // If several nodes carry the tag, the last one in the list wins.
    for (int index = 0; index < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; ++index)
    {
      if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[index].columnTag == "category04")
      {
        this.epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[index];
        BiReportInterface.SetVideoPlayInfoData("firstColumn", this.epgCatagoryDataNoteL1.columnId.ToString());
      }
    }
    this.getContentsCnt = 0;
    // The top arrows page the six-per-page toggle row with clamping; the middle arrows page the
    // grid with wrap-around.
    this.m_topToggleBtn[0].onClick.AddListener((() =>
    {
      this.SwitchL2Menu(-1);
    }));
    this.m_topToggleBtn[1].onClick.AddListener((() =>
    {
      this.SwitchL2Menu(1);
    }));
    this.m_middleCatagoryBtn[0].onClick.AddListener((() =>
    {
      this.SwithMiddleCatagoryPage(-1);
    }));
    this.m_middleCatagoryBtn[1].onClick.AddListener((() =>
    {
      this.SwithMiddleCatagoryPage(1);
    }));
    // By default GetComponentsInChildren returns only toggles that are active now, in hierarchy
    // order; slot i on a page maps to m_topToggle[i].
    this.m_topToggle = this.m_topToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
    // Clears placeholder children so the toggles built by GetL1CatagoryList are the only items in
    // the left list.
    this.InitLeftScrollView();
    this.m_catagoryTitleTxt[0].text = epgCatagoryDataNoteL1.name;
    this.InitAllCatagoryBtn();
  }

  private void OnEnable()
  {
    if (MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.IsSwitchMenu())
      this.m_scrollBar.value = 1f;
    // Started on every enable and stopped in OnDisable, so only one rotation loop runs at a time.
    VideoRollCoroutine = StartCoroutine(TimeOutCoroutine());
    // Drops any request left pending from before the disable; the next GetContents then issues a
    // fresh request for the current index instead of waiting to collect one.
    this.m_isGetContentStart = false;
    AndroidInterface.ReconnectNetworkDlgt += ReconnectNetworkInit;
    MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
    MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
    UpdateLeftRightBtnUI();

    // Runs only when a column was shown earlier, so returning to the page re-reports the column
    // that is still selected.
    if (m_currentL2Column != 0)
    {
      BiReportInterface.SetVideoPlayInfoData("firstColumn", epgCatagoryDataNoteL1.columnId.ToString());
      BiReportInterface.SetVideoPlayInfoData("secondColumn", epgCatagoryDataNoteL2.columnId.ToString());
      BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
      BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, m_currentL2Column, m_middleCatagoryPage,epgCatagoryDataNoteL1.name,epgCatagoryDataNoteL1.columnTag,null);
    }
  }

  /// <summary>
  /// Runs every frame from Update and advances at most one request per call. It first skips columns
  /// already cached. It then collects the finished result, if this component started it. Last, it
  /// requests the next column. For example, with three uncached children: frame A requests child 0;
  /// a later frame with the post done stores child 0, moves to 1 and requests child 1 in the same
  /// call. After child 2 is stored the count reaches 3, UpdateL2Menu runs and no further request is
  /// made.
  /// </summary>
  private void GetContents()
  {
    // The non-empty child check keeps child[getContentsCnt] valid below, and waiting while
    // IsPosting keeps a single request in flight.
    if (this.isGetContentsDone || this.epgCatagoryDataNoteL2.child.Length <= 0 || MonoSingleton<HttpInterface>.Instance.IsPosting)
      return;

    // Skipping cached columns lets a revisited category, or a reconnect that resets the counter,
    // draw without fetching again.
    while (this.epgCatagoryContentsDataDict.ContainsKey(this.epgCatagoryDataNoteL2.child[this.getContentsCnt].columnId))
    {
      this.getContentsCnt++;
      if (this.getContentsCnt >= this.epgCatagoryDataNoteL2.child.Length)
      {
        this.isGetContentsDone = true;
        this.UpdateL2Menu(this.m_l2MenuPage);
        return;
      }
    }
    
    if (MonoSingleton<HttpInterface>.Instance.IsPostDone && this.m_isGetContentStart)
    {
      // An empty result leaves the column out of the cache, but the counter still advances;
      // selecting that column later clears the grid and leaves the page text as it was.
      if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
      {
        // The shared list is copied because it is cleared just below and reused by the next
        // request.
        List<EPGCatagoryContentsData> list = new List<EPGCatagoryContentsData>((IEnumerable<EPGCatagoryContentsData>) MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());
        Debug.Log((object) ("三级 : " + epgCatagoryDataNoteL2.child[getContentsCnt].name));
        // Dictionary.Add throws on a duplicate key, hence the check.
        if (!this.epgCatagoryContentsDataDict.ContainsKey(this.epgCatagoryDataNoteL2.child[this.getContentsCnt].columnId))
        {
          epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, list);
          m_epgCatagoryNameDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, epgCatagoryDataNoteL2.child[getContentsCnt].columnName);
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
      }

      this.m_isGetContentStart = false;
      this.getContentsCnt++;
      if (this.getContentsCnt >= this.epgCatagoryDataNoteL2.child.Length)
      {
        this.isGetContentsDone = true;
        this.UpdateL2Menu(this.m_l2MenuPage);
      }
    }
    if (this.getContentsCnt >= this.epgCatagoryDataNoteL2.child.Length)
      return;
    Debug.Log((object) ("哪个脚本请求得：" + name));
    this.m_isGetContentStart = true;
    MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(this.epgCatagoryDataNoteL2.child[this.getContentsCnt].columnId, 1, 10000);
  }

  /// <summary>
  /// Update calls this every frame, but the body runs only until m_hasGetCatagoryList is set. For
  /// each child it instantiates the LocalItemToggle prefab under the left content, adds it to that
  /// content's ToggleGroup, sets the label and loads the poster icon asynchronously.
  /// </summary>
  private void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
  {
    if (!m_hasGetCatagoryList)
    {

      Debug.Log(("二级个数" + Catagory.child.Length));
      for (int i = 0; i < Catagory.child.Length; i++)
      {
        Debug.Log("二级:" + Catagory.child[i].name);
        GameObject toggleItem = Resources.Load<GameObject>("Prefabs/LocalItemToggle");
        ToggleGroup toggleGroup = this.transform.Find("LeftScroll View").Find("Viewport").Find("Content").GetComponent<ToggleGroup>();
        var toggleInstance = GameObject.Instantiate(toggleItem, this.transform.Find("LeftScroll View").Find("Viewport").Find("Content").transform);
        var catagoryText = toggleInstance.transform.Find("Label").GetComponent<TextMeshProUGUI>();
        catagoryText.text = Catagory.child[i].name;
        var toggle = toggleInstance.GetComponent<Toggle>();
        m_toggle.Add(toggle);
        toggle.group = toggleGroup;
        var toggleIcon = toggleInstance.transform.Find("Background/Icon").GetComponent<Image>();
        int tempi = i;
        // The icon is assigned whenever the texture arrives; a null texture leaves the prefab's
        // sprite unchanged.
        PhpShell.Instance.GetTexture(Catagory.child[tempi].posterPath, (Action<Texture2D>)((data) =>
        {
          if (data != null)
          {
            toggleIcon.sprite = Sprite.Create(data, new Rect(0, 0, data.width, data.height), Vector2.zero);
          }
        }), Catagory.child[tempi].id);
        // The first toggle is switched on before its listener is attached, so the listener doesn't
        // fire and GetL2CatagoryList is called directly.
        if (i == 0)
        {
          toggle.isOn = true;
          GetL2CatagoryList(Catagory.child[0].columnId);
        }
        else
          toggle.isOn = false;
        toggle.onValueChanged.RemoveAllListeners();
        // A per-iteration copy, so each listener loads its own child rather than the last one.
        int menuId = Catagory.child[i].columnId;
        toggle.onValueChanged.AddListener((UnityAction<bool>)((bool bol) =>
        {
          if (bol)
          {
            GetL2CatagoryList(menuId);
          }
        }));
        m_scrollBar.value = 0;
      }
      // Whatever the loop did to the scrollbar, it ends at 1 once the list is built.
      m_scrollBar.value = 1;
    }
    m_hasGetCatagoryList = true;
  }

  /// <summary>
  /// Selects the child of the top-level node with this columnId, the last match if repeated, and
  /// resets the fetch state so that the following Update frames fetch its children. Page count
  /// example: 14 children at 6 per page gives ceil(2.33) = 3 pages.
  /// </summary>
  private void GetL2CatagoryList(int columnId)
  {
    this.getContentsCnt = 0;
    for (int i = 0; i < epgCatagoryDataNoteL1.child.Length; i++)
    {
      if (epgCatagoryDataNoteL1.child[i].columnId == columnId)
      {
        epgCatagoryDataNoteL2 = epgCatagoryDataNoteL1.child[i];
      }
    }

    Debug.Log("epgCatagoryDataNote:" + epgCatagoryDataNoteL2.child.Length);

    this.m_l2MenuPage = 0;
    this.m_maxL2MenuPage = (int)Math.Ceiling((this.epgCatagoryDataNoteL2.child.Length / (float)this.m_itemNumInL2MenuPage));
    BiReportInterface.SetVideoPlayInfoData("secondColumn", columnId.ToString());
    // The index is always 0 here, since m_l2MenuPage was just reset, so the first child is
    // reported.
    if (this.epgCatagoryDataNoteL2.child.Length > 0 && m_hasGetCatagoryList)
    {
      BiReportInterface.ReportPageInfo(PageTypeEnum.List, this.epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnId, this.m_middleCatagoryPage, this.epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].name,this.epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnTag);
    }
    else if (this.epgCatagoryDataNoteL2.child.Length > 0)
    {
      BiReportInterface.ReportPageInfo(PageTypeEnum.FirstPage, this.epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnId, this.m_middleCatagoryPage, this.epgCatagoryDataNoteL1.name,this.epgCatagoryDataNoteL1.columnTag);
    }
    // Restarts GetContents; cached columns are skipped, and when all are cached the top row is
    // redrawn at page 0.
    this.isGetContentsDone = false;
    this.m_isGetContentStart = false;
  }

  /// <summary>
  /// Left buttons are activated and filled; right buttons are only filled. Buttons beyond the data
  /// count keep their previous state.
  /// </summary>
  private void UpdateLeftRightBtnUI()
  {
    m_catagoryTitleTxt[1].text = Global.s_allViewName;
    m_catagoryTitleTxt[2].text = Global.s_youLikeName;
    //update left btn ui
    if (Global.allViewContentsData != null && leftBotton != null)
    {
      for (int i = 0; i < Global.allViewContentsData.Count; i++)
      {
        if (i < leftBotton.Length)
        {
          leftBotton[i].gameObject.SetActive(true);
          leftBotton[i].ContentsData = Global.allViewContentsData[i];
        }
      }
    }
    //update right btn ui
    if (Global.youLikeContentsData != null && rightBotton != null)
    {
      for (int i = 0; i < Global.youLikeContentsData.Count; i++)
      {
        if (i < rightBotton.Length)
        {
          rightBotton[i].ContentsData = Global.youLikeContentsData[i];
        }
      }
    }
  }

  /// <summary>
  /// Clears every middle button first, so a column missing from the cache shows an empty grid.
  /// Example: 19 items gives ceil(2.375) = 3 pages, text "1/3" for page 0. Page 2 then shows items
  /// 16 to 18, and the remaining buttons are set to null.
  /// </summary>
  private void UpdateMiddleCatagoryBtnUI(int columnId, int page)
  {
    this.m_middleCatagoryPage = page;
    this.m_currentL2Column = columnId;
    for (int index2 = 0; index2 < this.middleBotton.Length; ++index2)
    {
      this.middleBotton[index2].ContentsData = null;
    }
    List<EPGCatagoryContentsData> epgCatagoryContentsDataList = new List<EPGCatagoryContentsData>();
    if (!this.epgCatagoryContentsDataDict.TryGetValue(columnId, out epgCatagoryContentsDataList))
      return;

    this.m_maxMiddleCatagoryPage = (int)Math.Ceiling((double)(epgCatagoryContentsDataList.Count / 8f));
    this.pageNumberText.text = (page + 1).ToString() + "/" + this.m_maxMiddleCatagoryPage.ToString();

    for (int index2 = 0; index2 < this.middleBotton.Length; ++index2)
    {
      if (page * 8 + index2 < epgCatagoryContentsDataList.Count)
      {
        this.middleBotton[index2].ContentsData = epgCatagoryContentsDataList[page * 8 + index2];
      }
      else
      {
        this.middleBotton[index2].ContentsData = null;
      }
    }
  }

  /// <summary>
  /// Wraps at both ends: with three pages, stepping forward from page 2 goes to 0 and stepping back
  /// from 0 goes to 2.
  /// </summary>
  private void SwithMiddleCatagoryPage(int value)
  {
    this.m_middleCatagoryPage += value;
    if (this.m_middleCatagoryPage < 0)
      this.m_middleCatagoryPage = this.m_maxMiddleCatagoryPage - 1;
    else if (this.m_middleCatagoryPage >= this.m_maxMiddleCatagoryPage)
      this.m_middleCatagoryPage = 0;

    this.UpdateMiddleCatagoryBtnUI(this.m_currentL2Column, this.m_middleCatagoryPage);
    BiReportInterface.SetVideoPlayInfoData("thirdColumn", m_currentL2Column.ToString());
    string catagoryName = string.Empty;
    string tagName = string.Empty;
    // Looks up the shown column's name and tag for the report; both stay empty if it isn't among
    // the current children.
    for (int i = 0; i < epgCatagoryDataNoteL2.child.Length; i++)
    {
      if (epgCatagoryDataNoteL2.child[i].columnId == m_currentL2Column)
      {
        catagoryName = epgCatagoryDataNoteL2.child[i].name;
        tagName = epgCatagoryDataNoteL2.child[i].columnTag;
      }
    }

    BiReportInterface.ReportPageInfo(PageTypeEnum.List, m_currentL2Column, m_middleCatagoryPage,catagoryName,tagName);
  }

  /// <summary>
  /// Returns early when the page starts past the last child. Arrow visibility: the first page hides
  /// back, the last page hides forward, and pages in between show both. With a single page both
  /// arrows end up hidden, because page 0 is also the last page.
  /// </summary>
  private void UpdateL2Menu(int page)
  {
    if (this.epgCatagoryDataNoteL2.child.Length <= page * this.m_itemNumInL2MenuPage)
      return;
    if (page <= 0)
    {
      this.m_topToggleBtn[0].gameObject.SetActive(false);
      if ((double)this.m_maxL2MenuPage > 1)
        this.m_topToggleBtn[1].gameObject.SetActive(true);
    }
    if (page >= (double)this.m_maxL2MenuPage - 1)
    {
      if ((double)this.m_maxL2MenuPage > 1)
        this.m_topToggleBtn[0].gameObject.SetActive(true);
      this.m_topToggleBtn[1].gameObject.SetActive(false);
    }
    if (page > 0 && page < (double)this.m_maxL2MenuPage - 1)
    {
      this.m_topToggleBtn[0].gameObject.SetActive(true);
      this.m_topToggleBtn[1].gameObject.SetActive(true);
    }

    for (int i = 0; i < this.m_itemNumInL2MenuPage; ++i)
    {
      if (this.m_itemNumInL2MenuPage * page + i < this.epgCatagoryDataNoteL2.child.Length)
      {
        this.m_topToggle[i].gameObject.SetActive(true);
        TextMeshProUGUI textMesh = this.m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
        textMesh.text = this.epgCatagoryDataNoteL2.child[this.m_itemNumInL2MenuPage * page + i].name;
        // Old listeners are removed before isOn is set, so turning slot 0 on doesn't run a handler
        // bound to another page; the grid is updated directly instead.
        this.m_topToggle[i].onValueChanged.RemoveAllListeners();
        if (i == 0)
        {
          this.m_topToggle[i].isOn = true;
          this.UpdateMiddleCatagoryBtnUI(this.epgCatagoryDataNoteL2.child[this.m_itemNumInL2MenuPage * page + i].columnId, 0);
        }
        else
          this.m_topToggle[i].isOn = false;
        // Copied per slot so each handler reads its own child, e.g. slot 2 on page 1 uses child 8.
        int index = this.m_itemNumInL2MenuPage * page + i;
        this.m_topToggle[i].onValueChanged.RemoveAllListeners();
        this.m_topToggle[i].onValueChanged.AddListener((UnityAction<bool>) (bol =>
       {
         if (!bol)
           return;
         this.UpdateMiddleCatagoryBtnUI(this.epgCatagoryDataNoteL2.child[index].columnId, 0);
         BiReportInterface.SetVideoPlayInfoData("thirdColumn", this.epgCatagoryDataNoteL2.child[index].columnId.ToString());
         BiReportInterface.ReportPageInfo(PageTypeEnum.List, this.epgCatagoryDataNoteL2.child[index].columnId, 0, this.epgCatagoryDataNoteL2.child[index].name, this.epgCatagoryDataNoteL2.child[index].columnTag);
       }));
      }
      else
        this.m_topToggle[i].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Clamps rather than wraps, unlike the middle grid. It then reports the first column of the new
  /// page: with 14 children, page 2 reports child 12.
  /// </summary>
  private void SwitchL2Menu(int value)
  {
    this.m_l2MenuPage += value;
    if (this.m_l2MenuPage < 0)
      this.m_l2MenuPage = 0;
    else if ((double)this.m_l2MenuPage > (double)this.m_maxL2MenuPage - 1.0)
      this.m_l2MenuPage = this.m_maxL2MenuPage - 1;
    this.UpdateL2Menu(this.m_l2MenuPage);
    BiReportInterface.SetVideoPlayInfoData("thirdColumn", epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnId.ToString());
    BiReportInterface.ReportPageInfo(PageTypeEnum.List, epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnId, m_middleCatagoryPage,epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].name,epgCatagoryDataNoteL2.child[this.m_l2MenuPage * this.m_itemNumInL2MenuPage].columnTag);
  }

  /// <summary>
  /// After a 0.1 s delay, switches the first left toggle on and the others off, skipping toggles
  /// that have been destroyed. Turning the first one on runs its listener, which loads that
  /// category.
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

  private void Update()
  {
    GetL1CatagoryList(epgCatagoryDataNoteL1);
    this.GetContents();
  }

  private void Init()
  {
    // Started by name, so it can also be stopped by name with StopCoroutine.
    base.StartCoroutine("InitLeftToggleBtn");
  }

  /// <summary>
  /// Runs on network reconnect and restarts fetching from the first child; the cache makes it
  /// request only the columns still missing.
  /// </summary>
  private void ReconnectNetworkInit()
  {
    this.isGetContentsDone = false;
    this.getContentsCnt = 0;
    this.m_isGetContentStart = false;
  }

  /// <summary>
  /// Undoes exactly the subscriptions made in OnEnable, so re-enabling doesn't add the handlers
  /// twice.
  /// </summary>
  private void OnDisable()
  {
    if (VideoRollCoroutine != null)
      StopCoroutine(VideoRollCoroutine);
    MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
    MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
    AndroidInterface.ReconnectNetworkDlgt -= ReconnectNetworkInit;
  }

  IEnumerator TimeOutCoroutine()
  {
    while (true)
    {
      yield return new WaitForSeconds(8);

      // Rotation only happens while the active scene's name contains "Main".
      if (SceneManager.GetActiveScene().name.Contains("Main"))
      {
        Debug.Log(gameObject + "  猜你喜欢  滚动回调");
        m_allViewRollIndex = VideoRoll(m_allViewRollIndex, leftBotton, Global.allViewContentsData);
        m_youLikeRollIndex = VideoRoll(m_youLikeRollIndex, rightBotton, Global.youLikeContentsData);
      }
    }
  }

  /// <summary>
  /// Moves the offset forward by one and fills the buttons from it, wrapping with modulo; null or
  /// empty data leaves the offset and the buttons unchanged. Example: five items, offset 1 to 2,
  /// four buttons show items 2, 3, 4, 0.
  /// </summary>
  int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
  {
    if (data==null||data.Count==0)
    {
      return currentIndex;
    }

    // Works on a snapshot copy of the data list.
    List<EPGCatagoryContentsData> list = new List<EPGCatagoryContentsData>((IEnumerable<EPGCatagoryContentsData>)data.ToArray());
    currentIndex += 1;
    if (currentIndex > list.Count)
    {
      currentIndex = 0;
    }

    for (int i = 0; i < itemlist.Length; i++)
    {
      var itemIndex= (currentIndex + i) % list.Count;
      if (itemIndex < list.Count)
      {
        itemlist[i].ContentsData = list[itemIndex];
      }
    }
    return currentIndex;
  }

  #region 列表
  /// <summary>
  /// Unity defers Destroy to the end of the frame, so childCount still includes these children
  /// until then.
  /// </summary>
  void InitLeftScrollView()
  {
    for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount; i++)
    {
      Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
    }
  }

  /// <summary>
  /// Each swipe moves the scrollbar by 7 / childCount, e.g. 0.5 with 14 toggles; lists of three or
  /// fewer items don't scroll.
  /// </summary>
  void TouchpadSwipeUp()
  {
    if (m_leftScrollViewContentObj.transform.childCount > 3)
    {
      m_scrollBar.value += 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
    }
  }

  void TouchpadSwipeDown()
  {
    if (m_leftScrollViewContentObj.transform.childCount > 3)
    {
      m_scrollBar.value -= 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
    }
  }
  #endregion

  #region 按钮组件赋值
  /// <summary>
  /// Called once from Start. It points every left, right and middle button at the UIMainCenter
  /// detail and special-subject panels and subscribes to their open handlers.
  /// </summary>
  void InitAllCatagoryBtn()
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
  #endregion 
}
