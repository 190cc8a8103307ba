/*
 * Drives the playback controls of a video scene. It takes the MediaPlayer from the
 * VideoPlayerManager on the same GameObject and hooks that manager's replay and next-play events.
 * It also auto-hides the controller panel after timeCD seconds without input and shows it again on
 * button-up or, in GVR VR mode, when the camera tilts down. The panel's visibility is tracked by
 * controllerUI's localScale x being exactly 0 or 1, and the shared timer is reset whenever the
 * panel is shown or the video list is open. Back handling tears down the UI root and screen rig
 * and loads the main UI scene.
 */
using RenderHeads.Media.AVProVideo;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PriteTo.StanderMobile.AndroidInterface;

public class PlayUIManager : MonoBehaviour
{
    /// <summary>
    /// Fetched from this GameObject in OnEnable; mediaPlayer is read from it at the same time, so
    /// both are null before the first OnEnable.
    /// </summary>
    VideoPlayerManager videoPlayerManager;
    MediaPlayer mediaPlayer;

    public GameObject controllerUI;

    public TextMeshProUGUI t_presenttime;
    public TextMeshProUGUI t_totaltime;
    public Scrollbar progressScrollbar;
    bool isplaying = true;
    public GameObject BG;
    public Transform HDScreenPanel;
    public Transform BGManager;
    public GameObject[] m_playMenuUIObj;
    public TMPro.TextMeshProUGUI NextPlayTipText;
    public UIOrderPlayCoupon m_uiOrderPlayCoupon;
    /// <summary>
    /// True while the video list (controllerUI child 3) is open. While it is set, UIShowOrHide
    /// keeps resetting the timer, so the panel never auto-hides, and the back key closes the list
    /// instead of leaving the scene.
    /// </summary>
    bool vodUIisOpen;
    private PlaySceneVideoDetail playSceneVideoDetail;
    SettingPlayModel settingPlayModel;

    public Action<bool> ShowhideUIEvent;


    /// <summary>
    /// Counts up by Time.deltaTime until it reaches timeCD (5 s), then UIDisplaytimer hides the
    /// panel; every show path sets it back to 0.
    /// </summary>
    private float timer;
    float timeCD = 5f;
    /// <summary>
    /// When true, Update copies the camera's euler angles onto the screen panel's parent each frame
    /// so the screen follows the head.
    /// </summary>
    bool isLockpos;

    Transform uiroot;
    GVRModeController GVRModeController;
    bool haveparent;
    /// <summary>
    /// Child 3 (the video list container) starts hidden. Outside scenes whose name contains "360",
    /// the whole UI root is moved under the SDK player and placed at the world origin, so the
    /// controls travel with the player.
    /// </summary>
    private void Awake()
    {
        controllerUI.transform.GetChild(3).gameObject.SetActive(false);
        uiroot = controllerUI.transform.root;
        if (!SceneManager.GetActiveScene().name.Contains("360"))
        {
            uiroot.SetParent(SDKGlobalManager.Instance.player.transform);
            uiroot.position = Vector3.zero;
        }
    }
    private void OnEnable()
    {
        // The SDK mode is matched by substring of its enum name. The lookup runs only while
        // GVRModeController is still null. In single-screen mode it also clears the touch-look
        // offsets and zeroes the player, camera and camera-parent rotations so the view starts
        // facing forward.
        if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            if (GVRModeController == null)
            {
                GVRModeController = SDKGlobalManager.Instance.player.GetComponent<GVRModeController>();
                if (!Global.GVR_IsVRMode)
                {
                    Global.SingleModeTouchX = 0;
                    Global.SingleModeTouchY = 0;
                    SDKGlobalManager.Instance.player.transform.rotation = Quaternion.Euler(Vector3.zero);
                    SDKGlobalManager.Instance.mainCamera.transform.localRotation = Quaternion.identity;
                    SDKGlobalManager.Instance.mainCamera.transform.parent.localRotation = Quaternion.identity;
                }
            }
        }
        if (GVRModeController != null)
        {
            // Subscribed on every enable and removed again in OnDisable, so the handler is not
            // added twice.
            GVRModeController.ChangeModeEvent += ModeChangeCallback;
        }
        if (NextPlayTipText)
        {
            NextPlayTipText.transform.parent.gameObject.SetActive(false);
        }
        // Both menu variants stay hidden until InitUI picks one by content category.
        m_playMenuUIObj[0].SetActive(false);
        m_playMenuUIObj[1].SetActive(false);
        videoPlayerManager = transform.GetComponent<VideoPlayerManager>();
        mediaPlayer = videoPlayerManager.mediaPlayer;
        // The ProgressScrollbar component on the scrollbar gets the media player and a back
        // reference to this manager.
        if (progressScrollbar)
        {
            progressScrollbar.GetComponent<ProgressScrollbar>().mediaPlayer = mediaPlayer;
            progressScrollbar.GetComponent<ProgressScrollbar>().playUIManager = this;
        }

