/*
 * Shows the detail panel for one content item. Assigning ContentsData makes the next Update fill
 * the name and brief text and request the cover texture from PhpShell, which arrives later through
 * onCoverImage. While enabled, the panel listens to SDKGlobalManager back and touchpad swipe
 * events to scroll the text or return to the main menu. Enabling also resets the scroll and
 * reports a page view, so contentsData must be set before the object is enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using PriteTo.StanderMobile.Data;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class UINotice : MonoBehaviour
{
    /// <summary>
    /// 封面图片
    /// </summary>
    public RawImage coverRImage;
    public TextMeshProUGUI noticeDetailTxt;
    public TextMeshProUGUI vedioNameTxt;
    public GameObject mCloseButtonObj;
    //滚动条
    public Scrollbar scrollbarVertical;

    /// <summary>
    /// Cleared by the ContentsData setter and set after a fill, so the panel is filled once per
    /// assignment rather than every frame.
    /// </summary>
    private bool isGetContentsDone = false;

    private EPGCatagoryContentsData contentsData = null;

    private Dictionary<string, List<EPGCatagoryContentsData>> epgCatagoryContentsDataDict = new Dictionary<string, List<EPGCatagoryContentsData>>();

    public EPGCatagoryContentsData ContentsData
    {
        get
        {
            return contentsData;
        }

        set
        {
            contentsData = value;
            // Any assignment, even of the same item, triggers a fresh load on the next Update.
            isGetContentsDone = false;
        }
    }

    private void GetContents()
    {
        if (!isGetContentsDone && ContentsData != null)
        {
            // The texture is not returned here; it is delivered afterwards to onCoverImage.
            PhpShell.Instance.GetTexture(contentsData.posterListPath, onCoverImage, contentsData.id);
            if (vedioNameTxt != null)
            {
                vedioNameTxt.text = contentsData.contentName;
            }
            if (noticeDetailTxt != null)
            {
                // Non-breaking spaces stop TextMeshPro from wrapping lines at those spaces.
                noticeDetailTxt.text = contentsData.brief.Replace(" ", "\u00A0");
            }
            isGetContentsDone = true;
        }
    }

    private void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        if (data != null)
        {
            if (coverRImage != null)
            {
                try
                {
                    // The old cover is destroyed before the new one is assigned; if data is null,
                    // the old cover stays shown.
                    if (coverRImage.texture)
                    {
                        Destroy(coverRImage.texture);
                    }
                }
                catch (System.Exception) { }
                coverRImage.texture = data;
            }
        }
    }

    void Start()
    {
        if (mCloseButtonObj.GetComponent<Button>())
        {
            mCloseButtonObj.GetComponent<Button>().onClick.AddListener(ReturnBtnMgr);
        }
    }

    private void OnEnable()
    {
        scrollbarVertical.value = 1;
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += ReturnBtnMgr;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        //滚动条复位
        scrollbarVertical.value = 1;
        BiReportInterface.ReportPageInfo(PageTypeEnum.Other, contentsData.columnId, 0, contentsData.contentName, "ggv4");
    }

    void Update()
    {
        GetContents();
    }


    private void TouchpadSwipeUp()
    {
        if (scrollbarVertical)
        {
            // Scrollbar clamps its value to 0..1, so an up swipe from 0.8 stops at 1.
            scrollbarVertical.value += 0.3f;
        }
    }

    private void TouchpadSwipeDown()
    {
        if (scrollbarVertical)
        {
            scrollbarVertical.value -= 0.3f;
        }
    }

    private void OnDisable()
    {
        // Removing the handlers added in OnEnable keeps a disabled panel from reacting to input
        // and stops handlers stacking across re-enables.
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= ReturnBtnMgr;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
    }

    private void ReturnBtnMgr()
    {
        MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.ShowMainMenu();
    }
}
