/*
 * Defines the response shapes of an authentication and session service: login parameters, login
 * authentication, heartbeats and play authorization. Five responses embed the same Result type, so
 * a caller can read retCode and retMsg the same way whatever call it made, before looking at the
 * rest. Every scalar value, including counts, lengths, intervals and yes/no flags, is held as a
 * string, so callers parse what they need. The classes carry no logic, and every member starts as
 * null.
 */
using System.Collections.Generic;

/// <summary>
/// 解析服务器返回回来的数据格式
/// </summary>
namespace PriteTo.StanderMobile.Data
{
    /// <summary>
    /// Status pair shared by LoginResponse, GetLoginParaResponse, HeartBeatResponse,
    /// LoginAuthenticateResponse and PlayAuthenticateResponse; retCode is text, so compare it as a
    /// string rather than a number.
    /// </summary>
    public class Result
    {
        public Result()
        { 
        }
        public string retCode { get; set; }
        public string retMsg { get; set; }
    }
    /// <summary>
    /// Uses public fields, while GetLoginParaResponse carries the same four members as properties
    /// along with more; the two are not related by inheritance, so moving values between them means
    /// copying member by member.
    /// </summary>
    public class LoginResponse
    {
        public Result result;
        public string subnetID;
        public string vspHttpsURL;
        public string vspURL;
        public LoginResponse()
        {

        }
    }

