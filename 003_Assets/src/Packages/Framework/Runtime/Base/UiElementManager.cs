/*
 * Shows toasts, text dialogs and a loading marker as new objects under the current scene's child
 * named Canvas. At most one of each kind is kept in a static field, so a new one replaces the old.
 * Coroutines such as the toast timer run on the ImageRecycler instance, because a static class
 * cannot run them itself.
 */
using System.Collections;
using Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Base
{
    // Toasts, dialogs and the loading mark, made as plain objects under the current scene's canvas.
    public static class UiElementManager
    {
        private const int ToastSeconds = 2;
        private static GameObject _toast, _dialog, _loading;

        /// <summary>
        /// Null when there is no current scene or no child named Canvas, in which case the new
        /// objects get no parent.
        /// </summary>
        private static Transform Canvas => BaseScene.CurrentScene != null ? BaseScene.CurrentScene.transform.Find("Canvas") : null;

        private static GameObject Make(string name, Transform parent, string text)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (text != null) go.AddComponent<Text>().text = text;
            return go;
        }

        public static void Toast(string msg) => Toast(msg, ToastSeconds);

        public static void Toast(string msg, int duration)
        {
            if (_toast != null) Object.Destroy(_toast);
            var toast = _toast = Make("Toast", Canvas, msg);
            // The timer holds its own toast, so a replaced toast's timer does not remove the toast
            // that replaced it. The null check in DestroyLater skips a toast that is already
            // destroyed.
            StartTask(DestroyLater(toast, duration));
        }

        private static IEnumerator DestroyLater(GameObject go, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (go != null) Object.Destroy(go);
        }

        public static void StartLoading()
        {
            // Repeated calls keep the single marker, and one StopLoading removes it however many
            // StartLoading calls came before.
            if (_loading == null) _loading = Make("Loading", Canvas, null);
        }

        public static void StopLoading()
        {
            if (_loading != null) Object.Destroy(_loading);
            _loading = null;
        }

        public static void ShowDialog(string msg, string buttonText, UnityAction onClick = null) => Dialog(msg, buttonText, onClick, null, null);

        /// <summary>
        /// The retry button and the cancel button both close the dialog. Cancel runs nothing after
        /// that.
        /// </summary>
        public static void ShowErrorDialog(string hint, UnityAction retry) => Dialog(hint, "重试", retry, "取消", null);

        public static void ShowErrorDialog(string msg, string buttonText, UnityAction onClick) => Dialog(msg, buttonText, onClick, "取消", null);

        public static void ShowErrorDialog(string msg, string buttonText, UnityAction onClick, UnityAction onCancel) =>
            Dialog(msg, buttonText, onClick, "取消", onCancel);

        // A dialog: its message, a button, and a cancel button where one is given; a button closes the dialog.
        private static void Dialog(string msg, string okText, UnityAction onOk, string cancelText, UnityAction onCancel)
        {
            if (_dialog != null) Object.Destroy(_dialog);
            var dialog = _dialog = Make("Dialog", Canvas, msg);
            AddButton(dialog, "Button", okText, onOk);
            if (cancelText != null) AddButton(dialog, "CancelButton", cancelText, onCancel);
        }

        private static void AddButton(GameObject dialog, string name, string text, UnityAction action)
        {
            var button = Make(name, dialog.transform, text).AddComponent<Button>();
            button.onClick.AddListener(() =>
            {
                // The dialog is destroyed before the action runs, so an action that opens another
                // dialog gets a new one.
                Object.Destroy(dialog);
                action?.Invoke();
            });
        }

        public static void ShowCustomDialog(GameObject dialogPrefab, CallBack<GameObject> onCreated)
        {
            // Custom dialogs are not kept in _dialog, so they do not replace one another.
            // CustomDialog.Dismiss destroys one.
            var dialog = Object.Instantiate(dialogPrefab, Canvas);
            dialog.SetActive(true);
            onCreated?.Invoke(dialog);
        }

        public static void StartTask(IEnumerator task) => ImageRecycler.GetInstance().StartCoroutine(task);

        /// <summary>
        /// Only stops the task when given the same IEnumerator object that was passed to StartTask.
        /// </summary>
        public static void StopTask(IEnumerator task) => ImageRecycler.GetInstance().StopCoroutine(task);
    }

    public class CustomDialog : MonoBehaviour
    {
        public void Dismiss() => Destroy(gameObject);
    }

}

namespace UI
{
    public static class AudioExtensions
    {
        public static void AttachPointEnterAudio(this UnityEngine.Transform t) => AudioSourceCommon.AttachPointEnterAudio(t);
    }
}

namespace UI.Event
{
    public static class LoginStateChangeEvent
    {
        private static event System.Action<bool> Listeners;
        public static void OnLoginStateChange(bool isLogin) => Listeners?.Invoke(isLogin);
        /// <summary>
        /// Adding the same listener twice makes it run twice per change, until it has been
        /// unregistered as many times.
        /// </summary>
        public static void RegisterListener(System.Action<bool> listener) => Listeners += listener;
        public static void UnRegisterListener(System.Action<bool> listener) => Listeners -= listener;
    }
}
