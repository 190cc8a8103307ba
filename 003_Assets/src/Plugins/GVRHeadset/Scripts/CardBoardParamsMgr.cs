using UnityEngine;

// Cardboard viewer set-up of the GVR build (added by SDKGlobalManager to its object); PermissionHandle hands it the
// answer to the Android permission request, and the viewer is only set up once it is granted.
public class CardBoardParamsMgr : MonoBehaviour
{
    public bool permissionsGranted;

    public void PermissionsCallback(bool granted)
    {
        permissionsGranted = granted;
        Debug.Log("CardBoardParamsMgr permissions granted: " + granted);
    }
}
