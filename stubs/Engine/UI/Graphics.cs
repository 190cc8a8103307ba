// Stand-in for Unity's uGUI (UnityEngine.UI) graphics, canvas helpers and layout parts: plain holders of
// their values. Nothing is drawn or laid out here.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public virtual Texture mainTexture => null;
        public virtual Material material { get; set; }
        // There is no canvas material here: a graphic without its own material answers null for both.
        public virtual Material defaultMaterial => null;
        /// <summary>
        /// Both arguments are ignored and no raycast filter is asked, unlike Unity, where a Mask or
        /// another ICanvasRaycastFilter on the graphic or its parents can refuse the point.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => IsActive();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        // No font is rendered: a character is taken as half the font size wide.
        public virtual float preferredWidth => m_Text.Length * fontSize / 2f;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        private float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Math.Clamp(value, 0f, 1f); }
        public override Texture mainTexture => sprite != null ? sprite.texture : Texture2D.whiteTexture;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture => texture != null ? texture : Texture2D.whiteTexture;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // No screen geometry exists, so a ray hits no graphic.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public static class GraphicRegistry
    {
        public static IList<Graphic> GetGraphicsForCanvas(Canvas canvas) => canvas.GetComponentsInChildren<Graphic>();
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { }
    public class ScrollRect : UIBehaviour { }

    public sealed class LayoutRebuilder
    {
        // No layout is computed here: sizes stay as the scripts set them.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
