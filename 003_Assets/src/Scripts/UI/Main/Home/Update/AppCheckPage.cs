/*
 * First step of the app update flow: shows the installed version and the offered version, and lets
 * the user start the download or leave. The update data arrives in the page bundle under
 * KeyUpdateData. It is passed on the same way to AppDownloadingPage when confirm is pressed.
 * Without data the page backs out at once; with update_type 1 the cancel button is hidden and back
 * is refused.
 */
using Model.Response;
using UI.Main.Home.MainDownload;
using UnityEngine.UI;

namespace UI.Main.Home.Update
{
    public class AppCheckPage : UI.Base.BasePage
    {
        public const string Path = "/AppUpdate/Check";

        private const string OldVersionStr = "当前版本：";
        private const  string NewVersionStr = "最新版本：";
        
        private Text _oldVersion;
        private Text _newVersion;
        private Button _confirm;
        private Button _cancel;

        private GetAppUpdateResponse.UpdateData _updateData;

        private bool _canBackFlag = true;

        private void Awake()
        {
            base.Awake();
            _oldVersion = transform.Find("OldVersion").GetComponent<Text>();
            _newVersion = transform.Find("NewVersion").GetComponent<Text>();
            _confirm = transform.Find("ButtonPanel/Confirm").GetComponent<Button>();
            _cancel = transform.Find("ButtonPanel/Cancel").GetComponent<Button>();
            _confirm.onClick.AddListener((() =>
            {
                var bundle = new Base.PageBundle();
                bundle.PutData<GetAppUpdateResponse.UpdateData>("KeyUpdateData",_updateData);
                SwitchPage(AppDownloadingPage.Path,bundle);
            }));
            _cancel.onClick.AddListener(Base.BaseScene.BackEvent);
        }

        public override void OnPageDataUpdate(Base.PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            _updateData = bundle?.GetData<GetAppUpdateResponse.UpdateData>("KeyUpdateData");
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Reset on every start, so an earlier visit with update_type 1 cannot keep back
            // blocked.
            _canBackFlag = true;
            if (_updateData == null)
            {
                Base.BaseScene.BackEvent();
                return;
            }

            _oldVersion.text = OldVersionStr + Plugin.MobilePluginManager.GetAppVersionName();
            _newVersion.text = NewVersionStr + _updateData.version;
            // update_type 1 clears the flag; every other value keeps cancel and back available.
            _canBackFlag = _updateData.update_type != 1;
            _cancel.gameObject.SetActive(_canBackFlag);
        }

        public override bool OnBackClick()
        {
            // Returns true only when _canBackFlag is false, the same case in which cancel is
            // hidden.
            return !_canBackFlag;
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
        }
    }
}
