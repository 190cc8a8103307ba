/*
 * Configures the SDK's eye cameras and feeds stereo matrices to shaders each frame. One component
 * sits on each camera object and chooses its role by matching the GameObject name against the
 * left, right, left foveated, right foveated or single camera names in EVDELIADefCore. Awake fills
 * the static camera and Skybox references. Update re-applies clip planes, pending skybox changes
 * and the Android render target. OnPreRender publishes the stereo matrix and camera-position
 * arrays, and OnPostRender on Android hands each finished view to EVDELIARenderMgrCore. All state
 * is static and shared, so UseSkyBox only marks every role dirty and each instance applies the
 * change on its own next Update.
 */
namespace GALBENIX
{
	using System.Runtime.CompilerServices;
using UnityEngine;

	/// <summary>
	/// Every lifecycle method repeats the same name-comparison chain. An object whose name matches
	/// none of the five role names gets no setup here, and the plain left and right roles are
	/// skipped wherever EVDELIARenderMgrCore.mIsFoveatedMode is set.
	/// </summary>
	public class EVDELIACamCore : MonoBehaviour
	{
		/// <summary>
		/// There are three cases. With bUse true and a material, the material is stored, the skybox
		/// is enabled, all five roles are marked dirty and the method returns true. With bUse true
		/// and a null material, the skybox is disabled and the method returns false without marking
		/// anything dirty, so cameras keep their current clear flags. With bUse false, the skybox
		/// is disabled and the roles are marked dirty, while mat is ignored and the previous
		/// material stays in m_SkyBoxMat.
		/// </summary>
		public static bool UseSkyBox(bool bUse, Material mat = null){
			if (bUse && mat != null)
			{
				m_SkyBoxMat = mat;
			}
			else if (bUse && mat == null) 
			{
				// Only the flag is cleared here, so the cameras see this change only after a later
				// call sets the dirty flags.
				m_bUseSkybox = false;
				return false;
			}
			m_bUseSkybox = bUse;
            // These flags are consumed one per role in updateCamPara. Each role resets only its
            // own flag, so every camera picks up the change independently on its next Update.
            m_LeftSkyBoxChanged = true;
            m_RightSkyBoxChanged = true;
            m_SingleSkyBoxChanged = true;
            m_leftFoveatedSkyBoxChanged = true;
            m_rightFoveatedSkyBoxChanged = true;

			return true;
		}

