// Stand-in for the VR Keyboard asset (VRKeyboard.Utils.KeyboardManager): its text lives in inputText.
using UnityEngine;
using UnityEngine.UI;

namespace VRKeyboard.Utils
{
    public class KeyboardManager : MonoBehaviour
    {
        public Text inputText;
        public int maxInputLength;

        void Awake()
        {
            if (inputText == null) // the asset's prefab holds the text; make it as the scene would
            {
                inputText = new GameObject("inputText").AddComponent<Text>();
                inputText.transform.SetParent(transform, false);
            }
        }

        public void Backspace()
        {
            if (inputText.text.Length > 0) inputText.text = inputText.text.Remove(inputText.text.Length - 1);
        }

        public void Clear() => inputText.text = "";
    }
}
