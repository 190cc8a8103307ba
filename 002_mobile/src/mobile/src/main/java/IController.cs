/*
 * Contract for one controller: status, type, battery, availability, pose, trigger value,
 * gyroscope, accelerometer, touchpad touches and swipes, button states, and vibration. Methods
 * that read data fill a ref argument and return an int. StartVibrate takes an amplitude and a
 * duration in milliseconds; the parameterless start and stop vibration methods are marked
 * Obsolete.
 */
using System;
using UnityEngine;

namespace GALBENIX {
    public interface IController {
        ControllerStatus GetControllerStatus();
        bool IsAvailable();
        int ResetCenter();
        ControllerType GetControllerType();
        int GetBatteryLevel();
        int GetPosture(ref Posture pose);
        int GetTriggerData(ref float data);
        int GetGyroscope(ref Vector3 gyroscope);
        int GetAccelerometer(ref Vector3 accelerometer);
        bool IsTouchpadTouching();
        bool IsTouchpadTouchDown();
        bool IsTouchpadTouchUp();
        int GetTouchpadTouchPos(ref Vector2 pos);
        bool IsTouchpadSwipeUp();
        bool IsTouchpadSwipeDown();
        bool IsTouchpadSwipeLeft();
        bool IsTouchpadSwipeRight();
        bool IsButtonPressed(ButtonType button);
        bool IsButtonDown(ButtonType button);
        bool IsButtonUp(ButtonType button);
        int StartVibrate(int amplitude, long durationTimeMs);
        [Obsolete]
        int StartVibration();
        [Obsolete]
        int StopVibration();
    }
}
