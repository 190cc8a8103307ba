/*
 * Drives the in-app update flow on Android headsets: it compares the server's update info with the
 * installed version, fills the update panel and decides which of its buttons show, starts the
 * native download, and reacts to the status strings the native side sends back through
 * AndroidMgr.UpdateCallback. AppUpdateSceneUIMgr calls ContrastAppInfo, which sets isUpdate and
 * appurl, and NowUpdate then passes appurl on to start the download. Progress and install messages
 * arrive in AndroidUpDateCallback, which stores the APK path that InstallApp later hands to the
 * installer. Skipping a version saves it in PlayerPrefs, so later checks stay silent for that
 * exact version.
 */
using Data;
using DG.Tweening;
using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 跟UI相关的东西都放这里｀
/// </summary>
public class AppUpdateMgr : MonoBehaviour
{
    /// <summary>
    /// Found by name in Awake on the "SydeviaUpdate" object; its UpdateCallback delivers the
    /// download and permission status strings handled by AndroidUpDateCallback.
    /// </summary>
    private AndroidMgr androidMgr;
    public TextMeshProUGUI mShowText;
    public TextMeshProUGUI versioninfo;

    public GameObject btns;
    public Button latestBtn;
    public Button dontUpdateBtn;
    public Button updateBtn;

    public Slider downloadProgress;
    public TextMeshProUGUI progresstext;
    public GameObject updateUI;
    public GameObject appmarketUI;

    public Transform applistParent;
    public Button appmarketbackBtn;

    bool canconnectinter = false;

    /// <summary>
    /// Download URL from the last compared update info; NowUpdate and the no-network pause both
    /// pass it to the native side, and it stays null until ContrastAppInfo runs to its end.
    /// </summary>
    string appurl;
    AppUpdateSceneUIMgr appUpdateSceneUIMgr;
    /// <summary>
    /// Stays true once a newer version was seen; ContrastAppInfo sets it back to false only on the
    /// package-mismatch and ignored-version paths.
    /// </summary>
    bool isUpdate = false;
    private AndroidJavaObject mContext;
    private AndroidJavaObject intentUtil;

    /// <summary>
    /// PlayerPrefs key for the version string the user chose not to be reminded about, kept in the
    /// same dotted form as newVersion.
    /// </summary>
    string ignoreversion = "IgnoreVersion";
    #region 顶部安装模块
    public Button updataBtn;//顶部安装按
    /// <summary>
    /// Filled from the "Installing|" callback and used by InstallApp and by the post-permission
    /// install; it stays null until that message arrives.
    /// </summary>
    private string apkPath;
    #endregion

    private void Awake()
    {
        // OnApplicationFocus shows this button again once the download reached 100%, so the user
        // can restart installation of the stored APK.
        updataBtn.onClick.AddListener(delegate () { InstallApp(); });
        androidMgr = GameObject.Find("SydeviaUpdate").GetComponent<AndroidMgr>();
        androidMgr.UpdateCallback += AndroidUpDateCallback;
        downloadProgress.value = 0;

        progresstext.text = "0%";

        // The current activity and the native helper are created once here; StoreArrEnable passes
        // them to the helper's static calls.
        mContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        intentUtil = new AndroidJavaObject("com.priteto.utils.IntentUtlis");
        DbgLog.Dbg.Log(Logtag.Lornedor,"本地版本："+Application.version );

    }

    /// <summary>
    /// Each time the object is enabled, the update panel is shown and the market list is hidden.
    /// </summary>
    void OnEnable()
    {
        updateUI.SetActive(true);
        appmarketUI.SetActive(false);
    }

