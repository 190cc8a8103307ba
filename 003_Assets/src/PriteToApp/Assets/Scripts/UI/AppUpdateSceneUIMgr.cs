/*
 * Runs the update check at startup and switches between the update panel and the main UI. Start
 * waits for the EPG data, moves EPGStatus to the update-info step, preloads the EVDELIAMainUi
 * scene with activation held back, and then either shows the update panel or lets that scene
 * activate. The object survives the scene change, so update info that later comes through
 * HttpInterface.GetAppUpdateGlgt runs the same comparison from the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppUpdateSceneUIMgr : MonoBehaviour
{
    public GameObject mainUI;
    public GameObject m_loginUI;
    public GameObject updateUI;

    AppUpdateMgr appUpdateMgr;
    void Awake() // the program's start (nothing in the repo calls it): modules, headset SDK, device info
    {
        ModulesMgr.RegisterModules(); MonoSingleton<SDKGlobalManager>.Instance.Init(GetComponent<SydeviaBuildConfig>()); DontDestroyOnLoad(SDKGlobalManager.Instance.player);
        BiReportInterface.GetAppSystemInfo(); Global.s_mac = BiReportInterface.s_appSystemInfo.mac; BiReportInterface.GetDevicesFlowNumber(); BiReportInterface.GetStartBusinessFlowNumber();
    }
    IEnumerator Start()
    {
        // the update check needs the EPG config and categories loaded and the server's update info
        yield return new WaitUntil(() => MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList.Count > 0 && HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting);
        // Setting the status hands over to the update-info step, and the next wait ends when the
        // status is back at Waiting.
        HttpInterface.Instance.CurrentEPGStatus = EPGStatus.GetAppUpdateinfo;
        yield return new WaitUntil(() => HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting);
        DontDestroyOnLoad(gameObject);
        // The MainSceneload setter turns off allowSceneActivation, so the scene loads but only
        // activates in LoadSceneAsy.
        MonoSingleton<AsySceneLoadManager>.Instance.MainSceneload = SceneManager.LoadSceneAsync("EVDELIAMainUi");
        appUpdateMgr = transform.GetComponent<AppUpdateMgr>();
        if (appUpdateMgr.ContrastAppInfo(Global.AppUpdateinfo) == true)
        {
            ShowUpdateUI();
        }
        else
        {
            LoadScene();
        }

        // Subscribed after the first check, so only update info delivered later reaches
        // GetAppUpdate.
        HttpInterface.GetAppUpdateGlgt += GetAppUpdate;
    }
    /// <summary>
    /// 获取升级回调
    /// </summary>
    void GetAppUpdate(AppUpdateInfo data)
    {
        if (appUpdateMgr.ContrastAppInfo(data) == true)
        {
            ShowUpdateUI();
        }
        else
        {
            // A later check that finds nothing shows a message box instead of loading a scene.
            MessageBox.Instance.ShowNoBtnBox("没有检查到新版本", Color.white, 3);
        }
    }
    void ShowUpdateUI()
    {

        if (SceneManager.GetActiveScene().name.ToString().Contains("EVDELIAMainUi"))
        {
            //隐藏主场景   
            mainUI.GetComponent<UIMainCenter>().m_mainMenuCanvasObj.gameObject.SetActive(false);
        }
        else
        {
            MonoSingleton<UIMainCenter>.Instance.HideAllUI();//隐藏 未连接 未登录ui
        }

        updateUI.SetActive(true);

        m_loginUI.SetActive(false);
    }
    void ShowMainUI()
    {
        updateUI.SetActive(false);

        MonoSingleton<UIMainCenter>.Instance.RecoveryAllUI();

    }
    public void LoadScene()
    {
        StartCoroutine(LoadSceneAsy());
    }
    IEnumerator LoadSceneAsy()
    {
        ShowMainUI();
        // The short wait comes after the UI switch; activation is allowed only while the active
        // scene name still contains "AppUpdate".
        yield return new WaitForSeconds(0.1f);
        if (SceneManager.GetActiveScene().name.Contains("AppUpdate"))
        {
            MonoSingleton<AsySceneLoadManager>.Instance.MainSceneload.allowSceneActivation = true;
        }
    }
}
