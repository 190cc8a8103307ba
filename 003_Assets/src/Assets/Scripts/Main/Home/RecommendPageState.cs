/*
 * Plain data holder for one home recommend page, with its channel resources, banner state and page
 * resource id.
 */
using System.Collections.Generic;
using Model;
using UI.Main.Views;

namespace UI.Main.Home
{
    public class RecommendPageState
    {
        /// <summary>
        /// No initializer, so this list stays null until a caller assigns it.
        /// </summary>
        public List<ChannelResource> _resources;
        
        public CustomBanner.CustomBannerState BannerState;

        /// <summary>
        /// 页面对应的资源id
        /// </summary>
        public string PageResourceId;
        
    }
}
