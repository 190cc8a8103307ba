/*
 * Offers four aspect-ratio buttons. A click stores the chosen index, sends the matching ratio to
 * PlayerScreen and PlayerSceneControl, and disables only the chosen button. Buttons are added to
 * _buttonList in the same order as Ratios, so a button's list position is its index into Ratios.
 */
using System.Collections.Generic;
using UI.Player.New.Control;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.Page.Views {
    public class ScreenRatioPanel : MonoBehaviour {
        private const float Ratio43 = 4.0f / 3;
        private const float Ratio169 = 16.0f / 9;
        private const float Ratio1610 = 16.0f / 10;

        private Button _originalRatio;
        private Button _ratio43;
        private Button _ratio169;
        private Button _ratio1610;

        private int _selectedPosition;
        private readonly List<Button> _buttonList = new List<Button>();

        // 位置一定要和屏幕比例设置那写一致
        private static readonly float[] Ratios = new float[] {
            0,
            Ratio43,
            Ratio169,
            Ratio1610,
        };

        private void Awake() {
            _originalRatio = transform.Find("RatioPanel/RatioOriginal").GetComponent<Button>();
            _ratio43 = transform.Find("RatioPanel/Ratio4_3").GetComponent<Button>();
            _ratio169 = transform.Find("RatioPanel/Ratio16_9").GetComponent<Button>();
            _ratio1610 = transform.Find("RatioPanel/Ratio16_10").GetComponent<Button>();

            _buttonList.Add(_originalRatio);
            _buttonList.Add(_ratio43);
            _buttonList.Add(_ratio169);
            _buttonList.Add(_ratio1610);

            for (var position = 0; position < _buttonList.Count; position++) {
                var ratioButton = _buttonList[position];
                // A copy of the loop index for each button, so every listener keeps its own
                // position rather than the final loop value.
                var i = position;
                ratioButton.onClick.AddListener(() => {
                    _selectedPosition = i;
                    // The screen and the scene control receive the same ratio, so both apply the
                    // same selection.
                    PlayerScreen.ChangeScreenRatio(Ratios[i]);
                    PlayerSceneControl.SetVideoRatio(Ratios[i]);
                    UpdateButtonState();
                });
            }
        }

        private void OnEnable() {
            // Refreshes the buttons each time the panel is shown, so they match the stored
            // selection.
            UpdateButtonState();
        }

        /// <summary>
        /// 当前选中的禁止点击
        /// </summary>
        private void UpdateButtonState() {
            // An index outside the list falls back to 0, the original ratio.
            if (_selectedPosition >= _buttonList.Count || _selectedPosition < 0) {
                _selectedPosition = 0;
            }
            for (var i = 0; i < _buttonList.Count; i++) {
                _buttonList[i].interactable = _selectedPosition != i;
            }
        }
    }
}
