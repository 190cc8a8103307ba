/*
 * Keeps the time label on a progress-bar handle in step with the handle's position. Each frame it
 * turns the handle's x position into a 0..1 fraction of the slider width. It then shows that
 * fraction of the total time set through SetTotalTime.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New.View
{
    public class PlayProgressBarHandle : MonoBehaviour
    {
        private RectTransform _parentSlider;
        private Text _progressBarText;
        private float _totalTime;

        private void Awake()
        {
            _progressBarText = transform.Find("Image/Text").GetComponent<Text>();
            _parentSlider = transform.parent.parent.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        private void Update()
        {
            // 获取滑动条的长度
            float parentWidth = _parentSlider.rect.width;
            // 获取相对于父节点的坐标
            var localPosition = GetComponent<RectTransform>().localPosition;
            float currentPosition = localPosition.x;

            // 标尺的宽度的四分之一需要调节
            if (currentPosition > 0)
            {
                // x is taken from the slider's centre, hence the later +0.5, and a quarter of the
                // handle width pushes it further out on either side. With a width of 1000, handle
                // width 40 and x = 200, the fraction is (200 + 10) / 1000 + 0.5 = 0.71, so a
                // 600-second total shows 426 seconds.
                currentPosition += GetComponent<RectTransform>().rect.width / 4;
            }
            else
            {
                currentPosition -= GetComponent<RectTransform>().rect.width / 4;
            }

            // 计算比例
            float progress = currentPosition / parentWidth + 0.5f;
            if (progress < 0)
            {
                progress = 0;
            }

            if (progress > 1)
            {
                progress = 1;
            }

            float showTime = _totalTime * progress;
            _progressBarText.text = TimeUtils.GetPlayTime(showTime);
        }

        public void SetTotalTime(float totalTime)
        {
            _totalTime = totalTime;
        }
    }
}
