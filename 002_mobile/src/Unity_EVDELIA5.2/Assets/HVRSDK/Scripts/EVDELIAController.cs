using UnityEngine;

namespace GALBENIX
{
    // A hand of the rig (EVDELIALeftController / EVDELIARightController): turns with its controller's pose,
    // and holds the controller model, the pointer line and the pointer's anchor.
    public class EVDELIAController : MonoBehaviour
    {
        public GameObject m_ControllerObj, m_Line, m_Anchor;

        void Update()
        {
            IController controller = EvdeliaApi.GetControllerHandle().GetControllerByIndex(name.Contains("Left") ? 0 : 1);
            Posture pose = new Posture();
            if (controller != null && controller.IsAvailable() && controller.GetPosture(ref pose) == 0)
            {
                transform.localRotation = pose.rotation;
            }
        }
    }
}
