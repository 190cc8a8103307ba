/*
 * Makes the login button open the login screen and hide the user center screen; the click listener
 * is registered once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 请求登录
/// </summary>
public class UIRequestLogin : MonoBehaviour
{
    //登录按钮
    public Button m_loginBtn;
    //登录界面
    public GameObject m_loginObj;
    //用户中心界面
    public GameObject m_userCenterObj;

    void Start()
    {
        m_loginBtn.onClick.AddListener(LoginBtnClick);
    }

    void Update()
    {
    }

    /// <summary>
    /// 登录按钮响应
    /// </summary>
    private void LoginBtnClick()
    {
        m_loginObj.SetActive(true);
        m_userCenterObj.SetActive(false);
    }

}
