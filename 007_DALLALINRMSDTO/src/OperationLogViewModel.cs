using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// The before and after values are stored as text so any field change can be logged.
    /// </summary>
    public class OperationLogViewModel
    {
        /// <summary>
        /// 操作描述
        /// </summary>
        public string OperationDetail { get; set; }

        /// <summary>
        /// 用户角色
        /// </summary>
        public string UserRoleName { get; set; }

        /// <summary>
        /// 操作员电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 修改之前的值
        /// </summary>
        public string ChangedBeforeValue { get; set; }

        /// <summary>
        /// 修改之后的值
        /// </summary>
        public string ChangedAfterValue { get; set; }
    }
}
