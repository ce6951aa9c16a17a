/*
 * Maps one row of dining_order_history, keyed by order_id, and declares the same properties, with
 * the same names and types, as DiningOrderInfo. Unlike that class, every amount here is a plain
 * auto-property, so reads return exactly what was set, with no tommmmmde step and no backing
 * fields for a GetEncodeAmount lookup. An implicit operator turns an instance into a
 * DiningOrderInfo by passing it to BusinessLogicCommon.ObjectCopyUtil.CopyFrom, and the
 * DiningOrderInfo property simply returns this through that operator. The constructor starts
 * OrderProperty at 1 rather than 0.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

using DALLALIN.RMS.Infrastructure.Util;


namespace DALLALIN.RMS.DTO.DataModel{
    /// <summary>
    /// There is no RMS_MAIN_TABLE constant in this class, so this attribute is the one place the
    /// table name appears.
    /// </summary>
    [TableMappingAttribute(TableName = "dining_order_history")]
    [Serializable]
    public class DiningOrderHistoryInfo : Model
    {
		/// <summary>
		/// Same column name and long type as DiningOrderInfo.OrderId; the conversion below relies
		/// on a generic copy between the two types instead of assigning properties one at a time.
		/// </summary>
		[TableMappingAttribute(FieldName="order_id", PrimaryKey = true)]
		public long OrderId { get; set; }

		[TableMappingAttribute(FieldName="whole_bill_id")]
		public long WholeBillId { get; set; }

		[TableMappingAttribute(FieldName="serial_number")]
		public string SerialNumber { get; set; }

		/// <summary>
		/// IsMain is an int, not a bool, so the class accepts any value the caller or the row
		/// supplies.
		/// </summary>
		[TableMappingAttribute(FieldName="is_main")]
		public int IsMain { get; set; }

		[TableMappingAttribute(FieldName="dining_table_id")]
		public int DiningTableId { get; set; }

		[TableMappingAttribute(FieldName="table_card_no")]
		public string TableCardNo { get; set; }

		[TableMappingAttribute(FieldName="consumption_id")]
		public long ConsumptionId { get; set; }

		[TableMappingAttribute(FieldName="dining_remark")]
		public string DiningRemark { get; set; }

		[TableMappingAttribute(FieldName="people_num")]
		public int PeopleNum { get; set; }

		[TableMappingAttribute(FieldName="bill_date")]
		public DateTime BillDate { get; set; }

		[TableMappingAttribute(FieldName="group_serial")]
		public int GroupSerial { get; set; }

		/// <summary>
		/// A plain decimal here; the DiningOrderInfo property of the same name passes its stored
		/// value through tommmmmde on each read, so after conversion the same amount is read
		/// through a different getter.
		/// </summary>
		[TableMappingAttribute(FieldName="dish_sale_amount")]
		public decimal DishSaleAmount { get; set; }

		[TableMappingAttribute(FieldName="dish_org_sale_amount")]
		public decimal DishOrgSaleAmount { get; set; }

		[TableMappingAttribute(FieldName="order_status")]
		public int OrderStatus { get; set; }

		[TableMappingAttribute(FieldName="source_service_fee")]
		public decimal SourceServiceFee { get; set; }

		[TableMappingAttribute(FieldName="service_fee")]
		public decimal ServiceFee { get; set; }

		/// <summary>
		/// SourceFillMinimumCharge and FillMinimumCharge, like SourceServiceFee and ServiceFee
		/// above, are separate columns; nothing in this class derives one from its source
		/// counterpart.
		/// </summary>
		[TableMappingAttribute(FieldName="source_fill_minimum_charge")]
		public decimal SourceFillMinimumCharge { get; set; }

		[TableMappingAttribute(FieldName="fill_minimum_charge")]
		public decimal FillMinimumCharge { get; set; }

		[TableMappingAttribute(FieldName="repayment_count")]
		public int RepaymentCount { get; set; }

		/// <summary>
		/// 会员信息
		/// </summary>
		[TableMappingAttribute(FieldName="member_id")]
		public int MemberId { get; set; }

		[TableMappingAttribute(FieldName="member_card_id")]
		public int MemberCardId { get; set; }

		[TableMappingAttribute(FieldName="used_member_discount")]
		public int UsedMemberDiscount { get; set; }

		/// <summary>
		/// SmallAmount and the amounts that follow are stored exactly as assigned; there is no
		/// rounding or range check in this class.
		/// </summary>
		[TableMappingAttribute(FieldName="small_amount")]
		public decimal SmallAmount { get; set; }

		[TableMappingAttribute(FieldName="waiter")]
		public int Waiter { get; set; }

		[TableMappingAttribute(FieldName="begin_time")]
		public DateTime BeginTime { get; set; }

		[TableMappingAttribute(FieldName="end_time")]
		public DateTime EndTime { get; set; }

		[TableMappingAttribute(FieldName="need_pay_amount")]
		public decimal NeedPayAmount { get; set; }

		/// <summary>
		/// 点菜类型：0为正常点菜；1为快餐点餐
		/// </summary>
		[TableMappingAttribute(FieldName="snack_type")]
		public int SnackType { get; set; }

		[TableMappingAttribute(FieldName="order_source")]
		public int OrderSource { get; set; }

		/// <summary>
		/// 预结单打印次数
		/// </summary>
		[TableMappingAttribute(FieldName="readypay_print_count")]
		public int ReadypayPrintCount { get; set; }

		[TableMappingAttribute(FieldName="order_dish_count")]
		public int OrderDishCount { get; set; }

		/// <summary>
		/// 本单最低消费
		/// </summary>
		[TableMappingAttribute(FieldName="minimum_charge")]
		public decimal MinimumCharge { get; set; }

		/// <summary>
		/// 手工抹零
		/// </summary>
		[TableMappingAttribute(FieldName="manual_cut_money")]
		public decimal ManualCutMoney { get; set; }

		/// <summary>
		/// 状态:（0删除）
		/// </summary>
		[TableMappingAttribute(FieldName="status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 创建人
		/// </summary>
		[TableMappingAttribute(FieldName="created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMappingAttribute(FieldName="created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 单子类型（正单、子单）
		/// </summary>
		[TableMappingAttribute(FieldName="order_property")]
		public int OrderProperty { get; set; }
        /// <summary>
        /// 业态时间段Id(NotUse)
        /// </summary>
		[TableMappingAttribute(FieldName="business_timespan_id")]
		public int BusinessTimespanId { get; set; }
        /// <summary>
        /// 终端Id
        /// </summary>
		[TableMappingAttribute(FieldName="terminal_id")]
		public int TerminalId { get; set; }

		/// <summary>
		/// 生成该账单的业务日期
		/// </summary>
		[TableMappingAttribute(FieldName="business_date")]
		public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 是否为空消费
        /// </summary>
        [TableMappingAttribute(FieldName = "is_empty_consumption")]
		public int IsEmptyConsumption { get; set; }
        /// <summary>
        /// 暂时没用，虚拟座位号配置
        /// </summary>
        [TableMappingAttribute(FieldName = "virtual_table_serial")]
        public int VirtualTableSerial { get; set; }

		/// <summary>
		/// 消费金额
		/// </summary>
		[TableMappingAttribute(FieldName="consumption_amount")]
		public decimal ConsumptionAmount { get; set; }

		/// <summary>
		/// DiscountAmount holds an amount; Discount further down is a separate decimal column for
		/// the whole-order discount, and neither is computed from the other here.
		/// </summary>
		[TableMappingAttribute(FieldName="discount_amount")]
		public decimal DiscountAmount { get; set; }

		/// <summary>
		/// 赠菜金额
		/// </summary>
		[TableMappingAttribute(FieldName="present_amount")]
		public decimal PresentAmount { get; set; }

		/// <summary>
		/// 特价菜金额
		/// </summary>
		[TableMappingAttribute(FieldName="special_preferential_amount")]
		public decimal SpecialPreferentialAmount { get; set; }

		[TableMappingAttribute(FieldName="member_preferential_amount")]
		public decimal MemberPreferentialAmount { get; set; }

		/// <summary>
		/// 优惠折让金额
		/// </summary>
		[TableMappingAttribute(FieldName="preferential_amount")]
		public decimal PreferentialAmount { get; set; }

		/// <summary>
		/// 整单折扣
		/// </summary>
		[TableMappingAttribute(FieldName="discount")]
		public decimal Discount { get; set; }

		/// <summary>
		/// 订单同步状态
		/// </summary>
		[TableMappingAttribute(FieldName="sync_status")]
		public int SyncStatus { get; set; }

		[TableMappingAttribute(FieldName="other_preferential_amount")]
		public decimal OtherPreferentialAmount { get; set; }

		/// <summary>
		/// 总退菜金额
		/// </summary>
		[TableMappingAttribute(FieldName="return_dish_amount")]
		public decimal ReturnDishAmount { get; set; }

		[TableMappingAttribute(FieldName="online_fans_id")]
		public int OnlineFansId { get; set; }

		/// <summary>
		/// 使用的优惠方案Id
		/// </summary>
		[TableMappingAttribute(FieldName="discount_scheme_id")]
		public int DiscountSchemeId { get; set; }

		/// <summary>
		/// 外部订单号
		/// </summary>
		[TableMappingAttribute(FieldName="book_order_id")]
		public int BookOrderId { get; set; }

		/// <summary>
		/// 满减金额（全场折扣）
		/// </summary>
		[TableMappingAttribute(FieldName="full_cut_amount")]
		public decimal FullCutAmount { get; set; }

		[TableMappingAttribute(FieldName="full_cut_activity_id")]
		public int FullCutActivityId { get; set; }

		/// <summary>
		/// ManPeopleNum and LadyPeopleNum are independent of PeopleNum; nothing here keeps their
		/// sum equal to it.
		/// </summary>
		[TableMappingAttribute(FieldName="man_people_num")]
		public int ManPeopleNum { get; set; }

		[TableMappingAttribute(FieldName="lady_people_num")]
		public int LadyPeopleNum { get; set; }

		/// <summary>
		/// 三方平台订单号
		/// </summary>
		[TableMappingAttribute(FieldName = "third_order_id")]
		public string ThirdOrderId { get; set; }

		/// <summary>
		/// 快餐订单取餐号
		/// </summary>
		[TableMappingAttribute(FieldName = "snack_take_number")]
		public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 账单信息
        /// </summary>
        public DiningOrderInfo DiningOrderInfo => this;

        /// <summary>
        /// Being implicit, this runs wherever a DiningOrderHistoryInfo is used as a
        /// DiningOrderInfo, including the DiningOrderInfo property above, so every read of that
        /// property makes a fresh call to CopyFrom.
        /// </summary>
        public static implicit operator DiningOrderInfo(DiningOrderHistoryInfo info)
        {
            // A null instance converts to null without reaching CopyFrom.
            if (null == info)
            {
                return null;
            }

            // Whatever CopyFrom returns for the non-null history instance is the result of the
            // conversion; this operator sets no fields of its own.
            return BusinessLogicCommon.ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(info);
        }

        /// <summary>
        /// Sets OrderProperty to 1 so a newly built history row does not keep the int default of 0;
        /// DiningOrderInfo has no constructor, so a new instance of that class starts at 0.
        /// </summary>
        public DiningOrderHistoryInfo()
        {
            OrderProperty = 1;
        }
	}
}
