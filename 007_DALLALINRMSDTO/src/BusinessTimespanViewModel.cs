using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Business period. BeginTime and EndTime are strings, so the caller handles parsing and
    /// ordering.
    /// </summary>
    public class BusinessTimespanViewModel
    {
        /// <summary>
        /// 时段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }
        /// <summary>
        /// 时段编号
        /// </summary>
        public string BusinessTimespanSerial { get; set; }
        /// <summary>
        /// 时段名称
        /// </summary>
        public string BusinessTimespanName { get; set; }
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string MnemonicCode { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int StatusCode { get; set; }
    }
}
