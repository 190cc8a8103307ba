/*
 * A play/pause button that swaps its icon and label to match the state passed to SetPlayStatus and
 * reports that state back through IsPlaying.
 */
using UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New.View
{
    public class PlayButton : CustomButton
    {
        // 播放时的纹理
        [SerializeField] private Sprite playTexture;

        // 暂停时的纹理
        [SerializeField] private Sprite pauseTexture;

        // 播放按钮图标
        private Image _image;

        // 播放按钮状态文本
        private Text _text;

        // 是否为暂停纹理
        private bool _playingFlag;

        private void Awake()
        {
            base.Awake();
            _image = transform.Find("Icon").GetComponent<Image>();
            _text = transform.Find("Image/Text").GetComponent<Text>();
        }

        // 设置播放状态
        public void SetPlayStatus(bool isPlaying)
        {
            // While playing, the pause sprite and label are shown; otherwise the play ones are.
            // IsPlaying returns false until the first call.
            _playingFlag = isPlaying;
            _image.sprite = _playingFlag ? pauseTexture : playTexture;
            _text.text = _playingFlag ? "暂停" : "播放";
        }

        // 是否为播放状态
        public bool IsPlaying()
        {
            return _playingFlag;
        }
    }
}
