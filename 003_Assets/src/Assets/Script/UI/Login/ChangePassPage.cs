/*
 * Runs a two-step password reset dialog: step one takes a phone number and a verification code,
 * and step two takes the new password twice. A single bool, isSettingNewPass, decides which step
 * is shown, what the next button does and which inputs enable it, and updateSettingNewPass redraws
 * the view from that flag. Requests go through one ForgetPassController created in Awake.
 * OnDisable clears the inputs, returns to step one and resets that controller, so each opening
 * starts fresh.
 */
using Account;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    public class ChangePassPage : BasePage
    {
        public static readonly string Path = "/ChangePassPanel";
        private ForgetPassController dataController;
        [SerializeField] private GameObject bg;
        [SerializeField] private Text accountInputPlaceholder;
        [SerializeField] private Image accountInputIcon;
        [SerializeField] private Sprite accountInputAppIconSprite;
        [SerializeField] private Text titleDesc;
        [SerializeField] private GameObject step1;
        [SerializeField] private GameObject step2;
        [SerializeField] private Text nextBtnTitle;
        private InputField _codeInput;
        private InputField _accountInput;
        private InputField _passInput1;
        private InputField _passInput2;
        [SerializeField] private Button _requireBtn;
        [SerializeField] private Text _requireText;
        [SerializeField] private Button nextButton;
        /// <summary>
        /// False while on step one; it is set true only after the controller reports a successful
        /// code check, and set back to false only in OnDisable.
        /// </summary>
        private bool isSettingNewPass;


        protected override void Awake()
        {
            base.Awake();
            BackgroundHintFlag = true;

            // Each page instance owns its own controller, and OnDisable calls its Reset so no
            // request state carries over to the next opening.
            dataController = new ForgetPassController();
            
            transform.Find("Bg/CancelButton")
                .GetComponent<Button>()
                .onClick.AddListener(() => { ClosePage(); });

            AudioSourceCommon.AttachPointEnterAudio(_requireBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(nextButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("Bg/CancelButton").transform);
            
            accountInputPlaceholder.text = "请输入手机号";
            accountInputIcon.sprite = accountInputAppIconSprite;

            // These paths must match the prefab hierarchy, because Transform.Find returns null for
            // a missing child and GetComponent on it then throws, which stops the rest of Awake.
            _codeInput = transform.Find("Bg/Step1/CodeInput/InputField").GetComponent<InputField>();
            _accountInput = transform.Find("Bg/Step1/AccountInput/InputField").GetComponent<InputField>();
            _passInput1 = transform.Find("Bg/Step2/Pass1Input/InputField").GetComponent<InputField>();
            _passInput2 = transform.Find("Bg/Step2/Pass2Input/InputField").GetComponent<InputField>();
            // All four inputs share one handler, so any edit on either step re-evaluates the
            // button states; the edited text passed in is ignored.
            _codeInput.onValueChanged.AddListener(updateNextButtonEnabled);
            _accountInput.onValueChanged.AddListener(updateNextButtonEnabled);
            _passInput1.onValueChanged.AddListener(updateNextButtonEnabled);
            _passInput2.onValueChanged.AddListener(updateNextButtonEnabled);


            //获取验证码
            _requireBtn.onClick.AddListener(() =>
            {
                // The number is checked locally first, so an invalid one shows a toast and sends
                // no request.
                if (!ForgetPassController.isUsernameMobilePhone( _accountInput.text) )
                {
                    UiElementManager.Toast("手机号码格式错误");
                    return;
                }

                dataController.fetchVerifyCodeFromUserNameAndCountDownButtonText(_accountInput.text, AccountDataSource.SmsType.find_password,
                    _requireBtn,
                    _requireText);
            });

            nextButton.onClick.AddListener(() =>
            {
                // On step one the button verifies the code, and the page moves to step two only
                // when the callback reports success; otherwise it stays on step one with the
                // inputs unchanged.
                if (!isSettingNewPass)
                {
                    dataController.verifyCodeWithUsernameAndCodeWithCompletion(_accountInput.text, _codeInput.text, succeed =>
                    {
                        if (succeed)
                        {
                            isSettingNewPass = true;
                            updateSettingNewPass();
                        }
                    });
                    return;
                }

                //设置新密码
                dataController.setNewPasswordWithCompletion(
                    _accountInput.text, _passInput1.text, _passInput2.text, _codeInput.text, succeed =>
                    {
                        if (succeed)
                        {
                            ClosePage();
                        }
                    });
            });

            // Sets the initial step-one title, panels, label and button states before the page is
            // first shown.
            updateSettingNewPass();
        }

        private void updateNextButtonEnabled(string text)
        {
            // On step two only the two password fields matter, and the code request button keeps
            // whatever interactable state it had when step one was left.
            if (isSettingNewPass)
            {
                nextButton.interactable =
                    _passInput1.text.Length > 0 && _passInput2.text.Length > 0;
                return;
            }
            
            nextButton.interactable =
                _accountInput.text.Length > 0 &&
                _codeInput.text.Length > 0;
            // The request button is enabled only while its label is exactly the idle text, so any
            // other label text keeps it disabled, such as text written by the controller call that
            // is handed _requireText. For example, a typed number with the label unchanged enables
            // it, while an empty number disables it.
            _requireBtn.interactable =
                _accountInput.text.Length > 0 && _requireText.text.Equals("获取验证码");
        }

        private void updateSettingNewPass()
        {
            titleDesc.text = isSettingNewPass ? "请设置登录密码" : "为了您的账号安全，需要验证您的手机";
            step1.SetActive(!isSettingNewPass);
            step2.SetActive(isSettingNewPass);
            // The argument is unused, and the call only refreshes the button states for the step
            // just shown.
            updateNextButtonEnabled("");
            nextBtnTitle.text = isSettingNewPass ? "保存" : "下一步";
        }

        public override void OnDisable()
        {
            _accountInput.text = "";
            _codeInput.text = "";
            // The password fields are set back to masked input before being cleared, whatever
            // content type they had while the page was open.
            _passInput1.contentType = InputField.ContentType.Password;
            _passInput2.contentType = InputField.ContentType.Password;
            _passInput1.text = "";
            _passInput2.text = "";
            // Clearing the flag and redrawing puts the next opening on step one.
            isSettingNewPass = false;
            updateSettingNewPass();
            updateNextButtonEnabled("");
            dataController.Reset();
        }
    }
}
