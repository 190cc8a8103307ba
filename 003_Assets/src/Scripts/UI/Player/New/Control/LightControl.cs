/*
 * Shares one brightness value, starting at 1, between any code that subscribes to it. A caller
 * sets a new value through OnLightValueChange, which stores it and then hands it to every
 * registered listener.
 */
using System.Collections.Generic;

namespace UI.Player.New.Control
{
    /// <summary>
    /// 亮度设置
    /// </summary>
    public static class LightControl
    {
        private static readonly List<LightValueChange> LightValueListeners = new List<LightValueChange>();
        public delegate void LightValueChange(float s1);

        public static float LightValue = 1f;

        //亮度
        public static void AddListener(LightValueChange listener)
        {
            // Adding a delegate that is already registered is ignored, so each listener runs at
            // most once per change.
            if (LightValueListeners.Contains(listener))
            {
                return;
            }

            LightValueListeners.Add(listener);
        }

        public static void RemoveListener(LightValueChange listener)
        {
            LightValueListeners.Remove(listener);
        }

        public static void OnLightValueChange(float value)
        {
            LightValue = value;
            // Listeners run in the order they were added, and each gets the value that has already
            // been stored.
            foreach (var listener in LightValueListeners)
            {
                listener.Invoke(LightValue);
            }
        }
    }
}
