using System.Collections.Generic;

namespace PriteTo.StanderMobile.Data
{
    public class SubjectList
    {
        public SubjectList()
        { 
        }

        public int id { get; set; }
        /// <summary>
        /// Flags and counts are strings here, while EPGContentsDetailsData stores the same names as
        /// int; isLikeCount holding "12", for example, must be parsed before any arithmetic.
        /// </summary>
        public string isLike { get; set; }
        public string isLikeCount { get; set; }
        public string isCollect { get; set; }
        public string isOrder { get; set; }
        public string cnName { get; set; }
        public string enName { get; set; }
        public string contentNumber { get; set; }
        public string firstLetter { get; set; }
        public string fullSpell { get; set; }
        public string posterHomePath { get; set; }
        public string posterListPath { get; set; }
        public string posterDetailPath { get; set; }
        public int contentType { get; set; }
        public int category { get; set; }
        public string broadcast8Address { get; set; }
        public string broadcast4Address { get; set; }
        public string broadcast2Address { get; set; }
        public string brief { get; set; }
        public string duration { get; set; }
        /// <summary>
        /// createTime and updateTime are DateTime here but plain strings in EPGContentsDetailsData.
        /// </summary>
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public string deleted { get; set; }
        public string related { get; set; }

    }
    public class EPGContentsDetailsData
    {
        public int id;
        public int isLike;
        public int isLikeCount;
        public int isCollect;
        public int isOrder;
        public string cnName;
        public string enName;
        public string contentNumber;
        public string firstLetter;
        public string fullSpell;
        public string posterHomePath;
        public string posterListPath;
        public string posterDetailPath;
        public int contentType;
        public int category;
        public int tagId;
        public string grade;
        public double classification;
        public int lang;
        public string cpId;
        public string copyrightStart;
        public string copyrightEnd;
        public string createTime;
        public string updateTime;
        public string StartPlayTime;
        public string EndTime;
        public string brief;
        public string duration;
        public int videoType;
        public string broadcast8Address;
        public string broadcast4Address;
        public string broadcast2Address;
        public string vodId;
        public string mediaId;
        public string currentNumber;
        public int resourceType;
        public string channelId;

        /// <summary>
        /// The collection members are reference types with no initializer, so each stays null until
        /// assigned; code walking subjectList, children or panoramaFileList must handle null as
        /// well as an empty list.
        /// </summary>
        public List<SubjectList> subjectList { get; set; }
        public string tailLength { get; set; }
        public string titleLength { get; set; }
        public List<SeriesVideo> children;
        public EPGContentsDetailsData()
        {

        }

        public List<PanoramaData> panoramaFileList { get; set; }

    }
}
