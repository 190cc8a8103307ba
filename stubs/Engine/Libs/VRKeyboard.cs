// Stand-in for the VR Keyboard asset (VRKeyboard.Utils.KeyboardManager): its text lives in inputText.
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace VRKeyboard.Utils
{
    public class KeyboardManager : MonoBehaviour
    {
        public Text inputText;
        public int maxInputLength = 30; // the prefab's value
        public Transform keys;
        bool capslock;

        void Awake()
        {
            if (inputText == null) // the asset's prefab holds the text; make it as the scene would
            {
                inputText = new GameObject("inputText").AddComponent<Text>();
                inputText.transform.SetParent(transform, false);
            }
            if (keys == null)
            {
                keys = new GameObject("keys").transform;
                keys.SetParent(transform, false);
                foreach (var k in "0123456789abcdefghijklmnopqrstuvwxyz".Select(c => c.ToString()).Concat(new[] { "CapsLock", "Backspace", "Clear" }))
                {
                    var key = new GameObject(k);
                    key.transform.SetParent(keys, false);
                    var label = new GameObject("Text").AddComponent<Text>();
                    label.transform.SetParent(key.transform, false);
                    label.text = k;
                    var b = key.AddComponent<Button>();
                    if (k == "CapsLock") b.onClick.AddListener(() => capslock = !capslock);
                    else if (k == "Backspace") b.onClick.AddListener(Backspace);
                    else if (k == "Clear") b.onClick.AddListener(Clear);
                    else b.onClick.AddListener(() => GenerateInput(label.text));
                }
            }
        }

        public void GenerateInput(string s)
        {
            if (inputText.text.Length > maxInputLength) return;
            inputText.text += capslock ? s.ToUpperInvariant() : s;
        }

        public void Backspace()
        {
            if (inputText.text.Length > 0) inputText.text = inputText.text.Remove(inputText.text.Length - 1);
        }

        public void Clear() => inputText.text = "";
    }
}
