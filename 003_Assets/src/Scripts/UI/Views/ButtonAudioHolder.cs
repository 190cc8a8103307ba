/*
 * Adds and removes the shared audio trigger on a button as its animator moves between the Normal
 * and Disabled states. On Awake it makes sure the clips named Normal and Disabled each carry an
 * event at time 0 that calls OnNormal or OnDisabled, which Unity delivers by name to this
 * component. The _enable flag then keeps trigger changes paired, so repeated entries into the same
 * state do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class ButtonAudioHolder : MonoBehaviour
    {
        /// <summary>
        /// Starts true for an interactable button, so the first OnNormal returns early; AddTrigger
        /// runs only after an OnDisabled has removed the trigger.
        /// </summary>
        private bool _enable;

        void Awake()
        {
            Button button = transform.GetComponent<Button>();
            if (button != null && button.IsInteractable())
            {
                _enable = true;
            }

            Animator animator = transform.GetComponent<Animator>();
            if (animator != null)
            {
                // Clips belong to the controller asset and can be shared by every animator using
                // it. The event is therefore added only when no event with that function name is
                // already present; otherwise each button instance would add another copy.
                foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
                {
                    switch (clip.name)
                    {
                        case "Normal":
                            bool normalHas = false;
                            AnimationEvent[] normalEvents = clip.events;
                            if (normalEvents != null)
                            {
                                foreach (var animationEvent in normalEvents)
                                {
                                    if (animationEvent.functionName == "OnNormal")
                                    {
                                        normalHas = true;
                                        break;
                                    }
                                }
                            }

                            if (!normalHas)
                            {
                                AnimationEvent normalEvent = new AnimationEvent();
                                normalEvent.functionName = "OnNormal";
                                // Time 0 fires the callback as soon as the clip starts.
                                normalEvent.time = 0;
                                clip.AddEvent(normalEvent);
                            }

                            break;
                        case "Disabled":
                            bool disabledHas = false;
                            AnimationEvent[] disabledEvents = clip.events;
                            if (disabledEvents != null)
                            {
                                foreach (var animationEvent in disabledEvents)
                                {
                                    if (animationEvent.functionName == "OnDisabled")
                                    {
                                        disabledHas = true;
                                        break;
                                    }
                                }
                            }

                            if (!disabledHas)
                            {
                                AnimationEvent disabledEvent = new AnimationEvent();
                                disabledEvent.functionName = "OnDisabled";
                                disabledEvent.time = 0;
                                clip.AddEvent(disabledEvent);
                            }

                            break;
                    }
                }
            }
        }

        public void OnNormal()
        {
            if (_enable)
            {
                return;
            }

            _enable = true;
            AudioSourceCommon.AddTrigger(transform);
        }

        /// <summary>
        /// Mirror of OnNormal: only an enabled holder removes the trigger.
        /// </summary>
        public void OnDisabled()
        {
            if (!_enable)
            {
                return;
            }

            _enable = false;
            AudioSourceCommon.DeleteTrigger(transform);
        }
    }
}
