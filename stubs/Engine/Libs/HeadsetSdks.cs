// Stand-ins for the Pico SDK (Pvr_*) and Google VR (Gvr*) headset scripts: there is no headset or controller here,
// so no key is pressed, nothing is touched, there is no swipe and no pointer hit.
using UnityEngine;
using UnityEngine.EventSystems;

public class Pvr_ControllerDemo : MonoBehaviour
{
    public GameObject HeadSetController;
    public GameObject currentController;
    public RaycastHit hit;

    void Awake()
    {
        if (HeadSetController == null) // the SDK's prefab holds it under the controller manager; make it as the scene would
        {
            HeadSetController = new GameObject("HeadSetController");
            HeadSetController.transform.SetParent(transform, false);
        }
    }
}

public class Pvr_ControllerLink
{
    public int mainHandID;
}

public class Pvr_ControllerManager : MonoBehaviour
{
    public static Pvr_ControllerLink controllerlink = new Pvr_ControllerLink();
}

public class Pvr_UICanvas : MonoBehaviour { }

public class Pvr_UnitySDKHeadTrack : MonoBehaviour
{
    public bool trackRotation = true;
}

namespace Pvr_UnitySDKAPI
{
    public enum Pvr_KeyCode { TOUCHPAD, APP, TRIGGER }
    public enum SwipeDirection { No, SwipeUp, SwipeDown, SwipeLeft, SwipeRight }

    public static class Controller
    {
        public static bool UPvr_GetKeyDown(int hand, Pvr_KeyCode key) => false;
        public static bool UPvr_GetKeyUp(int hand, Pvr_KeyCode key) => false;
        public static bool UPvr_GetKeyLongPressed(int hand, Pvr_KeyCode key) => false;
        public static bool UPvr_IsTouching(int hand) => false;
        public static SwipeDirection UPvr_GetSwipeDirection(int hand) => SwipeDirection.No;
    }
}

public static class GvrCardboardHelpers
{
    public static void Recenter() { }
    public static void SetLock(bool isLock) { }
}

public class GvrPointerInputModule : BaseInputModule
{
    public static RaycastResult CurrentRaycastResult => default;
}

public class GvrReticlePointer : MonoBehaviour
{
    public static bool isClickDown;
}
