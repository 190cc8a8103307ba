/*
 * Drives a two-level category browser panel. Each frame, Update builds the left list of
 * second-level toggles from the node that OnEnable found. It then fetches the contents of each
 * child of the selected node, one HTTP request per frame cycle, and caches each result by column
 * id. When fetching finishes, the top toggle row shows up to six children per page, and the middle
 * buttons show six content items per page for the selected child. SetParentCatagoryColumnId must
 * run before the panel is enabled so that OnEnable can locate the parent node.
 */
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PriteTo.StanderMobile.AndroidInterface;
using DG.Tweening;

public class UIPanoramSndCatagory : MonoBehaviour
{
    public UICatagoryBtn[] middleBotton;
    public TextMeshProUGUI pageNumberText;
    public GameObject m_leftScrollViewContentObj;
    public Scrollbar m_scrollBar;
    public ToggleGroup m_topToggleGroup;
    public Button[] m_middleCatagoryBtn;
    public Button[] m_topToggleBtn;
    public Text[] m_catagoryTitleTxt;
    public Button m_returnButton;
    public GameObject m_firstCatagoryObj;

    /// <summary>
    /// True while a request that this panel issued is pending; GetContents reads the shared result
    /// list only when this is set.
    /// </summary>
    private bool m_isGetContentStart;
    private bool isGetContentsDone;
    /// <summary>
    /// Index into epgCatagoryDataNoteL2.child of the next child whose contents are to be fetched.
    /// </summary>
    private int getContentsCnt;

    private int m_middleCatagoryPage;
    private int m_maxMiddleCatagoryPage;

    private Toggle[] m_topToggle;
    private int m_currentL2Column;
    private int m_l2MenuPage;
    private int m_maxL2MenuPage;
    /// <summary>
    /// Content lists keyed by child column id; entries are only added, so children fetched earlier
    /// are skipped when their node is selected again.
    /// </summary>
    private Dictionary<int, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    private Dictionary<int, string> m_epgCatagoryNameDict = new Dictionary<int, string>();
    private EPGCatagoryDataNote epgCatagoryDataNoteL1;
    private EPGCatagoryDataNote epgCatagoryDataNoteL2;
    /// <summary>
    /// Number of top toggles per L2 page; the middle buttons page by a separate literal 6.
    /// </summary>
    private int m_itemNumInL2MenuPage = 6;
    private Coroutine VideoRollCoroutine;
    private int m_allViewRollIndex;
    private int m_youLikeRollIndex;
    private bool m_hasGetCatagoryList;
    private List<Toggle> m_toggle = new List<Toggle>();
    /// <summary>
    /// Set through SetParentCatagoryColumnId and matched against the children of the global node in
    /// OnEnable.
    /// </summary>
    private int m_parentColumnId;

    private void Start()
    {
        m_topToggleBtn[0].onClick.AddListener(() =>
        {
            this.SwitchL2Menu(-1);
        });
        m_topToggleBtn[1].onClick.AddListener(() =>
        {
            this.SwitchL2Menu(1);
        });

        m_middleCatagoryBtn[0].onClick.AddListener(() =>
        {
            this.SwithMiddleCatagoryPage(-1);
        });
        m_middleCatagoryBtn[1].onClick.AddListener(() =>
        {
            this.SwithMiddleCatagoryPage(1);
        });

        m_returnButton.onClick.AddListener(() =>
        {
            this.ReturnButtonOnClick();
        });

        // UpdateL2Menu indexes this array up to m_itemNumInL2MenuPage, so the toggle group needs
        // at least that many Toggle children.
        m_topToggle = m_topToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
        getContentsCnt = 0;
        InitLeftScrollView();
    }

