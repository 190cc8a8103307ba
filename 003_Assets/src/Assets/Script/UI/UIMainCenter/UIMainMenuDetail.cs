/*
 * Controls which view the main menu shows. ShowMainMenu, ShowMorePanel and ShowNoticeDetial each
 * keep m_mainMenuObj active and make exactly one of the menu, more and notice panels visible.
 * SetMenuOut returns to the menu panel and activates the menu content whose index equals the
 * MenuName value. It also raises a one-shot flag that IsSwitchMenu reads and clears. While this
 * component is enabled, the more panel's back delegate leads to ShowMainMenu.
 */
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  UIMainMenuDetail 主UI菜单子UI管理
///  <para>描述：主UI菜单子UI管理</para>
/// </summary>
public class UIMainMenuDetail : MonoBehaviour
{
    /// <summary>
    /// menu界面
    /// </summary>
    public GameObject m_mainMenuObj;
    /// <summary>
    /// Menu面板
    /// </summary>
    public GameObject m_menuPanelObj;
    /// <summary>
    /// more界面
    /// </summary>
    public GameObject m_morePanelObj;
    /// <summary>
    /// 公告界面
    /// </summary>
    public GameObject m_noticeDetialObj;
    /// <summary>
    /// 存放菜单引用
    /// </summary>
    public GameObject[] m_menuUIObj;


    /// <summary>
    /// 是否通过菜单切换菜单内容
    /// </summary>
    private bool m_isSwitchMenu;

    /// <summary>
    /// The handler is added on enable and removed on disable, so repeated enable and disable cycles
    /// do not stack ShowMainMenu handlers. A more panel without a UIMorePanel is skipped.
    /// </summary>
    private void OnEnable()
    {
        UIMorePanel morePanel = m_morePanelObj.GetComponentInChildren<UIMorePanel>();
        if (morePanel != null)
            morePanel.BackBtnClickMgrDlgt += this.ShowMainMenu;
    }


    private void OnDisable()
    {

        UIMorePanel morePanel = m_morePanelObj.GetComponentInChildren<UIMorePanel>();
        if (morePanel != null)
            morePanel.BackBtnClickMgrDlgt -= this.ShowMainMenu;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 菜单数据装配
    /// </summary>
    /// <param name="name"></param>
    public void SetMenuOut(MenuName name)
    {
        Debug.Log(name);
        ShowMainMenu();

        // Only the entry at (int)name is activated. For example, MenuName value 2 shows
        // m_menuUIObj[2] and hides the rest, while a value outside the array hides every entry and
        // leaves the flag unset.
        for (int i = 0; i < m_menuUIObj.Length; i++)
        {
            if (i == (int)name)
            {
                m_isSwitchMenu = true;
                m_menuUIObj[i].SetActive(true);
            }
            else
            {
                m_menuUIObj[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 展示主菜单
    /// </summary>
    public void ShowMainMenu()
    {
        m_mainMenuObj.SetActive(true);
        m_menuPanelObj.SetActive(true);
        m_morePanelObj.SetActive(false);
        m_noticeDetialObj.SetActive(false);
    }

    /// <summary>
    /// 展示二级菜单
    /// </summary>
    public void ShowMorePanel()
    {
        m_mainMenuObj.SetActive(true);
        m_menuPanelObj.SetActive(false);
        m_morePanelObj.SetActive(true);
        m_noticeDetialObj.SetActive(false);
    }

    /// <summary>
    /// 展示公告详情
    /// </summary>
    public void ShowNoticeDetial()
    {
        m_mainMenuObj.SetActive(true);
        m_menuPanelObj.SetActive(false);
        m_morePanelObj.SetActive(false);
        m_noticeDetialObj.SetActive(true);
    }

    /// <summary>
    /// 判断是否有菜单切换
    /// </summary>
    /// <returns>是否切换</returns>
    public bool IsSwitchMenu()
    {
        // Read-and-clear: the first call after a switch returns true, and later calls return false
        // until the next SetMenuOut.
        if (m_isSwitchMenu)
        {
            m_isSwitchMenu = false;
            return true;

        }
        return false;

    }
}
