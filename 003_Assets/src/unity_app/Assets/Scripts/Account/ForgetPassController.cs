/*
 * Runs the forgot-password flow: it requests an SMS code and then counts down 60 seconds before a
 * resend is allowed, verifies the code, and submits a new password. Each request is a coroutine
 * from AccountDataSource that is handed to UiElementManager.StartTask, and its integer state is
 * compared with SuccessState to get a success flag. Failures are shown as toasts. The fetch call
 * stores the countdown button and label in fields, so Reset, a successful verification and any
 * later fetch all act on the last button and label supplied.
 */
using System;
using System.Collections;
using Account;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace Account
{

public class ForgetPassController
{
    
    /// <summary>
    /// The internal callback carries the server message along with the result, so the public
    /// methods can choose a toast text; the public callback only reports the outcome.
    /// </summary>
    private delegate void ForgetPassControllerActionCallback(bool succeed, string errorMsg);
    public delegate void ForgetPassControllerLogicActionCallback(bool succeed);
    /// <summary>
    /// This is the server result code for success. RequestSms, VerifySmsCode and ChangePassword all
    /// report through this comparison, and any other state, including 0 and 1, counts as failure.
    /// </summary>
    private const int SuccessState = 1000;
    /// <summary>
    /// The absolute time at which a resend becomes allowed. CountDown works out the remaining
    /// seconds from it on each tick instead of counting ticks itself.
    /// </summary>
    private DateTime _cooldown;
    private Text _requireText;
    private Button _requireBtn;
    /// <summary>
    /// Holds the running countdown so that stopCountDown can stop it through
    /// UiElementManager.StopTask.
    /// </summary>
    private IEnumerator countDownTask;
    static string LOGIN_URL = "https://portal.media-hub.example/customer-consumer/v2/mobile/login";
    static string SMS_LOGIN_URL = "https://portal.media-hub.example/customer-consumer/v2/mobile/login_sms";
    static string REGISTER_URL = "https://portal.media-hub.example/customer-consumer/v2/mobile/users";

    public void Reset()
	{
        // Stops any countdown and restores the default button state and label, if an earlier fetch
        // has bound a button.
        stopCountDown(false);
	}

    public void fetchVerifyCodeFromUserNameAndCountDownButtonText(string username, AccountDataSource.SmsType smsType, Button countDownButton, Text countDownText)
    {
        _requireText = countDownText;
        _requireBtn = countDownButton;
        // An empty username sends no request and shows no toast, but the button and label are
        // still bound for later resets.
        if (username.Length > 0)
        {
            // The button is disabled before the request so that repeated taps can't send several
            // requests. It becomes usable again only on failure here or when the countdown ends.
            countDownButton.interactable = false;
            UiElementManager.StartLoading();
            fetchVerifyCodeFromUserName(username, smsType, (succeed, errorMsg) => {
                UiElementManager.StopLoading();
                if (!succeed)
                {
                    countDownButton.interactable = true;
                    UiElementManager.Toast(errorMsg.Length > 0 ? errorMsg : "获取验证码失败");
                    return;
                }
                // The label is set at once so it shows a count before CountDown's first one-second
                // tick rewrites it.
                _cooldown = DateTime.Now.AddSeconds(60);
                _requireBtn.interactable = false;
                UiElementManager.Toast((errorMsg == null || errorMsg.Length == 0) ? "验证码已发送" : errorMsg);
                _requireText.text = "59秒后可重发";
                // Passing true stops an earlier countdown but leaves the button disabled and the
                // label unchanged, because a new countdown takes over straight away.
                stopCountDown(true);
                countDownTask = CountDown();
                UiElementManager.StartTask(countDownTask);
            });  
        }
    }
    /// <summary>
    /// Loops once a second while DiffSeconds is above zero, then re-enables the button. Because
    /// DiffSeconds truncates, the loop ends once less than a second remains; for example, 0.7 s
    /// left gives 0.
    /// </summary>
    private IEnumerator CountDown(){
        while (DiffSeconds(_cooldown) > 0){
            yield return new WaitForSeconds(1);
            _requireText.text = DiffSeconds(_cooldown)+"秒后可重发";
        }
        _requireBtn.interactable = true;
        _requireText.text = "获取验证码";
    }

    private void stopCountDown(bool willStartNew)
    {
        if (countDownTask != null)
        {
            UiElementManager.StopTask(countDownTask);
        }

        if (!willStartNew && _requireText != null && _requireBtn != null)
        {
            _requireBtn.interactable = true;
            _requireText.text = "获取验证码";
        }
    }

    /// <summary>
    /// Accepts 8 to 16 characters with at least one digit, one lowercase letter and one uppercase
    /// letter. IgnorePatternWhitespace lets the pattern span lines. For example, "Abcdefg1"
    /// matches, but "abcdefg1" fails the uppercase lookahead.
    /// </summary>
    public static bool isPasswordValid(string password)
    {
        Regex hasNumber = new Regex(@"^(?=.*[0-9])
                                    (?=.*[a-z])
                                    (?=.*[A-Z])
                                    .{8,16}$", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
        return hasNumber.IsMatch(password);
    }

    /// <summary>
    /// The pattern is not anchored. It needs a run of 11 characters, with a digit at or after the
    /// start of that run, and the string must start with "1". So an 11-digit number starting with 1
    /// passes, longer strings can pass, and a 10-character string never does.
    /// </summary>
    public static bool isUsernameMobilePhone(string username)
    {
        Regex rg3 = new Regex(@"(?=.*[0-9])
                                    .{11,11}", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
        return rg3.IsMatch(username) && username.StartsWith("1");
    }

    /// <summary>
    /// Checks the code as a find_password SMS. On success it stops the countdown and restores the
    /// button before reporting true.
    /// </summary>
    public void verifyCodeWithUsernameAndCodeWithCompletion(string username, string code, ForgetPassControllerLogicActionCallback callback)
    {
        UiElementManager.StartTask(AccountDataSource.VerifySmsCode(username, code, AccountDataSource.SmsType.find_password.ToString(), (state, error) =>
        {
            if (state == SuccessState)
            {
                stopCountDown(false);
                callback(true);
            }
            else
            {
                UiElementManager.Toast(error.Length > 0 ? error : "验证码输入错误");
                callback(false);
            }
        }));
    }

    /// <summary>
    /// Returns the whole seconds from now until endTime, truncated toward zero, and negative once
    /// endTime has passed. For example, 59.8 s remaining gives 59.
    /// </summary>
    public static int DiffSeconds(DateTime endTime)
    {
        TimeSpan span = new TimeSpan(endTime.Ticks - DateTime.Now.Ticks);
        return (int)span.TotalSeconds;
    }
    
    /// <summary>
    /// Wraps RequestSms and passes the server message through on success as well, so the caller can
    /// show it instead of its default "sent" toast.
    /// </summary>
    private void fetchVerifyCodeFromUserName(string username, AccountDataSource.SmsType smsType, ForgetPassControllerActionCallback callback)
    {
        bool isMobile = isUsernameMobilePhone(username);
        UiElementManager.StartTask(AccountDataSource.RequestSms(username, smsType.ToString(), (state, error) =>
        {
            if (state == SuccessState)
            {
                callback(true, error);
            }
            else
            {
                callback(false, error);
            }
        }));
    }

    public void setNewPasswordWithCompletion(string username, string password1, string password2, string code, ForgetPassControllerLogicActionCallback callback)
    {
        // Both entries must be equal and must pass isPasswordValid before any request is sent. If
        // either check fails, a toast is shown and the method returns without calling the
        // callback.
        if (!password1.Equals(password2))
        {
            UiElementManager.Toast("两次密码输入不一致");
            return;
        }
        if (!isPasswordValid(password2))
        {
            UiElementManager.Toast("设定密码需为8-16位，必须包含大小写字母、数字");
            return;
        }
        
        UiElementManager.StartLoading();
        // On failure only a toast is shown; the callback is called only with true.
        setNewPasswordWithCompletion(username, password1, code, (succeed, errorMsg) =>
        {
            UiElementManager.StopLoading();
            if (succeed)
            {
                UiElementManager.Toast("登录密码已修改");
                callback(true);
            }
            else
            {
                UiElementManager.Toast(errorMsg.Length > 0 ? errorMsg : "密码修改失败");
            }
        });
    }
    
    /// <summary>
    /// Sends the reset to ChangePassUrl as a find_password change. Success passes an empty message,
    /// so the public overload shows its own confirmation.
    /// </summary>
    private void setNewPasswordWithCompletion(string username, string pass, string code, ForgetPassControllerActionCallback callback)
    {
        UiElementManager.StartTask(AccountDataSource.ChangePassword(AccountDataSource.ChangePassUrl, username, pass, code, AccountDataSource.SmsType.find_password.ToString(),  (state, error) =>
        {
            if (state == SuccessState)
            {
                callback(true, "");
            }
            else
            {
                callback(false, error);
            }
        }));   
    }

}
}
