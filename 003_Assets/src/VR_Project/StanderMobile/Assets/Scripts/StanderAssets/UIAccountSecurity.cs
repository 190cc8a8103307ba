/*
 * Shows the signed-in user's ID with its middle masked on the account-security panel, and swaps
 * this panel for the password-editing panel when the edit button is pressed. The shared close
 * button is hidden during editing and shown again whenever this panel is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAccountSecurity : MonoBehaviour
{

    public TMPro.TextMeshProUGUI m_phoneNum;
    public Button m_editPswBtn;
    public GameObject m_editPswObj;
    public GameObject m_closeBtnObj;

    // Use this for initialization
    void Start()
    {
        m_editPswBtn.onClick.AddListener(EditPswBtnClick);
    }

    void OnEnable()
    {
        // Keeps the first three and characters 7–10 and masks characters 3–6, so the ID needs at
        // least 11 characters; for example, "12345678901" becomes "123****8901".
        m_phoneNum.text = Global.s_currentCvrUserID.Substring(0, 3) + "****" + Global.s_currentCvrUserID.Substring(7, 4);
        m_closeBtnObj.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {

    }

    void EditPswBtnClick()
    {
        gameObject.SetActive(false);
        m_editPswObj.SetActive(true);
        m_closeBtnObj.SetActive(false);
    }

}
