/*
 * A page that marks itself as empty once its base page has awoken.
 */
using UI.Base;

namespace UI.Main
{
    public class EmptyPage:BasePage
    {
        public void Awake()
        {
            base.Awake();
            NotEmptyFlag = false;
        }
    }
}
