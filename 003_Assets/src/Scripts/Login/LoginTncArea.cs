/*
 * Keeps a tick-box state for the terms area of the login screen and wires three child buttons
 * found by name. The tick button flips the flag and shows or hides the tick image. The other two
 * open the policy page from the owning page, with 0 for the user agreement and 1 for the privacy
 * policy. Pointer-enter audio is attached to each of the three buttons.
 */
using UI.Base;
using UI.Main.Home.Setting;
using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    /// <summary>
    /// 服务政策声明栏
    /// </summary>
    public class LoginTncArea : MonoBehaviour
    {
        [SerializeField] private BasePage basePage;
        [SerializeField] private GameObject tickImage;

        /// <summary>
        /// Public so other code can read or set it; after setting it directly, call updateTick so
        /// the image matches.
        /// </summary>
        public bool tickTicked = false;

        private void clickedTick()
        {
            tickTicked = !tickTicked;
            this.updateTick();
        }

        private void clickedUserAgreement()
        {
            PrivacyPolicyPage.showFromBasePageAndIsPrivacy(basePage, 0);
        }

        private void clickedPrivacy()
        {
            PrivacyPolicyPage.showFromBasePageAndIsPrivacy(basePage, 1);
        }

        void Start()
        {
            this.updateTick();
            transform.Find("TickButton").GetComponent<Button>().onClick.AddListener(this.clickedTick);
            transform.Find("UserAgreementButton").GetComponent<Button>().onClick.AddListener(this.clickedUserAgreement);
            transform.Find("PrivacyButton").GetComponent<Button>().onClick.AddListener(this.clickedPrivacy);
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("TickButton"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("UserAgreementButton"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("PrivacyButton"));
        }

        public void updateTick()
        {
            tickImage.SetActive(tickTicked);
        }
    }
}
