/*
 * Lets the user pick an avatar from a list supplied by the server. AvatarButtonScript sits on each
 * avatar button and loads the image for its URL into its child RawImage. ChangeAvatarPage turns
 * the children of Bg/UserAvatars into buttons, fills them from the list, and marks the selected
 * one by making it non-interactable. The pick is held in tempAvatarUrl until Save copies it into
 * the static currentSelectedAvatarUrl, which AccountDataPage reads for preview and saving; Cancel
 * closes without copying.
 */
using System.Collections;
using System.Collections.Generic;
using Network;
using UI.Base;
using UI.Main.Home;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Main.Home.Personal
{
    public class AvatarButtonScript : MonoBehaviour
    {
        private string url;
        private RawImage avatarImage;

        /// <summary>
        /// Once the RawImage is known, setting the URL loads the image right away. Before Start,
        /// the value is only stored, and Start loads it.
        /// </summary>
        public string avatarUrl
        {
            get { return url; }
            set
            {
                url = value;
                if (avatarImage != null)
                {
                    StartCoroutine(ImageUtils.SetImage(avatarImage, ImageUtils.GetImageUrl(url ?? ""),
                        defaultAvatar: null));
                }
            }
        }
        void Start()
        {
            //获取图片按钮
            avatarImage = transform.Find("RawImage")
                .GetComponent<RawImage>();
            //设置头像url
            if (avatarUrl != null && avatarUrl.Length > 0)
            {
                StartCoroutine(ImageUtils.SetImage(avatarImage, ImageUtils.GetImageUrl(url ?? ""),
                    defaultAvatar: null));
            }
        }

    }
    public class ChangeAvatarPage : BasePage
    {
        public new const string Path = "/ChangeAvatarPanel";
        private List<Button> avatarButtons;
        private Button currentSelectedButton;
        /// <summary>
        /// Static, so it outlives the page and is shared with AccountDataPage. Null or empty means
        /// there is no pick.
        /// </summary>
        public static string currentSelectedAvatarUrl;
        
        private IEnumerator networkRequest;
        /// <summary>
        /// The pending pick. Only Save copies it to currentSelectedAvatarUrl.
        /// </summary>
        private string tempAvatarUrl;

        protected override void Awake()
        {
            base.Awake();
            //取消按钮
                transform.Find("Bg/CancelButton")
                    .GetComponent<Button>()
                    .onClick.AddListener(ClosePage); 
                //保存按钮
                transform.Find("Bg/SaveButton")
                    .GetComponent<Button>()
                    .onClick.AddListener(saveChoosedAvatar);
                AudioSourceCommon.AttachPointEnterAudio(transform.Find("Bg/CancelButton").transform);
                AudioSourceCommon.AttachPointEnterAudio(transform.Find("Bg/SaveButton").transform);
                AudioSourceCommon.AttachPointEnterAudio(transform.Find("Back").transform);
                //获取所有头像按钮
                avatarButtons = new List<Button>();
                // Each child of Bg/UserAvatars is expected to carry a Button and an
                // AvatarButtonScript. The buttons stay hidden until the list arrives.
                for (int i = 0, n = transform.Find("Bg/UserAvatars").childCount; i < n; i++)
                {
                    GameObject avatarButtonObject = transform.Find("Bg/UserAvatars")
                        .GetChild(i)
                        .gameObject;
                    // Declared inside the loop, so each click handler captures its own button.
                    var avatarButton = avatarButtonObject.GetComponent<Button>();
                    avatarButton.onClick.AddListener(() =>
                    {
                        clickedOnAvatarButton(avatarButton);
                    });
                    avatarButtons.Add(avatarButton);
                    avatarButtonObject.SetActive(false);
                    AudioSourceCommon.AttachPointEnterAudio(avatarButton.transform);
            }
                
            
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            // Without a pending pick, the user's stored avatar is treated as the selection.
            if (currentSelectedAvatarUrl == null || currentSelectedAvatarUrl.Length == 0)
            {
                currentSelectedAvatarUrl = TokenManager.GetUserInfo().head_portrait_url;
            }

            if (currentSelectedButton != null)
            {
                currentSelectedButton.interactable = true;
            }
            // Button i shows list entry i. Buttons beyond the list are hidden, and entries beyond
            // the button count are not shown. Example: 3 URLs and 5 buttons show buttons 0 to 2
            // and hide 3 and 4.
            startNetworkTask(UserDataSource.GetUserAvatarList(
                new CallBack<List<string>>((List<string> avatarModels) =>
                {
                    
                    //显示对应头像
                    for (int i=0;i<avatarButtons.Count;++i)
                    {
                        if (i < avatarModels.Count)
                        {
                            var avatarButton = avatarButtons[i];
                            avatarButton.gameObject.SetActive(true);
                            avatarButton.gameObject.GetComponent<AvatarButtonScript>().avatarUrl = avatarModels[i];
                            // A button whose URL equals the selection is disabled and becomes the
                            // selected button. tempAvatarUrl is set to its URL, so saving without
                            // a click keeps it.
                            avatarButton.interactable =
                                !avatarModels[i].Equals(currentSelectedAvatarUrl);
                            if (!avatarButton.interactable)
                            {
                                currentSelectedButton = avatarButton;
                                currentSelectedAvatarUrl = avatarModels[i];
                                tempAvatarUrl = currentSelectedAvatarUrl;
                            }
                        }
                        else
                        {
                            avatarButtons[i].gameObject.SetActive(false);
                        }
                    }
                }),
                new ErrorCallBack((errorHint) =>
                {
                    UiElementManager.Toast(errorHint);
                })));
        }

        private void startNetworkTask(IEnumerator task)
        {
            if(networkRequest!=null)
            {
                StopCoroutine(networkRequest);
            }
            networkRequest = task;
            StartCoroutine(networkRequest);
        }

        /// <summary>
        /// Re-enables the previous pick, disables this button and stores its URL as the pending
        /// pick.
        /// </summary>
        void clickedOnAvatarButton(Button button)
        {
            if (currentSelectedButton != null)
            {
                currentSelectedButton.interactable = true;
            }
            button.interactable = false;
            currentSelectedButton = button;
            
            tempAvatarUrl = button.gameObject
                .GetComponent<AvatarButtonScript>()
                .avatarUrl;
            
        }

        /// <summary>
        /// Copies the pending pick so that AccountDataPage's OnPageStart can preview it on return.
        /// </summary>
        void saveChoosedAvatar()
        {
            currentSelectedAvatarUrl = tempAvatarUrl;
            ClosePage();
        }
    }
}
