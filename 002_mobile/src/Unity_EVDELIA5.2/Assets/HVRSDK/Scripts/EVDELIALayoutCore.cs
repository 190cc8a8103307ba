/*
 * Builds the camera rig when it wakes: a "Camera Center" head holding either one centred eye in
 * single-pass mode or a left and right eye, foveated or not. The render-mode flags are read only
 * in Awake, so they must be set before it runs. Update then copies the helmet pose onto the head.
 * EVDELIAMatrixCompute reads the static transforms and fEyeDist.
 */
using UnityEngine;

namespace GALBENIX
{
    // On EVDELIACamera: lays out the rig (Camera Center, the head, holding the eye cameras drawn by EVDELIACamCore)
    // and turns the head with the helmet's pose each frame.
    public class EVDELIALayoutCore : MonoBehaviour
    {
        public static float fEyeDist = 0.06f;
        public static Transform m_LeftCamObj, m_RightCamObj, m_SingleCtrObj;

        void Awake()
        {
            m_SingleCtrObj = Child(transform, "Camera Center");
            if (EVDELIARenderMgrCore.mIsSinglePass)
            {
                Eye(EVDELIADefCore.m_SingleCamName, 0);
                return;
            }
            bool foveated = EVDELIARenderMgrCore.mIsFoveatedMode;
            m_LeftCamObj = Eye(foveated ? EVDELIADefCore.m_LeftFoveatedCamName : EVDELIADefCore.m_LeftCamName, -1);
            m_RightCamObj = Eye(foveated ? EVDELIADefCore.m_RightFoveatedCamName : EVDELIADefCore.m_RightCamName, 1);
        }

        Transform Eye(string camName, int side)
        {
            Transform eye = Child(m_SingleCtrObj, camName);
            // Each eye sits half the eye distance from the centre: with 0.06, the left eye is at
            // -0.03 on x, the right at +0.03, and the single eye at 0.
            eye.localPosition = new Vector3(side * fEyeDist / 2, 0, 0);
            eye.gameObject.AddComponent<Camera>();
            eye.gameObject.AddComponent<EVDELIACamCore>();
            return eye;
        }

        static Transform Child(Transform parent, string childName)
        {
            // Find with a plain name searches only direct children. Creating the child with
            // SetParent(parent, false) places it at the parent's local origin.
            Transform t = parent.Find(childName);
            if (t == null)
            {
                t = new GameObject(childName).transform;
                t.SetParent(parent, false);
            }
            return t;
        }

        void Update()
        {
            Posture pose = new Posture();
            // If the pose read fails, the head keeps last frame's pose.
            if (EvdeliaApi.GetHelmetHandle().GetPosture(ref pose) != 0) return;
            m_SingleCtrObj.localRotation = pose.rotation;
            m_SingleCtrObj.localPosition = pose.position;
        }
    }
}
