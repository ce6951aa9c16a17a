namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// Generic reply from the takeout platform. The lowercase names are the JSON keys, so renaming
    /// them changes how replies are read and written.
    /// </summary>
    public class ApiResult
    {
        /// <summary>
        /// 1=成功，其他值=失败
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public object data { get; set; }

        /// <summary>
        /// 结果说明
        /// </summary>
        public string msg { get; set; }

    }   
}