        SDKGlobalManager.Instance.BackSingleClickEvent += BackButtonClick;
    }
    private void Start()
    {
        BG.SetActive(true);

        // Elapsed time since the Unix epoch in UTC, stored as whole milliseconds in a decimal
        // string; Convert.ToInt64 rounds the fractional part.
        TimeSpan ts1 = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        if (Global.playSceneCurrentVedioDetail != null)
        {
            Global.playSceneCurrentVedioDetail.StartPlayTime = Convert.ToInt64(ts1.TotalMilliseconds).ToString();
        }
        settingPlayModel = transform.GetComponent<SettingPlayModel>();
        // On replay the menu variant is chosen again and the background is re-shown with a ratings
        // report.
        videoPlayerManager.replay += InitUI;
        videoPlayerManager.replay += upload;
        videoPlayerManager.TipNextPlay += TipNextPlay;
        // Must be assigned before InitUI below, which dereferences it.
        playSceneVideoDetail = videoPlayerManager.playSceneVideoDetail;
        InitUI();
        MonoSingleton<UIMainCenter>.Instance.HideAllUI();

        // In IMAX scenes under GVR, VR mode puts the screen rig and background at the origin.
        // Otherwise both are moved down 0.14 and back, with the background one unit in front of
        // the panel (z −11.63 vs −12.63). ModeChangeCallback repeats this placement.
        if (SceneManager.GetActiveScene().name.Contains("IMAX"))
        {
            if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                Debug.Log("  设置Ui初始位置：  " + SDKGlobalManager.Instance.GVR_IsVRMode);
                if (SDKGlobalManager.Instance.GVR_IsVRMode)
                {
                    HDScreenPanel.transform.parent.position = Vector3.zero;
                    BGManager.transform.position = Vector3.zero;
                }
                else
                {
                    HDScreenPanel.transform.parent.position = new Vector3(0, -0.14f, -12.63f);
                    BGManager.transform.position = new Vector3(0, -0.14f, -11.63f);
                }
            }
        }
    }
    /// <summary>
    /// Does nothing until content detail data exists. Category 4 shows the second menu object and
    /// every other category shows the first. An open video list is force-closed through the init
    /// path.
    /// </summary>
    void InitUI()
    {
        if (playSceneVideoDetail.contentsDetailData == null)
        {
            return;
        }
        if (playSceneVideoDetail.contentsDetailData.category == 4)
        {
            m_playMenuUIObj[0].SetActive(false);
            m_playMenuUIObj[1].SetActive(true);
        }
        else
        {
            m_playMenuUIObj[0].SetActive(true);
            m_playMenuUIObj[1].SetActive(false);
        }

        if (vodUIisOpen)
        {
            OnMenuClosebutton(true);
        }

    }

    /// <summary>
    /// Without isJumpTail, the tip is visible only when time is at most 10: time 12 hides it and
    /// time 8 shows it. With isJumpTail, any time within tailDuration shows it. The text is
    /// rewritten on every call, even while hidden.
    /// </summary>
    void TipNextPlay(float time)
    {
        if (NextPlayTipText == null)
        {
            return;
        }

        if(videoPlayerManager.isJumpTail && time <= videoPlayerManager.tailDuration)
        {
            NextPlayTipText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            if (time > 10)
            {
                if (NextPlayTipText.transform.parent.gameObject.activeSelf)
                    NextPlayTipText.transform.parent.gameObject.SetActive(false);
            }
            if (time <= 10)
            {
                if (!NextPlayTipText.transform.parent.gameObject.activeSelf)
                    NextPlayTipText.transform.parent.gameObject.SetActive(true);
            }
        }
        NextPlayTipText.text = "下一个视频将在<color=red>" + time + "秒</color>后播放";
    }

    void Update()
    {
        UIDisplaytimer();
        UIShowOrHide();

        // On each frame in which AndroidInterface.s_isConnecting is false, this runs the same path
        // as the back key.
        if (!AndroidInterface.s_isConnecting)
        {
            BackButtonClick();
        }

        if (HDScreenPanel != null)
        {
            // Unlocked, the rotation is only written when it differs from zero.
            if (SDKGlobalManager.Instance.mainCamera != null && isLockpos)
            {
                HDScreenPanel.parent.eulerAngles = SDKGlobalManager.Instance.mainCamera.transform.eulerAngles;
            }
            else
            {
                if (HDScreenPanel.parent.eulerAngles != Vector3.zero)
                    HDScreenPanel.parent.eulerAngles = Vector3.zero;
            }
        }

        if (SceneManager.GetActiveScene().name.Contains("IMAX"))//imax ui 方向适配
        {
            // Compares world euler angles but writes localRotation on the controller's
            // grandparent, so the IMAX controls turn with the player.
            if(SDKGlobalManager.Instance.player.transform.eulerAngles != controllerUI.transform.parent.parent.eulerAngles)
            {
                Vector3 mainfromeRotation = SDKGlobalManager.Instance.player.transform.eulerAngles;
                controllerUI.transform.parent.parent.localRotation = Quaternion.Euler(new Vector3(mainfromeRotation.x, mainfromeRotation.y, mainfromeRotation.z));
            }
        }
    }

    /// <summary>
    /// Only "start" has an effect, using the same placement as Start. Leaving VR also puts the
    /// player back at the origin.
    /// </summary>
    private void ModeChangeCallback(string str, bool isvr)
    {
        if (str == "start")
        {
            if (HDScreenPanel != null && HDScreenPanel.parent.parent != null)
            {
                haveparent = true;
            }
            if (SceneManager.GetActiveScene().name.Contains("IMAX"))
            {
                if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
                {
                    if (isvr)
                    {
                        HDScreenPanel.transform.parent.position = Vector3.zero;
                        BGManager.transform.position = Vector3.zero;
                    }
                    else
                    {
                        HDScreenPanel.transform.parent.position = new Vector3(0, -0.14f, -12.63f);
                        BGManager.transform.position = new Vector3(0, -0.14f, -11.63f);
                        SDKGlobalManager.Instance.SetPlayerPositon(Vector3.zero);
                    }
                }
            }
        }
        else if (str == "end")
        {

        }
    }

    void UIDisplaytimer()
    {
        if (timer < timeCD)
        {
            timer += Time.deltaTime;
        }
        else
        {
            // Exact float comparison holds because this class only ever sets the scale to
            // Vector3.one or Vector3.zero.
            if (controllerUI.transform.localScale.x == 1)
            {
                controllerUI.transform.localScale = Vector3.zero;
                HideOrShowHandle(false);
            }
        }
    }
    /// <summary>
    /// The checks run in precedence order. The user center or coupon ordering deactivates and
    /// collapses the panel. An open video list holds it open. isUI only resets the timer. GVR VR
    /// look-down and button-up can then show or hide it.
    /// </summary>
    void UIShowOrHide()
    {
        if (MonoSingleton<UIMainCenter>.Instance.IsUserCenterUIShow() || m_uiOrderPlayCoupon.CurrentStep == UIOrderPlayCoupon.StepEnum.PlyCpnOrdering)
        {
            controllerUI.gameObject.SetActive(false);
            if (controllerUI.transform.localScale.x == 1)
            {
                Debug.Log("没达到UI  隐藏");
                m_uiOrderPlayCoupon.ShowAndHideTrySeeTips(false);
                controllerUI.transform.localScale = Vector3.zero;
            }
            return;
        }
        if (vodUIisOpen)
        {
            timer = 0;
            return;
        }
        if (SDKGlobalManager.Instance.isUI)
        {
            timer = 0;
        }
        //GVR SDK
        if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))//眼镜模式
        {
            if (SDKGlobalManager.Instance.GVR_IsVRMode)
            {
                // This reads the quaternion's x component, not degrees. For a pure pitch, x =
                // sin(pitch/2), so 0.13 corresponds to roughly 15° of looking down.
                if (SDKGlobalManager.Instance.mainCamera.transform.rotation.x > 0.13f)
                {
                    if (controllerUI == null) return;
                    if (MessageBox.Instance.mesgBoxlist.Count > 0 || MonoSingleton<UIMainCenter>.Instance.IsUserCenterUIShow())
                    {
                        return;
                    }
                    if (controllerUI.transform.localScale.x == 0)
                    {
                        controllerUI.gameObject.SetActive(true);
                        controllerUI.transform.localScale = Vector3.one;
                        HideOrShowHandle(true);
                    }
                    timer = 0;
                }
            }
        }
        // Button-up toggles the panel: hidden becomes shown unless isUI is set, isUI keeps it
        // alive, and shown becomes hidden. With a message box or the user center up, only the
        // handle is forced visible.
        if (SDKGlobalManager.Instance.isButtonUp)
        {
            if (MessageBox.Instance.mesgBoxlist.Count > 0 || MonoSingleton<UIMainCenter>.Instance.IsUserCenterUIShow())
            {
                HideOrShowHandle(true);
                return;
            }

            if (controllerUI == null) return;
            if (controllerUI.transform.localScale.x == 0 && !SDKGlobalManager.Instance.isUI)
            {
                Debug.Log("隐藏变  显示");
                controllerUI.gameObject.SetActive(true);
                controllerUI.transform.localScale = Vector3.one;
                HideOrShowHandle(true);
            }
            else if (SDKGlobalManager.Instance.isUI)
            {
                timer = 0;
            }
            else if (controllerUI.transform.localScale.x == 1)
            {
                Debug.Log("没达到UI  隐藏");
                controllerUI.transform.localScale = Vector3.zero;
                HideOrShowHandle(false);
            }
        }
    }
    /// <summary>
    /// Spreads one visibility change to the SDK handle, the try-see tips and ShowhideUIEvent
    /// listeners. Callers set the scale first, because in 360 scenes the panel's parent is turned
    /// to the camera's rotation only when the scale already reads 1.
    /// </summary>
    private void HideOrShowHandle(bool isShow)
    {
        Debug.Log("显示隐藏：" + isShow);
        SDKGlobalManager.Instance.HideOrShowHandle(isShow);
        m_uiOrderPlayCoupon.ShowAndHideTrySeeTips(isShow);
        if (ShowhideUIEvent != null)
        {
            ShowhideUIEvent(isShow);
        }
        if (SceneManager.GetActiveScene().name.Contains("360"))
        {
            if (controllerUI.transform.localScale.x == 1)
            {
                controllerUI.transform.parent.localRotation = SDKGlobalManager.Instance.mainCamera.transform.localRotation;
            }
        }

        if (isShow)
        {
            timer = 0;
        }
    }

    /// <summary>
    /// Closes only the video list and otherwise does nothing.
    /// </summary>
    public void ReturnControllUI()
    {
        if (vodUIisOpen)
        {
            OnMenuClosebutton(false);
            return;
        }
    }

    /// <summary>
    /// Closes the video list or the login UI first, returning after either one. Otherwise it tears
    /// down the UI root and screen rig, unlocks the head, enlarges the background, resets the
    /// player and loads the main scene. Any exception still destroys the root and loads that scene.
    /// </summary>
    public void BackButtonClick()
    {
        try
        {
            if (vodUIisOpen)
            {
                OnMenuClosebutton(false);
                return;
            }
            if(MonoSingleton<UIMainCenter>.Instance.IsUserCenterUIShow())
            {
                MonoSingleton<UIMainCenter>.Instance.login.HideLoginUI();
                return;
            }
            if (uiroot != null)
            {
                Destroy(uiroot.gameObject);
            }
            if (HDScreenPanel)
            {
                Destroy(HDScreenPanel.parent.gameObject);
            }

            MessageBox.Instance.DeleteBox("网络开小差了...", true);
            if (isLockpos)
            {
                LockButtonClick(false);
            }
            if (BG)
            {
                BG.SetActive(true);
                BG.transform.localScale = Vector3.one * 2;
            }
            SDKGlobalManager.Instance.SetPlayerPositon(Vector3.zero);
            SDKGlobalManager.Instance.HideOrShowHandle(true);
            GameObject bgList = GameObject.Find("BGManager/BGList");
            if (bgList != null)
            {
                bgList.SetActive(false);
            }
            // LoadScene completes at a later frame, so the stop, collapse and report below still
            // run in this one.
            SceneManager.LoadScene("EVDELIAMainUi");

            mediaPlayer.Stop();
            controllerUI.transform.localScale = Vector3.zero;
            BiReportInterface.ReportVideoPlayInfo(7, Global.currentplaytime);
        }
        catch (Exception)
        {
            if (uiroot != null)
            {
                Destroy(uiroot.gameObject);
            }
            SceneManager.LoadScene("EVDELIAMainUi");
        }
    }

    /// <summary>
    /// The lock state is recorded in this component and in Global before the early return, so
    /// outside GVR VR mode only the flag changes. For a non-GVR SDK, locking lowers the panel by
    /// 1.6 units.
    /// </summary>
    public void LockButtonClick(bool islock)
    {
        Debug.Log(" 锁定键处理" + islock);
        isLockpos = islock;
        Global.IMAXScreenislock = islock;
        if (!SDKGlobalManager.Instance.GVR_IsVRMode)//双屏幕模式没用    眼镜模式下的眼镜开启锁定
        {
            return;
        }
        if (HDScreenPanel != null && !SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            if (islock)
            {
                HDScreenPanel.localPosition = new Vector3(0, -1.6f, 0);
            }
            else
            {
                HDScreenPanel.localPosition = Vector3.zero;
            }
        }
        HDScreenPanel.parent.localRotation = Quaternion.identity;
        SDKGlobalManager.Instance.LockHead(islock);
    }

    /// <summary>
    /// Collapses panel children 0–2 by scale and activates child 3, which holds the video list.
    /// </summary>
    public void VedioListButtonClick()
    {
        vodUIisOpen = true;
        controllerUI.transform.GetChild(0).localScale = Vector3.zero;
        controllerUI.transform.GetChild(1).localScale = Vector3.zero;
        controllerUI.transform.GetChild(2).localScale = Vector3.zero;
        controllerUI.transform.GetChild(3).gameObject.SetActive(true);
    }

    /// <summary>
    /// init forces the close. Otherwise it closes only when the "VideoList" child is active.
    /// Exceptions such as a missing child are swallowed, leaving the state unchanged.
    /// </summary>
    public void OnMenuClosebutton(bool init = false)
    {
        try
        {
            if (init || controllerUI.transform.GetChild(3).Find("VideoList").gameObject.activeSelf)
            {
                controllerUI.transform.GetChild(3).gameObject.SetActive(false);
                vodUIisOpen = false;
                controllerUI.transform.GetChild(0).localScale = Vector3.one;
                controllerUI.transform.GetChild(1).localScale = Vector3.one;
                controllerUI.transform.GetChild(2).localScale = Vector3.one;
            }
        }
        catch (Exception)
        {

        }
    }
    /// <summary>
    /// false pauses and true plays through the manager, not the MediaPlayer directly.
    /// </summary>
    public void PlayButtonClick(bool bo)
    {
        if (bo == false)
        {
            videoPlayerManager.Pause();
        }
        else
        {
            videoPlayerManager.Play();
        }
    }
    /// <summary>
    /// Also runs on every replay and once more from OnDestroy.
    /// </summary>
    public void upload()
    {
        if (BG)
        {
            BG.SetActive(true);
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.BiVideoRatingsReady();
    }
    private void OnDisable()
    {
        SDKGlobalManager.Instance.BackSingleClickEvent -= BackButtonClick;

        if (GVRModeController != null)
        {
            GVRModeController.ChangeModeEvent -= ModeChangeCallback;
        }
    }
    /// <summary>
    /// Clears the global lock flag, destroys the screen rig and the player's "ControllerUI" child
    /// and resets the menu. It then unhooks the replay handlers before sending a final ratings
    /// report and releasing the head lock.
    /// </summary>
    private void OnDestroy()
    {
        Global.IMAXScreenislock = false;
        if (HDScreenPanel != null && HDScreenPanel.parent != null)
        {
            GameObject.Destroy(HDScreenPanel.parent.gameObject);
        }
        OnMenuClosebutton(true);
        if (SDKGlobalManager.Instance.player != null && SDKGlobalManager.Instance.player.transform.Find("ControllerUI")!=null)
        {
            Destroy(SDKGlobalManager.Instance.player.transform.Find("ControllerUI").gameObject);
        }
        if (BG)
        {
            BG.SetActive(true);
        }
        videoPlayerManager.replay -= InitUI;
        videoPlayerManager.replay -= upload;
        upload();
        SDKGlobalManager.Instance.LockHead(false);
        System.GC.Collect();
    }

    /// <summary>
    /// Hiding only collapses the scale. It neither deactivates the panel nor calls
    /// HideOrShowHandle, so listeners are not told.
    /// </summary>
    public void ControllerUIShowOrhide(bool bol)
    {
        if (bol)
        {
            controllerUI.gameObject.SetActive(true);
            controllerUI.transform.localScale = Vector3.one;
            timer = 0;
        }
        else
        {
            controllerUI.transform.localScale = Vector3.zero;
        }
    }
}
