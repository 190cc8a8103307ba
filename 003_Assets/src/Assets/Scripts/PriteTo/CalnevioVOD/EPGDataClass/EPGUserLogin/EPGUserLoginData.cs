/*
 * Holds a user login result. EPGUserLoginRespone wraps an int code, msg and one EPGUserLoginData
 * with the account's token, status flags, validity and membership times, and a list of MemberList
 * entries, one per membership record.
 */
using System;
using System.Collections.Generic;

namespace PriteTo.StanderMobile.Data
{
    public class MemberList
    {
        public MemberList()
        { 
        }
        public string orderNo { get; set; }
        public int productId { get; set; }
        /// <summary>
        /// Membership times are long here, while EPGUserLoginData keeps memberEndTime,
        /// validityStartTime and validityEndTime as strings and nowDate as DateTime, so comparing
        /// them means converting to a common form first.
        /// </summary>
        public long createTime { get; set; }
        public long startTime { get; set; }
        public long updateTime { get; set; }
        public long endTime { get; set; }
        public int id { get; set; }
        public int category { get; set; }
        public string userId { get; set; }
        public int memberType { get; set; }
    }
    public class EPGUserLoginData
    {

        public EPGUserLoginData()
        {
        }
        public string memberEndTime { get; set; }
        public string thirdPass { get; set; }
        public int gender { get; set; }
        public string timeSlot { get; set; }
        public int memberStatus { get; set; }
        /// <summary>
        /// enabled and the three account* members are real bools, unlike the string flags in the
        /// authentication responses.
        /// </summary>
        public bool enabled { get; set; }
        public List<MemberList> memberList { get; set; }
        public string validityEndTime { get; set; }
        public string nickname { get; set; }
        public int id { get; set; }
        public bool accountNonLocked { get; set; }
        public DateTime nowDate { get; set; }
        public bool credentialsNonExpired { get; set; }
        public string userId { get; set; }
        public string token { get; set; }
        public string reginTime { get; set; }
        public string validityStartTime { get; set; }
        public bool accountNonExpired { get; set; }
        public int status { get; set; }
    }
    public class EPGUserLoginRespone
    {
        public EPGUserLoginRespone()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public EPGUserLoginData data { get; set; }
    }
}
