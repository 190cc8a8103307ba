using UI.Base;
using UnityEngine;

namespace UI.Main.Utils
{
    public static class ThirdUrlUtils
    {
        private const string ThirdUrlSby = "sby://";

        public static bool OpenUrl(MonoBehaviour monoBehaviour, string url)
        {
            if (url?.ToLower().StartsWith(ThirdUrlSby) == true)
            {
                string id = url.Substring(ThirdUrlSby.Length);
                OpenSby(monoBehaviour, id);
                return true;
            }

            return false;
        }

        private static void OpenSby(MonoBehaviour monoBehaviour,string id)
        {
            if (Sdk.SdkHolder.Sdk.Is6Dof())
            {
                // When the app is missing, only the install runs and the id is not used.
                var enumerator = SbyUtils.CheckSby() ? SbyUtils.OpenSby(id) : SbyUtils.InstallApk();
                monoBehaviour.StartCoroutine(enumerator);
                return;
            }

            UiElementManager.Toast("当前版本暂不支持该VR云游戏，请到营业厅体验");
        }
    }
}
