/*
 * Runs one install screen for either an APK or a plugin-backed content file, moving a private
 * status value through download, install and open steps. OnPageDataUpdate must run first: it fills
 * PageState from the bundle and publishes it in the static stateStatic field, which OnPageStart,
 * the layout methods and the install handlers read. CheckUi derives the starting status from the
 * installed package version and the plugin file on disk. UpdateUi maps each status to a layout,
 * and the install button acts on whatever status is current. Plugin downloads run as a
 * DownloadManager coroutine that FixedUpdate polls by task key until it succeeds or fails.
 */
using System;
using CurvedUI;
using Download;
using static Download.DownloadTask;
using Network;
using Plugin;
using Model.UI;
using UI.Base;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;
using Utils.Image;
using System.Web;

namespace UI.Main.Home
{
    public class AppInstallPage : BasePage<AppInstallPageState>
    {
        public const string Path = "/AppInstall";
        public const string KeyAppDetailPageState = "AppDetailPageState";
        public const string KeyAppType = "AppType";
        
        //用于页面数据传递
        private static AppInstallPageState stateStatic = null;

        private RawImage _cover;
        private Text _title;
        private Text _title2;
        private Slider _progress;
        private Text _progressText;
        private Button _installOpenBtn;
        private Text _installOpenBtnText;
        private Button _cancelBtn;

        /// <summary>
        /// Current step of the install flow; CheckUi, the click handlers, FixedUpdate and
        /// TheAppInstalled set it, and UpdateUi turns it into a layout.
        /// </summary>
        private InatallStatus status;

        /// <summary>
        /// Key shared by StartDownload and the FixedUpdate polling; for example, plugin id 42 gives
        /// "plugin-42".
        /// </summary>
        private string _pluginDownTaskKey;
        private string _pluginDownloadUrl;
        private string _pluginPath;

        protected override AppInstallPageState GetPageState()
        {
            return new AppInstallPageState();
        }

        private readonly DownloadManager _downloadManager = DownloadManager.Instance;
        private void Awake()
        {
            base.Awake();
            
            // Children are found by path, so renaming these objects in the prefab makes Awake fail
            // with a null reference.
            _cover = transform.Find("Image/cover").GetComponent<RawImage>();
            _title = transform.Find("Image/title").GetComponent<Text>();
            _title2 = transform.Find("Image/title2").GetComponent<Text>();
            _progress = transform.Find("Image/Slider").GetComponent<Slider>();
            _progressText = transform.Find("Image/progressText").GetComponent<Text>();
            _installOpenBtn = transform.Find("Image/installOpenBtn").GetComponent<Button>();
            _installOpenBtn.onClick.AddListener(OnClickOpenInstall);
            _installOpenBtnText = transform.Find("Image/installOpenBtn/Text").GetComponent<Text>();
            _cancelBtn = transform.Find("Image/cancelBtn").GetComponent<Button>();
            _cancelBtn.onClick.AddListener(()=> BaseScene.BackEvent());
        }

        /// <summary>
        /// Dispatches on appType; a click with any other type has no effect.
        /// </summary>
        private void OnClickOpenInstall()
        {
            if (PageState.appType == AppType.Apk)
            {
                ApkOpenInstall();
            }
            else if (PageState.appType == AppType.X3P || PageState.appType == AppType.Vrb)
            {
                PluginOpenInstall();
            }
        }

