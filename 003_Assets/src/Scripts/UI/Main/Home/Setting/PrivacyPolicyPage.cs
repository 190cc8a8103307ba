/*
 * Shows one of three bundled agreement texts in a scrolling popup. Callers open it with
 * showFromBasePageAndIsPrivacy, which passes a showType number in the page bundle.
 * OnPageDataUpdate turns that number into a title and a text asset name and loads the text.
 * UpdateHeightTask then sizes the scroll content to fit, and the text stays transparent until the
 * scroll control has taken its new height.
 */
using Network;
using UI.Base;
using UI.Player.New.View;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.File;

namespace UI.Main.Home.Setting
{
    public class PrivacyPolicyPage : UI.Base.BasePage
    {
        [SerializeField] private Text contentText;

        [SerializeField] private Text title;

        [SerializeField] private GameObject contentSize;

        private static readonly string Path = "/PrivacyPolicyPopup";

        public static void showFromBasePageAndIsPrivacy(UI.Base.BasePage page, int showType)
        {
            var pageBundle = new PageBundle();
            pageBundle.PutData("showType", showType);
            // 显示弹窗
            page.ShowPage(Path, pageBundle);
        }

        public override void OnPageDataUpdate(UI.Base.PageBundle bundle)
        {
            var showType = bundle.GetData<int>("showType");
            var filename = "";
            // showType 0 selects the user agreement and 1 the privacy policy; any other value
            // selects the third agreement file.
            switch (showType)
            {
                case 0:
                    title.text = "用户协议";
                    filename = "user_gd.txt";
                    break;
                case 1:
                    title.text = "隐私政策";
                    filename = "privacy_gd.txt";
                    break;
                default:
                    title.text = "中国移动认证服务协议";
                    filename = "one_key_login_tnc.txt";
                    break;
            }
            var task = FileTool.LoadTextFromAssets(filename, (content) =>
            {
                // Each space becomes two non-breaking spaces, so lines do not wrap at those points
                // and the gaps are wider.
                contentText.text = content.Replace(" ", "\u00A0\u00A0");
                StartCoroutine(UpdateHeightTask()); 
            });

            StartCoroutine(task);
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            contentText.text = "";
        }

        private System.Collections.IEnumerator UpdateHeightTask()
        {
            contentText.color = new Color(1, 1, 1, 0);

            // Waiting one frame lets the Text lay out the new content, so the height read below
            // belongs to the new text.
            yield return null; // wait for text flush

            ViewUtils.SetViewWh(contentSize.transform, 0, ViewUtils.GetViewHeight(contentText.transform));
            contentSize.transform.parent.GetComponent<UI.Player.New.View.ScrollContentControl>().UpdateHeight(
                new CallBack(() => {
                    contentText.color = Color.white;
                }));
        }

        public override void OnDisable()
        {
            // Scrolls back to the first page, so the next opening starts at the top.
            contentSize.transform.parent.GetComponent<UI.Player.New.View.ScrollContentControl>().firstPage();
        }
    }
}