        Vector4[] unity_StereoScaleOffset = new Vector4[2];
        Matrix4x4[] unity_StereoMatrixP = new Matrix4x4[2];
        /// <summary>
        /// These two-slot arrays belong to the component and are refilled in every OnPreRender
        /// instead of being allocated each frame. In the single-camera path slot 0 is the left eye
        /// and slot 1 the right eye. In the foveated paths slot 0 holds the narrow inset view of
        /// the component's eye and slot 1 that same eye's full-field view.
        /// </summary>
        Matrix4x4[] unity_StereoWorldToCamera = new Matrix4x4[2];
        Matrix4x4[] unity_StereoCameraToWorld = new Matrix4x4[2];
        Matrix4x4[] unity_StereoMatrixV = new Matrix4x4[2];
        Matrix4x4[] unity_StereoMatrixInvV = new Matrix4x4[2];
        Matrix4x4[] unity_StereoMatrixVP = new Matrix4x4[2];
        void OnPreRender()
        {
            // This runs only for the left foveated object while foveated mode is on. It publishes
            // inset and full-field matrices of the left eye side by side, so one multiview draw
            // can fill both targets.
            if (this.gameObject.name == EVDELIADefCore.m_LeftFoveatedCamName && EVDELIARenderMgrCore.mIsFoveatedMode)
            {
                // The keywords are enabled globally on every pre-render, and this file never
                // disables them. They therefore stay on for every shader once any of these three
                // branches has run.
                Shader.EnableKeyword("STEREO_MULTIVIEW_ON");
                Shader.EnableKeyword("UNITY_STEREO_MULTIVIEW_ENABLED");

                // m_InsetFov is in radians, while Camera.fieldOfView takes degrees. For example,
                // the 0.8232 radians derived in Awake becomes about 47.2 degrees here.
                leftFoveatedCamera.fieldOfView = m_InsetFov * 180.0f / Mathf.PI;
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(leftFoveatedCamera.projectionMatrix);

                // These three reads come while the narrower inset projection is the one just
                // stored in EVDELIAMatrixCompute. They must stay between the two
                // setPorjectionMatrix calls.
                Matrix4x4 leftFoveatedViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(true);
                Matrix4x4 leftFoveatedViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(true);

                Matrix4x4 leftFoveatedProjection = EVDELIAMatrixCompute.getMatrixInstance().getProjectionMatrix();


                // The camera's field of view goes back to the full fov (95 by default), so the
                // camera itself renders with the full field. The next reads then capture the
                // full-field matrices for slot 1.
                leftFoveatedCamera.fieldOfView = fov;
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(leftFoveatedCamera.projectionMatrix);

                Matrix4x4 currentProjection = EVDELIAMatrixCompute.getMatrixInstance().getProjectionMatrix();
                Matrix4x4 currentViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(true);
                Matrix4x4 currentViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(true);

                // Slot 0 gets the inset projection and slot 1 the full projection. Every following
                // array keeps this same slot order, so shaders indexing by eye get a matching
                // pair.
                Shader.SetGlobalMatrixArray("unity_StereoMatrixP", new Matrix4x4[] { leftFoveatedProjection, currentProjection });
                unity_StereoWorldToCamera[0] = leftFoveatedViewMatrix;
                unity_StereoWorldToCamera[1] = currentViewMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoWorldToCamera", unity_StereoWorldToCamera);
                // The camera-to-world entries are the exact inverses of the world-to-camera
                // entries written just above, so both arrays must be refilled together.
                unity_StereoCameraToWorld[0] = leftFoveatedViewMatrix.inverse;
                unity_StereoCameraToWorld[1] = currentViewMatrix.inverse;
                Shader.SetGlobalMatrixArray("unity_StereoCameraToWorld", unity_StereoCameraToWorld);
                Vector4[] unity_StereoWorldSpaceCameraPos = new Vector4[2];
                // This starts from the left camera object's transform and adds half the eye
                // distance along its local x axis. For instance, if fEyeDist were 0.064, the point
                // would be 0.032 to the object's right in its own orientation.
                unity_StereoWorldSpaceCameraPos[0] = EVDELIALayoutCore.m_LeftCamObj.position + EVDELIALayoutCore.m_LeftCamObj.rotation * 
                    new Vector3(EVDELIALayoutCore.fEyeDist/2.0f, 0,0);
                // Both slots describe the same eye, so they share one world position.
                unity_StereoWorldSpaceCameraPos[1] = unity_StereoWorldSpaceCameraPos[0];
                Shader.SetGlobalVectorArray("unity_StereoWorldSpaceCameraPos", unity_StereoWorldSpaceCameraPos);
                // The same array instances already sent as world-to-camera and camera-to-world are
                // reused for the V and inverse-V names, so each pair holds identical values.
                Shader.SetGlobalMatrixArray("unity_StereoMatrixV", unity_StereoWorldToCamera);
                Shader.SetGlobalMatrixArray("unity_StereoMatrixInvV", unity_StereoCameraToWorld);
                unity_StereoMatrixVP[0] = leftFoveatedViewProjectionMatrix;
                unity_StereoMatrixVP[1] = currentViewProjectionMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);


                UnityEngine.Rendering.CommandBuffer cbFunc = new UnityEngine.Rendering.CommandBuffer();
                // Any buffer left at this event by the previous frame is removed before a new one
                // is added. Without this, one extra buffer would pile up on the camera every
                // frame.
                leftFoveatedCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.AfterSkybox);
                // After the skybox pass, this buffer puts back the unmodified view-projection
                // pair, undoing the variant set before the skybox.
                cbFunc.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);
                leftFoveatedCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.AfterSkybox, cbFunc);


                Matrix4x4 leftFlipFoveatedProject = leftFoveatedProjection;
                // m22 is the depth-scaling term of the projection. For a standard perspective
                // matrix it equals -(far+near)/(far-near); with near 0.01 and far 1000 that is
                // about -1.00002, and -1 is the value it tends to as far grows without bound. The
                // copy is changed, and the stored projection is left untouched.
                leftFlipFoveatedProject.m22 = -1;
                Matrix4x4 rightFlipProject = currentProjection;
                rightFlipProject.m22 = -1;
                Matrix4x4[] unity_StereoMatrixVFlips = new Matrix4x4[2];
                unity_StereoMatrixVFlips[0] = leftFlipFoveatedProject * leftFoveatedViewMatrix;
                unity_StereoMatrixVFlips[1] = rightFlipProject * currentViewMatrix;

                UnityEngine.Rendering.CommandBuffer cbFuncVFLip = new UnityEngine.Rendering.CommandBuffer();
                leftFoveatedCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.BeforeSkybox);
                cbFuncVFLip.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVFlips);
                // This buffer runs at BeforeSkybox, so the skybox is drawn with the altered
                // view-projection pair. The AfterSkybox buffer then restores the normal pair for
                // the remaining geometry.
                leftFoveatedCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.BeforeSkybox, cbFuncVFLip);
            }
            else if (this.gameObject.name == EVDELIADefCore.m_RightFoveatedCamName && EVDELIARenderMgrCore.mIsFoveatedMode)
            {
                // This mirrors the left foveated branch but asks EVDELIAMatrixCompute for the
                // right-eye matrices with false. It fills slot 0 with the right inset view and
                // slot 1 with the right full view.
                Shader.EnableKeyword("STEREO_MULTIVIEW_ON");
                Shader.EnableKeyword("UNITY_STEREO_MULTIVIEW_ENABLED");

                rightFoveatedCamera.fieldOfView = m_InsetFov * 180.0f / Mathf.PI;
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(rightFoveatedCamera.projectionMatrix);

                Matrix4x4 rightFoveatedViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(false);
                Matrix4x4 rightFoveatedViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(false);

                Matrix4x4 rightFoveatedProjection = EVDELIAMatrixCompute.getMatrixInstance().getProjectionMatrix();


                rightFoveatedCamera.fieldOfView = fov;
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(rightFoveatedCamera.projectionMatrix);

                Matrix4x4 currentProjection = EVDELIAMatrixCompute.getMatrixInstance().getProjectionMatrix();
                Matrix4x4 currentViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(false);
                Matrix4x4 currentViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(false);

                Shader.SetGlobalMatrixArray("unity_StereoMatrixP", new Matrix4x4[] { rightFoveatedProjection, currentProjection });
                unity_StereoWorldToCamera[0] = rightFoveatedViewMatrix;
                unity_StereoWorldToCamera[1] = currentViewMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoWorldToCamera", unity_StereoWorldToCamera);
                unity_StereoCameraToWorld[0] = rightFoveatedViewMatrix.inverse;
                unity_StereoCameraToWorld[1] = currentViewMatrix.inverse;
                Shader.SetGlobalMatrixArray("unity_StereoCameraToWorld", unity_StereoCameraToWorld);
                Vector4[] unity_StereoWorldSpaceCameraPos = new Vector4[2];
                // The half eye distance is subtracted here along the right object's local x axis.
                // This mirrors the positive offset used for the left foveated camera.
                unity_StereoWorldSpaceCameraPos[0] = EVDELIALayoutCore.m_RightCamObj.position + EVDELIALayoutCore.m_RightCamObj.rotation *
                    new Vector3(-EVDELIALayoutCore.fEyeDist / 2.0f, 0, 0);
                unity_StereoWorldSpaceCameraPos[1] = unity_StereoWorldSpaceCameraPos[0];
                Shader.SetGlobalVectorArray("unity_StereoWorldSpaceCameraPos", unity_StereoWorldSpaceCameraPos);
                Shader.SetGlobalMatrixArray("unity_StereoMatrixV", unity_StereoWorldToCamera);
                Shader.SetGlobalMatrixArray("unity_StereoMatrixInvV", unity_StereoCameraToWorld);
                unity_StereoMatrixVP[0] = rightFoveatedViewProjectionMatrix;
                unity_StereoMatrixVP[1] = currentViewProjectionMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);


                UnityEngine.Rendering.CommandBuffer cbFunc = new UnityEngine.Rendering.CommandBuffer();
                rightFoveatedCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.AfterSkybox);
                cbFunc.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);
                rightFoveatedCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.AfterSkybox, cbFunc);

                Matrix4x4 rightFlipFoveatedProject = rightFoveatedProjection;
                rightFlipFoveatedProject.m22 = -1;

                Matrix4x4 rightFlipProject = currentProjection;
                rightFlipProject.m22 = -1;
                Matrix4x4[] unity_StereoMatrixVFlips = new Matrix4x4[2];
                unity_StereoMatrixVFlips[0] = rightFlipFoveatedProject * rightFoveatedViewMatrix;
                unity_StereoMatrixVFlips[1] = rightFlipProject * currentViewMatrix;

                UnityEngine.Rendering.CommandBuffer cbFuncVFLip = new UnityEngine.Rendering.CommandBuffer();
                rightFoveatedCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.BeforeSkybox);
                cbFuncVFLip.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVFlips);
                rightFoveatedCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.BeforeSkybox, cbFuncVFLip);
            }
            else if (this.gameObject.name == EVDELIADefCore.m_SingleCamName)
            {
                // The single camera draws both eyes in one pass. It runs whether or not foveated
                // mode is on, and it takes separate left and right view matrices but one shared
                // projection.
                Shader.EnableKeyword("STEREO_MULTIVIEW_ON");
                Shader.EnableKeyword("UNITY_STEREO_MULTIVIEW_ENABLED");

                Matrix4x4 LeftViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(true);
                Matrix4x4 RightViewProjectionMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVPMatrix(false);

                Matrix4x4 LeftViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(true);
                Matrix4x4 rigthViewMatrix = EVDELIAMatrixCompute.getMatrixInstance().getVMatrix(false);

                // Both slots receive this one projection, so the two eyes differ only in their
                // view matrices.
                Matrix4x4 ShareProjection = EVDELIAMatrixCompute.getMatrixInstance().getProjectionMatrix();

                Shader.SetGlobalMatrixArray("unity_StereoMatrixP", new Matrix4x4[] { ShareProjection, ShareProjection });
                unity_StereoWorldToCamera[0] = LeftViewMatrix;
                unity_StereoWorldToCamera[1] = rigthViewMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoWorldToCamera", unity_StereoWorldToCamera);
                unity_StereoCameraToWorld[0] = LeftViewMatrix.inverse;
                unity_StereoCameraToWorld[1] = rigthViewMatrix.inverse;
                Shader.SetGlobalMatrixArray("unity_StereoCameraToWorld", unity_StereoCameraToWorld);
              
                Vector4[] unity_StereoWorldSpaceCameraPos = new Vector4[2];
                // Slot 1 (right) sits half the eye distance toward the object's local +x and slot
                // 0 (left) half toward -x. For example, fEyeDist 0.064 puts the two points 0.064
                // apart, centred on the object.
                unity_StereoWorldSpaceCameraPos[1] = EVDELIALayoutCore.m_SingleCtrObj.position + EVDELIALayoutCore.m_SingleCtrObj.rotation *
                    new Vector3(EVDELIALayoutCore.fEyeDist / 2.0f, 0, 0);
                unity_StereoWorldSpaceCameraPos[0] = EVDELIALayoutCore.m_SingleCtrObj.position + EVDELIALayoutCore.m_SingleCtrObj.rotation *
                    new Vector3(-EVDELIALayoutCore.fEyeDist / 2.0f, 0, 0);
                Shader.SetGlobalVectorArray("unity_StereoWorldSpaceCameraPos", unity_StereoWorldSpaceCameraPos);
                Shader.SetGlobalMatrixArray("unity_StereoMatrixV", unity_StereoWorldToCamera);
                Shader.SetGlobalMatrixArray("unity_StereoMatrixInvV", unity_StereoCameraToWorld);
                unity_StereoMatrixVP[0] = LeftViewProjectionMatrix;
                unity_StereoMatrixVP[1] = RightViewProjectionMatrix;
                Shader.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);


                UnityEngine.Rendering.CommandBuffer cbFunc = new UnityEngine.Rendering.CommandBuffer();
                singleCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.AfterSkybox);
                cbFunc.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVP);
                singleCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.AfterSkybox, cbFunc);


                // The same m22 change is applied to the shared projection. One modified matrix
                // then serves both eyes in the BeforeSkybox buffer.
                Matrix4x4 proj = ShareProjection;
                proj.m22 = -1;
  
                Matrix4x4[] unity_StereoMatrixVFlips = new Matrix4x4[2];
                unity_StereoMatrixVFlips[0] = proj * LeftViewMatrix;
                unity_StereoMatrixVFlips[1] = proj * rigthViewMatrix;

                UnityEngine.Rendering.CommandBuffer cbFuncVFLip = new UnityEngine.Rendering.CommandBuffer();
                singleCamera.RemoveCommandBuffers(UnityEngine.Rendering.CameraEvent.BeforeSkybox);
                cbFuncVFLip.SetGlobalMatrixArray("unity_StereoMatrixVP", unity_StereoMatrixVFlips);
                singleCamera.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.BeforeSkybox, cbFuncVFLip);
            }
        }

        /// <summary>
        /// These clip planes are static and shared by every role. updateCamPara copies them to each
        /// camera every frame, so changing them at runtime takes effect on the next Update.
        /// </summary>
        internal static float m_nearClipPlane = 0.01f;
		internal static float m_farClipPlane = 1000.0f;
		/// <summary>
		/// This field of view is in degrees. It is set on each camera in InitCamComponent and
		/// converted to radians in Awake for the inset calculation.
		/// </summary>
		internal static float fov = 95.0f;
        /// <summary>
        /// This ratio scales the tangent of the half-angle, not the angle itself. See Awake for how
        /// it turns into m_InsetFov.
        /// </summary>
        public static float mFoveatedAreaRatio = 0.4f;

		private static readonly string TAG = "Unity_EVDELIACamCore";
		/// <summary>
		/// These globals are written only through UseSkyBox and read by every instance in
		/// updateCamPara.
		/// </summary>
		private static bool m_bUseSkybox = false;
		private static Material m_SkyBoxMat = null;
		private static bool m_LeftSkyBoxChanged = false;
		private static bool m_RightSkyBoxChanged = false;

		/// <summary>
		/// Each camera and Skybox reference is captured once, by the instance whose object name
		/// matches that role. Other instances reach it through these statics; OnPreRender, for
		/// example, uses the reference stored for its role.
		/// </summary>
		private static Camera leftCamera = null;
		private static Camera rightCamera = null;
		private static Skybox leftSkyBoxComp = null;
		private static Skybox rightSkyBoxComp = null;

        private static bool m_SingleSkyBoxChanged = false;
        private static Camera singleCamera = null;
        private static Skybox singleSkyBoxComp = null;

        private static bool m_leftFoveatedSkyBoxChanged = false;
        private static bool m_rightFoveatedSkyBoxChanged = false;

        private static Camera leftFoveatedCamera = null;
        private static Camera rightFoveatedCamera = null;
        private static Skybox leftFoveatedSkyBoxComp = null;
        private static Skybox rightFoveatedSkyBoxComp = null;
        /// <summary>
        /// This value is in radians. It is replaced in Awake when foveated mode is on.
        /// </summary>
        private static float m_InsetFov = 0.4f;

		/// <summary>
		/// Camera setup runs before skybox setup. An early return inside InitCamComponent for a
		/// missing Camera does not stop InitSkyBoxComponent or the inset calculation.
		/// </summary>
		void Awake()
		{
			EVDELIALogCore.LOGI(TAG, "EVDELIACamCore Awake()");
			InitCamComponent();
			InitSkyBoxComponent();

            if (EVDELIARenderMgrCore.mIsFoveatedMode)
            {
                // Take fov 95 and ratio 0.4. Half the angle in radians is 0.829, and its tangent
                // is 1.0913. Times 0.4 that gives 0.4365, whose arctangent is 0.4116, and doubling
                // gives an inset of 0.8232 radians, about 47.2 degrees. Because the tangent is
                // scaled, the inset half-width on the image plane is exactly 0.4 of the full one.
                m_InsetFov = Mathf.Atan(Mathf.Tan(Mathf.PI * fov / 180.0f / 2.0f) * mFoveatedAreaRatio) * 2.0f;
                EVDELIALogCore.LOGD(TAG, "HighRate = "+mFoveatedAreaRatio + ",insetFOV = " + m_InsetFov);
            }
		}

		/// <summary>
		/// Each role gets the same base setup: square aspect, the shared fov and clip planes, no
		/// HDR and a role-specific depth. Only the matched role is touched, and a missing Camera
		/// component is logged before the method returns.
		/// </summary>
		private void InitCamComponent(){

			if (this.gameObject.name == EVDELIADefCore.m_LeftCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				leftCamera = this.GetComponent<Camera>();
				if (leftCamera == null)
				{
					EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate leftCamera");
					return;
				}
				// An aspect of 1.0 makes the projection square regardless of the viewport rect
				// assigned below.
				leftCamera.aspect = 1.0f;
				leftCamera.fieldOfView = fov;
				
				leftCamera.nearClipPlane = m_nearClipPlane;
				leftCamera.farClipPlane = m_farClipPlane;
                leftCamera.hdr = false;
				leftCamera.depth = EVDELIADefCore.m_LeftCamDepth;

				// ignore render ui UI
				if (EVDELIARenderMgrCore.isHVRUILayerCreated)
				{
					// This clears the UI layer's bit from the culling mask so this eye camera
					// skips that layer. For example, with the layer at index 8, 1 << 8 is 256 and
					// the AND with its complement removes only that bit.
					leftCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName));
				}
				//ignore render volumeUI UI
				if (EVDELIARenderMgrCore.isEVDELIAVolumeUILayerCreated)
				{
					leftCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName));
				}

                // On Android the camera covers its whole viewport and the method returns at once.
                // The desktop half-screen rect and the -0.03 local x offset below are therefore
                // never applied.
                if (Application.platform == RuntimePlatform.Android)
				{
					leftCamera.rect = new Rect(0, 0, 1.0f, 1.0f);

					return;
				}

			
			
				// Off Android, the left eye takes the left half of the screen, x 0 to 0.5. It is
				// shifted 0.03 to local -x, mirroring the right eye's offset.
				leftCamera.rect = new Rect(0, 0, 0.5f, 1.0f);
				leftCamera.transform.localPosition = new Vector3(-0.03f, 0, 0);
			}
			else if (this.gameObject.name == EVDELIADefCore.m_RightCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				rightCamera = this.GetComponent<Camera>();
				if (rightCamera == null)
				{
					EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate rightCamera");
					return;
				}
				rightCamera.aspect = 1.0f;
				rightCamera.fieldOfView = fov;
			

				rightCamera.nearClipPlane = m_nearClipPlane;
				rightCamera.farClipPlane = m_farClipPlane;
                rightCamera.hdr = false;
				rightCamera.depth = EVDELIADefCore.m_RightCamDepth;

				// ignore render ui UI
				if (EVDELIARenderMgrCore.isHVRUILayerCreated)
				{
					rightCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName));
				}
				//ignore render volumeUI UI
				if (EVDELIARenderMgrCore.isEVDELIAVolumeUILayerCreated)
				{
					rightCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName));
				}

                if (Application.platform == RuntimePlatform.Android)
				{
					rightCamera.rect = new Rect(0, 0, 1.0f, 1.0f);

					return;
				}

				// Off Android, the right eye takes the right half, from x 0.5 with width 0.5, and
				// sits 0.03 to local +x.
				rightCamera.rect = new Rect(0.5f, 0, 0.5f, 1.0f);
				rightCamera.transform.localPosition = new Vector3(0.03f, 0, 0);
			}else if(this.gameObject.name == EVDELIADefCore.m_LeftFoveatedCamName)
            {
                // The foveated roles are set up without checking mIsFoveatedMode. Unlike the plain
                // eyes, their Android branch does not return, so the projection is always pushed
                // at the end.
                leftFoveatedCamera = this.GetComponent<Camera>();
                if (leftFoveatedCamera == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate left Foveated Camera");

                    return;
                }

                leftFoveatedCamera.aspect = 1.0f;
                leftFoveatedCamera.fieldOfView = fov;

                leftFoveatedCamera.nearClipPlane = m_nearClipPlane;
                leftFoveatedCamera.farClipPlane = m_farClipPlane;
                leftFoveatedCamera.hdr = false;
                leftFoveatedCamera.depth = EVDELIADefCore.m_LeftFoveatedCamDepth;

                if (EVDELIARenderMgrCore.isHVRUILayerCreated)
                {
                    leftFoveatedCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName));
                }
                //ignore render volumeUI UI
                if (EVDELIARenderMgrCore.isEVDELIAVolumeUILayerCreated)
                {
                    leftFoveatedCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName));
                }

                if (Application.platform == RuntimePlatform.Android)
                {
                    leftFoveatedCamera.rect = new Rect(0, 0, 1.0f, 1.0f);
                }
                else
                {
                    leftFoveatedCamera.rect = new Rect(0, 0, 0.5f, 1.0f);
                    leftFoveatedCamera.transform.localPosition = new Vector3(-0.03f, 0, 0);
                }
                // This stores this camera's projection in the EVDELIAMatrixCompute instance.
                // Whichever role initialises last leaves its projection stored until the per-frame
                // calls in updateCamPara and OnPreRender replace it.
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(leftFoveatedCamera.projectionMatrix);
            }else if (this.gameObject.name == EVDELIADefCore.m_RightFoveatedCamName)
            {
                rightFoveatedCamera = this.GetComponent<Camera>();
                if (rightFoveatedCamera == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate left Foveated Camera");

                    return;
                }

                rightFoveatedCamera.aspect = 1.0f;
                rightFoveatedCamera.fieldOfView = fov;

                rightFoveatedCamera.nearClipPlane = m_nearClipPlane;
                rightFoveatedCamera.farClipPlane = m_farClipPlane;
                rightFoveatedCamera.hdr = false;
                rightFoveatedCamera.depth = EVDELIADefCore.m_RightFoveatedCamDepth;

                if (EVDELIARenderMgrCore.isHVRUILayerCreated)
                {
                    rightFoveatedCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName));
                }
                //ignore render volumeUI UI
                if (EVDELIARenderMgrCore.isEVDELIAVolumeUILayerCreated)
                {
                    rightFoveatedCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName));
                }

                if (Application.platform == RuntimePlatform.Android)
                {
                    rightFoveatedCamera.rect = new Rect(0, 0, 1.0f, 1.0f);
                }
                else
                {
                    rightFoveatedCamera.rect = new Rect(0.5f, 0, 0.5f, 1.0f);
                    rightFoveatedCamera.transform.localPosition = new Vector3(0.03f, 0, 0);
                }
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(rightFoveatedCamera.projectionMatrix);
            }else if (this.gameObject.name == EVDELIADefCore.m_SingleCamName)
            {
                // The single camera always gets the full viewport and no position offset on every
                // platform, since it draws both eyes in one target.
                singleCamera = this.GetComponent<Camera>();
                if (singleCamera == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate rightCamera");
                    return;
                }
                singleCamera.aspect = 1.0f;
                singleCamera.fieldOfView = fov;

                singleCamera.nearClipPlane = m_nearClipPlane;
                singleCamera.farClipPlane = m_farClipPlane;
                singleCamera.hdr = false;
                singleCamera.depth = EVDELIADefCore.m_SingleCamDepth;

                // ignore render ui UI
                if (EVDELIARenderMgrCore.isHVRUILayerCreated)
                {
                    singleCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName));
                }
                //ignore render volumeUI UI
                if (EVDELIARenderMgrCore.isEVDELIAVolumeUILayerCreated)
                {
                    singleCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName));
                }
                singleCamera.rect = new Rect(0, 0, 1.0f, 1.0f);
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(singleCamera.projectionMatrix);

            }
		}

		/// <summary>
		/// Each matched role reuses an existing Skybox component or adds one. The component only
		/// takes the material later, when updateCamPara handles a pending skybox change.
		/// </summary>
		private void InitSkyBoxComponent()
		{
			if (this.gameObject.name == EVDELIADefCore.m_LeftCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				leftSkyBoxComp = this.gameObject.GetComponent<Skybox>();
				if (leftSkyBoxComp == null)
				{
					leftSkyBoxComp = this.gameObject.AddComponent<Skybox>();
				}
				// The second null check covers an AddComponent call that still yields no Skybox.
				// In that case an error is logged and the reference stays null, which
				// updateCamPara then tolerates.
				if (leftSkyBoxComp == null)
				{
					EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate leftSkyBox");
					return;
				}
			}
			else if (this.gameObject.name == EVDELIADefCore.m_RightCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				rightSkyBoxComp = this.gameObject.GetComponent<Skybox>();
				if (rightSkyBoxComp == null)
				{
					rightSkyBoxComp = this.gameObject.AddComponent<Skybox>();
				}
				if (rightSkyBoxComp == null)
				{
					EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate rightSkyBox");
					return;
				}
			}else if (this.gameObject.name == EVDELIADefCore.m_LeftFoveatedCamName)
            {
                leftFoveatedSkyBoxComp = this.gameObject.GetComponent<Skybox>();
                if (leftFoveatedSkyBoxComp == null)
                {
                    leftFoveatedSkyBoxComp = this.gameObject.AddComponent<Skybox>();
                }
                if (leftFoveatedSkyBoxComp == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate leftFoveatedSkyBoxComp");
                    return;
                }
            }else if (this.gameObject.name == EVDELIADefCore.m_RightFoveatedCamName)
            {
                rightFoveatedSkyBoxComp = this.gameObject.GetComponent<Skybox>();
                if (rightFoveatedSkyBoxComp == null)
                {
                    rightFoveatedSkyBoxComp = this.gameObject.AddComponent<Skybox>();
                }
                if (rightFoveatedSkyBoxComp == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate rightFoveatedSkyBoxComp");
                    return;
                }
            }else if (this.gameObject.name == EVDELIADefCore.m_SingleCamName)
            {
                singleSkyBoxComp = this.gameObject.GetComponent<Skybox>();
                if (singleSkyBoxComp == null)
                {
                    singleSkyBoxComp = this.gameObject.AddComponent<Skybox>();
                }
                if (singleSkyBoxComp == null)
                {
                    EVDELIALogCore.LOGE(TAG, "EVDELIA Error, Failed to Instantiate singleSkyBox");
                    return;
                }
            }
		}

		/// <summary>
		/// This runs once per frame before rendering, so changes to the static settings reach each
		/// camera before its OnPreRender in the same frame.
		/// </summary>
		void Update(){
			
			updateCamPara();
		}

		/// <summary>
		/// This re-applies clip planes every frame and applies a pending skybox change once. On
		/// Android it also re-assigns depth and the target texture from EVDELIARenderMgrCore, so a
		/// texture swapped by the render manager is picked up on the next frame.
		/// </summary>
		private void updateCamPara()// synchro parameter with evdeliaCam
		{
			if (this.gameObject.name == EVDELIADefCore.m_LeftCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				if (leftCamera == null)
					return;

				leftCamera.nearClipPlane = m_nearClipPlane;
				leftCamera.farClipPlane = m_farClipPlane;

				// When skybox use is off the camera clears to a solid colour. When it is on, the
				// stored material is assigned and the camera clears with the skybox.
				if (m_LeftSkyBoxChanged)
				{

					// When EVDELIAExtCamContainer reports any entries, clear flags are left as
					// they are.
					if (EVDELIAExtCamContainer.GetNums() <= 0)
					{
						if (!m_bUseSkybox)
						{
							leftCamera.clearFlags = CameraClearFlags.SolidColor;
						}
						else
						{
							if (leftSkyBoxComp != null)
							{
								leftSkyBoxComp.material = m_SkyBoxMat;
							}
							leftCamera.clearFlags = CameraClearFlags.Skybox;
						}
					}
					// The dirty flag is reset even when the external-camera check skipped the
					// change. A change made while external cameras exist is dropped, not kept for
					// later, until UseSkyBox is called again.
					m_LeftSkyBoxChanged = false;
				}

                if (Application.platform == RuntimePlatform.Android)
				{
					leftCamera.depth = EVDELIADefCore.m_LeftCamDepth;
					// true selects the left-eye texture and false the right-eye one in
					// GetCamTexture, matching how the rest of this file passes true for left.
					leftCamera.targetTexture = EVDELIARenderMgrCore.GetCamTexture(true);
				}
			}
			else if (this.gameObject.name == EVDELIADefCore.m_RightCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
			{
				// Unlike the left branch, the right, foveated and single branches do nothing while
				// EVDELIARenderMgrCore.is2DVisualEnabled is set. The right camera then keeps its
				// last clip planes, clear flags and target.
				if (!EVDELIARenderMgrCore.is2DVisualEnabled)
				{
					if (rightCamera == null)
						return;

					rightCamera.nearClipPlane = m_nearClipPlane;
					rightCamera.farClipPlane = m_farClipPlane;


					if (m_RightSkyBoxChanged)
					{
						if (EVDELIAExtCamContainer.GetNums() <= 0)
						{
							if (!m_bUseSkybox)
							{
								rightCamera.clearFlags = CameraClearFlags.SolidColor;
							}
							else
							{
								if (rightSkyBoxComp != null)
								{
									rightSkyBoxComp.material = m_SkyBoxMat;
								}
								rightCamera.clearFlags = CameraClearFlags.Skybox;
							}
						}

						m_RightSkyBoxChanged = false;
					}

                    if (Application.platform == RuntimePlatform.Android)
					{
						rightCamera.depth = EVDELIADefCore.m_RightCamDepth;
						rightCamera.targetTexture = EVDELIARenderMgrCore.GetCamTexture(false);
					}
				}
			}else if (this.gameObject.name == EVDELIADefCore.m_LeftFoveatedCamName)
            {
                if (!EVDELIARenderMgrCore.is2DVisualEnabled)
                {
                    if (leftFoveatedCamera == null)
                        return;

                    leftFoveatedCamera.nearClipPlane = m_nearClipPlane;
                    leftFoveatedCamera.farClipPlane = m_farClipPlane;

                    if (m_leftFoveatedSkyBoxChanged)
                    {
                        if (EVDELIAExtCamContainer.GetNums() <= 0)
                        {
                            if (!m_bUseSkybox)
                            {
                                leftFoveatedCamera.clearFlags = CameraClearFlags.SolidColor;
                            }
                            else
                            {
                                if (leftFoveatedSkyBoxComp != null)
                                {
                                    leftFoveatedSkyBoxComp.material = m_SkyBoxMat;
                                }
                                leftFoveatedCamera.clearFlags = CameraClearFlags.Skybox;
                            }
                        }
                        m_leftFoveatedSkyBoxChanged = false;
                    }

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        leftFoveatedCamera.depth = EVDELIADefCore.m_LeftFoveatedCamDepth;
                        leftFoveatedCamera.targetTexture = EVDELIARenderMgrCore.GetFoveatedCamTexture(true);
                    }
                }
                // This call sits outside the is2DVisualEnabled check, so the left foveated
                // projection is stored every frame regardless of that setting. OnPreRender then
                // overwrites it twice in its own sequence.
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(leftFoveatedCamera.projectionMatrix);
            }else if (this.gameObject.name == EVDELIADefCore.m_RightFoveatedCamName)
            {
                if (!EVDELIARenderMgrCore.is2DVisualEnabled)
                {
                    if (rightFoveatedCamera == null)
                        return;

                    rightFoveatedCamera.nearClipPlane = m_nearClipPlane;
                    rightFoveatedCamera.farClipPlane = m_farClipPlane;


                    if (m_rightFoveatedSkyBoxChanged)
                    {
                        if (EVDELIAExtCamContainer.GetNums() <= 0)
                        {
                            if (!m_bUseSkybox)
                            {
                                rightFoveatedCamera.clearFlags = CameraClearFlags.SolidColor;
                            }
                            else
                            {
                                if (rightFoveatedSkyBoxComp != null)
                                {
                                    rightFoveatedSkyBoxComp.material = m_SkyBoxMat;
                                }
                                rightFoveatedCamera.clearFlags = CameraClearFlags.Skybox;
                            }
                        }

                        m_rightFoveatedSkyBoxChanged = false;
                    }

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        rightFoveatedCamera.depth = EVDELIADefCore.m_RightFoveatedCamDepth;
                        rightFoveatedCamera.targetTexture = EVDELIARenderMgrCore.GetFoveatedCamTexture(false);
                    }
                }
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(rightFoveatedCamera.projectionMatrix);
            }else if (this.gameObject.name == EVDELIADefCore.m_SingleCamName)
            {
                if (!EVDELIARenderMgrCore.is2DVisualEnabled)
                {
                    if (singleCamera == null)
                        return;

                    singleCamera.nearClipPlane = m_nearClipPlane;
                    singleCamera.farClipPlane = m_farClipPlane;


                    if (m_SingleSkyBoxChanged)
                    {
                        if (EVDELIAExtCamContainer.GetNums() <= 0)
                        {
                            if (!m_bUseSkybox)
                            {
                                singleCamera.clearFlags = CameraClearFlags.SolidColor;
                            }
                            else
                            {
                                if (singleSkyBoxComp != null)
                                {
                                    singleSkyBoxComp.material = m_SkyBoxMat;
                                }
                                singleCamera.clearFlags = CameraClearFlags.Skybox;
                            }
                        }

                        m_SingleSkyBoxChanged = false;
                    }

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        singleCamera.depth = EVDELIADefCore.m_SingleCamDepth;
                        // The single camera takes one combined texture instead of per-eye
                        // textures.
                        singleCamera.targetTexture = EVDELIARenderMgrCore.GetSingleCamTexture();
                    }
                }
                EVDELIAMatrixCompute.getMatrixInstance().setPorjectionMatrix(singleCamera.projectionMatrix);

            }

		}

		/// <summary>
		/// This runs only on Android, after the camera finishes drawing into the target texture
		/// assigned in updateCamPara. Each role then notifies EVDELIARenderMgrCore through its own
		/// post-render call.
		/// </summary>
		void OnPostRender()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				if (this.gameObject.name == EVDELIADefCore.m_LeftCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
				{
					// The bool follows the same convention as GetCamTexture: true for the left eye
					// and false for the right.
					EVDELIARenderMgrCore.PostRenderFunc(true);
				}
				else if (this.gameObject.name == EVDELIADefCore.m_RightCamName && !EVDELIARenderMgrCore.mIsFoveatedMode)
				{
					EVDELIARenderMgrCore.PostRenderFunc(false);
				}
                else if (this.gameObject.name == EVDELIADefCore.m_LeftFoveatedCamName)
                {
                    EVDELIARenderMgrCore.PostFoveatedRenderFunc(true);
                }else if (this.gameObject.name == EVDELIADefCore.m_RightFoveatedCamName)
                {
                    EVDELIARenderMgrCore.PostFoveatedRenderFunc(false);
                }else if (this.gameObject.name == EVDELIADefCore.m_SingleCamName)
                {
                    EVDELIARenderMgrCore.PostSingleRenderFunc();
                }
			}
		}


    }
}
