/*
 * Picks which screen model in modellist to show for the current video's type. On a GVR SDK in an
 * IMAX scene, it can also ask the viewer to switch to VR for 3D content. Start subscribes SetModel
 * to the VideoPlayerManager's SetModel event and HideAllModel to its replay event, and on GVR adds
 * the mode-change event; it then runs SetModel once. SetModel hides every model and stops if no
 * detail data is loaded. Otherwise it maps videoType to an index, enables that model and removes
 * each eye's opposite layer from the stereo cameras.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SettingPlayModel : MonoBehaviour
{
    PlaySceneVideoDetail playSceneVideoDetail;

    /// <summary>
    /// Indexed directly by videoType, so entries are needed at every type index used, up to 13; a
    /// missing or null entry throws inside the try in SetModel and is swallowed, which also skips
    /// the 3D prompt.
    /// </summary>
    public GameObject[] modellist;
    VideoPlayerManager videoPlayerManager;
    GameObject bgManager;
    GVRModeController vrmodelctr;
    /// <summary>
    /// Only ever set to true here, so the 3D prompt appears at most once per instance.
    /// </summary>
    bool isTip3D;
    GameObject vod3DTipBoxObj;
    /// <summary>
    /// Holds the index picked by the previous SetModel call and stays 0 until detail data first
    /// arrives.
    /// </summary>
    int videotype;
    // Use this for initialization
    void Start()
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            vrmodelctr = MonoSingleton<SDKGlobalManager>.Instance.player.GetComponent<GVRModeController>();
            if (vrmodelctr)
            {
                vrmodelctr.ChangeModeEvent += ModeChangeCallback;
            }
        }
        if (bgManager == null)
        {
            bgManager = GameObject.Find("BGManager");
        }
        videoPlayerManager = GetComponent<VideoPlayerManager>();
        videoPlayerManager.SetModel += SetModel;
        videoPlayerManager.replay += HideAllModel;
        playSceneVideoDetail = videoPlayerManager.playSceneVideoDetail;
        SetModel();
    }

    /// <summary>
    /// Only the "end" phase re-applies the model and closes any open 3D prompt; the bool argument
    /// is ignored.
    /// </summary>
    private void ModeChangeCallback(string arg1, bool arg2)
    {
        if (arg1 == "end")
        {
            SetModel();
            if (vod3DTipBoxObj != null)
            {
                MessageBox.Instance.DeleteBox(vod3DTipBoxObj, false);
            }
        }
    }

    public void HideAllModel()
    {
        for (int i = 0; i < modellist.Length; i++)
        {
            if (modellist[i] != null)
            {
                modellist[i].SetActive(false);
            }
        }
    }

    void SetModel()
    {
        HideAllModel();
        // Uses videotype from the previous call: in an IMAX scene outside VR mode it turns child 1
        // of that model back on, and the try block below may turn it off again on GVR.
        if (videotype != 0)
        {
            if (SceneManager.GetActiveScene().name.ToString().Contains("IMAX"))
            {
                if (modellist[videotype] != null)
                {
                    if (modellist[videotype].transform.childCount > 1)
                    {
                        if (Global.GVR_IsVRMode == false)
                        {
                            modellist[videotype].transform.GetChild(1).gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        // Without detail data only the hiding above happens; bgManager, videotype and the camera
        // masks keep their old state.
        if (playSceneVideoDetail.contentsDetailData == null)
        {
            return;
        }
        Debug.Log("  -----------------    SetModel  ");
       
        if (bgManager != null && bgManager.activeSelf == false)
        {
            bgManager.SetActive(true);
        }
        // Copied before the switch so case 11 can redirect the index to model 4 while the log
        // below still prints the raw type 11.
        videotype = playSceneVideoDetail.contentsDetailData.videoType;
        string contentTypeStr = string.Empty;

        switch (playSceneVideoDetail.contentsDetailData.videoType)
        {
            case 1:
                contentTypeStr = "巨幕2D";
                break;
            case 2:
                contentTypeStr = "巨幕3D上下";
                break;
            case 3:
                contentTypeStr = "巨幕3D左右";
                break;
            case 4:
                contentTypeStr = "1802D";
                break;
            case 5:
                contentTypeStr = "3602D";
                break;
            case 6:
                contentTypeStr = "1803D上下";
                break;
            case 7:
                contentTypeStr = "1803D左右";
                break;
            case 8:
                contentTypeStr = "3603D上下";
                break;
            case 9:
                contentTypeStr = "3603D左右";
                break;
            case 11:
                contentTypeStr = "1802D 1:1";//用4号模型展示
                videotype = 4;
                break;
            case 13:
                // A BGManager hidden here is turned back on by the next SetModel call that gets
                // past the null check.
                contentTypeStr = "巨幕竖屏";
                if (bgManager != null)
                {
                    bgManager.SetActive(false);
                }
                break;

        }
        Debug.Log(playSceneVideoDetail.contentsDetailData.cnName + "               视频类型：" + playSceneVideoDetail.contentsDetailData.videoType + "              对应： " + contentTypeStr);

        // Any exception in this block is swallowed, but SetCullingMask below still runs.
        try
        {
            modellist[videotype].SetActive(true);

            if (SceneManager.GetActiveScene().name.ToString().Contains("IMAX"))
            {
                if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
                {
                    // On GVR outside VR mode child 1 is turned off and, the first time only,
                    // playback pauses and a two-button prompt appears; SwitchtoNormal has an empty
                    // body, so declining does not resume playback here.
                    if (Global.GVR_IsVRMode == false && modellist[videotype].transform.childCount > 1)
                    {
                        modellist[videotype].transform.GetChild(1).gameObject.SetActive(false);
                        if (isTip3D == false)
                        {
                            videoPlayerManager.Pause();
                            vod3DTipBoxObj = MessageBox.Instance.ShowTwoBtnBox("本片为3D影片，裸眼无3D效果，观看3D可使用VR设备双目模式观看。是否切换模式？",
                          Color.white, SwitchtoVR, SwitchtoNormal, "切换模式", "不切换");

                            isTip3D = true;
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }

        SetCullingMask();
    }

    void SwitchtoVR()
    {
        // vrmodelctr is set in Start only on a GVR SDK, which is also the only case in which the
        // prompt leading here is shown.
        vrmodelctr.PlayerSceneSwitchVR.Invoke();
    }
    void SwitchtoNormal()
    {

    }

    /// <summary>
    /// Clears the RightEye layer bit from the left camera's mask and the LeftEye bit from the right
    /// camera's; a missing camera is skipped. For example, if RightEye were layer 9, the left mask
    /// would lose bit 1 &lt;&lt; 9 = 512.
    /// </summary>
    void SetCullingMask()
    {
        Debug.Log("----leftCam是不是为空：" + (MonoSingleton<SDKGlobalManager>.Instance.leftCamera == null));
        Debug.Log("---rightCam-是不是为空:" + (MonoSingleton<SDKGlobalManager>.Instance.rightCamera == null));

        Camera leftCam = MonoSingleton<SDKGlobalManager>.Instance.leftCamera;
        if (leftCam)
        {
            leftCam.cullingMask &= ~(1 << LayerMask.NameToLayer("RightEye"));
        }
        Camera rightCam = MonoSingleton<SDKGlobalManager>.Instance.rightCamera;
        if (rightCam)
        {
            rightCam.cullingMask &= ~(1 << LayerMask.NameToLayer("LeftEye"));
        }
    }


    private void OnDestroy()
    {
        videoPlayerManager.replay -= SetModel;
    }
}
