/*
 * Toggles a password field between masked and plain text when this button is clicked, and keeps
 * the button's sprite in step: closeImage while the field is masked, openImage while it shows
 * plain text. The sprite is refreshed at Start, after each toggle and on every text change. The
 * text-change listener is removed when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    /// <summary>
    /// 绑定到"密码可见性标准按钮"!
    /// </summary>
    public class PasswordVisibleButton : MonoBehaviour
    {
        [SerializeField] public InputField targetTextField; //密码输入框
        
        [SerializeField] private Sprite closeImage;
        [SerializeField] private Sprite openImage;
        
        // Start is called before the first frame update
        void Start()
        {
            this.updateStatus("");
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (targetTextField.contentType == InputField.ContentType.Password)
                {
                    targetTextField.contentType = InputField.ContentType.Standard;
                }
                else
                {
                    targetTextField.contentType = InputField.ContentType.Password;
                }
                // Redraws the shown text so the new content type takes effect at once rather than
                // on the next edit.
                targetTextField.ForceLabelUpdate();
                this.gameObject.GetComponent<Image>().sprite = targetTextField.contentType == InputField.ContentType.Password ? closeImage : openImage;
            });
            targetTextField.onValueChanged.AddListener(this.updateStatus);
        }


        //是否显示，正在更新
        private void updateStatus(string value)
        {
            this.gameObject.GetComponent<Image>().sprite = targetTextField.contentType == InputField.ContentType.Password ? closeImage : openImage;
        }

        //在工具释放之时，清空绑定？
        private void OnDestroy()
        {
            targetTextField.onValueChanged.RemoveListener(this.updateStatus);   //释放掉绑定！
        }
    }
}
