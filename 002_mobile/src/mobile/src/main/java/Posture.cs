/*
 * Rotation and position plus their TrackStatus, filled by GetPosture calls.
 */
using UnityEngine;

namespace GALBENIX {
    public struct Posture {
        public Quaternion rotation;
        public Vector3 position;
        public TrackStatus trackStatus;
    }
}
