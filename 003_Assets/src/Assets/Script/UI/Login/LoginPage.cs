/*
 * Runs a Unity login screen with three modes: SMS code, account plus password, and carrier one-key
 * login. Awake finds child objects by hierarchy path and wires the listeners. OnEnable picks the
 * starting mode, and switchLoginWay rebuilds the visible panels, titles and button labels whenever
 * the mode flags change. Login checks the agreement tick, then starts the data-source coroutine
 * for the current mode, and every success path ends in LoginBack. Requesting an SMS code starts a
 * 60-second cooldown coroutine that relabels the request button until it can be used again.
 */
using System;
using System.Collections;
using Account;
using Ime;
using Login;
using Mobile;
using Model.Response;
using network.DataSource;
using Network;
using UI.Base;
using UI.Event;
using UI.Main.Home.Setting;
using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    /// <summary>
    /// Page state type that this page passes to BasePage; GetPageState below returns an instance
    /// with every property unset.
    /// </summary>
    public class LoginPageState
    {
        public string LoginPhone { get; set; }
        public int LoginState { get; set; }
        public string LoginError { get; set; }
    }

    public class LoginPage : BasePage<LoginPageState>
    {
        /// <summary>
        /// Page path of this screen, the same kind of value passed to ShowPage (as
        /// ChangePassPage.Path is below).
        /// </summary>
        public static readonly string Path = "/LoginPanel";

        /// <summary>
        /// Whether one-key login via carrier is currently supported.
        /// This field is by default true and is flipped to false when the current
        /// phone number cannot be obtained.
        ///
        /// This is recorded in-memory only and is not persisted across app restarts.
        /// </summary>
        public static bool supportsOneKeyLogin = true;

        /// <summary>
        /// Passed as the fallback message to every login and user-info coroutine, and shown
        /// directly when user info comes back empty.
        /// </summary>
        private const string LoginErrorHint = "登录失败，请稍后重试！";

        [SerializeField] private Button forgetPasswordButton;

        private InputField _phoneInput;
        private InputField _codeInput;

        // 账号密码登录
        private InputField _accountInput;
        private InputField _pwdInput;
        private Button _requireBtn;
        private Text _requireText;

        private Button _loginBtn;
        /// <summary>
        /// True selects the SMS panel and false the password panel; panel choice ignores it while
        /// isOneKeyLogin is true.
        /// </summary>
        private bool _isSmsLogin = true;
        private Text _error;
        private Button _topLeftBtn;
        private Button _topRightBtn;
        /// <summary>
        /// When true it overrides _isSmsLogin in switchLoginWay and Login, hiding both input
        /// panels.
        /// </summary>
        private bool isOneKeyLogin = false;

        [SerializeField] private Text pageTitle;

        /// <summary>
        /// Prefix for children under the panels holder; "Back" and "SmsLogin" are looked up
        /// directly under this transform without it.
        /// </summary>
        private const string gameObjectSearchPath = "panelsHolder/";
        private Button _oneKeyLoginBtn;
        [SerializeField] private GameObject panelsHolder;
        [SerializeField] private GameObject oneKeyLoginPanel;
        [SerializeField] private GameObject normalBG;
        [SerializeField] private Text oneKeyPhoneNumberText;
        private GameObject additionalOneKeyTnc;
        private Text additionalOneKeyText;

        private LoginTncArea tncField;
        private GameObject _PwdLoginPanel;
        private GameObject _SmsLoginPanel;

        private Sprite leftSelectedSprite;
        private Sprite leftNotSelectedSprite;
        private Sprite rightSelectedSprite;
        private Sprite rightNotSelectedSprite;
        /// <summary>
        /// Moment the code button may be used again, set 60 seconds ahead by a successful code
        /// request and polled by CountDown.
        /// </summary>
        private DateTime _cooldownTime;
        private Button _quitButton;

        // Whether OnEnable should keep the current login option; set when another page is shown on top.
        private bool shouldPersistsState = false;
        
        /// <summary>
        /// Every lookup uses an exact hierarchy path: if a child is renamed, Transform.Find returns
        /// null and the chained GetComponent or gameObject access throws.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            BackgroundHintFlag = true;
            _quitButton = transform.Find("Back").GetComponent<Button>();
            additionalOneKeyTnc = transform.Find(gameObjectSearchPath + "LoginTncArea/one_key_tnc_button")
                .gameObject;
            additionalOneKeyText = transform.Find(gameObjectSearchPath + "LoginTncArea/Text")
                .GetComponent<Text>();
            _phoneInput = transform.Find("SmsLogin/PhoneInputField").GetComponent<InputField>();
            _codeInput = transform.Find("SmsLogin/CodeInputField").GetComponent<InputField>();

            _accountInput = transform.Find(gameObjectSearchPath + "PwdLogin/AccountInputField")
                .GetComponent<InputField>();
            _pwdInput = transform.Find(gameObjectSearchPath + "PwdLogin/PwdInputField")
                .GetComponent<InputField>();

            transform.Find(gameObjectSearchPath + "LoginTncArea/one_key_tnc_button")
                .GetComponent<Button>()
                .onClick.AddListener(() =>
                {
                    PrivacyPolicyPage.showFromBasePageAndIsPrivacy(this, 3);
                });
            AudioSourceCommon.AttachPointEnterAudio(
                transform.Find(gameObjectSearchPath + "LoginTncArea/one_key_tnc_button"));

            _loginBtn = transform.Find(gameObjectSearchPath + "LoginBtn").GetComponent<Button>();
            _requireBtn = transform.Find("SmsLogin/RequireBtn").GetComponent<Button>();
            _requireText = transform.Find("SmsLogin/RequireBtn/Text").GetComponent<Text>();
            _loginBtn.onClick.AddListener(Login);
            _requireBtn.onClick.AddListener(RequestCode);
            _PwdLoginPanel = transform.Find(gameObjectSearchPath + "PwdLogin").gameObject;
            _SmsLoginPanel = transform.Find("SmsLogin").gameObject;
            _topLeftBtn = transform.Find(gameObjectSearchPath + "Top/LeftBtn").GetComponent<Button>();
            _topRightBtn = transform.Find(gameObjectSearchPath + "Top/RightBtn").GetComponent<Button>();
            tncField = transform.Find(gameObjectSearchPath + "LoginTncArea").GetComponent<LoginTncArea>();
            AudioSourceCommon.AttachPointEnterAudio(_quitButton.transform);
            _quitButton.onClick.AddListener(BaseScene.BackEvent);
            
            _oneKeyLoginBtn = transform.Find(gameObjectSearchPath + "usdkBtn").GetComponent<Button>();
            AudioSourceCommon.AttachPointEnterAudio(_oneKeyLoginBtn.transform);
            _oneKeyLoginBtn.onClick.AddListener(() =>
            {
                // Toggles one-key mode and also forces SMS, so leaving one-key mode always lands
                // on the SMS panel.
                isOneKeyLogin = !isOneKeyLogin;
                _isSmsLogin = true;
                switchLoginWay();
            });


            leftSelectedSprite = Resources.Load("1.3.0/Image/com_img_tab_bg 2@2x",
                typeof(Sprite)) as Sprite;
            leftNotSelectedSprite = Resources.Load("1.3.0/Image/com_img_tab_left_nor@2x",
                typeof(Sprite)) as Sprite;
            rightSelectedSprite = Resources.Load("1.3.0/Image/com_img_tab_right_bg@2x",
                typeof(Sprite)) as Sprite;
            rightNotSelectedSprite = Resources.Load("1.3.0/Image/com_img_tab_right_bg_nor@2x",
                typeof(Sprite)) as Sprite;

            _topLeftBtn.onClick.AddListener(() =>
            {
                _isSmsLogin = true;
                isOneKeyLogin = false;
                switchLoginWay();
            });
            _topRightBtn.onClick.AddListener(() =>
            {
                _isSmsLogin = false;
                isOneKeyLogin = false;
                switchLoginWay();
            });

            // Goes through the ShowPage override, which marks state to persist so the current mode
            // survives returning from the password page.
            forgetPasswordButton.onClick.AddListener(() => { ShowPage(ChangePassPage.Path); });
            
            AudioSourceCommon.AttachPointEnterAudio(forgetPasswordButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(_requireBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_loginBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_topLeftBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_topRightBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_phoneInput.transform.parent);
            AudioSourceCommon.AttachPointEnterAudio(_codeInput.transform.parent);
            AudioSourceCommon.AttachPointEnterAudio(_accountInput.transform.parent);
            AudioSourceCommon.AttachPointEnterAudio(_pwdInput.transform.parent);
            
            // All four inputs share one handler, which re-reads every field and ignores the text
            // it is passed.
            _phoneInput.onValueChanged.AddListener(UpdateLoginButtonState);
            _pwdInput.onValueChanged.AddListener(UpdateLoginButtonState);
            _codeInput.onValueChanged.AddListener(UpdateLoginButtonState);
            _accountInput.onValueChanged.AddListener(UpdateLoginButtonState);
        }

        /// <summary>
        /// The flag is consumed by the next OnEnable, so only the first re-enable after opening
        /// another page keeps the mode.
        /// </summary>
        public override BasePage ShowPage(string path, PageBundle bundle)
        {
            shouldPersistsState = true;
            return base.ShowPage(path, bundle);
        }

        protected override LoginPageState GetPageState()
        {
            return new LoginPageState {};
        }

        /// <summary>
        /// Runs on each page start: it clears the code and password and untoggles the agreement,
        /// but keeps the phone text. Because the label was just reset, the request button's
        /// condition reduces to a non-empty phone field.
        /// </summary>
        public override void OnPageStart(LoginPageState savedState)
        {
            base.OnPageStart(savedState);
            if (savedState != null)
            {
                this.PageState = savedState;
            }

            _codeInput.text = "";
            _requireText.text = "获取验证码";
            _requireBtn.interactable =
                (_phoneInput.text.Length >= 1 &&
                 _requireText.text.Equals("获取验证码"));
            // The user must re-tick the agreement on every start, since passedTncTickCheck blocks
            // Login otherwise.
            tncField.tickTicked = false;
            tncField.updateTick();
            _pwdInput.contentType = InputField.ContentType.Password;
            _pwdInput.text = "";
        }

        /// <summary>
        /// On a fresh enable, the mode resets to one-key if the last phone lookup allowed it, and
        /// to SMS otherwise. The flag is cleared afterwards either way.
        /// </summary>
        private void OnEnable()
        {
            if (!shouldPersistsState)
            {
                isOneKeyLogin = supportsOneKeyLogin;
                _isSmsLogin = true;
                switchLoginWay();
            }

            shouldPersistsState = false;
        }

        // Set UI to the currently active login option.
        private void switchLoginWay()
        {
            _phoneInput.text = "";
            _codeInput.text = "";
            _accountInput.text = "";
            _pwdInput.text = "";

            // The one-key branch below blanks this title again.
            pageTitle.text = _isSmsLogin ? "短信登录/注册" : "账号密码登录";

            // Only the top button leading to the other mode is shown: left returns to SMS, right
            // opens password login.
            _topLeftBtn.gameObject.SetActive(!_isSmsLogin);
            _topRightBtn.gameObject.SetActive(_isSmsLogin);
            _PwdLoginPanel.SetActive(!_isSmsLogin);
            _SmsLoginPanel.SetActive(_isSmsLogin);

            Text loginButtonText = _loginBtn.gameObject.transform.Find("Text").GetComponent<Text>();
            Text oneKeyButtonText = _oneKeyLoginBtn.gameObject.transform.Find("Text").GetComponent<Text>();


            // one-key-login
            additionalOneKeyTnc.SetActive(isOneKeyLogin);
            // This branch overrides the panel and top-button choices made above. The login button
            // is enabled at once because one-key mode has no fields to fill.
            if (isOneKeyLogin)
            {
                additionalOneKeyText.text = "阅读并同意                    、\n";
                _loginBtn.interactable = true;
                // The agreement area sits lower here than in the other modes, at -250 versus -225,
                // to make room for the one-key panel.
                tncField.gameObject.transform.localPosition = new Vector3(202f, -250f, 0);
                pageTitle.text = "";

                _PwdLoginPanel.SetActive(false);
                _SmsLoginPanel.SetActive(false);
                _topRightBtn.gameObject.SetActive(true);
                _topLeftBtn.gameObject.SetActive(false);
                normalBG.SetActive(false);
                oneKeyLoginPanel.SetActive(true);
                panelsHolder.gameObject.transform.localPosition = new Vector3(0, 105f, 0);
                loginButtonText.text = "本机号码一键登录";
                oneKeyButtonText.text = "短信登录";

                // Cleared before the asynchronous lookup so a previous number is not shown. The
                // callback sets supportsOneKeyLogin from the result: for example, "" gives false,
                // so the next fresh OnEnable opens in SMS mode.
                oneKeyPhoneNumberText.text = "";
                MobileLoginUtil.getCurrentPhoneWithCallback((phone) =>
                {
                    oneKeyPhoneNumberText.text = phone;
                    supportsOneKeyLogin = phone != null && phone.Length > 0;
                });
            }
            else
            {
                additionalOneKeyText.text = "阅读并同意                    和\n";
                // Stays disabled until UpdateLoginButtonState sees complete input for the current
                // mode.
                _loginBtn.interactable = false;
                tncField.gameObject.transform.localPosition = new Vector3(202, -225f, 0);
                _PwdLoginPanel.SetActive(!_isSmsLogin);
                _SmsLoginPanel.SetActive(_isSmsLogin);
                normalBG.SetActive(true);
                oneKeyLoginPanel.SetActive(false);
                panelsHolder.gameObject.transform.localPosition = Vector3.zero;
                loginButtonText.text = "登录";
                oneKeyButtonText.text = "一键登录";
            }
        }

        /// <summary>
        /// In SMS mode, login needs exactly 11 phone characters and exactly 6 code characters; an
        /// 11-digit phone with a 5-digit code leaves it disabled. In password mode, both fields
        /// only need to be non-empty.
        /// </summary>
        private void UpdateLoginButtonState(string text)
        {
            // The request button turns on only while its label shows the idle text, so typing
            // during the countdown cannot re-enable it early.
            _requireBtn.interactable =
                (_phoneInput.text.Length >= 1 &&
                 _requireText.text.Equals("获取验证码"));

            if (_isSmsLogin &&
                _phoneInput.text.Length == 11 &&
                _codeInput.text.Length == 6)
            {
                _loginBtn.interactable = true;
            }
            else if (!_isSmsLogin &&
                     !String.IsNullOrEmpty(_accountInput.text) &&
                     !String.IsNullOrEmpty(_pwdInput.text))
            {
                _loginBtn.interactable = true;
            }
            else
            {
                _loginBtn.interactable = false;
            }
        }

        /// <summary>
        /// The agreement tick is checked before any mode is handled, so no request starts without
        /// it.
        /// </summary>
        private void Login()
        {
            if (!passedTncTickCheck())
            {
                return;
            }

            // If one-key login is selected, just use builtin SDK.
            if (isOneKeyLogin)
            {
                // A loading indicator covers the asynchronous SDK call and is stopped first thing
                // in its callback, on both success and failure.
                UiElementManager.StartLoading();
                MobileLoginUtil.loginUsingCurrentMobileWithCallback(token =>
                {
                    UiElementManager.StopLoading();
                    // An empty token counts as failure: a toast is shown and no server login is
                    // attempted.
                    if (token.Length == 0)
                    {
                        UiElementManager.Toast("一键登录失败，请稍后重试！");
                        return;
                    }

                    StartCoroutine(OauthDataSource.AutoLogin(token, LoginErrorHint,
                        LoginBack, UiElementManager.Toast));
                });
                return;
            }
            
            if (_isSmsLogin)
            {
                var phone = _phoneInput.text;
                if (!ForgetPassController.isUsernameMobilePhone(phone))
                {
                    UiElementManager.Toast("手机号码格式错误");
                    return;
                }

                // The code is not validated here beyond the length-6 rule that enabled the login
                // button.
                var code = _codeInput.text;

                StartCoroutine(OauthDataSource.SmsLogin(phone, code, LoginErrorHint,
                    LoginBack, UiElementManager.Toast));
            }
            else
            {
                var account = _accountInput.text;
                // Password login also requires the account to pass the phone-number format check,
                // so only phone-number accounts get through.
                if (!ForgetPassController.isUsernameMobilePhone(account))
                {
                    UiElementManager.Toast("手机号码格式错误");
                    return;
                }

                var pwd = _pwdInput.text;

                StartCoroutine(OauthDataSource.PwdLogin(account, pwd, LoginErrorHint,
                    LoginBack, UiElementManager.Toast));
            }
        }

        /// <summary>
        /// Return true iff the current user agreement tick is checked.
        /// </summary>
        private bool passedTncTickCheck()
        {
            if (!tncField.tickTicked)
            {
                if (isOneKeyLogin)
                {
                    UiElementManager.Toast("请勾选同意《用户协议》、《隐私政策》和《中国移动认证服务协议》");
                }
                else
                {
                    UiElementManager.Toast("请勾选同意《用户协议》和《隐私政策》");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// State 1000 is the only value treated as success. The label starts at 59 seconds at once,
        /// and CountDown then updates it every second from _cooldownTime.
        /// </summary>
        private void RequestCodeBack(int state, string error)
        {
            if (state == 1000)
            {
                _cooldownTime = DateTime.Now.AddSeconds(60);
                _requireBtn.interactable = false;
                UiElementManager.Toast(string.IsNullOrEmpty(error) ? "验证码已发送" : error);
                _requireText.text = "59秒后可重发";
                StartCoroutine(CountDown());
            }
            else
            {
                // On failure, a phone length other than 11 shows the format message; otherwise the
                // server's error text is shown.
                UiElementManager.Toast(_phoneInput.text.Length != 11 ? "手机号码格式错误" : error);
            }
        }

        /// <summary>
        /// The token is stored before the user-info request starts. A null or empty body shows the
        /// error hint and stops before the login-state event fires. Otherwise the first entry is
        /// saved, listeners are told the user is logged in, and pages are reset.
        /// </summary>
        private void LoginBack(LoginResponse.LoginData response)
        {
            TokenManager.SetToken(response);
            StartCoroutine(UserDataSource.GetUserInfo(userInfoResponse =>
            {
                if ((userInfoResponse?.body?.Count ?? 0) == 0)
                {
                    UiElementManager.Toast(LoginErrorHint);
                    return;
                }

                TokenManager.SaveUserInfo(userInfoResponse.body[0]);

                LoginStateChangeEvent.OnLoginStateChange(true);
                BaseScene.ResetPage();
            }, LoginErrorHint, UiElementManager.Toast, true));
        }

        /// <summary>
        /// Uses the same phone-format check as Login before asking for a code of the login SMS
        /// type.
        /// </summary>
        private void RequestCode()
        {
            var account = _phoneInput.text;
            if (!ForgetPassController.isUsernameMobilePhone(account))
            {
                UiElementManager.Toast("手机号码格式错误");
                return;
            }

            StartCoroutine(AccountDataSource.RequestSms(account, AccountDataSource.SmsType.login.ToString(),
                (state, s) => { RequestCodeBack(state, s); }));
        }

        /// <summary>
        /// Waits one second per step and relabels the button with the remaining seconds until
        /// DiffSeconds reaches zero or below. It then restores the idle label that
        /// UpdateLoginButtonState compares against and re-enables the button even if the phone
        /// field is empty.
        /// </summary>
        private IEnumerator CountDown()
        {
            while (ForgetPassController.DiffSeconds(_cooldownTime) > 0)
            {
                yield return new WaitForSeconds(1);
                _requireText.text = (string.Format("{0}秒后可重发", ForgetPassController.DiffSeconds(_cooldownTime)));
            }

            _requireBtn.interactable = true;
            _requireText.text = "获取验证码";
        }
    }
}
