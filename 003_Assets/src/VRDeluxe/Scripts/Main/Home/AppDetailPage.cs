/*
 * Shows the detail page for one app. It loads the app record and its topic recommendations over
 * the network, then binds them into either a normal or a vertical layout. A single open button
 * takes the user through download, install and launch. All working data lives in an
 * AppDetailPageState, so OnPageStart either fetches fresh data or restores a saved state and
 * rebuilds the UI directly. UpdateData chains two requests, InitPage derives the file type and
 * download state from the local file, and UpdateUi binds the widgets. Downloads run through the
 * shared DownloadManager, which FixedUpdate polls while a download is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Text;
using System.Reflection;
using CurvedUI;
using Download;
using LitJson;
using Model;
using Model.Response;
using Model.UI;
using Plugin;
using UI.Base;
using UI.Common;
using Utils.File;
using Utils.Image;
using Network;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home
{
    public class AppDetailPage : BasePage<AppDetailPageState>
    {
        /// <summary>
        /// Bundle key that OnPageDataUpdate reads to learn which app to show.
        /// </summary>
        public const String KeyAppId = "appId";

        /// <summary>
        /// Shared download singleton, keyed by appDetail.id in StartDownload, FixedUpdate,
        /// SetOpenButton and InitPage.
        /// </summary>
        private readonly DownloadManager _manager = DownloadManager.Instance;
        public static readonly String Path = "/AppDetail";
        /// <summary>
        /// The widget fields below are not set until setBind runs, and they point into whichever
        /// layout ("Image" or "ImageVertical") SetNormalOrVertical picked last.
        /// </summary>
        private RawImage _cover1;
        private Text _title;
        private Text _timesText;
        private Text _createTimeText;
        private Text _contentText;
        private Text _brandContentText;
        private Button _openBtn;
        private Text _openBtnText;
        private Slider _openBtndownloadProgress;
        private RawImage _downloadIcon;
        private RawImage _playIcon;
        private Button _collectBtn;
        private Button _backBtn;
        public GameObject PluginDialog;
        public GameObject PluginInstallDialog;
        public GameObject Pannel;
        /// <summary>
        /// Flag widget inside the active layout, filled from the app record in UpdateUi.
        /// </summary>
        private ContentFlag _flag;

        /// <summary>
        /// Gives the base page an empty state, which OnPageDataUpdate and UpdateData then fill.
        /// </summary>
        protected override AppDetailPageState GetPageState()
        {
            return new AppDetailPageState();
        }
        
        private void Awake()
        {
            base.Awake();
        }

        private void OnClickBack()
        {
            OnBackClick();
        }

        /// <summary>
        /// Toggles the favorite flag on the server, and only updates the local flag and button
        /// label once the server call calls back. Nothing happens until the detail has loaded. Only
        /// the cancel path reports a result through SetResult.
        /// </summary>
        private void OnClickCollect()
        {
            if (PageState.appId == null || PageState.appDetail == null)
            {
                return;
            }
            if (IsCollected())
            {
                // The detail id and the number 3 are passed as given to the collect calls; the
                // label is refreshed from the updated flag, not from the previous value.
                IEnumerator enumerator = UserDataSource.CancelCollect(PageState.appDetail.id, 3, 
                    new CallBack(() =>
                        {
                            PageState.appDetail.favorite_status = false;
                            _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
                            SetResult(1);
                        }));
                StartCoroutine(enumerator);
            }
            else
            {
                IEnumerator enumerator =
                    UserDataSource.Collect(PageState.appDetail.id, 3, 
                        new CallBack(() =>
                            {
                                PageState.appDetail.favorite_status = true;
                                _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
                            }));
                StartCoroutine(enumerator);
            }
        }

        private bool IsCollected()
        {
            return PageState.appDetail.favorite_status == true;
        }

        /// <summary>
        /// Runs the open button as a small state machine over PageState.state: Preparing or Error
        /// starts a download, Succeed opens or installs, and Downloading ignores the click. Before
        /// that, it returns early on the permission check, on missing data and on an unknown file
        /// type, in that order.
        /// </summary>
        private void OnClickOpen()
        {
            if(AuthUtils.CheckNoVipPermission(PageState?.appDetail?.packages)){
                UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(PageState.appDetail.name,PageState?.appDetail?.packages,true),"知道了");
                return;
            }
            if (String.IsNullOrEmpty(PageState.appId) || PageState.appDetail==null)
            {
                return;
            }
            
            if (PageState.appType == AppType.Unknown)
            {
                UiElementManager.Toast("暂不支持该格式，请检查应用是否为最新版本");
                return;
            }
            switch (PageState.state)
            {
                case DownloadTask.TaskStatus.Preparing:
                case DownloadTask.TaskStatus.Error:
                    StartDownload();
                    break;
                // Reached only when the downloaded file existed at InitPage, or when FixedUpdate
                // copied a Succeed status from the manager. The slider is forced full, so the
                // button shows as complete.
                case DownloadTask.TaskStatus.Succeed:
                    _openBtndownloadProgress.value=1;
                    if (PageState.appType == AppType.Apk)
                    {
                        //check if apk installed
                        if (CheckApkReady())
                        {
                            MobilePluginManager.OpenApp(PageState.appDetail.pkg_name);
                        }
                        else
                        {
                            PageBundle bundle = new PageBundle();
                            bundle.PutData("AppType",AppType.Apk);
                            bundle.PutData("AppDetailPageState",PageState);
                            ShowPage("/AppInstall",bundle);
                        }
                    }
                    else
                    {
                        // Non-APK files need a companion plugin app, so the plugin record is
                        // fetched each time the button is clicked rather than being cached across
                        // clicks.
                        if (String.IsNullOrEmpty(PageState.pluginId))
                        {
                            UiElementManager.Toast("插件未配置！");
                        }
                        else
                        {
                            IEnumerator enumerator =
                                AppListDataSource.GetAppPluginDetail(PageState.pluginId,
                                                                     new CallBack<GetPluginInfoResponse>((result =>
                                    {
                                        // Only the first plugin entry is used. An empty or failed
                                        // response ends the click without any message.
                                        if (result?.body != null && result.body.Count > 0)
                                        {
                                            PageState.pluginInfo = result.body[0];
                                        }
                                        else
                                        {
                                            return;
                                        }
                                        // With a plugin at the expected version the file is handed
                                        // off to it; otherwise the install page is shown, passing
                                        // the app type and state.
                                        if (CheckPluginReady())
                                        {
                                            OpenFile();
                                        }else{
                                            PageBundle bundle = new PageBundle();
                                            bundle.PutData("AppType",PageState.appType);
                                            bundle.PutData("AppDetailPageState",PageState);
                                            ShowPage("/AppInstall",bundle);
                                        }
                                    })));
                            StartCoroutine(enumerator);
                        }
                    }

                    break;
                case DownloadTask.TaskStatus.Downloading:
                    break;
            }
        }
        
        /// <summary>
        /// A null savedState means a fresh open: data is fetched and the view is reported. A saved
        /// state is reused as-is, and InitPage rebuilds the UI without a network call or a second
        /// view report.
        /// </summary>
        public override void OnPageStart(AppDetailPageState savedState)
        {
            if (savedState == null)
            {
                StartCoroutine(UpdateData());
                StartCoroutine(ReportUserViews()); // 记录用户浏览历史
            }
            else
            {
                PageState = savedState;
                InitPage();
            }
        }

        /// <summary>
        /// Fire-and-forget coroutine. Its result does not affect the page.
        /// </summary>
        private IEnumerator ReportUserViews()
        {
            yield return UserViewDataSource.PostUserViews(PageState.appId, DataType.app);
        }

        /// <summary>
        /// Called with the opening bundle before the data loads. FromVertical set to -1 lets
        /// UpdateData choose the layout from the recommendation response.
        /// </summary>
        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            if (bundle != null)
            {
                PageState.appId = bundle.GetData<string>(KeyAppId);
                PageState.FromVertical = bundle.GetData<int>("FromVertical");
            }
        }
        
        /// <summary>
        /// Loads the page in two chained requests: first the app detail, then the topic
        /// recommendations. InitPage runs only after both succeed. Every exit path after
        /// StartLoading calls StopLoading, and a missing detail or an error also navigates back.
        /// </summary>
        private IEnumerator UpdateData()
        {
            if (PageState.appId == null)
            {
                yield break;
            }

            // Both layouts are hidden and one frame is yielded before loading starts, so no stale
            // content shows while the requests are pending.
            transform.Find("Image").gameObject.SetActive(false);
            transform.Find("ImageVertical").gameObject.SetActive(false);
            yield return null;
            UiElementManager.StartLoading();
            IEnumerator enumerator = AppListDataSource.GetAppDetail(PageState.appId, new CallBack<GetAppInfoResponse>(
                                              (detail =>
                                              {
                                                  PageState.appDetail = detail?.body?.FirstOrDefault();
                                                  if (PageState.appDetail == null)
                                                  {
                                                      BaseScene.BackEvent();
                                                      UiElementManager.StopLoading();
                                                      return;
                                                  }
                                                  // The download path must be derived before InitPage
                                                  // runs, because InitAppType and the file-exists
                                                  // check both read it.
                                                  PageState.downloadPath = InitPath();
                                                  PageState.downloadUrl = "https://gd.vrportal.example/" + 
                                                      "customer-consumer/v1/m/apps/download?id="+ PageState.appId +
                                                      "&package_url=" + PageState.appDetail.package_url;
                                                  PageState.pluginId = PageState.appDetail.plugin_id;
                                                  // Plugin fields stay null when the app has no
                                                  // plugin; OnClickOpen then shows the not-configured
                                                  // toast for non-APK files.
                                                  if (PageState.pluginId != null)
                                                  {
                                                      PageState.pluginPath = InitPluginPath();
                                                      PageState.pluginDetailUrl = "https://gd.vrportal.example/" + 
                                                          "customer-consumer/v1/m/plug_in_components/" + PageState.appDetail.plugin_id;
                                                  }
                                                  string url = UrlConstants.GetTopicRecommendContentsUrl(PageState.appId);
                                                  StartCoroutine(NetworkHelper.SendHttpGetRequest<GetTopicContentsRcmdListResponse>(url, 
                                                                                 new CallBack<GetTopicContentsRcmdListResponse>((response =>
                                                          {
                                                              var first = response?.body?.FirstOrDefault();
                                                              // Only an unspecified orientation (-1) is resolved
                                                              // here. Display type 2 selects vertical. Display
                                                              // type -1 selects vertical only when the app has a
                                                              // vertical cover and no normal cover. For example,
                                                              // an empty cover_picture_url with a
                                                              // vertical_cover_id of "v1" gives FromVertical = 1.
                                                              if (PageState.FromVertical == -1)
                                                              {
                                                                  if (first?.display_type == 2)
                                                                  {//垂直
                                                                      PageState.FromVertical = 1;
                                                                  }
                                                                  if (first?.display_type == -1)
                                                                  {//未指定
                                                                      if (string.IsNullOrEmpty(PageState.appDetail?.cover_picture_url) &&
                                                                          !String.IsNullOrEmpty(PageState.appDetail.vertical_cover_id))
                                                                      {
                                                                          PageState.FromVertical = 1;
                                                                      }
                                                                  }
                                                              }
                                                              // RcmdList is left unchanged when the first topic
                                                              // has no contents.
                                                              if (first?.contents?.Count>0)
                                                              {
                                                                  List<GetTopicContentsListResponse.TopicItem> resList = first.contents;
                                                                  PageState.RcmdList = resList;
                                                              }
                                                              InitPage();
                                                              UiElementManager.StopLoading();
                                                         })),
                                                             "获取专题推荐错误",
                                                             new ErrorCallBack((errorHint) =>
                                                             {
                                                                 UiElementManager.Toast(errorHint);
                                                                 BaseScene.BackEvent();
                                                                 UiElementManager.StopLoading();
                                                             }), false, true));
                                          })),
                                          new ErrorCallBack((errorHint) =>
                                          {
                                              UiElementManager.Toast(errorHint);
                                              BaseScene.BackEvent();
                                              UiElementManager.StopLoading();
                                          })
                                 );
            yield return enumerator;
        }

        /// <summary>
        /// Derives the download state purely from the local file: if it exists the state is
        /// Succeed, otherwise Preparing. The manager task for this id is then removed before the UI
        /// is drawn. The type must be set first, because OnClickOpen reads it.
        /// </summary>
        private void InitPage()
        {
            InitAppType();
            //判断文件是否存在
            if (FileTool.IsFileExists(PageState.downloadPath))
            {
                PageState.state = DownloadTask.TaskStatus.Succeed;
            }
            else
            {
                PageState.state = DownloadTask.TaskStatus.Preparing;
            }
            _manager.RemoveTask(PageState.appDetail.id);
            UpdateUi();
        }

        /// <summary>
        /// SetNormalOrVertical runs first so every widget reference below belongs to the layout
        /// being shown.
        /// </summary>
        private void UpdateUi()
        {
            SetNormalOrVertical();
            if (PageState.appDetail == null)
            {
                return;
            }
            //load picture
            IEnumerator enumerator = ImageUtils.SetImage(_cover1, ImageUtils.GetImageUrl(PageState.appDetail?.cover_picture_url ?? ""));
            StartCoroutine(enumerator);
            _title.text = PageState.appDetail?.name;
            _timesText.text = PageState.appDetail?.download_count + "次";
            _createTimeText.text = PageState.appDetail?.update_time_str;
            _brandContentText.text = PageState.appDetail?.description;
            _flag.setFlagByAppDetail(PageState.appDetail);
            SetOpenButton();
            // The label is recomputed from the detail, which matters when a saved state is
            // restored.
            _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected()?"已收藏":"收藏";
            // The recommendation strip is drawn by VideoDetailPage's shared helper, with the same
            // orientation flag.
            VideoDetailPage.updateRcmdUi(transform, PageState.RcmdList, this, PageState.FromVertical);
        }

        /// <summary>
        /// Vertical is used only when the detail is loaded and FromVertical is exactly 1. Any other
        /// value, including -1, falls back to the normal layout.
        /// </summary>
        private void SetNormalOrVertical()
        {
            if (PageState.appDetail != null && PageState.FromVertical == 1)
            {
                setBind("ImageVertical");
                transform.Find("Image").gameObject.SetActive(false);
                transform.Find("ImageVertical").gameObject.SetActive(true);
            }
            else
            {
                setBind("Image");
                transform.Find("Image").gameObject.SetActive(true);
                transform.Find("ImageVertical").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Looks up every widget under the given layout root. Listeners are cleared before they are
        /// added, so calling this again on each UpdateUi does not stack handlers. Both icons start
        /// disabled; SetOpenButton turns on the right one.
        /// </summary>
        private void setBind(string preStr)
        {
            _cover1 = transform.Find(preStr+"/cover1").GetComponent<RawImage>();
            _title = transform.Find(preStr + "/title").GetComponent<Text>();
            _timesText = transform.Find(preStr + "/timesText").GetComponent<Text>();
            _createTimeText = transform.Find(preStr + "/createTimeText").GetComponent<Text>();
            _contentText = transform.Find(preStr + "/contentText").GetComponent<Text>();
            _brandContentText = transform.Find(preStr + "/brandContentText").GetComponent<Text>();
            _openBtn = transform.Find(preStr + "/openBtn").GetComponent<Button>();
            _openBtn.onClick.RemoveAllListeners();
            _openBtn.onClick.AddListener(() => { OnClickOpen(); });
            _openBtnText = transform.Find(preStr + "/openBtn/Mask/Text").GetComponent<Text>();
            _openBtndownloadProgress = transform.Find(preStr + "/openBtn/Mask/Slider").GetComponent<Slider>();
            _downloadIcon = transform.Find(preStr + "/downloadIcon").GetComponent<RawImage>();
            _playIcon = transform.Find(preStr + "/playIcon").GetComponent<RawImage>();
            _collectBtn = transform.Find(preStr + "/collectBtn").GetComponent<Button>();
            _collectBtn.onClick.RemoveAllListeners();
            _collectBtn.onClick.AddListener(() => { OnClickCollect(); });
            _backBtn = transform.Find(preStr + "/backBtn").GetComponent<Button>();
            _backBtn.onClick.RemoveAllListeners();
            _backBtn.onClick.AddListener(BaseScene.BackEvent);
            _downloadIcon.enabled = false;
            _playIcon.enabled = false;
            _flag = transform.Find(preStr + "/Flag").GetComponent<ContentFlag>();
            AudioSourceCommon.AttachPointEnterAudio(_openBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_collectBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
        }

        //vertical return vertical or null, normal
        private string getCoverId()
        {
            // Prefers the vertical cover when the previous page asked for vertical and one exists.
            // Otherwise it falls back to vertical only if the normal cover is missing. For
            // example, with FromVertical = 0, an empty cover_picture_url and a vertical_cover_id
            // of "v1", the result is "v1". If both are empty, the result is "".
            if (PageState.appDetail != null &&
                (PageState.FromVertical == 1 && !String.IsNullOrEmpty(PageState.appDetail.vertical_cover_id)))//上一个界面传入
            {
                return PageState.appDetail?.vertical_cover_id??"";
            }
            if (String.IsNullOrEmpty(PageState.appDetail?.cover_picture_url ) && !String.IsNullOrEmpty(PageState.appDetail.vertical_cover_id))
            {
                return PageState.appDetail?.vertical_cover_id??"";
            }
            return PageState.appDetail?.cover_picture_url??"";
        }

        /// <summary>
        /// Builds the local file path from the last segment of package_url. The result is always
        /// either "" or DefaultDownloadPath plus a bare file name, never null. InitAppType relies
        /// on that. For example, "a/b/game.apk" gives DefaultDownloadPath + "game.apk".
        /// </summary>
        private string InitPath()
        {
            //parse url
            string[] urlSec = PageState.appDetail.package_url.Split('/');
            if (urlSec.Length == 0)
            {
                return "";
            }
            String name = urlSec[urlSec.Length - 1];
            // The extension test ignores case, so "pack.X3P" also switches to pkg_name. pkg_name
            // is then cut to its last segment like any other name.
            if (name.ToLower().EndsWith(".x3p"))
            {//改名字
                name = PageState.appDetail.pkg_name;
            }
            name = GetLastPathSegment(name);
            // Empty, "." and ".." names produce "", so the path never points at the download
            // folder itself or its parent.
            if (String.IsNullOrEmpty(name) || name == "." || name == "..")
            {
                return "";
            }
            
            return DownloadedFileManager.DefaultDownloadPath + name;
        }

        /// <summary>
        /// Returns the text after the last '/' or '\'. For example, "x/y\z.apk" gives "z.apk". A
        /// name with no separator is returned whole, and null stays null.
        /// </summary>
        private static string GetLastPathSegment(string name)
        {
            if (name == null)
            {
                return null;
            }
            int index = name.LastIndexOfAny(new[] { '/', '\\' });
            return index >= 0 ? name.Substring(index + 1) : name;
        }

        /// <summary>
        /// The plugin's file name depends only on its id: id "42" gives DefaultDownloadPath +
        /// "plugin-42.apk".
        /// </summary>
        private string InitPluginPath()
        {
            if (PageState.pluginId != null)
            {
                string pluginName = "plugin-" + PageState.pluginId;
                return DownloadedFileManager.DefaultDownloadPath + pluginName + ".apk";
            }
            return null;
        }

        /// <summary>
        /// Picks the type from the path's extension, ignoring case. An empty path, or any other
        /// extension, gives Unknown, which makes OnClickOpen show a toast instead of downloading.
        /// </summary>
        private void InitAppType()
        {
            if (PageState.downloadPath.ToLower().EndsWith(".apk"))
            {
                PageState.appType = AppType.Apk;
            }
            else if (PageState.downloadPath.ToLower().EndsWith(".x3p"))
            {
                PageState.appType = AppType.X3P;
            }
            else if (PageState.downloadPath.ToLower().EndsWith(".vrb"))
            {
                PageState.appType = AppType.Vrb;
            }
            else
            {
                PageState.appType = AppType.Unknown;
            }
        }

        /// <summary>
        /// Sets the button text, progress slider, icons and text indent for the current state. The
        /// 60-unit left offset leaves room for the icon in the two states that show one. The
        /// default text covers any state without a case.
        /// </summary>
        private void SetOpenButton()
        {
            string text = "下载";
            switch (PageState.state)
            {
                case DownloadTask.TaskStatus.Preparing:
                    text = "下载";
                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = true;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(60,0);
                    break;
                case DownloadTask.TaskStatus.Error:
                    text = "下载错误，请重试";
                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(0,0);
                    break;
                case DownloadTask.TaskStatus.Succeed:
                    text = "打开";
                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = true;
                    _openBtnText.rectTransform.offsetMin = new Vector2(60,0);
                    break;
                case DownloadTask.TaskStatus.Downloading:
                    float downloadProgress = _manager.GetDownloadProgress(PageState.appDetail.id);
                    // The percent comes from the manager's progress in the 0–1 range, scaled by
                    // 100. For example, 0.5 shows "50%", and the slider takes the raw 0.5.
                    int p = (downloadProgress*100).ToInt();
                    text = string.Format("下载中... {0}%", p);
                    _openBtndownloadProgress.value = downloadProgress;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(0,0);
                    break;
            }
            _openBtnText.text = text;
        }

        /// <summary>
        /// Polls the manager only while a download is in progress. The button is refreshed on every
        /// tick while downloading, so the percentage moves, and once more when the status changes
        /// (to Succeed or Error). After that, polling stops.
        /// </summary>
        private void FixedUpdate()
        {
            if (PageState.state != DownloadTask.TaskStatus.Downloading)
            {
                return;
            }
            DownloadTask.TaskStatus status = _manager.GetTaskStatus(PageState.appDetail.id);
            if (status != PageState.state || status == DownloadTask.TaskStatus.Downloading)
            {
                PageState.state = status;
                SetOpenButton();
            }
        }

        /// <summary>
        /// The manager may return null; in that case the state is left unchanged and no polling
        /// starts. Otherwise the state becomes Downloading before the coroutine starts, so
        /// FixedUpdate picks it up from the next tick.
        /// </summary>
        private void StartDownload()
        {
            DownloadedFileData data = new DownloadedFileData()
            {
                fileName = PageState.appDetail.name??"",
                image = ImageUtils.GetImageUrl(PageState.appDetail?.cover_picture_url ?? ""),
                type = 1
            };
            IEnumerator enumerator =
                _manager.StartDownload(PageState.appDetail.id, PageState.downloadUrl, PageState.downloadPath, data);
            if (enumerator != null)
            {
                PageState.state = DownloadTask.TaskStatus.Downloading;
                StartCoroutine(enumerator);
            }
        }


        /// <summary>
        /// A failed version lookup is treated as a null version, and the plugin is ready only when
        /// the installed version string equals the server's version.
        /// </summary>
        private bool CheckPluginReady()
        {
            string version;
            try
            {
               version= MobilePluginManager.GetAppVersion(PageState.pluginInfo.package_name);
            }catch(Exception){
               version = null;
            }
           return version == PageState.pluginInfo.version;
        }

        /// <summary>
        /// Any exception from the lookup, or a null version, means the package is not installed and
        /// the install page will be shown.
        /// </summary>
        private bool CheckApkReady()
        {
            string version;
            try
            {
               version= MobilePluginManager.GetAppVersion(PageState.appDetail.pkg_name);
            }
            catch (Exception)
            {
                version = null;
            }
            if (version == null)
            {
                return false;
            }
            return version == PageState.appDetail.app_version;
        }
        public void OpenFile()
        {
            if (!FileTool.IsFileExists(PageState.downloadPath))
            {
                PageState.state = DownloadTask.TaskStatus.Preparing;
                SetOpenButton();
                return;
            }
            string url;
            switch (PageState.appType)
            {
                case AppType.Apk:
                    break;
                case AppType.X3P:
                    url = HttpUtility.UrlEncode(PageState.downloadPath.Replace("@android", ""), Encoding.UTF8);
                    MobilePluginManager.OpenUrl("assloud://open?path=" + url);
                    break;
                case AppType.Vrb:
                    url = HttpUtility.UrlEncode(PageState.downloadPath, Encoding.UTF8);
                    MobilePluginManager.OpenUrl("vrbplayer://open?path=" + url);
                    break;
                default:
                    break;
            }
        }
        private void prepareUrl()
        {
            switch (PageState.appType)
            {
                case AppType.Apk:
                        PageState.appDetail.openUrl = "install://"+ PageState.downloadPath;
                    break;
                    case AppType.X3P:
                    {
                        string url = HttpUtility.UrlEncode(PageState.downloadPath.Replace("@android", ""), Encoding.UTF8);
                        string pathPrepare = "assloud://open?path=" + url;
                        PageState.appDetail.openUrl = pathPrepare;
                        break;
                    }
                    case AppType.Vrb:
                    {
                        string url = HttpUtility.UrlEncode(PageState.downloadPath, Encoding.UTF8);
                        string pathPrepare = "vrbplayer://open?path=" + url;
                        PageState.appDetail.openUrl = pathPrepare;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Everything the page needs to redraw itself without the network, so OnPageStart can restore
    /// it as-is.
    /// </summary>
    public class AppDetailPageState
    {
        /// <summary>
        /// 1 selects the vertical layout and -1 means unspecified; UpdateData may resolve -1 to 1.
        /// </summary>
        public int FromVertical { get; set; }
        public String appId { get; set; }
        public AppInfo appDetail { get; set; }
        public String downloadPath { get; set; }
        public String downloadUrl { get; set; }
        public String pluginId { get; set; }
        public String pluginPath { get; set; }
        public String pluginDetailUrl { get; set; }
        public AppType appType { get; set; }
        /// <summary>
        /// Mirrors the download status: it is set from the local file in InitPage, set to
        /// Downloading by StartDownload, and copied from the manager by FixedUpdate.
        /// </summary>
        public DownloadTask.TaskStatus state { get; set; }
        public PluginInfo pluginInfo { get; set; }
        public List<GetTopicContentsListResponse.TopicItem> RcmdList{ get; set; }

        /// <summary>
        /// Copies each public property into a new instance by reflection. Reference values such as
        /// appDetail, pluginInfo and RcmdList are shared with the original, not duplicated.
        /// </summary>
        public AppDetailPageState Clone()
        {
            AppDetailPageState obj = new AppDetailPageState();
            PropertyInfo[] propertyInfos = GetType().GetProperties();
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                propertyInfos[i].SetValue(obj, propertyInfos[i].GetValue(this, null), null);
            }
            return obj;
        }
    }
}
