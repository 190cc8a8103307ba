/*
 * Adds the scene back event to the button unless the inspector already set persistent listeners,
 * and attaches pointer-enter audio.
 */
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class BackButtonScript : MonoBehaviour
    {
        void Awake()
        {
            var button = transform.GetComponent<Button>();
            if (button.onClick.GetPersistentEventCount() == 0)
            {
                button.onClick.AddListener(BaseScene.BackEvent);
            }

            AudioSourceCommon.AttachPointEnterAudio(transform);
        }
    }
}
