using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

namespace PriteTo.StanderMobile.Data
{
    public class Datastruct
    {
    }


    /// <summary>
    /// 配置文件
    /// </summary>
    public class  Settings{

        /// <summary>
        /// HUD调节，远中近三个点的判定范围
        /// </summary>
        public const float GazeCap = 0.8f;
    }

    /// <summary>
    /// 传入参数集合
    /// </summary>
    public class InitPrameters
    { 
        /// <summary>
        /// 主界面
        /// </summary>
        public const string MainUserInterface = "MainUI1";


        /// <summary>
        /// 180度影院场景
        /// </summary>
        public const string Threater180 = "Threater180";

        /// <summary>
        /// 360度影院场景
        /// </summary>
        public const string Threater360 = "Threater360";

        /// <summary>
        /// 普通影院
        /// </summary>
        public const string ThreaterNormal = "ThreaterNormal";

        /// <summary>
        /// 360图片场景
        /// </summary>
        public const string Image360 = "ThreaterImage";

        /// <summary>
        /// 多人房间
        /// </summary>
        public const string Multiplayer = "ThreaterMultiplayer";
    }

    /// <summary>
    /// VR_SDK选择
    /// </summary>
    public class VR_SDK_Type
    {
        /// <summary>
        /// 普通非打VR模式下 VR_SDK 类型
        /// </summary>
        public const string NORMAL = "Normal";
        /// <summary>
        /// 基于Google VR类型下 VR_SDK 类型
        /// </summary>
        public const string GVR = "GVR";
    }

    public class VideoType
    {
        /// <summary>
        /// 上下180 视频
        /// </summary>
        public const string TB180 = "TB180";

        /// <summary>
        /// 左右180 视频
        /// </summary>
        public const string LR180 = "LR180";

        /// <summary>
        /// 平面180 视频
        /// </summary>
        public const string Normal180 = "Normal180";

        /// <summary>
        /// 左右360 视频
        /// </summary>
        public const string LR360 = "LR360";

        /// <summary>
        /// 上下360 视频
        /// </summary>
        public const string TB360 = "TB360";

        /// <summary>
        /// 平面360 视频
        /// </summary>
        public const string Normal360 = "Normal360";

        /// <summary>
        /// 左右巨幕视频
        /// </summary>
        public const string LRImax = "LRImax";

        /// <summary>
        /// 上下巨幕视频
        /// </summary>
        public const string TBImax = "TBImax";

        /// <summary>
        /// 平面巨幕视频
        /// </summary>
        public const string NormalImax = "NormalImax";
    }
    

    /// <summary>
    /// 对配置文件json数据对象的映射
    /// </summary>
    public class Config
    {
        /// <summary>
        /// SDK类型切换
        /// </summary>
        public string VR_SDK;
        /// <summary>
        /// 终端的就绪状态 ready msg 
        /// </summary>
        public string Status;
        /// <summary>
        /// 双目VR模式传输的数据
        /// </summary>
        public bool VRMode;
        /// <summary>
        /// cp码
        /// </summary>
        public string CPID;

        /// <summary>
        /// 游戏ID
        /// </summary>
        public string GameID;

        /// <summary>
        /// 房间地址
        /// </summary>
        public string RoomServerAddress; 

        /// <summary>
        /// 服务端端口
        /// </summary>
        public int RoomServerPort; 

        /// <summary>
        /// 房间连接端口端口端口
        /// </summary>
        public int ReceivePort;

    }

    public class AndriodInfo
    {
        public VideoInfo videoInfo;
        public UserInfo userInfo;
    }
    public class VideoInfo
    { 
        public int type;
        public bool VRMode;
        public EPGContentsDetailsDataAndriodCall dataBean;
    }
    public class UserInfo
    {
        public string serverAddres;
        public string serverPort;
        public string token;
        public string videoRoot;
        public string dispatchAddress;
        public string userId;

    
        public  string filmId;

        public  string mac;
    }
    /// <summary>
    /// VideoPlayer播放控制器id
    /// </summary>
    public class PlayerType
    {

        public const string AvPro = "AvPro";
    
    }

    /// <summary>
    /// 预制Button 命名常量
    /// </summary>
    public class ButtonName
    {
        /// <summary>
        /// 标准播放内置播放控制条中的播放按钮
        /// </summary>
        public const string ControlBar_PlayButton = "PlayBtn";
        /// <summary>
        /// 标准播放内置播放控制条中的暂停按钮
        /// </summary>
        public const string ControlBar_PauseButton = "PauseBtn";
        /// <summary>
        /// 标准播放控制条中为 进入VR模式的按钮
        /// </summary>
        public const string ControlBar_VRModeButton = "VRMode";
        /// <summary>
        /// 标准播放控制条中为 退出VR模式的按钮
        /// </summary>
        public const string ControlBar_2DModeButton = "2DMode";

        /// <summary>
        /// 标准播放控制条中为 退回到Andriod界面的按钮
        /// </summary>
        public const string ControlBar_BackToAndrioid = "BackToAndriodBtn";
        /// <summary>
        /// 标准播放控制条中为 回到主场景或EPG场景的按钮
        /// </summary>
        public const string ControlBar_BackToMain = "BackToMainBtn";

        /// <summary>
        /// 标准播放控制条中为 播放设置选项
        /// </summary>
        public const string ControlBar_SettingButton = "SettingBtn";

        /// <summary>
        /// 标准播放控制条中为锁定屏幕按钮
        /// </summary>
        public const string ControlBar_LockScreenButton = "LockScreenBtn";

        /// <summary>
        /// 标准播放控制条中为解除锁定屏幕按钮
        /// </summary>
        public const string ControlBar_UnlockScreenButton = "UnlockScreenBtn";

        /// <summary>
        ///  标准播放控制条中关闭灯的按钮
        /// </summary>

        public const string ControlBar_CloseLightButton = "CloseLight";

        /// <summary>
        /// 标准播放控制条中打开灯的按钮
        /// </summary>
        public const string ControlBar_OpenLightButton = "OpenLight";


        /// <summary>
        /// 匹配大厅上 建立房间按钮
        /// </summary>
        public const string MatchMaker_CreateRoom = "CreateRoom";
        /// <summary>
        /// 匹配大厅上 加入房间按钮
        /// </summary>
        public const string MatchMaker_JoinRoom = "JoinRoom";
    }
    //房间建立
    public class ConnectResponse
    {
        public string msg;
        public string code;
        public RoomUserInfo data;
    }
    public class RoomUserInfo
    {
        public string sessionid;
        public string userId;
        public string userName;
        public string userNick;
        public string ip;
        public int port;

    }
    //房间状态
    public class RoomListResponse
    {
        public string msg;
        public string code;
        public List<RoomItem> data;
    }
    public class RoomItem
    {
        public string roomid { get; set; }
        public string roomname { get; set; }
        public int maxNumbers { get; set; }
        public int currentNumbers { get; set; }
        public int status { get; set; }
        public System.Object custom { get; set; }
    }
    //EPG 召唤VR端接口
    public class EPGIDMatch
    {
        /// <summary>
        /// 视频
        /// </summary>
        public const int Video = 4;
    }


}
