/*
 * Shows a floating controller panel in the panorama image player, hides it after a few idle
 * seconds, and shows it again when the view tilts down in GVR VR mode or when a button is
 * released. Whether the panel is shown is kept only in `controllerUI.transform.localScale.x` (0 or
 * 1). Each visibility change goes through `HideOrShowHandle`, which also toggles the SDK
 * controller handle. `Start` begins loading the main scene asynchronously and stores the
 * operation. The back button later sets `allowSceneActivation` on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sydevia;


public class ImagePlayUIManager : MonoBehaviour {

    public GameObject controllerUI;

    public Button backbtn;

    public GameObject hotSpots;

    /// <summary>
    /// Seconds since the panel was last shown or pointed at; once it reaches `timeCD` the panel is
    /// hidden.
    /// </summary>
    private float timer;

    private ImagePlayManager imagePlayManager;

    /// <summary>
    /// Idle seconds before the panel auto-hides.
    /// </summary>
    float timeCD = 5;
    // Use this for initialization
    void Start () {
        imagePlayManager = GetComponent<ImagePlayManager>();
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackButtonClick;
        backbtn.onClick.AddListener(BackButtonClick);
        // The stored operation is shared through `AsySceneLoadManager`; `BackButtonClick` sets its
        // `allowSceneActivation` to true.
        MonoSingleton<AsySceneLoadManager>.Instance.MainSceneload = SceneManager.LoadSceneAsync("EVDELIAMainUi");
    }
	
	// Update is called once per frame
	void Update () {
        // The timer runs before the show/hide checks, so a reset made in `UIShowOrHide` counts
        // from the next frame.
        UIDisplaytimer();
        UIShowOrHide();
    }

    private void UIDisplaytimer()
    {
        if (timer < timeCD)
        {
            timer += Time.deltaTime;
            return;
        }
        else
        {
            // The exact comparison holds because the scale is only ever set to `Vector3.zero` or
            // `Vector3.one`.
            if (controllerUI.transform.localScale.x == 1)
            {
                controllerUI.transform.localScale = Vector3.zero;
                HideOrShowHandle(false);
            }
            return;
        }
    }

    void UIShowOrHide()
    {

        // Pointing at UI resets the timer every frame, so the panel never auto-hides while it is
        // being used.
        if (MonoSingleton<SDKGlobalManager>.Instance.isUI)
        {
            timer = 0;
        }

        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            // This compares the raw quaternion x component, not an angle in degrees, against a
            // fixed threshold.
            if (MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.rotation.x > 0.169864f)
            {
                //判断有没有提示框
                if (MessageBox.Instance.mesgBoxlist.Count > 0)
                {
                    // Returning here also skips the button-release handling for this frame while a
                    // message box is open.
                    return;
                }
                if (controllerUI.transform.localScale.x == 0)
                {
                    controllerUI.transform.localScale = Vector3.one;
                    HideOrShowHandle(true);
                }
                timer = 0;              

            }
        }
        if (MonoSingleton<SDKGlobalManager>.Instance.isButtonUp)
        {
            //判断有没有提示框
            if (MessageBox.Instance.mesgBoxlist.Count > 0)
            {
                    HideOrShowHandle(true);
            }
            // A release toggles the panel: if hidden and not over UI it is shown; if shown and not
            // over UI it is hidden.
            if (controllerUI.transform.localScale.x == 0 && !MonoSingleton<SDKGlobalManager>.Instance.isUI)
            {

                Debug.Log("隐藏变  显示");
                controllerUI.transform.localScale = Vector3.one;
                HideOrShowHandle(true);
                return;
            }
            if (MonoSingleton<SDKGlobalManager>.Instance.isUI)
            {
                Debug.Log("打到了UI  显示");
                timer = 0;
                return;
            }
            else
            {
                if (controllerUI.transform.localScale.x==1)
                {
                    Debug.Log("没达到UI  隐藏");
                    controllerUI.transform.localScale = Vector3.zero;
                    HideOrShowHandle(false);
                }
                return;
            }

        }

    }

    public void HideOrShowHandle(bool isShow)
    {
        Debug.Log("显示隐藏：" + isShow);
        MonoSingleton<SDKGlobalManager>.Instance.HideOrShowHandle(isShow);
        // Turns the panel to the camera's current rotation so it appears in front of the view.
        controllerUI.transform.localRotation = MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.localRotation;
        if (isShow)
        {
            // Showing restarts the idle countdown, so every reveal gets the full `timeCD` seconds.
            timer = 0;
        }
    }

    void BackButtonClick()
    {

        ImageCacheManager.ClearPanoramaCache();
        LoadingManager.Instance.LoadingSetActiv(false, -1);

        controllerUI.SetActive(false);
        hotSpots.SetActive(false);

        MonoSingleton<SDKGlobalManager>.Instance.HideOrShowHandle(true);
        //上报退出
        BiReportInterface.ReportPanoramaPlayInfo();

        MonoSingleton<AsySceneLoadManager>.Instance.MainSceneload.allowSceneActivation = true;
    }

    private void OnDestroy()
    {
        // Leaves the handle visible and drops the event subscription so the singleton does not
        // call back into a destroyed object.
        MonoSingleton<SDKGlobalManager>.Instance.HideOrShowHandle(true);
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackButtonClick;

        //上报退出
        BiReportInterface.ReportPanoramaPlayInfo();
    }

}
