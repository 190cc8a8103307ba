/*
 * Personal center shell in which left-side toggles switch between the pages listed in PageEnum
 * (information, package, about). Awake collects the toggles, and Start makes each one, when turned
 * on, show the object at its index in m_leftSwitchObj and hide the rest. Each enable shows the
 * user's nickname and, after 0.1 s, selects the page set through SetFirstShowState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Data;

/// <summary>
/// 个人中心的界面组件
/// </summary>
public class UIPersonalCenter : MonoBehaviour
{
    /// <summary>
    /// 界面状态枚举
    /// </summary>
    public enum PageEnum
    {
        Information = 0,  //我的信息界面
        Package = 1,      //我的套餐界面
        About = 2         //关于界面
    }

    //退出登录按钮  
    public Button m_quitButton;
    //关于界面
    public UIAppAbout m_uiAppAbout;
    //套餐界面
    public UIPackage m_uiPackage;
    //用户昵称字段
    public TextMeshProUGUI m_userNameTxt;
    //左边切换物体组
    public GameObject[] m_leftSwitchObj;
    //左边的toggle切换
    public ToggleGroup m_leftToggleGrp;
    private Toggle[] m_leftToggleItem;
    private PageEnum m_firstShowPage; //界面要区分显示的

    void Awake()
    {
        m_leftToggleItem = m_leftToggleGrp.GetComponentsInChildren<Toggle>();
    }

    void Start()
    {
        for (int i = 0; i < m_leftToggleItem.Length; i++)
        {
            var temp = i;
            m_leftToggleItem[i].onValueChanged.AddListener((bool bol) =>
            {
                if (bol == true)
                {
                    // The loop runs over the objects rather than the toggles, so a toggle index
                    // with no matching object leaves every object hidden.
                    for (int j = 0; j < m_leftSwitchObj.Length; j++)
                    {
                        if (j == temp)
                        {
                            m_leftSwitchObj[j].SetActive(true);
                        }
                        else
                        {
                            m_leftSwitchObj[j].SetActive(false);
                        }
                    }
                }
            });
        }
    }

    void OnEnable()
    {
        StartCoroutine(InitToggleBtn((int)m_firstShowPage));
        // The nickname is refreshed on every enable.
        m_userNameTxt.text = Global.s_epgUserLoginData.nickname;
    }

    void Update()
    {
    }

    /// <summary>
    /// 初始化按钮（防止出问题）
    /// </summary>
    private IEnumerator InitToggleBtn(int index)
    {
        // The wait lets Start add the listeners on the first enable before isOn is changed.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < m_leftToggleItem.Length; i++)
        {
            if (i == index)
            {
                m_leftToggleItem[i].isOn = true;
            }
            else
            {
                m_leftToggleItem[i].isOn = false;
            }
        }
        // The objects are set directly as well, because a toggle that is already on raises no
        // onValueChanged when set to true again.
        for (int i = 0; i < m_leftSwitchObj.Length; i++)
        {
            if (i == index)
            {
                m_leftSwitchObj[i].SetActive(true);
            }
            else
            {
                m_leftSwitchObj[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置界面显示的state状态
    /// </summary>
    /// <param name="state">要显示的状态</param>
    public void SetFirstShowState(PageEnum state)
    {
        // The state is only read in OnEnable, so it must be set before the panel is activated.
        m_firstShowPage = state;
    }
}
