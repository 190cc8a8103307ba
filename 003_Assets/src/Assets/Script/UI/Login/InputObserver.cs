/*
 * On each enable, hooks the Button on this InputField's parent so that a click passes the field to
 * the FullIME component on _engine, when _engine is set and has one, and then selects the button.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Login
{
    public class InputObserver : MonoBehaviour
    {
        public GameObject _engine;


        private void OnEnable()
        {
            UnityEngine.Debug.Log("InputMethod: OnEnable.");
            var _inputField = transform.GetComponent<InputField>();
            var button = _inputField.transform.parent.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                if (_engine != null)
                {
                    _engine.GetComponent<Ime.FullIME>()
                        ?.onInputFieldChanged(_inputField);
                }

                button.Select();
            });
        }
    }
}
