/*
 * Shows the device battery level on a slider and a percentage text, and swaps the sprite and fill
 * colour by charging state. Awake starts the SDK battery receiver, finds the child widgets and
 * draws the stored values. Later reports arrive as strings through setBattery, which parses them
 * into two static fields and redraws.
 */
using System;
using static Sdk.SdkHolder;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Debug = System.Diagnostics.Debug;

namespace UI.Main.Home.Views
{
    public class BatteryIcon : MonoBehaviour
    {
        private Slider _slider;
        private Text percentageDisplay;
        private Image batteryFillImage;
        private Image batteryImage;
        public Sprite batteryCharging;
        public Sprite batteryNotCharging;

        /// <summary>
        /// Static, so every instance shares the last report; a new icon starts from it, or from 100
        /// and not charging.
        /// </summary>
        private static float _batteryNum = 100;
        public static bool isCharging = false;
        private void Awake()
        {
           

            Sdk.SdkHolder.Sdk.InitBatteryVolClass();
            Sdk.SdkHolder.Sdk.StartBatteryReceiver(gameObject.name);
            
            _slider = transform.Find("Slider").GetComponent<Slider>();
            percentageDisplay = transform.Find("Text").GetComponent<Text>();
            batteryFillImage = transform.Find("Slider/Fill Area/Fill").GetComponent<Image>();
            batteryImage = transform.Find("BatteryImage").GetComponent<Image>();

           
           
            UpdateBatteryDisplay();
        }

        // Update is called once per frame
        void Update()
        {
        }


        private void UpdateBatteryDisplay()
        {
            // The slider gets a copy clamped to 0..100, while the text shows the raw value: 120
            // gives a full slider and "120%".
            var num = _batteryNum;
            if (num > 100) num = 100;
            if (num < 0) num = 0;
            _slider.value = num;
            // 更新百分比文本
            percentageDisplay.text = $"{_batteryNum}%";

            // 根据充电状态设置背景颜色
            batteryFillImage.color = isCharging ? Color.green : Color.white; // 充电时显示绿色，否则显示白色

            _slider.gameObject.SetActive(!isCharging);
            // 根据充电状态设置电池图标
            batteryImage.sprite = isCharging? batteryCharging : batteryNotCharging;

        }

        public bool setBattery(string s)
        {
           Plugin.MobilePluginManager.Log("battery : " + s);
           
            // "85,1" gives level 85 and charging; a bare "85" keeps the whole string as the level
            // and takes the flag as "0".
            var item = s.Split(',');
            string batteryNum = s;
            string batteryIsCharging = "0";
            if (item.Length > 1)
            {
                batteryNum = item[0];
                batteryIsCharging = item[1];
            }



            try
            {
                // On a parse error only a log is written, and the display is still redrawn with
                // whatever was stored before the failing parse.
                _batteryNum = float.Parse(batteryNum);
                isCharging = int.Parse(batteryIsCharging) == 1;
            }
            catch (Exception e)
            {
                LogUtils.Log(e);
            }
            UpdateBatteryDisplay();

            return true;
        }

        void OnApplicationPause(bool pauseStatus)
        {
        }
    }
}
