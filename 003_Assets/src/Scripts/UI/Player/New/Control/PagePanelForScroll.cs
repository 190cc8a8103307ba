/*
 * Drives a scroll panel's page buttons. Start finds the up and down buttons, ties them to the
 * content control's previous and next page calls and gives them hover sounds. It also sets the
 * content's page state callback, which enables or disables the buttons from the scroll progress.
 */
using Network;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New.View
{
    public class PagePanelForScroll : MonoBehaviour
    {
        [SerializeField]
        private ScrollContentControl contentControl;
        private Button upButton;
        private Button downButton;

        private void Start()
        {
            // 滑动面板翻页
            upButton = transform.Find("UpBtn").GetComponent<Button>();
            upButton.onClick.AddListener(() =>
                {
                    contentControl.PreviousPage();
                });

            downButton = transform.Find("DownBtn").GetComponent<Button>();
            downButton.onClick.AddListener(() =>
                {
                    contentControl.NextPage();
                });
            // Progress runs from 0 at the top to 1 at the bottom: at 0 the up button is disabled,
            // at 1 the down button is, and at 0.5 both stay usable. Assigning here replaces any
            // callback set before.
            contentControl.UpdatePageState = (progress) =>
                {
                    upButton.interactable = progress > 0;
                    downButton.interactable = progress < 1;
                };
            AudioSourceCommon.AttachPointEnterAudio(upButton.transform);
            AudioSourceCommon.AttachPointEnterAudio(downButton.transform);
        }
    }
}
