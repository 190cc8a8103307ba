/*
 * Changes the logged-in user's phone number in two steps. First it requests an SMS code for the
 * new number. Then it submits the number with that code and the old-phone code passed in by the
 * previous page. A ForgetPassController performs the code request and is given the request button
 * and its label. Both the request and the submit refuse a badly formatted number or one equal to
 * the cached phone. On success the cached phone is updated, pending requests are disposed and the
 * user is logged out.
 */
using Account;
using DG.Tweening;
using UI.Main.Home.Personal;
using UI.Base;
using Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Base;

namespace UI.Main.Home.Personal
{
    /**
     * 修改手机
     */
    public class ModifyPhonePage : BasePage
    {
        public const string Path = "/PersonalPage/AccountPage/AccountSecurityPage/ModifyPhonePage"; // 页面路径

        private InputField _phoneInput;
        private InputField _codeInput;
        private Button _requireBtn;
        private Text _requireText;
        private Button _nextBtn;
        private Button _cancelBtn;

        /// <summary>
        /// Created once in Awake and reset on every page start; it receives _requireBtn and
        /// _requireText with each code request.
        /// </summary>
        private ForgetPassController _forgetPassController;
        /// <summary>
        /// Code from the old phone, read from the bundle key ModifySmsCode; null when no bundle is
        /// given.
        /// </summary>
        private string _oldPhoneSmsCode;

        private void Awake()
        {
            base.Awake();
            _phoneInput = transform.Find("PhoneInputField/Group/InputField").GetComponent<InputField>();
            _codeInput = transform.Find("CodeInputField/Group/InputField").GetComponent<InputField>();
            _requireBtn = transform.Find("RequireBtn").GetComponent<Button>();
            _requireText = transform.Find("RequireBtn/Text").GetComponent<Text>();
            _nextBtn = transform.Find("NextBtn").GetComponent<Button>();
            _cancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
            _phoneInput.onValueChanged.AddListener(delegate(string arg0)
            {
                var inputEnable = !string.IsNullOrEmpty(arg0);
                // Requires non-empty input and the label text 获取验证码, so typing does not re-enable
                // the button while the label shows any other text.
                _requireBtn.interactable = inputEnable && _requireText.text.Equals("获取验证码");
            });
            _codeInput.onValueChanged.AddListener(OnCodeValueChange);

            _requireBtn.interactable = false;
            _requireBtn.onClick.AddListener(RequestCode);
            _cancelBtn.onClick.AddListener(()=>{
                SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage");
            });

            _forgetPassController = new ForgetPassController();

            _nextBtn.onClick.AddListener(OnNextClick);
            _nextBtn.interactable = false;
            
            AudioSourceCommon.AttachPointEnterAudio(_requireBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cancelBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_nextBtn.transform);
        }

        //下一步点击
        private void OnNextClick()
        {
            if (!ForgetPassController.isUsernameMobilePhone(_phoneInput.text))
            {
                UiElementManager.Toast("手机号码格式错误");
                return;
            }

            // Only the length of the code is checked here, not its characters.
            if (_codeInput.text.Length != 6)
            {
                UiElementManager.Toast("验证码格式错误");
                return;
            }
            // Compared against the cached user info; when none is cached the comparison is against
            // null and passes.
            if ((_phoneInput.text == TokenManager.GetUserInfo()?.phone))
            {
                UiElementManager.Toast("该手机号与原手机号相同");
                return;
            }

            var coroutine = AccountDataSource.ChangePhone(_phoneInput.text, _codeInput.text, _oldPhoneSmsCode, () =>
            {
                // The cached phone is set to the new number before the session is closed.
                TokenManager.GetUserInfo().phone = _phoneInput.text;
                UiElementManager.Toast("手机号已修改,请重新登录!");
                NetworkHelper.DisposeAllRequest();
                TokenManager.QuitLogin(false);
            });
            StartCoroutine(coroutine);
        }

        private void OnCodeValueChange(string code)
        {
            // Next is enabled only for a six-character code together with an eleven-character
            // phone. It is recomputed only when the code field changes, because the phone listener
            // updates just the request button.
            _nextBtn.interactable = _codeInput.text.Length == 6 && (_phoneInput.text.Length == 11);
        }

        /// <summary>
        /// Sends a code only to a well-formed number that differs from the cached one, the same
        /// checks OnNextClick applies.
        /// </summary>
        private void RequestCode()
        {
            var userName = _phoneInput.text;
            if (!ForgetPassController.isUsernameMobilePhone(userName))
            {
                UiElementManager.Toast("手机号码格式错误");
                return;
            }
            if (userName == TokenManager.GetUserInfo()?.phone)
            {
                UiElementManager.Toast("该手机号与原手机号相同");
                return;
            }
            // The controller receives the button and its label along with the number and SMS type.
            _forgetPassController.fetchVerifyCodeFromUserNameAndCountDownButtonText(userName, AccountDataSource.SmsType.reset_phone, _requireBtn, _requireText);
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // Replaces the stored old-phone code on every data update; a null bundle sets it to
            // null.
            _oldPhoneSmsCode = bundle?.GetData<string>("ModifySmsCode");
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Clears the controller's state and both fields, so each visit starts fresh.
            _forgetPassController.Reset();
            _phoneInput.text = "";
            _codeInput.text = "";
        }
    }
}
