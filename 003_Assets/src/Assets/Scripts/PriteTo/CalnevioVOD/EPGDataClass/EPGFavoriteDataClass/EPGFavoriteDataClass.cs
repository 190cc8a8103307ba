/*
 * Holds viewing history and collect responses. EPGVedioHistoryResponse wraps an int code, msg, a
 * list of EPGVedioHistoryData entries and paging info; EPGCollectResponse wraps code, msg and a
 * single data object. Each history entry names the content, its posters, the episode reached and
 * playTime.
 */
using System.Collections.Generic;


namespace PriteTo.StanderMobile.Data
{
    public class EPGVedioHistoryData
    {

        public EPGVedioHistoryData()
        { 
        }
        public int id { get; set; }
        public string userId { get; set; }
        public string mac { get; set; }
        public int category { get; set; }
        public string appId { get; set; }
        public string contentNumber { get; set; }
        public string contentName { get; set; }
        public int contentType { get; set; }
        public string posterHomePath { get; set; }
        public string posterListPath { get; set; }
        public string posterDetailPath { get; set; }
        public string dramaSeriesContentNumber { get; set; }
        public string dramaSeriesContentName { get; set; }
        public string dramaSeriesLevelInfo { get; set; }
        public string playTime { get; set; }
        public string currentNumber { get; set; }
    }

    
    /// <summary>
    /// Holds the paging counters as ints; OrderList in the payment types uses this class.
    /// </summary>
    public class Pageable
    {
        public Pageable()
        {

        }
        public int total { get; set; }
        public int size { get; set; }
        public int pages { get; set; }
        public int current { get; set; }
    }
    public class EPGVedioHistoryResponse
    {
        public EPGVedioHistoryResponse()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public List<EPGVedioHistoryData> data { get; set; }
        /// <summary>
        /// Typed EPGContentsPageTable, not the Pageable class declared above, so history paging and
        /// order paging use different types.
        /// </summary>
        public EPGContentsPageTable pageable { get; set; }
    }
    
    public class EPGCollectResponse
    {
        public EPGCollectResponse()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }

    }
}
