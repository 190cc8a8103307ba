/*
 * Switches the user-center panel between the login view and the personal-center view based on the
 * current user type, and handles logging out. On enable, user type "3" shows login and any other
 * type shows the personal center, and each branch sets the global login state. The quit button
 * resets the user to a guest, swaps to the login view, clears the stored login state and logs out
 * of the VSP service for VSP user type "0". It then reports the logout and finally marks the state
 * as LoginOut.
 */
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Interface;

public class UIUserCenter : MonoBehaviour
{
    public GameObject m_uiLoginObj;
    public GameObject m_uiPersonalCenterObj;
    public UILogin m_uiLogin;
    public UIPersonalCenter m_uiPersonalCenter;
    public Button m_closeBtn;

    private void Start()
    {
        m_uiPersonalCenter.m_quitButton.onClick.AddListener(PersonalCenterQuitBtnOnClick);
    }

    void Update()
    {

    }

    void OnEnable()
    {
        if (Global.s_currentCvrUserType == "3")
        {
            m_uiLoginObj.SetActive(true);
            m_uiPersonalCenterObj.SetActive(false);
            Global.s_loginState = LoginState.Login;
        }
        else
        {
            m_uiLoginObj.SetActive(false);
            m_uiPersonalCenterObj.SetActive(true);
            Global.s_loginState = LoginState.UserCenter;
        }
    }

    private void PersonalCenterQuitBtnOnClick()
    {
        Global.DefaultCvrUserToGuester();

        if (m_uiLoginObj)
        {
            m_uiLoginObj.SetActive(true);
        }
        Global.DelectLoginState();

        if (m_uiPersonalCenterObj)
        {
            m_uiPersonalCenterObj.SetActive(false);
        }

        if (Global.s_currentVspUserType == "0")
        {
            MonoSingleton<VSPInterface>.Instance.LoginOutReady();
        }

        MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginLogoutInfoUpReady("logout", Global.s_currentCvrUserID, true);
        MonoSingleton<HttpInterface>.Instance.ReportUserLoginLogoutInfo(BiReportInterface.s_appSystemInfo, Global.s_currentCvrUserID, 0, Global.c_appId, 0, BiReportInterface.s_clientStartBusinessFlowNumber);

        //为了检测是退出不是登录
        Global.s_loginState = LoginState.LoginOut;
    }


}
