/*
 * Shows a volume number beside a slider handle, recomputed every frame from the handle's position
 * within the slider two levels up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player
{
    public class SoundProgressBar : MonoBehaviour
    {
        private RectTransform parentSlider;
        private Text progressBarText;
        void Awake()    //绑定控件
        {
            this.progressBarText = this.transform.Find("Image/Text").GetComponent<Text>();
            this.parentSlider = transform.parent.parent.GetComponent<RectTransform>();
        }

        void Start()
        {

        }

        void Update()   //拿到滑动条头部的height
        {
            float parentSliderHeight = parentSlider.rect.height;
            float num = transform.GetComponent<RectTransform>().localPosition.y;
            // Pushes the value a quarter of the handle height away from the center; y of exactly 0
            // takes the else branch.
            if (num > 0)
            {
                num += transform.GetComponent<RectTransform>().rect.height / 4;
            }
            else
            {
                num -= transform.GetComponent<RectTransform>().rect.height / 4;
            }
            // Example: slider height 200, handle height 40, y 50 gives 50+10=60 and
            // 60/200+0.5=0.8, clamped to 0..1. With a maximum volume of 15, the label shows 12.
            float rate = num / parentSliderHeight + 0.5f;
            if (rate < 0)
            {
                rate = 0;
            }
            if (rate > 1)
            {
                rate = 1;
            }
            int maxVolume = Sdk.SdkHolder.Sdk.GetMaxVolumeNumber();
            progressBarText.text = $"{(int)(rate * maxVolume)}";
        }
    }
}
