using UnityEngine;

namespace GALBENIX
{
    /// <summary>
    /// \~chinese
    /// EvdeliaApi类：获取Hvr插件中定义的句柄集合；Hvr插件直接处理的事件旗标定义；Hvr插件直接处理的参数配置。
    /// </summary>
    public class EvdeliaApi
    {
        #region 定义的事件常量

        /// <summary>
        /// \~chinese
        /// 头显模块的事件基础常量定义的起始位置。
        /// </summary>
        public const int HelmetEventBase = 16777216;

        /// <summary>
        /// \~chinese
        /// 手柄模块的事件基础常量定义的起始位置。
        /// </summary>
        public const int ControllerEventBase = 33554432;

        /// <summary>
        /// \~chinese
        /// 手势模块的事件基础常量定义的起始位置。
        /// </summary>
        public const int GestureEventBase = 50331648;

        /// <summary>
        /// \~chinese
        /// 眼球Raycast点击模块的事件基础常量定义的起始位置。
        /// </summary>
        public const int GazeEventBase = 67108864;

        #endregion

        /// <summary>
        /// \~chinese
        /// 与JAVA层传值相关的最大长度定义。
        /// </summary>
        public const int FilePathLengthMax = 256;      //!< 标意需要传入或者传出的文件路径最大长度

        /// <summary>
        /// \~chinese
        /// 与JAVA层传值相关的最大长度定义。
        /// </summary>
        public const int PackageNameLengthMax = 256;  //!< 标意需要传入或者传出的包名最大长度

        /// <summary>
        /// \~chinese
        /// 获取Hvr插件SDK的版本信息。
        /// </summary>
        /// <returns>string类型的Hvr插件SDK的版本信息</returns>
        public static string GetEvdeliaSdkVersion()
        {
            return EVDELIAPluginCore.GetEvdeliaSdkVersion();
        }

        /// <summary>
        /// \~chinese
        /// 获取IHelmetHandle接口类指针实例。
        /// </summary>
        /// <returns>IHelmetHandle唯一实例对象 </returns>
        public static IHelmetHandle GetHelmetHandle()
        {
            return EVDELIAPluginCore.GetHelmetHandle();
        }

        /// <summary>
        /// \~chinese
        /// 获取IControllerHandle接口类指针实例。
        /// </summary>
        /// <returns>IControllerHandle理唯一实例对象 </returns>
        public static IControllerHandle GetControllerHandle()
        {
            return EVDELIAPluginCore.GetControllerHandle();
        }

        /// <summary>
        /// \~chinese
        /// 获取IGazingHandle接口类指针实例。
        /// </summary>
        /// <returns>IGazingHandle理唯一实例对象 </returns>
        public static IGazingHandle GetGazingHandle()
        {
            return EVDELIAPluginCore.GetGazingHandle();
        }
        /// <summary>
        /// \~chinese
        /// 获取IRenderHandle接口类指针实例。
        /// </summary>
        /// <returns>IRenderHandle唯一实例对象 </returns>
        public static IRenderHandle GetRenderHandle()
        {
            return EVDELIAPluginCore.GetRenderHandle();
        }

        /// <summary>
        /// \~chinese 跳转到应用市场详情页。
        /// </summary>
        /// <param name="packageName"> 指定应用如微信的包名，不指定则为当前应用的应用详情。</param>
        /// <param name="enable"> true:在跳转详情页开启详情页自动滚动。</param>
        /// <returns>C#返回跳转操作成功与否</returns>
        public static int JumpToAppMarketDetail(string packageName, bool enable)
        {
            return EVDELIAPluginCore.JumpToAppMarketDetail(packageName, enable);
        }
       
        /// <summary>
        /// \~chinese 设置（初始化）使用SVS立体显示方式（使用 PB1-21 品牌设备时要开启这个选项）。
        /// </summary>
        /// <param name="enable"> true:开启初始化SVS效果。</param>
        /// <returns>C#返回设置操作成功与否</returns>
        public static int EnableSvsEffect(bool enable)
        {
            return EVDELIAPluginCore.EnableSvsEffect(enable);
        }
    }
}
