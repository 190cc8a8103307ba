/*
 * Shows the signed-in user's avatar, nickname and gender from TokenManager's cached user info, and
 * lets the user edit and save them. One isEditing flag drives the view: switchEditing flips it,
 * and updateUI shows the edit panel, unlocks the name field and avatar button, and redraws the
 * data. Gender is picked with three buttons, and the chosen one is the one that is not
 * interactable; saving reads that back into a code. The avatar choice comes back through
 * ChangeAvatarPage's static currentSelectedAvatarUrl, and holdState keeps edit mode alive across
 * that trip. All server calls and avatar loads share one coroutine slot.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using Network;
using UI.Base;
using UI.Main.Home;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home.Personal
{
    public class AccountDataPage : BasePage
    {
        public new const string Path = "/PersonalPage/AccountPage/AccountDataPage";
        [SerializeField] private RawImage avatarImage;
        [SerializeField] private Button changeAvatarButton;
        [SerializeField] private InputField nameInputField;
        [SerializeField] private Text genderText;
        [SerializeField] private Button editInfoButton;
        [SerializeField] private GameObject editPanels;
        [SerializeField] private Button saveButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button male;
        [SerializeField] private Button female;
        [SerializeField] private Button classified;
        /// <summary>
        /// Optional views outside this page. When they are assigned, a successful save copies the
        /// new nickname and avatar into them.
        /// </summary>
        [SerializeField] private Text parentNickname;
        [SerializeField] private RawImage parentRawImage;

        /// <summary>
        /// Set just before the avatar picker opens, so the next OnPageStart keeps edit mode instead
        /// of leaving it. Every OnPageStart clears it.
        /// </summary>
        private bool holdState = false;

        private bool isEditing = false;
        /// <summary>
        /// The one coroutine currently started by startNetworkTask, kept so the next request can
        /// stop it.
        /// </summary>
        private IEnumerator networkRequest;

        protected override void Awake()
        {
            base.Awake();
            changeAvatarButton.onClick.AddListener(gotoChangeAvatarPage);
            editInfoButton.onClick.AddListener(switchEditing);
            saveButton.onClick.AddListener(() =>
            {
                // Only a successful save updates the outside views and leaves edit mode. On
                // failure, or on an empty name, the page stays in edit mode.
                saveDataWithCompletion((succeed) =>
                {
                    if (succeed)
                    {
                        if(parentNickname!=null)
                        {
                            parentNickname.text = nameInputField.text;
                        }
                        if(parentRawImage!=null)
                        {
                            // Reads the avatar URL from the info the save callback has just
                            // cached. A null URL becomes an empty string before the URL is built.
                            UiElementManager.StartTask(ImageUtils.SetImage(parentRawImage, ImageUtils.GetImageUrl(TokenManager.GetUserInfo().head_portrait_url??""),defaultAvatar: HomePage._defaultAvatar));
                        }
                        switchEditing();
                    }
                });
            });
            cancelButton.onClick.AddListener(() =>
            {
                // Dropping the picker's pending avatar makes the next edit session start from the
                // stored avatar again.
                ChangeAvatarPage.currentSelectedAvatarUrl = null;
                switchEditing();
            });
            male.onClick.AddListener(() =>
            {
                selectedRadioButton(male);
            });
            female.onClick.AddListener(() =>
            {
                selectedRadioButton(female);
            });
            classified.onClick.AddListener(() =>
            {
                selectedRadioButton(classified);
            });
            // Runs once with isEditing false, so the page starts in view mode. This call also
            // applies the first 30-unit shift of the gender label.
            updateUI();
            AudioSourceCommon.AttachPointEnterAudio(saveButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(cancelButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(editInfoButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(changeAvatarButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(male.transform);
            AudioSourceCommon.AttachPointEnterAudio(female.transform);
            AudioSourceCommon.AttachPointEnterAudio(classified.transform);
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Coming back from anywhere but the avatar picker while editing abandons the edit.
            // Returning from the picker, with holdState true, keeps it.
            if (!holdState && isEditing)
            {
                switchEditing();
            }
            holdState = false;
            if (!isEditing)
            {
                // Shows the cached info at once, then refreshes it from the server. The null
                // callback means nothing else runs after the fetch.
                refreshUserInfoDisplay();
                fetchUserInfoFromServerWithCompletion(null);
            }
            else
            {
                // Still editing after the picker closed, so the picked avatar is previewed without
                // being saved.
                if(ChangeAvatarPage.currentSelectedAvatarUrl!=null && ChangeAvatarPage.currentSelectedAvatarUrl.Length>0)
                {
                    updatedAvatarUrl(ChangeAvatarPage.currentSelectedAvatarUrl);
                }
            }
        }

        private void updateUI()
        {
            editInfoButton.gameObject.SetActive(!isEditing);
            editPanels.gameObject.SetActive(isEditing);
            nameInputField.interactable = isEditing;
            changeAvatarButton.enabled = isEditing;
            // The shift is relative, not absolute: each call moves the label 30 down when editing
            // and 30 up otherwise. Its position therefore depends on updateUI running once per
            // mode change.
            Vector3 v = genderText.gameObject.transform.localPosition;
            v.y += isEditing?-30:30;
            genderText.gameObject.transform.localPosition = v;
            refreshUserInfoDisplay();
        }

        /// <summary>
        /// Does nothing until user info is cached. Otherwise it loads the avatar and fills the name
        /// field. It then either selects a gender button (editing) or writes the gender into the
        /// label (viewing).
        /// </summary>
        private void refreshUserInfoDisplay()
        {
            if (TokenManager.GetUserInfo() == null)
            {
                return;
            }
            UserInfo u=TokenManager.GetUserInfo();
            updatedAvatarUrl(u.head_portrait_url);
            UserInfo userInfo = TokenManager.GetUserInfo();
            nameInputField.text = TokenManager.GetUserName();
            if (isEditing || userInfo == null)
            {
                genderText.text = "性别：";
                // Gender codes: 1 selects male and 2 selects female. Anything else, including 0 or
                // 3, selects the third button.
                switch (u.gender)
                {
                    case 1:
                        selectedRadioButton(male);
                        break;
                    case 2:
                        selectedRadioButton(female);
                        break;
                    default:
                        selectedRadioButton(classified);
                        break;
                }
                return;
            }
            switch (u.gender)
            {
                case 1:
                    genderText.text = "性别：男";
                    break;
                case 2:
                    genderText.text = "性别：女";
                    break;
                default:
                    genderText.text = "性别：保密";
                    break;
            }
        }

        /// <summary>
        /// Stops the previous coroutine before starting the new one, so at most one request per
        /// page runs. Avatar loads go through here too, so starting an avatar load stops an
        /// unfinished fetch or save, and a fetch or save stops an unfinished avatar load.
        /// </summary>
        private void startNetworkTask(IEnumerator task)
        {
            if(networkRequest!=null)
            {
                StopCoroutine(networkRequest);
            }
            networkRequest = task;
            StartCoroutine(networkRequest);
        }

        private delegate void AccountInfoNetworkCallback(bool succeed);

        /// <summary>
        /// Shows the loading indicator, fetches the user info, caches the first element of the
        /// response body and redraws. Both outcomes hide the indicator and report to the optional
        /// callback.
        /// </summary>
        private void fetchUserInfoFromServerWithCompletion(AccountInfoNetworkCallback callback)
        {
            UiElementManager.StartLoading();
            startNetworkTask(UserDataSource.GetUserInfo(new CallBack<Model.Response.GetUserInfoResponse>((data) => {
                UiElementManager.StopLoading();
                TokenManager.SaveUserInfo(data.body[0]);
                refreshUserInfoDisplay();
                if (callback!=null)
                {
                    callback(true);
                }
            }), "获取用户信息失败，请稍后重试", new ErrorCallBack((errorHint) =>
            {
                UiElementManager.StopLoading();
                UiElementManager.Toast(errorHint);
                if (callback != null)
                {
                    callback(false);
                }
            }), true));
        }

        /// <summary>
        /// Builds the update from the edit controls. The avatar is the picked one if any, else the
        /// stored one. Gender comes from whichever button is not interactable, and the nickname
        /// from the input field.
        /// </summary>
        private void saveDataWithCompletion(AccountInfoNetworkCallback callback)
        {
            string avatarUrl = TokenManager.GetUserInfo().head_portrait_url;
            if(ChangeAvatarPage.currentSelectedAvatarUrl!=null && ChangeAvatarPage.currentSelectedAvatarUrl.Length>0)
            {
                avatarUrl = ChangeAvatarPage.currentSelectedAvatarUrl;
            }
            // 3 is sent when neither male nor female is selected. Example: tapping female disables
            // only female, so male stays interactable and the second test gives 2.
            int gender = 3;
            if(!male.IsInteractable())
            {
                gender = 1;
            }
            else if(!female.IsInteractable())
            {
                gender = 2;
            }
            string username = nameInputField.text;
            // A blank nickname shows a toast, and the callback is never called, so the save
            // listener does nothing further.
            if(username==null || username.Length==0)
            {
                UiElementManager.Toast("昵称不能为空");
                return;
            }

            startNetworkTask(UserDataSource.UpdateUserInfo(avatarUrl, username, gender, new CallBack<UserInfo>((data)=>
            {
                UiElementManager.StopLoading();
                // The UserInfo returned by the server replaces the cache, and
                // refreshUserInfoDisplay redraws from it.
                TokenManager.SaveUserInfo(data);
                refreshUserInfoDisplay();
                UiElementManager.Toast("账号资料已更改");
                if (callback != null)
                {
                    callback(true);
                }
            }), new ErrorCallBack((errorHint) =>
            {
                UiElementManager.StopLoading();
                UiElementManager.Toast(errorHint);
                if (callback != null)
                {
                    callback(false);
                }

            })));
        }

        private void gotoChangeAvatarPage()
        {
            // Marks the trip so that OnPageStart on return keeps edit mode.
            holdState = true;
            ShowPage("/ChangeAvatarPanel");
        }

        private void updatedAvatarUrl(string url)
        {
            startNetworkTask(ImageUtils.SetImage(avatarImage, ImageUtils.GetImageUrl(url ?? ""), defaultAvatar: HomePage._defaultAvatar));
        }

        void switchEditing()
        {
            isEditing = !isEditing;
            updateUI();
        }

        /// <summary>
        /// Radio behaviour: all three buttons are re-enabled, then the chosen one is disabled,
        /// which marks it as selected for saveDataWithCompletion.
        /// </summary>
        void selectedRadioButton(Button radioButton)
        {
            male.interactable = true;
            female.interactable = true;
            classified.interactable = true;
            radioButton.interactable = false;
        }
    }
}
