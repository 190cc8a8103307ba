/*
 * Builds the account requests for SMS codes, password changes and phone changes as coroutines
 * around NetworkHelper, and reports each result through a Callback of (state, message). Phone
 * numbers, passwords and codes go through IOUtils.EncryptString before sending, while the SMS type
 * is sent as plain enum text. ForgetPassController.isUsernameMobilePhone decides whether the
 * identifier is labelled phone or username. The error paths call back with state 1, which is not
 * the 1000 that ForgetPassController treats as success.
 */
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network;
using Newtonsoft.Json;
using UI.Base;
using UnityEngine;
using Utils;


namespace Account
{
public static class AccountDataSource
{

    /// <summary>
    /// state is the server result code, or 0 when the header has none, or 1 from the error paths;
    /// error is the message to show.
    /// </summary>
    public delegate void Callback(int state, string error);
    static string VERIFY_SMS_CODE_URL = "https://portal.media-hub.example/customer-consumer/v1/message/verification_code/check";
    public static readonly string ChangePassUrl = "https://portal.media-hub.example/customer-consumer/v2/users/reset_pass";
    public static readonly string UpdatePassUrl = "https://portal.media-hub.example/customer-consumer/v2/users/update_pass";
    static string REQUEST_SMS_URL = "https://portal.media-hub.example/customer-consumer/v1/message/verification_code";
    /// <summary>
    /// Member names are sent as the sms_type value through ToString, so renaming a member changes
    /// what the server receives.
    /// </summary>
    public enum SmsType
    {
        find_password,
        register,
        login,
        bind_password,
        reset_phone,
        unregister
    }


    /// <summary>
    /// Sends a PATCH with a JSON body. Taking url as a parameter lets the same method serve both
    /// ChangePassUrl and UpdatePassUrl. A missing result_code becomes 0, which is a failure when
    /// checked against 1000.
    /// </summary>
    public static IEnumerator ChangePassword(string url, string phone, string pwd, string sms, string smsType, Callback callback)
	{
        string pfName = ForgetPassController.isUsernameMobilePhone(phone) ? "phone" : "username";
        Dictionary<string, string> form = new Dictionary<string, string>()
        {{ pfName, IOUtils.EncryptString(phone) },
        { "password", IOUtils.EncryptString(pwd) },
        {"message_code", IOUtils.EncryptString(sms)},
        {"sms_type", smsType}};
        
		yield return NetworkHelper.SendHttpPatchJsonRequest<BaseResult>(url, form, (data) => {
			callback(data.header.result_code ?? 0, data.header.result_message);
		}, null, "修改失败", (hint)=>callback(1, hint));
	}

    public static IEnumerator RequestSms(string phone, string type, Callback callback)
    {
        // The identifier travels in the query string and an empty form is posted. The query key is
        // chosen by the same phone-or-username test that the body-based requests use.
        string pfName = ForgetPassController.isUsernameMobilePhone(phone) ? "?phone=" : "?username=";
        string baseUrl = REQUEST_SMS_URL + pfName + IOUtils.EncryptString(phone) + "&sms_type=" + type;
        yield return NetworkHelper.SendHttpPostRequest<GetSmsResponse>(baseUrl, new Dictionary<string, string>{}, (data) => 
            {
                // Uses the first body item's desc as the message, and falls back to the header
                // message when that is null or empty.
                string error = data.body[0]?.desc;
                if (error == null || error.Length==0)
                {
                    error = data.header.result_message;
                }
                callback(data.header.result_code ?? 0 , error);
            }, null, errorHint: "获取失败", errorCallBack: (hint)=>callback(1, hint), true);
    }
    
    /// <summary>
    /// Posts the code for checking with is_delete set to "1"; only the header result code and
    /// message are read from the response.
    /// </summary>
    public static IEnumerator VerifySmsCode(string phone, string code, string type, Callback callback)
    {
        string pfName = ForgetPassController.isUsernameMobilePhone(phone) ? "phone" : "username";
        Dictionary<string, string> form = new Dictionary<string, string>
        {
            { pfName, IOUtils.EncryptString(phone) },
            { "sms_type", type },
            { "message_code", IOUtils.EncryptString(code) },
            { "is_delete", "1" }
        };
        yield return NetworkHelper.SendHttpPostJsonRequest<GetSmsResponse>(VERIFY_SMS_CODE_URL, form, (data) => 
            {
                callback(data.header.result_code ?? 0, data.header.result_message);
            }, null, errorHint: "验证失败", errorCallBack: (hint)=>callback(1, hint), true);
    }

    static string ChangePhoneUrl = "https://portal.media-hub.example/customer-consumer/v2/users/reset_phone";
    /// <summary>
    /// Sends the old and new phone numbers with both SMS codes. The old phone comes from
    /// TokenManager's stored user info, and the callback gets no arguments.
    /// </summary>
    public static IEnumerator ChangePhone(string phone, string sms, string oldSms, CallBack callback)
    {
        Dictionary<string, string> form = new Dictionary<string, string>
        {
            { "old_phone", IOUtils.EncryptString(TokenManager.GetUserInfo()?.phone) },
            { "message_code", IOUtils.EncryptString(sms) },
            { "phone", IOUtils.EncryptString(phone) },
            { "old_message_code", IOUtils.EncryptString(oldSms) },
            { "sms_type", SmsType.reset_phone.ToString() },
        };
        yield return NetworkHelper.SendHttpPatchJsonRequest<BaseResult>(ChangePhoneUrl, form, (data) => {
            callback();
        }, null, "修改失败",null);
    }
}

}
