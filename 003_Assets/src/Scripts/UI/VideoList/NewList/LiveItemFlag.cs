/*
 * Shows a live item's status on its Image and supplies a matching text label. Both use the codes 0
 * to 3, which select the comming, live, end and back sprites in that order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.VideoList.NewList
{
    public class LiveItemFlag : MonoBehaviour
    {
        public Sprite back;
        public Sprite comming;
        public Sprite live;
        public Sprite end;
        private Image image;
        void Awake()
        {
            // The Image is cached here, so SetFlag works only once this object has woken.
            image = this.gameObject.GetComponent<Image>();
        }

        /// <summary>
        /// Null, or any code outside 0 to 3, leaves the current sprite unchanged.
        /// </summary>
        public void SetFlag(int? status)    //不动的正中圆角标签
        {
            switch (status)
            {
                case 0:
                    {
                        this.image.sprite = comming;
                        break;
                    }
                case 1:
                    {
                        this.image.sprite = live;
                        break;
                    }
                case 2:
                    {
                        this.image.sprite = end;
                        break;
                    }
                case 3:
                    {
                        this.image.sprite = back;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Null and codes outside 0 to 3 fall back to the same label as code 2, so unlike SetFlag
        /// there is always a result.
        /// </summary>
        public static string GetStatusStr(int? status)  //选则那个差异化文案
        {
            if (status != null)
            {
                switch (status)
                {
                    case 0:
                        return "即将开始";
                    case 1:
                        return "直播中";
                    case 2:
                        return "已结束";
                    case 3:
                        return "回放";
                }
            }
            return "已结束";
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
