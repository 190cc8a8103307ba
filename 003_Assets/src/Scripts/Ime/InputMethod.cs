/*
 * Lets an InputField open a keyboard when clicked. Awake clones the Engine prefab under the
 * field's parent, hands it the field and keeps it hidden. A pointer click then activates it.
 * AddListener makes sure an EventTrigger exists and reuses any entry for the same event type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ime
{
    public class InputMethod : MonoBehaviour
    {
        /// <summary>
        /// Set to a prefab in the inspector; Awake replaces it with the spawned instance.
        /// </summary>
        public GameObject Engine;

        private InputField inputField;

        void Awake()
        {
            Debug.Log("InputMethod: Awake.");
            InputField input = gameObject.GetComponent<InputField>();
            AddListener(input, EventTriggerType.PointerClick, OnSelected);
            AddListener(input, EventTriggerType.Deselect, OnDeselected);

            // Overwrites the prefab reference, so later code, including OnSelected, works on the
            // clone. Translate then shifts the clone by 50 minus the parent's x position.
            Engine = Instantiate(Engine, transform.parent);
            Engine.transform.Translate(50 - transform.parent.position.x, 0, 0);
            Engine.GetComponent<InputMethodEngine>()._inputField = input;
            Engine.SetActive(false);

        }

        /// <summary>
        /// Only shows the keyboard; nothing in this class hides it again.
        /// </summary>
        private void OnSelected(BaseEventData data)
        {
            Debug.Log("OnSelected: " + Engine);
            if (Engine != null)
            {
                Engine.SetActive(true);
            }
        }

        private void OnDeselected(BaseEventData data)
        {
            Debug.Log("OnDeselected:" + data.GetType());
        }

        /// <summary>
        /// Attaches the callback to this component's EventTrigger, adding the trigger if it is
        /// absent. An existing entry for the event type is reused, so two PointerClick
        /// registrations share one entry with two listeners.
        /// </summary>
        private void AddListener(Component obj, EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = obj.gameObject.AddComponent<EventTrigger>();
            }

            List<EventTrigger.Entry> entryList = trigger.triggers;
            if (entryList == null)
            {
                entryList = new List<EventTrigger.Entry>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();

            bool exist = false;
            for (int n = 0; n < entryList.Count; n++)
            {
                if (entryList[n].eventID == eventTriggerType)
                {
                    entry = entryList[n];
                    exist = true;
                }
            }

            if (!exist)
            {
                entry.eventID = eventTriggerType;
                trigger.triggers.Add(entry);
            }
            entry.callback.AddListener(callback);
            Debug.Log("IME Entry Count: " + entryList.Count);
        }
    }
}
