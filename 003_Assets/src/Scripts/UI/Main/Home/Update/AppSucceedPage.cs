/*
 * Final step of the update flow: checks the downloaded package and asks the plugin to install it.
 * OnPageStart rebuilds the local path with AppDownloadingPage.InitPath and tries the install at
 * once; the install button retries it. CheckAppFile runs before each attempt and again on every
 * pause change. It sends the user back to AppCheckPage when the file is gone or its package name
 * differs from the running app's.
 */
using System.IO;
using Model.Response;
using Plugin;
using UI.Base;
using UI.Main.Home.MainDownload;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;

namespace UI.Main.Home.Update
{
    public class AppSucceedPage : UI.Base.BasePage
    {
        public const string Path = "/AppUpdate/Succeed";

        private const  string InstallStr = "版本已下载成功";
        
        private Text _newVersion;
        private Button _install;
        private GetAppUpdateResponse.UpdateData _updateData;
        
        private string _downloadPath;

        private void Awake()
        {
            base.Awake();
            _newVersion = transform.Find("VersionText").GetComponent<Text>();
            _install = transform.Find("InstallBtn").GetComponent<Button>();
            _install.onClick.AddListener(InstallApk);
        }

        private void InstallApk()
        {
            if (!CheckAppFile())
            {
                return;
            }
            // The callback stops the loading indicator for any result. Code 1 counts as success
            // and leaves the page as it is.
            StartCoroutine(MobilePluginManager.InstallApk(_downloadPath, (packageName, code, msg) =>
            {
                UiElementManager.StopLoading();
                if (code != 1)
                {
                    // Any other code offers to delete the package and return to AppCheckPage,
                    // where a new download can be started.
                    UiElementManager.ShowErrorDialog($"[{code}]安装失败\n是否删除安装包重新下载？", "删除", () =>
                    {
                        DownloadedFileManager.DeleteDownloadFile(_downloadPath);
                        var bundle = new Base.PageBundle();
                        bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData", _updateData);
                        SwitchPage(AppCheckPage.Path,bundle);
                    });
                }
            }));
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Unity calls this on both pause and resume; the flag is ignored, so the file is
            // checked each time.
            CheckAppFile();
        }

        private bool CheckAppFile()
        {
            var exists = FileTool.IsFileExists(_downloadPath);
            if (!exists)
            {
                UiElementManager.Toast("更新包已被删除！");
                var bundle = new Base.PageBundle();
                bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData", _updateData);
                SwitchPage(AppCheckPage.Path, bundle);
            }
            else
            {
                var currentApp = MobilePluginManager.GetPackageName();
                var downloadApp = MobilePluginManager.GetAppPackageName(_downloadPath);
                // A package whose name differs from the running app is deleted after the page
                // switch is requested, and the method then returns false.
                if (!string.Equals(currentApp, downloadApp))
                {
                    UiElementManager.Toast("更新包校验失败，已删除！");
                    var bundle = new Base.PageBundle();
                    bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData", _updateData);
                    SwitchPage(AppCheckPage.Path, bundle);
                    FileTool.DeleteFile(_downloadPath);
                    exists = false;
                }
            }
            return exists;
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
            _downloadPath = AppDownloadingPage.InitPath(_updateData.package_url);
            _newVersion.text = _updateData.version + InstallStr;
            InstallApk();
        }

        public override bool OnBackClick()
        {
            // Back is refused only when update data is present and update_type is 1.
            return _updateData != null && _updateData.update_type == 1;
        }
    }
}
