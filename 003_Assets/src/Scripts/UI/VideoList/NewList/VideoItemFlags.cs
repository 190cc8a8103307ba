/*
 * Fills up to three tag images on a video item from its type code and resolution string. The type
 * decides a viewing-mode tag (180 or 360) and a 2D/3D tag, and the resolution may add a 4K or 8K
 * tag. Tags fill Flag1, Flag2 and Flag3 in the order mode, resolution, 2D/3D, skipping any that do
 * not apply.
 */
using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI.VideoList.NewList
{
    public class VideoItemFlags : MonoBehaviour
    {
        public Sprite _2d;
        public Sprite _3d;
        public Sprite _4k;
        public Sprite _8k;
        public Sprite _180;
        public Sprite _360;

        private Image flag1;
        private Image flag2;
        private Image flag3;
        private void Awake()
        {
            if (this.flag1 == null)
            {
                this.flag1 = transform.Find("Flag1").GetComponent<Image>();
            }
            if (this.flag2 == null)
            {
                this.flag2 = transform.Find("Flag2").GetComponent<Image>();
            }
            if (this.flag3 == null)
            {
                this.flag3 = transform.Find("Flag3").GetComponent<Image>();
            }
        }

        public void SetFlag(int? videoType, string resolution)  //绑定标签
        {
            // Upper-casing lets "4k" match; a null resolution stays null and matches neither size.
            var _resolution = resolution?.ToUpper();
            bool _vrflag = false;
            bool _4kflag = false;
            // Codes 1 to 3 are flat; every other code, including 0 and 4–8, counts as panoramic. A
            // null type makes both comparisons false, so it is treated as flat. Further down it
            // also gets the 3D sprite, because it is neither 4 nor at most 1.
            if (videoType < 1 || videoType > 3)
                _vrflag = true;
            if ("4K".Equals(_resolution) || "8K".Equals(_resolution))
                _4kflag = true;
            flag1.gameObject.SetActive(true);
            this.flag2.gameObject.SetActive(false);
            this.flag3.gameObject.SetActive(false);
            if (_vrflag)
            {
                flag1.sprite = videoType >= 4 && videoType <= 6 ? _180 : _360;
            }
            else
            {
                if (_4kflag)
                {
                    flag1.sprite = "4K".Equals(_resolution) ? _4k : _8k;
                }
                else
                {
                    flag1.sprite = videoType == 4 || videoType <= 1 ? _2d : _3d;
                }
            }

            if (_vrflag)
            {
                if (_4kflag)
                {
                    this.flag2.sprite = "4K".Equals(_resolution) ? _4k : _8k;
                }
                else
                {
                    this.flag2.sprite = videoType == 4 || videoType <= 1 ? _2d : _3d;
                }
                this.flag2.gameObject.SetActive(true);
            }
            else if (_4kflag)
            {
                this.flag2.sprite = videoType == 4 || videoType <= 1 ? _2d : _3d;
                this.flag2.gameObject.SetActive(true);
            }

            // Example: type 5 with "8k" gives 180, 8K, 3D; type 2 with "4K" gives 4K, 3D; type 1
            // with any other resolution gives only 2D.
            if (_vrflag && _4kflag)
            {
                this.flag3.sprite = videoType == 4 || videoType <= 1 ? _2d : _3d;
                this.flag3.gameObject.SetActive(true);
            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
