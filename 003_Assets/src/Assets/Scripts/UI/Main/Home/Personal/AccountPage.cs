/*
 * Hosts the account screen's two tabs, data and security. It switches the child page and keeps the
 * active tab in AccountPageState, so a restored page keeps its tab. The active tab's button is
 * made non-interactable to show it as selected.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Personal
{
    public class AccountPageState
    {
        /// <summary>
        /// 0 means the data tab and 1 the security tab.
        /// </summary>
        public int TabIndex { get; set; }
    }

    public class AccountPage : BasePage<AccountPageState>
    {
        public new const string Path = "/PersonalPage/AccountPage";
        
        private Button _accountDataTab;
        private Button _accountSecurityTab;

        private void Awake()
        {
            base.Awake();
            _accountDataTab = transform.Find("TitleArea/DataTab").GetComponent<Button>();
            _accountSecurityTab = transform.Find("TitleArea/SecurityTab").GetComponent<Button>();
            _accountDataTab.onClick.AddListener(SwitchDataPage);
            _accountSecurityTab.onClick.AddListener(SwitchSecurityPage);
            // Hover audio is attached one frame later, after the coroutine's first yield.
            StartCoroutine(SetButtonAudio());
        }

        public override void OnPageStart(AccountPageState savedState)
        {
            base.OnPageStart(savedState);
            // A fresh start opens the data tab. A saved state only restores the tab index and the
            // button states; it does not call SwitchPage.
            if (savedState == null)
            {
                SwitchDataPage();
            }
            else
            {
                PageState = savedState;
            }
            SetButtonState();
        }

        private IEnumerator SetButtonAudio()
        {
            yield return null;
            AudioSourceCommon.AttachPointEnterAudio(_accountDataTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(_accountSecurityTab.transform);
        }
        
        private void SetButtonState()
        {
            _accountDataTab.interactable = PageState.TabIndex != 0;
            _accountSecurityTab.interactable = PageState.TabIndex != 1;
        }

        private void SwitchDataPage()
        {
            PageState.TabIndex = 0;
            SetButtonState();
            SwitchPage(AccountDataPage.Path);
        }
        
        private void SwitchSecurityPage()
        {
            PageState.TabIndex = 1;
            SetButtonState();
            SwitchPage(AccountSecurityPage.Path);
        }

        /// <summary>
        /// Supplies a new state, so TabIndex starts at 0.
        /// </summary>
        protected override AccountPageState GetPageState()
        {
            return new AccountPageState();
        }
    }
}
