/*
 * Holds one task row of the transfer_data_task table, keyed by task_id, for one business date.
 * IsDeleted and IsTransferred record two stages of the task, and ErrorMsg keeps the failure
 * reason. The class computes nothing itself: callers compare the source figures with the
 * transferred ones. For example, SourceOrderNum 120 with TransferredOrderNum 80 leaves 40 orders,
 * and the amount pair is read the same way.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// IsDeleted and IsTransferred are ints rather than bools, so whatever the column holds passes
    /// through unchecked. Keeping them to 0 or 1 is up to the callers.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "transfer_data_task")]
    public class TransferDataTaskInfo : Model
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        [TableMapping(FieldName = "task_id", PrimaryKey = true)]
        public int TaskId { get; set; }
        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 是否已删除数据
        /// </summary>
        [TableMapping(FieldName = "is_deleted")]
        public int IsDeleted { get; set; }
        /// <summary>
        /// 是否已传输数据
        /// </summary>
        [TableMapping(FieldName = "is_transferred")]
        public int IsTransferred { get; set; }
        /// <summary>
        /// 指定日期源数据交易额
        /// </summary>
        [TableMapping(FieldName = "source_amount")]
        public decimal SourceAmount { get; set; }
        /// <summary>
        /// 传输完成额
        /// </summary>
        [TableMapping(FieldName = "transferred_amount")]
        public decimal TransferredAmount { get; set; }
        /// <summary>
        /// 指定日期源数据订单单量
        /// </summary>
        [TableMapping(FieldName = "source_order_num")]
        public int SourceOrderNum { get; set; }
        /// <summary>
        /// 传输完成单量
        /// </summary>
        [TableMapping(FieldName = "transferred_order_num")]
        public int TransferredOrderNum { get; set; }
        /// <summary>
        /// 任务添加时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        [TableMapping(FieldName = "error_msg")]
        public string ErrorMsg { get; set; }
    }
}
