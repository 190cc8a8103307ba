/*
 * Runs a phone-number account UI with three panels (login, register, password reset) and a
 * mobile-network quick-login panel. Input is checked locally, and requests go to
 * HttpInterfaceDataManager and VSPInterface. OnEnable picks the visible panel from
 * Global.s_currentCvrUserType and the network state, then subscribes to the request result events;
 * OnDisable unsubscribes them. Input fields open a shared on-screen keyboard that is created on
 * first use. Each frame, Update copies the keyboard's display text into the focused field, and for
 * password fields it stores the real characters in m_inputPwd or m_inputConfirmPwd. The register
 * and reset panels share one verify code and one 180-second countdown. A successful registration
 * or reset starts a login, and a successful login starts a guest authentication whose callback
 * sets LoginSuccess.
 */
using PriteTo.StanderMobile;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using LitJson;
using System.Text.RegularExpressions;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PriteTo.StanderMobile.AndroidInterface;

public class UILogin : MonoBehaviour
{
    private enum EventTypeEnum
    {
        OnSelect,
        Deselect,
    }

    private enum stateEnum
    {
        Login,      //登录面板
        Register,   //注册面板
        FindPwd,    //找回密码面板
    }

    #region 组件

    /// <summary>
    /// Shown instead of the login panel when the user type is "3" and the device is on a mobile
    /// network (with the SDK-model exception checked in OnEnable).
    /// </summary>
    public GameObject m_4GquickObj;      //快速登录面板

    public GameObject m_loginObj;       //登录面板
    public GameObject m_registerObj;    //注册面板
    public GameObject m_findPwdObj;     //找回密码面板

    //登录面板
    public Text m_loginUserNameTxt;             //手机号
    public Text m_loginPwdTxt;                  //密码
    public Toggle m_loginRememberPwdTgl;        //记住密码
    public Button m_loginSureBtn;               //登录按钮
    public Button m_loginRegisteBtn;            //注册按钮
    /// <summary>
    /// Index 0 holds phone errors, 1 password errors, 2 the user-agreement reminder.
    /// </summary>
    public TextMeshProUGUI[] m_loginTipsTxt;    //提示
    public Button m_loginForgetPwdBtn;          //忘记密码按钮

    public Text m_loginVrfyTxt;                  //校验码
    public Button m_loginGetVrfgBtn;             //获取校验码
    public Toggle m_loginAgreeToggle;            //用户协议

    public Button m_switch4GLoginBtn;           //切换4G登录的按钮


    //注册面板
    public Text m_rgtUserNameTxt;               //手机号
    public Text m_rgtPasswordTxt;               //密码
    public Text m_rgtComfirmPwdTxt;               //确认密码
    public Button m_rgtSureBtn;                 //注册按钮
    public Text m_rgtVerifyCodeTxt;             //校验码
    public Button m_rgtGetVrfCodeBtn;           //获取校验码
    public TextMeshProUGUI m_rgtGetVrfCdBtnTxt;   //校验码按钮文字
    /// <summary>
    /// Index 0 phone, 1 verify code, 2 password, 3 confirm password, 4 agreement reminder.
    /// </summary>
    public TextMeshProUGUI[] m_rgtTipsTxt;   //提示
    public Toggle m_rgtAgreeToggle;         //用户协议

    //找回密码面板
    public Text m_findUserNameTxt;          //手机号
    public Text m_findVerifyCodeTxt;        //校验码
    public Text m_findPasswordTxt;          //密码
    public Text m_findComfirmPwdTxt;        //确认密码
    public TextMeshProUGUI m_findGetVrfCdBtnTxt;  //校验码按钮文字
    /// <summary>
    /// Same layout as the register tips without the agreement slot: 0 phone, 1 code, 2 password, 3
    /// confirm.
    /// </summary>
    public TextMeshProUGUI[] m_findTipsTxt;  //提示
    public Button m_findGetVrfyCodeBtn;      //获取验证码按钮
    public Button m_findResetBtn;           //重置密码按钮

