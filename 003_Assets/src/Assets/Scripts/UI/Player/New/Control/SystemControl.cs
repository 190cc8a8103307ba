/*
 * Links the player menu's volume and brightness sliders to the headset SDK. It turns slider
 * progress from 0 to 1 into device volume steps and a light level from 0 to 255, and back again.
 * UpdateSound and UpdateLight read the device and send the values to the menu through the
 * callbacks set by the properties. OnSoundChange and OnLightLevelChange write slider changes to
 * the device. Brightness is set back to its value at construction on pause, and the user's level
 * is set again on resume.
 */
using System;
using Media;
using Network;
using UI.Media;

namespace UI.Player.New.Control
{
    public class SystemControl
    {
        /// <summary>
        /// Brightness when this object was built, set again whenever the app pauses.
        /// </summary>
        private readonly int _systemLightLevel;
        private int _lastLightLevel;

        private float _customVolume;
        private float _currentVolume;
        private float _currentLightLevel;
        private CallBack<bool> _updateMuteToggle;
        private  CallBack<float> _updateVolumeProgress;
        private  CallBack<float> _updateLightProgress;

        public CallBack<float> UpdateVolumeProgress
        {
            set => _updateVolumeProgress = value;
        }

        public CallBack<float> UpdateLightProgress
        {
            set => _updateLightProgress = value;
        }

        public SystemControl()
        {
            _systemLightLevel = Sdk.SdkHolder.Sdk.GetLightLevel();
        }

        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                _lastLightLevel = Sdk.SdkHolder.Sdk.GetLightLevel();
                Sdk.SdkHolder.Sdk.SetLightLevel(_systemLightLevel);
            }
            else
            {
                // A saved level of 0 or 1 is not set again on resume.
                if (_lastLightLevel > 1)
                {
                    Sdk.SdkHolder.Sdk.SetLightLevel(_lastLightLevel);
                }
            }
        }

        public void OnSoundChange(float progress)
        {
            // Progress within 0.00001 of the last value is ignored, so a value just pushed by
            // UpdateSound is not written back.
            if (Math.Abs(_currentVolume - progress) < 0.00001)
            {
                return;
            }
            var max = Sdk.SdkHolder.Sdk.GetMaxVolumeNumber();
            var cur = Sdk.SdkHolder.Sdk.GetCurrentVolumeNumber();
            // Truncates: 15 steps at progress 0.5 gives volume 7.
            var vol = (int)(max * progress);
            _currentVolume = progress;

            if (cur != vol)
            {
                Sdk.SdkHolder.Sdk.SetVolumeNum(vol);
            }

            // Only a volume above zero is kept as the level to show again when mute is turned off.
            if (progress > 0)
            {
                _customVolume = progress;
                _updateMuteToggle?.Invoke(false);
            }
        }

        public void OnLightLevelChange(float progress)
        {
            if (Math.Abs(_currentLightLevel - progress) < 0.00001)
            {
                return;
            }
            var cur = Sdk.SdkHolder.Sdk.GetLightLevel();
            // Truncates: progress 0.5 gives level 127.
            var light = (int)(255 * progress);
            if (cur != light)
            {
                Sdk.SdkHolder.Sdk.SetLightLevel(light);
            }
        }

        public void UpdateSound()
        {
            var max = Sdk.SdkHolder.Sdk.GetMaxVolumeNumber();
            var cur = Sdk.SdkHolder.Sdk.GetCurrentVolumeNumber();
            // With no volume steps, or a current value above the maximum, no progress is sent;
            // this avoids dividing by zero and a progress above 1.
            if (max == 0 ||
                cur > max)
            {
                return;
            }
            var progress = cur / (float)max;
            _currentVolume = progress;
            _updateVolumeProgress?.Invoke(progress);
        }

        public void UpdateLight()
        {
            var progress = Sdk.SdkHolder.Sdk.GetLightLevel() / 255.0f;
            _currentLightLevel = progress;
            _updateLightProgress?.Invoke(progress);
        }

        /// <summary>
        /// Changes only the slider: 0 when muted, or the last volume above zero when unmuted.
        /// </summary>
        private void OnMuteChange(bool enable)
        {
            if (enable)
            {
                _updateVolumeProgress?.Invoke(0);
            }
            else
            {
                _updateVolumeProgress?.Invoke(_customVolume);
            }
        }
    }
}
