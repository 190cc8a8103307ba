/*
 * Small helpers for UI sizes, play-time formatting, saved preferences, logging, scene switching,
 * encrypting fields before they are sent, masking phone numbers and truncating floats.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utils
{
    // Sizes of UI objects (their RectTransform's sizeDelta).
    public static class ViewUtils
    {
        /// <summary>
        /// A Transform that is not a RectTransform counts as size zero, and SetViewWh leaves it
        /// untouched.
        /// </summary>
        public static Vector2 GetViewSize(this UnityEngine.Transform t) => t is RectTransform r ? r.sizeDelta : Vector2.zero;
        public static float GetViewWidth(this UnityEngine.Transform t) => t.GetViewSize().x;
        public static float GetViewHeight(this UnityEngine.Transform t) => t.GetViewSize().y;
        /// <summary>
        /// Keeps the current height and changes only the width.
        /// </summary>
        public static void SetViewW(this UnityEngine.Transform t, float w) => t.SetViewWh(w, t.GetViewHeight());

        public static void SetViewWh(this UnityEngine.Transform t, float w, float h)
        {
            if (t is RectTransform r) r.sizeDelta = new Vector2(w, h);
        }
    }

    public static class TimeUtils
    {
        /// <summary>
        /// Unix milliseconds are the same whatever the local offset.
        /// </summary>
        public static long GetTime() => DateTimeOffset.Now.ToUnixTimeMilliseconds();

        // A play time in ms as "m:ss" or "h:mm:ss"; a total time rounds up to the whole second.
        public static string GetPlayTime(float ms, bool roundUp = false)
        {
            // With ms = 61500, rounding down gives 61 s and "01:01", while roundUp gives 62 s and
            // "01:02". A negative value clamps to 0 and gives "00:00".
            var seconds = (long)(roundUp ? Math.Ceiling(ms / 1000) : Math.Floor(ms / 1000));
            var t = TimeSpan.FromSeconds(Math.Max(0, seconds));
            // The hours branch shows TotalHours without padding: 3725000 ms gives "1:02:05".
            return t.Hours > 0 ? $"{(int)t.TotalHours}:{t.Minutes:00}:{t.Seconds:00}" : $"{t.Minutes:00}:{t.Seconds:00}";
        }
    }

    public static class PrefsUtils
    {
        /// <summary>
        /// PlayerPrefs returns an empty string for a key that was never set.
        /// </summary>
        public static string GetString(string key) => PlayerPrefs.GetString(key);

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            // Save writes to disk at once instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }
    }

    public static class LogUtils
    {
        public static void Log(object msg) => UnityEngine.Debug.Log(msg);
        public static void ALog(string msg) => UnityEngine.Debug.Log(msg);
    }

    public static class ScenesHelper
    {
        public static void GotoPlayerScene() => Goto("PlayerScene");
        public static void GotoMainScene() => Goto("MainScene");

        private static void Goto(string scene)
        {
            // The current scene is recorded before the named scene is loaded. That scene must be
            // in the build's scene list.
            UI.Base.BaseScene.SaveCurrentScene();
            SceneManager.LoadScene(scene);
        }
    }

    // What the client sends of phone numbers, codes and passwords: AES-128-ECB (PKCS7) with the app's key, as hex.
    public static class IOUtils
    {
        private const string Key = "luoyan-vr-portal";

        public static string EncryptString(string plain)
        {
            // Null and empty input are returned unchanged, without being encrypted.
            if (string.IsNullOrEmpty(plain)) return plain;
            using var aes = Aes.Create();
            // Setting a key whose byte length AES does not accept throws.
            aes.Key = Encoding.UTF8.GetBytes(Key);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            using var encryptor = aes.CreateEncryptor();
            var bytes = Encoding.UTF8.GetBytes(plain);
            // PKCS7 always adds padding, so an 11-character input fills one 16-byte block and
            // gives 32 lowercase hex characters with the dashes removed.
            return BitConverter.ToString(encryptor.TransformFinalBlock(bytes, 0, bytes.Length)).Replace("-", "").ToLowerInvariant();
        }
    }

    public static class TextUtils
    {
        public static string HidePhoneNumber(string phone) =>
            phone != null && phone.Length >= 7 ? phone.Substring(0, 3) + "****" + phone.Substring(phone.Length - 4) : phone;
    }
}

namespace UI
{
    public static class FloatExtensions
    {
        /// <summary>
        /// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public static int ToInt(this float f) => (int)f;
    }
}
