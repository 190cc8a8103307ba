using Network;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    // A background that catches the pointer while a menu shows; Hide() is called when the user clicks elsewhere.
    public abstract class AutoHideBackground : UnityEngine.UI.Image
    {
        /// <summary>
        /// Does nothing here; a subclass hides its own menu.
        /// </summary>
        public virtual void Hide() { }
    }
}

namespace Utils.Image
{
    // Rounded corners: the radius (a fraction of the height) and the size go to the image's material.
    public class RoundRawImage : RawImage
    {
        protected float roundRadius;
        private float _width;
        protected float Width { get => _width; set => _width = value; }
        protected float Height => rectTransform != null ? rectTransform.sizeDelta.y : 0;

        protected override void Awake()
        {
            base.Awake();
            // Width is read once at Awake, while Height is read at each refresh, so a later width
            // change is seen only when Width is set again.
            Width = rectTransform != null ? rectTransform.sizeDelta.x : 0;
        }

        public virtual void Refresh() => UpdateImageMaterial();

        protected void UpdateImageMaterial() => RoundMaterial.Apply(this, roundRadius, Width, Height);

        public void SetNewTexture(Texture tex)
        {
            texture = tex;
            Refresh();
        }
    }

    public class RoundImage : UnityEngine.UI.Image
    {
        protected float roundRadius;

        public virtual void Refresh() =>
            RoundMaterial.Apply(this, roundRadius, rectTransform != null ? rectTransform.sizeDelta.x : 0, rectTransform != null ? rectTransform.sizeDelta.y : 0);
    }

    internal static class RoundMaterial
    {
        public static void Apply(Graphic graphic, float radius, float width, float height)
        {
            // A RoundRect material of its own is made when the graphic has none or the default, so
            // the default UI material shared with other graphics is never changed.
            if (graphic.material == null || graphic.material == graphic.defaultMaterial || graphic.material.shader == null) graphic.material = new Material(Shader.Find("UI/RoundRect"));
            graphic.material.SetFloat("_Radius", radius);
            // Example: 200 wide and 100 high gives 2; a zero height gives 1.
            graphic.material.SetFloat("_WidthHeightRatio", height > 0 ? width / height : 1);
        }
    }

    // The drawing layer of a carousel item (higher is nearer the front).
    public class LayerController : MonoBehaviour
    {
        public int layer;
    }
}

namespace UI.Main.Views
{
    // The banner's page dots: one toggle per banner page, the showing one on.
    public class Indicator : MonoBehaviour
    {
        public void InitItems(int count)
        {
            // Runs to the larger of count and the existing children, creating a missing "Item<i>"
            // and hiding extras rather than destroying them. With 3 pages and 5 items, Item0 to
            // Item2 show.
            for (var i = 0; i < Mathf.Max(count, transform.childCount); i++)
            {
                var item = transform.Find("Item" + i);
                if (item == null)
                {
                    item = new GameObject("Item" + i, typeof(RectTransform), typeof(Toggle)).transform;
                    item.SetParent(transform, false);
                }
                item.gameObject.SetActive(i < count);
            }
        }

        public void SetSelectedItem(int index)
        {
            // Every child needs a Toggle, hidden ones too; an index out of range turns all of them
            // off.
            for (var i = 0; i < transform.childCount; i++)
                transform.GetChild(i).GetComponent<Toggle>().isOn = i == index;
        }
    }
}

namespace UI.Player.New.View
{
    // The player's 2D full-screen lock button.
    public class FullScreenButton : Button
    {
        private bool _fullScreen;
        public bool IsFullScreen() => _fullScreen;
        public void SetFullScreen(bool fullScreen) => _fullScreen = fullScreen;
        public void setEnabled(bool enable) => interactable = enable;
    }
}

namespace UI.Player.Page.Views
{
    // The curved player screen: its mesh follows the screen's scale; there is no mesh to build without a renderer.
    public class ArcSurface : MonoBehaviour
    {
        public Vector3 arcScale;
        /// <summary>
        /// Takes the present scale as the arc's scale.
        /// </summary>
        public void ResetArc() => arcScale = transform.localScale;
    }
}
