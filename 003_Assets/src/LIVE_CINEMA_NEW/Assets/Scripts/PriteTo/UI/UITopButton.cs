/*
 * Wires the top-bar leaderboard, search and history buttons to the matching UIMainCenter methods,
 * once, at Start. Each Button is looked up under its assigned GameObject and bound to the
 * UIMainCenter instance that MonoSingleton returns at that moment. A slot with no Button is
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopButton : MonoBehaviour
{
    public GameObject m_leaderBoardBtnObj;       // 排行榜
    public GameObject m_searchBtnObj;      // 搜索
    public GameObject m_collectBtnObj;     // 历史记录
    public GameObject m_wifiBtnObj;     // wifi上下角标

    public GameObject mWifiImgObj;   // 绑定Top栏的wifi显示

    // Use this for initialization
    void Start()
    {
        // Listeners are only added here; running ButtonManager a second time would stack duplicate
        // listeners, so each click would run its target twice.
        ButtonManager();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 按钮逻辑管理
    /// </summary>
    private void ButtonManager()
    {
        // 将相应的Button逻辑放到相应的GameObject对象上
        Button leaderBtn = m_leaderBoardBtnObj.GetComponentInChildren<Button>();
        // GetComponentInChildren checks the object itself, then its children, and returns the
        // first Button it finds or null.
        if (leaderBtn != null)
        {
            // The method group is bound to the instance fetched now, so later clicks reach that
            // same UIMainCenter object.
            leaderBtn.onClick.AddListener(MonoSingleton<UIMainCenter>.Instance.ShowLeaderboardUI);
        }

        Button searchBtn = m_searchBtnObj.GetComponentInChildren<Button>();
        if (searchBtn != null)
        {
            searchBtn.onClick.AddListener(MonoSingleton<UIMainCenter>.Instance.ShowSearchPanelUI);
        }

        Button colletBtn = m_collectBtnObj.GetComponentInChildren<Button>();
        if (colletBtn != null)
        {
            colletBtn.onClick.AddListener(MonoSingleton<UIMainCenter>.Instance.ShowHistoryFavoriteUI);
        }
    }

}