        private void PluginOpenInstall()
        {
            if (status == InatallStatus.ready)
            {
                //打开应用
                string path;
                // Both cases URL-encode the path with HttpUtility, which turns "/" into "%2f" and
                // a space into "+", so "/a b" becomes "%2fa+b" and the path travels as a single
                // query value.
                switch (PageState.appType)
                {
                    case AppType.X3P:
                        // For X3P every "@android" substring is removed before encoding;
                        // prepareUrl builds the same string.
                        path = HttpUtility.UrlEncode(stateStatic.appDetailPageState.downloadPath.Replace("@android", ""), System.Text.Encoding.UTF8);
                        MobilePluginManager.OpenUrl("assloud://open?path=" + path);
                        break;
                    case AppType.Vrb:
                        path = HttpUtility.UrlEncode(stateStatic.appDetailPageState.downloadPath, System.Text.Encoding.UTF8);
                        MobilePluginManager.OpenUrl("vrbplayer://open?path="+ path);
                        break;
                    default:
                        break;
                }
            }
            else if (status == InatallStatus.pluginDownloaded)
            {
                status = InatallStatus.pluginDownloaded;
                UpdateUi();
                // Stores the open URL on the shared appDetail before the installer starts.
                prepareUrl();
                // The callback passes only the return code on to TheAppInstalled, with pluginFlag
                // true so that a failure offers a re-download instead of closing the page.
                StartCoroutine(MobilePluginManager.InstallApk(stateStatic.appDetailPageState.pluginPath, (packageName,code,msg) =>
                    {
                        TheAppInstalled(stateStatic.appDetailPageState.pluginPath,
                            code, true);
                    }
                ));
            }
            else if (status == InatallStatus.pluginNotDownloaded)
            {
                //下载
                status = InatallStatus.pluginDownloading;
                
                // The URL and the task key both come from pluginInfo.id; the file goes to
                // pluginPath, which CheckUi later tests to tell pluginDownloaded from
                // pluginNotDownloaded.
                _pluginDownloadUrl = "https://content.example/customer-consumer/v1/m/plug_in_components/download?id=" + stateStatic.appDetailPageState.pluginInfo.id; 
                _pluginDownTaskKey = "plugin-" + stateStatic.appDetailPageState.pluginInfo.id;
                _pluginPath = stateStatic.appDetailPageState.pluginPath;
                var fileInfo = new DownloadedFileData
                {
                    fileName = stateStatic.appDetailPageState.pluginInfo.name ?? ""
                };
                // StartDownload returns the download routine; the page runs it with
                // StartCoroutine, and FixedUpdate reads its status and progress by key.
                var downTask = _downloadManager.StartDownload(_pluginDownTaskKey, _pluginDownloadUrl, _pluginPath, fileInfo);
                if (downTask != null)
                {
                    status = InatallStatus.pluginDownloading;
                    UpdateUi();
                    StartCoroutine(downTask);
                }
            }
        }

        private void ApkOpenInstall()
        {
            // APK mode has no download branch: CheckUi gives only ready or apkDownloaded, so a
            // package that isn't ready is treated as already at downloadPath.
            if (status == InatallStatus.ready)
            {
                //打开应用
                MobilePluginManager.OpenApp(PageState.appDetailPageState.appDetail.pkg_name);
            }
            else if (status == InatallStatus.apkDownloaded)
            {
                status = InatallStatus.apkDownloaded;
                UpdateUi();
                StartCoroutine(MobilePluginManager.InstallApk(stateStatic.appDetailPageState.downloadPath, (packageName,code,msg) =>
                {
                    TheAppInstalled(stateStatic.appDetailPageState.downloadPath,
                        code, false);
                }));
            }
        }

        /// <summary>
        /// Stops the loading indicator, then handles the installer result. A code of 1 moves to
        /// ready; any other code asks whether to delete the package file.
        /// </summary>
        public void TheAppInstalled(string path, int returnCode,bool pluginFlag)
        {
            UiElementManager.StopLoading();
            if (returnCode == 1)
            {
                UiElementManager.Toast("安装成功！");
                status = InatallStatus.ready;
                UpdateUi();
            }
            else
            {
                UiElementManager.ShowErrorDialog("安装失败\n是否删除安装包重新下载？","删除",() =>
                    {
                        DownloadedFileManager.DeleteDownloadFile(path);
                        // A deleted plugin can be downloaded again from this page, so status drops
                        // back to pluginNotDownloaded; a deleted APK has no download path here, so
                        // the page closes.
                        if (pluginFlag)
                        {
                            status = InatallStatus.pluginNotDownloaded;
                            UpdateUi();
                        }
                        else
                        {
                            ClosePage();
                        }
                    }
                );
            }
        }

        public override void OnPageStart(AppInstallPageState savedState)
        {
            {
                if (savedState != null)
                {
                    // Only PageState is replaced; stateStatic keeps the object from the last
                    // OnPageDataUpdate, and the cover, layout and install code read that object.
                    PageState = savedState;
                }
                
                // A missing appDetail or cover URL is passed on as an empty string.
                var imageUrl = ImageUtils.GetImageUrl(stateStatic.appDetailPageState.appDetail?.cover_picture_url ?? "");
                var setImage = ImageUtils.SetImage(_cover, imageUrl);
                StartCoroutine(setImage);
                CheckUi();
            }
        }

