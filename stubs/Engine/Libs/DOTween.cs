// Stand-in for DOTween (DG.Tweening): a tween sets its end value at once (no animation over time).
using UnityEngine;

namespace DG.Tweening
{
    public class Tween { }
    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            target.position = endValue;
            return new Tweener();
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
}
