/*
 * Shows a first-launch consent dialog and records in PlayerPrefs whether the user has agreed.
 * IsFirstTimeLaunchApp reads an int flag that stays 0 until the agree handler writes 1, and that
 * handler then switches to another page. The disagree button dismisses nothing. It flips
 * isShowingText1 and calls updateDisplay, which swaps the title, body, button labels and
 * background height between a short notice and a longer personal-information guide.
 */
using UI.Base;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

using Utils;

namespace UI.Main.Home
{
    public class FirstLoginTipsPage : BasePage
    {

        public static readonly string Path = "/FirstLoginTips";

        public delegate void FirstLoginTipCompletion();

        private static readonly string firstTimeLaunchPrefKey = "firstTimeLaunchPrefKey";
        /// <summary>
        /// Returns true until the agree handler in Awake stores 1 under the key; PlayerPrefs.GetInt
        /// yields 0 for a key that was never set, so a fresh install reads as a first launch.
        /// </summary>
        public static bool IsFirstTimeLaunchApp()
        {
            //用PlayerPrefs存储是否头次运行App
            int state = PlayerPrefs.GetInt(firstTimeLaunchPrefKey);
            return state == 0;
        }

        /// <summary>
        /// Calls completion at once on the same call stack; no popup is shown, so callers go on as
        /// if the user had already agreed.
        /// </summary>
        public static void ShowAuthPopupWithAgreedCompletion(FirstLoginTipCompletion completion)
        {
            //直接走同意
            completion();
        }

        /// <summary>
        /// When true, updateDisplay shows only privacyUIs and a single centred agree button
        /// labelled as an acknowledgement.
        /// </summary>
        private bool isShowingPrivacySetting;

        [SerializeField] private GameObject bg;
        [SerializeField] private GameObject tnc;
        [SerializeField] private Text titleText;
        [SerializeField] private Text displayText;
        [SerializeField] private Text agreeButtonText;
        [SerializeField] private Text disagreeButtonText;
        [SerializeField] private Button argeeButton;
        [SerializeField] private Button disargeeButton;
        [SerializeField] private GameObject privacyUIs;
        [SerializeField] private GameObject folderUIs;
        [SerializeField] private GameObject deviceUIs;
        [SerializeField] private Text appName;

        private const string text1 =
            "为了更好的保护您的权益，同时遵守相关监管要求，我们将通过《隐私协议》向您说明我们会如何收集、存储、保护和使用您的信息。";
        
        private const string text2 =
            "1、在浏览使用时，我们将严格按照相关法律法\n     规要求，收集法律法规要求的基本信息。\n" +
            "2、你可以查看完整版《隐私协议》了解我们收\n     集、使用、共享、存储信息的情况，以及对\n     信息的保护措施。\n\n" +
            "您点击“继续”的行为即表示您已经阅读完毕并同意以上协议的内容。";

        /// <summary>
        /// Selects which of the two texts updateDisplay shows; the disagree button toggles it.
        /// </summary>
        private bool isShowingText1 = true;

        private void Awake()
        {
            // Runs before the listeners are attached so the first frame already shows text1 with
            // its labels and background size.
            updateDisplay();
            disargeeButton.onClick.AddListener(() =>
            {
                // On the first screen this moves to the detailed guide, and on the guide it
                // returns to the short notice.
                isShowingText1 = !isShowingText1;
                updateDisplay();
            });
            argeeButton.onClick.AddListener(() =>
            {
                ShowAuthPopupWithAgreedCompletion(() =>
                {
                    // Written before switching pages so IsFirstTimeLaunchApp returns false on
                    // later launches.
                    PlayerPrefs.SetInt(firstTimeLaunchPrefKey, 1);
                    SwitchPage("/HomePage/NoNetRcmdPage");
                });
            });
            AudioSourceCommon.AttachPointEnterAudio(argeeButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(disargeeButton.transform);
        }

        private void updateDisplay()
        {
            // localPosition is a Vector3 struct, so x is changed on this copy and assigned back
            // below.
            var position = argeeButton.gameObject.transform.localPosition;
            disargeeButton.gameObject.SetActive(!isShowingPrivacySetting);
            tnc.SetActive(!isShowingPrivacySetting);
            displayText.gameObject.SetActive(!isShowingPrivacySetting);
            titleText.gameObject.SetActive(!isShowingPrivacySetting);
            privacyUIs.SetActive(isShowingPrivacySetting);
            if (isShowingPrivacySetting)
            {
                position.x = 0;
                argeeButton.gameObject.transform.localPosition = position;
                agreeButtonText.text = "我知道了";
                ViewUtils.SetViewWh(bg.transform, 760f, 480);
                return;
            }
            // With both buttons visible the agree button sits at x = 135, beside the disagree
            // button; the privacy branch above moves it to 0.
            position.x = 135;
            argeeButton.gameObject.transform.localPosition = position;
            if (isShowingText1)
            {
                titleText.text = "温馨提示";
                displayText.text = text1;
                agreeButtonText.text = "同意";
                disagreeButtonText.text = "不同意";
                ViewUtils.SetViewWh(bg.transform, 760f, 515);
            }
            else
            {
                titleText.text = "个人信息指引";
                displayText.text = text2;
                agreeButtonText.text = "继续";
                disagreeButtonText.text = "我再想想";
                // Taller background (720 against 515) to fit the multi-line text2.
                ViewUtils.SetViewWh(bg.transform, 760f, 720);
            }
        }
    }
}
