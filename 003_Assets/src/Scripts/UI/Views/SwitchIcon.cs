/*
 * Image that swaps between a selected and a normal sprite. Selected reports the last value passed
 * to SetSelected, and the sprite stays as authored until the first call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class SwitchIcon : MonoBehaviour
    {
        [SerializeField] private Sprite selectedIcon;
        [SerializeField] private Sprite normalIcon;

        private Image _image;

        private bool _selectedFlag;

        void Awake()
        {
            _image = GetComponent<Image>();
        }

        public bool Selected
        {
            get { return _selectedFlag; }
        }

        public void SetSelected(bool flag)
        {
            _selectedFlag = flag;
            _image.sprite = flag ? selectedIcon : normalIcon;
        }
    }
}
