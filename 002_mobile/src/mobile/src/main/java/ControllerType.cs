/*
 * Kinds of controller reported by IController.GetControllerType.
 */
namespace GALBENIX {
    public enum ControllerType {
        Controller3DOF = 0,
        Controller6DOF = 1,
        ControllerGaming = 2,
        ControllerSysStd = 3,
        ControllerOther = 4,
    }
}