    /// <summary>
    /// Each field opens the keyboard when clicked; a field whose object name contains "Password" is
    /// handled as a password field.
    /// </summary>
    public InputField[] m_inputField;
    /// <summary>
    /// Clicking one hides the keyboard and opens display 0 (even index) or display 1 (odd index).
    /// </summary>
    public Button[] m_infoButton;
    /// <summary>
    /// Update reads entries 0 and 1 every frame, so at least two must be assigned.
    /// </summary>
    public UIInformationDisplay[] m_infoDisplay;

    /// <summary>
    /// Shown only while both info displays are hidden; Update toggles it.
    /// </summary>
    public GameObject m_loginRegisterVerifyUIObj;

    #endregion 组件

    /// <summary>
    /// Created from a prefab on the first CallKeyboard, parented under this object, then reused and
    /// only toggled.
    /// </summary>
    private MyKeyBoardMgr m_keyboardMgr;

    private InputField m_currentInputField = null;

    /// <summary>
    /// Set by CallKeyboard when the focused field's name contains "Password". Update then reads the
    /// keyboard's raw input into the password strings, and KeyBoardDiableMgr trims instead of
    /// replacing the text.
    /// </summary>
    private bool m_isPwdFlg = false;             //密码框输入字符拿取标识

    /// <summary>
    /// The real password, kept apart from the field text, which only shows the keyboard's display
    /// string. Login, register and reset all read it. OnEnable clears it, or loads the saved
    /// password into it.
    /// </summary>
    private string m_inputPwd;                 //输入的密码
    private string m_inputConfirmPwd;                 //输入的确认密码

    /// <summary>
    /// Blocks repeat register submits; set just before the request and cleared in UserRegisterMgr.
    /// </summary>
    private bool m_isRegisting;              //点击注册按钮

    /// <summary>
    /// Seconds left before another code may be requested; any value above 0 blocks both get-code
    /// buttons.
    /// </summary>
    private float m_vrfyCodeTime = 0;        //验证码倒计时
    /// <summary>
    /// The code returned by the server. It is null until a successful callback and again after the
    /// countdown ends, so any code typed during those times is rejected.
    /// </summary>
    private string m_verifyCodeStr = null;  //验证码

    public System.Action<string, string> Loginfor4G;
    private void Start()
    {
        Loginfor4G += Login4GCallback;

        if (m_loginSureBtn != null)
        {
            m_loginSureBtn.onClick.AddListener(LoginSureBtnOnClick);
        }

        if (m_rgtSureBtn != null)
        {
            m_rgtSureBtn.onClick.AddListener(RgtSureBtnOnClick);
        }

        if (m_loginRegisteBtn != null)
        {
            m_loginRegisteBtn.onClick.AddListener(LoginRegisteBtnOnClick);
        }
        if (m_loginForgetPwdBtn != null)
        {
            m_loginForgetPwdBtn.onClick.AddListener(LoginForgetPwdBtnOnClick);
        }

        if (m_switch4GLoginBtn)
        {
            // The button is hidden when the SDK default model name contains the checked text, but
            // its listener is still added.
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                m_switch4GLoginBtn.gameObject.SetActive(false);
            }

            m_switch4GLoginBtn.onClick.AddListener(LoginSwitchTo4GBtnOnClick);
        }

        if (m_rgtGetVrfCodeBtn != null)
        {
            m_rgtGetVrfCodeBtn.onClick.AddListener(RgtGetVrfCodeBtnOnClick);
        }

        if (m_findGetVrfyCodeBtn != null)
        {
            m_findGetVrfyCodeBtn.onClick.AddListener(FindGetVrfCodeBtnOnClick);
        }

        if (m_findResetBtn != null)
        {
            m_findResetBtn.onClick.AddListener(FindResetPwdBtnOnClick);
        }

        // Clicking any input field shows the keyboard and points it at that field.
        for (int i = 0; i < m_inputField.Length; i++)
        {
            BindUIEvent(EventTypeEnum.OnSelect, CallKeyboard, m_inputField[i].gameObject.transform);
        }
        for (int i = 0; i < m_infoButton.Length; i++)
        {
            BindUIEvent(EventTypeEnum.OnSelect, HideKeyboard, m_infoButton[i].gameObject.transform);
        }

