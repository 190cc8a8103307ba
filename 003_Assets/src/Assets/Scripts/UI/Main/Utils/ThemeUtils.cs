/*
 * Keeps the skybox choice and a theme colour in static state. SetSkyBox swaps
 * RenderSettings.skybox between two material resources and, for a non-empty path, puts the loaded
 * panorama texture on the material. It then saves the path to prefs, recomputes the theme colour
 * and invokes every registered callback. Listeners join and leave through Add and Remove, and a
 * duplicate registration is ignored. GetSkyBoxName reads the saved path back.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Network;
using UnityEngine;
using Utils;

namespace UI.Main.Utils
{
    public static class ThemeUtils
    {
        private const string KeySkyBoxPath = "KeySkyBoxPath";
        /// <summary>
        /// The shader property id is cached once so that each SetTexture call can skip a string
        /// lookup.
        /// </summary>
        private static readonly int Tex = Shader.PropertyToID("_Tex");

        /// <summary>
        /// SetSkyBox walks this list with foreach, so a callback must not add or remove listeners
        /// while it runs, since changing a List during enumeration throws.
        /// </summary>
        private static readonly List<CallBack> CallBacks = new();

        private static readonly ThemeColor SWhiteColor = new ThemeColor
        {
            pureColor = new Color(1, 1, 1, 1),
            beginColor = new Color(1, 1, 1, 1),
            endColor = new Color(1, 1, 1, 1),
            degree = 0,
        };

        /// <summary>
        /// Until SetSkyBox runs, GetThemeColor returns white.
        /// </summary>
        private static ThemeColor SThemeColor = SWhiteColor;

        public static void AddThemeChangeCallBack(CallBack callBack)
        {
            if (CallBacks.Contains(callBack))
            {
                return;
            }

            CallBacks.Add(callBack);
        }

        public static void RemoveThemeChangeCallBack(CallBack callBack)
        {
            if (CallBacks.Contains(callBack))
            {
                CallBacks.Remove(callBack);
            }
        }

        public static void SetSkyBox(string path)
        {
            // A null or empty path selects the six-sided material and sets no texture.
            if (string.IsNullOrEmpty(path))
            {
                //全景不设置天空盒
                SwitchSkyBox(true);
            }
            else
            {
                //设置天空盒
                SwitchSkyBox(false);
                // SwitchSkyBox must run first, because the texture goes onto whatever material
                // RenderSettings.skybox holds at that moment.
                var panorama = Resources.Load(path, typeof(Texture)) as Texture;
                RenderSettings.skybox.SetTexture(Tex, panorama);
            }

            // The path is saved even when it is empty, so an empty value in prefs means no
            // panorama.
            PrefsUtils.SetString(KeySkyBoxPath, path);

            // The colour is updated before the callbacks run, so listeners read the new value.
            SetThemeColor(path);

            foreach (var callBack in CallBacks)
            {
                callBack?.Invoke();
            }
        }

        public static void SwitchSkyBox(bool sixSidedFlag)
        {
            // A true flag loads the purple nebula material, and a false one loads the daytime
            // material.
            RenderSettings.skybox = Resources.Load(sixSidedFlag ? "Skybox/Skybox Purple Nebula/materials/SkyboxPurpleNebula_Material" : "Skybox/Materials/Skybox_Daytime", typeof(Material)) as Material;
        }

        private static void SetThemeColor(string path)
        {
            // Checks are substring tests in order, so "Skybox/Cubemaps/pano4" takes the first
            // branch and gets blue.
            if (path?.Contains("pano4") == true)
            {
                SThemeColor = new ThemeColor
                {
                    pureColor = new Color(0, 0, 1, 1),
                    beginColor = new Color(0, 0, 1, 1),
                    endColor = new Color(0, 0, 1, 1),
                    degree = 0,
                };
            }
            else if (path?.Contains("pano1") == true)
            {
                SThemeColor = new ThemeColor
                {
                    pureColor = new Color(0, 1, 0, 1),
                    beginColor = new Color(0, 1, 0, 1),
                    endColor = new Color(0, 1, 0, 1),
                    degree = 0,
                };
            }
            else if (path?.Contains("pano5") == true)
            {
                SThemeColor = new ThemeColor
                {
                    pureColor = new Color(1, 0, 0, 1),
                    beginColor = new Color(1, 0, 0, 1),
                    endColor = new Color(1, 0, 0, 1),
                    degree = 0,
                };
            }
            else
            {
                // A null path or one with no match falls back to white.
                SThemeColor = SWhiteColor;
            }


            SThemeColor = SWhiteColor;
        }

        public static ThemeColor GetThemeColor()
        {
            return SThemeColor;
        }

        public static string GetSkyBoxName()
        {
            string path = PrefsUtils.GetString(KeySkyBoxPath);
            // The stored path "Skybox/Cubemaps/pano4" is reported as an empty string, the same as
            // having no panorama.
            if ("Skybox/Cubemaps/pano4".Equals(path))
            {
                path = "";
            }

            return path;
        }
    }

    /// <summary>
    /// Holds a flat colour plus begin and end colours and a degree value; the class only sets these
    /// fields.
    /// </summary>
    public class ThemeColor
    {
        public Color pureColor;
        public Color beginColor;
        public Color endColor;
        public float degree;
    }
}
