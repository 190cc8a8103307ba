using System.Reflection;
using RenderHeads.Media.AVProVideo;
using UI.Base;
using UI.Player.New;
using UI.Player.New.Control;
using UI.Player.New.SettingPersistent;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // MAIN's PlayerScene as its scene holds it: the scene script with its page manager and the player's pages (routed
    // by nothing in the code, so none shows at the start), and the player: PlayerSceneControl with the media player, the
    // screens and the canvas holding the menu, whose sound, light, settings and resolution panels stay hidden until opened.
    public static class PlayerSceneTable
    {
        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var root = new GameObject("PlayerScene");
            root.AddComponent<PageManager>();
            foreach (var page in new[] { "VideoPlayerController", "ResolutionPanel", "ModeSwitchPanel", "PlayerSettingPage" })
                root.transform.Find(page).gameObject.SetActive(false);
            root.AddComponent<UI.Player.Page.PlayerScene>();

            var mediaPlayer = root.transform.Find("MediaPlayer").gameObject.AddComponent<MediaPlayer>();
            var canvas = root.transform.Find("Canvas").gameObject.AddComponent<Canvas>();
            var normalPlayer = root.transform.Find("NormalPlayer");
            var control = root.AddComponent<PlayerSceneControl>();
            Put(control, "theCanvas", canvas);

            var menuObject = canvas.transform.Find("PlayerMenuPanel").gameObject;
            var persistent = menuObject.AddComponent<SettingPersistentControl>();
            foreach (var panel in new[] { "SoundPanel", "LightPanel", "SettingsPanel", "ResolutionPanel" })
                menuObject.transform.Find(panel).gameObject.SetActive(false);
            menuObject.transform.Find("SettingsPanel/Panel/ScreenLight/Slider").gameObject.AddComponent<UnityEngine.UI.Slider>().maxValue = 10; // in tenths
            Put(menuObject.transform.Find("SettingsPanel").gameObject.AddComponent<SettingPanel>(), "settingPersistentControl", persistent);
            // The progress slider: its handle slides in an area stretched over the slider, less the handle's width.
            var progress = menuObject.transform.Find("Panel/ProgressPanel/Slider").gameObject.AddComponent<UnityEngine.UI.Slider>();
            ((RectTransform)progress.transform).sizeDelta = new Vector2(1000, 20);
            var slideArea = (RectTransform)progress.transform.Find("Handle Slide Area");
            slideArea.anchorMin = Vector2.zero;
            slideArea.anchorMax = Vector2.one;
            slideArea.sizeDelta = new Vector2(-20, 0);
            var handle = (RectTransform)slideArea.Find("Handle");
            handle.sizeDelta = new Vector2(20, 0);
            progress.handleRect = handle;
            var menu = menuObject.AddComponent<PlayerMenu>();
            Put(menu, "canvas", canvas.transform);
            Put(menu, "normalPlayer", normalPlayer);
            Put(menu, "playerSceneControl", control);
            Put(menu, "mediaPlayer", mediaPlayer);

            // The lists' item prefabs (assets, not children of the lists, which take all their children for items).
            foreach (var list in new[] { "Recommend/RecommendH/List", "Recommend/RecommendV/List" })
                Put(menuObject.transform.Find(list).gameObject.AddComponent<UI.Player.New.View.RecommendVideoList>(), "videoItemPre",
                    Resources.Load<GameObject>("Prefabs/RecommendVideoItem"));
            foreach (var list in new[] { "VideoDetail/EpisodeGrid", "VideoDetail/EpisodeList" })
                Put(menuObject.transform.Find(list).gameObject.AddComponent<UI.Player.New.View.EpisodeList>(), "videoItemPre",
                    Resources.Load<GameObject>("Prefabs/EpisodeItem"));
            Put(menuObject.transform.Find("ResolutionPanel/Menu").gameObject.AddComponent<ResolutionPanel>(), "menuPre",
                Resources.Load<GameObject>("Prefabs/ResolutionItem"));
        }

        // Points a serialized field at the scene object it refers to, dropping the child the engine made up for it.
        static void Put(Component c, string field, Object value)
        {
            var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f.GetValue(c) is Component made) Object.DestroyImmediate(made.gameObject);
            if (f.GetValue(c) is GameObject madeObject) Object.DestroyImmediate(madeObject);
            f.SetValue(c, value);
        }
    }
}
