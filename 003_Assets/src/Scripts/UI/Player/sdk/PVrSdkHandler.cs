/*
 * Scales the headset controller per display mode: VR uses 0.015 for x and y, half the normal 0.03,
 * and z stays 1.
 */
using UnityEngine;

namespace UI.Player.sdk
{
    public class PVrSdkHandler : IPlayerSdkHandler
    {
        public void InitPositionWithNormal(Transform headSetController)
        {
            headSetController.transform.localScale = new Vector3(0.03f, 0.03f, 1);
        }

        public void InitPositionWithVr(Transform headSetController)
        {
            headSetController.transform.localScale = new Vector3(0.015f, 0.015f, 1);
        }
    }
}
