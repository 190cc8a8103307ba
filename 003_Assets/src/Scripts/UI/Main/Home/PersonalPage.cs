/*
 * Shows the personal center for a logged-in user. It shows the name, avatar and a VIP mark, and
 * switches between three sub-pages from the left tabs. PageState.FunctionIndex is the shared
 * selection: 0 is history, 1 is collection and 2 is account. Each tab handler sets this index,
 * calls SetButtonState to highlight the tab, then switches the sub-page. OnPageStart sends a user
 * who is not logged in back, and otherwise restores the saved index or opens the account tab.
 */
using System.Collections;
using ExtraFoundation.Components;
using network.DataSource;
using Network;
using UI.Base;
using UI.Main.Home.Views;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home
{
    public class PersonalPage : BasePage<PersonalPageState>
    {
        public const string Path = "/PersonalPage";

        //个人中心左边tab
        private Button _logoutBtn;
        private Button _pAccountBtn;
        private Button _pCollectBtn;
        private Button _pHistoryBtn;
        private Text _userName;
        private RawImage _vipIcon;
        private RawImage _userIcon;
        private Button _backButton;

        private void Awake()
        {
            base.Awake();
            _logoutBtn = transform.Find("LeftPanel/LogoutBtn").GetComponent<Button>();
            _pAccountBtn = transform.Find("LeftPanel/PAccount").GetComponent<Button>();
            _pCollectBtn = transform.Find("LeftPanel/PCollectBtn").GetComponent<Button>();
            _pHistoryBtn = transform.Find("LeftPanel/PHistoryBtn").GetComponent<Button>();
            _userName = transform.Find("LeftPanel/Line/UserName").GetComponent<Text>();
            _vipIcon = transform.Find("LeftPanel/vipIcon").GetComponent<RawImage>();
            _backButton = transform.Find("Back").GetComponent<Button>();

            _pAccountBtn.onClick.AddListener(AccountInfo);
            _pCollectBtn.onClick.AddListener(PersonalCollectList);
            _pHistoryBtn.onClick.AddListener(PersonalHistoryList);
            _logoutBtn.onClick.AddListener(Logout);
            _userIcon = transform.Find("LeftPanel/UserIconMask/UserIcon").GetComponent<RawImage>();

            StartCoroutine(SetButtonAudio());
        }

        /// <summary>
        /// Waits one frame before attaching hover audio, so the audio is added after Awake has
        /// finished.
        /// </summary>
        private IEnumerator SetButtonAudio()
        {
            yield return null;
            _pAccountBtn.transform.AttachPointEnterAudio();
            _pCollectBtn.transform.AttachPointEnterAudio();
            _pHistoryBtn.transform.AttachPointEnterAudio();
            _logoutBtn.transform.AttachPointEnterAudio();
            transform.Find("Back").AttachPointEnterAudio();
        }

        private void AccountInfo()
        {
            PageState.FunctionIndex = 2;
            SetButtonState();
            SwitchPage("/PersonalPage/AccountPage");
        }

        /// <summary>
        /// The collection and history tabs open the same list page, and the index in the bundle is
        /// the only thing that differs.
        /// </summary>
        private void PersonalCollectList()
        {
            PageState.FunctionIndex = 1;
            SetButtonState();
            var bundle = new PageBundle();
            bundle.PutData<int>("KeyFunctionIndex", PageState.FunctionIndex);
            SwitchPage("/PersonalPage/PersonalListPage", bundle);
        }

        private void PersonalHistoryList()
        {
            PageState.FunctionIndex = 0;
            SetButtonState();
            var bundle = new PageBundle();
            bundle.PutData<int>("KeyFunctionIndex", PageState.FunctionIndex);
            SwitchPage("/PersonalPage/PersonalListPage", bundle);
        }

        /// <summary>
        /// Highlights the selected tab by turning on its gradient. The back button shows only on
        /// the collection and history tabs, not when the index is 2.
        /// </summary>
        private void SetButtonState()
        {
            _pCollectBtn.GetComponent<UIGradient>().enabled = PageState.FunctionIndex == 1;
            _pHistoryBtn.GetComponent<UIGradient>().enabled = PageState.FunctionIndex == 0;
            _pAccountBtn.GetComponent<UIGradient>().enabled = PageState.FunctionIndex == 2;
            _backButton.gameObject.SetActive(PageState.FunctionIndex != 2);
        }


        /// <summary>
        /// Static methods have no MonoBehaviour of their own to run a coroutine, so the Exit
        /// coroutine runs on the ImageRecycler instance.
        /// </summary>
        private static void Logout()
        {
            ImageRecycler.GetInstance().StartCoroutine(OauthDataSource.Exit());
            TokenManager.QuitLogin(false);
        }

        public override void OnPageStart(PersonalPageState savedState)
        {
            // Returns before base.OnPageStart, so no state is restored for a user who is not
            // logged in.
            if (!TokenManager.IsLogin())
            {
                UiElementManager.Toast("未登录");
                BaseScene.BackEvent();
                return;
            }
            // A null user info or a null packages list counts as 0 packages, so the user is shown
            // as not a VIP.
            var isVip = (TokenManager.GetUserInfo()?.packages?.Count??0) > 0;
            _vipIcon.gameObject.SetActive(isVip);
            _userName.text = TokenManager.GetUserName();
            StartCoroutine(
                ImageUtils.SetImage(_userIcon, ImageUtils.GetImageUrl(TokenManager.GetUserInfo()?.head_portrait_url ?? ""),
                    defaultTexture: HomePage._defaultAvatar));

            base.OnPageStart(savedState);
            // A new visit has no saved state, so it opens the account tab. A restored visit keeps
            // the tab it saved.
            if (savedState == null)
            {
                AccountInfo();
            }
            else
            {
                PageState = savedState;
            }

            SetButtonState();
        }

        protected override PersonalPageState GetPageState()
        {
            return new PersonalPageState();
        }
    }

    public class PersonalPageState
    {
        public int FunctionIndex { get; set; }
    }
}
