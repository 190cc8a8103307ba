/*
 * Switches between the my-package and golden VIP subpanels with a row of top tabs. Awake collects
 * the tab toggles, and Start makes each tab, when turned on, show the subpanel at its index and
 * hide the other. On enable, users without the required phone number flag see only the tip text.
 * Otherwise, the page chosen by SetFirstShowState is shown at once, and its tab is turned on 0.1 s
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;

/// <summary>
/// 订购管理界面组件
/// </summary>
public class UIPackage : MonoBehaviour
{
    /// <summary>
    /// 界面状态枚举
    /// </summary>
    public enum PageEnum
    {
        MyPackageGrp = 0,  //我的套餐
        GlodenVIPGrp    //黄金会员
    }

    //我的订购组
    public UIMyPackageGrp m_uiMyPackageGrp;
    //黄金会员组件界面
    public UIGoldenVIPGrp m_uiGoldenVIPGrp;
    //头部界面tab按钮切换功能
    public ToggleGroup m_topToggleGrp;
    //没有绑定运营商绑定
    public TextMeshProUGUI m_noGDPhoneNumTipsTxt;

    private Toggle[] m_topToggleItem;
    private PageEnum m_firstShowPage; //界面要区分显示的

    void Awake()
    {
        m_topToggleItem = m_topToggleGrp.GetComponentsInChildren<Toggle>();
    }

    void Start()
    {
        // The order must match the toggles and PageEnum: index 0 is my package and index 1 is
        // golden VIP.
        var firstObjs = new GameObject[] { m_uiMyPackageGrp.gameObject, m_uiGoldenVIPGrp.gameObject };
        for (int i = 0; i < m_topToggleItem.Length; i++)
        {
            var temp = i;
            m_topToggleItem[i].onValueChanged.AddListener((bool bol) =>
            {
                if (bol == true)
                {
                    for (int j = 0; j < m_topToggleItem.Length; j++)
                    {
                        if (j == temp)
                        {
                            firstObjs[j].SetActive(true);
                        }
                        else
                        {
                            firstObjs[j].SetActive(false);
                        }
                    }
                }
            });
        }
    }

    void OnEnable()
    {
        if (Global.s_isQUANEMEXPhoneNum == false)
        {
            m_noGDPhoneNumTipsTxt.gameObject.SetActive(true);
            m_uiGoldenVIPGrp.gameObject.SetActive(false);
            m_uiMyPackageGrp.gameObject.SetActive(false);
            m_topToggleGrp.gameObject.SetActive(false);
        }
        else
        {
            m_noGDPhoneNumTipsTxt.gameObject.SetActive(false);
            m_topToggleGrp.gameObject.SetActive(true);
            StartCoroutine(InitToggleBtn((int)m_firstShowPage));
            // Activating the subpanel directly covers the delay before the coroutine runs. It is
            // also needed when the chosen tab is already on, because setting isOn to the same
            // value raises no onValueChanged.
            if (m_firstShowPage == PageEnum.MyPackageGrp)
            {
                m_uiMyPackageGrp.gameObject.SetActive(true);
                m_uiGoldenVIPGrp.gameObject.SetActive(false);
            }
            else
            {
                m_uiMyPackageGrp.gameObject.SetActive(false);
                m_uiGoldenVIPGrp.gameObject.SetActive(true);
            }
        }
        
    }
    void Update()
    {
    }

    private IEnumerator InitToggleBtn(int index)
    {
        // On the first enable, OnEnable runs before Start, so the wait lets Start add the tab
        // listeners before isOn changes.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < m_topToggleItem.Length; i++)
        {
            if (i == index)
            {
                m_topToggleItem[i].isOn = true;
            }
            else
            {
                m_topToggleItem[i].isOn = false;
            }
        }
    }

    /// <summary>
    /// The state only takes effect on the next OnEnable, so it should be set before the panel is
    /// activated.
    /// </summary>
    public void SetFirstShowState(PageEnum state)
    {
        m_firstShowPage = state;
    }
}
