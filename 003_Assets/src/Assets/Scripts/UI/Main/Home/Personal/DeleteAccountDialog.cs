/*
 * Confirmation dialog for deleting the account: it finds its confirm and cancel buttons, closes
 * through Dismiss on cancel, and adds hover audio to both buttons.
 */
using UI.Base;
using UnityEngine.UI;
using Utils;

namespace UI.Main.Home.Personal
{
    public class DeleteAccountDialog : CustomDialog
    {
        private Button _confirmBtn;
        private Button _cancelBtn;

        private void Awake()
        {
            _confirmBtn = transform.Find("NextBtn").GetComponent<Button>();
            _cancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
            _cancelBtn.onClick.AddListener(Dismiss);
            AudioSourceCommon.AttachPointEnterAudio(_confirmBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cancelBtn.transform);
        }
    }
}
