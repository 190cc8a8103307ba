/*
 * An on-screen keyboard that types uppercase letters and digits into an assigned InputField. Awake
 * finds each key button under this object by its "BoxX/BtnX" child path and wires its click to a
 * handler. Start deactivates the keyboard when no field is assigned; otherwise it attaches
 * pointer-enter audio to the keys. Other code subscribes through the Add methods: character and
 * delete presses raise change callbacks, while clearing, or deleting the last character, raises
 * clear callbacks. The handlers write InputFieldObj directly, so it must be assigned before any
 * key is pressed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ime
{
    public class EnglishIME : MonoBehaviour
    {

        /// <summary>
        /// Target of every key press; if it is still null when Start runs, the keyboard turns
        /// itself off.
        /// </summary>
        public InputField InputFieldObj;

        /// <summary>
        /// Each key button is looked up in Awake from a fixed child path, so every path must exist
        /// under this object or the GetComponent call on the null Find result throws.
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

        /// <summary>
        /// btnDelete removes the last character; btnClean empties the whole field.
        /// </summary>
        private Button btnDelete;
        private Button btnClean;


        /// <summary>
        /// Shared signature for all three subscriber lists; it passes no arguments, so the new text
        /// is not handed to subscribers.
        /// </summary>
        public delegate void InputAction();

        /// <summary>
        /// Raised only from OnConfirmClick.
        /// </summary>
        private event InputAction _ConfirmActions;
        /// <summary>
        /// Raised by OnClearClick, and by OnDeleteClick whenever the field is empty after the
        /// press.
        /// </summary>
        private event InputAction _ClearActions;
        /// <summary>
        /// Raised after a character is appended or one is actually deleted.
        /// </summary>
        private event InputAction _ChangeActions;

        /// <summary>
        /// Awake runs before Start, so listeners are wired even if Start then deactivates the
        /// object.
        /// </summary>
        void Awake()
        {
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
            btnClean = transform.Find("BoxClean/BtnClean").GetComponent<Button>();

            // Must follow all lookups, because setListener dereferences every button.
            setListener();
        }
        void Start()
        {
            if (InputFieldObj == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // Reached only when a target field exists.
            InitAudio();
        }

        /// <summary>
        /// Adding the same delegate twice makes it run twice per event, since event += keeps
        /// duplicates.
        /// </summary>
        public void AddConfirmAction(InputAction action)
        {
            _ConfirmActions += action;
        }
        public void AddChangeAction(InputAction action)
        {
            _ChangeActions += action;
        }
        public void AddClearAction(InputAction action)
        {
            _ClearActions += action;
        }

        /// <summary>
        /// Each lambda captures its own literal, so letters are always appended in uppercase
        /// whatever the field's settings.
        /// </summary>
        private void setListener()
        {
            btnA.onClick.AddListener(() => { OnCharClick("A"); });
            btnB.onClick.AddListener(() => { OnCharClick("B"); });
            btnC.onClick.AddListener(() => { OnCharClick("C"); });
            btnD.onClick.AddListener(() => { OnCharClick("D"); });
            btnE.onClick.AddListener(() => { OnCharClick("E"); });
            btnF.onClick.AddListener(() => { OnCharClick("F"); });
            btnG.onClick.AddListener(() => { OnCharClick("G"); });
            btnH.onClick.AddListener(() => { OnCharClick("H"); });
            btnI.onClick.AddListener(() => { OnCharClick("I"); });
            btnJ.onClick.AddListener(() => { OnCharClick("J"); });
            btnK.onClick.AddListener(() => { OnCharClick("K"); });
            btnL.onClick.AddListener(() => { OnCharClick("L"); });
            btnM.onClick.AddListener(() => { OnCharClick("M"); });
            btnN.onClick.AddListener(() => { OnCharClick("N"); });
            btnO.onClick.AddListener(() => { OnCharClick("O"); });
            btnP.onClick.AddListener(() => { OnCharClick("P"); });
            btnQ.onClick.AddListener(() => { OnCharClick("Q"); });
            btnR.onClick.AddListener(() => { OnCharClick("R"); });
            btnS.onClick.AddListener(() => { OnCharClick("S"); });
            btnT.onClick.AddListener(() => { OnCharClick("T"); });
            btnU.onClick.AddListener(() => { OnCharClick("U"); });
            btnV.onClick.AddListener(() => { OnCharClick("V"); });
            btnW.onClick.AddListener(() => { OnCharClick("W"); });
            btnX.onClick.AddListener(() => { OnCharClick("X"); });
            btnY.onClick.AddListener(() => { OnCharClick("Y"); });
            btnZ.onClick.AddListener(() => { OnCharClick("Z"); });
            btn1.onClick.AddListener(() => { OnCharClick("1"); });
            btn2.onClick.AddListener(() => { OnCharClick("2"); });
            btn3.onClick.AddListener(() => { OnCharClick("3"); });
            btn4.onClick.AddListener(() => { OnCharClick("4"); });
            btn5.onClick.AddListener(() => { OnCharClick("5"); });
            btn6.onClick.AddListener(() => { OnCharClick("6"); });
            btn7.onClick.AddListener(() => { OnCharClick("7"); });
            btn8.onClick.AddListener(() => { OnCharClick("8"); });
            btn9.onClick.AddListener(() => { OnCharClick("9"); });
            btn0.onClick.AddListener(() => { OnCharClick("0"); });

            btnClean.onClick.AddListener(OnClearClick);
            btnDelete.onClick.AddListener(OnDeleteClick);
        }

        /// <summary>
        /// Appends at the end of the text regardless of caret position, e.g. "AB" and a press of 7
        /// give "AB7", then change subscribers run.
        /// </summary>
        private void OnCharClick(string c)
        {
            Debug.Log("OnCharClick： " + c);
            InputFieldObj.text = InputFieldObj.text + c;

            _ChangeActions?.Invoke();
        }
        /// <summary>
        /// Clear subscribers run even if the field was already empty; change subscribers are not
        /// raised.
        /// </summary>
        private void OnClearClick()
        {
            InputFieldObj.text = "";

            _ClearActions?.Invoke();
        }
        /// <summary>
        /// Traces: "AB" becomes "A" with change only; "A" becomes "" with change then clear; ""
        /// removes nothing and raises clear only.
        /// </summary>
        private void OnDeleteClick()
        {
            if (InputFieldObj.text.Length > 0)
            {
                InputFieldObj.text = InputFieldObj.text.Remove(InputFieldObj.text.Length - 1);

                _ChangeActions?.Invoke();
            }

            if (InputFieldObj.text.Length == 0)
            {
                _ClearActions?.Invoke();
            }
        }
        /// <summary>
        /// Runs the confirm subscribers in the order they were added.
        /// </summary>
        private void OnConfirmClick()
        {
            _ConfirmActions();
        }

        /// <summary>
        /// Walks the direct children and takes each one's first child, matching the Box/Btn layout
        /// used in Awake; children whose first child has no Button get no audio.
        /// </summary>
        private void InitAudio()
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var button = transform.GetChild(i)?.GetChild(0)?.GetComponent<Button>();
                if (button != null)
                {
                    AudioSourceCommon.AttachPointEnterAudio(button.transform);
                }
            }
        }
    }
}
