/*
 * Holds a content record as a flat set of public fields with no behavior. Next to
 * EPGContentsDetailsData it adds classification, category and provider names plus liveStart and
 * liveEnd, and has no series or panorama lists.
 */
namespace PriteTo.StanderMobile.Data
{
    public class EPGContentsDetailsDataAndriodCall
    {
        public int id;
        public string contentNumber;
        public int isCollect;
        public int isLike;
        public int isLikeCount;
        public int isOrder;
        public string contentTag;
        public string fullSpell;
        public string firstLetter;
        public int lang;
        /// <summary>
        /// classification is int here but double in EPGContentsDetailsData, so a value like 2.5
        /// fits only the other class.
        /// </summary>
        public int classification;
        public string classificationName;
        public string categoryName;
        public int cpId;
        public string cpName;
        public string cnName;
        public string brief;
        public string posterHomePath;
        public int sort;
        public string copyrightStart;
        public string copyrightEnd;
        public string createTime;
        public string updateTime;
        public string broadcast8Address;
        public string broadcast4Address;
        public string broadcast2Address;
        public string liveStart;
        public string liveEnd;
        public int contentType;

        public EPGContentsDetailsDataAndriodCall()
        {

        }
    }
}
