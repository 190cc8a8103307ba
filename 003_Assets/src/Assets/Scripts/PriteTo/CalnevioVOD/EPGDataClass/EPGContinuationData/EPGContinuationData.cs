/*
 * Holds a playback continuation record. EPGPlayContinuationRespone wraps an int code, msg and one
 * PlayContinuationData naming the content and episode a user reached and the playTime.
 */
using System;


namespace PriteTo.StanderMobile.Data
{
    public class PlayContinuationData
    {

        public PlayContinuationData()
        {
        }
        public int id { get; set; }
        public string userId { get; set; }
        public string businessFlowNumber { get; set; }
        public string mac { get; set; }
        public int category { get; set; }
        public string appId { get; set; }
        public string contentNumber { get; set; }
        public string dramaSeriesNumber { get; set; }
        public string dramaSeriesContentNumber { get; set; }
        public string playTime { get; set; }
        public string deleted { get; set; }
        public DateTime createTime { get; set; }
        public DateTime updateTime { get; set; }
        /// <summary>
        /// Two members differ only in the case of the first letter: the string dramaSeriesLevelInfo
        /// and the typed DramaSeriesLevelInfo. C# treats them as separate members, so use the exact
        /// name wanted.
        /// </summary>
        public string dramaSeriesLevelInfo;
        public DramaSeriesLevel DramaSeriesLevelInfo;
    }

    public class EPGPlayContinuationRespone
    {
        public EPGPlayContinuationRespone()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public PlayContinuationData data { get; set; }
    }

}
