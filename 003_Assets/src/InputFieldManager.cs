/*
 * Opens the device touch-screen keyboard when the InputField on this object is clicked outside VR
 * mode, and copies the typed text back into the field every frame. Start finds or adds a
 * PointEvents component and subscribes OnInputClick to its click event. The click handler opens
 * the keyboard and picks a length cap from the object's name. Update trims the text to that cap,
 * mirrors it into the field, and releases the keyboard once it closes.
 */
using UnityEngine;
using VRKeyboard.Utils;
using UnityEngine.UI;

public class InputFieldManager : MonoBehaviour {

    public GameObject keyboardObj;
    KeyboardManager keyboardManager;

    TouchScreenKeyboard keyboard;
    int maxlength;
    InputField thisInputObj;
    void Start () {

        thisInputObj = this.GetComponent<InputField>();

        PointEvents events = GetComponent<PointEvents>();
        if (events == null)
        {
           events = this.gameObject.AddComponent<PointEvents>();
        }
        events.OnClickedEvent += OnInputClick;
    }

    void OnInputClick(GameObject obj)
    {
        if (this.gameObject == obj)
        {
            if (thisInputObj == null)
            {
                thisInputObj = obj.GetComponent<InputField>();
            }
            // In VR mode the handler returns before any keyboard is opened.
            if (MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode) { return; } 
            if (keyboardObj != null)
            {
                keyboardManager = keyboardObj.GetComponent<KeyboardManager>();
            }
           
            string initialText = "";

            initialText = string.IsNullOrEmpty(thisInputObj.text) ? "" : thisInputObj.text;

            // Fields whose name contains "Password" open the keyboard empty instead of showing
            // their current text.
            if (obj.name.Contains("Password"))
            {
                initialText = "";
            }

            keyboard = TouchScreenKeyboard.Open(initialText, TouchScreenKeyboardType.Social);
            // Caps are 17 for names containing "Password", 12 for "Name", otherwise 30; "Password"
            // is tested first, so "PasswordName" gets 17.
            maxlength = 30;
            if (obj.name.Contains("Password"))
            {
                maxlength = 17;
            }
            else if (obj.name.Contains("Name"))
            {
                maxlength = 12;     
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (keyboard != null)
        {
            //限制输入字符数量
            if (keyboard.text.Length >= maxlength)
            {
                // Remove(maxlength - 1) keeps maxlength - 1 characters: with a cap of 12, typing a
                // 12th character trims the text back to 11.
                keyboard.text = keyboard.text.Remove(maxlength - 1);
            }

            if (thisInputObj)
            {
                thisInputObj.text = keyboard.text;
            }

            switch (keyboard.status)
            {
                case TouchScreenKeyboard.Status.Visible:
                    break;
                case TouchScreenKeyboard.Status.Done:
                    // Clearing the reference stops Update from copying text until the next click
                    // opens a new keyboard.
                    keyboard = null;
                    Debug.Log(" 键盘  按了  确定键");
                    break;
                case TouchScreenKeyboard.Status.Canceled:
                    Debug.Log("键盘  按了  取消");
                    keyboard = null;
                    break;
                case TouchScreenKeyboard.Status.LostFocus:
                    keyboard = null;
                    Debug.Log(" 按了  空白地方");
                    break;
                default:
                    break;
            }

        }
    }


}
