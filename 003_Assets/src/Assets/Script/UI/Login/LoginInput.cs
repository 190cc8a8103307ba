/*
 * Attaches to an InputField whose parent has a Button. Clicking that button points the
 * InputMethodEngine on _engine at this field and, when _LoginPanel is set, activates the engine
 * and moves the panel to x = -130. OnSelected repeats that routing for a selection event, and
 * AddListener registers such callbacks on a component's EventTrigger, creating the trigger when it
 * is absent.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventTriggerType = UnityEngine.EventSystems.EventTriggerType;

namespace Login
{
    public class LoginInput : MonoBehaviour
    {
        public GameObject _LoginPanel;
        public GameObject _engine;
        private InputField _inputField;
        private Animator _animator;
        /// <summary>
        /// The Animator parameter hashes are computed once per type and shared by every instance.
        /// </summary>
        private readonly static int Selected = Animator.StringToHash("Selected");
        private readonly static int Normal = Animator.StringToHash("Normal");
        /// <summary>
        /// Because it is static, it holds the button last clicked across all LoginInput instances,
        /// not one per field.
        /// </summary>
        private static Button _lastButton;


        private void Awake()
        {
            Debug.Log("InputMethod: Awake.");
            _inputField = gameObject.GetComponent<InputField>();
            var button = _inputField.transform.parent.GetComponent<Button>();
            _animator = gameObject.GetComponent<Animator>();
            button.onClick.AddListener(() =>
            {
                if (_engine != null)
                {
                    // The engine is retargeted to this field before it is shown, so typed input
                    // goes to the field whose button was clicked; if _engine has no
                    // InputMethodEngine component, this line throws.
                    _engine.GetComponent<Ime.InputMethodEngine>()._inputField = _inputField;
                    if (_LoginPanel != null)
                    {
                        _engine.SetActive(true);
                        // The panel's local position is set to a fixed value, not offset, so
                        // repeated clicks leave it at the same place.
                        _LoginPanel.GetComponent<RectTransform>().localPosition =
                            new Vector3(-130, 0, 0);
                    }
                }

                button.Select();
                _lastButton = button;
            });
        }

        private void OnSelected(BaseEventData data)
        {
            Debug.Log($"OnSelected: {_engine}");
            if (_engine != null)
            {
                _engine.GetComponent<Ime.InputMethodEngine>()._inputField = _inputField;
                if (_LoginPanel != null)
                {
                    _engine.SetActive(true);
                    _LoginPanel.GetComponent<RectTransform>().localPosition =
                        new Vector3(-130, 0, 0);
                }
            }
        }

        private void OnDeselected(BaseEventData data)
        {
            Debug.Log("OnDeselected:" + data.GetType());
        }

        private void AddListener(Component obj, EventTriggerType eventTriggerType,
            UnityAction<BaseEventData> callback)
        {
            var eventTrigger = obj.GetComponent<EventTrigger>();
            // An existing EventTrigger is reused, so earlier entries on the object are kept.
            if (eventTrigger == null)
            {
                eventTrigger = obj.gameObject.AddComponent<EventTrigger>();
            }
            var triggers = eventTrigger.triggers;
            if (triggers == null)
            {
                triggers = new List<EventTrigger.Entry>();
            }
            var entry = new EventTrigger.Entry();
            var hasType = false;
            // The loop does not stop at a match, so if several entries share the event type, the
            // last one receives the callback.
            for (var i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].eventID == eventTriggerType)
                {
                    entry = triggers[i];
                    hasType = true;
                }
            }

            // When no entry of that type exists, the fresh entry gets the type and is appended to
            // the trigger's list.
            if (!hasType)
            {
                entry.eventID = eventTriggerType;
                eventTrigger.triggers.Add(entry);
            }

            // Callbacks accumulate, so calling this twice with the same callback makes it run
            // twice per event.
            entry.callback.AddListener(callback);

            Debug.Log($"IME Entry Count: {triggers.Count}");
        }
    }
}
