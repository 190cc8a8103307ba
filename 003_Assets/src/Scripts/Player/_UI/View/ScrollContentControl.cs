/*
 * Pages a content transform up and down inside this view in steps of one view height.
 * UpdateHeightTask measures both heights one frame after it starts and derives the scroll range
 * and page count from them. NextPage, PreviousPage and firstPage turn a page number into a 0..1
 * progress, move the content's local y and report the progress through UpdatePageState. Heights
 * are re-measured each time the object is enabled.
 */
using System.Collections;
using Network;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Player.New.View
{
    /**
    * 控制向下箭头
     */
    public class ScrollContentControl : MonoBehaviour
    {
        // 箭头
        [SerializeField]
        private Transform contentTransform;
        private float _parentHeight;
        private float _contentHeight;

        // 最大的垂直位置
        private float _maxVerticalPosition;

        private float _currentProgress;

        // 当前页面
        private float _currentPage;
        private int _pageCount;

        // 更新页面状态函数
        public CallBack<float> UpdatePageState { get; set; }

        // 当进入剧集选择界面时，需要重置内容的高度
        public void UpdateHeight(CallBack callBack = null)
        {
            // A coroutine can start only while the object is active, so when it is inactive
            // nothing is measured and the callback is not called.
            if (gameObject.activeInHierarchy) 
            {
                StartCoroutine(UpdateHeightTask(callBack));
            }
        }
        
        // 菜单出现是更新列表
        private void OnEnable()
        {
            UpdateHeight();
        }

        private IEnumerator UpdateHeightTask(CallBack callBack)
        {
            // Waits one frame before measuring. With a view of 500 and content of 1300, the range
            // is 800, and 800 / 500 = 1.6 rounds up to 2 pages.
            yield return null;
            _parentHeight = ViewUtils.GetViewHeight(transform);
            _contentHeight = ViewUtils.GetViewHeight(contentTransform);
            _maxVerticalPosition = _contentHeight - _parentHeight;
            float progress = _maxVerticalPosition / _parentHeight;
            _pageCount = (int)progress;
            // 不足一页按一页计算
            if (_pageCount < progress)
            {
                _pageCount += 1;
            }
            callBack?.Invoke();
        }

        // 翻至下一页
        public void NextPage()
        {
            if (_currentPage >= _pageCount)
            {
                return;
            }
            _currentPage += 1;
            // With the heights above, page one gives 500 × 1 / 800 = 0.625. Page two gives 1.25,
            // which SetContentPosition clamps to 1, the bottom of the range.
            float targetProgress = _parentHeight * _currentPage / _maxVerticalPosition;
            SetContentPosition(targetProgress);
        }

        // 翻至上一页
        public void PreviousPage()
        {
            if (_currentPage <= 0)
            {
                return;
            }
            _currentPage -= 1;
            float targetProgress = _parentHeight * _currentPage / _maxVerticalPosition;
            SetContentPosition(targetProgress);
        }
        
        public void firstPage()
        {
            _currentPage = 0;
            SetContentPosition(0);
        }

        private void SetContentPosition(float progress)
        {
            if (progress < 0)
            {
                progress = 0;
            }

            if (progress > 1)
            {
                progress = 1;
            }

            // When the content fits within the view, nothing moves and -1 is reported instead of a
            // progress.
            if (_parentHeight >= _contentHeight)
            {
                _currentProgress = -1;
            }
            else
            {
                _currentProgress = progress;
                // 设置内容的位置
                float position = _currentProgress * _maxVerticalPosition;
                Vector3 localPosition = contentTransform.localPosition;
                localPosition.y = position;
                contentTransform.localPosition = localPosition;
            }

            // 调用更新页面的函数
            UpdatePageState?.Invoke(_currentProgress);
        }
    }
}
