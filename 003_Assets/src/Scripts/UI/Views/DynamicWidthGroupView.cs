/*
 * Lays out active children in a row across this view's width. Children before the dynamic child
 * are packed from the left edge, children after it from the right edge, and the dynamic child is
 * stretched to fill the gap between them. Positions are local x offsets measured from this view's
 * center. Awake lays out once; call RefreshView again after children change size or visibility.
 */
using Utils;
using UnityEngine;

/// <summary>
/// 动态布局面板(针对登录页)：其中的一个控件是动态宽度，其他的控件横向间隔布局；
/// 当其中节点内容发生变化时，非动态宽度的节点的间隔会重新布局，动态宽度的节点宽度会自动调整；
/// </summary>
namespace UI.Views
{
    //在这里完成水平布局（一切的宽和高都是以这个页面为准）
    public class DynamicWidthGroupView : MonoBehaviour
    {
        [SerializeField] private Transform dynamicWidthView;    //动态调整的节点
        [SerializeField] private int spacing;   // 节点间间隔

        private void Awake()
        {
            RefreshView();
        }

        public void RefreshView()   //刷新面板（主要是刷新布局）
        {
            //总宽
            float totalWith = ViewUtils.GetViewWidth(transform);
            float tmp = 0;

            //被动定宽的两个对象调整
            for (int i = 0; i < transform.childCount; i++)
            {   //开始遍历子节点
                Transform childView = transform.GetChild(i);
                if (childView.gameObject.activeInHierarchy)
                {
                    if (dynamicWidthView == childView)
                    {
                        break;
                    }
                    float viewWidth = ViewUtils.GetViewWidth(childView);    //拿到子节点的宽
                    childView.localPosition = new Vector3(-totalWith / 2 + tmp + viewWidth / 2, 0, 0);  //设置在整体中的位置
                    tmp += viewWidth + spacing; //设置完成，这个tmp就触及到边沿了（热点区的边沿）
                }
            }

            //倒叙从后向前处理的：被动定宽的部分
            if (dynamicWidthView == null)   //没设置热点的称为，直接退出
            {
                // Reached when no dynamic child is set: the first loop never broke, so every
                // active child is already placed from the left.
                return;
            }
            float viewWidth2 = 0;
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform childView = transform.GetChild(i);
                if (childView.gameObject.activeInHierarchy)
                {
                    if (dynamicWidthView == childView)
                    {
                        break;
                    }
                    float tmpWidth2 = ViewUtils.GetViewWidth(childView);
                    childView.localPosition = new Vector3(totalWith / 2 - viewWidth2 - tmpWidth2 / 2, 0, 0);
                    viewWidth2 += tmpWidth2 + spacing;
                }
            }
            //旁侧定宽的东西设置结束【对应着Tmp的设计】：到这里的时候，热点区的其他东西的边沿被tmp与viewWidth2触及左右了

            //处理热点区【动态宽度的情况】
            if (!(dynamicWidthView is RectTransform rectTransform))
            {
                return;
            }
            //热点区就是这两个点到两边的中心部分
            float dynamicViewWidth = totalWith - tmp - viewWidth2;          //实际热点区的大小
            // Example: width 400, spacing 10, a 60-wide child on the left and a 40-wide one on the
            // right give tmp 70 and viewWidth2 50. The dynamic child is then 280 wide, centered at
            // -200+70+140 = 10, with 10 of spacing on each side.
            rectTransform.sizeDelta = new Vector2(dynamicViewWidth, 0);     //Hight怎样无所谓，X轴宽度设置就可以了
            dynamicWidthView.localPosition =
                new Vector3(-totalWith / 2 + tmp + dynamicViewWidth / 2, 0, 0); //计算热点区的中心坐标
        }
    }
}
