/*
 * Edits the signed-in user's nickname and gender, drives an on-screen keyboard for VR input, and
 * submits the changes. On enable, the name field is filled from the global login data and the
 * gender toggles are set after a short delay. It also subscribes to the save result and the back
 * button, and on disable it unsubscribes and destroys the keyboard. Clicking an input field opens
 * or reuses the keyboard, and the keyboard's text is copied into that field every frame. Save
 * checks the name length, maps the selected toggle to a gender code and sends a request, and only
 * the success callback commits the values globally and returns to the info panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PriteTo.StanderMobile.Interface;
using System.Collections;
using TMPro;

public class UIUesrInfoEdit : MonoBehaviour
{
    public UnityEngine.UI.Text m_userNameTxt;
    public UnityEngine.UI.ToggleGroup m_sexToggleGroup;
    public UnityEngine.UI.Button[] m_bottomBtn;
    public UnityEngine.UI.InputField[] m_inputField;
    public TextMeshProUGUI m_tipsTxt;
    public Transform m_keyboardParentTran;
    public GameObject m_uiUserInfoObj;
    public TextMeshProUGUI m_leftUserNameTxt;

    /// <summary>
    /// Filled in Awake from the toggle group's children. The code indexes entries 0 to 2, so the
    /// group needs at least three toggles, ordered for gender codes 1, 0 and -1.
    /// </summary>
    private Toggle[] m_sexToggleItem;
    private MyKeyBoardMgr m_keyboardMgr;
    /// <summary>
    /// Pending values sent with the save request; they are written to the global data only when the
    /// callback reports success.
    /// </summary>
    private int m_editGender = -1;
    private string m_editNickname = string.Empty;
    private InputField m_currentInputField;

    void Awake()
    {
        m_sexToggleItem = m_sexToggleGroup.GetComponentsInChildren<Toggle>();
    }

    void Start()
    {
        m_bottomBtn[0].onClick.AddListener(SeveBtnClick);
        m_bottomBtn[1].onClick.AddListener(CancleBtnClick);

        for (int i = 0; i < m_inputField.Length; i++)
        {
            BindUIEvent(EventTypeEnum.OnSelect, CallKeyboard, m_inputField[i].gameObject.transform); //点击打开键盘
        }

    }

    private void Update()
    {
        // Copies the keyboard's display string into the field that was last clicked, every frame,
        // so keyboard typing shows at once.
        if (m_currentInputField != null&& m_keyboardMgr != null)
            m_currentInputField.text = m_keyboardMgr.Dispalystr;
    }

    void OnEnable()
    {
        StartCoroutine("InitSexToggleBtn");

        HttpInterface.UserSetInfoDlgt += UserSetInfoCallBack;

        m_userNameTxt.gameObject.GetComponentInParent<InputField>().text = Global.s_epgUserLoginData.nickname;

        m_tipsTxt.gameObject.SetActive(false);

        // While this panel is enabled, the back button acts like Cancel.
        SDKGlobalManager.Instance.BackSingleClickEvent += CancleBtnClick;
    }


    /// <summary>
    /// Waits 0.1 seconds, then turns on exactly one toggle for gender 1, 0 or -1; any other gender
    /// value leaves the toggles as they were.
    /// </summary>
    IEnumerator InitSexToggleBtn()
    {
        //等性别加载出来在修改按钮状态
        yield return new WaitForSeconds(0.1f);
        if (Global.s_epgUserLoginData.gender == 1)
        {
            m_sexToggleItem[0].isOn = true;
            m_sexToggleItem[1].isOn = false;
            m_sexToggleItem[2].isOn = false;
        }
        else if (Global.s_epgUserLoginData.gender == 0)
        {
            m_sexToggleItem[0].isOn = false;
            m_sexToggleItem[1].isOn = true;
            m_sexToggleItem[2].isOn = false;
        }
        else if (Global.s_epgUserLoginData.gender == -1)
        {
            m_sexToggleItem[0].isOn = false;
            m_sexToggleItem[1].isOn = false;
            m_sexToggleItem[2].isOn = true;
        }
    }

    void OnDisable()
    {
        HttpInterface.UserSetInfoDlgt -= UserSetInfoCallBack;
        SDKGlobalManager.Instance.BackSingleClickEvent -= CancleBtnClick;

        if (m_keyboardMgr != null)
        {
            // Destroying the keyboard makes the next field click create a fresh one, because
            // Unity's null comparison treats the destroyed reference as null.
            Destroy(m_keyboardMgr.gameObject);
        }
    }

    /// <summary>
    /// On success, commits the pending nickname and gender to the global login data and the
    /// left-side name label, shows a message and swaps back to the info panel. On failure, it only
    /// shows a message and leaves the editor open.
    /// </summary>
    private void UserSetInfoCallBack(bool flg)
    {
        if(flg)
        {
            Global.s_epgUserLoginData.nickname = m_editNickname;
            Global.s_epgUserLoginData.gender = m_editGender;

            m_leftUserNameTxt.text = m_editNickname;

            MessageBox.Instance.ShowNoBtnBox("修改个人信息成功！",Color.white,3);
            this.gameObject.SetActive(false);
            m_uiUserInfoObj.SetActive(true);
        }
        else
        {
            MessageBox.Instance.ShowNoBtnBox("修改个人信息失败！", Color.white, 3);
        }

        
    }

    private void SeveBtnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }

        // Only the length is checked: an empty name or one longer than 12 characters shows the tip
        // and returns without sending.
        if (m_userNameTxt.text.Length < 1 || m_userNameTxt.text.Length > 12)
        {
            m_tipsTxt.text = "请输入1-12位字母/数字组合昵称";
            m_tipsTxt.gameObject.SetActive(true);
            return;
        }

        // Maps toggle index to gender code: 0 gives 1, 1 gives 0, any later index gives -1. If
        // several toggles are on, the last wins; if none is on, m_editGender keeps its previous
        // value, which is -1 on first use.
        for (int i = 0; i < m_sexToggleItem.Length; i++)
        {
            if (m_sexToggleItem[i].isOn)
            {
                if (i == 0)
                {
                    m_editGender = 1;
                }
                else if (i == 1)
                {
                    m_editGender = 0;
                }
                else
                {
                    m_editGender = -1;
                }
            }
        }

        m_editNickname = m_userNameTxt.text;

        // The third argument is passed empty; the result arrives through UserSetInfoCallBack.
        MonoSingleton<HttpInterfaceDataManager>.Instance.UserSetInfoReady(m_editNickname, m_editGender, string.Empty);
    }

    private void CancleBtnClick()
    {
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
        }
        // Hides the keyboard without destroying it, then returns to the info panel and drops the
        // unsaved edits.
        this.gameObject.SetActive(false);
        m_uiUserInfoObj.SetActive(true);
    }

    #region VR输入相关 
    /// <summary>
    /// vr场景中绑定该物体的事件
    /// </summary>
    private enum EventTypeEnum
    {
        OnSelect,
        Deselect
    }

    /// <summary>
    /// 自定义事件类
    /// </summary>
    public class PointEvents : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Receives the host GameObject on each pointer click, so one handler such as CallKeyboard
        /// can tell which input field was clicked.
        /// </summary>
        public System.Action<GameObject> OnClickedEvent;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClickedEvent != null)
            {
                OnClickedEvent(gameObject);
            }
        }
    }


    /// <summary>
    /// 绑定事件
    /// 适用于vr场景 和 安卓设备(屏幕按键显示)
    /// </summary>
    private void BindUIEvent(EventTypeEnum type, System.Action<GameObject> uiEvent, Transform trans)
    {
        // Reuses an existing PointEvents component or adds one, then appends the handler; calling
        // this twice for the same object registers the handler twice.
        PointEvents trigger = trans.GetComponent<PointEvents>();
        if (!trigger)
        {
            Debug.LogWarningFormat("组件未添加EventTrigger，已为其添加，请注意");
            trigger = trans.gameObject.AddComponent<PointEvents>();
        }
        trigger.OnClickedEvent+= uiEvent;
    }


    private void CallKeyboard(GameObject arg0)
    {
        // An existing keyboard is deactivated and then reactivated, which runs its OnDisable and
        // OnEnable again before it is set up for the new field.
        if (m_keyboardMgr != null)
        {
            m_keyboardMgr.gameObject.SetActive(false);
            m_keyboardMgr.gameObject.SetActive(true);
        }

        else
        {
            // On first use, loads the prefab from Resources, parents it under the keyboard anchor,
            // scales it by 3 and tilts it 8 degrees about X.
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/MyKeyboard"));
            if (obj != null)
            {
                obj.transform.parent = m_keyboardParentTran;
                obj.transform.localScale = Vector3.one * 3;
                obj.transform.localEulerAngles = new Vector3(8, 0, 0);
                obj.SetActive(true);
                m_keyboardMgr = obj.GetComponent<MyKeyBoardMgr>();
            }
        }

        // Each open clears the keyboard input and moves it to local position (0, -678, -50) under
        // the anchor.
        m_keyboardMgr.InputText = string.Empty;
        Vector3 pos = new Vector3(0, -678, -50);
        m_keyboardMgr.gameObject.transform.localPosition = pos;

        m_currentInputField = arg0.GetComponent<InputField>();
        // Seeds the keyboard with the clicked field's current text, so editing continues from it.
        m_keyboardMgr.Init(false, m_currentInputField.text);
        // Subscribing only while the delegate is empty stops repeated opens from adding the same
        // handler again.
        if (m_keyboardMgr.MyKeyBoardDisableMgr==null)
        {
            m_keyboardMgr.MyKeyBoardDisableMgr += KeyBoardDiableMgr;
        }
       
        m_tipsTxt.gameObject.SetActive(false);            
    }

    /// <summary>
    /// Writes the string passed through the keyboard's MyKeyBoardDisableMgr delegate into the field
    /// that was last clicked.
    /// </summary>
    private void KeyBoardDiableMgr(string inputStr)
    {
        m_currentInputField.text = inputStr;          
    }

    #endregion
}
