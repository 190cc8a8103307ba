/*
 * Rounded raw image that derives its radius as roundPx divided by the current height, both at
 * Awake and on every Refresh.
 */
using UnityEngine;
using Utils.Image;

namespace UI.Views
{
    public class CustomRawImageView : RoundRawImage
    {
        [SerializeField] private int roundPx = 6;

        protected override void Awake()
        {
            base.Awake();
            roundRadius = roundPx / Height;
            UpdateImageMaterial();
        }

        public override void Refresh()
        {
            roundRadius = roundPx / Height;
            base.Refresh();
        }

        //(只调整了宽)
        public void Refresh(float width) //只调宽，用于banner图的情况
        {
            Width= width;
            roundRadius = roundPx / Height;
            base.Refresh();
        }
    }
}
