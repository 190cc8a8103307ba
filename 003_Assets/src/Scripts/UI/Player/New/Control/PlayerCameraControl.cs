/*
 * Places the player's canvas, camera field of view and menu for the normal and VR modes. The
 * constructor sets up fixed theater positions and moves the normal player to the middle one.
 * SwitchCameraPosition maps a step from 0 to 17 to a field of view and a menu scale and height,
 * then applies them. SwitchMode switches the scene's mode and, through InitCanvasPosition, applies
 * the layout for normal or VR. A flag records whether the VR layout is applied, so repeat calls
 * can be skipped, and ResetVrCanvasPosition puts the canvas in front of the viewer in VR.
 */
using System.Collections.Generic;
using UI.Player.Page.Views;
using UnityEngine;

namespace UI.Player.New.Control
{
    public class PlayerCameraControl
    {
        /// <summary>
        /// 剧场位置
        /// </summary>
        private const int TheaterPosition = -1;

        private const int MaxRotation = 7;

        private readonly Transform _normalPlayer;
        /// <summary>
        /// Five theater spots, built in the constructor, each 0.55 higher and 0.9 further back than
        /// the last.
        /// </summary>
        private readonly List<Vector3> _cameraPositions = new List<Vector3>();
        private readonly Transform _canvasTransform;
        private readonly Transform _playerMenuTransform;
        private readonly PlayerSceneControl _playerSceneControl;
        /// <summary>
        /// Set once in the constructor; the Vector3 turns into a Vector4 with w 0, and ResetTheater
        /// uses only x, y and z.
        /// </summary>
        private Vector4 _theaterNowPosition;

        private static readonly Vector3 DefaultScale = new Vector3(0.012f, 0.012f, 0.012f);

        private const int MaxFieldOfView = 48;
        private const int MinFieldOfView = 30;
        private const int VrFieldOfView = 60;

        /// <summary>
        /// The number of distance steps. Valid steps are 0 to 17, because step 18 is rejected by
        /// the range check in SwitchCameraPosition.
        /// </summary>
        private const int MaxProgressValue = 18;

        /// <summary>
        /// The field of view used by the normal layout. It keeps the last valid step's value, so
        /// reapplying the normal layout restores it.
        /// </summary>
        private int _normaNowFieldOfView = MaxFieldOfView;

        /// <summary>
        /// True while the VR layout is applied. It lets InitCanvasPosition skip work that is not
        /// needed and lets ResetVrCanvasPosition run without a forced reset.
        /// </summary>
        private bool _vrFlag = false;

        /// <summary>
        /// 可见幕大小
        /// </summary>
        private float _menuScale = MaxMenuScale;

        /// <summary>
        /// 可见幕位置
        /// </summary>
        private float _menuPosition = MaxMenuYPosition;
        private const float MaxMenuScale = 0.35f;
        private const float MinMenuScale = 0.217f;
        private const float VrMenuScale = 0.48f;
        private const float FullScreenScale = 0.6f;
        private const float MaxMenuYPosition = 20f;

        public PlayerCameraControl(Transform canvasTransform, Transform normalPlayer, Transform playerMenuTransform,
            PlayerSceneControl playerSceneControl)
        {
            _normalPlayer = normalPlayer;
            _canvasTransform = canvasTransform;
            _playerSceneControl = playerSceneControl;
            _playerMenuTransform = playerMenuTransform;

            _cameraPositions.Clear();
            for (int i = 0; i < 5; i++)
            {
                // i from 0 to 4 gives y -1.1, -0.55, 0, 0.55, 1.1 and z 0, -0.9, -1.8, -2.7, -3.6,
                // so index 2 is (0, 0, -1.8).
                _cameraPositions.Add(new Vector3(0, i * 0.55f - 1.1f, -0.9f * i));
            }

            _theaterNowPosition = _cameraPositions[2];
            ResetTheater(_theaterNowPosition);
        }

        public void SwitchCameraPosition(int index)
        {
            // value is step/18. For step 9 it is 0.5, which gives a field of view of 48 - 0.5 * 18
            // = 39, a menu scale of 0.35 - 0.5 * 0.133 = 0.2835 and a menu height of 20 * 0.5 =
            // 10. Step 0 gives 48, 0.35 and 20. Step 17 gives a field of view of 31 and a height
            // of about 1.1. -1 or any out-of-range step leaves the stored values as they are.
            if (index != TheaterPosition && index >= 0 && index < MaxProgressValue)
            {
                var value = (index) / (double)MaxProgressValue;
                var fieldOfView = MaxFieldOfView - value * (MaxFieldOfView - MinFieldOfView);
                _normaNowFieldOfView = (int)fieldOfView;

                var scale = MaxMenuScale - (value * (MaxMenuScale - MinMenuScale));
                _menuScale = (float)scale;

                var postion = MaxMenuYPosition * (1 - value); ;
                _menuPosition = (float)postion;
            }

            // Runs even for a rejected step, so the stored values are always applied again and the
            // VR flag is cleared.
            InitPositionWithNormal();
        }

