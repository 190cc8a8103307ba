/*
 * Whether a Posture is tracked, stored in Posture.trackStatus.
 */
namespace GALBENIX {
    public enum TrackStatus {
        Tracking = 0,
        Untracking = 1,
    }
}
