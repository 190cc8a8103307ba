/*
 * Exposes one headset and two 3DOF controllers through the SDK's handle interfaces, with each call
 * passing straight through to reads and writes on EVDELIADevice. The four handle objects are built
 * once in static fields, so every Get...Handle call returns the same instance. Head and controller
 * poses carry only a rotation: position stays at zero and tracking is always reported. The
 * eye-tracking handle reports itself unavailable and fails its other calls with -1. Render
 * statistics come from the frame counter kept by EVDELIARenderMgrCore.
 */
using System;
using UnityEngine;

namespace GALBENIX
{
    // The SDK's plugin core: hands out the headset's handles, which read the device (EVDELIADevice). Results: 0 done, -1 not.
    public static class EVDELIAPluginCore
    {
        /// <summary>
        /// These are created once, when the class is first used; GetHelmetHandle and the other
        /// getters hand out these same objects rather than new ones.
        /// </summary>
        static readonly Helmet m_Helmet = new Helmet();
        static readonly ControllerHandle m_Controllers = new ControllerHandle();
        static readonly GazingHandle m_Gazing = new GazingHandle();
        static readonly RenderHandle m_Render = new RenderHandle();

        public static string GetEvdeliaSdkVersion() { return "5.2"; }
        public static IHelmetHandle GetHelmetHandle() { return m_Helmet; }
        public static IControllerHandle GetControllerHandle() { return m_Controllers; }
        public static IGazingHandle GetGazingHandle() { return m_Gazing; }
        public static IRenderHandle GetRenderHandle() { return m_Render; }
        public static int JumpToAppMarketDetail(string packageName, bool enable) { return EVDELIADevice.OpenAppMarketDetail(packageName, enable); }
        /// <summary>
        /// This only stores the flag on EVDELIADevice and has no failure path, so the result is
        /// always 0.
        /// </summary>
        public static int EnableSvsEffect(bool enable) { EVDELIADevice.SvsEffect = enable; return 0; }

        class Helmet : IHelmetHandle
        {
            public bool IsAvailable() { return true; }
            /// <summary>
            /// The ref struct is filled field by field, so any other fields the caller set keep
            /// their values.
            /// </summary>
            public int GetPosture(ref Posture posture)
            {
                posture.rotation = EVDELIADevice.HeadRotation();
                posture.position = Vector3.zero;
                posture.trackStatus = TrackStatus.Tracking;
                return 0;
            }
            /// <summary>
            /// The whole struct is replaced, so only accel is set, to gravity on +y: 9.81 on y and
            /// zero elsewhere. Every other field takes its default.
            /// </summary>
            public int GetSensorInfo(ref SensorData sensor) { sensor = new SensorData { accel = new Vector3(0, 9.81f, 0) }; return 0; } // at rest
            public int ResetCenter() { EVDELIADevice.Recenter(false); return 0; }
            /// <summary>
            /// This makes the same call as ResetCenter; only ResetYaw passes true to Recenter.
            /// </summary>
            public int ResetOrientation() { EVDELIADevice.Recenter(false); return 0; }
            public int ResetYaw() { EVDELIADevice.Recenter(true); return 0; }
            public int ResetPosition() { return 0; } // 3DOF: always at the origin
            public int SetPoseLock(bool enable) { EVDELIADevice.PoseLock = enable; return 0; }
            public int SetPositionLock(bool enable) { EVDELIADevice.PositionLock = enable; return 0; }
            public int GetHelmetInfo(ref HelmetModel helmetModel) { helmetModel = HelmetModel.EVDELIA_HELMET_FOURTH_GEN; return 0; }
            public int GetBrightness() { return EVDELIADevice.Brightness; }
            /// <summary>
            /// The value is handed to EVDELIADevice with no range check here.
            /// </summary>
            public int SetBrightness(int brightness) { EVDELIADevice.Brightness = brightness; return 0; }
        }

