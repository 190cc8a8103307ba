/*
 * Checks the server for a newer app version and, when one is found, opens the update page with
 * that release's data. CheckUpdate always sends the request and runs it as a coroutine on the
 * calling page. With showError set, it also shows a toast for "no update" and for failures. A
 * static flag is set once a response arrives, after which CheckUpdateByFlag sends no further
 * requests.
 */
using Model.Response;
using Plugin;
using UI.Base;
using UnityEngine;
using Network;
using UI.Main.Mine;

namespace UI.Main.Home
{
    public class AppUpdatePage : BasePage<AppUpdatePageState>
    {
        public const string Path = "/AppUpdate";
        public const string KeyUpdateData = "KeyUpdateData";
        /// <summary>
        /// Set only in the success callback, never on request failure, so a failed check is retried
        /// on the next CheckUpdateByFlag call.
        /// </summary>
        private static bool _checkUpdateFlag=false;

        private void Awake()
        {
            base.Awake();
        }

        protected override AppUpdatePageState GetPageState()
        {
            return new AppUpdatePageState();
        }

        public static void CheckUpdateByFlag(BasePage monoBehaviour)
        {
            if (!_checkUpdateFlag)
            {
                CheckUpdate(monoBehaviour, false);
            }
        }
        public static void CheckUpdate(BasePage monoBehaviour, bool showError)
        {
            var getMyResumeRequest = NetworkHelper.SendHttpGetRequest<GetAppUpdateResponse>
            (UrlConstants.GetAppUpdateUrl(),
                (response) =>
                {
                    // A null body is treated as already up to date and still counts as a completed
                    // check.
                    if (response.body == null)
                    {
                        _checkUpdateFlag = true;
                        if (showError)
                        {
                            UiElementManager.Toast("已经是最新版本！");
                        }

                        return;
                    }

                    var newVersion = response.body[0].version;
                    var curVersion = MobilePluginManager.GetAppVersionName();
                    // For example, "1.10" against "1.9" compares 10 with 9, so the result is
                    // positive and the update page opens.
                    if (CompareVersion(newVersion, curVersion) > 0)//new > old
                    {
                        var bundle = new PageBundle();
                        bundle.PutData(KeyUpdateData, response.body[0]);
                        monoBehaviour.ShowPage(Path, bundle);
                    }
                    else if (showError)
                    {
                        UiElementManager.Toast("已经是最新版本！");
                    }
                    _checkUpdateFlag = true;
                },
                "获取升级信息失败！",
                (hint) =>
                {
                    if (showError)
                    {
                        UiElementManager.Toast(hint);
                    }
                },
                true,
                true);
            // The request runs as a coroutine of the given page, so its callbacks depend on that
            // page staying active.
            monoBehaviour.StartCoroutine(getMyResumeRequest);
        }
        public static string GetDownloadUrl(string path)
        {
            return "https://content.example/nas/" + path;
        }

        /// <summary>
        /// Pads the shorter version with "0" segments, so "1.2" equals "1.2.0". Numeric segments
        /// compare as integers and any other segment compares in ordinal string order. A null
        /// version counts as empty.
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            var pa = (a ?? "").Split('.');
            var pb = (b ?? "").Split('.');
            for (var i = 0; i < System.Math.Max(pa.Length, pb.Length); i++)
            {
                var sa = i < pa.Length ? pa[i] : "0";
                var sb = i < pb.Length ? pb[i] : "0";
                int x, y;
                if (int.TryParse(sa, out x) && int.TryParse(sb, out y))
                {
                    if (x != y) return x.CompareTo(y);
                }
                else
                {
                    var c = string.CompareOrdinal(sa, sb);
                    if (c != 0) return c;
                }
            }
            return 0;
        }
    }

    public class AppUpdatePageState
    {
    }
}
