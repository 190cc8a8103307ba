/*
 * Controller connection states reported by GetControllerStatus: disconnected, scanning,
 * connecting, connected and error.
 */
namespace GALBENIX {
    public enum ControllerStatus {
        ControllerStatusDisconnected = 0,
        ControllerStatusScanning = 1,
        ControllerStatusConnecting = 2,
        ControllerStatusConnected = 3,
        ControllerStatusError = 4,
    }
}
