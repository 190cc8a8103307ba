/*
 * Security tab page under the account page; on wake it sets BackgroundHintFlag and otherwise
 * relies on BasePage.
 */
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Personal
{
    public class AccountSecurityPage : BasePage
    {
        public new const string Path = "/PersonalPage/AccountPage/AccountSecurityPage";

        protected override void Awake()
        {
            base.Awake();
            BackgroundHintFlag = true;
        }
    }
}
