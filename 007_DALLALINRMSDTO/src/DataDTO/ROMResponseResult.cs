namespace DALLALIN.RMS.DTO.DataDTO
{
    using System;
    /// <summary>
    /// 数据响应结果
    /// </summary>
    [Serializable]
    public class ROMResponseResult
    {
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 获得的数据
        /// </summary>
        public object data { get; set; }
        
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public int statecode { get; set; }

    }
}
