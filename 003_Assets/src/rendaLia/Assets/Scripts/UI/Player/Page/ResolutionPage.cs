/*
 * Page that switches the 3D flag off through Vr3dFlagHolder while enabled and back on when
 * disabled.
 */
using UI.Base;

namespace UI.Player.Page {
    public class ResolutionPage : BasePage {
        public const string Path = "/ResolutionPanel";

        private void OnEnable() {
            Vr3dFlagHolder.On3dFlagValueChange(false);
        }

        private void OnDisable() {
            base.OnDisable();
            Vr3dFlagHolder.On3dFlagValueChange(true);
        }
    }
}
