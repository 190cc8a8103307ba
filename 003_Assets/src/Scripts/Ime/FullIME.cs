/*
 * Provides an on-screen keyboard that appends letters and digits to whichever InputField is
 * currently bound, then notifies subscribers. Awake finds every key's Button and label Text by
 * fixed child paths, wires the click handlers and attaches hover audio to each key. Letter keys
 * type whatever their label shows at click time, so the caps toggle changes the typed case just by
 * relabelling them. onInputFieldChanged binds the target field, runs the registered field-change
 * callbacks and shows or hides the keyboard; the key handlers need that bound field. Confirm,
 * change and clear events let other code react to edits without polling the field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ime
{
    public class FullIME : MonoBehaviour
    {
        /// <summary>
        /// Callback that receives the newly bound field each time onInputFieldChanged runs; the
        /// field may be null, which is the case that hides the keyboard.
        /// </summary>
        public delegate void FullIMEInputFieldChangedCallback(InputField inputField);

        /// <summary>
        /// Parameterless notification used for the change and clear events.
        /// </summary>
        public delegate void InputAction();

        /// <summary>
        /// Confirm handler signature; it receives the bound field so the handler can read the final
        /// text.
        /// </summary>
        public delegate void InputActionWithField(InputField field);

        /// <summary>
        /// Target field for every key handler, which reads and writes its text; only
        /// onInputFieldChanged assigns it.
        /// </summary>
        private InputField InputFieldObj;
        /// <summary>
        /// Caps state. OnEnable resets it to false and the caps key flips it; it drives the key
        /// labels and therefore the case of typed letters.
        /// </summary>
        private bool _isCap;
        /// <summary>
        /// Key buttons, each found in Awake at the path "BoxX/BtnX" under this object; if a child
        /// is missing, Find returns null and the GetComponent call throws.
        /// </summary>
        private Button btnA;
        private Button btnB;
        private Button btnC;
        private Button btnD;
        private Button btnE;
        private Button btnF;
        private Button btnG;
        private Button btnH;
        private Button btnI;
        private Button btnJ;
        private Button btnK;
        private Button btnL;
        private Button btnM;
        private Button btnN;
        private Button btnO;
        private Button btnP;
        private Button btnQ;
        private Button btnR;
        private Button btnS;
        private Button btnT;
        private Button btnU;
        private Button btnV;
        private Button btnW;
        private Button btnX;
        private Button btnY;
        private Button btnZ;
        private Button btn1;
        private Button btn2;
        private Button btn3;
        private Button btn4;
        private Button btn5;
        private Button btn6;
        private Button btn7;
        private Button btn8;
        private Button btn9;
        private Button btn0;
        private Button btnDelete;
        private Button btnConfirm;
        private Button btnUp;
        /// <summary>
        /// Letter labels. Each label's text is both what the key shows and the exact string that
        /// key appends.
        /// </summary>
        private Text charA;
        private Text charB;
        private Text charC;
        private Text charD;
        private Text charE;
        private Text charF;
        private Text charG;
        private Text charH;
        private Text charI;
        private Text charJ;
        private Text charK;
        private Text charL;
        private Text charM;
        private Text charN;
        private Text charO;
        private Text charP;
        private Text charQ;
        private Text charR;
        private Text charS;
        private Text charT;
        private Text charU;
        private Text charV;
        private Text charW;
        private Text charX;
        private Text charY;
        private Text charZ;

        /// <summary>
        /// 大小写切换按钮，选中后的Image.
        /// </summary>
        private Sprite capSelectSprite;

        /// <summary>
        /// 大小写切换按钮，未选中后的Image.
        /// </summary>
        private Sprite capNotSelectSprite;

        /// <summary>
        /// Image on the caps key; SwitchUpLowCase swaps it between the selected and unselected
        /// sprites.
        /// </summary>
        private Image upBtnImage;

        /// <summary>
        /// Field-change callbacks, run in registration order; a callback added twice runs twice.
        /// </summary>
        private List<FullIMEInputFieldChangedCallback> inputFieldChangedCallbacks = new List<FullIMEInputFieldChangedCallback>();

        /// <summary>
        /// Raised by the confirm key with the bound field.
        /// </summary>
        private event InputActionWithField _ConfirmActions;

        /// <summary>
        /// Raised when the field becomes empty, either from delete or from OnClearClick.
        /// </summary>
        private event InputAction _ClearActions;

        /// <summary>
        /// Raised after each appended character and after each successful delete.
        /// </summary>
        private event InputAction _ChangeActions;

        /// <summary>
        /// Unity calls Awake before the first OnEnable, so every label and sprite used by
        /// SwitchUpLowCase is assigned here before OnEnable relabels the keys.
        /// </summary>
        private void Awake()
        {
            //大小写切换按钮
            capSelectSprite = Resources.Load("1.3.0/Image/com_img_jianpan_daxie_sel@2x", typeof(Sprite)) as Sprite;
            capNotSelectSprite = Resources.Load("1.3.0/Image/com_img_jianpan_daxie_nor@2x", typeof(Sprite)) as Sprite;

            // Letter, digit and control keys follow one naming pattern, so a renamed child in the
            // prefab breaks lookup at this point.
            btnA = transform.Find("BoxA/BtnA").GetComponent<Button>();
            btnB = transform.Find("BoxB/BtnB").GetComponent<Button>();
            btnC = transform.Find("BoxC/BtnC").GetComponent<Button>();
            btnD = transform.Find("BoxD/BtnD").GetComponent<Button>();
            btnE = transform.Find("BoxE/BtnE").GetComponent<Button>();
            btnF = transform.Find("BoxF/BtnF").GetComponent<Button>();
            btnG = transform.Find("BoxG/BtnG").GetComponent<Button>();
            btnH = transform.Find("BoxH/BtnH").GetComponent<Button>();
            btnI = transform.Find("BoxI/BtnI").GetComponent<Button>();
            btnJ = transform.Find("BoxJ/BtnJ").GetComponent<Button>();
            btnK = transform.Find("BoxK/BtnK").GetComponent<Button>();
            btnL = transform.Find("BoxL/BtnL").GetComponent<Button>();
            btnM = transform.Find("BoxM/BtnM").GetComponent<Button>();
            btnN = transform.Find("BoxN/BtnN").GetComponent<Button>();
            btnO = transform.Find("BoxO/BtnO").GetComponent<Button>();
            btnP = transform.Find("BoxP/BtnP").GetComponent<Button>();
            btnQ = transform.Find("BoxQ/BtnQ").GetComponent<Button>();
            btnR = transform.Find("BoxR/BtnR").GetComponent<Button>();
            btnS = transform.Find("BoxS/BtnS").GetComponent<Button>();
            btnT = transform.Find("BoxT/BtnT").GetComponent<Button>();
            btnU = transform.Find("BoxU/BtnU").GetComponent<Button>();
            btnV = transform.Find("BoxV/BtnV").GetComponent<Button>();
            btnW = transform.Find("BoxW/BtnW").GetComponent<Button>();
            btnX = transform.Find("BoxX/BtnX").GetComponent<Button>();
            btnY = transform.Find("BoxY/BtnY").GetComponent<Button>();
            btnZ = transform.Find("BoxZ/BtnZ").GetComponent<Button>();

            btn1 = transform.Find("Box1/Btn1").GetComponent<Button>();
            btn2 = transform.Find("Box2/Btn2").GetComponent<Button>();
            btn3 = transform.Find("Box3/Btn3").GetComponent<Button>();
            btn4 = transform.Find("Box4/Btn4").GetComponent<Button>();
            btn5 = transform.Find("Box5/Btn5").GetComponent<Button>();
            btn6 = transform.Find("Box6/Btn6").GetComponent<Button>();
            btn7 = transform.Find("Box7/Btn7").GetComponent<Button>();
            btn8 = transform.Find("Box8/Btn8").GetComponent<Button>();
            btn9 = transform.Find("Box9/Btn9").GetComponent<Button>();
            btn0 = transform.Find("Box0/Btn0").GetComponent<Button>();
            btnDelete = transform.Find("BoxDelete/BtnDelete").GetComponent<Button>();
            btnConfirm = transform.Find("BoxConfirm/BtnConfirm").GetComponent<Button>();
            btnUp = transform.Find("BoxUp/BtnUp").GetComponent<Button>();
            // The caps indicator image is a child of the caps button, not of its box.
            upBtnImage = transform.Find("BoxUp/BtnUp/Image").GetComponent<Image>();

            // Runs before the label fields below are assigned; this works because the lambdas read
            // charA and the other label fields only when a key is clicked, not when they are
            // registered.
            setListener();

            SetAudio();


            // Each letter button must have a child named "Text" that holds its label.
            charA = btnA.transform.Find("Text").GetComponent<Text>();
            charB = btnB.transform.Find("Text").GetComponent<Text>();
            charC = btnC.transform.Find("Text").GetComponent<Text>();
            charD = btnD.transform.Find("Text").GetComponent<Text>();
            charE = btnE.transform.Find("Text").GetComponent<Text>();
            charF = btnF.transform.Find("Text").GetComponent<Text>();
            charG = btnG.transform.Find("Text").GetComponent<Text>();
            charH = btnH.transform.Find("Text").GetComponent<Text>();
            charI = btnI.transform.Find("Text").GetComponent<Text>();
            charJ = btnJ.transform.Find("Text").GetComponent<Text>();
            charK = btnK.transform.Find("Text").GetComponent<Text>();
            charL = btnL.transform.Find("Text").GetComponent<Text>();
            charM = btnM.transform.Find("Text").GetComponent<Text>();
            charN = btnN.transform.Find("Text").GetComponent<Text>();
            charO = btnO.transform.Find("Text").GetComponent<Text>();
            charP = btnP.transform.Find("Text").GetComponent<Text>();
            charQ = btnQ.transform.Find("Text").GetComponent<Text>();
            charR = btnR.transform.Find("Text").GetComponent<Text>();
            charS = btnS.transform.Find("Text").GetComponent<Text>();
            charT = btnT.transform.Find("Text").GetComponent<Text>();
            charU = btnU.transform.Find("Text").GetComponent<Text>();
            charV = btnV.transform.Find("Text").GetComponent<Text>();
            charW = btnW.transform.Find("Text").GetComponent<Text>();
            charX = btnX.transform.Find("Text").GetComponent<Text>();
            charY = btnY.transform.Find("Text").GetComponent<Text>();
            charZ = btnZ.transform.Find("Text").GetComponent<Text>();
        }

        /// <summary>
        /// 按钮添加听声效果
        /// </summary>
        private void SetAudio()
        {
            AudioSourceCommon.AttachPointEnterAudio(btnA.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnB.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnC.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnD.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnE.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnF.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnG.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnH.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnI.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnJ.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnK.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnL.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnM.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnN.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnO.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnP.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnQ.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnR.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnS.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnT.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnU.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnV.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnW.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnX.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnY.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnZ.transform);

            AudioSourceCommon.AttachPointEnterAudio(btn1.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn2.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn3.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn4.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn5.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn6.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn7.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn8.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn9.transform);
            AudioSourceCommon.AttachPointEnterAudio(btn0.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnDelete.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnConfirm.transform);
            AudioSourceCommon.AttachPointEnterAudio(btnUp.transform);
            AudioSourceCommon.AttachPointEnterAudio(upBtnImage.transform);
        }

        /// <summary>
        /// Each time the keyboard becomes active it starts in lowercase with the unselected caps
        /// sprite, whatever state it was hidden in.
        /// </summary>
        private void OnEnable()
        {
            _isCap = false;
            SwitchUpLowCase();
        }

        /// <summary>
        /// 修改键盘上所有字母块的大小写.
        /// </summary>
        private void SwitchUpLowCase()
        {
            upBtnImage.sprite = _isCap ? capSelectSprite : capNotSelectSprite;
            charA.text = _isCap ? "A" : "a";
            charB.text = _isCap ? "B" : "b";
            charC.text = _isCap ? "C" : "c";
            charD.text = _isCap ? "D" : "d";
            charE.text = _isCap ? "E" : "e";
            charF.text = _isCap ? "F" : "f";
            charG.text = _isCap ? "G" : "g";
            charH.text = _isCap ? "H" : "h";
            charI.text = _isCap ? "I" : "i";
            charJ.text = _isCap ? "J" : "j";
            charK.text = _isCap ? "K" : "k";
            charL.text = _isCap ? "L" : "l";
            charM.text = _isCap ? "M" : "m";
            charN.text = _isCap ? "N" : "n";
            charO.text = _isCap ? "O" : "o";
            charP.text = _isCap ? "P" : "p";
            charQ.text = _isCap ? "Q" : "q";
            charR.text = _isCap ? "R" : "r";
            charS.text = _isCap ? "S" : "s";
            charT.text = _isCap ? "T" : "t";
            charU.text = _isCap ? "U" : "u";
            charV.text = _isCap ? "V" : "v";
            charW.text = _isCap ? "W" : "w";
            charX.text = _isCap ? "X" : "x";
            charY.text = _isCap ? "Y" : "y";
            charZ.text = _isCap ? "Z" : "z";
        }

        /// <summary>
        /// Multicast subscription; the same delegate added twice runs twice, and no method here
        /// removes subscribers.
        /// </summary>
        public void AddConfirmAction(InputActionWithField action)
        {
            _ConfirmActions += action;
        }

        /// <summary>
        /// Subscribers run after the bound text has already been updated, so they can read the new
        /// value.
        /// </summary>
        public void AddChangeAction(InputAction action)
        {
            _ChangeActions += action;
        }

        /// <summary>
        /// Subscribers run whenever the field ends up empty, including a delete pressed on an
        /// already empty field.
        /// </summary>
        public void AddClearAction(InputAction action)
        {
            _ClearActions += action;
        }

        /// <summary>
        /// Letter keys pass their label's current text, so their case follows _isCap; digit keys
        /// pass fixed strings and are not affected by caps.
        /// </summary>
        private void setListener()
        {
            btnA.onClick.AddListener(() =>
            {
                OnCharClick(charA.text);
            });
            btnB.onClick.AddListener(() =>
            {
                OnCharClick(charB.text);
            });
            btnC.onClick.AddListener(() =>
            {
                OnCharClick(charC.text);
            });
            btnD.onClick.AddListener(() =>
            {
                OnCharClick(charD.text);
            });
            btnE.onClick.AddListener(() =>
            {
                OnCharClick(charE.text);
            });
            btnF.onClick.AddListener(() =>
            {
                OnCharClick(charF.text);
            });
            btnG.onClick.AddListener(() =>
            {
                OnCharClick(charG.text);
            });
            btnH.onClick.AddListener(() =>
            {
                OnCharClick(charH.text);
            });
            btnI.onClick.AddListener(() =>
            {
                OnCharClick(charI.text);
            });
            btnJ.onClick.AddListener(() =>
            {
                OnCharClick(charJ.text);
            });
            btnK.onClick.AddListener(() =>
            {
                OnCharClick(charK.text);
            });
            btnL.onClick.AddListener(() =>
            {
                OnCharClick(charL.text);
            });
            btnM.onClick.AddListener(() =>
            {
                OnCharClick(charM.text);
            });
            btnN.onClick.AddListener(() =>
            {
                OnCharClick(charN.text);
            });
            btnO.onClick.AddListener(() =>
            {
                OnCharClick(charO.text);
            });
            btnP.onClick.AddListener(() =>
            {
                OnCharClick(charP.text);
            });
            btnQ.onClick.AddListener(() =>
            {
                OnCharClick(charQ.text);
            });
            btnR.onClick.AddListener(() =>
            {
                OnCharClick(charR.text);
            });
            btnS.onClick.AddListener(() =>
            {
                OnCharClick(charS.text);
            });
            btnT.onClick.AddListener(() =>
            {
                OnCharClick(charT.text);
            });
            btnU.onClick.AddListener(() =>
            {
                OnCharClick(charU.text);
            });
            btnV.onClick.AddListener(() =>
            {
                OnCharClick(charV.text);
            });
            btnW.onClick.AddListener(() =>
            {
                OnCharClick(charW.text);
            });
            btnX.onClick.AddListener(() =>
            {
                OnCharClick(charX.text);
            });
            btnY.onClick.AddListener(() =>
            {
                OnCharClick(charY.text);
            });
            btnZ.onClick.AddListener(() =>
            {
                OnCharClick(charZ.text);
            });

            btn1.onClick.AddListener(() =>
            {
                OnCharClick("1");
            });
            btn2.onClick.AddListener(() =>
            {
                OnCharClick("2");
            });
            btn3.onClick.AddListener(() =>
            {
                OnCharClick("3");
            });
            btn4.onClick.AddListener(() =>
            {
                OnCharClick("4");
            });
            btn5.onClick.AddListener(() =>
            {
                OnCharClick("5");
            });
            btn6.onClick.AddListener(() =>
            {
                OnCharClick("6");
            });
            btn7.onClick.AddListener(() =>
            {
                OnCharClick("7");
            });
            btn8.onClick.AddListener(() =>
            {
                OnCharClick("8");
            });
            btn9.onClick.AddListener(() =>
            {
                OnCharClick("9");
            });
            btn0.onClick.AddListener(() =>
            {
                OnCharClick("0");
            });

            // Confirm and delete go to named handlers; only the caps key changes keyboard state
            // instead of text.
            btnConfirm.onClick.AddListener(OnConfirmClick);
            btnDelete.onClick.AddListener(OnDeleteClick);
            // Flips caps and immediately relabels, so the next letter press uses the new case.
            btnUp.onClick.AddListener(() =>
            {
                _isCap = !_isCap;
                SwitchUpLowCase();
            });
        }

        /// <summary>
        /// Appends one character at the end, ignoring any caret position; for example, "ab" plus
        /// "C" gives "abC". The change event is then raised.
        /// </summary>
        private void OnCharClick(string c)
        {
            Debug.Log("OnCharClick： " + c);
            // Requires a bound field; if onInputFieldChanged has not set one, this line throws.
            InputFieldObj.text = InputFieldObj.text + c;

            if (null != _ChangeActions)
            {
                _ChangeActions();
            }
        }

        /// <summary>
        /// Empties the field and raises the clear event without raising the change event.
        /// </summary>
        private void OnClearClick()
        {
            InputFieldObj.text = "";
            if (null != _ClearActions)
            {
                _ClearActions();
            }
        }

        /// <summary>
        /// Removes the last character, raising change if one was removed and clear if the text is
        /// then empty. For example, "a" becomes "" and raises change followed by clear; an already
        /// empty field raises only clear.
        /// </summary>
        private void OnDeleteClick()
        {

            if (InputFieldObj.text.Length > 0)
            {
                // Remove(Length - 1) drops exactly one trailing character; the Length > 0 guard
                // keeps the index from going negative.
                InputFieldObj.text = InputFieldObj.text.Remove(InputFieldObj.text.Length - 1);

                if (null != _ChangeActions)
                {
                    _ChangeActions();
                }
            }

            // Checked after the removal, so it also covers a delete on text that was already
            // empty.
            if (InputFieldObj.text.Length == 0)
            {
                if (null != _ClearActions)
                {
                    _ClearActions();
                }
            }

        }

        /// <summary>
        /// Only hands the field to the confirm subscribers; it neither changes the text nor hides
        /// the keyboard.
        /// </summary>
        private void OnConfirmClick()
        {
            if (null != _ConfirmActions)
            {
                _ConfirmActions(InputFieldObj);
            }
        }

        /// <summary>
        /// Binds the target field, then runs the field-change callbacks before changing visibility.
        /// A non-null field shows the keyboard, and becoming active triggers OnEnable, which resets
        /// to lowercase. A null field hides it.
        /// </summary>
        public void onInputFieldChanged(InputField inputField)
        {
            InputFieldObj = inputField;

            // The callbacks receive the same field just stored, so they see the new binding,
            // including null.
            for (int n = 0; n < inputFieldChangedCallbacks.Count; n++)
            {
                inputFieldChangedCallbacks[n](inputField);
            }

            gameObject.SetActive(InputFieldObj != null);
        }

        /// <summary>
        /// Callbacks are kept until removeAllInputFieldChangedListeners clears them all; no single
        /// callback can be removed.
        /// </summary>
        public void AddInputFieldChangedListener(FullIMEInputFieldChangedCallback callback)
        {
            inputFieldChangedCallbacks.Add(callback);
        }

        public void removeAllInputFieldChangedListeners()
        {
            inputFieldChangedCallbacks.Clear();
        }
    }
}
