/*
 * Provides text entry through one of two keyboards: an in-world keyboard prefab when the SDK
 * reports VR mode, or the platform TouchScreenKeyboard otherwise. Each frame, Update copies the
 * active keyboard's text into a real input string and a display string. In password mode the
 * display string is masked with asterisks, and a blinking cursor character is appended in both
 * modes. The owner calls Init, reads InputStr and Dispalystr while the object is active, and gets
 * the final display string through MyKeyBoardDisableMgr when the object is disabled. The object
 * deactivates itself once the chosen keyboard closes.
 */
using System.Collections.Generic;
using UnityEngine;
using VRKeyboard.Utils;

public class MyKeyBoardMgr : MonoBehaviour
{
    private KeyboardManager m_keyboardManager;
    /// <summary>
    /// Half-period of the cursor blink in seconds; Update flips m_cursorOutBol each time
    /// m_cursorTime reaches it.
    /// </summary>
    private float m_cursorDuration = 1f;
    private float m_cursorTime;
    private bool m_cursorOutBol;
    /// <summary>
    /// In password mode m_inputStr holds the real characters while the keyboard shows only
    /// asterisks.
    /// </summary>
    private bool m_isPwdInput = false;
    private string m_inputStr = string.Empty;
    private string m_displayStr = string.Empty;
    private TouchScreenKeyboard m_androidKeyboard;
    /// <summary>
    /// Length limit applied to the touch keyboard text in Update; the MaxInputLength setter also
    /// passes it to the VR keyboard.
    /// </summary>
    private int m_maxInputLength = 30;

    [HideInInspector]
    public MyKeyBoardDisableMgrDelegate MyKeyBoardDisableMgr;
    public delegate void MyKeyBoardDisableMgrDelegate(string str);
    private void Start()
    {

    }

