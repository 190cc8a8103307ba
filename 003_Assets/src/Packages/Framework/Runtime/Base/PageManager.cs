/*
 * Shows nested pages by path: each manager handles one level, starts the page named by the next
 * segment under its owner's path, and passes the rest of the path to that page's own manager,
 * created on demand. Page classes are found once by reflection and cached. Show records the
 * innermost showing page and every level's saved state before routing; Back pops that record,
 * routes back with the states and hands a result set by SetResult to the requesting page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UI.Base
{
    // Routes page paths ("/HomePage/RecommendPage"): each level of the path is a page object, the child of the
    // level above named by its last part; the page class is the one declaring that path as a string constant.
    // The scene's manager keeps the back history (pages shown with ShowPage) with the saved page states.
    public class PageManager : MonoBehaviour
    {
        public string defaultPagePath;

        private PageManager _parent;
        /// <summary>
        /// The page whose child pages this manager shows; null for the top manager, whose paths
        /// then start right at "/".
        /// </summary>
        private BasePage _owner;
        private BasePage _showing;
        private List<Record> _history = new List<Record>();
        private int _resultCode;
        private PageBundle _resultBundle;
        private static Dictionary<string, Type> _pageTypes;

        internal class Record
        {
            public string Path, Requester;
            public int? RequestCode;
            public Dictionary<string, object> States = new Dictionary<string, object>();
        }

        public string GetDefaultPagePath() => defaultPagePath;
        public BasePage GetShowingPage() => _showing;
        public void PageRoute(string path) => Route(path, null);

        internal PageManager Root => _parent == null ? this : _parent.Root;

        internal static PageManager ChildOf(BasePage page, bool create)
        {
            var m = page.GetComponents<PageManager>().FirstOrDefault();
            if (m == null && create) m = page.gameObject.AddComponent<PageManager>();
            // Owner and parent are set again on each lookup, so they follow the page's current
            // Manager.
            if (m != null) { m._owner = page; m._parent = page.Manager; }
            return m;
        }

        private static Type PageType(string path)
        {
            if (_pageTypes == null)
            {
                _pageTypes = new Dictionary<string, Type>();
                foreach (var type in typeof(BasePage).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BasePage)) && !t.IsAbstract))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(string) && f.Name.EndsWith("Path") && f.GetValue(null) is string p && p.StartsWith("/"))
                        _pageTypes[p] = type;
            }
            return _pageTypes.TryGetValue(path, out var pageType) ? pageType : null;
        }

        private BasePage GetPage(string pagePath)
        {
            // The page object is the direct child named by the last segment, e.g.
            // "/HomePage/RecommendPage" finds the child "RecommendPage".
            var go = transform.Find(pagePath.Substring(pagePath.LastIndexOf('/') + 1)).gameObject;
            var type = PageType(pagePath);
            // Without a declared class the first BasePage on the object is used; with one, the
            // component of exactly that class, added if missing.
            var page = go.GetComponents<BasePage>().FirstOrDefault(p => type == null || p.GetType() == type);
            if (page == null && type != null) page = (BasePage)go.AddComponent(type);
            return page;
        }

        // Shows the pages of the path, starting those not showing; the target page (the last one) and its default
        // child page get the bundle.
        internal BasePage Route(string path, PageBundle bundle, Dictionary<string, object> states = null)
        {
            var prefix = _owner == null ? "" : _owner.PagePath;
            if (string.IsNullOrEmpty(path) || !path.StartsWith(prefix + "/")) return null;
            // Example: at the top manager, "/HomePage/RecommendPage" gives end 9 and pagePath
            // "/HomePage", not the target; under "/HomePage" the same path has no further slash,
            // so it is the target.
            var end = path.IndexOf('/', prefix.Length + 1);
            var target = end < 0;
            var pagePath = target ? path : path.Substring(0, end);
            var page = GetPage(pagePath);
            if (page == null)
            {
                UnityEngine.Debug.LogError("No page for " + pagePath);
                return null;
            }
            // An already showing page is restarted only when it is the target and gets a bundle or
            // states; otherwise routing just goes down a level.
            if (_showing != page || target && (bundle != null || states != null))
            {
                Stop();
                _showing = page;
                page.Manager = this;
                page.PagePath = pagePath;
                page.gameObject.SetActive(true);
                object saved = null;
                states?.TryGetValue(pagePath, out saved);
                if (saved == null)
                {
                    page.NewState();
                    // When restoring (states given) without a saved state, the page keeps its
                    // previous LastBundle; intermediate pages get no bundle.
                    if (states == null) page.LastBundle = target ? bundle : null;
                    page.OnPageDataUpdate(page.LastBundle);
                }
                page.Begin(saved);
                // If the page routed this manager elsewhere while starting, that page is returned
                // and the rest of the path is dropped.
                if (_showing != page) return _showing;
            }
            BasePage leaf = page;
            if (!target) leaf = ChildOf(page, true).Route(path, bundle, states);
            else
            {
                // A target whose child manager shows nothing opens that manager's default page.
                var child = ChildOf(page, false);
                if (child != null && child._showing == null && !string.IsNullOrEmpty(child.defaultPagePath))
                    leaf = child.Route(child.defaultPagePath, bundle, states);
            }
            // The page hears which leaf it now shows only if it is still the showing one after
            // routing.
            if (leaf != page && leaf != null && _showing == page) page.OnPageChange(leaf.PagePath, bundle);
            return leaf;
        }

        // Hides the showing page and its child pages.
        private void Stop()
        {
            var page = _showing;
            if (page == null) return;
            // Children stop first; _showing is cleared before OnPageStop, so the page is no longer
            // reported as showing during it.
            ChildOf(page, false)?.Stop();
            _showing = null;
            page.OnPageStop();
            page.gameObject.SetActive(false);
        }

        private BasePage Leaf()
        {
            var child = _showing == null ? null : ChildOf(_showing, false);
            return child?._showing != null ? child.Leaf() : _showing;
        }

        private void SaveStates(Dictionary<string, object> states)
        {
            if (_showing == null) return;
            var state = _showing.SaveState();
            // States are keyed by page path; pages returning null save nothing and start fresh
            // when restored.
            if (state != null) states[_showing.PagePath] = state;
            ChildOf(_showing, false)?.SaveStates(states);
        }

        private Record Current(int? requestCode = null, BasePage requester = null)
        {
            var record = new Record { Path = Leaf()?.PagePath, RequestCode = requestCode, Requester = requester?.PagePath };
            SaveStates(record.States);
            return record;
        }

        // ShowPage: the showing pages go into the back history with their states.
        internal BasePage Show(string path, PageBundle bundle, int? requestCode, BasePage requester)
        {
            // Nothing is recorded when no page shows, so the first page shown leaves no back step.
            if (_showing != null) _history.Add(Current(requestCode, requester));
            Stop();
            _resultCode = 0;
            _resultBundle = null;
            return Route(path, bundle);
        }

        internal void SetResult(int resultCode, PageBundle bundle)
        {
            _resultCode = resultCode;
            _resultBundle = bundle;
        }

        // Asks the showing pages, innermost first, whether they keep the back key.
        internal bool BackClick()
        {
            for (var page = Leaf(); page != null; page = page.Manager?._owner)
                if (page.OnBackClick()) return true;
            return false;
        }

        // Goes back one page: the previous pages come back with their saved states; a result goes to its requester.
        internal bool Back()
        {
            if (_history.Count == 0) return false;
            var record = _history[_history.Count - 1];
            _history.RemoveAt(_history.Count - 1);
            // The result is taken and cleared first, so each result is delivered at most once.
            int code = _resultCode;
            var bundle = _resultBundle;
            _resultCode = 0;
            _resultBundle = null;
            Stop();
            // Pages with a saved state get Begin with it and skip NewState and OnPageDataUpdate.
            Route(record.Path, null, record.States);
            if (record.RequestCode.HasValue)
            {
                // The requester hears the result only if its path is among the showing pages after
                // going back.
                for (var page = Leaf(); page != null; page = page.Manager?._owner)
                    if (page.PagePath == record.Requester) page.OnPageResult(record.RequestCode.Value, code, bundle);
            }
            return true;
        }

        internal void Clear()
        {
            _history.Clear();
            Stop();
        }

        internal List<Record> Save()
        {
            // The list is new but the records are shared; the last record is the current pages,
            // which Restore routes to while the rest become history.
            var records = new List<Record>(_history);
            if (_showing != null) records.Add(Current());
            return records;
        }

        internal void Restore(List<Record> records)
        {
            _history = records.Take(records.Count - 1).ToList();
            var current = records.Last();
            Route(current.Path, null, current.States);
        }
    }
}
