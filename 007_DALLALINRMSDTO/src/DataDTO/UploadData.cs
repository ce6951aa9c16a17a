namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// One batch of JSON rows to upload, with its processing time in milliseconds.
    /// </summary>
    public class UploadData
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 上传的数据（JSON集合）
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 处理消耗时间统计，单位毫秒
        /// </summary>
        public int TimeConsuming { get; set; }
    }
}
