/*
 * Rounded image whose corner radius is set in pixels and turned into a fraction of the rect height
 * on each Refresh; for example, 6 px at height 60 gives 0.1.
 */
using UnityEngine;
using Utils.Image;

namespace UI.Views
{
    public class CustomImageView : RoundImage
    {
        [SerializeField] private int roundPx = 6;
        
        public override void Refresh()
        {
            float _height = 0;
            if (transform is RectTransform)
            {
                RectTransform rectTransform = transform as RectTransform;
                if (rectTransform != null)
                {
                    _height = rectTransform.rect.height;
                }
            }
            roundRadius = roundPx / _height;
            base.Refresh();
        }
    }
}
