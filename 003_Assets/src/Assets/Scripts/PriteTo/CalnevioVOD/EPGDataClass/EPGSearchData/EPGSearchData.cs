/*
 * Holds search results. SearchData wraps msg, a string code and a list of SearchVideoItemInfo
 * items; each item is a content hit with its column, posters, type, sort, status and a nested
 * cornerInfo.
 */
using System.Collections.Generic;

namespace PriteTo.StanderMobile.Data
{
    public class SearchData
    {
        public string msg;
        public string code;
        public List<SearchVideoItemInfo> data;
        public SearchData()
        {

        }
    }
    public class SearchVideoItemInfo
    {
        public int id;
        public int columnId;
        public string contentName;
        public string contentNumber;
        public string posterHomePath;
        public string posterListPath;
        public string posterDetailPath;
        public int contentType;
        public int category;
        public string createTime;
        public string updateTime;
        public string brief;
        public int sort;
        public int status;
        public string duration;
        public CornerInfo cornerInfo;
    }
}
