/*
 * Verifies the user's phone by SMS code before one of three account changes: changing the phone,
 * changing the password or deleting the account. The change type arrives in a PageBundle under
 * ModifyType, and OnPageStart turns it into an SMS type and shows the masked phone number. The
 * require button asks ForgetPassController to send a code and count down. The next button is
 * enabled only for six-character codes and checks the code with the server; on success the code is
 * passed on under ModifySmsCode to the page for that change type.
 */
using Account;
using Model.Response;
using Network;
using UI;
using UI.Base;
using UI.Main.Home.Personal;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Main.Home.Personal
{
    public class AccountVerifyPhonePage:BasePage
    {
        public new const string Path = "/PersonalPage/AccountPage/AccountSecurityPage/AccountVerifyPhonePage";
        /// <summary>
        /// Bundle keys: ModifyType is read here, and ModifySmsCode is written for the next page.
        /// </summary>
        public const string ModifyType = "ModifyType";
        public const string ModifySmsCode = "ModifySmsCode";
        
        /// <summary>
        /// Values of the ModifyType bundle entry.
        /// </summary>
        public const int ModifyPhone = 0;
        public const int ModifyPassword = 1;
        public const int DeleteAccount = 2;
        
        private int _modifyType;
        
        private InputField _codeInput;
        private Button _requireBtn;
        private Text _requireText;
        private Button _nextBtn;
        private Button _cancelBtn;
        private Text _phoneText;

        private string _phoneNum;
        /// <summary>
        /// Chosen in OnPageStart from _modifyType, and sent as text when the code is verified.
        /// </summary>
        private AccountDataSource.SmsType _smsType;
        
        private ForgetPassController _forgetPassController; 
        protected override void Awake()
        {
            base.Awake();
            _codeInput = transform.Find("CustomInputField/Group/InputField").GetComponent<InputField>();
            _requireBtn = transform.Find("CustomInputField/Group/RequireBtn").GetComponent<Button>();
            _requireText = transform.Find("CustomInputField/Group/RequireBtn/Text").GetComponent<Text>();
            _phoneText = transform.Find("Phone").GetComponent<Text>();
            _nextBtn = transform.Find("NextBtn").GetComponent<Button>();
            _cancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
            _codeInput.onValueChanged.AddListener(OnCodeValueChange);
            _requireBtn.onClick.AddListener(RequestCode);
            _cancelBtn.onClick.AddListener(()=>SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage"));
            _forgetPassController=new ForgetPassController();
            _nextBtn.interactable = false;
            _nextBtn.onClick.AddListener(OnNextClick);
            AudioSourceCommon.AttachPointEnterAudio(_requireBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cancelBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_nextBtn.transform);
        }

        private void OnNextClick()
        {
            
            // Uses the phone number and SMS type set in OnPageStart. The returned coroutine is
            // started below.
            var co = AccountDataSource.VerifySmsCode(_phoneNum, _codeInput.text, _smsType.ToString(),
                new AccountDataSource.Callback(((state, error) =>
                {
                    // 1000 is the success state. Any other value shows the error text as a toast,
                    // and the page stays where it is.
                    if (state == 1000)
                    {
                        var bundle = new PageBundle();
                        bundle.PutData(ModifySmsCode,_codeInput.text);
                        
                        switch (_modifyType)
                        {
                            //更换手机号
                            case ModifyPhone:
                                SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/ModifyPhonePage",bundle);
                                break;
                            //更换密码
                            case ModifyPassword:
                                SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/ModifyPasswordPage",bundle);
                                break;
                            
                            // Account deletion returns to the security index page, carrying the
                            // verified code in the bundle.
                            case DeleteAccount:
                                //注销账号
                                SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage",bundle);
                                break;
                        }
                    }
                    else
                    {
                        UiElementManager.Toast(error);
                    }
                })));
            StartCoroutine(co);
        }

        private void OnCodeValueChange(string code)
        {
            // Length check only: exactly six characters enables Next. For example, 5 or 7
            // characters disable it.
            _nextBtn.interactable = code.Length == 6;
        }

        private void RequestCode()
        {
            _forgetPassController.fetchVerifyCodeFromUserNameAndCountDownButtonText(_phoneNum, _smsType, _requireBtn, _requireText);
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // A null bundle gives 0, so the page defaults to changing the phone.
            _modifyType = bundle?.GetData<int>(ModifyType)??0;
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Resets the code-request controller and clears any code left from an earlier visit.
            _forgetPassController.Reset();
            _codeInput.text = "";
            _phoneNum = TokenManager.GetUserInfo().phone;
            _phoneText.text = TextUtils.HidePhoneNumber(_phoneNum);
            // A type outside 0 to 2 leaves _smsType as it was.
            switch (_modifyType)
            {
                case ModifyPhone:
                    _smsType = AccountDataSource.SmsType.reset_phone;
                    break;
                case ModifyPassword:
                    _smsType = AccountDataSource.SmsType.bind_password;
                    break;
                case DeleteAccount:
                    _smsType = AccountDataSource.SmsType.unregister;
                    break;
            }
        }
    }
}
