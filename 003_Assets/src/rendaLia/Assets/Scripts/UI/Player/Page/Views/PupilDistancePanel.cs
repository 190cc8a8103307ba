/*
 * Adjusts stereo convergence by turning the SDK's left and right eye cameras in opposite
 * directions around Y, driven by a slider whose midpoint 0.5 means no rotation. A reset button
 * restores 0.5, and SetEnable locks or unlocks both controls.
 */
using Sdk;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.Page.Views {
    public class PupilDistancePanel : MonoBehaviour {
        private Slider _pupilDistanceSlider;
        private Button _defaultButton;
        private Transform _leftCamera;
        private Transform _rightCamera;
        private float _maxRotation;

        private void Awake() {
            _pupilDistanceSlider = transform.Find("Slider").GetComponent<Slider>();
            _defaultButton = transform.Find("Reset").GetComponent<Button>();
            _leftCamera = SdkHolder.Sdk.GetLeftEyeCamera().transform;
            _rightCamera = SdkHolder.Sdk.GetRightEyeCamera().transform;
            // Degrees of yaw between the 0.5 midpoint and a progress of 1.5 or -0.5; a full 0.5
            // offset turns each eye by half of this.
            _maxRotation = 7f;

            _pupilDistanceSlider.onValueChanged.AddListener(OnProgressChange);
            // Set after the listener is attached, so a change to 0.5 also resets the camera
            // rotations.
            _pupilDistanceSlider.value = 0.5f;

            _defaultButton.onClick.AddListener(() => {
                _pupilDistanceSlider.value = 0.5f;
            });
        }

        public void SetEnable(bool enable) {
            _pupilDistanceSlider.interactable = enable;
            _defaultButton.interactable = enable;
        }

        /// <summary>
        /// Example: a progress of 1 gives a delta of 0.5 and rotationY 3.5, so the left eye turns
        /// +3.5 degrees and the right eye -3.5 degrees. A progress of 0 reverses the signs.
        /// </summary>
        private void OnProgressChange(float progress) {
            var deltaProgress = progress - 0.5f;
            var rotationY = _maxRotation * deltaProgress;
            _leftCamera.localRotation = Quaternion.Euler(0, 0 + rotationY, 0);
            _rightCamera.localRotation = Quaternion.Euler(0, 0 - rotationY, 0);
        }
    }
}
