using PriteTo.StanderMobile.AndroidInterface;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.Utilites;
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DbgLog;

public class BiReportInterface : MonoBehaviour
{
    /// <summary>
    /// app系统信息
    /// </summary>
    public static AppSystemInfo s_appSystemInfo = new AppSystemInfo();
    /// <summary>
    /// 用户信息记录信息
    /// </summary>
    public static UserInfoRecordData s_userInfoRecordData = new UserInfoRecordData();
    /// <summary>
    /// 视频播放上报数据结构
    /// </summary>
    public static VideoPlayInfo s_videoPlayInfo = new VideoPlayInfo();
    /// <summary>
    /// 全景图片上报数据结构
    /// </summary>
    public static PanoramaPlayInfo s_panoramaPlayInfo = new PanoramaPlayInfo();

    /// <summary>
    /// 页面上报数据结构
    /// </summary>
    public static PageInfo s_pageInfo = new PageInfo();
    /// <summary>
    /// 硬件设备唯一id
    /// </summary>
    public static string s_devicesFlowNumber = null;
    /// <summary>
    /// 启动关闭客户端业务流水号
    /// </summary>
    public static string s_clientStartBusinessFlowNumber = null;
    /// <summary>
    /// 视频播放业务流水号
    /// </summary>
    public static string s_videoPlayBusinessFlowNumber = null;
    /// <summary>
    /// 全景图播放业务流水号
    /// </summary>
    public static string s_panoramaPlayBusinessFlowNumber = null;
    /// <summary>
    /// 是否获取过外网ip
    /// </summary>
    public static bool s_hasGetExtenalIp = false;

    /// <summary>
    /// 获取app系统信息
    /// </summary>
    public static void GetAppSystemInfo()
    {
        UnityEngine.Debug.Log("GetAppSystemInfo");
        s_appSystemInfo.clientBrand = AndroidInterface.GetDeviceManufacturer();
        UnityEngine.Debug.Log("clientBrand = " + s_appSystemInfo.clientBrand);
        s_appSystemInfo.androidVersion = AndroidInterface.GetDeviceAndroidVersion();
        UnityEngine.Debug.Log("androidVersion = " + s_appSystemInfo.androidVersion);
        s_appSystemInfo.clientImei = AndroidInterface.GetIMEI();
        UnityEngine.Debug.Log("clientImei = " + s_appSystemInfo.clientImei);
        s_appSystemInfo.mac = AndroidInterface.GetMac();
        UnityEngine.Debug.Log("mac = " + s_appSystemInfo.mac);
        s_appSystemInfo.localIp = CustomUtilites.GetLocalIP();
        UnityEngine.Debug.Log("localIp = " + s_appSystemInfo.localIp);
        s_appSystemInfo.appPackage = CustomUtilites.GetPackageName();
        UnityEngine.Debug.Log("appPackage = " + s_appSystemInfo.appPackage);
        s_appSystemInfo.appVersion = CustomUtilites.GetAPPVersion();
        UnityEngine.Debug.Log("appVersion = " + s_appSystemInfo.appVersion);
        s_appSystemInfo.clientCpu = AndroidInterface.GetDeviceCPU();
        UnityEngine.Debug.Log("clientCpu = " + s_appSystemInfo.clientCpu);
        s_appSystemInfo.clientMemory = SystemInfo.systemMemorySize.ToString();
        UnityEngine.Debug.Log("clientMemory = " + s_appSystemInfo.clientMemory);
        s_appSystemInfo.mobile = string.Empty;
        NetworkState networkState = AndroidInterface.GetNetworkState();
        if (networkState == NetworkState.MobileNetwork)
        {
            s_appSystemInfo.networkType = 2;
        }
        else if (networkState != NetworkState.UnAvailable)
        {
            s_appSystemInfo.networkType = 1;
        }

    }

    /// <summary>
    /// 获取硬件设备唯一id
    /// </summary>
    public static void GetDevicesFlowNumber()
    {
        s_devicesFlowNumber = AndroidInterface.GetDeviceCPU()
             + SystemInfo.systemMemorySize.ToString() + AndroidInterface.GetDeviceModel()
             + SystemInfo.deviceUniqueIdentifier + AndroidInterface.GetIMEI();
        s_devicesFlowNumber = Encrypt(s_devicesFlowNumber);
        Dbg.Log(Logtag.Lornedor, "硬件设备唯一id" + s_devicesFlowNumber);
    }

