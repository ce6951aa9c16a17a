using System;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// This is a template row for member operation printing. When unset, both ids read 0 and
    /// FormatName reads null.
    /// </summary>
    public class MemberOperationFormatDTO
    {
        /// <summary>
        /// 模板ID
        /// </summary>
        public Int32 PrintFormatMasterId { get; set; }
        /// <summary>
        /// 模板名称
        /// </summary>
        public String FormatName { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public Int32 BillTypeNo { get; set; }
    }
}
