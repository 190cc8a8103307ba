using UI.Main.Home;
using UI.Main.Home.Game;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // What the browsing pages' prefabs hold (MAIN): the item prefabs of the lists (assets, not children)
    // and the game page's parts, which refer to each other.
    public static class BrowseScreens
    {
        public static void Build(GameObject root)
        {
            var home = root.transform.Find("Canvas/MainPage/HomePage");
            var video = Hidden(home, "VideoPage");
            foreach (var mode in new[] { "Normal", "Vertical" })
                Prefab(video.transform.Find(mode + "/TopicPanel/TypeList").gameObject.AddComponent<TopicList>(), "TopicItem");
            var search = Hidden(root.transform.Find("Canvas/MainPage"), "GlobalSearch");
            Prefab(search.transform.Find("SearchResult/List").gameObject.AddComponent<SearchResultListView>(), "SearchItem");
            var apps = Hidden(root.transform.Find("Canvas/MainPage"), "AppPage"); // its list is there before the page registers with it
            Prefab(apps.transform.Find("Apps/List").gameObject.AddComponent<LocalAppListView>(), "AppItem");

            // The game page: its "all games" part points back at the page; two tabs switch between the parts.
            var game = Hidden(home, "GamePage");
            var page = game.AddComponent<GamePage>();
            var all = page.allGamePage.AddComponent<AllGamePage>();
            Object.DestroyImmediate(all.gamePageObject);
            all.gamePageObject = game;
            game.transform.Find("Tabs/Rcmd").GetComponent<Button>().onClick.AddListener(page.swicthToRcmd);
            game.transform.Find("Tabs/All").GetComponent<Button>().onClick.AddListener(page.switchToAll);
        }

        static GameObject Hidden(Transform parent, string name)
        {
            var go = parent.Find(name).gameObject;
            go.SetActive(false);
            return go;
        }

        // A list's item prefab is an asset: its clones are the only items under the list.
        static void Prefab<T>(CustomList<T> list, string name)
        {
            Object.DestroyImmediate(list.videoItemPre);
            list.videoItemPre = Resources.Load<GameObject>("Prefabs/" + name);
        }
    }
}
