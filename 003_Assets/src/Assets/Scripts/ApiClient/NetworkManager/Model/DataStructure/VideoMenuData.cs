/*
 * Serializable video catalog entry holding an id and a display name.
 */
using System;
using Newtonsoft.Json;

namespace Model
{
    [Serializable]
    public class VideoMenuData
    {
        public string id { get; set; }
        
        public string video_catalog_name { get; set; }

        /// <summary>
        /// The empty constructor lets deserializers create the object before setting its
        /// properties.
        /// </summary>
        public VideoMenuData()
        {
        }

        public VideoMenuData(string id, string name)
        {
            this.id = id;
            video_catalog_name = name;
        }
    }
}
