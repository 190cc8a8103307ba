/*
 * Shows one local app as a list entry. Awake caches the Name, Icon and Del children and the
 * Button. UpdateUi then fills them from a LocalApp through a coroutine. RecycleItem clears the
 * icon and frees the icon texture. The item holds at most one Texture2D it created, and destroys
 * the old one before replacing or dropping it.
 */
using System.Collections;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class AppItem : MonoBehaviour
    {
        private static readonly int Normal = Animator.StringToHash("Normal");
        private Text _name;
        private RawImage _icon;
        private GameObject _del;
        private Button _button;
        /// <summary>
        /// Texture created by buildIcon, kept so it can be destroyed later, since runtime-created
        /// textures are not freed just by dropping the reference.
        /// </summary>
        private Texture2D _iconTexture;

        private void Awake()
        {
            _name = transform.Find("Name").GetComponent<Text>();
            _icon = transform.Find("Icon").GetComponent<RawImage>();
            _del = transform.Find("Del").gameObject;
            _button = transform.GetComponent<Button>();
            AudioSourceCommon.AttachPointEnterAudio(transform);
        }

        public void UpdateUi(LocalApp bean, bool isDeleting)
        {
            StartCoroutine(InitItemViewData(bean, isDeleting));
        }

        public void RecycleItem()
        {
            _icon.texture = null;
            if (_iconTexture != null) Destroy(_iconTexture);
            _iconTexture = null;
        }

        IEnumerator InitItemViewData(LocalApp bean, bool isDeleting)
        {
            _name.text = bean?.appName ?? "";
            SetDelState(isDeleting, bean?.isSysApp ?? false);
            buildIcon(bean);
            yield return null;
        }

        /// <summary>
        /// While deleting, a system app hides the delete marker and disables the button, and other
        /// apps show the marker. Outside delete mode every item stays clickable with no marker.
        /// </summary>
        public void SetDelState(bool isDeleting, bool isSystemApp)
        {
            if (isDeleting)
            {
                if (isSystemApp)
                {
                    _del.SetActive(false);
                    _button.interactable = false;
                }
                else
                {
                    _button.interactable = true;
                    _del.SetActive(true);
                }
            }
            else
            {
                _button.interactable = true;
                _del.SetActive(false);
            }
        }

        private void buildIcon(LocalApp app)
        {
            if (_iconTexture != null) Destroy(_iconTexture);
            // The 1x1 size is only a starting value, because LoadImage resizes the texture to the
            // decoded image.
            var t2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            _iconTexture = t2D;
            t2D.LoadImage(app.iconByte);
            Sprite spriteToUse = Sprite.Create(t2D, new Rect(0, 0, t2D.width, t2D.height),
                new Vector2(0.5f, 0.5f));
            _icon.texture = spriteToUse.texture;
            // Destroying the sprite does not destroy its texture, which _icon and _iconTexture
            // still reference.
            Destroy(spriteToUse);
        }
    }
}
