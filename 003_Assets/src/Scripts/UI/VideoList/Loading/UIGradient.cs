using UnityEngine;

namespace ExtraFoundation.Components
{
    // A two-colour gradient over a UI graphic; Offset slides the blend point (-1..1). Turned on and off through enabled.
    public class UIGradient : MonoBehaviour
    {
        public Color color1 = Color.white;
        public Color color2 = Color.white;
        public float Offset;
    }
}