        for(int i = 0;i < m_infoButton.Length; i++)
        {
            if (m_infoButton[i] != null)
            {
                // j is a fresh copy on each pass, so each lambda keeps its own value. Capturing i
                // instead would share the one loop variable, which ends at Length. Example:
                // buttons 0 and 2 open display 0, buttons 1 and 3 open display 1.
                int j = i % 2;
                m_infoButton[i].onClick.AddListener(() => {
                    InfoDisplay(j);
                });
            }
        }
    }

    private void Login4GCallback(string number, string pas)
    {

    }

    /// <summary>
    /// Resets all input state each time the UI is shown, so values from a previous session never
    /// carry over.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log(System.DateTime.Now.ToString("yyyy / MM / dd HH: mm:ss"));
        // Any exception while resetting the keyboard is swallowed, so the rest of the reset still
        // runs.
        try
        {
            if (m_keyboardMgr != null && m_keyboardMgr.gameObject)
            {
                m_keyboardMgr.InputText = string.Empty;
                m_keyboardMgr.gameObject.SetActive(false);
            }
        }
        catch (System.Exception)
        {
        }
        m_currentInputField = null;
        m_inputPwd = string.Empty;
        m_inputConfirmPwd = string.Empty;

        m_loginObj.SetActive(false);
        m_registerObj.SetActive(false);
        m_findPwdObj.SetActive(false);

        //普通用户才会显示登录，有引导用户 or 展台用户会直接进入登录，不需要此界面
        if (Global.s_currentCvrUserType == "3")
        {
            // Outside the checked SDK model, a mobile network connection shows the quick panel;
            // otherwise the normal login panel is shown.
            if (!MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico")
                     && AndroidInterface.GetNetworkState() == NetworkState.MobileNetwork)
            {
                m_4GquickObj.SetActive(true);
                m_loginObj.SetActive(false);
            }
            else
            {
                m_4GquickObj.SetActive(false);
                m_loginObj.SetActive(true);//切换下网络就会显示，刷新的时候还是保留默认登录状态
                // The Text members are children of their InputField, so the text is cleared
                // through the parent InputField.
                m_loginUserNameTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
                m_loginPwdTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
                Global.s_loginState = LoginState.Login;

                Debug.Log(PlayerPrefsKeys.SavePwdTime);
                //读取保存的账户信息
                if (Global.AccountFlgInSave)
                {
                    m_loginUserNameTxt.gameObject.GetComponentInParent<InputField>().text = Global.UserNameInSave;

                    m_inputPwd = Global.UserPwdInSave;
                    m_loginPwdTxt.gameObject.GetComponentInParent<InputField>().text = "********";

                }
            }
        }
        else
        {
            // Users of any other type skip this screen and go to the user center state.
            Global.s_loginState = LoginState.UserCenter;
        }

        // These handlers are removed again in OnDisable, so a hidden panel gets no results.
        VSPInterface.LoginAuthenticateDlgt += LoginAuthenticateMgr;
        VSPInterface.LoginAuthenticateFailDlgt += LoginAuthenticateFailMgr;
        HttpInterface.UserLoginDlgt += UserLoginMgr;
        HttpInterface.UserRegisterDlgt += UserRegisterMgr;
        HttpInterface.OnGetVerifyCodeDlgt += GetVerifyCodeCallback;
        HttpInterface.OnResetPasswordDlgt += ResetPasswordCallback;

        for (int i = 0; i < m_loginTipsTxt.Length; i++)
        {
            m_loginTipsTxt[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_rgtTipsTxt.Length; i++)
        {
            m_rgtTipsTxt[i].gameObject.SetActive(false);
        }

        m_isPwdFlg = false;

        for (int i = 0; i < m_infoDisplay.Length; i++)
        {
            if (m_infoDisplay[i] != null)
            {
                m_infoDisplay[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        VSPInterface.LoginAuthenticateDlgt -= LoginAuthenticateMgr;
        VSPInterface.LoginAuthenticateFailDlgt -= LoginAuthenticateFailMgr;
        HttpInterface.UserLoginDlgt -= UserLoginMgr;
        HttpInterface.UserRegisterDlgt -= UserRegisterMgr;
        HttpInterface.OnGetVerifyCodeDlgt -= GetVerifyCodeCallback;
        HttpInterface.OnResetPasswordDlgt -= ResetPasswordCallback;
    }

    /// <summary>
    /// 隐藏键盘
    /// </summary>
    /// <param name="obj"></param>
    private void HideKeyboard(GameObject obj)
    {
        if (m_keyboardMgr != null && m_keyboardMgr.gameObject)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 键盘激活
    /// </summary>
    /// <param name="Go"></param>
    private void CallKeyboard(GameObject Go)
    {
        // Turning the keyboard off and on again makes Unity rerun its disable and enable callbacks
        // on reuse.
        if (m_keyboardMgr != null && m_keyboardMgr.gameObject)
        {
            m_keyboardMgr.gameObject.SetActive(false);
            m_keyboardMgr.gameObject.SetActive(true);
        }
        else
        {
            // Loaded from Resources and placed under this UI at three times scale, tilted 8
            // degrees about the X axis.
            GameObject keyboard = (GameObject)Instantiate(Resources.Load("Prefabs/MyKeyboard"));
            if (keyboard != null)
            {
                keyboard.transform.parent = gameObject.transform;
                keyboard.transform.localScale = Vector3.one * 3;
                keyboard.transform.localEulerAngles = new Vector3(8, 0, 0);
                keyboard.SetActive(true);

                m_keyboardMgr = keyboard.GetComponent<MyKeyBoardMgr>();
            }
        }

        // Each new focus starts with an empty keyboard buffer.
        m_keyboardMgr.InputText = string.Empty;

        Vector3 pos = new Vector3(0, -678, -50);
        m_keyboardMgr.gameObject.transform.localPosition = pos;
        m_currentInputField = Go.GetComponent<InputField>();
        if (Go.name.Contains("Password"))
        {
            m_isPwdFlg = true;
        }
        else
        {
            m_isPwdFlg = false;
        }
        // Password fields cap at 15 characters and start empty in password mode. Other fields cap
        // at 10 and start from the field's current text.
        if (m_currentInputField.gameObject.name.Contains("Password"))
        {
            m_keyboardMgr.MaxInputLength = 15;
            m_keyboardMgr.Init(m_isPwdFlg, string.Empty);
        }
        else
        {
            m_keyboardMgr.MaxInputLength = 10;
            m_keyboardMgr.Init(false, m_currentInputField.text);
        }

        // Subscribes only when no handler is attached yet, so refocusing does not add the same
        // handler again.
        if (m_keyboardMgr.MyKeyBoardDisableMgr == null)
        {
            m_keyboardMgr.MyKeyBoardDisableMgr += KeyBoardDiableMgr;
        }

        // Old validation tips are hidden once the user starts editing.
        for (int i = 0; i < m_loginTipsTxt.Length; i++)
        {
            m_loginTipsTxt[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_rgtTipsTxt.Length; i++)
        {
            m_rgtTipsTxt[i].gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        VSPInterface.LoginAuthenticateDlgt -= LoginAuthenticateMgr;
        VSPInterface.LoginAuthenticateFailDlgt -= LoginAuthenticateFailMgr;
        HttpInterface.UserLoginDlgt -= UserLoginMgr;
        HttpInterface.UserRegisterDlgt -= UserRegisterMgr;
    }

    #region 登录面板的按钮事件

    /// <summary>
    /// 确定按钮
    /// </summary>
    private void LoginSureBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        if (m_loginUserNameTxt != null && m_loginPwdTxt != null)
        {
            Debug.Log(m_loginUserNameTxt.text);

            if (string.IsNullOrEmpty(m_loginUserNameTxt.text))
            {
                m_loginTipsTxt[0].text = "请填写用户账号";
                m_loginTipsTxt[0].gameObject.SetActive(true);
                return;
            }

            if (!CheckPhoneIsAble(m_loginUserNameTxt.text))
            {
                m_loginTipsTxt[0].text = "请输入正确的手机号码";
                m_loginTipsTxt[0].gameObject.SetActive(true);
                return;
            }

            if (string.IsNullOrEmpty(m_inputPwd))
            {
                m_loginTipsTxt[1].text = "请填写密码";
                m_loginTipsTxt[1].gameObject.SetActive(true);
                return;
            }

            if (!CheckPwdHadNumAndLetter(m_inputPwd))
            {
                m_loginTipsTxt[1].text = "请输入8-16位字母/数字组合密码";
                m_loginTipsTxt[1].gameObject.SetActive(true);
                return;
            }

            // Tip 2 keeps its preset text; here it is only made visible.
            if (!m_loginAgreeToggle.isOn)
            {
                m_loginTipsTxt[2].gameObject.SetActive(true);
                return;
            }

            if (!string.IsNullOrEmpty(m_loginUserNameTxt.text) && !string.IsNullOrEmpty(m_inputPwd))
            {
                MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(m_loginUserNameTxt.text, m_inputPwd);
            }
        }
        else
        {
            Debug.Log("m_loginUserNameTxt = null && m_loginPwdTxt = null");
        }
    }

    /// <summary>
    /// 注册按钮
    /// </summary>
    private void LoginRegisteBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        m_loginObj.SetActive(false);
        m_registerObj.SetActive(true);
        m_rgtUserNameTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_rgtVerifyCodeTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_rgtPasswordTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_rgtComfirmPwdTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        for (int i = 0; i < m_rgtTipsTxt.Length; i++)
        {
            m_rgtTipsTxt[i].gameObject.SetActive(false);
        }
        Global.s_loginState = LoginState.Registe;

        m_vrfyCodeTime = 0;
        m_rgtGetVrfCdBtnTxt.text = "获取验证码";
    }

    /// <summary>
    /// 忘记密码按钮
    /// </summary>
    private void LoginForgetPwdBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        m_loginObj.SetActive(false);
        m_findPwdObj.SetActive(true);

        m_findUserNameTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_findVerifyCodeTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_findPasswordTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_findComfirmPwdTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        for (int i = 0; i < m_findTipsTxt.Length; i++)
        {
            m_findTipsTxt[i].gameObject.SetActive(false);
        }

        Global.s_loginState = LoginState.FindPwd;

        m_vrfyCodeTime = 0;
        m_findGetVrfCdBtnTxt.text = "获取验证码";
    }

    /// <summary>
    /// Returns to the quick-login panel.
    /// </summary>
    private void LoginSwitchTo4GBtnOnClick()
    {
        m_loginObj.SetActive(false);
        m_4GquickObj.SetActive(true);
    }
    #endregion 登录面板的按钮事件

    #region 注册面板的按钮事件

    /// <summary>
    /// 获取校验码
    /// </summary>
    private void RgtGetVrfCodeBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        if (m_vrfyCodeTime > 0)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_rgtUserNameTxt.text))
        {
            m_rgtTipsTxt[0].text = "请填写手机号码";
            m_rgtTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (!CheckPhoneIsAble(m_rgtUserNameTxt.text))
        {
            m_rgtTipsTxt[0].text = "手机号错误";
            m_rgtTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (m_rgtUserNameTxt != null && !string.IsNullOrEmpty(m_rgtUserNameTxt.text) && m_rgtUserNameTxt.text.Length == 11)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetVerifyCodeReady(m_rgtUserNameTxt.text);

            m_verifyCodeStr = null;
            m_vrfyCodeTime = 180f;
        }
    }

    /// <summary>
    /// Parses the reply as JSON. On success it keeps data.code for later comparison. On failure it
    /// resets the label on the active panel and shows msg for 3 seconds.
    /// </summary>
    private void GetVerifyCodeCallback(bool flg, string data)
    {
        JsonData jsonData = JsonMapper.ToObject(data);

        if (flg)
        {
            m_verifyCodeStr = jsonData["data"]["code"].ToString();
        }
        else
        {
            if (Global.s_loginState == LoginState.Registe)
            {
                m_rgtGetVrfCdBtnTxt.text = "获取验证码";
            }
            else if (Global.s_loginState == LoginState.FindPwd)
            {
                m_findGetVrfCdBtnTxt.text = "获取验证码";
            }
            MessageBox.Instance.ShowNoBtnBox(jsonData["msg"].ToString(), Color.white, 3);
        }
    }

    /// <summary>
    /// 注册按钮
    /// </summary>
    private void RgtSureBtnOnClick()
    {
        Debug.Log("m_verifyCodeStr:" + m_verifyCodeStr);
        // Removes every '|' character from the code text before it is compared.
        m_rgtVerifyCodeTxt.text = m_rgtVerifyCodeTxt.text.Replace("|", "");
        Debug.Log("m_rgtVerifyCodeTxt.text:" + m_rgtVerifyCodeTxt.text);
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        if (m_isRegisting)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_rgtUserNameTxt.text))
        {
            m_rgtTipsTxt[0].text = "请先填写手机号码";
            m_rgtTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (!CheckPhoneIsAble(m_rgtUserNameTxt.text))
        {
            m_rgtTipsTxt[0].text = "手机号错误";
            m_rgtTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        // The typed code must match the stored server code exactly; a null code means none was
        // received or it expired.
        if (m_verifyCodeStr == null || m_verifyCodeStr != m_rgtVerifyCodeTxt.text)
        {
            m_rgtTipsTxt[1].text = "验证码错误";
            m_rgtTipsTxt[1].gameObject.SetActive(true);
            return;
        }

        // Both the real password and the field's display text must be non-empty.
        if (string.IsNullOrEmpty(m_inputPwd) || string.IsNullOrEmpty(m_rgtPasswordTxt.text))
        {
            m_rgtTipsTxt[2].text = "请填写密码";
            m_rgtTipsTxt[2].gameObject.SetActive(true);
            return;
        }

        if (!CheckPwdHadNumAndLetter(m_inputPwd))
        {
            m_rgtTipsTxt[2].text = "请输入8-16位字母/数字组合密码";
            m_rgtTipsTxt[2].gameObject.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(m_inputConfirmPwd) || string.IsNullOrEmpty(m_rgtComfirmPwdTxt.text))
        {
            m_rgtTipsTxt[3].text = "请确认密码";
            m_rgtTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        if (!CheckPwdHadNumAndLetter(m_inputConfirmPwd))
        {
            m_rgtTipsTxt[3].text = "请输入8-16位字母/数字组合密码";
            m_rgtTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        // Both strings have already passed the format check, so only exact equality is left to
        // test.
        if (m_inputPwd != m_inputConfirmPwd)
        {
            m_rgtTipsTxt[3].text = "两次输入密码不一致";
            m_rgtTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        if (!m_rgtAgreeToggle.isOn)
        {
            m_rgtTipsTxt[4].gameObject.SetActive(true);
            return;
        }

        m_isRegisting = true;
        MonoSingleton<HttpInterfaceDataManager>.Instance.UserRegisterReady(m_rgtUserNameTxt.text, m_inputPwd);
    }
    #endregion 注册面板的按钮事件

    #region 找回密码面板的按钮事件

    /// <summary>
    /// 获取校验码
    /// </summary>
    private void FindGetVrfCodeBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        if (m_vrfyCodeTime > 0)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_findUserNameTxt.text))
        {
            m_findTipsTxt[0].text = "请填写手机号码";
            m_findTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (!CheckPhoneIsAble(m_findUserNameTxt.text))
        {
            m_findTipsTxt[0].text = "手机号错误";
            m_findTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (m_findUserNameTxt != null && !string.IsNullOrEmpty(m_findUserNameTxt.text) && m_findUserNameTxt.text.Length == 11)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetVerifyCodeReady(m_findUserNameTxt.text);

            m_verifyCodeStr = null;
            m_vrfyCodeTime = 180f;
        }
    }

    /// <summary>
    /// 找回密码重置按钮
    /// </summary>
    private void FindResetPwdBtnOnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(m_findUserNameTxt.text))
        {
            m_findTipsTxt[0].text = "请先填写手机号码";
            m_findTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (!CheckPhoneIsAble(m_findUserNameTxt.text))
        {
            m_findTipsTxt[0].text = "手机号错误";
            m_findTipsTxt[0].gameObject.SetActive(true);
            return;
        }

        if (m_verifyCodeStr == null || m_verifyCodeStr != m_findVerifyCodeTxt.text)
        {
            m_findTipsTxt[1].text = "验证码错误";
            m_findTipsTxt[1].gameObject.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(m_inputPwd))
        {
            m_findTipsTxt[2].text = "请填写密码";
            m_findTipsTxt[2].gameObject.SetActive(true);
            return;
        }

        if (!CheckPwdHadNumAndLetter(m_inputPwd))
        {
            m_findTipsTxt[2].text = "请输入8-16位字母/数字组合密码";
            m_findTipsTxt[2].gameObject.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(m_inputConfirmPwd))
        {
            m_findTipsTxt[3].text = "请确认密码";
            m_findTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        if (!CheckPwdHadNumAndLetter(m_inputConfirmPwd))
        {
            m_findTipsTxt[3].text = "请输入8-16位字母/数字组合密码";
            m_findTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        if (m_inputPwd != m_inputConfirmPwd)
        {
            m_findTipsTxt[3].text = "两次输入密码不一致";
            m_findTipsTxt[3].gameObject.SetActive(true);
            return;
        }

        MonoSingleton<HttpInterfaceDataManager>.Instance.ResetPasswordReady(m_findUserNameTxt.text, m_findVerifyCodeTxt.text, m_inputPwd);
    }

    /// <summary>
    /// On success, logs in at once with the phone number and new password from the reset panel.
    /// </summary>
    private void ResetPasswordCallback(bool flg, string data)
    {
        if (flg)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(m_findUserNameTxt.text, m_inputPwd);

            MessageBox.Instance.ShowNoBtnBox("重置密码成功", Color.white, 3);
        }
        else
        {
            MessageBox.Instance.ShowNoBtnBox("重置密码失败", Color.white, 3);
        }
    }

    #endregion 找回密码面板的按钮事件

    /// <summary>
    /// Always releases the register guard. Success starts a login with the new account. Error code
    /// "1002" shows a message only while the quick panel is hidden.
    /// </summary>
    private void UserRegisterMgr(bool flg, string code)
    {
        m_isRegisting = false;

        if (flg)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(m_rgtUserNameTxt.text, m_inputPwd);
        }
        else
        {
            if (code == "1002")
            {
                if (!m_4GquickObj.gameObject.activeSelf)
                {
                    MessageBox.Instance.ShowNoBtnBox("账号已存在", Color.white, 3);
                }
            }
        }
    }

    /// <summary>
    /// On success, records the remember-password toggle in Global.AccountFlgInSave and then starts
    /// guest authentication. On failure, sets LoginFail.
    /// </summary>
    private void UserLoginMgr(EPGUserLoginRespone respone, bool flg)
    {
        if (flg)
        {
            Global.AccountFlgInSave = m_loginRememberPwdTgl.isOn;
            MonoSingleton<VSPInterface>.Instance.LoginAuthenticateReady("guestusr", "3", "<GUEST_PASSWORD>");
        }
        else
        {
            Global.s_loginState = LoginState.LoginFail;
        }
    }

    /// <summary>
    /// The parameters are not read; only the state changes.
    /// </summary>
    private void LoginAuthenticateMgr(string userID, string userType, string userPwd)
    {
        Global.s_loginState = LoginState.LoginSuccess;
    }

    private void LoginAuthenticateFailMgr(string tipmsg)
    {
        Global.s_loginState = LoginState.LoginSuccess;
    }

    #region 事件

    /// <summary>
    /// 绑定UI事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="uiEvent"></param>
    /// <param name="trans"></param>
    private void BindUIEvent(EventTypeEnum type, System.Action<GameObject> uiEvent, Transform trans)
    {
        // Fields without a PointEvents component get one added at runtime, with a warning logged.
        PointEvents ui = trans.GetComponent<PointEvents>();
        if (!ui)
        {
            Debug.LogWarningFormat("组件未添加EventTrigger，已为其添加，请注意");
            ui = trans.gameObject.AddComponent<PointEvents>();
        }
        ui.OnClickedEvent += uiEvent;

    }

    /// <summary>
    /// 检测手机号码是否能够注册登录
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private bool CheckPhoneIsAble(string input)
    {
        if (input.Length != 11)
        {
            return false;
        }
        string matchStr = "^[0-9]*$";
        Regex regex = new Regex(matchStr);
        if (!regex.IsMatch(input))
        {
            return false;
        }

        if (input.Substring(0, 1) != "1")
        {
            return false;
        }

        if (!Regex.IsMatch(input.Substring(1, 1), "[3-9]"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 密码是否为8-16位数字字母组成
    /// </summary>
    /// <param name="pwd"></param>
    /// <returns></returns>
    private bool CheckPwdHadNumAndLetter(string pwd)
    {
        if (pwd.Length < 8 || pwd.Length > 16)
        {
            return false;
        }

        if (!Regex.IsMatch(pwd, @"[A-Z]") && !Regex.IsMatch(pwd, @"[a-z]"))
        {
            return false;
        }

        if (Regex.IsMatch(pwd, @"[0-9]"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called each frame from Update, it counts the timer down by the frame time. Example: 180
    /// minus 0.02 gives 179.98, shown as "179s". At zero it drops the stored code and restores the
    /// label text. Only the label of the active panel changes.
    /// </summary>
    private void GetVerifyCodeTimeMgr()
    {
        if (m_vrfyCodeTime > 0)
        {
            m_vrfyCodeTime -= Time.deltaTime;

            if (m_vrfyCodeTime <= 0)
            {
                m_verifyCodeStr = null;
                m_vrfyCodeTime = 0;
                if (Global.s_loginState == LoginState.Registe)
                {
                    m_rgtGetVrfCdBtnTxt.text = "获取验证码";
                }
                else if (Global.s_loginState == LoginState.FindPwd)
                {
                    m_findGetVrfCdBtnTxt.text = "获取验证码";
                }

            }
            else
            {
                if (Global.s_loginState == LoginState.Registe)
                {
                    m_rgtGetVrfCdBtnTxt.text = (int)m_vrfyCodeTime + "s";
                }
                else if (Global.s_loginState == LoginState.FindPwd)
                {
                    m_findGetVrfCdBtnTxt.text = (int)m_vrfyCodeTime + "s";
                }
            }
        }
    }

    /// <summary>
    /// 账号版本声明，保障IOS审核用
    /// </summary>
    /// <param name="index"></param>
    private void InfoDisplay(int index)
    {
        for(int i = 0;i < m_infoDisplay.Length; i++)
        {
            if (i == index)
            {
                m_infoDisplay[i].gameObject.SetActive(true);
            }
            else
            {
                m_infoDisplay[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handler for the keyboard's disable event. For a password field it removes the last displayed
    /// character, for example "***" becomes "**". For other fields it replaces the text with
    /// inputStr.
    /// </summary>
    private void KeyBoardDiableMgr(string inputStr)
    {
        if (m_isPwdFlg)
        {
            if (string.IsNullOrEmpty(m_currentInputField.text))
            {
                m_currentInputField.text = string.Empty;
            }
            else
            {
                m_currentInputField.text = m_currentInputField.text.Substring(0, m_currentInputField.text.Length - 1);
            }
        }
        else
        {
            m_currentInputField.text = inputStr;
        }
    }

    private void LoginLogoutInfoUp()
    {

    }

    /// <summary>
    /// Copies keyboard text first, then runs the countdown, then syncs the verify UI with the info
    /// displays.
    /// </summary>
    private void Update()
    {
        if (m_currentInputField != null && m_keyboardMgr != null)
        {
            if (m_isPwdFlg)
            {
                // Names are matched exactly: "Password" and "PasswordCode" fill m_inputPwd, and
                // "VerificationPasswordCode" fills m_inputConfirmPwd. Other "Password" names store
                // nothing.
                if (m_currentInputField.gameObject.name == "Password")
                {
                    m_inputPwd = m_keyboardMgr.InputStr;
                }
                else if (m_currentInputField.gameObject.name == "PasswordCode")
                {
                    m_inputPwd = m_keyboardMgr.InputStr;
                }
                else if (m_currentInputField.gameObject.name == "VerificationPasswordCode")
                {
                    m_inputConfirmPwd = m_keyboardMgr.InputStr;
                }
            }

            // Runs for every field, so the field always shows the keyboard's display string; for
            // password fields this is not the real input.
            m_currentInputField.text = m_keyboardMgr.Dispalystr;
        }

        GetVerifyCodeTimeMgr();

        // While either info display is open, the verify UI is hidden, and it comes back once both
        // are closed.
        if (!m_infoDisplay[0].gameObject.activeSelf && !m_infoDisplay[1].gameObject.activeSelf)
        {
            if (!m_loginRegisterVerifyUIObj.activeSelf)
            {
                m_loginRegisterVerifyUIObj.SetActive(true);
            }
        }
        else
        {
            if (m_loginRegisterVerifyUIObj.activeSelf)
            {
                m_loginRegisterVerifyUIObj.SetActive(false);
            }
        }
    }

    #endregion 事件
}
