/*
 * Shows the signed-in user's nickname and gender and opens the edit panel. Each enable re-reads
 * the global login data, so values saved by the edit panel appear on return. It also re-enables
 * the top and left navigation toggles and the close button, which EditBtnClick disables during
 * editing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIUserInfo : MonoBehaviour
{
    public TextMeshProUGUI m_userNameTxt;
    public TextMeshProUGUI m_userSexTxt;
    public Button m_editBtn;
    public ToggleGroup m_topToggleGroup;
    public ToggleGroup m_leftToggleGroup;
    public GameObject m_uiUserInfoEditObj;
    public GameObject m_closeBtnObj;

    private Toggle[] m_topToggleItem;
    private Toggle[] m_leftToggleItem;

    void Awake()
    {
        m_topToggleItem = m_topToggleGroup.GetComponentsInChildren<Toggle>();
        m_leftToggleItem = m_leftToggleGroup.GetComponentsInChildren<Toggle>();
    }

    void SetToggleInteractable(Toggle [] toggle,bool flg)
    {
        for (int i = 0; i < toggle.Length; i++)
        {
            toggle[i].interactable= flg;
        }
    }

    private void Start()
    {
        m_editBtn.onClick.AddListener(EditBtnClick);
    }

    void OnEnable()
    {
        SetToggleInteractable(m_topToggleItem, true);
        SetToggleInteractable(m_leftToggleItem, true);

        // Gender codes 1, 0 and -1 map to male, female and prefer-not-to-say; any other code
        // leaves the previous text in place.
        if (Global.s_epgUserLoginData.gender == 1)
        {
            m_userSexTxt.text  = "男";
        }
        else if (Global.s_epgUserLoginData.gender == 0)
        {
            m_userSexTxt.text = "女";
        }
        else if (Global.s_epgUserLoginData.gender == -1)
        {
            m_userSexTxt.text = "不方便透露";
        }

        m_userNameTxt.text = Global.s_epgUserLoginData.nickname;

        if (m_closeBtnObj)
        {
            m_closeBtnObj.gameObject.SetActive(true);
        }
    }

    private void EditBtnClick()
    {
        // Locks navigation while the edit panel is open; OnEnable unlocks it when this panel is
        // shown again.
        SetToggleInteractable(m_topToggleItem, false);
        SetToggleInteractable(m_leftToggleItem, false);

        this.gameObject.SetActive(false);
        m_uiUserInfoEditObj.SetActive(true);
        if (m_closeBtnObj)
        {
            m_closeBtnObj.gameObject.SetActive(false);
        }
    }
}