    private static string Encrypt(string str)
    {
        MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
        byte[] s = MD5.ComputeHash(System.Text.Encoding.Default.GetBytes(str));
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        for (int i = 0; i < s.Length; i++)
        {
            sb.Append(s[i].ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// 创建启动客户端业务流水号
    /// </summary>
    public static void GetStartBusinessFlowNumber()
    {
        s_clientStartBusinessFlowNumber = Global.c_appId + Global.s_mac + DateTime.Now.ToString("yyyyMMddHHmmss") + UnityEngine.Random.Range(1, 999999).ToString();
    }

    /// <summary>
    /// 创建视频播放业务流水号
    /// </summary>
    public static void GetVideoPlayBusinessFlowNumber()
    {
        s_videoPlayBusinessFlowNumber = Global.c_appId + Global.s_mac + DateTime.Now.ToString("yyyyMMddHHmmss") + UnityEngine.Random.Range(1, 999999).ToString();
    }

    /// <summary>
    /// 创建全景图片播放业务流水号
    /// </summary>
    public static void GetPanoramaPlayBusinessFlowNumber()
    {
        s_panoramaPlayBusinessFlowNumber = Global.c_appId + Global.s_mac + DateTime.Now.ToString("yyyyMMddHHmmss") + UnityEngine.Random.Range(1, 999999).ToString();
    }

    /// <summary>
    /// 设置外网ip
    /// </summary>
    /// <param name="ip"></param>
    public static void SetExtenalIp(string ip)
    {
        s_hasGetExtenalIp = true;
        s_appSystemInfo.extranetIp = ip;
        UnityEngine.Debug.Log("extranetIp = " + s_appSystemInfo.extranetIp);
    }


    /// <summary>
    /// 启动客户端日志上报
    /// 1 启动客户端
    /// 2 关闭客户端
    /// </summary>
    public static void ReportClientStartOrShut(int operation)
    {
        UnityEngine.Debug.Log("+++++++ReportClientStartOrShut operation = " + operation);
        int cvrUserType = 0;
        if (Global.s_currentCvrUserType == "3")
        {
            cvrUserType = 0;
        }
        else if (Global.s_currentCvrUserType == "0")
        {
            cvrUserType = 1;
        }
        MonoSingleton<HttpInterface>.Instance.ReportClientStartOrShut(s_appSystemInfo, Global.s_currentCvrUserID, cvrUserType, operation, Global.c_appId, s_clientStartBusinessFlowNumber);
    }

    /// <summary>
    /// 获取视频播放数据
    /// </summary>
    /// <param name="data"></param>
    public static void GetVideoPlayInfo(EPGContentsDetailsData data)
    {
        try
        {
            //服务端内容id
            s_videoPlayInfo.filmId = Global.filmId;
            //cp的ID
            s_videoPlayInfo.cpId = data.cpId;
            //媒资编码
            s_videoPlayInfo.contentNumber = data.contentNumber;
            //媒资名称
            s_videoPlayInfo.contentName = data.cnName;
            //剧集层级信息
            s_videoPlayInfo.dramaSeriesLevelInfo = null;
            if (data.category == 2)
            {
                ////剧集编码
                s_videoPlayInfo.dramaSeriesNumber = null;
                ////剧集名称
                s_videoPlayInfo.dramaSeriesContentName = null;
                ////当前媒资剧集序号
                s_videoPlayInfo.currentNumber = null;

                s_videoPlayInfo.category = 2;
            }
            else if (Global.playSceneCurrentVedioDetail.category == 4)
            {
                s_videoPlayInfo.dramaSeriesNumber = null;
                ////剧集名称
                s_videoPlayInfo.dramaSeriesContentName = null;
                ////当前媒资剧集序号
                s_videoPlayInfo.currentNumber = null;

                s_videoPlayInfo.category = 4;
            }
            if (Global.isSerial == true)
            {
                //剧集编码
                s_videoPlayInfo.dramaSeriesNumber = Global.SitcomRoot.contentNumber;
                //剧集名称
                s_videoPlayInfo.dramaSeriesContentName = Global.SitcomRoot.cnName;
                //当前媒资剧集序号
                s_videoPlayInfo.currentNumber = Global.cursitdetail.currentNumber.ToString();
                DramaSeriesLevel dramaSeriesLevel = new DramaSeriesLevel();
                if (Global.currentCatagoryData != null)
                {
                    dramaSeriesLevel.contentNumber = Global.currentCatagoryData.contentNumber;
                    DramaSeriesLevel dramaSeriesLevelChildren = new DramaSeriesLevel();
                    dramaSeriesLevelChildren.contentNumber = data.contentNumber;
                    dramaSeriesLevel.dramaSeriesLevelChildren = dramaSeriesLevelChildren;
                }
                else
                {
                    dramaSeriesLevel.contentNumber = data.contentNumber;
                }
                s_videoPlayInfo.dramaSeriesLevelInfo = dramaSeriesLevel;
            }
            else
            {
                s_videoPlayInfo.dramaSeriesNumber = null;
                ////剧集名称
                s_videoPlayInfo.dramaSeriesContentName = null;
                ////当前媒资剧集序号
                s_videoPlayInfo.currentNumber = null;
            }
            //媒资类型编码
            s_videoPlayInfo.contentType = data.contentType;
            //播放开始时间
            if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.playTime != null )
            {

                s_videoPlayInfo.playStartTime = Global.playCotinuationInfo.playTime;

            }
            else
            {
                s_videoPlayInfo.playStartTime = "0";
            }
            GetVideoPlayBusinessFlowNumber();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 用户信息记录
    /// </summary>
    public static void ReportUserInfoRecord()
    {

        //用户ID
        s_userInfoRecordData.userId = Global.s_currentCvrUserID;
        ///0-注册  1-登录
        s_userInfoRecordData.loginStatus = 0;
        ///厂商 非必填
        s_userInfoRecordData.clientBrand = s_appSystemInfo.clientBrand;
        ///Android版本 非必填
        s_userInfoRecordData.androidVersion = s_appSystemInfo.androidVersion;
        ///机型 非必填
        s_userInfoRecordData.clientModel = AndroidInterface.GetDeviceModel();
        ///设备类型 0-Bobovr,1-HTC,2-PSVR, 3-DK2,4-CV1,5-OculusGo,6-Pico, 7-HTCVR7,8-ODLK7,9-PicoNeo
        int deviceType = 0;
        switch (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel)
        {
            case EquipmentModel.Pico:
            case EquipmentModel.PicoLauncher:
                deviceType = 6;
                break;
            case EquipmentModel.EVDELIA:
                deviceType = 7;
                break;
            case EquipmentModel.GVR:
                deviceType = 5;
                break;
            case EquipmentModel.GVRSDK:
                break;
            default:
                break;
        }
        s_userInfoRecordData.deviceType = deviceType;
        ///Cpu 非必填
        s_userInfoRecordData.clientCpu = s_appSystemInfo.clientCpu;
        ///内存 非必填
        s_userInfoRecordData.clientMemory = s_appSystemInfo.clientMemory;
        ///clientImei 非必填
        s_userInfoRecordData.clientImei = s_devicesFlowNumber;
        ///Mac 非必填
        s_userInfoRecordData.mac = s_appSystemInfo.mac;
        ///客户端网络类型 1-无线网络，2-蜂窝网络 非必填
        s_userInfoRecordData.networkType = s_appSystemInfo.networkType;
        ///客户端内网地址 非必填
        s_userInfoRecordData.localIp = s_appSystemInfo.localIp;
        ///客户端外网地址 非必填
        s_userInfoRecordData.extranetIp = s_appSystemInfo.extranetIp;
        ///登录应用ID
        s_userInfoRecordData.appId = Global.c_appId;
        ///包名 非必填
        s_userInfoRecordData.appPackage = s_appSystemInfo.appPackage;
        ///应用版本号 非必填
        s_userInfoRecordData.appVersion = s_appSystemInfo.appVersion;
        /// 运营商
        s_userInfoRecordData.operators = "CMCC";
        ///业务流水号
        s_userInfoRecordData.businessFlowNumber = s_clientStartBusinessFlowNumber;
        ///状态  1-成功  0-失败
        s_userInfoRecordData.status = 1;
        UnityEngine.Debug.Log("注册成功 开始上报");

        MonoSingleton<HttpInterface>.Instance.ReportUserInfoRecord(s_userInfoRecordData);
    }

    /// <summary>
    /// 视频播放上报
    /// 1 播放	点击播放按钮或播放海报
    /// 2 播放时长（暂停与播放之间的时长）	视频播放过程中（点击暂停操作）
    /// 3 暂停	点击暂停按钮
    /// 4 退出播放	点击返回按钮
    /// 5 重新播放	点击播放按钮
    /// 6 播放结束	播放至结尾或跳转至结尾
    /// 注：时长间隔暂定为 10 秒或 20 秒（在测试阶段不必设置过将时间间隔设置成60s 或 90s），时长间隔可以根据业务情况设置，目的是为了尽可能多的触发心跳上报。
    /// </summary>
    public static void ReportVideoPlayInfo(int operation, float playTime)
    {
        if (operation == 1)
        {
            UnityEngine.Debug.Log("播放操作上报");
        }
        UnityEngine.Debug.Log("+++++++ReportVideoPlayInfo operation = " + operation);
        int cvrUserType = 0;
        if (Global.s_currentCvrUserType == "3")
        {
            cvrUserType = 0;
        }
        else
        {
            cvrUserType = 1;
        }
        ///当前操作
        s_videoPlayInfo.operation = operation;
        if (operation == 7)
        {
            s_videoPlayInfo.playTime = playTime.ToString();
        }
        else
        {
            ///播放开始时间
            s_videoPlayInfo.playStartTime = Global.currentplaytime.ToString();
            ///播放时长
            s_videoPlayInfo.playTime = null;
        }
        UnityEngine.Debug.Log("  上传当前播放时间：" + s_videoPlayInfo.playStartTime);
        MonoSingleton<HttpInterface>.Instance.ReportVideoPlayInfo(s_appSystemInfo, s_videoPlayInfo, Global.s_currentCvrUserID, cvrUserType, Global.c_appId, s_videoPlayBusinessFlowNumber);
    }

    /// <summary>
    /// 视频播放时长心跳上报
    /// 注：时长间隔暂定为 10 秒或 20 秒（在测试阶段不必设置过将时间间隔设置成60s 或 90s），
    /// 时长间隔可以根据业务情况设置，目的是为了尽可能多的触发心跳上报。
    /// </summary>
    public static void VideoPlayHeartBeat(float playTime)
    {
        if (playTime < 0f)
        {
            playTime = 0f;
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.VideoPlayHeartBeatReady(playTime.ToString(), s_videoPlayBusinessFlowNumber, Global.s_biViedoTimeInterval);
    }

    /// <summary>
    /// 获取全景图数据
    /// </summary>
    /// <param name="data"></param>
    public static void GetPanoramaPlayInfo(EPGContentsDetailsData data)
    {
        //服务端内容id
        s_panoramaPlayInfo.filmId = Global.filmId;
        //cp的ID
        s_panoramaPlayInfo.cpId = data.cpId;
        //媒资编码
        s_panoramaPlayInfo.contentNumber = data.contentNumber;
        //媒资名称
        s_panoramaPlayInfo.contentName = data.cnName;


        try
        {
            s_panoramaPlayInfo.panoramaFileId = long.Parse(data.panoramaFileList[0].panoramaFileId);
        }
        catch
        {
            Debug.Log(data.panoramaFileList[0].panoramaFileId);
        }

        //资源分类
        s_panoramaPlayInfo.category = data.category;
        //媒资类型编码
        s_panoramaPlayInfo.contentType = data.contentType;


        //入口资源类型编码
        s_panoramaPlayInfo.enterResource = 0;
        //入口资源编码
        s_panoramaPlayInfo.enter_resource_id = null;
        //入口资源编码
        s_panoramaPlayInfo.enter_resource_name = null;
        //收费模式
        s_panoramaPlayInfo.charge = 1;
        //当前操作
        s_panoramaPlayInfo.operation = 1;
    }
    /// <summary>
    /// 全景图播放上报
    /// 1	播放	点击播放按钮或播放海报
    /// 2	播放时长（暂停-播放）	视频播放过程中（点击暂停操作）
    /// 3	暂停	点击暂停按钮
    /// 4	退出播放	点击返回按钮
    /// 5	重新播放	点击播放按钮
    /// 6	播放结束	播放至结尾或跳转至结尾
    /// 注：时长间隔暂定为 10 秒或 20 秒（在测试阶段不必设置过将时间间隔设置成60s 或 90s），时长间隔可以根据业务情况设置，目的是为了尽可能多的触发心跳上报。
    /// </summary>
    public static void ReportPanoramaPlayInfo(string panoramaFileId = null, int operation = -1)
    {
        UnityEngine.Debug.Log("+++++++ReportPanoramaPlayInfo panoramaFileId = " + panoramaFileId + " , operation = " + operation);
        int cvrUserType = 0;
        if (Global.s_currentCvrUserType == "3")
        {
            cvrUserType = 0;
        }
        else
        {
            cvrUserType = 1;
        }
        ///当前操作

        if (operation != -1)
        {
            s_panoramaPlayInfo.operation = operation;
        }
        if (string.IsNullOrEmpty(panoramaFileId) == false)
        {
            s_panoramaPlayInfo.panoramaFileId = long.Parse(panoramaFileId);
        }

        MonoSingleton<HttpInterface>.Instance.ReportPanoramaPlayInfo(s_appSystemInfo
            , s_panoramaPlayInfo, Global.s_currentCvrUserID, cvrUserType, Global.c_appId, s_clientStartBusinessFlowNumber);
    }


    /// <summary>
    /// 设置视频播放数据
    /// </summary>
    public static void SetVideoPlayInfoData(string dataName, string data)
    {
        s_videoPlayInfo.allColumns = string.Empty;
        switch (dataName)
        {
            case "firstColumn":
                s_videoPlayInfo.firstColumn = data;
                s_videoPlayInfo.secondColumn = string.Empty;
                s_videoPlayInfo.thirdColumn = string.Empty;
                s_videoPlayInfo.allColumns = data;
                break;
            case "secondColumn":
                s_videoPlayInfo.secondColumn = data;
                s_videoPlayInfo.thirdColumn = string.Empty;
                s_videoPlayInfo.allColumns = s_videoPlayInfo.firstColumn + "," + data;
                break;
            case "thirdColumn":
                s_videoPlayInfo.thirdColumn = data;
                s_videoPlayInfo.allColumns = s_videoPlayInfo.firstColumn + "," + s_videoPlayInfo.secondColumn + "," + data;
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 上报页面信息
    /// </summary>
    /// <param name="pageType">1-首页 2-栏目				注：点击栏目列表中的内容时的capterType
    ///                        入口页（入口资源类型)	   3-看点 4-专辑 
    ///                                                5-直播 6-创作中心（个人中心

    ///                                                11-背景	12-菜单
    ///                                                21-内容详情		注：点击起始canvas（详情页）
    ///                                                22-视频播放		注：点击起始canvas（播放页）</param>
    /// <param name="pageColumnId">页面类型id（数据字典中 页面类型）</param>
    /// <param name="currentPage">当前页数</param>
    /// <param name="pageName">详情页、播放页传过来的字段</param>
    /// <param name="pageId">详情页、播放页传过来的字段</param>
    public static void ReportPageInfo(PageTypeEnum pageType, int pageColumnId, int currentPage, string pageName, string pageId, string subjectDetail = null)
    {
        UnityEngine.Debug.Log("+++++++ReportPageInfo pageType = " + pageType + " , pageColumnId = " + pageColumnId + " , currentPage = " + currentPage);
        int cvrUserType = 0;
        var bizFlowNum = Global.c_appId + Global.s_mac + DateTime.Now.ToString("yyyyMMddHHmmss") + UnityEngine.Random.Range(1, 999999).ToString();
        if (Global.s_currentCvrUserType == "3")
        {
            cvrUserType = 0;
        }
        else
        {
            cvrUserType = 1;
        }
        s_pageInfo.enter_resource = s_pageInfo.pageType;
        s_pageInfo.enter_resource_id = s_pageInfo.pageId;
        s_pageInfo.enter_resource_name = s_pageInfo.pageName;
        s_pageInfo.pageType = (int)pageType;
        s_pageInfo.pageColumnId = pageColumnId;
        s_pageInfo.currentPage = currentPage;
        s_pageInfo.pageName = pageName;
        s_pageInfo.pageId = pageId;
        s_pageInfo.subjectDetail = subjectDetail;
        if (pageType != PageTypeEnum.Detail && pageType != PageTypeEnum.Play)
        {
            s_videoPlayInfo.enterResource = (int)pageType;
            s_videoPlayInfo.enterResourceId = pageId;
            s_videoPlayInfo.enterResourceName = pageName;
        }

        MonoSingleton<HttpInterface>.Instance.ReportPageInfo(s_appSystemInfo, s_pageInfo, Global.s_currentCvrUserID,  cvrUserType, Global.c_appId, Global.filmId, bizFlowNum);
    }
}

/// <summary>
/// app系统信息
/// </summary>
public class AppSystemInfo
{
    /// <summary>
    /// 品牌
    /// </summary>
    public string clientBrand;
    /// <summary>
    /// Android版本
    /// </summary>
    public string androidVersion;
    /// <summary>
    /// 唯一终端号(可选参数)
    /// </summary>
    public string clientImei;
    /// <summary>
    /// Mac
    /// </summary>
    public string mac;
    /// <summary>
    /// 客户端内网地址
    /// </summary>
    public string localIp;
    /// <summary>
    /// 客户端外网地址  非必填
    /// </summary>
    public string extranetIp;
    /// <summary>
    /// 包名
    /// </summary>
    public string appPackage;
    /// <summary>
    /// 应用的版本号
    /// </summary>
    public string appVersion;
    /// <summary>
    /// cpu
    /// </summary>
    public string clientCpu;
    /// <summary>
    /// 内存
    /// </summary>
    public string clientMemory;
    /// <summary>
    /// 是否是移动设备
    /// </summary>
    public string mobile;
    /// <summary>
    /// 网络类型 1-无线网络，2-蜂窝网络
    /// </summary>
    public int networkType;
}

/// <summary>
/// 用户信息记录信息
/// </summary>
public class UserInfoRecordData
{
    /// <summary>
    /// 用户ID
    /// </summary>
    public string userId;
    /// <summary>
    /// 0-注册  1-登录
    /// </summary>
    public int loginStatus;
    /// <summary>
    /// 厂商   非必填
    /// </summary>
    public string clientBrand;
    /// <summary>
    /// 机型 非必填
    /// </summary>
    public string clientModel;
    /// <summary>
    /// Android版本 非必填
    /// </summary>
    public string androidVersion;
    /// <summary>
    /// 设备类型 0-Bobovr,1-HTC,2-PSVR, 3-DK2,4-CV1,5-OculusGo,6-Pico, 7-HTCVR7,8-ODLK7,9-PicoNeo
    /// </summary>
    public int deviceType;
    /// <summary>
    /// Cpu 非必填
    /// </summary>
    public string clientCpu;
    /// <summary>
    /// 内存 非必填
    /// </summary>
    public string clientMemory;
    /// <summary>
    /// 可用存储空间 非必填
    /// </summary>
    public string storage;
    /// <summary>
    /// 唯一设备号  非必填
    /// </summary>
    public string clientImei;
    /// <summary>
    /// Mac 非必填
    /// </summary>
    public string mac;
    /// <summary>
    /// 是否移动设备 非必填
    /// </summary>
    public string mobile;
    /// <summary>
    /// 客户端网络类型 1-无线网络，2-蜂窝网络 非必填
    /// </summary>
    public int networkType;
    /// <summary>
    /// 运营商
    /// </summary>
    public string operators;
    /// <summary>
    /// 客户端内网地址 非必填
    /// </summary>
    public string localIp;
    /// <summary>
    /// 客户端外网地址 非必填
    /// </summary>
    public string extranetIp;
    /// <summary>
    /// 登录应用ID
    /// </summary>
    public string appId;
    /// <summary>
    /// 包名 非必填
    /// </summary>
    public string appPackage;
    /// <summary>
    /// 应用版本号 非必填
    /// </summary>
    public string appVersion;
    /// <summary>
    /// 业务流水号
    /// </summary>
    public string businessFlowNumber;
    /// <summary>
    /// 状态  1-成功  0-失败
    /// </summary>
    public int status;
}

/// <summary>
/// 视频播放上报数据结构
/// </summary>
public class VideoPlayInfo
{
    /// <summary>
    /// 服务端内容ID
    /// </summary>
    public string filmId;
    /// <summary>
    /// Cp的ID
    /// </summary>
    public string cpId;
    /// <summary>
    /// 媒资编码
    /// </summary>
    public string contentNumber;
    /// <summary>
    /// 媒资名称
    /// </summary>
    public string contentName;
    /// <summary>
    /// 剧集编码
    /// </summary>
    public string dramaSeriesNumber;
    /// <summary>
    /// 剧集名称
    /// </summary>
    public string dramaSeriesContentName;
    /// <summary>
    /// @备注：剧集层级信息
    /// </summary>
    public DramaSeriesLevel dramaSeriesLevelInfo;
    /// <summary>
    /// 当前媒资剧集序号
    /// </summary>
    public string currentNumber;
    /// <summary>
    /// 资源分类
    /// </summary>
    public int category;
    /// <summary>
    /// 媒资类型编码
    /// </summary>
    public int contentType;
    /// <summary> 
    /// 播放开始时间，用断点续播的playtime
    /// </summary>
    public string playStartTime;
    /// <summary>
    /// 入口资源类型编码
    /// </summary>
    public int enterResource;
    /// <summary>
    /// 入口资源编码
    /// </summary>
    public string enterResourceId;
    /// <summary>
    /// 入口资源编码
    /// </summary>
    public string enterResourceName;
    /// <summary>
    /// 收费模式
    /// </summary>
    public int charge;
    /// <summary>
    /// 媒资单价
    /// </summary>
    public string singlePrice;
    /// <summary>
    /// 当前操作
    /// </summary>
    public int operation;
    /// <summary>
    /// 播放时长
    /// </summary>
    public string playTime;
    /// <summary>
    /// 业务流水号
    /// </summary>
    public string businessFlowNumber;

    public string firstColumn;
    public string secondColumn;
    public string thirdColumn;
    public string allColumns;
}

/// <summary>
/// @备注：剧集层级信息
/// </summary>
public class DramaSeriesLevel
{
    /// <summary>
    /// 媒资编码
    /// </summary>
    public string contentNumber;
    /// <summary>
    /// 剧集层级信息（子）
    /// </summary>
    public DramaSeriesLevel dramaSeriesLevelChildren;
}


/// <summary>
/// 全景图播放上报数据结构
/// </summary>
public class PanoramaPlayInfo
{
    /// <summary>
    /// 服务端内容ID
    /// </summary>
    public string filmId;
    /// <summary>
    /// Cp的ID
    /// </summary>
    public string cpId;
    /// <summary>
    /// 媒资编码
    /// </summary>
    public string contentNumber;
    /// <summary>
    /// 媒资名称
    /// </summary>
    public string contentName;
    /// <summary>
    /// 全景图文件管理ID
    /// </summary>
    public long panoramaFileId;
    /// <summary>
    /// 资源分类
    /// </summary>
    public int category;
    /// <summary>
    /// 媒资类型编码
    /// </summary>
    public int contentType;
    /// <summary>
    /// 播放开始时间
    /// </summary>
    public string playStartTime;
    /// <summary>
    /// 入口资源类型编码
    /// </summary>
    public int enterResource;
    /// <summary>
    /// 入口资源编码
    /// </summary>
    public string enter_resource_id;
    /// <summary>
    /// 入口资源编码
    /// </summary>
    public string enter_resource_name;
    /// <summary>
    /// 收费模式
    /// </summary>
    public int charge;
    /// <summary>
    /// 当前操作
    /// </summary>
    public int operation;
}

/// <summary>
/// 页面上报数据结构
/// </summary>
public class PageInfo
{
    /// <summary>
    /// 页面类型
    /// 入口页（出口资源类型)
    /// 1-首页 2-栏目	3-看点 4-专辑 5-直播 6-创作中心（个人中心）
    /// </summary>
    public int pageType;

    /// <summary>
    /// 页面类型id
    /// 1-首页 2-栏目
    /// 3-看点 4-专辑 5-直播 6-创作中心（个人中心） 
    /// </summary>
    public int pageColumnId;
    public string pageName;
    public string pageId;
    /// <summary>
    /// 当前页数
    /// </summary>
    public int currentPage;
    /// <summary>
    /// 专题详情
    /// </summary>
    public string subjectDetail;

    /// <summary>
    /// 入口页（入口资源类型)
    /// </summary>
    public int enter_resource;
    /// <summary>
    /// 入口页（入口资源类型)
    /// </summary>
    public string enter_resource_id;
    /// <summary>
    /// 入口页（入口资源类型)
    /// </summary>
    public string enter_resource_name;
}
