/*
 * Pages route all navigation through the root page manager: the root of their own manager, or the
 * current scene's root when the page has no manager. The internal NewState, Begin and SaveState
 * hooks carry a page's state object. A plain page has no state. BasePage<TState> creates its state
 * with GetPageState, takes a saved one back in Begin, and returns it from SaveState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Base
{
    // A page: the object at its path under a PageManager, shown and hidden by it.
    public abstract class BasePage : MonoBehaviour
    {
        internal PageManager Manager;
        internal string PagePath;
        internal PageBundle LastBundle;
        protected bool BackgroundHintFlag;
        protected bool NotEmptyFlag = true;

        protected PageManager ChildPageManager => PageManager.ChildOf(this, true);

        protected virtual void Awake() { }
        public virtual void OnDisable() { }
        public virtual void OnPageStart() { }
        public virtual void OnPageStop() { }
        public virtual void OnPageDataUpdate(PageBundle bundle) { }
        public virtual void OnPageChange(string path, PageBundle bundle) { }
        public virtual void OnPageResult(int requestCode, int responseCode, PageBundle bundle) { }
        public virtual bool OnBackClick() => false;

        /// <summary>
        /// Falls back to BaseScene.CurrentScene, so a page with no manager needs a current scene to
        /// navigate.
        /// </summary>
        private PageManager Root => Manager != null ? Manager.Root : BaseScene.CurrentScene.RootManager;

        public BasePage ShowPage(string path) => ShowPage(path, null);
        /// <summary>
        /// The page passes itself as the caller, as ShowPageForResult does too.
        /// </summary>
        public virtual BasePage ShowPage(string path, PageBundle bundle = null) => Root.Show(path, bundle, null, this);
        public void SwitchPage(string path, PageBundle bundle = null) => Root.Route(path, bundle);
        public void ShowPageForResult(string path, int? requestCode, PageBundle bundle) => Root.Show(path, bundle, requestCode, this);
        protected void SetResult(int resultCode, PageBundle bundle = null) => Root.SetResult(resultCode, bundle);
        public void ClosePage() => Root.Back();

        internal virtual void NewState() { }
        internal virtual void Begin(object savedState) => OnPageStart();
        internal virtual object SaveState() => null;
    }

    // A page that keeps its state (TState) while it is in the back history.
    public abstract class BasePage<TState> : BasePage where TState : class
    {
        protected TState PageState { get; set; }
        protected abstract TState GetPageState();
        public virtual void OnPageStart(TState savedState) => OnPageStart();
        protected virtual void OnSavePageState(TState pageState) { }

        internal override void NewState() => PageState = GetPageState();

        /// <summary>
        /// A null saved state leaves the PageState set by NewState in place. A non-null one must be
        /// a TState, or the cast throws.
        /// </summary>
        internal override void Begin(object savedState)
        {
            if (savedState != null) PageState = (TState)savedState;
            OnPageStart((TState)savedState);
        }

        internal override object SaveState()
        {
            // Lets subclasses write into the state just before it is handed out.
            if (PageState != null) OnSavePageState(PageState);
            return PageState;
        }
    }

    public class PageBundle
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();
        public void PutData<T>(string key, T value) => _data[key] = value;
        /// <summary>
        /// Gives default when the key is missing, holds null, or holds another type. For example,
        /// after PutData("n", 3), GetData&lt;string&gt;("n") is null and GetData&lt;int&gt;("n") is
        /// 3.
        /// </summary>
        public T GetData<T>(string key) => _data.TryGetValue(key, out var v) && v is T t ? t : default;
    }

    public interface IHomeSubPage
    {
        string GetPageId();
    }
}
