/*
 * Gaze event codes for connect, disconnect and blink, numbered consecutively.
 */
namespace GALBENIX {
    public enum GazeEvent {
        GazeEventConnected = 0x4000001,
        GazeEventDisconnected = 0x4000002,
        GazeEventBlink = 0x4000003,
    }
}
