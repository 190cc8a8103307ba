/*
 * Shows one game's details and runs a single button that downloads, installs or opens it.
 * UpdateData fetches the game by the id that OnPageDataUpdate stores from the bundle, then fills
 * PageState with the item, local file path, download url and starting status; UpdateUi and
 * SetOpenButton draw the page from that state. OnClickOpen acts on the status: it starts a
 * DownloadManager task, installs the finished file through MobilePluginManager, or opens the
 * installed app. Games with enter_type 1 skip this and open their url after a server check. While
 * a download runs, FixedUpdate polls the manager and redraws the button.
 */
using System.Collections;
using System.Collections.Generic;
using Download;
using Game;
using Model.Response;
using Model.UI;
using Plugin;
using UI.Base;
using UI.Main.Components;
using UI.Main.Utils;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;
using Utils.Image;

namespace UI.Main.Home
{
    public class GameDetailPage : BasePage<GameDetailPageState>
    {
        public static readonly string Path = "/GameDetail";
        /// <summary>
        /// Bundle key that OnPageDataUpdate reads the game id from.
        /// </summary>
        public const string KeyGameId = "gameId";

        private RawImage _cover1;
        private RawImage _cover2;
        private RawImage _cover3;
        private RawImage _cover4;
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
        /// <summary>
        /// Maps each visible thumbnail's transform to its cover url so the MainImageShowCover
        /// methods can load it into the main cover; UpdateUi clears and refills it.
        /// </summary>
        private Dictionary<Transform, string> _c2url = new Dictionary<Transform, string>();
        /// <summary>
        /// Blocks a second install from OnClickOpen and selects the installing label in
        /// SetOpenButton; cleared on page start and when the install callback runs.
        /// </summary>
        private bool _installFlag;
        /// <summary>
        /// Set when the item's enter_type is 1; such games open a url instead of going through
        /// download and install, and the button always shows the open state.
        /// </summary>
        private bool _thirdUrlFlag;
        private readonly DownloadManager _manager = DownloadManager.Instance;
        private ContentFlag _flag;

        protected override GameDetailPageState GetPageState()
        {
            return new GameDetailPageState();
        }


