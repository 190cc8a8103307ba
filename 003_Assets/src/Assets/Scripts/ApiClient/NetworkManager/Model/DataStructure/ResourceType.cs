namespace Model
{
    public class ResourceType
    {
        /// <summary>
        /// 首页推荐页
        /// </summary>
        public const int RcmdPage = 1;
        
        /// <summary>
        /// 通用列表页
        /// </summary>
        public const int CommPage = 2;

        /// <summary>
        /// 游戏虚拟列表页
        /// </summary>
        public const int GamePage = 3;
        
        public const int Block = 7;
        
        /// <summary>
        /// 轮播区域
        /// </summary>
        public const int RollBanner = 8;
        
        public const int Common = 9;

        public const int Link = 10;
        
        /// <summary>
        /// 视频
        /// </summary>
        public const int Video = 11;

        public const int Live = 12;

        public const int Game = 13;
        
        public const int App = 14;

        /// <summary>
        /// 横版专题类型
        /// </summary>
        public const int Topic = 15;

        /// <summary>
        /// 竖版专题类型
        /// </summary>
        public const int TopicVertical = 16;
    }
}