        class Controller : IController
        {
            /// <summary>
            /// This is the controller this object reads, 0 or 1, given by ControllerHandle; every
            /// device call below is keyed by it.
            /// </summary>
            readonly int m_Index;
            public Controller(int index) { m_Index = index; }
            public ControllerStatus GetControllerStatus() { return ControllerStatus.ControllerStatusConnected; }
            public bool IsAvailable() { return true; }
            public int ResetCenter() { EVDELIADevice.RecenterController(m_Index); return 0; }
            public ControllerType GetControllerType() { return ControllerType.Controller3DOF; }
            public int GetBatteryLevel() { return EVDELIADevice.Battery; }
            public int GetPosture(ref Posture pose)
            {
                pose.rotation = EVDELIADevice.ControllerRotation(m_Index);
                pose.position = Vector3.zero;
                pose.trackStatus = TrackStatus.Tracking;
                return 0;
            }
            /// <summary>
            /// The trigger is digital here: 1 while the trigger button is held, otherwise 0. The
            /// call itself always returns 0.
            /// </summary>
            public int GetTriggerData(ref float data) { data = IsButtonPressed(ButtonType.ButtonTrigger) ? 1 : 0; return 0; }
            public int GetGyroscope(ref Vector3 gyroscope) { gyroscope = Vector3.zero; return 0; }
            public int GetAccelerometer(ref Vector3 accelerometer) { accelerometer = new Vector3(0, 9.81f, 0); return 0; }
            public bool IsTouchpadTouching() { return EVDELIADevice.Touching(m_Index); }
            public bool IsTouchpadTouchDown() { return EVDELIADevice.TouchDown(m_Index); }
            public bool IsTouchpadTouchUp() { return EVDELIADevice.TouchUp(m_Index); }
            /// <summary>
            /// The position is written even when the pad is not touched; in that case the -1 result
            /// tells the caller to ignore it.
            /// </summary>
            public int GetTouchpadTouchPos(ref Vector2 pos) { pos = EVDELIADevice.TouchPos(m_Index); return IsTouchpadTouching() ? 0 : -1; }
            /// <summary>
            /// Swipe codes a direction as 0 up, 1 down, 2 left and 3 right. Any other value makes
            /// all four checks false.
            /// </summary>
            public bool IsTouchpadSwipeUp() { return EVDELIADevice.Swipe(m_Index) == 0; }
            public bool IsTouchpadSwipeDown() { return EVDELIADevice.Swipe(m_Index) == 1; }
            public bool IsTouchpadSwipeLeft() { return EVDELIADevice.Swipe(m_Index) == 2; }
            public bool IsTouchpadSwipeRight() { return EVDELIADevice.Swipe(m_Index) == 3; }
            public bool IsButtonPressed(ButtonType button) { return EVDELIADevice.ButtonHeld(m_Index, (int)button); }
            public bool IsButtonDown(ButtonType button) { return EVDELIADevice.ButtonDown(m_Index, (int)button); }
            public bool IsButtonUp(ButtonType button) { return EVDELIADevice.ButtonUp(m_Index, (int)button); }
            public int StartVibrate(int amplitude, long durationTimeMs) { EVDELIADevice.Vibrate(m_Index, amplitude, durationTimeMs); return 0; }
            /// <summary>
            /// The default pulse is amplitude 100 for 200 ms.
            /// </summary>
            public int StartVibration() { return StartVibrate(100, 200); }
            /// <summary>
            /// Vibration stops by requesting a pulse of zero amplitude and zero length.
            /// </summary>
            public int StopVibration() { return StartVibrate(0, 0); }
        }

        // Both hands' controllers stay connected: 0 left, 1 right.
        class ControllerHandle : IControllerHandle
        {
            readonly IController[] m_List = { new Controller(0), new Controller(1) };
            public event EventHandler ControllerStatusEventHandler;
            /// <summary>
            /// This always returns both indices, matching the two entries of m_List.
            /// </summary>
            public int[] GetValidIndices() { return new[] { 0, 1 }; }
            /// <summary>
            /// Any index other than 0 or 1 gives null instead of an out-of-range exception, which
            /// is why EVDELIAController checks for null.
            /// </summary>
            public IController GetControllerByIndex(int index) { return index == 0 || index == 1 ? m_List[index] : null; }
            public bool IsLeftHandMode() { return false; }
            /// <summary>
            /// This adds or overwrites the entry for type; GetValue later reads the same key.
            /// </summary>
            public int SetValue(string type, string value) { EVDELIADevice.Values[type] = value; return 0; }
            public int GetValue(string type, ref string value, int size)
            {
                // The call fails with -1 and leaves value unchanged when the key is missing or the
                // stored string is longer than size. For example, with size 4, "abcd" is returned
                // and "abcde" is not.
                if (!EVDELIADevice.Values.TryGetValue(type, out string v) || v.Length > size) return -1;
                value = v;
                return 0;
            }
        }

        // This helmet has no eye tracker.
        class GazingHandle : IGazingHandle
        {
            public event EventHandler GazingEventHandler;
            public bool IsAvailable() { return false; }
            public int SetGazeCalibrationPoint(Vector2 point, uint flag) { return -1; }
            public int CheckGazeCalibrationResult() { return -1; }
            public int GetPointPosition(ref Vector2 position) { return -1; }
            public int GetBlinkParam(ref BlinkParam param) { return -1; }
        }

        class RenderHandle : IRenderHandle
        {
            public int CaptureEyeImage(string filePath) { return -1; } // no eye image is drawn here
            public void EnableChromaticAberration(bool enable) { EVDELIADevice.ChromaticAberration = enable; }
            public int GetRenderStatics(ref RenderStatistics renderStatics)
            {
                // This is an average over the whole run, not the current rate: 3600 frames counted
                // after 60 s of real time gives 60. The submit and render rates both get that same
                // number.
                renderStatics.SubmitFrameRate = renderStatics.RenderFrameRate = EVDELIARenderMgrCore.m_FrameCount / Time.realtimeSinceStartup;
                return 0;
            }
            /// <summary>
            /// This only sets the flag on EVDELIARenderMgrCore; the code that reads the flag
            /// decides how a single-eye display is drawn.
            /// </summary>
            public void EnableMonocularDisplay(bool enable) { EVDELIARenderMgrCore.is2DVisualEnabled = enable; }
        }
    }
}
