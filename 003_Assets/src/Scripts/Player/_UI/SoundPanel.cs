/*
 * Binds the volume slider to SystemControl. Slider moves call OnSoundChange, and SystemControl
 * pushes volume back through UpdateVolumeProgress, which is ignored while the slider is inactive.
 * Update polls UpdateSound every frame. SetSystemControl must be called before Awake, which
 * dereferences the control.
 */
using UI.Player.New.Control;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Player.New
{
    public class SoundPanel : MonoBehaviour
    {
        private Slider _volumeSlider;
        private SystemControl _systemControl;

        private void Awake()
        {
            _volumeSlider = transform.Find("Slider").GetComponent<Slider>();
            _volumeSlider.onValueChanged.AddListener(_systemControl.OnSoundChange);
            _systemControl.UpdateVolumeProgress = s1 =>
            {
                if (_volumeSlider.gameObject.activeInHierarchy)
                {
                    _volumeSlider.value = s1;
                }
            };
        }

        public void SetSystemControl(SystemControl systemControl)
        {
            _systemControl = systemControl;
        }

        // Update is called once per frame
        private void Update()
        {
            _systemControl?.UpdateSound();
        }
    }
}
