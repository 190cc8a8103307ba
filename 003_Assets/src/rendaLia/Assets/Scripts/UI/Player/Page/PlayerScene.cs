/*
 * Player scene root that reports its scene key, supplies the PageManager on the same object, and
 * returns to the main scene whenever its page state is reset.
 */
using UI.Base;

namespace UI.Player.Page {
    public class PlayerScene : BaseScene {
        private PageManager _basePageManager;
        private long _lastExitClickTime;

        protected override string GetSceneKey() {
            return "PlayerScene";
        }

        private new void Awake() {
            SaveStateFlag = false;
            base.Awake();
            _basePageManager = transform.GetComponent<PageManager>();
        }

        public override void ResetPageState() {
            base.ResetPageState();
            // After the base reset, the player scene is left for the main scene.
            Utils.ScenesHelper.GotoMainScene();
        }

        protected override PageManager GetPageManager() {
            return _basePageManager;
        }
    }
}
