namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// One downloaded payload with its server-side error message and its time in milliseconds.
    /// </summary>
    public class DownloadData
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        public int DataID { get; set; }
        /// <summary>
        /// 下载的数据
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 服务端处理错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 处理消耗时间统计，单位毫秒
        /// </summary>
        public long TimeConsuming { get; set; }
    }
}
