/*
 * Runs a password-change panel in which clicking any InputField opens a shared MyKeyBoardMgr.
 * Update copies the keyboard's real text into the old, new or confirm slot, chosen by the field's
 * parent name, and shows the display string in the focused field. The confirm button checks the
 * old password against Global and validates the new pair, then requests the change through
 * HttpInterfaceDataManager. The result comes back through HttpInterface's delegate, which is
 * subscribed only while the panel is enabled. The top and left toggles stay locked while the panel
 * is open; exit, the back click or a successful change unlock them and show the account security
 * object.
 */
using PriteTo.StanderMobile.Data;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAccountPswEdit : MonoBehaviour
{

    public Text m_userNameTxt;
    public Text m_oldPwdTxt;
    public Text[] m_newPswTxt;
    public Button m_sureBtn;
    public Button m_exitBtn;
    public InputField[] m_inputField;
    /// <summary>
    /// Indexed by position, as SureBtnClick uses them: 0 for the old password, 1 for the new one, 2
    /// for the confirmation.
    /// </summary>
    public TMPro.TextMeshProUGUI[] m_tipsTxt;
    public GameObject m_accountSecurityObj;

    public Transform m_keyboardParentTran;
    public ToggleGroup m_topToggleGroup;
    public ToggleGroup m_leftToggleGroup;
    /// <summary>
    /// Created on the first field click and destroyed in OnDisable, so each opening of the panel
    /// gets a new keyboard.
    /// </summary>
    private MyKeyBoardMgr m_keyboardMgr;
    private InputField m_currentInputField;
    private bool m_isPwdFlg = false;
    /// <summary>
    /// Real passwords captured from the keyboard, because the InputFields only show asterisks.
    /// </summary>
    private string m_inputOldPwd;
    private string m_inputPwd;
    private string m_inputConfirmPwd;
    private Toggle[] m_topToggleItem;
    private Toggle[] m_leftToggleItem;
    /// <summary>
    /// Kept from the request until the callback so the re-login and the Global update use the
    /// password that was sent.
    /// </summary>
    private string m_mdyInputPwd;

    private void SetToggleInteractable(Toggle[] toggle,bool flg)
    {
        for (int i = 0; i < toggle.Length; i++)
        {
            toggle[i].interactable = flg;
        }
    }
    void Awake()
    {
        // Collected in Awake so OnEnable can lock these toggles before Start runs.
        m_topToggleItem = m_topToggleGroup.GetComponentsInChildren<Toggle>();
        m_leftToggleItem = m_leftToggleGroup.GetComponentsInChildren<Toggle>();
    }
    void Start()
    {
        for (int i = 0; i < m_inputField.Length; i++)
        {
            // Opens the keyboard on pointer click; BindUIEvent does not use the enum value.
            this.BindUIEvent(EventTypeEnum.OnSelect, this.CallKeyboard, m_inputField[i].gameObject.transform);
        }
        m_sureBtn.onClick.AddListener(SureBtnClick);
        m_exitBtn.onClick.AddListener(ExitBtnClick);
    }


    void OnEnable()
    {
        // Each opening resets the fields and captured passwords and prefills the user ID from
        // Global.
        m_userNameTxt.gameObject.GetComponentInParent<InputField>().text = Global.s_currentCvrUserID;
        m_oldPwdTxt.gameObject.GetComponentInParent<InputField>().text = string.Empty;
        m_inputOldPwd = string.Empty;
        m_inputPwd = string.Empty;
        m_inputConfirmPwd = string.Empty;
        for (int i = 0; i < m_newPswTxt.Length; i++)
        {
            m_newPswTxt[i].gameObject.GetComponentInParent<InputField>().text = string.Empty;
        }

        for (int i = 0; i < m_tipsTxt.Length; i++)
        {
            m_tipsTxt[i].text = string.Empty;
        }
        // OnDisable removes both handlers, so a disabled panel receives no callbacks.
        PriteTo.StanderMobile.Interface.HttpInterface.UserModifyPwdDlgt += UserModifyPwdCallBack;
        SetToggleInteractable(m_topToggleItem, false);
        SetToggleInteractable(m_leftToggleItem, false);

        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += ExitBtnClick;
    }

    private void OnDisable()
    {
        PriteTo.StanderMobile.Interface.HttpInterface.UserModifyPwdDlgt -= UserModifyPwdCallBack;
        if (m_keyboardMgr != null)
        {
            Destroy(m_keyboardMgr.gameObject);
        }
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= ExitBtnClick;
    }

    void Update()
    {
        if (m_currentInputField != null)
        {
            if (m_keyboardMgr != null)
            {
                if (m_isPwdFlg)
                {
                    // The parent object name picks the password slot, while the field itself shows
                    // Dispalystr, meaning asterisks plus the cursor.
                    if (m_currentInputField.gameObject.transform.parent.gameObject.name == "OldPasswordGRP")
                    {
                        m_inputOldPwd = m_keyboardMgr.InputStr;
                    }
                    else if (m_currentInputField.gameObject.transform.parent.gameObject.name == "NewPassword")
                    {
                        m_inputPwd = m_keyboardMgr.InputStr;
                    }
                    else if (m_currentInputField.gameObject.transform.parent.gameObject.name == "VertifyNewPassword")
                    {
                        m_inputConfirmPwd = m_keyboardMgr.InputStr;
                    }
                }
                m_currentInputField.text = m_keyboardMgr.Dispalystr;
            }
        }
    }
    void SureBtnClick()
    {
        if (m_keyboardMgr != null)
        {
            // Hiding the keyboard first makes its OnDisable callback write the final text into the
            // focused field.
            m_keyboardMgr.gameObject.SetActive(false);
        }
        // Compares the visible user name with Global; if they differ, nothing happens.
        if (m_userNameTxt.text == Global.s_currentCvrUserID)
        {
            if (m_inputOldPwd != Global.s_currentCvrUserPwd)
            {
                m_tipsTxt[0].gameObject.SetActive(true);
                m_tipsTxt[0].text = "原密码输入错误";
                return;
            }

            // The format check runs before the equality test, so a bad new password is reported at
            // tip 1 and a bad confirmation at tip 2.
            if (CheckPwdHadNumAndLetter(m_inputPwd))
            {
                if (CheckPwdHadNumAndLetter(m_inputConfirmPwd))
                {
                    if (m_inputPwd == m_inputConfirmPwd)
                    {
                        m_mdyInputPwd = m_inputPwd;
                        // Sends the stored password as the old one, already checked equal to
                        // m_inputOldPwd above; the result arrives in UserModifyPwdCallBack.
                        MonoSingleton<HttpInterfaceDataManager>.Instance.UserModifyPwdReady(Global.s_currentCvrUserID, Global.s_currentCvrUserPwd, m_inputPwd);
                    }
                    else
                    {
                        m_tipsTxt[2].gameObject.SetActive(true);
                        m_tipsTxt[2].text = "两次输入密码不一致";
                    }

                }
                else
                {
                    m_tipsTxt[2].gameObject.SetActive(true);
                    m_tipsTxt[2].text = "请输入8-16位字母/数字组合";
                }
            }
            else
            {
                m_tipsTxt[1].gameObject.SetActive(true);
                m_tipsTxt[1].text = "请输入8-16位字母/数字组合";
            }
        }
    }

    void UserModifyPwdCallBack(bool flg)
    {
        if(flg)
        {
            gameObject.SetActive(false);
            m_accountSecurityObj.SetActive(true);
            SetToggleInteractable(m_topToggleItem, true);
            SetToggleInteractable(m_leftToggleItem, true);
            // Logs in again with the new password and stores it in Global, so later old-password
            // checks use it.
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginReady(Global.s_currentCvrUserID, m_mdyInputPwd);
            Global.s_currentCvrUserPwd = m_mdyInputPwd;
            MessageBox.Instance.ShowNoBtnBox("修改密码成功", Color.white, 3f);
        }
        else
        {
            MessageBox.Instance.ShowNoBtnBox("修改密码失败", Color.white, 3f);
        }
    }

    void ExitBtnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
        m_accountSecurityObj.SetActive(true);
        SetToggleInteractable(m_topToggleItem, true);
        SetToggleInteractable(m_leftToggleItem, true);
    }

    /// <summary>
    /// Requires at least one ASCII letter, at least one digit and a length of 8 to 16; other
    /// characters are allowed. For example, "abc12345" passes, "abcdefgh" fails for having no
    /// digit, and "a1" fails on length.
    /// </summary>
    private bool CheckPwdHadNumAndLetter(string pwd)
    {
        if (string.IsNullOrEmpty(pwd))
        {
            return false;
        }
        if (System.Text.RegularExpressions.Regex.IsMatch(pwd, @"[A-Z]") || System.Text.RegularExpressions.Regex.IsMatch(pwd, @"[a-z]"))
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(pwd, @"[0-9]"))
            {
                if (pwd.Length >= 8 && pwd.Length <= 16)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    private void CallKeyboard(GameObject arg0)
    {
        if (m_keyboardMgr != null)
        {
            // Turning it off and on fires the OnDisable callback for the previous field, because
            // m_currentInputField is not yet changed, and then OnEnable reopens the keyboard.
            m_keyboardMgr.gameObject.SetActive(false);
            m_keyboardMgr.gameObject.SetActive(true);
        }
        else
        {
            GameObject inputkeyboard = Instantiate(Resources.Load("Prefabs/MyKeyboard")) as GameObject;
            if (inputkeyboard != null)
            {
                inputkeyboard.transform.parent = m_keyboardParentTran;
                // Scale, tilt and the fixed local position below place the keyboard relative to
                // m_keyboardParentTran.
                inputkeyboard.transform.localScale = Vector3.one * 3;
                inputkeyboard.transform.localEulerAngles = new Vector3(8f, 0f, 0f);
                inputkeyboard.SetActive(true);
                m_keyboardMgr = inputkeyboard.GetComponent<MyKeyBoardMgr>();
            }
        }
        // Clears the keyboard before Init so the previous field's text is not carried over.
        m_keyboardMgr.InputText = string.Empty;
        Vector3 vt = new Vector3(0, -678, -50);
        m_keyboardMgr.gameObject.transform.localPosition = vt;
        m_currentInputField = arg0.GetComponent<InputField>();
        // Any parent name containing "Password" switches to masked entry. The three known fields
        // start empty, and other fields are prefilled with their current text.
        if (arg0.transform.parent.gameObject.name.Contains("Password"))
        {
            m_isPwdFlg = true;
        }
        else
        {
            m_isPwdFlg = false;
        }

        if (m_currentInputField.gameObject.transform.parent.gameObject.name == "OldPasswordGRP")
        {
            m_keyboardMgr.Init(m_isPwdFlg, string.Empty);
        }
        else if (m_currentInputField.gameObject.transform.parent.gameObject.name == "NewPassword")
        {
            m_keyboardMgr.Init(m_isPwdFlg, string.Empty);
        }
        else if (m_currentInputField.gameObject.transform.parent.gameObject.name == "VertifyNewPassword")
        {
            m_keyboardMgr.Init(m_isPwdFlg, string.Empty);
        }
        else
        {
            m_keyboardMgr.Init(false, m_currentInputField.text);
        }
        if (m_keyboardMgr.MyKeyBoardDisableMgr == null)
        {
            // Subscribed once, because the keyboard instance persists across field clicks.
            m_keyboardMgr.MyKeyBoardDisableMgr += KeyBoardDiableMgr;
        }
        for (int i = 0; i < m_tipsTxt.Length; i++)
        {
            m_tipsTxt[i].gameObject.SetActive(false);
        }
    }

    private void KeyBoardDiableMgr(string inputStr)
    {
        // In password mode the field already shows asterisks plus the cursor from Update, so only
        // the last character is removed; otherwise the unmasked text is written.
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

    /// <summary>
    /// 事件类型
    /// </summary>
    private enum EventTypeEnum
    {
        OnSelect,
        Deselect
    }

    /// <summary>
    /// Adds a PointEvents component when the object lacks one, then appends the handler to its
    /// click event.
    /// </summary>
    private void BindUIEvent(EventTypeEnum type, Action<GameObject> uiEvent, Transform trans)
    {
        PointEvents p = trans.GetComponent<PointEvents>();
        if (!p)
        {
            Debug.LogWarningFormat("组件未添加EventTrigger，已为其添加，请注意");
            p = trans.gameObject.AddComponent<PointEvents>();
        }

        p.OnClickedEvent += uiEvent;
    }
    /// <summary>
    /// Forwards each pointer click to OnClickedEvent with the clicked object.
    /// </summary>
    public class PointEvents : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<GameObject> OnClickedEvent;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClickedEvent != null)
            {
                OnClickedEvent(this.gameObject);
            }
        }
    }
}
