/*
 * Collects a new password twice and submits it for the logged-in user's phone, reusing an SMS code
 * handed in by the previous page. The Next button stays disabled until both fields hold at least
 * eight characters. Clicking Next checks for empty fields, then that the two entries match, then
 * the password rule, and only then starts the request coroutine. A state of 1000 cancels all
 * pending requests and logs the user out; any other state shows the returned error text.
 */
using Account;
using DG.Tweening;
using UI.Main.Widget;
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
    * 修改密码
    */
    public class ModifyPasswordPage: BasePage
    {
        public const  string Path = "/PersonalPage/AccountPage/AccountSecurityPage/ModifyPasswordPage"; // 页面路径

        private InputField _password1Input;
        private InputField _password2Input;
        private Button _nextBtn;
        private Button _cancelBtn;

        /// <summary>
        /// Code received through the page bundle under the key ModifySmsCode and sent unchanged
        /// with the password request; it stays null if no bundle was passed.
        /// </summary>
        private string _oldPhoneSmsCode;

        private void Awake()
        {
            base.Awake();

            _password1Input = transform.Find("Password1InputField/Group/InputField").GetComponent<InputField>();
            _password2Input = transform.Find("Password2InputField/Group/InputField").GetComponent<InputField>();
            _nextBtn = transform.Find("NextBtn").GetComponent<Button>();
            _cancelBtn = transform.Find("CancelBtn").GetComponent<Button>();

            _password1Input.onValueChanged.AddListener(OnCodeValueChange);
            _password2Input.onValueChanged.AddListener(OnCodeValueChange);
            _nextBtn.onClick.AddListener(OnNextClick);
            _cancelBtn.onClick.AddListener(() =>
            {
                SwitchPage("/PersonalPage/AccountPage/AccountSecurityPage/AccountSecurityIndexPage");
            });

            // Starts disabled; only OnCodeValueChange turns it on, once both inputs reach eight
            // characters.
            _nextBtn.interactable = false;
            
            AudioSourceCommon.AttachPointEnterAudio(_cancelBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_nextBtn.transform);
        }

        //下一步点击
        private void OnNextClick()
        {
            var pass1 = _password1Input.text;
            var pass2 = _password2Input.text;

            if (string.IsNullOrEmpty(pass1))
            {
                UiElementManager.Toast("请输入新密码");
                return;
            }

            if (string.IsNullOrEmpty(pass2))
            {
                UiElementManager.Toast("请输入确认密码");
                return;
            }

            if (!pass1.Equals(pass2))
            {
                UiElementManager.Toast("两次密码输入不一致");
                return;
            }

            // Checked only after both fields match, so a mismatch is reported before a rule
            // failure; the message describes the rule as 8 to 16 characters with upper case, lower
            // case and digits.
            if (!ForgetPassController.isPasswordValid(pass1))
            {
                UiElementManager.Toast("设定密码需为8-16位，必须包含大小写字母、数字");
                return;
            }

            // The phone comes from the cached user info and is null when none is cached; the
            // confirm field's text is sent, which the check above has made equal to pass1.
            var coroutine = AccountDataSource.ChangePassword(
                AccountDataSource.UpdatePassUrl,
                TokenManager.GetUserInfo()?.phone,
                _password2Input.text,
                _oldPhoneSmsCode,
                AccountDataSource.SmsType.bind_password.ToString(),
                (state, error) =>
                {
                    if (state == 1000)
                    {
                        UiElementManager.Toast("修改密码成功,请重新登录!");
                        // Outstanding requests are disposed first, then the login is cleared, and
                        // the toast asks the user to sign in again.
                        NetworkHelper.DisposeAllRequest();
                        TokenManager.QuitLogin(false);
                    }
                    else
                    {
                        UiElementManager.Toast(error);
                    }
                });
            StartCoroutine(coroutine);
        }

        private void OnCodeValueChange(string code)
        {
            // Only the lengths are tested. For example, entries of 8 and 12 characters enable Next
            // even if they differ, and the real checks run in OnNextClick. The argument is ignored
            // because both fields are read directly.
            _nextBtn.interactable = _password1Input.text.Length >= 8 && _password2Input.text.Length >= 8;
        }

        public override void OnPageDataUpdate(PageBundle bundle)
        {
            base.OnPageDataUpdate(bundle);
            // Replaces the stored code on every data update; a null bundle sets it to null.
            _oldPhoneSmsCode = bundle?.GetData<string>("ModifySmsCode");
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Both fields are cleared each time the page starts, so no earlier entry survives a
            // revisit.
            _password1Input.text = "";
            _password2Input.text = "";
        }
    }
}
