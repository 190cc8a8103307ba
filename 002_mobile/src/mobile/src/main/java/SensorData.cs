/*
 * Three Vector3 sensor readings and a predictTime value, filled by GetSensorInfo.
 */
using UnityEngine;

namespace GALBENIX {
    public struct SensorData {
        public Vector3 gypo;
        public Vector3 accel;
        public Vector3 mag;
        public ulong predictTime;
    }
}
