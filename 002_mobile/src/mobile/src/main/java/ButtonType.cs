/*
 * Controller button identifiers 0 to 6, used by IController button queries.
 */
namespace GALBENIX {
    public enum ButtonType {
        ButtonHome = 0,
        ButtonBack = 1,
        ButtonVolumeInc = 2,
        ButtonVolumeDec = 3,
        ButtonConfirm = 4,
        ButtonTrigger = 5,
        ButtonTouchPad = 6,
    }
}
