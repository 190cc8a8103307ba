/*
 * Runs a floating on-screen toolbar that lives as one object across scene loads and stays hidden
 * or shown through a static switch. Awake keeps the first instance, deletes any later copy, looks
 * up child controls by path and wires their click handlers. The top button folds the toolbar body
 * in and out. The body buttons reset the camera, flip the gyroscope setting through
 * Mobile.RotateCamera and exit through the plugin manager. After each gyroscope change the switch
 * button's label and icon are refreshed from the camera's current setting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI.Player.New.Control
{
    public class FloatingToolbar : MonoBehaviour
    {
        private Button topButton;
        private GameObject topButtonArrow;
        private GameObject toolbar;
        private Image gyscopeButtonIcon;
        private Text gyscopeButtonText;

        public Sprite dragging;
        public Sprite gyscope;

        private bool isExpanded = false;

        /// <summary>
        /// Holds the first toolbar to wake, so SetVisible can reach it from anywhere; while it is
        /// null, SetVisible does nothing.
        /// </summary>
        private static FloatingToolbar instance;
        public static void SetVisible(bool visible)
        {
            if (instance != null)
            {
                instance?.gameObject?.SetActive(visible);
            }
        }

        void Awake()
        {
            // A toolbar that wakes while one already exists, for example when a scene holding
            // another copy loads, hides and destroys itself, so only one toolbar remains.
            if (instance != null)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            // Each lookup needs its child path to exist exactly as written, or the GetComponent
            // call on the null result throws during Awake.
            topButton = transform.Find("TopButton").GetComponent<Button>();
            topButtonArrow = transform.Find("TopButton/Arrow").gameObject;
            topButton.onClick.AddListener(expandOrShrink);

            toolbar = transform.Find("ToolbarBody").gameObject;
            transform.Find("ToolbarBody/ResetButton").GetComponent<Button>().onClick.AddListener(resetCamera);
            transform.Find("ToolbarBody/GyscopeSwitch").GetComponent<Button>().onClick.AddListener(switchGyscope);
            transform.Find("ToolbarBody/PowerButton").GetComponent<Button>().onClick.AddListener(powerOff);

            // 强制修正canvasScaler设置，不然workshop里面卡顿情况下，原生页面文字会被放得很大
            GetComponent<CanvasScaler>().enabled = true;

            gyscopeButtonIcon = transform.Find("ToolbarBody/GyscopeSwitch/Icon").GetComponent<Image>();
            gyscopeButtonText = transform.Find("ToolbarBody/GyscopeSwitch/Text").GetComponent<Text>();
            updatedGyscopeDisplay();
        }

        /// <summary>
        /// Each tap flips the flag, turns the arrow half a turn and shows the body when expanded or
        /// hides it when folded, so two taps return the arrow to where it started.
        /// </summary>
        private void expandOrShrink()
        {
            isExpanded = !isExpanded;
            topButtonArrow.transform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
            if (isExpanded)
            {
                toolbar.SetActive(true);
            }
            else
            {
                toolbar.SetActive(false);
            }
        }

        private void resetCamera()
        {
            Mobile.RotateCamera.ResetCamera();
        }

        private void switchGyscope()
        {
            Mobile.RotateCamera.setGyroscopeEnabled(!Mobile.RotateCamera.getGyroscopeEnabled());
            updatedGyscopeDisplay();
        }

        /// <summary>
        /// While the gyroscope is on, the button shows the drag label and sprite, and while it is
        /// off the gyroscope ones, so it names the mode a tap switches to.
        /// </summary>
        private void updatedGyscopeDisplay()
        {
            if (Mobile.RotateCamera.getGyroscopeEnabled())
            {
                gyscopeButtonText.text = "拖拽";
                gyscopeButtonIcon.sprite = dragging;
            }
            else
            {
                gyscopeButtonText.text = "陀螺仪";
                gyscopeButtonIcon.sprite = gyscope;
            }
        }

        private void powerOff()
        {
            Plugin.MobilePluginManager.Exit();
        }
    }
}
