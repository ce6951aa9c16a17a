using System;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 客户来电信息视图类
    /// </summary>
    public class CustomerCallViewModel
    {
        /// <summary>
        /// 客户来电信息
        /// </summary>
        public CustomerCallInfo Customer { get; set; }
        
        /// <summary>
        /// 用户名
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// 用户地址
        /// </summary>
        public String Address { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Remark { get; set; }
    }
}
