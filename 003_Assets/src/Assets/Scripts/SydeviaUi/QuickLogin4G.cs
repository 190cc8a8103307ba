/*
 * Drives a one-tap phone-number login. A native bridge reports a masked number and a token. The
 * token is posted with an MD5-signed header to a validation endpoint, and the encrypted number
 * that comes back is decrypted through the same Java helper. Once the plain number is known and
 * the agreement toggle is on, the login button registers an account whose password is built from
 * the number, then logs in, then runs a guest authentication that marks the global login state as
 * successful. State passes between these asynchronous callbacks through shared fields:
 * isgetnumber, resultData, PlaintextNumber, temppwd and m_isRegisting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Security.Cryptography;
using System.Text;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.AndroidInterface;
using System;
using PriteTo.StanderMobile.Data;
using Newtonsoft.Json;

public class QuickLogin4G : MonoBehaviour
{
    public Toggle agreeAgreementTog;
    public TextMeshProUGUI agreeTipText;

    AndroidJavaObject authnHelperUtils;//SDK认证管理器
    AndroidGetPhoneNumber getnumber;

    public TextMeshProUGUI muberText;


    public Button loginButtton;
    public Button changeLogin;
    public GameObject intputLoginUI;

    /// <summary>
    /// Set by QuickLogin4GCallback when the native result carries a masked number; RegisterClick
    /// refuses to register without it.
    /// </summary>
    private bool isgetnumber;

    private AndroidHttpResponseCallback tempCallback;


    private string appid = "<APP_ID>";
    private string sourceid = "<SOURCE_ID>";

    /// <summary>
    /// True from the register request until UserRegisterMgr answers, so repeated clicks send only
    /// one registration.
    /// </summary>
    private bool m_isRegisting;
    private string flgpwd;//flg密码

    private string PlaintextNumber;//Base64解码后的 明文手机号

    private string temppwd;

    /// <summary>
    /// Holds the last native result; UniTokenValidate reads its token, so it must be set before
    /// that call.
    /// </summary>
    private ResultData resultData;

    private void Awake()
    {
        agreeAgreementTog.onValueChanged.AddListener(delegate (bool bol)
        {
            OnValueChenge(bol);
        }
      );
        if (getnumber == null)
        {
            // Finds the bridge by the object name AndroidMgr only when no reference was assigned
            // in the inspector.
            getnumber = GameObject.Find("AndroidMgr").GetComponent<AndroidGetPhoneNumber>();
        }
        getnumber.QuickLogin4G += QuickLogin4GCallback;
        changeLogin.onClick.AddListener(delegate ()
            {
                this.gameObject.SetActive(false);
                intputLoginUI.SetActive(true); 

            });

        loginButtton.onClick.AddListener(RegisterClick);
        // One callback object is reused for every token-validation POST, routing each response to
        // ActionResult.
        tempCallback = new AndroidHttpResponseCallback();
        tempCallback.OnResponseDlgt += ActionResult;
    }

    private void OnValueChenge(bool bol)
    {
        if (bol)
        {
            agreeTipText.gameObject.SetActive(false);

        }
    }

    private void OnEnable()
    {
        agreeTipText.gameObject.SetActive(false);
        // A new Java helper is created and initialised on every enable; ActionResult later calls
        // it for decryption.
        authnHelperUtils = new AndroidJavaObject("com.login.authnhelper.AuthnHelperUtils");
        authnHelperUtils.Call("initSSOSdk", appid, "<APP_KEY>");
        //
        HttpInterface.UserRegisterDlgt += UserRegisterMgr;
        HttpInterface.UserLoginDlgt += UserLoginMgr;
        VSPInterface.LoginAuthenticateDlgt += LoginAuthenticateMgr;
        VSPInterface.LoginAuthenticateFailDlgt += LoginAuthenticateFailMgr;
    }

    private void OnDisable()
    {
        HttpInterface.UserRegisterDlgt -= UserRegisterMgr;
        HttpInterface.UserLoginDlgt -= UserLoginMgr;

        VSPInterface.LoginAuthenticateDlgt -= LoginAuthenticateMgr;
        VSPInterface.LoginAuthenticateFailDlgt -= LoginAuthenticateFailMgr;
    }
    private void RegisterClick()
    {
        // All three conditions must hold. While a registration is pending, or before decryption
        // has set the number, a click does nothing; the message box appears only when no number
        // was received.
        if (isgetnumber && m_isRegisting == false && !string.IsNullOrEmpty(PlaintextNumber))
        {
            if (agreeAgreementTog.isOn == false)
            {
                agreeTipText.gameObject.SetActive(true);
                return;
            }

            m_isRegisting = true;
            // The password is the number plus a fixed suffix, kept in temppwd so the login after a
            // successful register uses the same value.
            temppwd = PlaintextNumber + "abcd";
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserRegisterReady(PlaintextNumber, temppwd);//注册
        }
        else
        {
            if (!isgetnumber)
                MessageBox.Instance.ShowNoBtnBox("未获取到手机号,请用其他方式登录", Color.white, 3f);
        }

    }

    private void UniTokenValidate()
    {
        // Local time down to milliseconds, 17 digits; the same string goes into the headers, the
        // JSON header and both signatures, so they agree.
        string testTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");//系统时间

        //header
        Dictionary<string, string> headerDic = new Dictionary<string, string>
        {
            {"Content-Type","application/json"},
            { "version","1.0"},
            { "msgid","4c0a14ef15c04ab9bf790bb6b8ad31d2"},
            { "systemtime",testTime},
            { "id",sourceid},//sourceid
            { "idtype","0"},
            { "apptype","5"},
            {
                "sign",
                CMCCUserMd5(
                    "5"+sourceid+ "0<APP_KEY>" + "<APP_SECRET>" + testTime+resultData.token +"1.0"
                 ).ToLower()
            },

        };

        string openUrl = "https://token.cmpassport.com:8300/uniapi/uniTokenValidate";
        //Body
        body _body = new body
        {
            token = resultData.token
        };
        // Repeats the header values inside the JSON body and must carry the same timestamp and
        // sign as headerDic.
        header _header = new header
        {
            version = "1.0",
            msgid = "4c0a14ef15c04ab9bf790bb6b8ad31d2",
            systemtime = testTime,
            id = sourceid,
            idtype = "0",
            apptype = "5",
            sign = CMCCUserMd5(
                    "5"+sourceid + "0<APP_KEY>" + "<APP_SECRET>" + testTime+resultData.token +"1.0" 
                 ).ToLower()
        };


        Root root = new Root
        {
            header = _header,
            body = _body
        };

        // Headers are set before PostJson, whose answer arrives asynchronously through
        // tempCallback into ActionResult.
        AndroidInterface.PutHeader(headerDic);
        string str = JsonConvert.SerializeObject(root);//将数据包序列化
        Debug.Log(" 请求参数：" + str);
        AndroidInterface.PostJson(openUrl, str, tempCallback);//HTTP Post 请求 认证Token
    }
    /// <summary>
    /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two upper-case hex digits
    /// (byte 10 becomes 0A), giving 32 characters; callers lower-case the result.
    /// </summary>
    private string CMCCUserMd5(string str)
    {
        string cl = str;
        StringBuilder pwd = new StringBuilder();
        MD5 md5 = MD5.Create();
        //加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
        for (int i = 0; i < s.Length; i++)
        {
            pwd.Append(s[i].ToString("X2"));
        }
        return pwd.ToString();
    }

    /// <summary>
    /// token认证 下发 明文手机号
    /// </summary>
    /// <param name="responseJson"></param>
    private void ActionResult(string responseJson)
    {
        Debug.Log("获取 明文手机号返回： " + responseJson);

        // Parsed outside the try, so malformed JSON throws from this method; a missing body fails
        // only at the msisdn access inside the try.
        Root jsonData = JsonConvert.DeserializeObject<Root>(responseJson);

        try
        {
            // Decryption is tried with the secret first and, if the Java call throws, again with
            // the app key. If both fail, PlaintextNumber keeps its previous value, so an empty
            // number still blocks RegisterClick.
            PlaintextNumber = authnHelperUtils.Call<string>("getDecodeAES", jsonData.body.msisdn, "<APP_SECRET>");
        }
        catch (Exception)
        {
            try
            {
                PlaintextNumber = authnHelperUtils.Call<string>("getDecodeAES", jsonData.body.msisdn, "<APP_KEY>");
            }
            catch (Exception)
            {
            }
        }
    }

    #region 消息

    /// <summary>
    /// 用户注册  消息回调
    /// </summary>
    /// <param name="flg"></param>
    /// <param name="code"></param>
    private void UserRegisterMgr(bool flg, string code )
    {
        // Cleared on any answer so the button works again; failures other than code 1002 do
        // nothing further.
        m_isRegisting = false;
        if (flg == true)
        {
            // Logs in with the password just registered.
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(PlaintextNumber, temppwd);//注册完成后 登录

        }
        else if (code != null && !string.IsNullOrEmpty(code) && code.ToString() == "1002")//账号重复   直接登录
        {
            // Code 1002 means the account already exists. Login then uses the number plus a longer
            // fixed suffix instead of temppwd.
            flgpwd = PlaintextNumber + "abcdefghijklmnopqrstuvwxyz";
            Debug.Log(Logtag.Lornedor+"一键登录  检测到了 已注册，准备登录");
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(PlaintextNumber, flgpwd);//登录
        }
    }
    /// <summary>
    /// 用户登录 易影账号登录 callback
    /// </summary>
    /// <param name="respone"></param>
    /// <param name="flg"></param>
    private void UserLoginMgr(PriteTo.StanderMobile.Data.EPGUserLoginRespone respone, bool flg)
    {
        // After account login succeeds, saving for auto-login is switched off and VSP
        // authentication runs with fixed guest credentials of user type 3, not with the phone
        // number.
        if (flg)
        {
            //不需要保存 下次自动登录
            Global.AccountFlgInSave = false;
            //文档说明：登录接口中的用户账号 对应 VSP 接口中的用户名
            //账户	0--VOD账号
            //窄带账号	1--AAA账号
            //手机号	2
            //游客账号	3
            MonoSingleton<VSPInterface>.Instance.LoginAuthenticateReady("demo-account","3","<GUEST_PASSWORD>");
        }
    }
    /// <summary>
    /// 用户登录  VSP请求 callback
    /// </summary>
    /// <param name="userData"></param>
    private void LoginAuthenticateMgr(string userID, string userType, string userPwd)
    {
        // Only this success event changes the global state; the failure handler leaves it
        // unchanged.
        Global.s_loginState = LoginState.LoginSuccess;
    }
    /// <summary>
    /// 用户登录  VSP请求 登录fail callback
    /// </summary>
    /// <param name="tipmsg"></param>
    private void LoginAuthenticateFailMgr(string tipmsg)
    {
    }
    #endregion

    #region  消息
    /// <summary>
    /// QuickLogin4G
    /// </summary>
    /// <param name="str"></param>
    private void QuickLogin4GCallback(string str)
    {
        Debug.Log("Ui上接收到  一键登录得消息：" + str);
        try
        {

            // Parse errors, or a null result, are caught below and leave isgetnumber and the label
            // unchanged.
            resultData = JsonConvert.DeserializeObject<ResultData>(str);
            if (resultData.securityphone != null)
            {
                isgetnumber = true;
                muberText.text = resultData.securityphone;

                // Starts the asynchronous exchange of the token for the encrypted number;
                // registration can proceed only after ActionResult decrypts it.
                UniTokenValidate();//token换取手机号

            }
            else
            {
                isgetnumber = false;
                muberText.text = "未获取到手机号";
                Debug.Log(" 手机号 有没有：");
            }
        }
        catch (Exception)
        {
            //接口无返回
        }

    }

    #endregion

  
}
/// <summary>
/// Mirrors the native login result JSON. Newtonsoft fills properties and public fields by name, and
/// this class reads only securityphone and token.
/// </summary>
public class ResultData
{
    /// <summary>
    /// 描述： 000000成功   900666token失效/无效   200010OpenId解析不成功
    /// </summary>
    public string resultCode { get; set; }

    /// <summary>
    /// 描述：返回的临时list 票据 null（网络问题等）
    /// </summary>
    public string authType { get; set; }

    /// <summary>
    /// 描述： list 票据描述 null
    /// </summary>
    public string authTypeDes { get; set; }

    /// <summary>
    /// 描述：当前请求为双卡请求 -1一卡申请拉起其他运营商官方授权页  null（网络问题等）
    /// </summary>
    public string selectSim { get; set; }

    /// <summary>
    /// 描述：返回code描述  null
    /// </summary>
    public string resultDesc { get; set; }

    /// <summary>
    /// 描述： 加密手机号
    /// </summary>
    public string securityphone;
    /// <summary>
    /// 描述： 线加密的OpenId
    /// </summary>
    public string openId;

    /// <summary>
    /// 描述：Token信息
    /// </summary>
    public string token;

    /// <summary>
    /// 描述： 线加密的授权手机号
    /// </summary>
    public string msisdn;
}


/// <summary>
/// Shape of both the validation request and its response; field names are the JSON keys, so
/// renaming them changes what is sent and parsed.
/// </summary>
public class Root
{
    public header header;

    public body body;

}

public class header
{
    public string version;

    public string msgid;
    public string systemtime;
    public string id;
    public string idtype;

    public string apptype;

    public string sign;

}
public class body
{
    public string token;
    /// <summary>
    /// Filled only in the response; ActionResult passes it to the Java helper for decryption.
    /// </summary>
    public string msisdn;
}
