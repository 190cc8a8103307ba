// Enums and constants of the OLD program (global namespace).

// What HttpInterfaceDataManager's state machine asks HttpInterface to do next.
public enum EPGStatus
{
    Waiting, GetCMSConfig, Catagory, UserLogin, ClientHeartBeat, VideoPlayHeartBeat, UserModifyPwd, UserSetInfo,
    GetProductByFilmId, OrderSync, GetOrderList, GetContentRelateProduct, PlayAuthenticate, GetVerifyCode, ResetPassword,
    GetAppUpdateinfo, UserLoginLogoutInfoUp, GetGatagoryContents, GetContentsDetail, GetDramaSeries, GetCmsFirstPage,
    GetClientvideoHistory, GetCategoryTopList, GetClientCollection, DeleteHistory, SetClientCollection, SetClientLikes,
    GetSearchVideoList, UserRegister, BiVideoRatings, PlayContinuation
}

// VSPInterface's state machine.
public enum VSPStatus
{
    Waiting, DoNothing, Login, GetLoginPara, LoginAuthenticate, PlayAuthenticate, LiveAuthenticate, GetVerifyCode,
    MembershipRegiser, ModifyPassword, LoginOut
}

// Page types of the BI page report (BiReportInterface.ReportPageInfo).
public enum PageTypeEnum { FirstPage = 1, List = 2, Special = 4, Other = 6, Search = 7, TopList = 8, Collection = 9, Detail = 21, Play = 22 }

public enum LoginState { Login, UserCenter, Registe, FindPwd, LoginFail, LoginSuccess, LoginOut }

// Package a content needs; the values are the server's productType codes (1/3 play coupons, 2/4 VIP).
public enum EnumProductPackage { None = 0, PlayCoupon = 1, VIPMonth = 2, PlayCouponAdd = 3, VIPYear = 4 }

// The server's product periodType.
public enum EnumProductPeriod { None = 0, Day = 1, Month = 2, Year = 3 }

public enum NetworkState { MobileNetwork, UnAvailable, NoNetwork, NoWifiSignal, WifiSigalState1, WifiSigalState2, WifiSigalState3, WifiSigalState4 }

// The headset the build is for (SydeviaBuildConfig.device_model; prefabs "Prefabs/Player_" + name).
public enum EquipmentModel { Pico, PicoLauncher, EVDELIA, GVR, GVRSDK }

// Background objects of the 180 play scene.
public enum PlaySceneBG { PlaySceneBG180_Stadium, PlaySceneBG180_Logo }

// The main menu's channels, in the order of its buttons (UIMainMenuDetail.m_menuUIObj).
public enum MenuName { Category00, Category01, Category02, Category03, Category04, Category05, Category06 }

public enum EGyroInputType { RotateRate, RotateRateUniased, UserAcceleration }

public static class Logtag
{
    public const string Lornedor = "Lornedor";
}

public static class PlayerPrefsKeys
{
    public const string SavePwdTime = "SavePwdTime";
}