        /// <summary>
        /// A package whose installed version equals the expected one is ready. Otherwise APKs count
        /// as downloaded, and plugins are split by whether a file exists at pluginPath.
        /// </summary>
        private void CheckUi()
        {
            switch (PageState.appType)
            {
                case AppType.Apk:
                {
                    if (CheckApkReady())
                    {
                        status = InatallStatus.ready;
                    }
                    else
                    {
                        status = InatallStatus.apkDownloaded;
                    }
                    break;
                }
                case AppType.X3P:
                case AppType.Vrb:
                {
                   if(CheckPluginReady())
                   {
                       status = InatallStatus.ready;
                   }
                   else 
                   {
                       if (FileTool.IsFileExists(PageState.appDetailPageState.pluginPath))
                       {
                           status = InatallStatus.pluginDownloaded;
                       }
                       else
                       {
                           status = InatallStatus.pluginNotDownloaded;
                       }
                   }
                   break;
                }
                 default:
                     break;
            }
            UpdateUi();
        }
        
        private void OnApplicationPause(bool pauseStatus)
        {
            // A false pauseStatus means the app is resuming, for example after the system
            // installer, so the installed version and the file are checked again.
            if (!pauseStatus)
            {
                CheckUi();
            }
                    
        }
        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // A null bundle leaves PageState and stateStatic unchanged.
            if (bundle == null)
            {
                return;
            }
            PageState.appType = bundle.GetData<AppType>(KeyAppType);
            PageState.appDetailPageState = bundle.GetData<AppDetailPageState>(KeyAppDetailPageState)?.Clone();
            // Publishes this PageState to the static field that the rest of the page reads.
            stateStatic = PageState;
        }

        private void FixedUpdate()
        {
            // Polling only happens while a plugin download is active.
            if (status != InatallStatus.pluginDownloading)
            {
                return;
            }

            DownloadTask.TaskStatus downStatus= _downloadManager.GetTaskStatus(_pluginDownTaskKey);
            switch (downStatus)
            {
                case DownloadTask.TaskStatus.Error:
                    UiElementManager.Toast("下载错误！");
                    status = InatallStatus.pluginNotDownloaded;
                    UpdateUi();
                    break;
                case DownloadTask.TaskStatus.Succeed:
                    // Success only marks the file as downloaded; installation waits for the user
                    // to press the button.
                    status = InatallStatus.pluginDownloaded;
                    UpdateUi();
                    break;
                case DownloadTask.TaskStatus.Downloading:
                    //展示下载进度
                    var progress= _downloadManager.GetDownloadProgress(_pluginDownTaskKey);
                    _progress.value = progress;
                    // Progress is a 0–1 fraction, matching the slider range, so 0.5 shows as 50%.
                    _progressText.text = $"下载中... {(progress*100).ToInt()}%";
                    break;
            }
        }

