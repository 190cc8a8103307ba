/*
 * Rotates a camera from touch drags or from the device gyroscope. Awake inserts a new holder
 * object between the camera and its parent: drags rotate the holder, gyroscope readings rotate the
 * camera locally, and a reset sets one against the other. Static fields keep gyroscope mode, last
 * rotations and the camera name beyond any single instance, so a recreated camera resumes its
 * orientation and static ResetCamera can find the live instance. LateUpdate runs any pending
 * delayed reset, applies drag deltas or coasts with decaying speed, then records both rotations.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace Mobile
{
    public class RotateCamera : MonoBehaviour
    {
        [SerializeField]
        public EventSystem eventSystem;

        /// <summary>
        /// Degrees per pixel of finger movement: a 100 px horizontal drag turns the view by 4
        /// degrees.
        /// </summary>
        private const float HSpeed = 0.04f;
        private const float VSpeed = 0.04f;
        private float _currentRotationH;
        private float _currentRotationV;

        private static string cameraHolderName = "Camera Holder";
        private static string currentCameraName = "";
        private static bool enableGyroscope = false;
        private static bool gyroscopeCorrected = true;
        /// <summary>
        /// -1 means idle; a value n schedules ResetCameraPosition in LateUpdate. With 1, the first
        /// LateUpdate decrements to 0 and the second resets and returns to -1.
        /// </summary>
        private static int frameCountDown = -1;
        private static Quaternion lastCameraRotation = Quaternion.identity;
        private static Quaternion lastDummyRotation = Quaternion.identity;
        private bool _dragFlag;
        private bool _pressFlag;
        private Vector2 _lastPoint;
        private Vector2 _downPoint;
        private GameObject dummyGameObject;
        /// <summary>
        /// Set to 1 while dragging and decayed after release to slow the coasting rotation.
        /// </summary>
        private float currentSpeedPercentage;
        private Vector2 currentSpeed = Vector2.zero;

        /// <summary>
        /// Depends on Awake having created the holder and stored the camera name; the path is
        /// holder name, slash, camera name.
        /// </summary>
        public static void ResetCamera()
        {
            GameObject cameraHolder = GameObject.Find(cameraHolderName + "/" + currentCameraName);//This way it will find the camera child.
            cameraHolder.GetComponent<RotateCamera>().ResetCameraPosition();
        }

        /// <summary>
        /// In gyroscope mode the current attitude goes into the local rotation and the holder gets
        /// its inverse, so the camera's world rotation equals the grandparent's at this moment and
        /// later attitude changes turn it from there.
        /// </summary>
        public void ResetCameraPosition()
        {
            gyroscopeCorrected = true;

            currentSpeed = Vector2.zero;
            currentSpeedPercentage = 0;

            if (enableGyroscope)
            {
                updateCameraForwardingFromGyinfo();
                Quaternion cameraRot = transform.localRotation; //Zero'd out gyroscope readings.
                transform.parent.rotation = Quaternion.Inverse(cameraRot); //Rotate the camera's parent to cancel the gyro reading.
            }
            else
            {
                transform.parent.eulerAngles = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// Returns false only when enabling on a device without a gyroscope, which also forces the
        /// mode off. Switching from off to on additionally schedules a second reset one frame
        /// later.
        /// </summary>
        public static bool setGyroscopeEnabled(bool enabled)
        {
            bool didEnableChange = enabled != enableGyroscope;
            enableGyroscope = enabled;

            if (enabled)
            {
                if (!SystemInfo.supportsGyroscope)
                {
                    enableGyroscope = false;
                    frameCountDown = -1;
                    return false; //Not supported.
                }

                if (didEnableChange)
                {
                    Input.gyro.enabled = true;
                    frameCountDown = 1;
                }

                ResetCamera();

                return true;
            }

            // Disabling without hardware returns without resetting the camera.
            if (!SystemInfo.supportsGyroscope)
            {
                return true;
            }

            Input.gyro.enabled = false;
            ResetCamera();
            return true;
        }

        public static bool getGyroscopeEnabled()
        {
            return enableGyroscope && SystemInfo.supportsGyroscope;
        }

        private void updateCameraForwardingFromGyinfo()
        {
            Quaternion cameraRot = Input.gyro.attitude;
            // Negates x and y and pre-rotates 90° about x to turn the device attitude into a local
            // camera rotation.
            cameraRot = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(-cameraRot.x, -cameraRot.y, cameraRot.z, cameraRot.w);
            this.transform.localRotation = cameraRot;
        }

        void Awake()
        {
            //Make New Holder
            dummyGameObject = new GameObject();
            dummyGameObject.name = cameraHolderName;
            // The holder takes the camera's place under the old parent and position, restoring the
            // previous holder rotation.
            dummyGameObject.transform.parent = transform.parent; //Whatever it was attached to 
            dummyGameObject.transform.rotation = lastDummyRotation;
            dummyGameObject.transform.localPosition = transform.localPosition;
            transform.parent = dummyGameObject.transform;
            transform.localPosition = Vector3.zero;

            currentCameraName = this.name; //We need this to find the parent container again.

            //Dummy objects are in place. Set style paramators.
            if (enableGyroscope)
            {
                // The mode is unchanged here, so no delayed reset is scheduled; only the immediate
                // reset runs.
                setGyroscopeEnabled(enableGyroscope);
            }
            else
            {
                transform.localRotation = lastCameraRotation;
                frameCountDown = -1;
                ResetCameraPosition();
            }
        }

        /// <summary>
        /// Yaw is stored negated and negated back, so the net effect is yaw minus vh.y: yaw 10 with
        /// vh.y 2 gives -10+2=-8, written as yaw 8. Pitch simply adds vh.x.
        /// </summary>
        private void moveCameraHolderForDeltaVH(Vector2 vh)
        {
            _currentRotationV = transform.parent.eulerAngles.x;
            _currentRotationH = -transform.parent.eulerAngles.y;

            _currentRotationH += vh.y;
            _currentRotationV += vh.x;
            
            transform.parent.eulerAngles = new Vector3(_currentRotationV, -_currentRotationH, transform.parent.eulerAngles.z);
        }

        void LateUpdate()
        {
            if (frameCountDown >= 0) //For resetting camera a little later after settings changed.
            {
                if (frameCountDown == 0)
                {
                    ResetCameraPosition();
                }
                frameCountDown--;
            }

            // Drag input is ignored while the gyroscope drives the camera.
            if (Input.GetMouseButton(0) && !enableGyroscope)
            {
                if (_dragFlag)
                {
                    return;
                }

                var touch = Input.GetTouch(0);

                float x = touch.position.x;
                float y = touch.position.y;
                
                // The first held frame only records the press point, so no jump happens on
                // touch-down.
                if (!_pressFlag)
                {
                    _lastPoint = new Vector2(x, y);
                    _downPoint = new Vector2(x, y);
                    _pressFlag = true;
                    return;
                }
                else
                {
                    // Once the input module reports a drag, _dragFlag latches and every later
                    // frame of this press returns early until release.
                    if (CustomInputModule.GetDragState())
                    {
                        _dragFlag = true;
                        return;
                    }
                    else
                    {
                        if (ShouldStartDrag(_downPoint, new Vector2(x, y),
                            this.eventSystem.pixelDragThreshold, true))
                        {
                            CustomInputModule.CameraMoveFlag = true;
                        }
                    }

					// Stored as (v, h) to match moveCameraHolderForDeltaVH's (pitch, yaw) order.
					var h = (x - _lastPoint.x) * HSpeed;
					var v = (y - _lastPoint.y) * VSpeed;

                    currentSpeed = new Vector2(v, h);
                    currentSpeedPercentage = 1;
                    moveCameraHolderForDeltaVH(currentSpeed);

                    _lastPoint = new Vector2(x, y);
                }
            }
            else
            {
                if (enableGyroscope && gyroscopeCorrected)
                {
                    updateCameraForwardingFromGyinfo();
                }
                
                // Percentage drops 0.005 per frame and speed is multiplied by it each frame, so
                // speed (1,2) becomes (0.995,1.99), then ×0.99, and so on; percentage hits 0 after
                // 200 frames, leaving speed zero.
                if (currentSpeed.x != 0 || currentSpeed.y != 0 || currentSpeedPercentage == 0)
                {
                    CustomInputModule.CameraMoveFlag = true;
                    
                    currentSpeedPercentage = currentSpeedPercentage - 0.005f;
                    if (currentSpeedPercentage <= 0) currentSpeedPercentage = 0;

                    currentSpeed = currentSpeed * currentSpeedPercentage;
                    moveCameraHolderForDeltaVH(currentSpeed);
                }

                // Release ends the press, so the next touch starts again at the point-recording
                // step.
                _dragFlag = false;
                _pressFlag = false;
                CustomInputModule.CameraMoveFlag = false;
            }
            
            // Saved so the next Awake can restore the orientation.
            lastCameraRotation = transform.localRotation;
            lastDummyRotation = transform.parent.rotation;
        }

        /// <summary>
        /// Compares squared lengths to avoid a square root: threshold 10 and a move of (6,8) give
        /// 100 ≥ 100, which counts as a drag.
        /// </summary>
        private static bool ShouldStartDrag(Vector2 pressPos, Vector2 currentPos, float threshold, bool useDragThreshold)
        {
            if (useDragThreshold)
                return (pressPos - currentPos).sqrMagnitude >= threshold * threshold;

            return true;
        }
    }

}
