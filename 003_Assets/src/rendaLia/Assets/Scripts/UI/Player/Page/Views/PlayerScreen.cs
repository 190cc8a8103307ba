/*
 * Sizes the video screen object to a chosen aspect ratio inside the scale it started with. The
 * enabled instance is kept in a static field, so the static SetVideoRatio and ChangeScreenRatio
 * can reach it from elsewhere. Both do nothing while no screen is enabled. A selected ratio of 0
 * or below means the video's own ratio is used.
 */
using UnityEngine;

namespace UI.Player.Page.Views {
    public class PlayerScreen : MonoBehaviour {
        private const float DefaultRatio = 0;
        private static PlayerScreen _instance;
        /// <summary>
        /// Tracks whether _instance is set, so the static methods can skip work while no screen is
        /// enabled.
        /// </summary>
        private static bool _instanceNotNull;
        private float _videoOriginalRatio; // 视频原始宽高比
        private float _nowRatio; // 当前选择的宽高比
        private float _maxWidth; // 物体本来的宽度
        private float _maxHeight; // 物体本来的高度
        private float _originalRatio; // 物体本来的宽高比

        /// <summary>
        /// The starting scale is the largest box the screen may fill, and its ratio decides which
        /// side gets pinned.
        /// </summary>
        private void Awake() {
            var scale = transform.localScale;
            _maxWidth = scale.x;
            _maxHeight = scale.y;
            _originalRatio = _maxWidth / _maxHeight;
            _nowRatio = 0;
        }

        /// <summary>
        /// Example: with a starting scale of 4x2, _originalRatio is 2. A ratio of 16/9 (about 1.78)
        /// takes the else branch, giving 3.56x2. A ratio of 2.35 gives 4x1.70. If no video ratio
        /// has been set and 0 is selected, ratio stays 0 and the width becomes 0.
        /// </summary>
        private void ChangeSize(float ratio) {
            if (ratio <= 0) {
                ratio = _videoOriginalRatio;
            }
            
            float width;
            float height;
            if (ratio > _originalRatio) {
                width = _maxWidth;
                height = _maxWidth / ratio;
            } else {
                width = _maxHeight * ratio;
                height = _maxHeight;
            }
            transform.localScale = new Vector3(width, height, transform.localScale.z);

            // 弧形截面要重新生成网格
            var arcSurface = transform.GetComponent<ArcSurface>();
            if (arcSurface != null) {
                arcSurface.ResetArc();
            }
        }

        private void OnEnable() {
            _instance = this;
            _instanceNotNull = true;
            // Ratio changes made while disabled were dropped, so the stored selection is applied
            // again here.
            ChangeSize(_nowRatio);  
        }

        private void OnDisable() {
            _instance = null;
            _instanceNotNull = false;
        }

        public static void SetVideoRatio(float videoRatio) {
            if (!_instanceNotNull) {
                return;
            }

            _instance._videoOriginalRatio = videoRatio;
            // The current selection is reused, so the new video ratio only shows when the
            // selection is 0 or below.
            _instance.ChangeSize(_instance._nowRatio);
        }

        /// <param name="ratio">屏幕宽高比</param>
        public static void ChangeScreenRatio(float ratio) {
            if (!_instanceNotNull) {
                return;
            }

            _instance._nowRatio = ratio;
            _instance.ChangeSize(ratio);
        }
    }
}
