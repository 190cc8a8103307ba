/*
 * Tabbed personal center view: each top tab, when turned on, shows the object at its own index in
 * m_personalTopSwitchObj and hides the others. Every time the view is enabled, the password edit
 * panel is hidden. Then, 0.1 s later, the first tab and the first object are selected, whatever
 * tab was open before.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人中心界面
/// </summary>
public class UIPersonal : MonoBehaviour
{
    //个人用户信息界面
    public UIUserInfo m_uiUserInfo;
    //账户安全界面
    public UIAccountSecurity m_uiAccountSecurity;
    //密码修改
    public UIAccountPswEdit m_uiAccountPswEdit;

    //头部切换的Toogle生成组
    public ToggleGroup m_personalTopToggleGrp;
    //头部切换的object组
    public GameObject[] m_personalTopSwitchObj;

    private Toggle[] m_personalTopToggleItem;
    void Awake()
    {
        m_personalTopToggleItem = m_personalTopToggleGrp.GetComponentsInChildren<Toggle>();
    }

    void Start()
    {
        for (int i = 0; i < m_personalTopToggleItem.Length; i++)
        {
            var temp = i;
            // The index copied into temp is what each listener compares against, so tab i maps to
            // object i.
            m_personalTopToggleItem[i].onValueChanged.AddListener((bool bol) =>
            {
                if (bol == true)
                {
                    for (int j = 0; j < m_personalTopToggleItem.Length; j++)
                    {
                        if (j == temp)
                        {
                            this.m_personalTopSwitchObj[j].SetActive(true);
                        }
                        else
                        {
                            this.m_personalTopSwitchObj[j].SetActive(false);
                        }
                    }
                }
            });
        }
    }

    private void OnEnable()
    {
        // Started by name, so it can also be stopped by that name.
        StartCoroutine("InitToggleBtn");
        m_uiAccountPswEdit.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 初始化按钮（防止出问题）
    /// </summary>
    private IEnumerator InitToggleBtn()
    {
        // The wait lets Start register the tab listeners on the first enable before isOn is
        // changed.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < m_personalTopToggleItem.Length; i++)
        {
            if (i == 0)
            {
                m_personalTopToggleItem[i].isOn = true;
            }
            else
            {
                m_personalTopToggleItem[i].isOn = false;
            }
        }
        // The objects are set directly, because when tab 0 is already on, setting isOn to true
        // raises no onValueChanged and the listener would not refresh them.
        for (int i = 0; i < m_personalTopSwitchObj.Length; i++)
        {
            if (i == 0)
            {
                m_personalTopSwitchObj[i].SetActive(true);
            }
            else
            {
                m_personalTopSwitchObj[i].SetActive(false);
            }
        }
    }
}
