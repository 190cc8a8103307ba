/*
 * Persists the player's settings as JSON in prefs, with one slot per player type. Load must run
 * first: it picks the type from the video's VR and live flags, reads that slot, and applies
 * brightness, camera position and pupil distance, or starts from defaults. Each Persistent method
 * updates one field of the shared settingPersistentInfo and rewrites the whole slot through Save.
 */
using UnityEngine;
using UI.Player.New.Control;
using Newtonsoft.Json;

namespace UI.Player.New.SettingPersistent
{
    /// <summary>
    /// 设置持久化
    /// </summary>
    public class SettingPersistentControl : MonoBehaviour
    {
        /// <summary>
        /// The player type number is appended to this key, so each type has its own slot. For
        /// example, type 2 reads and writes "KeySettingPersistentInfoMultiple2".
        /// </summary>
        private const string KeySettingPersistentInfo = "KeySettingPersistentInfoMultiple";

        public int playerType;
        public SettingPersistentInfo settingPersistentInfo;

        private void Init()
        {
            // VR mode takes priority over the live flag. VR gives 3, a non-live video gives 2, and
            // a live video gives 1.
            var vrMode = VideoInfo.vrModel != Model.ModelSwitchData.VrModelEnum.Normal;
            var isTradition = !VideoInfo.liveFlag;

            if (vrMode)
            {
                playerType = 3;
            }
            else if (isTradition)
            {
                playerType = 2;
            }
            else
            {
                playerType = 1;
            }
        }

        /// <summary>
        /// 持久化播放器空间位置
        /// </summary>
        /// <param name="sPosition">位置值</param>
        public void PersistentPosition(int sPosition)
        {
            // Relies on Load having already set playerType and settingPersistentInfo.
            settingPersistentInfo.SPosition = sPosition;
            Save();
        }

        /// <summary>
        /// 持久化播放器亮度
        /// </summary>
        public void PersistentScreenLight(float screenLight)
        {
            settingPersistentInfo.ScreenLight = screenLight;
            Save();
        }

        /// <summary>
        /// 持久化播放器瞳距
        /// </summary>
        public void PersistentPupilDistance(int pupilDistance, bool mode360Flag)
        {
            // The 360 and ordinary pupil distances are stored separately. Load applies the 360
            // value only for type 3.
            if (mode360Flag)
            {
                settingPersistentInfo.PupilDistance360 = pupilDistance;
            }
            else
            {
                settingPersistentInfo.PupilDistance = pupilDistance;
            }
            Save();
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        private void Save()
        {
            var value = JsonConvert.SerializeObject(settingPersistentInfo);
            // Writes the whole object each time, so every field stored in the slot is overwritten
            // together.
            Utils.PrefsUtils.SetString(KeySettingPersistentInfo + playerType, value);
        }

        public void Load(PlayerCameraControl playerCameraControl, SystemControl systemControl)
        {
            Init();
            var value = Utils.PrefsUtils.GetString(KeySettingPersistentInfo + playerType);
            // A missing or empty slot falls back to default settings.
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    settingPersistentInfo = JsonConvert.DeserializeObject<SettingPersistentInfo>(value);
                    // Stored brightness is divided by 10 before it is applied, so 7 becomes 0.7.
                    LightControl.OnLightValueChange(settingPersistentInfo.ScreenLight / 10f);
                    // Camera position is not applied in VR mode.
                    if (playerType != 3) playerCameraControl.SwitchCameraPosition(settingPersistentInfo.SPosition);
                    // Maps the stored distance to a scale with (d + 12) / 24. For example, -12
                    // gives 0, 0 gives 0.5, and 12 gives 1.0.
                    var scale = ((playerType == 3 ? settingPersistentInfo.PupilDistance360 : settingPersistentInfo.PupilDistance) + 12) / 24f;
                    playerCameraControl.ChangePupilDistance(scale);
                }
                catch (System.Exception e)
                {
                    // Any failure while parsing or applying is logged and the settings are reset
                    // to defaults. Values applied before the failure stay in effect.
                    Utils.LogUtils.Log(e);
                    settingPersistentInfo = new SettingPersistentInfo();
                }
            }
            else
            {
                settingPersistentInfo = new SettingPersistentInfo();
            }
        }

        /// <summary>
        /// A new instance holds all zeros, which become the defaults when a slot is missing or
        /// cannot be read.
        /// </summary>
        public class SettingPersistentInfo
        {
            public int SPosition { get; set; }
            public float ScreenLight { get; set; }
            public int PupilDistance { get; set; }
            public int PupilDistance360 { get; set; }
        }
    }
}