        /// <summary>
        /// Maps status to an open, install or download layout; installing and pluginDownloading
        /// reuse the install layout and then replace its button text, and pluginDownloading also
        /// resets the bar to 0.
        /// </summary>
        void UpdateUi()
        {
            switch (status)
            {
                case InatallStatus.ready:
                    openUi();
                    break;
                case InatallStatus.apkDownloaded:
                    installUi();
                    break;
                case InatallStatus.pluginDownloaded:
                    installUi(true);
                    break;
                case InatallStatus.installing:
                    installUi();
                    _installOpenBtnText.text = "安装中";
                    break;
                case InatallStatus.pluginDownloading:
                    installUi();
                    _progress.value = 0;
                    _progressText.text = "0%";
                    _installOpenBtnText.text = "插件下载中";
                    break;
                case InatallStatus.pluginNotDownloaded:
                    downloadUi();
                    _installOpenBtnText.text = "下载";
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Layout for an installed app: the progress bar is hidden and the cover and titles are
        /// centred at x = 0. A null appDetail returns before anything changes.
        /// </summary>
        private void openUi()
        {
            if (stateStatic.appDetailPageState.appDetail == null)
            {
                return;
            }
            _progress.gameObject.SetActive(false);
            _progressText.gameObject.SetActive(false);
            _cover.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 120, 0);
            _title.text = stateStatic.appDetailPageState.appDetail?.name;
            _title.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 14, 0);
            _title2.text = "应用安装完成";
            _title2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -44, 0);
            _progress.enabled = false;
            _progress.enabled = false;
            _installOpenBtnText.text = "打开应用";
        }
        
        /// <summary>
        /// The cover moves left to x = -162 with the titles to its right, and the bar is full at
        /// 100% because the file is already on disk. plugFlag only swaps the word naming what was
        /// downloaded. The progress objects are shown before the null check.
        /// </summary>
        private void installUi(bool plugFlag=false)
        {
            _progress.gameObject.SetActive(true);
            _progressText.gameObject.SetActive(true);
            if (stateStatic.appDetailPageState.appDetail == null)
            {
                return;
            }
            _cover.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-162, 120, 0);
            _title.text = stateStatic.appDetailPageState.appDetail?.name;
            _title.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(20, 148, 0);
            var str = "应用";
            if (plugFlag)
            {
                str = "插件";
            }
            _title2.text = $"{str}下载完成，请安装";
            _title2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(46, 83, 0);
            _progress.value = 1;
            _progress.enabled = true;
            _progressText.text = "100%";
            _progress.enabled = true;
            _installOpenBtnText.text = "安装";
        }

        /// <summary>
        /// Uses the same arrangement as installUi but asks for the plugin to be downloaded first;
        /// the bar reads 100% until a download starts.
        /// </summary>
        private void downloadUi()
        {
            if (stateStatic.appDetailPageState.appDetail == null)
            {
                return;
            }
            _progress.gameObject.SetActive(true);
            _progressText.gameObject.SetActive(true);
            _cover.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-162, 120, 0);
            _title.text = stateStatic.appDetailPageState.appDetail?.name;
            _title.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(20, 148, 0);
            _title2.text = "请先下载所需插件";
            _title2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(46, 83, 0);
            _progress.value = 1;
            _progress.enabled = true;
            _progressText.text = "100%";
            _progress.enabled = true;
            _installOpenBtnText.text = "下载";
        }

        /// <summary>
        /// Any exception from the version lookup counts as not installed. Only an exact string
        /// match with app_version is ready, so an older or a newer installed build is not.
        /// </summary>
        private bool CheckApkReady()
        {
            string version = null;
            try
            {
                version = MobilePluginManager.GetAppVersion(PageState.appDetailPageState.appDetail.pkg_name);
            }
            catch (Exception e)
            {
                version = null;
            }

            if (version == null)
            {
                return false;
            }

            return version == PageState.appDetailPageState.appDetail.app_version;
        }
        /// <summary>
        /// Same lookup as CheckApkReady, using pluginInfo.package_name and pluginInfo.version, with
        /// exceptions treated as not installed.
        /// </summary>
        private bool CheckPluginReady()
        {
            string version = null;
            try
            {
                version = MobilePluginManager.GetAppVersion(PageState.appDetailPageState.pluginInfo.package_name);
            }
            catch (Exception e)
            {
                version = null;
            }

            return version == PageState.appDetailPageState.pluginInfo.version;
        }

        /// <summary>
        /// Writes the open URL for the current type onto the shared appDetail: APKs use the raw
        /// downloadPath, while the other two types match the encoded URLs built in
        /// PluginOpenInstall.
        /// </summary>
        private void prepareUrl()
        {
            switch (PageState.appType)
            {
                case AppType.Apk:
                    stateStatic.appDetailPageState.appDetail.openUrl = "install://"+stateStatic.appDetailPageState.downloadPath;
                    break;
                case AppType.X3P:
                    var path = HttpUtility.UrlEncode(stateStatic.appDetailPageState.downloadPath.Replace("@android", ""), System.Text.Encoding.UTF8);
                    var openx3pUrl="assloud://open?path=" + path;
                    stateStatic.appDetailPageState.appDetail.openUrl = openx3pUrl;
                    break;
                case AppType.Vrb:
                    var path2 = HttpUtility.UrlEncode(stateStatic.appDetailPageState.downloadPath, System.Text.Encoding.UTF8);
                    var openvrbUrl="vrbplayer://open?path="+ path2;
                    stateStatic.appDetailPageState.appDetail.openUrl = openvrbUrl;
                    break;
            }
        }
    }

    /// <summary>
    /// Page data carried from OnPageDataUpdate to OnPageStart; appType selects the APK or plugin
    /// branch in the click, check and URL code.
    /// </summary>
    public class AppInstallPageState
    {
        public AppType appType { get; set; }
        public DownloadTask.TaskStatus downloadState { get; set; }
        public AppDetailPageState appDetailPageState { get; set; }
    }
    
}
