/*
 * Settings page with two tabs over two list rows. The agreements tab shows the user agreement and
 * privacy policy rows, each opening PrivacyPolicyPage with showType 0 or 1. The other tab turns
 * the first row into a storage permission entry and hides the second row. setIsTncTab keeps the
 * tab state in isTnc and the row texts, and both click handlers branch on isTnc. Awake opens on
 * the agreements tab and then hides the privacy tab button.
 */
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Setting
{
    public class PrivacySetting : UI.Base.BasePage
    {
        public const string Path = "/SettingPage/PrivacyPage";

        [SerializeField] private Button tncTab;
        [SerializeField] private Button privacyTab;
        [SerializeField] private Button listButton1;
        [SerializeField] private Text listText1;
        [SerializeField] private Text listSubText1;
        [SerializeField] private Image listSubIcon1;
        [SerializeField] private Button listButton2;
        [SerializeField] private Text listText2;
        [SerializeField] private Text listSubText2;
        [SerializeField] private Image listSubIcon2;
        
        private bool isTnc = true;

        private void setIsTncTab(bool tnc)
        {
            isTnc = tnc;
            listButton2.gameObject.SetActive(isTnc);
            // The selected tab's button is made non-interactable and the other tab's button
            // interactable.
            tncTab.interactable = !isTnc;
            privacyTab.interactable = isTnc;
            if (isTnc)
            {
                listText1.text = "用户协议";
                listSubText1.text = "";
                listText2.text = "隐私政策";
                listSubText2.text = "";
            }
            else
            {
                // Only the first row's texts change here; the second row was hidden above, so its
                // texts are left as they were.
                listText1.text = "允许VR视界访问您的存储权限";
                listSubText1.text = "去设置";
            }
        }

        private void clickedListButton1()
        {
            // On the permission tab, the first row does nothing when clicked.
            if (isTnc)
            {
                PrivacyPolicyPage.showFromBasePageAndIsPrivacy(this, 0);
            }
        }

        private void clickedListButton2()
        {
            if (isTnc)
            {
                PrivacyPolicyPage.showFromBasePageAndIsPrivacy(this, 1);
            }
            else
            {
                Debug.Log("undefined");
            }
        }

        private void Awake()
        {
            base.Awake();
            setIsTncTab(true);
            tncTab.onClick.AddListener(() =>
            {
                setIsTncTab(true);
            });
            privacyTab.onClick.AddListener(() =>
            {
                setIsTncTab(false);
            });
            listButton1.onClick.AddListener(clickedListButton1);
            listButton2.onClick.AddListener(clickedListButton2);
            AudioSourceCommon.AttachPointEnterAudio(listButton1.transform);
            AudioSourceCommon.AttachPointEnterAudio(listButton2.transform);
            AudioSourceCommon.AttachPointEnterAudio(tncTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(privacyTab.transform);
            privacyTab.gameObject.SetActive(false);            
        }
    }
}