    /// <summary>
    /// Numeric settings such as favouriteLimit, TVMSHeartbitInterval and TVMSDelayLength arrive as
    /// strings; parse them before use and decide what an absent or non-numeric value means, since
    /// the class sets no defaults.
    /// </summary>
    public class Parameters
    {
        public Parameters()
        { 
        }
        public string MQMCURL { get; set; }
        public string giftLoyaltyByBrowseAD { get; set; }
        public string isSupportPublicAD { get; set; }
        public string ADPlatformURL { get; set; }
        public string giftLoyaltyByReceiveADWithEmail { get; set; }
        public string favoCatalogLimit { get; set; }
        public string TVMSHeartbitURL { get; set; }
        public string ADPlayOverNotifyURL { get; set; }
        public string profileLimit { get; set; }
        public string TVMSDelayLength { get; set; }
        public string lockLimit { get; set; }
        public string PLTVDelay { get; set; }
        public string favouriteLimit { get; set; }
        public string DVBEnable { get; set; }
        public string TVMSVodHeartbitURL { get; set; }
        public string mashupAddress { get; set; }
        public string TVMSHeartbitInterval { get; set; }
        public string bookmarkLimit { get; set; }
        public string giftLoyaltyByReceiveADWithSMS { get; set; }
        public string ADPublicStrategyURL { get; set; }
        public string SQMURL { get; set; }
    }
    /// <summary>
    /// Holds input rules for user ids, passwords, device, profile and playlist names, and search
    /// keys: a min and max length, a space setting and several character-class entries per kind,
    /// each as a string. The values are only stored; nothing here enforces them, and any check
    /// built from them must parse the lengths first.
    /// </summary>
    public class TerminalParm
    {
        public TerminalParm()
        { 
        }
        public string DeviceNameMinLength { get; set; }
        public string UserPwdMinLength { get; set; }
        public string UserIDMaxLength { get; set; }
        public string SearchKeyNumbers { get; set; }
        public string ProfileNameUpperCaseLetters { get; set; }
        public string DeviceNameNumbers { get; set; }
        public string UserIDLowerCaseLetters { get; set; }
        public string UserPwdSupportSpace { get; set; }
        public string UserPwdUpperCaseLetters { get; set; }
        public string PlaylistNameNumbers { get; set; }
        public string PlaylistNameUpperCaseLetters { get; set; }
        public string UserIDNumbers { get; set; }
        public string ProfileNameMinLength { get; set; }
        public string UserPwdLowerCaseLetters { get; set; }
        public string PlaylistNameMinLength { get; set; }
        public string PlaylistNameMaxLength { get; set; }
        public string ProfileNameMaxLength { get; set; }
        public string DeviceNameSupportSpace { get; set; }
        public string UserPwdNumbers { get; set; }
        public string SearchKeyMinLength { get; set; }
        public string SearchKeySupportSpace { get; set; }
        public string SearchKeyLowerCaseLetters { get; set; }
        public string SearchKeyMaxLength { get; set; }
        public string UserIDUpperCaseLetters { get; set; }
        public string PlaylistNameLowerCaseLetters { get; set; }
        public string UserIDSupportSpace { get; set; }
        public string ProfileNameNumbers { get; set; }
        public string DeviceNameUpperCaseLetters { get; set; }
        public string SearchKeyUpperCaseLetters { get; set; }
        public string cfgType { get; set; }
        public string ProfileNameOthersLetters { get; set; }
        public string ProfileNameSupportSpace { get; set; }
        public string UserIDMinLength { get; set; }
        public string PlaylistNameSupportSpace { get; set; }
        public string DeviceNameMaxLength { get; set; }
        public string DeviceNameLowerCaseLetters { get; set; }
        public string ProfileNameLowerCaseLetters { get; set; }
    }
    /// <summary>
    /// Nests Parameters and TerminalParm as properties; either may be null when absent, so read
    /// through them with null checks.
    /// </summary>
    public class GetLoginParaResponse
    {
        public GetLoginParaResponse()
        { 
        }
        public string subnetID { get; set; }
        public string vspHttpsURL { get; set; }
        public string NTPDomainBackup { get; set; }
        public Result result { get; set; }
        public string vspURL { get; set; }
        public string rootCerAddr { get; set; }
        public string NTPDomain { get; set; }
        public string mgmtDomain { get; set; }
        public Parameters parameters { get; set; }
        public TerminalParm terminalParm { get; set; }
    }
    /// <summary>
    /// Holds one version string per personal data kind (bookmark, reminder, profile, ppv, channel,
    /// lock, favorite); they are stored as text, so any change check compares strings.
    /// </summary>
    public class PersonalDataVersions
    {
        public PersonalDataVersions()
        { 
        }
        public string bookmark { get; set; }
        public string reminder { get; set; }
        public string profile { get; set; }
        public string ppvVersion { get; set; }
        public string channel { get; set; }
        public string Lock { get; set; }
        public string favorite { get; set; }
    }
    /// <summary>
    /// nextCallInterval is a string; turning it into a timer delay needs parsing and a fallback for
    /// null or bad text.
    /// </summary>
    public class HeartBeatResponse
    {
        public HeartBeatResponse()
        { 
        }
        public string isSupportedUserLogCollect { get; set; }
        public string userValid { get; set; }
        public string subscriberID { get; set; }
        public string needSignPrivacyStatement { get; set; }
        public string userVODListFilter { get; set; }
        public PersonalDataVersions personalDataVersions { get; set; }
        public Result result { get; set; }
        public string userToken { get; set; }
        /// <summary>
        /// opt, areaCode and the filter strings repeat members of the same names in
        /// LoginAuthenticateResponse, but the types share no base, so refreshing one from the other
        /// is done member by member.
        /// </summary>
        public string opt { get; set; }
        public string areaCode { get; set; }
        public string userPlaybillDetailFilter { get; set; }
        public string userVODDetailFilter { get; set; }
        public string nextCallInterval { get; set; }
        public string userFilter { get; set; }
        public string userPlaybillListFilter { get; set; }
        public string userGroup { get; set; }
        public string templateTimeStamp { get; set; }
    }


