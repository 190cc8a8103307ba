/*
 * Connects a light-level slider to a SystemControl in both directions: slider moves are sent to
 * OnLightLevelChange, and SystemControl pushes progress back through UpdateLightProgress. Update
 * asks SystemControl to refresh the light every frame once one is set.
 */
using UI.Player.New.Control;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New {
    public class LightPanel : MonoBehaviour {
        private Slider _lightSlider;
        private SystemControl _systemControl;

        private void Awake() {
            _lightSlider = transform.Find("Slider").GetComponent<Slider>();
            // Awake dereferences _systemControl directly, so SetSystemControl must have run before
            // this object wakes.
            _lightSlider.onValueChanged.AddListener(_systemControl.OnLightLevelChange);

            _systemControl.UpdateLightProgress = s1 => {
                // Pushed values are dropped while the slider is inactive in the hierarchy.
                if (_lightSlider.gameObject.activeInHierarchy) {
                    _lightSlider.value = s1;
                }
            };
        }

        public void SetSystemControl(SystemControl systemControl) {
            _systemControl = systemControl;
        }

        private void Update() {
            _systemControl?.UpdateLight();
        }

    }
}
