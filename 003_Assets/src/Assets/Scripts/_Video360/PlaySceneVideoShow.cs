/*
 * Drives the in-playback video browser: it builds one category toggle per entry in
 * Global.currentCatagoryContentsNameDict and fills the middleBotton slots with the selected
 * column's contents, eight per page. It also switches between the video list and the more panel.
 * Start builds the toggles and first page and wires the button listeners, while OnEnable and
 * OnDisable pair up the swipe and back-button subscriptions. Picking a toggle sets currentColumnId
 * and resets page to 0 before UpdateUI, and UpdateMiddleCatagoryBtnUI then steps through pages
 * with wraparound. Clicking a filled slot whose category is not 6 makes PlayUIManager return to
 * the control UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PriteTo.StanderMobile;
using PriteTo.StanderMobile.Data;
using TMPro;

public class PlaySceneVideoShow : MonoBehaviour
{
    public UICatagoryBtn[] middleBotton;

    public Transform catagroytoggleContent;

    public TextMeshProUGUI pageNumberText;

    public GameObject m_uiMorePanelObj;
    public GameObject m_vedioListObj;

    private int maxPageNumber = 3;
    /// <summary>
    /// Zero-based page index; the label shows page + 1.
    /// </summary>
    private int page = 1;

    public PlayUIManager m_playUIManager;
    Scrollbar scrollbarVertical;

    List<Toggle> catagroytoggle;

    private int currentColumnId;

    private VideoPlayerManager videoPlayerManager;

    public PlaySceneVideoDetail playSceneVideoDetail;
    private void Start()
    {
        if (catagroytoggleContent)
        {
            // Takes the vertical Scrollbar as the second child of the toggle content's
            // grandparent.
            scrollbarVertical = catagroytoggleContent.transform.parent.parent.GetChild(1).GetComponent<Scrollbar>();
        }

        videoPlayerManager = GameObject.Find("VideoPlayerManager").GetComponent<VideoPlayerManager>();

        Debug.Log("------Global.catagoryontentsDataDict.Count:" + Global.currentCatagoryContentsDataDict.Count);
        // Toggles and the first page are built only when category names exist; otherwise
        // currentColumnId stays 0.
        if(Global.currentCatagoryContentsNameDict.Count > 0)
        {
            ShowCatagroyToggle();
            page = 0;
            UpdateUI();
        }

        InitCatagoryBtn();
    }

    private void OnEnable()
    {
        // Enabling always starts on the video list, not the more panel.
        ShowVedioList();
        m_uiMorePanelObj.GetComponentInChildren<UIMorePanel>(true).BackBtnClickMgrDlgt += ShowVedioList;

        SDKGlobalManager.Instance.TouchpadSwipeLeftEvent += TouchpadSwipeLeft;
        SDKGlobalManager.Instance.TouchpadSwipeRightEvent += TouchpadSwipeRight;
    }

    void ShowCatagroyToggle()
    {
        int num = 0;
        for (int i = 0; i < catagroytoggleContent.childCount; i++)
        {
            Destroy(catagroytoggleContent.GetChild(i).gameObject);
        }
        var togglePrefab = Resources.Load<GameObject>("Prefabs/PlaySceneCatagoryToggle");
        ToggleGroup toggleGroup = catagroytoggleContent.GetComponent<ToggleGroup>();
        foreach (KeyValuePair<int, string> item in Global.currentCatagoryContentsNameDict)
        {
            var toggle = Instantiate(togglePrefab, catagroytoggleContent.transform);
            toggle.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.Value;
            var toggleObj = toggle.GetComponent<Toggle>();
            toggleObj.group = toggleGroup;
            // Only the toggle turning on reloads, so the one the group switches off does not
            // trigger a second update.
            toggleObj.onValueChanged.AddListener(delegate (bool bol)
            {
                if(bol)
                {
                    Debug.Log("---OnToggleClick---" + item.Key);
                    OnToggleClick(item.Key);
                }
            });
            // The first entry in dictionary enumeration order becomes the initial column.
            if (num == 0)
            {
                currentColumnId = item.Key;
                toggleObj.isOn = true;
            }
            num++;
        }
        // Resets the toggle list's scroll position to 0 after rebuilding.
        scrollbarVertical.value = 0;
    }
    void OnToggleClick(int columnId)
    {
        Debug.Log("---OnToggleClick--columnId-" + columnId);
        currentColumnId = columnId;
        page = 0;
        UpdateUI();
    }


    void UpdateUI()
    {
        Debug.Log("currentColumnId : " + currentColumnId);
        List<EPGCatagoryContentsData> tempCatagoryContents = new List<EPGCatagoryContentsData>();
        if (Global.currentCatagoryContentsDataDict.TryGetValue(currentColumnId, out tempCatagoryContents))
        {
            // Eight items per page, e.g. 17 items gives ceil(17 / 8) = 3 pages; an empty column
            // gives 0, shown as "1/0".
            maxPageNumber = (int)Math.Ceiling((float)tempCatagoryContents.Count / 8);
            // Clears every slot first so a column with fewer items than slots leaves no stale
            // contents from the previous column.
            for (int i = 0; middleBotton != null && i < middleBotton.Length; i++)
            {
                middleBotton[i].ContentsData = null;
            }
            // Fills page one from item 0 and marks only the filled slots as play-scene buttons
            // tied to the more panel.
            for (int i = 0; middleBotton != null && i < tempCatagoryContents.Count && i < middleBotton.Length; i++)
            {
                middleBotton[i].ContentsData = tempCatagoryContents[i];
                middleBotton[i].IsInPlayScene = true;
                middleBotton[i].m_morePanelObj = m_uiMorePanelObj;
            }
        }
        pageNumberText.text = (page + 1).ToString() + "/" + maxPageNumber.ToString();
    }
    public void UpdateMiddleCatagoryBtnUI(int num)
    {

        // Wraps in both directions: with 3 pages, page 2 plus 1 becomes 0, and page 0 minus 1
        // becomes 2; with 0 pages the result is 0.
        page += num;
        if (page >= maxPageNumber)
        {
            page = 0;
        }
        else if (page < 0)
        {
            page = Math.Max(maxPageNumber - 1, 0);
        }

        List<EPGCatagoryContentsData> tempCatagoryContents = new List<EPGCatagoryContentsData>();
        if (Global.currentCatagoryContentsDataDict.TryGetValue(currentColumnId, out tempCatagoryContents))
        {
            // Slot i shows item page * 8 + i, e.g. page 1, slot 3 shows item 11; slots past the
            // end of the list are cleared.
            for (int i = 0; i < 8; i++)
            {
                if(i + page * 8 < tempCatagoryContents.Count && i < middleBotton.Length)
                {
                    middleBotton[i].ContentsData = tempCatagoryContents[i + page * 8];
                }
                else
                {
                    middleBotton[i].ContentsData = null;
                }
            }
        }
        pageNumberText.text = (page+1).ToString() + "/" + maxPageNumber.ToString();
    }

    private void TouchpadSwipeLeft()
    {
        // Scrolls only when there are more than four toggles, moving by 4 / childCount of the
        // scrollbar range, e.g. 12 toggles step by 1/3.
        if(catagroytoggleContent.transform.childCount > 4)
        {
            scrollbarVertical.value -= 1f / (catagroytoggleContent.transform.childCount / 4f);
        }
    }

    private void TouchpadSwipeRight()
    {
        if (catagroytoggleContent.transform.childCount > 4)
        {
            scrollbarVertical.value += 1f / (catagroytoggleContent.transform.childCount / 4f);
        }
    }

    /// <summary>
    /// The video list and the more panel are shown one at a time; this and ShowVedioList swap them.
    /// </summary>
    void ShowMorePanel()
    {
        m_vedioListObj.SetActive(false);
        m_uiMorePanelObj.SetActive(true);
    }

    void ShowVedioList()
    {
        m_vedioListObj.SetActive(true);
        m_uiMorePanelObj.SetActive(false);
    }
    void InitCatagoryBtn()
    {
        for (int i = 0; i < middleBotton.Length; i++)
        {
            // Runs once from Start, so each slot's more-panel delegate and click listener are
            // added only once.
            middleBotton[i].GoToMorePanelDlgt += ShowMorePanel;
            middleBotton[i].m_morePanelObj = m_uiMorePanelObj;
        }
        AllCatagoryBtnAddListener();
    }
    void AllCatagoryBtnAddListener()
    {
        for (int i = 0; i < middleBotton.Length; i++)
        {
            // Copies the loop index so each lambda keeps its own slot rather than the loop
            // variable's final value.
            int index = i;
            middleBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => {
                // Records the slot's column id for play reporting before deciding whether to leave
                // the browser.
                if (middleBotton[index].ContentsData != null)
                    BiReportInterface.SetVideoPlayInfoData("firstColumn", middleBotton[index].ContentsData.columnId.ToString());
                DetectMiddleCatagoryBtnAndReturnControlUI(index);
            });
        }
        UIMorePanel uiMorePanel = m_uiMorePanelObj.GetComponentInChildren<UIMorePanel>(true);
        for (int i = 0; i < uiMorePanel.m_middleBotton.Length; i++)
        {
            int index = i;
            uiMorePanel.m_middleBotton[i].gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => {
                DetectMorePanelCatagoryBtnAndReturnControlUI(index);
            });
        }
    }
    void DetectMiddleCatagoryBtnAndReturnControlUI(int index)
    {
        if (index >= middleBotton.Length)
        {
            return;
        }
        // Empty slots and category 6 contents keep the browser open; any other content returns to
        // the control UI.
        if (middleBotton[index].ContentsData != null && middleBotton[index].ContentsData.category != 6)
        {
            m_playUIManager.ReturnControllUI();
        }
    }
    void DetectMorePanelCatagoryBtnAndReturnControlUI(int index)
    {
        // Searches inactive children too, since the more panel may be hidden.
        UIMorePanel uiMorePanel = m_uiMorePanelObj.GetComponentInChildren<UIMorePanel>(true);
        if (index >= uiMorePanel.m_middleBotton.Length)
        {
            return;
        }
        if (uiMorePanel.m_middleBotton[index].ContentsData != null && uiMorePanel.m_middleBotton[index].ContentsData.category != 6)
        {
            m_playUIManager.ReturnControllUI();
        }
    }
    private void OnDisable()
    {
        // Undoes the OnEnable subscriptions so re-enabling does not attach the handlers twice.
        m_uiMorePanelObj.GetComponentInChildren<UIMorePanel>(true).BackBtnClickMgrDlgt -= ShowVedioList;
        SDKGlobalManager.Instance.TouchpadSwipeLeftEvent -= TouchpadSwipeLeft;
        SDKGlobalManager.Instance.TouchpadSwipeRightEvent -= TouchpadSwipeRight;
    }
}