    /// <summary>
    /// AntiTamperURI and ExtensionFields have the same shape, a key plus a string list, but are
    /// separate types, so a list of one cannot stand in for a list of the other.
    /// </summary>
    public class AntiTamperURI
    {
        public AntiTamperURI()
        { 
        }
        public List<string> values { get; set; }
        public string key { get; set; }
    }
    public class ExtensionFields
    {
        public ExtensionFields()
        { 
        }
        public List<string> values { get; set; }
        public string key { get; set; }
    }
    /// <summary>
    /// One profile under an account; every flag, including isDefaultProfile and isOnline, is text,
    /// so truth tests must compare strings.
    /// </summary>
    public class Profiles
    {
        public Profiles()
        { 
        }
        public string isNeedSubscribePIN { get; set; }
        public string channelListType { get; set; }
        public string isDisplayInfoBar { get; set; }
        public string isShowMessage { get; set; }
        public string subscriberID { get; set; }
        public string isOnline { get; set; }
        public List<ExtensionFields> extensionFields { get; set; }
        public string profileType { get; set; }
        public string purchaseEnable { get; set; }
        public string ratingName { get; set; }
        public string loginName { get; set; }
        public string ratingID { get; set; }
        public string quota { get; set; }
        public string ID { get; set; }
        public string lang { get; set; }
        public string isDefaultProfile { get; set; }
        public string hasCollectUserPreference { get; set; }
        public string isSendSMSForReminder { get; set; }
        public string profilePINEnable { get; set; }
        public string isReceiveSMS { get; set; }
        public string pushStatus { get; set; }
        public string leadTimeForSendReminder { get; set; }
        public string isFilterLevel { get; set; }
        public string multiscreenEnable { get; set; }
        public string createTime { get; set; }
        public string name { get; set; }
        public string reminderInterval { get; set; }
    }
    /// <summary>
    /// Besides the shared Result, a login authentication response carries session identifiers,
    /// userToken, deviceID, filter strings, the account's profiles and its anti-tamper entries.
    /// Read result first; the other members may be null.
    /// </summary>
    public class LoginAuthenticateResponse
    {
        public LoginAuthenticateResponse()
        { 
        }
        public string bandWidth { get; set; }
        public List<AntiTamperURI> antiTamperURI { get; set; }
        public string subscriberID { get; set; }
        public string userVODListFilter { get; set; }
        public string userVODDetailFilter { get; set; }
        public string profileID { get; set; }
        public string channelNamespace { get; set; }
        public string userGroup { get; set; }
        public string cSessionId { get; set; }
        public string isFirstLogin { get; set; }
        public List<Profiles> profiles { get; set; }
        public string timeZone { get; set; }
        public string loginOccasion { get; set; }
        public string opt { get; set; }
        public string areaCode { get; set; }
        public string userFilter { get; set; }
        public string isTriplePlay { get; set; }
        public string bossID { get; set; }
        public string needSignPrivacyStatement { get; set; }
        public string registerNo { get; set; }
        public Result result { get; set; }
        public string isDeviceFirstLogin { get; set; }
        public string userPlaybillListFilter { get; set; }
        public string subnetID { get; set; }
        public string hasCollectUserPreference { get; set; }
        public string RRSAddr { get; set; }
        public string deviceID { get; set; }
        public string userToken { get; set; }
        public string jSessionID { get; set; }
        public string templateName { get; set; }
        public string userPlaybillDetailFilter { get; set; }
        public string profileSN { get; set; }
    }

    /// <summary>
    /// isLocked and isParentControl are strings, not bools.
    /// </summary>
    public class AuthorizeResult
    {
        public AuthorizeResult()
        { 
        }
        public string productID { get; set; }
        public string isLocked { get; set; }
        public string isParentControl { get; set; }
    }
    /// <summary>
    /// playURL is a single string next to the shared Result and an optional AuthorizeResult; read
    /// result before using playURL, which may be null.
    /// </summary>
    public class PlayAuthenticateResponse
    {
        public PlayAuthenticateResponse()
        { 
        }
        public Result result { get; set; }
        public AuthorizeResult authorizeResult { get; set; }
        public string playURL { get; set; }
    }
}
