namespace Model
{
    public class LocalApp
    {
        public string appName { get; set; }

        /// <summary> 包名 </summary>
        public string packageName { get; set; }

        /// <summary> 更新时间 </summary>
        public long lastUpdateTime { get; set; }

        /// <summary> 版本 </summary>
        public string version { get; set; }

        public byte[] iconByte { get; set; }

        public bool isSysApp { get; set; }
    }
}
