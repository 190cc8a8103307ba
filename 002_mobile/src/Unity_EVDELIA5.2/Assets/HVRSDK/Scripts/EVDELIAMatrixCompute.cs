using UnityEngine;

namespace GALBENIX
{
    // View and projection matrices of the two eyes, from the head (EVDELIALayoutCore.m_SingleCtrObj) and the eye distance.
    public class EVDELIAMatrixCompute
    {
        static EVDELIAMatrixCompute m_Instance;
        Matrix4x4 m_Projection = Matrix4x4.identity;

        public static EVDELIAMatrixCompute getMatrixInstance()
        {
            if (m_Instance == null) m_Instance = new EVDELIAMatrixCompute();
            return m_Instance;
        }
        public void setPorjectionMatrix(Matrix4x4 projection) { m_Projection = projection; }
        public Matrix4x4 getProjectionMatrix() { return m_Projection; }
        public Matrix4x4 getVPMatrix(bool left) { return m_Projection * getVMatrix(left); }

        // World to eye, the eye looking down -z as in Unity's view matrices.
        public Matrix4x4 getVMatrix(bool left)
        {
            Transform head = EVDELIALayoutCore.m_SingleCtrObj;
            Quaternion q = head.rotation;
            Vector3 eye = head.position + q * new Vector3((left ? -0.5f : 0.5f) * EVDELIALayoutCore.fEyeDist, 0, 0);
            Vector3[] axes = { q * Vector3.right, q * Vector3.up, q * -Vector3.forward };
            Matrix4x4 v = Matrix4x4.identity;
            for (int r = 0; r < 3; r++)
            {
                v[r, 0] = axes[r].x; v[r, 1] = axes[r].y; v[r, 2] = axes[r].z;
                v[r, 3] = -Vector3.Dot(axes[r], eye);
            }
            return v;
        }
    }
}
