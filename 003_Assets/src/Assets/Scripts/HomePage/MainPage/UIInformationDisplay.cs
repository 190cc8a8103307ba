/*
 * Shows a scrollable information panel that closes itself and restores a parent exit button. While
 * enabled, it listens to the SDK global manager's back-click and touchpad swipe events, which
 * close the panel or move its scrollbar. OnDisable removes the same handlers so a hidden panel
 * stops reacting, and Start wires the panel's own exit button to the same close routine.
 */
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.AndroidInterface;

public class UIInformationDisplay : MonoBehaviour
{
    public Text m_infoTxt;
    public Scrollbar m_scrollBar;
    public GameObject m_exitButtonObj;
    public GameObject m_parentExitButtonObj;

    // Start is called before the first frame update
    void Start()
    {
        if (m_exitButtonObj.GetComponent<Button>())
        {
            m_exitButtonObj.GetComponent<Button>().onClick.AddListener(ExitMgr);
        }
    }

    void OnEnable()
    {
        // Resets the scroll position to the scrollbar's maximum each time the panel opens.
        m_scrollBar.value = 1;
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent += ExitMgr;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        // Hidden while the panel is open; ExitMgr shows it again.
        m_parentExitButtonObj.SetActive(false);
    }

    void OnDisable()
    {
        MonoSingleton<SDKGlobalManager>.Instance.BackSingleClickEvent -= ExitMgr;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void ExitMgr()
    {
        gameObject.SetActive(false);
        m_parentExitButtonObj.SetActive(true);
    }

    void TouchpadSwipeUp()
    {
        if (m_scrollBar)
        {
            // Each swipe moves a fixed 0.3 of the range, and Scrollbar clamps the value to 0–1, so
            // 0.9 becomes 1.
            m_scrollBar.value += 0.3f;
        }
    }
    void TouchpadSwipeDown()
    {
        if (m_scrollBar)
        {
            m_scrollBar.value -= 0.3f;
        }
    }
}
