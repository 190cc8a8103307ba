/*
 * Play restarts a coroutine that waits out the delay, interpolates the position each frame in
 * local or world space, snaps to the target and then calls and clears onFinishedEvent.
 */
using System;
using System.Collections;
using UnityEngine;

// Moves its object from one position to another over a time; onFinishedEvent is called once when it arrives.
public class XTweenPosition : MonoBehaviour
{
    public Action onFinishedEvent;

    public void Play(Vector3 from, Vector3 to, float duration, float delay, bool isLocal)
    {
        // Stops every coroutine on this component, so a new Play cancels a running move, and that
        // move's finish callback is not called.
        StopAllCoroutines();
        StartCoroutine(Move(from, to, duration, delay, isLocal));
    }

    private IEnumerator Move(Vector3 from, Vector3 to, float duration, float delay, bool isLocal)
    {
        if (delay > 0) yield return new WaitForSeconds(delay);
        // A duration of zero or less skips the loop, so the object jumps straight to the target
        // with no division by zero.
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            SetPosition(from + (to - from) * (t / duration), isLocal);
            yield return null;
        }
        SetPosition(to, isLocal);
        // The callback is cleared before it runs, so a handler that sets a new callback, for
        // example to chain another Play, keeps it.
        Action finished = onFinishedEvent;
        onFinishedEvent = null;
        if (finished != null) finished();
    }

    private void SetPosition(Vector3 position, bool isLocal)
    {
        if (isLocal) transform.localPosition = position;
        else transform.position = position;
    }
}