    void Start()
    {
        btns.SetActive(true);
        appUpdateSceneUIMgr = gameObject.GetComponent<AppUpdateSceneUIMgr>(); 

        updateBtn.onClick.AddListener(NowUpdate);
        dontUpdateBtn.onClick.AddListener(delegate () { NoUpdate(); });
        // The version to skip is read from Global.AppUpdateinfo at the moment of the click.
        latestBtn.onClick.AddListener(delegate () { LatestUpdate(Global.AppUpdateinfo); });
        appmarketbackBtn.onClick.AddListener(delegate () {
            appmarketUI.SetActive(false);
            updateUI.SetActive(true);
        });

    }
    /// <summary>
    /// 有新版本
    /// </summary>
    public bool ContrastAppInfo(AppUpdateInfo updateinfo)
    {
        AppUpdateInfo info = updateinfo;
        try
        {
           
            DbgLog.Dbg.Log(Logtag.Lornedor," 对比信息");

            // The PackageName in the BuildConfig text asset must equal the server's packageName,
            // or the info counts as no update; a null info returns false the same way.
            TextAsset buildconfig = Resources.Load<TextAsset>("BuildConfig");
            JsonData buildParams = JsonMapper.ToObject(buildconfig.text);
            if (info == null || info.packageName != buildParams["PackageName"].ToString())
            {
                isUpdate = false;
                return isUpdate;
            }
            // Versions must have at least three dot-separated integers; a missing part or a
            // non-number throws, and the catch below returns isUpdate as it stood.
            string[] strVersion = info.newVersion.Split('.');
            int upgVersionA = int.Parse(strVersion[0]);
            int upgVersionB = int.Parse(strVersion[1]);
            int upgVersionC = int.Parse(strVersion[2]);
            DbgLog.Dbg.Log(Logtag.Lornedor , "upgVersionA: " + upgVersionA + " upgVersionB: " + upgVersionB + " upgVersionC: " + upgVersionC);

            // Only an exact match of all three parts with the stored skipped version stops the
            // prompt: stored "2.1.0" and remote "2.1.0" returns false, while remote "2.1.1" goes
            // on.
            string ignoreversionid= PlayerPrefs.GetString(ignoreversion);
            if (!string.IsNullOrEmpty(ignoreversionid))
            {
             string[] strVersion2 = ignoreversionid.Split('.');
             int upgVersionA2 = int.Parse(strVersion2[0]);
             int upgVersionB2 = int.Parse(strVersion2[1]);
             int upgVersionC2 = int.Parse(strVersion2[2]);
             if (upgVersionA == upgVersionA2 && upgVersionB == upgVersionB2 && upgVersionC == upgVersionC2)
                {
                    Debug.Log("已忽略 ");
                    isUpdate = false;
                    return isUpdate;
                }

            }
            // The panel texts are filled before the comparison, so they are set even when the
            // remote version is not newer; swapping spaces for no-break spaces stops the
            // description from wrapping at those spaces.
            mShowText.text = "发布时间：" + info.updateTime + "\n本版号：" + info.newVersion;
            versioninfo.text = info.updateDesc.Replace(" ", "\u00A0");
            string[] strVersionCur = Application.version.Split('.');
            int currentVersionA = int.Parse(strVersionCur[0]);
            int currentVersionB = int.Parse(strVersionCur[1]);
            int currentVersionC = int.Parse(strVersionCur[2]);
            DbgLog.Dbg.Log(Logtag.Lornedor, "currentVersionA: " + currentVersionA + "currentVersionB: " + currentVersionB + "currentVersionC: " + currentVersionC);
            // Compares major, then minor, then patch: remote 1.2.10 against local 1.2.9 has equal
            // major and minor and 10 > 9, so isUpdate becomes true, while remote 1.1.9 against
            // 1.2.0 fails every branch and changes nothing.
            if (upgVersionA > currentVersionA)
            {
                isUpdate = true;
            }
            else if (upgVersionA == currentVersionA && upgVersionB > currentVersionB)
            {
                isUpdate = true;
            }
            else if (upgVersionA == currentVersionA && upgVersionB == currentVersionB && upgVersionC > currentVersionC)
            {
                isUpdate = true;
            }
            DbgLog.Dbg.Log(Logtag.Lornedor,"是否可以升级: " + isUpdate + "  远端版本: " + info.newVersion + "  本地：" + Application.version);
            //强制升级
            CheckIsForce(info);

            // 赋值 升级 地址
            appurl = info.downUrl;
        }
        catch (Exception)
        {
        }

        return isUpdate;
    }
    /// <summary>
    /// 强制升级检测
    /// </summary>
    private void CheckIsForce(AppUpdateInfo updateinfo)
    {
        // Acts only when an update was found; appOption "1" hides both skip buttons so updating is
        // the only choice, and any other value shows them again.
        if (isUpdate)
        {
            DbgLog.Dbg.Log(Logtag.Lornedor,"有版本更新！");
            if (updateinfo.appOption == "1")
            {
                dontUpdateBtn.gameObject.SetActive(false);
                latestBtn.gameObject.SetActive(false);
                DbgLog.Dbg.Log(Logtag.Lornedor, "强制升级");

            }
            else
            {
                dontUpdateBtn.gameObject.SetActive(true);
                latestBtn.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    void NowUpdate()
    {
        // Only the Pico and GVR models start a download, and the other models leave the panel as
        // it is; CheckPermission receives appurl, and progress then comes back through
        // AndroidUpDateCallback.
        switch (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel)
        {
            case EquipmentModel.Pico:
                {
                    if (btns)
                    {
                        btns.SetActive(false);
                    }
                    downloadProgress.gameObject.SetActive(true);
                    AndroidInterface.CheckPermission(appurl);
                    break;
                }
            case EquipmentModel.PicoLauncher:
                break;
            case EquipmentModel.EVDELIA:
                break;
            case EquipmentModel.GVR:
                {
                    if (btns)
                    {
                        btns.SetActive(false);
                    }
                    downloadProgress.gameObject.SetActive(true);
                    AndroidInterface.CheckPermission(appurl);
                    break;
                }
            case EquipmentModel.GVRSDK:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 不更新
    /// </summary>
    void NoUpdate()
    {
        // In the main scene the panel is closed in place and the menu and login UI come back; in
        // any other scene, AppUpdateSceneUIMgr.LoadScene activates the preloaded main scene.
        if (SceneManager.GetActiveScene().name.ToString().Contains("EVDELIAMainUi"))
        {
            appUpdateSceneUIMgr.mainUI.GetComponent<UIMainCenter>().m_mainMenuCanvasObj.gameObject.SetActive(true);
            appUpdateSceneUIMgr.updateUI.gameObject.SetActive(false);
            appUpdateSceneUIMgr.m_loginUI.gameObject.SetActive(true);
        }
        else
        {
            appUpdateSceneUIMgr.LoadScene();

        }

    }

    /// <summary>
    /// 本版不提示
    /// </summary>
    /// <param name="updateinfo"></param>
    void LatestUpdate(AppUpdateInfo updateinfo)
    {
      
        // After this, ContrastAppInfo returns false for this exact version until a different
        // version is offered.
        PlayerPrefs.SetString(ignoreversion, updateinfo.newVersion);
        if (SceneManager.GetActiveScene().name.ToString().Contains("EVDELIAMainUi"))
        {
            appUpdateSceneUIMgr.mainUI.GetComponent<UIMainCenter>().m_mainMenuCanvasObj.gameObject.SetActive(true);
            appUpdateSceneUIMgr.updateUI.gameObject.SetActive(false);
            appUpdateSceneUIMgr.m_loginUI.gameObject.SetActive(true);
        }
        else
        {
            appUpdateSceneUIMgr.LoadScene();

        }
    }
    /// <summary>
    /// Android调起只回调方法
    /// </summary>
    /// <param name="str"></param>
    void AndroidUpDateCallback(string str)
    {
        // Messages are "Tag|value" strings matched with Contains in this order, so the first
        // matching branch wins.
        Debug.Log("  升级回调：" + str);
        if (str.Contains("Permit|1"))
        {
            Debug.LogError("YC ——————> Permit|1");
        }
        else if (str.Contains("Permit|2"))
        {
            Debug.LogError("YC ——————> Permit|2");
        }
        else if (str.Contains("PermissionStatus|110"))
        {
            Debug.LogError("YC ——————> 调起提示框 110");
            AndroidInterface.PromptBox(1);
        }
        else if (str.Contains("PermissionStatus|120"))
        {
            Debug.LogError("YC ——————> 调起提示框 120");
            AndroidInterface.PromptBox(1);
        }
        else if (str.Contains("DownloadProgress|"))
        {
            // For example, "DownloadProgress|45%" becomes 45, the slider gets 0.45 and the text
            // "45%"; a non-numeric value throws from int.Parse.
            int temp = int.Parse(str.Replace("DownloadProgress|", string.Empty).Replace("%", string.Empty));
            downloadProgress.value = temp / 100f;
            progresstext.text = temp + "%";
            Debug.Log("@@@FileUpdateMgr DownloadProgress---" + temp + "%");
        }
        else if (str.Contains("Installing"))
        {
            // Takes the path from "Installing|<path>" before calling InstallApp, which needs it.
            apkPath = str.Replace("Installing|", string.Empty);
            Debug.LogError("YC ——————> 安装包路径：" + apkPath);
            InstallApp();
        }
        //7.0之后 权限改变   requestPermissions 请求权限 返回码
        else if (str.Contains("externalPermissions"))
        {
            // Expects "externalPermissions|<code>|<result>"; only code 50 with result -1 leads to
            // installing the stored apkPath.
            string[] temparr = str.Split('|');
            if (int.Parse(temparr[1]) == 50 && int.Parse(temparr[2]) == -1)
            {
                Debug.LogError("Yes 此时已经获取到了安装权限 调用installApp方法安装apk");
                AndroidInterface.InstallApp(apkPath);
            }
            else
            {
                Debug.LogError("No 安装apk  external[1]: " + temparr[1] + "  external[2]: " + temparr[2]);
            }

        }
        else if (str.Contains("Download Error"))
        {
            Debug.LogError("下载出错啦，退出应用再试一次吧");
            // After a download error with no network, the native download for appurl is paused and
            // isNoNet is set; with a network it only clears isNoNet.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogError("没有网络 暂停下载");
                isNoNet = true;
                AndroidInterface.PauseDownload(appurl);
            }
            else
            {
                isNoNet = false;
            }
        }
    }
    #region 顶部安装托盘
    /// <summary>
    /// 安装应用
    /// </summary>
    void InstallApp()
    {
        // With install permission, the native installer gets apkPath directly; without it,
        // permission is requested, and the "externalPermissions" callback finishes the install.
        bool permissionFlag = AndroidInterface.HasInstallPermission();
        if (permissionFlag)
        {
            Debug.LogError("YC ——————> 有安装权限 直接调用Android安装方法");
            AndroidInterface.InstallApp(apkPath);
        }
        else
        {
            Debug.LogError("YC ——————> 没有权限 则直接调用申请权限方法;  权限如获取到  Android自动调用安装方法调起安装");
            AndroidInterface.ApplyForInstallationPermissions();
        }
    }
    #endregion
    /// <summary>
    /// 关闭是用于VR版本更新UI
    /// </summary>
    public void CloseAppdateUI()
    {
        // Hides only the first child, so this component itself stays active.
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// 管理市场
    /// </summary>
    /// 
    private bool isNoNet = false;
    /// <summary>
    /// Markets installed on the device, parsed from the native JSON list; it keeps its previous
    /// value when the native call returns null.
    /// </summary>
    List<AppMarketInfo> marketlist;
    GameObject appitem;
    private void StoreArrEnable()
    {
        // Runs only on models whose name contains "GVR".
        if (!MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            return;
        }
        string applist = null;
        applist = intentUtil.CallStatic<string>("installedAppMarketList", mContext);
        Debug.Log("已安装 应用市场列表：" + applist);


        if (applist != null)
        {
            marketlist = JsonConvert.DeserializeObject<List<AppMarketInfo>>(applist);
        }

        if (appitem == null)
        {
            appitem = Resources.Load<GameObject>("Prefabs/Btn_AppStoreItem");
        }

        // Existing buttons under applistParent are destroyed each time, so the list is rebuilt
        // instead of growing.
        Button[] btnarr = applistParent.GetComponentsInChildren<Button>();

        foreach (Button b in btnarr)
        {
            Destroy(b.gameObject);
        }

        // With exactly one market no buttons are built, so the list stays empty.
        if (marketlist != null && marketlist.Count == 1)
        {
            return;
        }
        if (marketlist != null)
        {
            for (int i = 0; i < marketlist.Count; i++)
            {
                AppMarketInfo inf = marketlist[i];
                GameObject tempappitem = Instantiate(appitem, applistParent);

                tempappitem.GetComponent<AppStoreItem>().apppackname = inf.packname;
                tempappitem.name = inf.packname;
                tempappitem.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = inf.appname;
                // Each button passes the package name stored as the item's name to GotoAppMarket,
                // together with a fixed package string.
                tempappitem.GetComponent<Button>().onClick.AddListener(delegate () {
                    intentUtil.CallStatic("GotoAppMarket", mContext, tempappitem.name,"com.pritetogd.cmccvrgvr");//去应用商店
                });

            }
        }
    }
    private bool isfirstOpen = true;
    void OnApplicationFocus(bool focus)
    {
        // The first focus gain is skipped; after that, regaining focus once the slider reached 1
        // (100%) shows the install button again.
        if (isfirstOpen && focus)
        {
            isfirstOpen = false;
            return;
        }
        if (downloadProgress.value >= 1)
        {
            updataBtn.gameObject.SetActive(true);
        }
    }

}
