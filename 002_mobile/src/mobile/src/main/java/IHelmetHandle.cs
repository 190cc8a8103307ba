/*
 * Headset contract: pose and sensor readings filled into ref structs, center, orientation, yaw and
 * position resets, pose and position locks, model info, and brightness.
 */
namespace GALBENIX {
    public interface IHelmetHandle {
        bool IsAvailable();
        int GetPosture(ref Posture posture);
        int GetSensorInfo(ref SensorData sensor);
        int ResetCenter();
        int ResetOrientation();
        int ResetYaw();
        int ResetPosition();
        int SetPoseLock(bool enable);
        int SetPositionLock(bool enable);
        int GetHelmetInfo(ref HelmetModel helmetModel);
        int GetBrightness();
        int SetBrightness(int brightness);
    }
}
