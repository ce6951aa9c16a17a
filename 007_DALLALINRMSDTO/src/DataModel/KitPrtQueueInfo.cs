using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 后厨打印队列
    /// </summary>
    [Serializable]
	[TableMapping(TableName="kit_prt_queue")]
	public class KitPrtQueueInfo : Model
	{
        /// <summary>
        /// 后厨打印队列编号
        /// </summary>		
        [TableMapping(FieldName = "kit_prt_queue_id", PrimaryKey = true)]
        public int KitPrtQueueId
		{ get; set; }

        /// <summary>
        /// 后厨打印类型
        /// </summary>     
        [TableMapping(FieldName="kit_type")]
		public int KitType
		{ get; set; }

        /// <summary>
        /// 后厨打印小票类型
        /// </summary>     
        [TableMapping(FieldName="bill_type")]
		public int BillType
		{ get; set; }

        /// <summary>
        /// 打印机编号
        /// </summary>     
        [TableMapping(FieldName="printer_id")]
		public long PrinterId
		{ get; set; }

        /// <summary>
        /// 所在区域打印机的备份打印机编号
        /// </summary>     
        [TableMapping(FieldName="back_printer_id")]
		public long BackPrinterId
		{ get; set; }

        /// <summary>
        /// 打印顺序
        /// </summary>     
        [TableMapping(FieldName="priority")]
		public int Priority
		{ get; set; }

        /// <summary>
        /// 打印状态
        /// </summary>     
        [TableMapping(FieldName="print_status")]
		public int PrintStatus
		{ get; set; }

        /// <summary>
        /// 打印失败次数
        /// </summary>     
        [TableMapping(FieldName="fail_count")]
		public int FailCount
		{ get; set; }

        /// <summary>
        /// 打印失败原因
        /// </summary>     
        [TableMapping(FieldName="fail_reason")]
		public string FailReason
		{ get; set; }

        /// <summary>
        /// 打印小票编号[账单编号|下单批次]
        /// </summary>     
        [TableMapping(FieldName="serial_no")]
		public string SerialNo
		{ get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>     
        [TableMapping(FieldName="order_time")]
		public DateTime OrderTime
		{ get; set; }

        /// <summary>
        /// 小票菜品总数:加菜打印使用，打印小票后等于 0
        /// </summary>     
        [TableMapping(FieldName="bill_dish_count")]
		public decimal BillDishCount
		{ get; set; }

        /// <summary>
        /// 菜品总数单位
        /// </summary>     
        [TableMapping(FieldName="bill_dish_unit")]
		public int BillDishUnit
		{ get; set; }

        /// <summary>
        /// 菜品名称(最多15个)
        /// </summary>     
        [TableMapping(FieldName="bill_dish_names")]
		public string BillDishNames
		{ get; set; }

        /// <summary>
        /// 终端机编号
        /// </summary>     
        [TableMapping(FieldName="terminal_id")]
		public int TerminalId
		{ get; set; }

        /// <summary>
        /// 队列删除状态
        /// </summary>     
        [TableMapping(FieldName="queue_del_status")]
		public int QueueDelStatus
		{ get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>     
        [TableMapping(FieldName="print_time")]
		public DateTime PrintTime
		{ get; set; }

        /// <summary>
        /// 真实打印机编号(打印失败由后厨打印机转向收银机打印)
        /// </summary>     
        [TableMapping(FieldName="real_printer_id")]
		public long RealPrinterId
		{ get; set; }

        /// <summary>
        /// 是否重印：0 否，1 是
        /// </summary>     
        [TableMapping(FieldName="is_reprint")]
		public int IsReprint
		{ get; set; }

        /// <summary>
        /// 是否第二份订单：用于自动打印2份订单单
        /// </summary>     
        [TableMapping(FieldName="is_auto_reprint")]
		public int IsAutoReprint
		{ get; set; }

        /// <summary>
        /// 提交打印订单再次打印：最多两单
        /// </summary>     
        [TableMapping(FieldName="is_print_again")]
		public int IsPrintAgain
		{ get; set; }

        /// <summary>
        /// 是否备份订单：0 否，1 是
        /// </summary>     
        [TableMapping(FieldName="is_back_print")]
		public int IsBackPrint
		{ get; set; }

        /// <summary>
        /// 后厨出单编号：沽清用
        /// </summary>     
        [TableMapping(FieldName="kit_offer_id")]
		public long KitOfferId
		{ get; set; }

        /// <summary>
        /// 账单桌台名称
        /// </summary>     
        [TableMapping(FieldName="dining_table_name")]
		public string DiningTableName
		{ get; set; }

        /// <summary>
        /// 打印内容
        /// </summary>     
        [TableMapping(FieldName="print_content")]
		public string PrintContent
		{ get; set; }

        /// <summary>
        /// 创建人
        /// </summary>     
        [TableMapping(FieldName="created_by")]
		public int CreatedBy
		{ get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>     
        [TableMapping(FieldName="created_on")]
		public DateTime CreatedOn
		{ get; set; }

        /// <summary>
        /// 打印份数顺序(针对POS)
        /// </summary>     
        [TableMapping(FieldName="prt_sort")]
		public int PrtSort
		{ get; set; }

        /// <summary>
        /// 状态代码
        /// </summary>     
        [TableMapping(FieldName="status_code")]
		public int StatusCode
		{ get; set; }

    }
}