        private void Awake()
        {
            base.Awake();
            _cover1 = transform.Find("Image/mask1/cover1").GetComponent<RawImage>();
            _cover2 = transform.Find("Image/mask2/cover2").GetComponent<RawImage>();
            _cover3 = transform.Find("Image/mask3/cover3").GetComponent<RawImage>();
            _cover4 = transform.Find("Image/mask4/cover4").GetComponent<RawImage>();
            _title = transform.Find("Image/title").GetComponent<Text>();
            _timesText = transform.Find("Image/timesText").GetComponent<Text>();
            _createTimeText = transform.Find("Image/createTimeText").GetComponent<Text>();
            _contentText = transform.Find("Image/contentText").GetComponent<Text>();
            _brandContentText = transform.Find("Image/brandContentText").GetComponent<Text>();
            _openBtn = transform.Find("Image/openBtn/Mask").GetComponent<Button>();
            _openBtn.onClick.AddListener(() => { OnClickOpen(); });
            _openBtnText = transform.Find("Image/openBtn/Mask/Text").GetComponent<Text>();
            _openBtndownloadProgress = transform.Find("Image/openBtn/Mask/Slider").GetComponent<Slider>();
            _downloadIcon = transform.Find("Image/downloadIcon").GetComponent<RawImage>();
            _playIcon = transform.Find("Image/playIcon").GetComponent<RawImage>();
            _collectBtn = transform.Find("Image/collectBtn").GetComponent<Button>();
            _collectBtn.onClick.AddListener(() => { OnClickCollect(); });
            _backBtn = transform.Find("Image/backBtn").GetComponent<Button>();
            _backBtn.onClick.AddListener(UI.Base.BaseScene.BackEvent);
            
            // Both icons stay hidden until SetOpenButton picks the one that matches the current
            // state.
            _downloadIcon.enabled = false;
            _playIcon.enabled = false;
            _flag = transform.Find("Image/Flag").GetComponent<ContentFlag>();
            
            AudioSourceCommon.AttachPointEnterAudio(_openBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_collectBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
            // Hover audio goes on the thumbnails' mask parents, not on the main cover.
            AudioSourceCommon.AttachPointEnterAudio(_cover2.transform.parent.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cover3.transform.parent.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cover4.transform.parent.transform);
        }

        private void OnClickCollect()
        {
            if (PageState.gameId == null)
            {
                return;
            }

            // Toggles on the cached favorite_status; the flag and the label change only in the
            // success callback, so a failed request leaves both as they were.
            if (IsCollected())
            {
                var coroutine = Network.UserDataSource.CancelCollect(PageState.gameItem.id,
                    2,
                    new Network.CallBack(() =>
                    {
                        PageState.gameItem.favorite_status = false;
                        transform.Find("Image/collectBtn/Text").GetComponent<Text>().text =
                            IsCollected() ? "已收藏" : "收藏";
                        SetResult(1, null);
                    }), true);
                StartCoroutine(coroutine);
            }
            else
            {
                var coroutine = Network.UserDataSource.Collect(PageState.gameItem.id,
                    2,
                    new Network.CallBack(() =>
                    {
                        PageState.gameItem.favorite_status = true;
                        transform.Find("Image/collectBtn/Text").GetComponent<Text>().text =
                            IsCollected() ? "已收藏" : "收藏";
                    }), true);
                StartCoroutine(coroutine);
            }
        }

        private bool IsCollected()
        {
            return PageState.gameItem.favorite_status == true;
        }

        private void OnClickOpen()
        {
            // The permission check runs before the null guard below, so it reaches the item
            // through null-conditional access.
            if (AuthUtils.CheckNoVipPermission(PageState?.gameItem?.packages))
            {
                UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(PageState.gameItem.name, PageState?.gameItem?.packages, true), "知道了");
                return;
            }
            if (string.IsNullOrEmpty(PageState?.gameId) || PageState.gameItem == null)
            {
                return;
            }

            // Games opened by url check with the server first; the url opens only in the success
            // callback, and failures are shown as a toast.
            if (_thirdUrlFlag)
            {
                StartCoroutine(GameDataSource.CheckThirdUrl(PageState.gameId, baseResult =>
                {
                    ThirdUrlUtils.OpenUrl(this, PageState.gameItem.url);
                }, UiElementManager.Toast));
                return;
            }

            switch (PageState.state)
            {
                // Taps during a download are ignored, so a second task is not started.
                case DownloadTask.TaskStatus.Downloading:
                {
                    break;
                }
                // Error and Preparing both start a download, so tapping after an error retries.
                case DownloadTask.TaskStatus.Error:
                case DownloadTask.TaskStatus.Preparing:
                {
                    StartDownload();
                    break;
                }
                case DownloadTask.TaskStatus.Succeed:
                {
                    _openBtndownloadProgress.value = 1;
                    // A downloaded file means install if the app is missing and open it if
                    // GetAppVersion finds it.
                    if (CheckApkReady())
                    {
                        MobilePluginManager.OpenApp(PageState.gameItem.package_name);
                    }
                    else
                    {
                        if (_installFlag)
                        {
                            return;
                        }

                        StartCoroutine(MobilePluginManager.InstallApk(PageState.downloadPath,
                            (packageName, code, msg) =>
                            {
                                // The flag is cleared and the button redrawn before the outcome is
                                // reported, whether the install worked or not.
                                _installFlag = false;
                                SetOpenButton();
                                UiElementManager.StopLoading();
                                if (code == 1)
                                {
                                    UiElementManager.Toast("安装成功！");
                                    SetOpenButton();
                                }
                                else
                                {
                                    UiElementManager.ShowErrorDialog(
                                        "安装失败\n是否删除安装包重新下载？",
                                        "删除", () =>
                                        {
                                            // Deleting the file and going back to Preparing makes
                                            // the next tap download it again.
                                            DownloadedFileManager.DeleteDownloadFile(PageState.downloadPath);
                                            PageState.state = DownloadTask.TaskStatus.Preparing;
                                            SetOpenButton();
                                        });
                                }
                            }));
                    }

                    break;
                }
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Runs when the app resumes (pauseStatus false), so an install finished outside the
            // app shows on the button.
            if (!pauseStatus)
            {
                SetOpenButton();
            }
        }

        public override void OnPageStart(GameDetailPageState savedState)
        {
            _installFlag = false;
            // Content stays hidden until UpdateUi turns it back on after the detail arrives.
            transform.Find("Image").gameObject.SetActive(false);
            StartCoroutine(UpdateData());
            // The view report runs alongside the detail fetch and does not wait for it.
            StartCoroutine(ReportUserViews());
        }

        private IEnumerator ReportUserViews()
        {
            yield return Network.UserViewDataSource.PostUserViews(PageState.gameId, Network.DataType.game);
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            // Covers are cleared on stop so the next game shown does not briefly show these
            // images.
            _cover1.texture = null;
            _cover2.texture = null;
            _cover3.texture = null;
            _cover4.texture = null;
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            if (bundle != null)
            {
                PageState.gameId = bundle.GetData<string>(KeyGameId);
            }
        }

        private IEnumerator UpdateData()
        {
            // With no id there is nothing to load, so the page shows a toast and goes back.
            if (PageState.gameId == null)
            {
                UiElementManager.Toast("该资源已经下线");
                BaseScene.BackEvent();
                yield break;
            }

            yield return GameDataSource.GetGameDetail(PageState.gameId, gameItem =>
            {
                PageState.gameItem = gameItem;
                // The path comes from the file name at the end of the item url and can be empty
                // when that name is rejected.
                PageState.downloadPath = InitPath();
                // The download url is built from the game id, not from the item's own url.
                PageState.downloadUrl =
                    "https://downloads.acme.example/customer-consumer/v1/m/games/download?id=" + PageState.gameId;
                // A file already at the path counts as downloaded, so the button goes straight to
                // install or open.
                var fileExists = FileTool.IsFileExists(PageState.downloadPath);
                PageState.state = fileExists ? DownloadTask.TaskStatus.Succeed : DownloadTask.TaskStatus.Preparing;
                // Drops any task the manager holds under this id, so the page's status comes from
                // the file check alone.
                _manager.RemoveTask(PageState.gameId);
                _thirdUrlFlag = gameItem.enter_type == 1;
                UpdateUi();
            }, errorHint =>
            {
                UiElementManager.Toast(errorHint);
                BaseScene.BackEvent();
            });
        }

        private void UpdateUi()
        {
            if (PageState.gameItem == null)
            {
                return;
            }

            transform.Find("Image").gameObject.SetActive(true);
            _c2url.Clear();
            // All three thumbnails are hidden first and then shown one per url; for "a;b" the main
            // cover and thumbnail 2 show a, thumbnail 3 shows b, and thumbnail 4 stays hidden.
            _cover2.transform.parent.gameObject.SetActive(false);
            _cover3.transform.parent.gameObject.SetActive(false);
            _cover4.transform.parent.gameObject.SetActive(false);
            // A null sub_cover_urls makes the comparison false, so no thumbnails appear.
            if (PageState.gameItem?.sub_cover_urls?.Length > 0)
            {
                var split = PageState.gameItem.sub_cover_urls.Split(';');
                _cover2.transform.parent.gameObject.SetActive(true);
                LoadImage(_cover1, split[0]);
                LoadImage(_cover2, split[0]);
                _c2url.Add(_cover2.transform, split[0]);
                if (split.Length > 1)
                {
                    _cover3.transform.parent.gameObject.SetActive(true);
                    LoadImage(_cover3, split[1]);
                    _c2url.Add(_cover3.transform, split[1]);
                }

                if (split.Length > 2)
                {
                    _cover4.transform.parent.gameObject.SetActive(true);
                    LoadImage(_cover4, split[2]);
                    _c2url.Add(_cover4.transform, split[2]);
                }
            }

            _title.text = PageState.gameItem?.name;
            // A count of 120 shows as "120次".
            _timesText.text = PageState.gameItem?.download_count + "次";
            _createTimeText.text = PageState.gameItem?.update_time;
            _brandContentText.text = PageState.gameItem?.introduction;
            
            _flag.setFlagByGameItem(PageState.gameItem);

            SetOpenButton();
            transform.Find("Image/collectBtn/Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
        }

        public void MainImageShowCover2()
        {
            // The lookup depends on _c2url holding this thumbnail, and UpdateUi adds only the
            // thumbnails it shows.
            LoadImage(_cover1, _c2url[_cover2.transform]);
        }

        public void MainImageShowCover3()
        {
            LoadImage(_cover1, _c2url[_cover3.transform]);
        }

        public void MainImageShowCover4()
        {
            LoadImage(_cover1, _c2url[_cover4.transform]);
        }

        private void SetOpenButton()
        {
            var openBtnText = "下载";
            // Games opened by url always get the open label and play icon, whatever their download
            // state.
            if (_thirdUrlFlag)
            {
                _openBtndownloadProgress.value = 1;
                _downloadIcon.enabled = false;
                _playIcon.enabled = true;
                // An offset of 60 leaves room for the icon on the left; states with no icon use 0.
                _openBtnText.rectTransform.offsetMin = new Vector2(60, 0);

                _openBtnText.text = "打开";

                return;
            }

            switch (PageState.state)
            {
                case DownloadTask.TaskStatus.Preparing:
                {
                    openBtnText = "下载";
                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = true;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(60, 0);
                    break;
                }
                case DownloadTask.TaskStatus.Error:
                {
                    openBtnText = "下载错误，请重试";
                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(0, 0);
                    break;
                }
                case DownloadTask.TaskStatus.Succeed:
                {
                    if (CheckApkReady())
                    {
                        openBtnText = "打开";
                    }
                    else
                    {
                        openBtnText = _installFlag ? "安装中" : "安装";
                    }

                    _openBtndownloadProgress.value = 1;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = true;
                    _openBtnText.rectTransform.offsetMin = new Vector2(60, 0);
                    break;
                }
                case DownloadTask.TaskStatus.Downloading:
                {
                    float progress = _manager.GetDownloadProgress(PageState.gameId);
                    // Progress 0.456 gives 45.6, which the int cast cuts to 45, so the label reads
                    // 45%; the division by 1 has no effect.
                    openBtnText = $"下载中... {(int) ((progress * 100) / 1)}%";
                    _openBtndownloadProgress.value = progress;
                    _downloadIcon.enabled = false;
                    _playIcon.enabled = false;
                    _openBtnText.rectTransform.offsetMin = new Vector2(0, 0);
                    break;
                }
            }

            _openBtnText.text = openBtnText;
        }

        private void FixedUpdate()
        {
            // Polling happens only while downloading, so idle pages make no calls to the manager.
            if (PageState.state != DownloadTask.TaskStatus.Downloading)
            {
                return;
            }

            var nextTaskStatus = _manager.GetTaskStatus(PageState.gameId);
            // Because the state here is Downloading, this holds on every poll: the status has
            // either changed or is still Downloading and the progress label needs redrawing.
            if (nextTaskStatus != PageState.state || nextTaskStatus == DownloadTask.TaskStatus.Downloading)
            {
                PageState.state = nextTaskStatus;
                SetOpenButton();
            }
        }

        private void LoadImage(RawImage cover, string url)
        {
            var imageUrl = ImageUtils.GetImageUrl(url);
            StartCoroutine(ImageUtils.SetImage(cover, imageUrl));
        }

        private string InitPath()
        {
            // The last url segment becomes the file name; for ".../files/game.apk" the path is
            // persistentDataPath + "/download/game.apk".
            string[] arrUrl = PageState.gameItem.url.Split('/');
            if (arrUrl.Length == 0)
            {
                return "";
            }

            string fileName = arrUrl[arrUrl.Length - 1];
            // Rejects ".", "..", names with invalid characters, and backslashes, so the file
            // always lands directly in the download folder.
            if (fileName == "." || fileName == ".." ||
                fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 ||
                fileName.IndexOf('\\') >= 0)
            {
                return "";
            }

            return Application.persistentDataPath + "/download/" + fileName;
        }

        private void StartDownload()
        {
            // Record that the manager keeps with the download, holding the game name, cover image
            // and a type taken from content_type.
            var data = new DownloadedFileData()
            {
                fileName = PageState.gameItem.name ?? "",
                image = ImageUtils.GetImageUrl(PageState.gameItem?.main_cover_url ?? "")
            };
            if (PageState.gameItem.content_type == 2)
            {
                data.type = 2;
            }
            else
            {
                data.type = 3;
            }

            var ie = _manager.StartDownload(PageState.gameId, PageState.downloadUrl, PageState.downloadPath, data);
            // A null result means the manager did not start a task, so the state and button stay
            // as they were.
            if (ie != null)
            {
                PageState.state = DownloadTask.TaskStatus.Downloading;
                StartCoroutine(ie);
            }
        }

        private bool CheckApkReady()
        {
            string version = null;
            try
            {
                // The app counts as installed only when a version comes back; a thrown exception
                // is treated the same as a missing app.
                version = MobilePluginManager.GetAppVersion(PageState.gameItem.package_name);
            }
            catch (System.Exception)
            {
                version = null;
            }

            if (version == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the label and shows a toast from its own check, without changing PageState, so
        /// the next SetOpenButton call redraws from the stored status.
        /// </summary>
        public void TheAppInstalled(string basePackageName, int returnCode, string msg)
        {
            if (CheckApkReady()) 
            {
                UiElementManager.Toast("安装成功！");
                _openBtnText.text = "打开";
            } else {
                UiElementManager.Toast("returnCode:" + returnCode + ";msg" + msg);
                _openBtnText.text = "安装";
            }
            UiElementManager.StopLoading();
        }
    }
}
