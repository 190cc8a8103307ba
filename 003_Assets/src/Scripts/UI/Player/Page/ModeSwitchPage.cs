/*
 * While this page is enabled, the shared 3D flag is held false, and disabling the page sets it
 * back to true.
 */
using UI.Base;

namespace UI.Player.Page
{
    //这是一个功能页面
    public class ModeSwitchPage : BasePage
    {
        public const string Path = "/ModeSwitchPanel";

        private void OnEnable()
        {
            Vr3dFlagHolder.On3dFlagValueChange(false);
        }

        private void OnDisable()
        {
            base.OnDisable();
            Vr3dFlagHolder.On3dFlagValueChange(true);
        }
    }
}
