/*
 * Plays one shared hover sound for UI elements: AddTrigger puts a PointerEnter entry on an
 * element's EventTrigger that calls the lazily made, scene-persistent instance, and DeleteTrigger
 * takes such entries off again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// The hover sound of the buttons: one AudioSource kept across scenes, played when the pointer enters a button.
public class AudioSourceCommon : MonoBehaviour
{
    private static AudioSourceCommon _instance;
    public AudioSource pointEnterAudio;

    public static AudioSourceCommon Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("AudioSourceCommon");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioSourceCommon>();
                _instance.pointEnterAudio = go.AddComponent<AudioSource>();
            }
            return _instance;
        }
    }

    public void PlayPointEnterAudio() => pointEnterAudio.Play();

    public static void AttachPointEnterAudio(Transform t) => AddTrigger(t);

    public static void AddTrigger(Transform t)
    {
        if (t == null) return;
        var trigger = t.GetComponents<EventTrigger>().FirstOrDefault() ?? t.gameObject.AddComponent<EventTrigger>();
        // Skips elements that already have a PointerEnter entry, so attaching twice does not play
        // the sound twice.
        if (trigger.triggers.Any(e => e.eventID == EventTriggerType.PointerEnter)) return;
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        // Instance is read when the pointer enters, not when the entry is attached.
        entry.callback.AddListener(_ => Instance.PlayPointEnterAudio());
        trigger.triggers.Add(entry);
    }

    public static void DeleteTrigger(Transform t)
    {
        var trigger = t.GetComponents<EventTrigger>().FirstOrDefault();
        // Removes every PointerEnter entry of the first EventTrigger, including ones not added by
        // AddTrigger.
        trigger?.triggers.RemoveAll(e => e.eventID == EventTriggerType.PointerEnter);
    }
}
