/*
 * Controller event codes for connect, disconnect, low power and reset, numbered consecutively.
 */
namespace GALBENIX {
    public enum ControllerEvent {
        ControllerEventConnected = 0x2000001,
        ControllerEventDisconnected = 0x2000002,
        ControllerEventLowPower = 0x2000003,
        ControllerEventReset = 0x2000004,
    }
}
