/*
 * Display model for one banner slot, combining image, target, title and showing time with device
 * filters and an optional ChannelResource.
 */
using System.Collections.Generic;

namespace Model.UI
{
    public class CustomBannerData
    {
        public string ImageUrl { get;set; }
        public int? Type { get; set; }
        public string Id { get; set; }
        public float? ShowingTime { get; set; }
        public string Title { get; set; }
        public string ResourceCatalogId { get; set; }

        /// <summary>
        /// valid is a bool?, which allows a third, unset state besides true and false.
        /// </summary>
        public bool? valid { get; set; }

        public List<string> compatible_device { get; set; }

        public List<int> terminal { get; set; }
        public ChannelResource channelResource { get; set; }
    }
}
