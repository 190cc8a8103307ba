/*
 * Drives a user-center button and the name label next to it, switching between m_guesterNameObj
 * and the nickname text based on Global.s_currentCvrUserType and Global.s_loginState. Start wires
 * the button and the close button of the user-center panel, which it takes from
 * UIMainCenter.uilist. Every frame, Update polls the login state through LoginMgrUpdate to close
 * the panel and swap labels, then refreshes the nickname. The SDK back event is subscribed in
 * OnEnable and removed in OnDisable, so it only reaches this component while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIUserCenterBtn : MonoBehaviour
{
    public Button m_userCenterBtn;

    public TextMeshProUGUI m_userNameTxt;
    public GameObject m_guesterNameObj;

    [HideInInspector]
    public UIUserCenter m_uiUserCenter;

    private void Start()
    {
        m_userCenterBtn.onClick.AddListener(UserCenterBtnOnClick);

        // The panel is the entry at index 4 of UIMainCenter.uilist; if that entry is null,
        // m_uiUserCenter stays unset and every panel step below is skipped by its null checks.
        GameObject uiUserCenterObj = MonoSingleton<UIMainCenter>.Instance.uilist[4];
        // A panel is fetched, and HideLoginUI hooked to its close button, only when none was
        // assigned before Start.
        if (uiUserCenterObj != null && m_uiUserCenter == null)
        {
            m_uiUserCenter = uiUserCenterObj.GetComponent<UIUserCenter>();
            m_uiUserCenter.m_closeBtn.onClick.AddListener(HideLoginUI);
        }

        // For user type "3" m_guesterNameObj is shown in place of the nickname; any other type
        // hides the panel and fills the nickname label.
        if (Global.s_currentCvrUserType == "3")
        {
            m_guesterNameObj.SetActive(true);
            m_userNameTxt.gameObject.SetActive(false);
        }
        else
        {
            if (m_uiUserCenter != null)
            {
                m_uiUserCenter.gameObject.SetActive(false);
            }
            m_guesterNameObj.SetActive(false);
            m_userNameTxt.gameObject.SetActive(true);
            UpdateUserName();
        }
    }

    private void OnEnable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += BackButtonClick;
    }

    /// <summary>
    /// LoginMgrUpdate runs first so a login change can close the panel before the nickname is
    /// synced from Global.s_epgUserLoginData.
    /// </summary>
    private void Update()
    {
        LoginMgrUpdate();
        UpdateUserName();
    }

    private void OnDisable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= BackButtonClick;
    }

    void UpdateUserName()
    {
        if (Global.s_currentCvrUserType != "3")
        {
            // Comparing first avoids reassigning the same text every frame.
            if (m_userNameTxt.text != Global.s_epgUserLoginData.nickname)
            {
                m_userNameTxt.text = Global.s_epgUserLoginData.nickname;
            }
        }
    }

    /// <summary>
    /// Acts only while the panel is active, so a call after it is hidden does nothing; it restores
    /// the label for the current user type and reports false to LoginUIReturnMgr.
    /// </summary>
    public void HideLoginUI()
    {
        if (m_uiUserCenter != null && m_uiUserCenter.gameObject.activeSelf)
        {
            if (Global.s_currentCvrUserType == "3")
            {
                m_guesterNameObj.SetActive(true);
                m_userNameTxt.gameObject.SetActive(false);
            }
            else
            {
                m_guesterNameObj.SetActive(false);
                m_userNameTxt.gameObject.SetActive(true);
            }
            m_uiUserCenter.gameObject.SetActive(false);
            MonoSingleton<UIMainCenter>.Instance.LoginUIReturnMgr(false);
        }
    }
    private void BackButtonClick()
    {
        // The back event is ignored unless the panel's close button is visible, and closes the
        // panel only while the login/register/verify object is showing.
        if (m_uiUserCenter == null || !m_uiUserCenter.m_closeBtn.gameObject.activeSelf)
        {
            return;
        }
        if (m_uiUserCenter.m_uiLogin.m_loginRegisterVerifyUIObj.activeSelf)
        {
            HideLoginUI();
        }
    }
    
    public void IsOrNotUIClick()
    {
    }

    public void UserCenterBtnOnClick()
    {
        GameObject uiUserCenterObj = MonoSingleton<UIMainCenter>.Instance.uilist[4];
        if (uiUserCenterObj.activeSelf)
        {
        }
        else
        {
            // The panel is opened through UIMainCenter only when it is not already active.
            MonoSingleton<UIMainCenter>.Instance.ShowUserCenterUI();
        }
    }
    public void LoginMgrUpdate()
    {
        // On LoginSuccess, both the panel and its login view are hidden and the nickname is shown.
        // On LoginOut, only the panel is hidden, m_guesterNameObj is shown, and true instead of
        // false goes to LoginUIReturnMgr.
        if (m_uiUserCenter != null && m_uiUserCenter.gameObject.activeSelf)
        {
            if (m_uiUserCenter.m_uiLogin != null && m_uiUserCenter.m_uiLogin.gameObject.activeSelf)
            {
                if (Global.s_loginState == LoginState.LoginSuccess)
                {
                    m_uiUserCenter.gameObject.SetActive(false);
                    m_uiUserCenter.m_uiLogin.gameObject.SetActive(false);
                    m_guesterNameObj.SetActive(false);
                    m_userNameTxt.gameObject.SetActive(true);
                    m_userNameTxt.text = Global.s_epgUserLoginData.nickname;
                    MonoSingleton<UIMainCenter>.Instance.LoginUIReturnMgr(false);
                }
                else if (Global.s_loginState == LoginState.LoginOut)
                {
                    m_guesterNameObj.SetActive(true);
                    m_userNameTxt.gameObject.SetActive(false);
                    m_uiUserCenter.gameObject.SetActive(false);
                    MonoSingleton<UIMainCenter>.Instance.LoginUIReturnMgr(true);
                }
            }
        }
    }

}
