/*
 * Gaze-tracking contract: availability, calibration point setup and result check, gaze point
 * position, and blink parameters, plus an event handler for gaze events.
 */
using System;
using UnityEngine;

namespace GALBENIX {
    public interface IGazingHandle {
        event EventHandler GazingEventHandler;
        bool IsAvailable();
        int SetGazeCalibrationPoint(Vector2 point, uint flag);
        int CheckGazeCalibrationResult();
        int GetPointPosition(ref Vector2 position);
        int GetBlinkParam(ref BlinkParam param);
    }
}
