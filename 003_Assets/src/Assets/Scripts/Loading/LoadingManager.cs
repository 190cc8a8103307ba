/*
 * Shows or hides a loading panel, prints a buffering percentage, and every three seconds refreshes
 * a network-speed label from AndroidInterface, but only while the active scene's name contains
 * "Play".
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using PriteTo.StanderMobile.AndroidInterface;

public class LoadingManager : MonoBehaviour {
    [SerializeField]
    GameObject m_loadingObj;

    [SerializeField]
    TextMeshProUGUI m_networkSpeed;//网速
    [SerializeField]
    TextMeshProUGUI m_bufferingProgress;//缓冲进度
    public static LoadingManager Instance;

    void Awake() {

    }

    void Start () {
        // The method is found by its name string, so renaming GetNetWorkSpeed stops the polling
        // without an error; the first call runs at once.
        InvokeRepeating("GetNetWorkSpeed", 0, 3.0f); 
    }

    void Update () {
        // Instance is set only on the first Update, so it stays null until this object has run one
        // frame.
        if (Instance == null) {
            Instance = this;
        }
	}

    private void GetNetWorkSpeed() {
        if (m_networkSpeed != null) {
            if (SceneManager.GetActiveScene().name.Contains("Play")) {
                m_networkSpeed.text = AndroidInterface.GetNetworkSpeed();
            }else {
                m_networkSpeed.text =string.Empty;
            }
        }
    }

    /// <summary>
    /// 加载页面显示和隐藏
    /// </summary>
    public void LoadingSetActiv(bool bol,int layer=-1) {
        if (m_loadingObj) {
            m_loadingObj.SetActive(bol);
        }
    }

    /// <summary>
    /// 设置缓冲进度值
    /// </summary>
    /// <param name="value"></param>
    public void SetBuffingValue(float value) {
        // The value is printed without scaling, so passing 37.5 shows "37.5%".
        m_bufferingProgress.text= value.ToString()+"%";
    }
}
