/*
 * Implements the plugin's UI interface so Java code can show and hide the Unity loading indicator
 * by calling these methods by name.
 */
using UI.Base;

namespace Plugin
{
    public class UiManager : UnityEngine.AndroidJavaProxy
    {
        public UiManager() : base("com.selmelin.hy.vr.plugin.IUiManager")
        {
        }

        public void showLoadingDialog()
        {
            UiElementManager.StartLoading();
        }

        public void hideLoadingDialog()
        {
            UiElementManager.StopLoading();
        }
    }
}
