namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 电子秤设置
    /// </summary>
    public class SteelyardParam
    {
        /// <summary>
        /// 电子秤品牌型号
        /// </summary>
        public SteelyardBrandEnum Name { get; set; }

        /// <summary>
        /// 串口号
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int Baud { get; set; }

        /// <summary>
        /// 查询频率（毫秒）
        /// </summary>
        public int Rate { get; set; }
    }
}
