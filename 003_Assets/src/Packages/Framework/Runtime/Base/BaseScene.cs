/*
 * Each scene script becomes CurrentScene in Awake. One frame later it starts its page manager from
 * the page records saved under its scene key, or from the default page. SaveCurrentScene stores
 * those records in a static map that outlives the scene. StartPages removes them once used, so a
 * saved stack is restored at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Base
{
    // A scene script: holds the scene's page manager, sends the back key to its pages and keeps its pages'
    // states while another scene is showing (unless SaveStateFlag is off).
    public abstract class BaseScene : MonoBehaviour
    {
        private static readonly Dictionary<string, List<PageManager.Record>> SavedPages = new Dictionary<string, List<PageManager.Record>>();

        public static BaseScene CurrentScene { get; private set; }
        protected bool SaveStateFlag = true;

        internal PageManager RootManager => GetPageManager();

        protected abstract string GetSceneKey();
        protected abstract PageManager GetPageManager();

        protected virtual void Awake()
        {
            CurrentScene = this;
            StartCoroutine(StartPages());
        }

        private void OnDestroy()
        {
            // Only clears the static field while this scene still holds it, so a newer scene that
            // set itself in its own Awake is kept.
            if (CurrentScene == this) CurrentScene = null;
        }

        // The first pages: the saved ones, else the default page.
        private IEnumerator StartPages()
        {
            // Waits one frame so the manager is read after this frame's Awake and Start calls have
            // run.
            yield return null;
            var manager = GetPageManager();
            if (manager == null) yield break;
            if (SaveStateFlag && SavedPages.TryGetValue(GetSceneKey(), out var records) && records.Count > 0) manager.Restore(records);
            else manager.PageRoute(manager.GetDefaultPagePath());
            SavedPages.Remove(GetSceneKey());
        }

        internal static void SaveCurrentScene()
        {
            var scene = CurrentScene;
            if (scene != null && scene.SaveStateFlag && scene.GetPageManager() != null)
                SavedPages[scene.GetSceneKey()] = scene.GetPageManager().Save();
        }

        public static void BackEvent()
        {
            var scene = CurrentScene;
            if (scene == null) return;
            var manager = scene.GetPageManager();
            // The current page may consume the back key first. Otherwise the manager goes back one
            // page. The scene's OnBackEvent runs only when neither happens.
            if (manager != null && (manager.BackClick() || manager.Back())) return;
            scene.OnBackEvent();
        }

        public static void ResetPage() => CurrentScene?.ResetPageState();

        // Back at the first page.
        protected virtual void OnBackEvent(bool scriptFlag = false) { }

        public virtual void ResetPageState()
        {
            Clear();
            GetPageManager()?.Clear();
        }

        protected void Clear() => SavedPages.Remove(GetSceneKey());
    }
}