    private void OnEnable()
    {
        SDKGlobalManager.Instance.TouchpadSwipeUpEvent += this.TouchpadSwipeUp;
        SDKGlobalManager.Instance.TouchpadSwipeDownEvent += this.TouchpadSwipeDown;
        SDKGlobalManager.Instance.BackSingleClickEvent += this.ReturnButtonOnClick;
        // Puts the left list's scrollbar back at value 1 each time the panel is shown.
        m_scrollBar.value = 1f;
        AndroidInterface.ReconnectNetworkDlgt += this.ReconnectNetworkInit;
        // Searches the global category list for nodes tagged "qjtv4" and takes the child whose
        // columnId equals m_parentColumnId; the last match wins, and if nothing matches, the
        // previous L1 node stays.
        for (int i = 0; i < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count; i++)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].columnTag == "qjtv4")
            {
                for (int j = 0; j < MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].child.Length; j++)
                {
                    if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].child[j].columnId == m_parentColumnId)
                    {
                        this.epgCatagoryDataNoteL1 = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList[i].child[j];

                    }
                }
            }
        }
    }

    /// <summary>
    /// Called every frame from Update and advances at most one request per call. It skips cached
    /// children, stores a finished reply under the current child's id, and then issues the request
    /// for the next child.
    /// </summary>
    private void GetContents()
    {
        if (this.isGetContentsDone)
        {
            return;
        }

        if (this.epgCatagoryDataNoteL2 == null || this.epgCatagoryDataNoteL2.child.Length <= 0)
        {
            return;
        }

        // Waits while the shared HTTP interface is busy, so this panel never starts a request on
        // top of another.
        if (MonoSingleton<HttpInterface>.Instance.IsPosting)
        {
            return;
        }

        // Skips children already cached. For example, with three children and the first two
        // cached, the counter goes 0 to 1 to 2 and child 2 is requested; if every child is cached,
        // the page is drawn at once.
        while (epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
        {
            getContentsCnt++;
            if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
            {
                isGetContentsDone = true;
                this.UpdateL2Menu(m_l2MenuPage);
                return;
            }
        }

        // Consumes a reply only when the post has finished and this panel started it, copying the
        // shared list before clearing it so the cache keeps its own list.
        if (MonoSingleton<HttpInterface>.Instance.IsPostDone && m_isGetContentStart)
        {
            if (MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Count > 0)
            {
                List<EPGCatagoryContentsData> resultDataList = new List<EPGCatagoryContentsData>(MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.ToArray());

                Debug.Log("三级 : " + this.epgCatagoryDataNoteL2.child[getContentsCnt].name);

                // Dictionary.Add throws on a duplicate key, so an id already stored is left as it
                // is.
                if (!epgCatagoryContentsDataDict.ContainsKey(epgCatagoryDataNoteL2.child[getContentsCnt].columnId))
                {
                    epgCatagoryContentsDataDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, resultDataList);
                    m_epgCatagoryNameDict.Add(epgCatagoryDataNoteL2.child[getContentsCnt].columnId, this.epgCatagoryDataNoteL2.child[getContentsCnt].columnName);
                }
                MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryContentsDataList.Clear();
            }

            // The counter advances even on an empty reply, so a child with no contents gets no
            // cache entry.
            this.getContentsCnt++;
            m_isGetContentStart = false;
            if (getContentsCnt >= epgCatagoryDataNoteL2.child.Length)
            {
                isGetContentsDone = true;
                this.UpdateL2Menu(m_l2MenuPage);
            }
        }

        // The request asks for page 1 with a size of 10000, so one call is meant to return all
        // items of the child.
        if (getContentsCnt < epgCatagoryDataNoteL2.child.Length)
        {
            Debug.Log("哪个脚本请求得：" + this.name);
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetGatagoryContentsReady(this.epgCatagoryDataNoteL2.child[getContentsCnt].columnId, 1, 10000);
            m_isGetContentStart = true;
        }
    }

    /// <summary>
    /// 获取二级菜单
    /// </summary>
    /// <param name="Catagory"></param>
    private void GetL1CatagoryList(EPGCatagoryDataNote Catagory)
    {
        // Builds the list once per parent id; SetParentCatagoryColumnId clears the flag to force a
        // rebuild.
        if (m_hasGetCatagoryList)
        {
            return;
        }
        ToggleGroup toggleGroup = this.transform.Find("LeftScroll View").Find("Viewport").Find("Content").GetComponent<ToggleGroup>();
        //重新克隆二级菜单Item
        for (int i = 0; i < Catagory.child.Length; i++)
        {
            GameObject item;
            // Existing children of the content object are reused and reactivated; a prefab is
            // instantiated only when there are more children in the data than objects in the list.
            if (toggleGroup.gameObject.transform.childCount <= i)
            {
                Debug.Log("二级:" + Catagory.child[i].name);
                GameObject obj = Resources.Load<GameObject>("Prefabs/IMAXItemToggle");
                item = Instantiate(obj, this.transform.Find("LeftScroll View").Find("Viewport").Find("Content"));
            }
            else
            {
                item = toggleGroup.gameObject.transform.GetChild(i).gameObject;
                item.gameObject.SetActive(true);
            }

            TextMeshProUGUI label = item.transform.Find("Label").GetComponent<TextMeshProUGUI>();
            label.text = Catagory.child[i].name;
            Toggle toggle = item.GetComponent<Toggle>();
            m_toggle.Add(toggle);
            toggle.group = toggleGroup;

            // The first child is selected by calling GetL2CatagoryList directly, so its contents
            // start loading without relying on a toggle event.
            if (i == 0)
            {
                toggle.isOn = true;
                GetL2CatagoryList(Catagory.child[0].columnId);
            }
            else
            {
                toggle.isOn = false;
            }

            toggle.onValueChanged.RemoveAllListeners();

            // Copied into a per-iteration local so each listener captures its own id rather than
            // the shared loop variable.
            int columnId = Catagory.child[i].columnId;
            toggle.onValueChanged.AddListener((bool bol) =>
            {
                if (bol)
                {
                    GetL2CatagoryList(columnId);
                }
            });
            m_scrollBar.value = 0;
        }

        // Pooled items beyond the current child count are hidden rather than destroyed, so a
        // longer list later can reuse them.
        if (toggleGroup.gameObject.transform.childCount > Catagory.child.Length)
        {
            for (int i = Catagory.child.Length; i < toggleGroup.gameObject.transform.childCount; i++)
            {
                toggleGroup.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        m_scrollBar.value = 1;
        m_hasGetCatagoryList = true;
    }

    /// <summary>
    /// 根据columnId找到下面的子目录
    /// </summary>
    /// <param name="columnId"></param>
    private void GetL2CatagoryList(int columnId)
    {
        //切换菜单的时候需要重新加载此菜单下所有item的内容
        this.getContentsCnt = 0;

        // If no child matches, epgCatagoryDataNoteL2 keeps its previous node.
        for (int i = 0; i < this.epgCatagoryDataNoteL1.child.Length; i++)
        {
            if (this.epgCatagoryDataNoteL1.child[i].columnId == columnId)
            {
                this.epgCatagoryDataNoteL2 = this.epgCatagoryDataNoteL1.child[i];
            }
        }

        Debug.Log("epgCatagoryDataNote:" + epgCatagoryDataNoteL2.child.Length);

        m_l2MenuPage = 0;
        // Rounds the page count up: 13 children over 6 per page gives 2.17, which becomes 3 pages.
        m_maxL2MenuPage = (int)Math.Ceiling((float)epgCatagoryDataNoteL2.child.Length / m_itemNumInL2MenuPage);

        // Clearing these flags, together with the zeroed counter, makes GetContents start fetching
        // from the first child on the next frame.
        this.isGetContentsDone = false;
        m_isGetContentStart = false;
    }

    /// <summary>
    /// Fills the middle buttons with one six-item page of the cached contents for columnId. All
    /// buttons are cleared first, so a missing cache entry leaves them empty and the page text
    /// unchanged.
    /// </summary>
    private void UpdateMiddleCatagoryBtnUI(int columnId, int page)
    {
        m_middleCatagoryPage = page;
        m_currentL2Column = columnId;

        for (int i = 0; i < middleBotton.Length; i++)
        {
            this.middleBotton[i].ContentsData = null;
        }

        List<EPGCatagoryContentsData> data = new List<EPGCatagoryContentsData>();
        // TryGetValue sets data to null when the key is absent, which replaces the list created
        // above.
        epgCatagoryContentsDataDict.TryGetValue(columnId, out data);

        if (data != null)
        {
            // For example, 14 items give 3 pages; page 2 fills buttons 0 and 1 with items 12 and
            // 13 and clears the rest.
            m_maxMiddleCatagoryPage = (int)Math.Ceiling(data.Count / 6f);
            pageNumberText.text = (page + 1).ToString() + "/" + m_maxMiddleCatagoryPage.ToString();

            for (int i = 0; i < middleBotton.Length; i++)
            {
                if (page * 6 + i < data.Count)
                {
                    this.middleBotton[i].ContentsData = data[page * 6 + i];
                }
                else
                {
                    this.middleBotton[i].ContentsData = null;
                }
            }
        }
    }

    /// <summary>
    /// Wraps around: going back from page 0 lands on the last page, and Math.Max keeps the page at
    /// 0 when there are no pages.
    /// </summary>
    private void SwithMiddleCatagoryPage(int value)
    {
        m_middleCatagoryPage += value;
        if (m_middleCatagoryPage < 0)
        {
            m_middleCatagoryPage = Math.Max(m_maxMiddleCatagoryPage - 1, 0);
        }
        else if (m_middleCatagoryPage >= m_maxMiddleCatagoryPage)
        {
            m_middleCatagoryPage = 0;
        }
        this.UpdateMiddleCatagoryBtnUI(m_currentL2Column, m_middleCatagoryPage);
    }


    /// <summary>
    /// Shows one page of up to six L2 children on the top toggles and sets the arrow buttons for
    /// that page. It selects the page's first child and loads that child's middle page 0.
    /// </summary>
    private void UpdateL2Menu(int page)
    {
        //有可能获取到的栏目为0
        if (epgCatagoryDataNoteL2.child.Length <= page * m_itemNumInL2MenuPage) { return; }

        // Arrow visibility: on the first page only the next arrow shows, and only if there is more
        // than one page; on the last page only the previous arrow shows; pages in between show
        // both.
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
        if (page > 0 && page < (m_maxL2MenuPage - 1))
        {
            m_topToggleBtn[0].gameObject.SetActive(true);
            m_topToggleBtn[1].gameObject.SetActive(true);
        }

        for (int i = 0; i < m_itemNumInL2MenuPage; i++)
        {
            if (m_itemNumInL2MenuPage * page + i < epgCatagoryDataNoteL2.child.Length)
            {
                m_topToggle[i].gameObject.SetActive(true);
                TextMeshProUGUI label = m_topToggle[i].transform.Find("Label").GetComponent<TextMeshProUGUI>();
                label.text = epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].name;
                // Old listeners are removed before isOn is set, so changing isOn here does not
                // fire handlers from an earlier page.
                m_topToggle[i].onValueChanged.RemoveAllListeners();

                if (i == 0)
                {
                    m_topToggle[i].isOn = true;
                    this.UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[m_itemNumInL2MenuPage * page + i].columnId, 0);
                }
                else
                {
                    m_topToggle[i].isOn = false;
                }

                // Captured per iteration so each listener refers to its own child index on this
                // page.
                int index = m_itemNumInL2MenuPage * page + i;

                m_topToggle[i].onValueChanged.AddListener((bool bol) =>
                {
                    if (bol)
                    {
                        UpdateMiddleCatagoryBtnUI(epgCatagoryDataNoteL2.child[index].columnId, 0);
                    }
                });
            }
            else
            {
                m_topToggle[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clamps to the valid page range instead of wrapping, unlike the middle paging.
    /// </summary>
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
        this.UpdateL2Menu(m_l2MenuPage);
    }

    /// <summary>
    /// GetL1CatagoryList returns at once after its first build, so each frame mostly just advances
    /// the fetch in GetContents.
    /// </summary>
    private void Update()
    {
        this.GetL1CatagoryList(this.epgCatagoryDataNoteL1);
        this.GetContents();
    }

    private void InitLeftToggle()
    {
        // The coroutine is started by its string name, so renaming InitLeftToggleBtn requires
        // changing this string too.
        StartCoroutine("InitLeftToggleBtn");
    }

    /// <summary>
    /// After a reconnect, fetching restarts from the first child; children already cached are
    /// skipped by GetContents.
    /// </summary>
    private void ReconnectNetworkInit()
    {
        this.isGetContentsDone = false;
        this.getContentsCnt = 0;
        this.m_isGetContentStart = false;
    }
    private IEnumerator InitLeftToggleBtn()
    {
        // Waits 0.1 s before setting the toggles, then turns on only the first left toggle.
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
    /// Removes exactly the handlers OnEnable added, so repeated enable and disable cycles do not
    /// stack subscriptions.
    /// </summary>
    private void OnDisable()
    {
        if (VideoRollCoroutine != null)
        {
            StopCoroutine(VideoRollCoroutine);
        }

        SDKGlobalManager.Instance.TouchpadSwipeUpEvent -= this.TouchpadSwipeUp;
        SDKGlobalManager.Instance.TouchpadSwipeDownEvent -= this.TouchpadSwipeDown;
        SDKGlobalManager.Instance.BackSingleClickEvent -= this.ReturnButtonOnClick;
        AndroidInterface.ReconnectNetworkDlgt -= this.ReconnectNetworkInit;
    }

    /// <summary>
    /// Advances the start index by one and fills the buttons cyclically from a copy of data,
    /// returning the new index. For example, with 5 items an index of 4 becomes 5, which is not
    /// above 5, so the buttons show items 0, 1, 2 and so on by modulo. Empty or null data returns
    /// the index unchanged.
    /// </summary>
    int VideoRoll(int currentIndex, UICatagoryBtn[] itemlist, List<EPGCatagoryContentsData> data)
    {
        if (data != null && data.Count > 0)
        {
            List<EPGCatagoryContentsData> resultDataList = new List<EPGCatagoryContentsData>(data.ToArray());
            currentIndex++;
            if (currentIndex > resultDataList.Count)
            {
                currentIndex = 0;
            }

            for (int i = 0; i < itemlist.Length; i++)
            {
                int index = (currentIndex + i) % resultDataList.Count;
                if (index < resultDataList.Count)
                {
                    itemlist[i].ContentsData = resultDataList[index];
                }
            }
        }

        return currentIndex;
    }

    /// <summary>
    /// 摧毁GameObject下所有的子对象
    /// </summary>
    private void InitLeftScrollView()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
        // during the loop and every child is visited.
        for (int i = 0; i < m_leftScrollViewContentObj.transform.childCount; i++)
        {
            Destroy(m_leftScrollViewContentObj.transform.GetChild(i).gameObject);
        }
    }

    private void TouchpadSwipeUp()
    {
        // Scrolls only when the list has more than seven items; each swipe moves 7 divided by the
        // child count, so 14 children give 0.5 per swipe.
        if (m_leftScrollViewContentObj.transform.childCount > 7)
        {
            m_scrollBar.value += 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
        }
    }

    private void TouchpadSwipeDown()
    {
        if (m_leftScrollViewContentObj.transform.childCount > 7)
        {
            m_scrollBar.value -= 1f / (m_leftScrollViewContentObj.transform.childCount / 7f);
        }
    }

    /// <summary>
    /// Call before enabling the panel, because OnEnable resolves the parent node from this id and
    /// the reset flag makes Update rebuild the left list.
    /// </summary>
    public void SetParentCatagoryColumnId(int columnId)
    {
        m_parentColumnId = columnId;
        m_hasGetCatagoryList = false;
    }

    private void ReturnButtonOnClick()
    {
        // Acts only in a scene whose name contains "MainUi": it hides this panel and shows the
        // first-level category object.
        if (SceneManager.GetActiveScene().name.Contains("MainUi"))
        {
            this.gameObject.SetActive(false);
            this.m_firstCatagoryObj.SetActive(true);
        }
    }
}
