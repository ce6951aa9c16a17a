using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Bound delivery address of a customer. All fields are free text with no format enforced here.
    /// </summary>
    [Serializable]
    public class CustomerAddressViewModel
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
