/*
 * Sweeps a loading gradient's offset back and forth between about -0.8 and 0.8.
 */
using ExtraFoundation.Components;
using UnityEngine;


/// <summary>
/// 加载中动画的控制
/// </summary>
namespace UI.VideoList
{
    public class Loading : MonoBehaviour
    {
        private UIGradient uiGradient;
        private float x;
        private bool postiveToward;

        void Start()
        {
            uiGradient = this.GetComponent<UIGradient>();
            x = -0.8f;
            postiveToward = true;
        }

        // Update is called once per frame
        void Update()
        {
            // A fixed step per frame, so the speed follows the frame rate; one sweep takes about
            // 80 frames (1.6 / 0.02).
            if (postiveToward)
            {
                x += 0.02f;
            }
            else
            {
                x -= 0.02f;
            }
            // The direction flips only after a step has passed the bound, so x can end one step
            // beyond ±0.8.
            if (x > 0.8)
            {
                postiveToward = false;
            }
            else if (x < -0.8)
            {
                postiveToward = true;
            }
            uiGradient.Offset = x;
        }
    }
}
