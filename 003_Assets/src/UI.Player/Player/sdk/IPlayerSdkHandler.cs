/*
 * Declares position setup from a headset controller Transform, for normal or VR mode.
 */
using UnityEngine;

namespace UI.Player.sdk
{
    public interface IPlayerSdkHandler
    {
        void InitPositionWithNormal(Transform headSetController);
        void InitPositionWithVr(Transform headSetController);
    }
}