    private void OnEnable()
    {
        // In VR mode the prefab is loaded once, parented under this object and reactivated on
        // later enables; outside VR any existing VR keyboard is hidden.
        if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            if (m_keyboardManager == null)
            {
                var tmpGO = Instantiate(Resources.Load("Prefabs/Keyboard")) as GameObject;
                tmpGO.transform.parent = gameObject.transform;
                tmpGO.transform.localScale = Vector3.one;
                tmpGO.transform.localPosition = Vector3.zero;
                m_keyboardManager = tmpGO.GetComponent<KeyboardManager>();
            }
            else
            {
                m_keyboardManager.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_keyboardManager != null)
            {
                m_keyboardManager.gameObject.SetActive(false);
            }
        }
        if (!MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            // Each enable outside VR opens a new touch keyboard, which Update and
            // AndroidKeyboardUpdate poll until it closes.
            m_androidKeyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.EmailAddress);
            if (m_androidKeyboard == null)
            {
                Debug.Log("Open Android Keyboard Fail!");
            }
            else
            {
                Debug.Log("Open Android Keyboard Success!");
            }
        }
    }

    void Update()
    {
        m_cursorTime += Time.deltaTime;
        if (m_cursorTime >= m_cursorDuration)
        {
            // Subtracting instead of zeroing keeps leftover time, so a long frame does not shift
            // the blink phase.
            m_cursorTime -= m_cursorDuration;
            m_cursorOutBol = !m_cursorOutBol;
        }
        if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            if (m_isPwdInput)
            {
                // The field shows asterisks, so only its length compared with m_inputStr matters.
                // New characters past the known length are appended to the real string, and a
                // shorter field truncates it. Example: m_inputStr "ab" and field "**c" gives
                // "abc", and the field is rewritten to "***".
                if (m_keyboardManager.inputText.text.Length > m_inputStr.Length)
                {
                    m_inputStr += m_keyboardManager.inputText.text.Substring(m_inputStr.Length, m_keyboardManager.inputText.text.Length - m_inputStr.Length);
                }
                else if (m_keyboardManager.inputText.text.Length < m_inputStr.Length)
                {
                    m_inputStr = m_inputStr.Substring(0, m_keyboardManager.inputText.text.Length);
                }
                m_keyboardManager.inputText.text = string.Empty;
                // Rebuilds the mask so the field again holds one asterisk per real character.
                for (int i = 0; i < m_inputStr.Length; i++)
                {
                    m_keyboardManager.inputText.text += "*";
                }
                m_displayStr = m_keyboardManager.inputText.text;
            }
            else
            {
                m_inputStr = m_keyboardManager.inputText.text;
                m_displayStr = m_keyboardManager.inputText.text;
            }
        }
        else
        {
            // Trims the text to m_maxInputLength + 1 characters; with the default of 30, anything
            // past 31 characters is dropped.
            if (m_androidKeyboard != null && m_androidKeyboard.text.Length > m_maxInputLength + 1)
            {
                m_androidKeyboard.text = m_androidKeyboard.text.Remove(m_maxInputLength + 1);
            }
            if (m_isPwdInput && m_androidKeyboard != null)
            {
                // Same append-or-truncate reconciliation as the VR branch, applied to the touch
                // keyboard text.
                if (m_androidKeyboard.text.Length > m_inputStr.Length)
                {
                    m_inputStr += m_androidKeyboard.text.Substring(m_inputStr.Length, m_androidKeyboard.text.Length - m_inputStr.Length);
                }
                else if (m_androidKeyboard.text.Length < m_inputStr.Length)
                {
                    m_inputStr = m_inputStr.Substring(0, m_androidKeyboard.text.Length);
                }
                string changeStr = string.Empty;
                for (int i = 0; i < m_inputStr.Length; i++)
                {
                    changeStr += "*";
                }
                m_androidKeyboard.text = changeStr;
                m_displayStr = m_androidKeyboard.text;
            }
            else
            {
                if (m_androidKeyboard != null)
                {
                    m_inputStr = m_androidKeyboard.text;
                    m_displayStr = m_androidKeyboard.text;
                }
            }
            // May null m_androidKeyboard when the keyboard closes; the check at the end of Update
            // then deactivates this object.
            AndroidKeyboardUpdate();
        }
        // The trailing cursor character makes Dispalystr one character longer than the text;
        // OnDisable and the caller's callback strip it.
        if (m_cursorOutBol)
        {
            m_displayStr += '|';
        }
        else
        {
            m_displayStr += ' ';
        }
        if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            // Closing either keyboard deactivates this object, which runs OnDisable and fires the
            // callback.
            if (m_keyboardManager.gameObject.activeSelf == false)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_androidKeyboard == null)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Activating first lets OnEnable create or open the keyboard before the fields are seeded,
    /// when the object was inactive. The cursor starts visible. In password mode the real string is
    /// seeded with str and the keyboard gets the same number of asterisks; otherwise str is shown
    /// directly.
    /// </summary>
    public void Init(bool isPwd, string str)
    {
        gameObject.SetActive(true);
        Debug.Log("**********" + str);
        m_cursorTime = 0;
        m_cursorOutBol = true;
        m_isPwdInput = isPwd;
        m_displayStr = string.Empty;
        if (m_isPwdInput)
        {
            if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
            {
                m_keyboardManager.inputText.text = string.Empty;
            }
            else if (m_androidKeyboard != null)
            {
                m_androidKeyboard.text = string.Empty;
            }
            m_inputStr = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                m_inputStr = str;
                for (int i = 0; i < str.Length; i++)
                {
                    if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
                    {
                        m_keyboardManager.inputText.text += "*";
                    }
                    else if (m_androidKeyboard != null)
                    {
                        m_androidKeyboard.text += "*";
                    }
                }
            }
        }
        else
        {
            if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
            {
                m_keyboardManager.inputText.text = str;
            }
            else if (m_androidKeyboard != null)
            {
                m_androidKeyboard.text = str;
            }
            m_inputStr = str;
        }
    }

    private void AndroidKeyboardUpdate()
    {
        if (m_androidKeyboard != null)
        {
            // Done, Canceled and LostFocus all drop the reference the same way; only Visible keeps
            // polling.
            switch (m_androidKeyboard.status)
            {
                case TouchScreenKeyboard.Status.Visible:
                    break;
                case TouchScreenKeyboard.Status.Done:
                    {
                        m_androidKeyboard = null;
                        Debug.Log(" 键盘  按了  确定键");
                        break;
                    }
                case TouchScreenKeyboard.Status.Canceled:
                    {
                        Debug.Log("键盘  按了  取消");
                        m_androidKeyboard = null;
                        break;
                    }
                case TouchScreenKeyboard.Status.LostFocus:
                    {
                        m_androidKeyboard = null;
                        Debug.Log(" 按了  空白地方");
                        break;
                    }
            }
        }
    }



    private void OnDisable()
    {
        // In password mode the display string is the mask plus the cursor character, so removing
        // the last character leaves only asterisks; otherwise the unmasked string is reported.
        if (m_isPwdInput)
        {
            m_displayStr = m_displayStr.Substring(0, m_displayStr.Length - 1);
        }
        else
        {
            m_displayStr = m_inputStr;
        }
        if (MyKeyBoardDisableMgr != null)
        {
            MyKeyBoardDisableMgr(m_displayStr);
        }
    }

    public void Clear()
    {
        // Acts on whichever keyboard matches the current mode; the next Update reconciles
        // m_inputStr with the result.
        if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            m_keyboardManager.Clear();
        }
        else
        {
            m_androidKeyboard.text = string.Empty;
        }
    }

    public void Backspace()
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
        {
            m_keyboardManager.Backspace();
        }
        else
        {
            // Removes the last character of the touch keyboard text and leaves empty text
            // unchanged.
            if (m_androidKeyboard.text.Length > 0)
            {
                m_androidKeyboard.text = m_androidKeyboard.text.Remove(m_androidKeyboard.text.Length - 1);
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// The entered text, unmasked even in password mode.
    /// </summary>
    public string InputStr
    {
        get
        {
            return m_inputStr;
        }
    }

    public int MaxInputLength
    {
        set
        {
            m_maxInputLength = value;
            if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
            {
                m_keyboardManager.maxInputLength = value;
            }
        }
    }

    /// <summary>
    /// Writes straight into the active keyboard's text without touching m_inputStr; Update
    /// reconciles the two on the next frame.
    /// </summary>
    public string InputText
    {
        set
        {
            if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode)
            {
                m_keyboardManager.inputText.text = value;
            }
            else
            {
                m_androidKeyboard.text = value;
            }
        }
    }

    /// <summary>
    /// Asterisks in password mode, otherwise the text, followed in both cases by the cursor
    /// character.
    /// </summary>
    public string Dispalystr
    {
        get
        {
            return m_displayStr;
        }
    }
}
