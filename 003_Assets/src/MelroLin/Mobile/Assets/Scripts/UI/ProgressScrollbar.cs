/*
 * Drives a video seek bar backed by an AVPro MediaPlayer. Each frame, Update copies the playback
 * position into the bar's value unless the pointer is hovering, and writes current and total time
 * as hh:mm:ss. While hovering, it turns the pointer position into a time, hitTimes, and shows it
 * in the ScrollbarHit tooltip. Seeks go through VideoPlayerManager.PlaySeek with hitTimes: on
 * press in GVR VR mode, on release while still hovered, or on exit at either end of the bar while
 * the SDK button is down. On GVR outside VR mode, pressing enlarges the grandparent panel and
 * releasing restores it.
 */
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProgressScrollbar : Scrollbar, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public MediaPlayer mediaPlayer;
    VideoPlayerManager videoPlayerManager;
    public PlayUIManager playUIManager;
    float timecount = 0;
    float currentvalue;
    bool canClicked = true;

    bool isEnter;
    Image image;
    Image m_scrollbarHit;
    /// <summary>
    /// Bar width and height in local units; the 191 defaults are replaced in Start by the
    /// RectTransform sizeDelta.
    /// </summary>
    float m_maxSizeX = 191f;
    float m_maxSizeY = 191f;
    /// <summary>
    /// Hover time in milliseconds, passed to every PlaySeek call here; it keeps its last value
    /// after the pointer leaves.
    /// </summary>
    long hitTimes = 0;
    Image scrollbarHandle;
    RectTransform pointobj;

    GameObject gvrSingleRayCaster;
    GVRModeController gvrModeController;
    /// <summary>
    /// Hover position as a fraction of the duration, clamped to 0.0001..1; OnPointerExit seeks only
    /// when it sits at one of those limits.
    /// </summary>
    float posValue;
    /// <summary>
    /// Holds the total duration in whole seconds (GetDurationMs / 1000) and keeps its last nonzero
    /// value.
    /// </summary>
    float durationMs;
    bool Hadplay;
    void Start()
    {
        if (gvrSingleRayCaster == null)
        {
            // The children GVRSingleRayCaster, ScrollbarHit, ScrollbarHandle and Scrollbarpoint
            // must exist, because the Find results are used without null checks.
            gvrSingleRayCaster = transform.Find("GVRSingleRayCaster").gameObject;
        }
        if (gvrModeController == null)
        {
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrModeController = MonoSingleton<SDKGlobalManager>.Instance.player.GetComponent<GVRModeController>();
                gvrModeController.ChangeModeEvent += ModeChangeCallback;
            }
        }
        // Applies the current VR state right away instead of waiting for a mode change; the ray
        // caster is active only outside VR mode.
        ModeChangeCallback(string.Empty, MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode);

        m_maxSizeX = GetComponent<RectTransform>().sizeDelta.x;
        m_maxSizeY = GetComponent<RectTransform>().sizeDelta.y;
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (playUIManager != null)
        {
            playUIManager.t_presenttime.text = string.Empty;
            playUIManager.t_totaltime.text = string.Empty;
        }
        if (m_scrollbarHit == null)
        {
            m_scrollbarHit = transform.Find("ScrollbarHit").GetComponent<Image>();
            m_scrollbarHit.gameObject.SetActive(false);
        }
        if (scrollbarHandle == null)
        {
            scrollbarHandle = transform.Find("ScrollbarHandle").GetComponent<Image>();
        }
        if (pointobj == null)
        {

            pointobj = (RectTransform)transform.Find("Scrollbarpoint");
        }
        videoPlayerManager = GameObject.Find("VideoPlayerManager").GetComponent<VideoPlayerManager>();
        onValueChanged.AddListener(OnValueChange);

        isEnter = false;

    }

    private void ModeChangeCallback(string arg1, bool isvr)
    {
        if (gvrSingleRayCaster != null)
        {
            gvrSingleRayCaster.SetActive(!isvr);
        }
    }

    public void OnValueChange(float val)
    {

    }

    protected void Update()
    {
        ShowVideoProgressAndTime();
        if(MessageBox.Instance != null)
        {
            // While any message box is open, hovering is cancelled every frame, so the tooltip
            // stays hidden and releasing does not seek.
            if (MessageBox.Instance.mesgBoxlist.Count > 0)
            {
                isEnter = false;
                if (m_scrollbarHit.gameObject.activeSelf)
                {
                    m_scrollbarHit.gameObject.SetActive(false);
                }
            }
        }
        if (isEnter)
        {
            Vector2 point = Vector2.zero;
            // On GVR outside VR mode the hover time follows the bar's own value and the tooltip
            // follows Scrollbarpoint; otherwise the pointer's hit point is mapped into the bar's
            // local space.
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && !MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
            {
                hitTimes = (long)(value * mediaPlayer.Info.GetDurationMs());
                m_scrollbarHit.GetComponent<RectTransform>().anchoredPosition = new Vector2(pointobj.localPosition.x, 0);
            }
            else
            {
                if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
                {
                    Vector3 p = GvrPointerInputModule.CurrentRaycastResult.worldPosition;
                    point = transform.InverseTransformPoint(p);
                }
                else
                {
                    point = transform.InverseTransformPoint(SDKGlobalManager.hit.point);
                }
                m_scrollbarHit.GetComponent<RectTransform>().anchoredPosition = new Vector2(point.x, 0);
                // Left and right of centre use different offsets. With m_maxSizeX 400, x = -100
                // gives 94.5/400 = 0.23625 and x = 100 gives 303.5/400 = 0.75875; for a 600000 ms
                // video these become hitTimes 141750 and 455250.
                if (point.x < 0)
                {
                    posValue = (point.x + 194.5f) / m_maxSizeX;
                }
                else
                {
                    posValue = (point.x + 203.5f) / m_maxSizeX;
                }
                posValue = posValue <= 0 ? 0.0001f : posValue;
                posValue = posValue > 1 ? 1 : posValue;
                hitTimes = (long)(posValue * mediaPlayer.Info.GetDurationMs());
            }

            // hitTimes / 1000 is integer division on a long, so the tooltip drops the
            // milliseconds.
            m_scrollbarHit.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = GetChangeVideoTime(Mathf.FloorToInt((float)(hitTimes / 1000)));
            // Hides the tooltip within 0.1 of either edge at ±m_maxSizeX; in the GVR non-VR branch
            // point stays zero, so the tooltip shows there.
            if (point.x > m_maxSizeX - 0.1)
            {
                m_scrollbarHit.gameObject.SetActive(false);
            }
            else if (point.x < -m_maxSizeX + 0.1)
            {
                m_scrollbarHit.gameObject.SetActive(false);
            }
            else
            {
                m_scrollbarHit.gameObject.SetActive(true);
            }
        }
        // The handle fill follows value every frame, whether playback or dragging set it.
        scrollbarHandle.fillAmount = value;
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        MonoSingleton<SDKGlobalManager>.Instance.isScrollbar = true;
        interactable = true;

        long maxtime = (long)(value * mediaPlayer.Info.GetDurationMs());

        isEnter = true;
        image.color = new Color(118f / 255f, 162f / 255f, 203f / 255f, 255f / 255f);
        m_scrollbarHit.gameObject.SetActive(true);
    }
    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        interactable = false;
        isEnter = false;
        image.color = new Color(91f / 255f, 104f / 255f, 116f / 255f, 255f / 255f);
        m_scrollbarHit.gameObject.SetActive(false);
        Debug.Log(" OnPointerExit  禁用交互");


        // Leaving with the button held while posValue sits at a limit seeks there, so dragging off
        // either end lands near the start or at the end.
        if (MonoSingleton<SDKGlobalManager>.Instance.isButtonDown)
        {
            if (posValue <= 0.0001f || posValue >= 1)
            {
                videoPlayerManager.PlaySeek(hitTimes);
            }
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // In GVR VR mode the seek happens on press; outside VR mode the press instead doubles the
        // grandparent's scale and moves it to y -150, which OnPointerUp undoes.
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            videoPlayerManager.PlaySeek(hitTimes);
        }
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && !MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            transform.parent.parent.localScale = Vector3.one * 2;
            transform.parent.parent.localPosition = new Vector3(0, -150, -0.06106496f);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && !MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            transform.parent.parent.localScale = Vector3.one;
            transform.parent.parent.localPosition = new Vector3(0, -100.667f, -0.06106496f);
        }
        if (isEnter)
        {
            videoPlayerManager.PlaySeek(hitTimes);
        }
    }


    void ShowVideoProgressAndTime()
    {
        if (mediaPlayer == null || mediaPlayer.Control == null || mediaPlayer.Info == null)
        {
            return;
        }

        // Skips frames whose ratio is NaN, for example 0 ms over a 0 ms duration before media info
        // is ready.
        if (float.IsNaN(mediaPlayer.Control.GetCurrentTimeMs() / mediaPlayer.Info.GetDurationMs()))
        {
            return;
        }
        if (isEnter == false)
        {
            playUIManager.progressScrollbar.value = mediaPlayer.Control.GetCurrentTimeMs() / mediaPlayer.Info.GetDurationMs();
        }
        if (Global.playSceneCurrentVedioDetail != null)
        {
        }
        int currenttime = 0;
        // The cast applies before the division, so the time is cut to whole seconds: 65432.7 ms
        // gives 65, shown as 00:01:05.
        if ((int)mediaPlayer.Control.GetCurrentTimeMs() / 1000 != 0)
        {
            currenttime = (int)mediaPlayer.Control.GetCurrentTimeMs() / 1000;
        }
        string text = GetChangeVideoTime(currenttime);
        if (playUIManager.t_presenttime != null)
        {
            playUIManager.t_presenttime.text = text;
        }
        if ((int)mediaPlayer.Info.GetDurationMs() > 0)
        {
            if ((int)mediaPlayer.Info.GetDurationMs() / 1000 != 0)
            {
                durationMs = (int)mediaPlayer.Info.GetDurationMs() / 1000;
            }
            if (playUIManager.t_totaltime != null)
            {
                playUIManager.t_totaltime.text = GetChangeVideoTime((int)durationMs);
            }
        }
    }

    /// <summary>
    /// 返回时分秒格式
    /// </summary>
    private string GetChangeVideoTime(int time)
    {
        // TimeSpan splits the seconds and each part is zero-padded to two digits, so 3725 gives
        // 01:02:05; Hours excludes whole days, so 90000 seconds shows as 01:00:00.
        System.TimeSpan ts = new System.TimeSpan(0, 0, time);
        string strTime = "";
        strTime = AddDigitsToTime(ts.Hours) + ":" +
                  AddDigitsToTime(ts.Minutes) + ":" +
                  AddDigitsToTime(ts.Seconds);
        return strTime;
    }
    private string AddDigitsToTime(int num)
    {
        if (num < 10)
        {
            return "0" + num.ToString();
        }
        else
        {
            return num.ToString();
        }
    }
}
