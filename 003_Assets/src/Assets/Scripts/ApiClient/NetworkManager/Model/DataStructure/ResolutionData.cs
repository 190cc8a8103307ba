/*
 * Serializable holder pairing a media id and title with one URL.
 */
using System;

namespace Model
{
    [Serializable]
    public class ResolutionData
    {
        public string MediaId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
