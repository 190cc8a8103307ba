/*
 * Shows the account security page, where the phone, password and delete-account buttons all open
 * the same verification page with a different integer type. When that page returns an SMS code
 * through OnPageDataUpdate, the code is stored in _smsCode. The next OnPageStart then shows the
 * delete-account dialog, and its NextBtn sends the deletion request with that code. On success the
 * app drops all pending requests and logs out.
 */
using Network;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Image;

namespace UI.Main.Home.Personal
{
    public class AccountSecurityIndexPage : BasePage
    {
        public new const string Path = "/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage";

        public const string ShowDeleteAccountDialogFlag = "ShowDeleteAccountDialogFlag";

        public GameObject deleteAccountDialog;

        private Button _modifyPhoneBtn;
        private Button _modifyPasswordBtn;
        private Button _deleteAccountBtn;
        private Text _phoneText;
        
        /// <summary>
        /// Holds the SMS code passed back from verification; a non-empty value means the
        /// delete-account dialog should open on the next page start.
        /// </summary>
        private string _smsCode;
        
        private void Awake()
        {
            _modifyPhoneBtn = transform.Find("PhoneNumberTab").GetComponent<Button>();
            _modifyPasswordBtn = transform.Find("PasswordTab").GetComponent<Button>();
            _deleteAccountBtn = transform.Find("DeleteAccountBtn").GetComponent<Button>();
            _phoneText = transform.Find("PhoneNumberTab/Number").GetComponent<Text>();
            // The integer selects the verification flow: 0 for changing the phone number, 1 for
            // the password, 2 for deleting the account.
            _modifyPhoneBtn.onClick.AddListener((() => Modify(0)));
            _modifyPasswordBtn.onClick.AddListener(() => Modify(1));
            _deleteAccountBtn.onClick.AddListener(() => Modify(2));
            AudioSourceCommon.AttachPointEnterAudio(_modifyPhoneBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_modifyPasswordBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_deleteAccountBtn.transform);
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            _phoneText.text = TextUtils.HidePhoneNumber(TokenManager.GetUserInfo().phone);

            if (!string.IsNullOrEmpty(_smsCode))
            {
                // The local copy keeps the code inside the callbacks after the field is reset
                // below.
                var code = _smsCode;
                UiElementManager.ShowCustomDialog(deleteAccountDialog, new CallBack<GameObject>(dialogObj =>
                {
                    var customDialog = dialogObj.transform.GetComponent<CustomDialog>();
                    dialogObj.transform.Find("NextBtn").GetComponent<Button>().onClick.AddListener((() =>
                    {
                        //注销账号
                        ImageRecycler.GetInstance().StartCoroutine(UserDataSource.DeleteAccount(code,new CallBack((() =>
                        {
                            UiElementManager.Toast("注销账号成功！");
                            NetworkHelper.DisposeAllRequest();
                            TokenManager.QuitLogin(false);
                        }))));
                        // The dialog closes right after the request starts, without waiting for
                        // the result.
                        customDialog.Dismiss();
                    }));
                }));
                // Resetting the field shows the dialog once per returned code.
                _smsCode = null;
            }
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // With a null bundle the field becomes null, so no dialog opens.
            _smsCode = bundle?.GetData<string>(AccountVerifyPhonePage.ModifySmsCode);
        }

        private void Modify(int modifyType)
        {
            var bundle = new PageBundle();
            bundle.PutData(AccountVerifyPhonePage.ModifyType, modifyType);
            SwitchPage(AccountVerifyPhonePage.Path, bundle);
        }
    }
}
