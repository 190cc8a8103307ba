/*
 * Switches the main screen between seven panels held in uilist: each Show method activates one
 * index, hides the rest, and either restores or parks the bottom menu button object. ShowMainUI,
 * ShowSearchPanelUI, ShowHistoryFavoriteUI and ShowLeaderboardUI first point the back delegates of
 * the video-detail and special-subject components at themselves, so Back from a detail page
 * returns to the page that opened it. Opening the user center stores the panel that was visible in
 * m_beforeLoginObj, and LoginUIReturnMgr later reopens that panel. The class also runs a
 * press-twice exit prompt with a two-second window and a double-click quit dialog, fed by the exit
 * button and by SDKGlobalManager back events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using PriteTo.StanderMobile.Utilites;

/// <summary>
/// UIMainCenter
/// <description>
/// 主界面UI管理脚本，实现各菜单之间的UI管理
/// </description>
/// </summary> 
 
public class UIMainCenter : MonoSingleton<UIMainCenter>
{
    /// <summary>
    /// Panel slots used by fixed index: 0 main, 1 search, 2 history/favorite, 3 leaderboard, 4 user
    /// center, 5 video detail, 6 special subject. The Show loops dereference every entry, so no
    /// slot may be empty, and the getters below need at least seven entries.
    /// </summary>
    public GameObject[] uilist = new GameObject[7];
    /// <summary>
    /// tipsexit is the exit prompt: OnExitClick shows it and Update hides it when the countdown
    /// ends. homeUI and its parent must both be active for an exit press to count.
    /// </summary>
    public GameObject m_mainMenuCanvasObj, m_additionalMenuCanvasObj, m_loginMenuCanvasObj, homeUI, tipsexit;
    /// <summary>
    /// Bottom menu object. It is hidden by moving it away rather than by deactivating it, and it is
    /// put back at (0,0,-1500) only while panel 0 is showing.
    /// </summary>
    public GameObject m_menuButtonObj;
    public Button exitbutton;
    public UIUserCenterBtn login;
    public UIMainMenuDetail m_uiMainMenuDetail;
    /// <summary>
    /// Seconds left in the exit window. The first exit press sets it to 2, and Update counts it
    /// down while tipsexit is visible. A second press while it is still above zero quits.
    /// </summary>
    private float timecount;
    /// <summary>
    /// Set while the quit dialog is open so that further double-clicks do not open another one;
    /// only Quick clears it.
    /// </summary>
    private bool m_isQuitMgr;
    /// <summary>
    /// 存放登录之前展示的面板
    /// </summary>
    private GameObject m_beforeLoginObj;
    void Awake()
    {
        // Puts panel 0 up and resets the back delegates before any wiring, so the scene starts on
        // the main page.
        ShowMainUI();
        if (homeUI)
        {
            homeUI.SetActive(true);
        }
        if (tipsexit)
        {
            tipsexit.SetActive(false);
        }
        // For a GVR model the exit button is hidden and never wired, and Update leaves it alone
        // for the same model.
        if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            exitbutton.gameObject.SetActive(false);
        }else if (exitbutton)
        {
            exitbutton.onClick.AddListener(OnExitClick);
        }
        // Outside the Launcher model, a single back click reuses the exit-prompt logic. The
        // double-click quit dialog is hooked for every model.
        if (!SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("Launcher"))
        {
            SDKGlobalManager.Instance.BackSingleClickEvent += OnExitClick;
        }
        SDKGlobalManager.Instance.BackDoubleClickEvent += BackButtonDoubleClickMgr;
        // When BiReportInterface does not yet report an external IP, a coroutine fetches it and
        // passes it to SetExtenalIp.
        if (!BiReportInterface.s_hasGetExtenalIp)
        {
            StartCoroutine(CustomUtilites.GetExtenalIp(BiReportInterface.SetExtenalIp));
        }
        BiReportInterface.ReportClientStartOrShut(1);
    }

    void Update()
    {
        // Counts down only while the prompt is visible. Once timecount reaches zero or below, the
        // prompt hides, and the next OnExitClick starts a fresh window.
        if (tipsexit != null && tipsexit.activeSelf)
        {
            if (timecount > 0)
            {
                timecount -= Time.deltaTime;
            }
            else
            {
                tipsexit.SetActive(false);
            }
        }
        // Keeps the exit button visible exactly when panel 4 is hidden. SetActive runs only when
        // both states match, which is when the button is wrong: for example, user center open with
        // the button still active gives true == true, so the button is switched off.
        if (!SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR") && exitbutton.gameObject.activeSelf == uilist[4].gameObject.activeSelf)
        {
            exitbutton.gameObject.SetActive(!uilist[4].gameObject.activeSelf);
        }
    }
    void OnExitClick()
    {
        // Acts only on the home view, where the menu detail, homeUI and homeUI's parent are all
        // active; a press anywhere else is ignored.
        if (m_uiMainMenuDetail.gameObject.activeSelf && homeUI.activeSelf && homeUI.transform.parent.gameObject.activeSelf)
        {
            // Example: the first press shows tipsexit and sets timecount to 2. A press 1.2 s later
            // finds 0.8 and quits. A press 2.5 s later finds the prompt hidden and timecount at or
            // below 0, so it starts the window again.
            if (timecount > 0)
            {
                Debug.Log("退出");
                Application.Quit();
            }
            else
            {
                tipsexit.SetActive(true);
                timecount = 2;
            }
        }
    }
    /*****************------启动器退出------**************************/
    void BackButtonDoubleClickMgr()
    {
        // Opens only in a scene whose name contains "Main" and only when no quit dialog is already
        // open. The first button callback is CustomUtilites.QuitAPP and the second is Quick.
        if (SceneManager.GetActiveScene().name.Contains("Main")&&!m_isQuitMgr)
        {
            MessageBox.Instance.ShowTwoBtnBox("是否退出程序",Color.white,CustomUtilites.QuitAPP,Quick);
            m_isQuitMgr = true;
        }
    }
    /// <summary>
    /// Second-button callback of the quit dialog; clearing the flag lets a later double-click open
    /// the dialog again.
    /// </summary>
    void Quick()
    {
        m_isQuitMgr = false;
    }

    /*****************------启动器退出结束------**************************/
    /// <summary>
    /// 显示mainmenu界面UI,
    /// </summary>
    public void ShowMainUI()
    {
        // Resets the personal center to open on Information and MyPackageGrp next time, undoing
        // the state that ShowUserCenterGlodenVIP sets.
        UIUserCenterClass.m_uiPersonalCenter.SetFirstShowState(UIPersonalCenter.PageEnum.Information);
        UIUserCenterClass.m_uiPersonalCenter.m_uiPackage.SetFirstShowState(UIPackage.PageEnum.MyPackageGrp);
        // Clearing to null before += leaves exactly one handler, so Back on the video-detail or
        // special-subject page returns here and not to an earlier page.
        UIVedioDetailClass.BackBtnClickMgrDlgt = null; 
        UISpecialSubjectClass.BackBtnClickMgrDlgt = null;
        UIVedioDetailClass.BackBtnClickMgrDlgt += this.ShowMainUI;
        UISpecialSubjectClass.BackBtnClickMgrDlgt += this.ShowMainUI;
        // m_isFromHCS is false only when the detail page is reached from the main page; the
        // search, history and leaderboard pages set it true.
        UIVedioDetailClass.m_isFromHCS = false;       
        // Activates slot 0 and deactivates every other slot. SetActive(true) is skipped when the
        // panel is already active.
        for (int i = 0; i < uilist.Length; i++)
        {
            if (i == 0)
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
            else
            {
                uilist[i].SetActive(false);
            }
        }
        // Panel 0 is the only view that restores the bottom menu.
        RecoveryBottomUITransform();
    }
    /// <summary>
    /// 显示SearchUI界面UI
    /// </summary>
    public void ShowSearchPanelUI()
    {
        UIVedioDetailClass.BackBtnClickMgrDlgt = null;
        UISpecialSubjectClass.BackBtnClickMgrDlgt = null;
        UIVedioDetailClass.BackBtnClickMgrDlgt += this.ShowSearchPanelUI;
        UISpecialSubjectClass.BackBtnClickMgrDlgt += this.ShowSearchPanelUI;
        UIVedioDetailClass.m_isFromHCS = true;      
        for (int i = 0; i < uilist.Length; i++)
        {
            if (i == 1)
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
            else
            {
                uilist[i].SetActive(false);

            }
        }
        BottomUITransformmove();
    }

    /// <summary>
    /// 显示UIHistoryAndFavorite界面UI
    /// </summary>
    public void ShowHistoryFavoriteUI()
    {
        // A user type of "3" is routed to the user-center button handler instead of opening this
        // panel, and the back delegates are left unchanged.
        if (Global.s_currentCvrUserType == "3")
        {
            login.UserCenterBtnOnClick();
        }
        else
        {
            UIVedioDetailClass.BackBtnClickMgrDlgt = null;
            UISpecialSubjectClass.BackBtnClickMgrDlgt = null;
            UIVedioDetailClass.BackBtnClickMgrDlgt += this.ShowHistoryFavoriteUI;
            UISpecialSubjectClass.BackBtnClickMgrDlgt += this.ShowHistoryFavoriteUI;
            UIVedioDetailClass.m_isFromHCS = true;
            for (int i = 0; i < uilist.Length; i++)
            {
                if (i == 2)
                {
                    if (!uilist[i].activeSelf)
                    {
                        uilist[i].SetActive(true);
                    }
                }
                else
                {
                    uilist[i].SetActive(false);
                }
            }
            BottomUITransformmove();
        }
    }
    /// <summary>
    /// 展示排行榜页面
    /// </summary>
    public void ShowLeaderboardUI()
    {
        UIVedioDetailClass.BackBtnClickMgrDlgt = null;
        UISpecialSubjectClass.BackBtnClickMgrDlgt = null;
        UIVedioDetailClass.BackBtnClickMgrDlgt += this.ShowLeaderboardUI;
        UISpecialSubjectClass.BackBtnClickMgrDlgt += this.ShowLeaderboardUI;
        UIVedioDetailClass.m_isFromHCS = true;
        for (int i = 0; i < uilist.Length; i++)
        {

            if (i == 3)
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
            else
            {
                uilist[i].SetActive(false);
            }
        }

        BottomUITransformmove();
    }

    /// <summary>
    /// 显示userCenter界面UI
    /// </summary>
    public void ShowUserCenterUI()
    {
        // Before panel 4 is shown, the active panel is stored for LoginUIReturnMgr. If several are
        // active, the highest index wins; if none is, the previously stored panel is kept.
        for (int i = 0; i < uilist.Length; i++)
        {
            if (i != 4)
            {
                if (uilist[i].activeSelf)
                {
                    m_beforeLoginObj = uilist[i];
                }
                uilist[i].SetActive(false);
            }
            else
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
        }
        BottomUITransformmove();
    }
    /// <summary>
    /// 显示视频详情界面UI
    /// </summary>
    public void ShowVideoDetailUI()
    {
        // Leaves both back delegates as the last listing page set them, so Back from the video
        // detail goes to that page.
        for (int i = 0; i < uilist.Length; i++)
        {
            if (i != 5)
            {
                uilist[i].SetActive(false);
            }
            else
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
        }
        BottomUITransformmove();
    }
    /// <summary>
    ///显示专题界面
    /// </summary>
    public void ShowSpecialSubjectUI()
    {
        // Only the video-detail back delegate is re-pointed here, so a video opened from the
        // special subject page returns to it. The special-subject delegate keeps the handler of
        // the page that opened it.
        UIVedioDetailClass.BackBtnClickMgrDlgt = null;
        MonoSingleton<UIMainCenter>.Instance.UIVedioDetailClass.BackBtnClickMgrDlgt += this.ShowSpecialSubjectUI;
        for (int i = 0; i < uilist.Length; i++)
        {
            if (i != 6)
            {
                    uilist[i].SetActive(false);
            }
            else
            {
                if (!uilist[i].activeSelf)
                {
                    uilist[i].SetActive(true);
                }
            }
        }
        BottomUITransformmove();
    }
    /// <summary>
    /// Returns from the user center to the stored panel. A stored history/favorite panel (matched
    /// by name) is replaced by the main page when flg is true; any other stored panel is
    /// reactivated, with the bottom menu restored only for panel 0. With nothing stored, it falls
    /// back to ShowMainUI.
    /// </summary>
    public void LoginUIReturnMgr(bool flg)
    {
        if (m_beforeLoginObj!=null)
        {
            if (m_beforeLoginObj.name== uilist[2].name && flg)
            {
                 ShowMainUI();
                return;
            }
            m_beforeLoginObj.SetActive(true);
            if (m_beforeLoginObj == uilist[0])
            {
                RecoveryBottomUITransform();
            }
        }
        else
        {
            ShowMainUI();
        }
        
    }

    private void BottomUITransformmove()
    {
        // Moves the menu to 100000 on every axis, far from its normal place, instead of
        // deactivating it.
        m_menuButtonObj.transform.localPosition = Vector3.one*100000;

    }
    private void RecoveryBottomUITransform()
    {
        m_menuButtonObj.transform.localPosition = new Vector3(0, 0, -1500);
    }
    /// <summary>
    /// 获取视频的详细页面
    /// </summary>
    public GameObject VideoDetailObj
    {
        get
        {
            return uilist[5];
        }
    }
    /// <summary>
    /// 获取专题的详细页面
    /// </summary>
    public GameObject SpecialSubjectObj
    {
        get
        {
            return uilist[6];
        }
    }
    /// <summary>
    /// 视频详情界面 用ui的index获取
    /// </summary>
    public UIVedioDetail UIVedioDetailClass
    {
        get
        {
            // GetComponentInChildren runs on every access, so each use in the Show methods repeats
            // the hierarchy search.
            return uilist[5].GetComponentInChildren<UIVedioDetail>();
        }
    }
    /// <summary>
    /// 专题详情界面 用ui的index获取 
    /// </summary>
    public UIMorePanel UISpecialSubjectClass
    {
        get
        {
            return uilist[6].GetComponentInChildren<UIMorePanel>();
        }
    }
    /// <summary>
    /// 获取个人中心信息
    /// </summary>
    public UIUserCenter UIUserCenterClass
    {
        get
        {
            return uilist[4].GetComponent<UIUserCenter>();
        }
    }
    /// <summary>
    /// Hides both menu canvases and parks the bottom menu. RecoveryAllUI reverses this but restores
    /// the bottom menu only if panel 0 is active.
    /// </summary>
    public void HideAllUI()
    {
        m_mainMenuCanvasObj.SetActive(false);
        m_additionalMenuCanvasObj.SetActive(false);
        BottomUITransformmove();

    }
    public void RecoveryAllUI()
    {
        m_mainMenuCanvasObj.SetActive(true);
        m_additionalMenuCanvasObj.SetActive(true);
        if (uilist[0].activeSelf)
        {
            RecoveryBottomUITransform();
        }
    }
    /// <summary>
    /// 用户中心界面 打开黄金VIP页面
    /// </summary>
    public void ShowUserCenterGlodenVIP()
    {
        // Sets the first page before ShowUserCenterUI so the user center opens on the golden VIP
        // group of the package page; the next ShowMainUI resets this.
        UIUserCenterClass.m_uiPersonalCenter.SetFirstShowState(UIPersonalCenter.PageEnum.Package);
        UIUserCenterClass.m_uiPersonalCenter.m_uiPackage.SetFirstShowState(UIPackage.PageEnum.GlodenVIPGrp);
        ShowUserCenterUI();
    }
    /// <summary>
    /// 用户中心界面是否显示
    /// </summary>
    /// <returns></returns>
    public bool IsUserCenterUIShow()
    {
        return uilist[4].activeSelf;
    }

    /// <summary>
    /// Removing a handler that was never added, as for the Launcher model, is a no-op in C#, so
    /// both removals are unconditional.
    /// </summary>
    private void OnDestroy()
    {
        SDKGlobalManager.Instance.BackSingleClickEvent -= OnExitClick;
        SDKGlobalManager.Instance.BackDoubleClickEvent -= BackButtonDoubleClickMgr;
    }
}
