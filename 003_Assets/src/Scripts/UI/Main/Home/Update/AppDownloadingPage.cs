/*
 * Downloads the update package, shows its progress, then forwards to the install or check page.
 * OnPageStart derives the task key, URL and local path from package_url. A file already on disk
 * skips straight to AppSucceedPage, and a task not in the Downloading state is removed and started
 * again. Update polls DownloadManager every frame until _pageFinishFlag is set. It moves to
 * AppSucceedPage on success, or back to AppCheckPage with a toast on error, handing over the
 * update data under KeyUpdateData.
 */
using System.IO;
using CurvedUI;
using Model.Response;
using Model.UI;
using UI.Base;
using UI.Main.Home.MainDownload;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;

namespace UI.Main.Home.Update
{
    public class AppDownloadingPage : UI.Base.BasePage
    {
        public const string Path = "/AppUpdate/Downloading";
        private const  string NewVersionStr = "最新版本：";

        /// <summary>
        /// Shared singleton. Tasks are keyed by the package URL, so a running task can outlive this
        /// page and be polled again on the next start.
        /// </summary>
        private readonly Download.DownloadManager _manager = Download.DownloadManager.Instance;

        private Text _newVersion;
        
        private Text _logDetail;
        
        private Slider _progressSlider;
        private Text _progressText;

        private GetAppUpdateResponse.UpdateData _updateData;

        private string _downloadPath;
        private string _downloadKey;
        private string _downloadUrl;

        private bool _pageFinishFlag;

        private void Awake()
        {
            base.Awake();
            _newVersion = transform.Find("NewVersion").GetComponent<Text>();
            _logDetail = transform.Find("LogDetail").GetComponent<Text>();
            _progressSlider = transform.Find("ProgressSlider").GetComponent<Slider>();
            _progressText = _progressSlider.transform.Find("Percent").GetComponent<Text>();
        }

        public override void OnPageDataUpdate(Base.PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            _updateData = bundle?.GetData<GetAppUpdateResponse.UpdateData>("KeyUpdateData");
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            if (_updateData == null)
            {
                BaseScene.BackEvent();
                return;
            }
            _pageFinishFlag = false;
            _newVersion.text = NewVersionStr + _updateData.version;
            _logDetail.text = _updateData.content ?? "";
            _downloadKey = _updateData.package_url;
            _downloadUrl = AppUpdatePage.GetDownloadUrl(_updateData.package_url);
            _downloadPath = InitPath(_updateData.package_url);
            if (FileTool.IsFileExists(_downloadPath))
            {
                GotoSucceed();
                return;
            }
            // A running download is left alone and only polled by Update. Any other state, such as
            // an error, is replaced by a new task.
            if (_manager.GetTaskStatus(_downloadKey) != Download.DownloadTask.TaskStatus.Downloading)
            {
                _manager.RemoveTask(_downloadKey);
                StartDownload();
            }
        }

        private void StartDownload()
        {
            var fileData = new DownloadedFileData
            {
                fileName = "应用版本" + _updateData.version
            };
            var task = _manager.StartDownload(_downloadKey, _downloadUrl, _downloadPath, fileData, false);
            // Runs on the current scene rather than on this page, so the download keeps going if
            // this page's GameObject is deactivated.
            BaseScene.CurrentScene.StartCoroutine(task);
        }

        private void Update()
        {
            // Set before any page switch, so the switch happens once and polling stops.
            if (_pageFinishFlag)
            {
                return;
            }

            var state = _manager.GetTaskStatus(_downloadKey);
            switch (state)
            {
                case Download.DownloadTask.TaskStatus.Downloading:
                    var progress = _manager.GetDownloadProgress(_downloadKey);
                    _progressSlider.value = progress;
                    // For example, a progress of 0.5 shows as 50%.
                    _progressText.text = $"{(progress * 100).ToInt()}%";
                    break;
                case Download.DownloadTask.TaskStatus.Error:
                    _pageFinishFlag = true;
                    UiElementManager.Toast("下载出现错误！");
                    var bundle = new Base.PageBundle();
                    bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData", _updateData);
                    SwitchPage(AppCheckPage.Path, bundle);
                    break;
                case Download.DownloadTask.TaskStatus.Succeed:
                    GotoSucceed();
                    break;
            }
        }

        private void GotoSucceed()
        {
            _pageFinishFlag = true;
            var bundle = new Base.PageBundle();
            bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData", _updateData);
            SwitchPage(AppSucceedPage.Path, bundle);
        }

        public static string InitPath(string path)
        {
            // Keeps the part after the last '/'. For example, a/b/app.apk becomes
            // persistentDataPath/download/app.apk, and AppSucceedPage uses the same method to find
            // that file.
            var paths = path.Split('/');
            if (paths.Length == 0)
            {
                return "";
            }

            var fileName = paths[paths.Length - 1];
            return Application.persistentDataPath + "/download/" + fileName;
        }

        public override bool OnBackClick()
        {
            // Always true, the same value AppCheckPage returns when it hides cancel.
            return true;
        }
    }
}
