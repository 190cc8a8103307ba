using UnityEngine;

namespace GALBENIX
{
    // On a controller's EventCamera: the pointer ray along the controller, kept from its last cast.
    public class EVDELIAPhysicsRaycaster : MonoBehaviour
    {
        Ray m_LastRay;

        void Update() { m_LastRay = new Ray(transform.position, transform.forward); }
        public Ray GetLastRay() { return m_LastRay; }
    }
}