        public int GetCameraPositionsCount()
        {
            return MaxProgressValue;
        }

        private void ResetTheater(Vector4 position)
        {
            _normalPlayer.localPosition = new Vector3(position.x, position.y, position.z);
        }

        private void InitPositionWithNormal()
        {
            // Puts the canvas back to its fixed spot 7.5 ahead and 0.5 up, with no rotation and
            // the default 0.012 scale, before the camera and menu are set.
            _canvasTransform.localRotation = Quaternion.Euler(0f, 0, 0);
            _canvasTransform.localPosition = new Vector3(0, 0.5f, 7.5f);
            _canvasTransform.localScale = DefaultScale;

            _vrFlag = false;
            Sdk.SdkHolder.Sdk.GetMainCamera().fieldOfView = (int)_normaNowFieldOfView;

            // In 2D full-screen mode the menu's size and position are left alone, and only the
            // canvas and field of view change.
            if (!_playerSceneControl.IsUsing2dFullScreenMode())
            {
                _playerMenuTransform.localScale = new Vector3(_menuScale, _menuScale, _menuScale);
                _playerMenuTransform.localPosition = new Vector3(0, _menuPosition, 0);
            }
        }

        private void InitPositionWithVr()
        {
            ResetVrCanvasPosition(true);
            _vrFlag = true;
            Sdk.SdkHolder.Sdk
                .GetMainCamera().fieldOfView = VrFieldOfView;

            _playerMenuTransform.localScale = new Vector3(VrMenuScale, VrMenuScale, VrMenuScale);
            _playerMenuTransform.localPosition = new Vector3(0, MaxMenuYPosition, 0);
        }

        public void ResetVrCanvasPosition(bool resetFlag = false)
        {
            // Without a forced reset, this does nothing unless the VR layout is active.
            if (!_vrFlag && !resetFlag)
                return;

            Ray screenRay = Sdk.SdkHolder.Sdk.GetCameraRay(); // 摄像头视线的射线

            var viewVec = screenRay.direction; // 射线方向

            // Setting y to zero keeps the canvas level with the viewer's eyes, whatever the head
            // pitch. The Ray direction setter normalizes the vector, so the distances below are
            // measured along the ground.
            viewVec.y = 0; // 水平方向朝向

            screenRay.direction = viewVec; // 新视线方向

            var show3dPosition = screenRay.GetPoint(2.5f);

            // The canvas sits 2.5 ahead, and LookAt a point 0.5 further on turns its forward axis
            // away from the viewer.
            _canvasTransform.position = show3dPosition;
            var lookAtPosition = screenRay.GetPoint(3f);
            _canvasTransform.LookAt(lookAtPosition);

            // 0.012 / 3 gives 0.004.
            _canvasTransform.localScale = new Vector3(DefaultScale.x / 3, DefaultScale.y / 3, DefaultScale.z / 3);  // 缩小一下，让画布看起来大一点
        }

        /// <summary>
        /// With switchMod false, only the layout is reapplied and the scene mode and head pose are
        /// left as they are. reset forces the layout even if that mode's layout already seems
        /// active.
        /// </summary>
        public void SwitchMode(Model.ModelSwitchData.VrModelEnum model, bool reset = false, bool switchMod = true)
        {
            if (switchMod)
            {
                _playerSceneControl.Switch(model);
                Sdk.SdkHolder.Sdk.SetHeadPose(Quaternion.Euler(0, 0, 0));
            }

            InitCanvasPosition(model, reset);
        }

        public void SwitchFullScreen(bool fullScreenFlag)
        {
            // Only leaving full screen does anything here: the stored menu scale and height are
            // restored. Entering full screen leaves the menu as it is.
            if (!fullScreenFlag)
            {
                _playerMenuTransform.localScale = fullScreenFlag ? new Vector3(FullScreenScale, FullScreenScale, FullScreenScale) : new Vector3(_menuScale, _menuScale, _menuScale);
                _playerMenuTransform.localPosition = new Vector3(0, _menuPosition, 0);
            }
        }

        private void InitCanvasPosition(Model.ModelSwitchData.VrModelEnum model, bool reset = false)
        {
            // The normal layout is applied only when forced or when leaving VR. Passing
            // TheaterPosition keeps the stored step values and reapplies them.
            if (model == Model.ModelSwitchData.VrModelEnum.CloseVrModel)
            {
                if (!reset && !_vrFlag)
                {
                    return;
                }

                SwitchCameraPosition(TheaterPosition);
                InitPositionWithNormal();
            }
            else
            {
                // Any mode other than CloseVrModel counts as VR here. Its layout is skipped only
                // when it is already active and no reset is asked for.
                if (!reset && _vrFlag)
                {
                    return;
                }
                InitPositionWithVr();
            }
        }

        public void ChangePupilDistance(float value)
        {
            var scale = value - 0.5f;
        }
    }
}
