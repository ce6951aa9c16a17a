/*
 * Maps one row of dining_order, keyed by order_id, and is the type that DiningOrderHistoryInfo
 * converts into. Nine amount columns live in private backing fields: their getters pass the stored
 * value through the decimal extension tommmmmde and return that result, while their setters store
 * the value untouched. GetEncodeAmount reads those same backing fields by column name and skips
 * tommmmmde, so each of the nine amounts has a property view and a stored view. Every other column
 * is a plain auto-property, and RMS_MAIN_TABLE repeats the table name as a constant.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

using DALLALIN.RMS.Infrastructure;


namespace DALLALIN.RMS.DTO.DataModel{
    /// <summary>
    /// The table name is written here and in RMS_MAIN_TABLE as two separate literals; both must
    /// change together.
    /// </summary>
    [TableMappingAttribute(TableName = "dining_order")]
    [Serializable]
    public class DiningOrderInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "dining_order";

		/// <summary>
		/// This long key matches the type of DiningOrderHistoryInfo.OrderId and
		/// CustomerCallInfo.DiningOrderId.
		/// </summary>
		[TableMappingAttribute(FieldName="order_id", PrimaryKey = true)]
		public long OrderId { get; set; }

		[TableMappingAttribute(FieldName="whole_bill_id")]
		public long WholeBillId { get; set; }

		[TableMappingAttribute(FieldName="serial_number")]
		public string SerialNumber { get; set; }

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
		/// Backing field for NeedPayAmount; it holds exactly what the setter received, a read
		/// through the property returns tommmmmde of it instead, and
		/// GetEncodeAmount("need_pay_amount") returns this field as is.
		/// </summary>
		private decimal _needPayAmount;

		/// <summary>
		/// 宾客消费金额
		/// </summary>
		[TableMappingAttribute(FieldName="need_pay_amount")]
		public decimal NeedPayAmount
		{
			// tommmmmde runs on every get, not once on set, so reading the property twice calls it
			// twice, and writing back a value that was read stores the tommmmmde result in place
			// of the original field value.
			get { return _needPayAmount.tommmmmde(); }
			// The setter does no conversion, so the field ends up holding exactly the value
			// assigned.
			set { _needPayAmount = value; }
		}

		/// <summary>
		/// ConsumptionAmount and the amounts after it repeat the same pattern: tommmmmde on each
		/// get, the assigned value stored as given on set.
		/// </summary>
		private decimal _consumptionAmount;

		/// <summary>
		/// 消费金额
		/// </summary>
		[TableMappingAttribute(FieldName="consumption_amount")]
		public decimal ConsumptionAmount 
		{
			get { return _consumptionAmount.tommmmmde(); }
			set { _consumptionAmount = value; }
		}

		private decimal _preferentialAmount;

		/// <summary>
		/// 优惠折让金额
		/// </summary>
		[TableMappingAttribute(FieldName="preferential_amount")]
		public decimal PreferentialAmount
		{
			get { return _preferentialAmount.tommmmmde(); }
			set { _preferentialAmount = value; }
		}

		private decimal _presentAmount;

		/// <summary>
		/// 赠菜金额
		/// </summary>
		[TableMappingAttribute(FieldName="present_amount")]
		public decimal PresentAmount
		{
			get { return _presentAmount.tommmmmde(); }
			set { _presentAmount = value; }
		}

		private decimal _specialPreferentialAmount;

		/// <summary>
		/// 特价菜金额
		/// </summary>
		[TableMappingAttribute(FieldName="special_preferential_amount")]
		public decimal SpecialPreferentialAmount
		{
			get { return _specialPreferentialAmount.tommmmmde(); }
			set { _specialPreferentialAmount = value; }
		}

		private decimal _memberPreferentialAmount;

		[TableMappingAttribute(FieldName="member_preferential_amount")]
		public decimal MemberPreferentialAmount
		{
			get { return _memberPreferentialAmount.tommmmmde(); }
			set { _memberPreferentialAmount = value; }
		}

		/// <summary>
		/// The dish sale amounts follow the same pattern; a new amount added this way needs a
		/// matching case in GetEncodeAmount before its stored value can be read by column name.
		/// </summary>
		private decimal _dishSaleAmount;

		[TableMappingAttribute(FieldName="dish_sale_amount")]
		public decimal DishSaleAmount
		{
			get { return _dishSaleAmount.tommmmmde(); }
			set { _dishSaleAmount = value; }
		}

		private decimal _discountAmount;

		[TableMappingAttribute(FieldName="discount_amount")]
		public decimal DiscountAmount
		{
			get { return _discountAmount.tommmmmde(); }
			set { _discountAmount = value; }
		}

		/// <summary>
		/// Last of the nine backing-field amounts; each one has a case in GetEncodeAmount below,
		/// and each case label is the column name from its TableMappingAttribute.
		/// </summary>
		private decimal _dishOrgSaleAmount;

		[TableMappingAttribute(FieldName="dish_org_sale_amount")]
		public decimal DishOrgSaleAmount
		{
			get { return _dishOrgSaleAmount.tommmmmde(); }
			set { _dishOrgSaleAmount = value; }
		}

		#region 获取字段的金额，带有加密的金额
		/// <summary>
		/// 获取字段的金额
		/// </summary>
		/// <param name="fname">The fname.</param>
		public decimal GetEncodeAmount(string fname)
        {
            // Matching is by exact, case-sensitive column name, not property name:
            // "need_pay_amount" returns _needPayAmount, but "NeedPayAmount" falls through to the
            // default.
            switch (fname)
            {
                // Each case returns the backing field directly, bypassing the tommmmmde call that
                // the public getter applies.
                case "need_pay_amount":
                    return this._needPayAmount;
                case "consumption_amount":
                    return this._consumptionAmount;
                case "preferential_amount":
                    return this._preferentialAmount;
                case "present_amount":
                    return this._presentAmount;
                case "special_preferential_amount":
                    return this._specialPreferentialAmount;
                case "member_preferential_amount":
                    return this._memberPreferentialAmount;
                case "dish_sale_amount":
                    return this._dishSaleAmount;
                case "discount_amount":
                    return this._discountAmount;
                case "dish_org_sale_amount":
                    return this._dishOrgSaleAmount;
                // Any other name, including real columns such as "service_fee" and a null fname,
                // yields -1; a stored amount of -1 comes back as the same value, so the result
                // alone cannot tell the two apart.
                default:
                    return -1;
            }
        }
		#endregion
        /// <summary>
        /// From here on the amounts, such as ServiceFee and SmallAmount, are plain auto-properties
        /// with no tommmmmde step and no GetEncodeAmount case.
        /// </summary>
        [TableMappingAttribute(FieldName="order_status")]
		public int OrderStatus { get; set; }

		[TableMappingAttribute(FieldName="source_service_fee")]
		public decimal SourceServiceFee { get; set; }

		[TableMappingAttribute(FieldName="service_fee")]
		public decimal ServiceFee { get; set; }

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

		[TableMappingAttribute(FieldName="small_amount")]
		public decimal SmallAmount { get; set; }

		[TableMappingAttribute(FieldName="waiter")]
		public int Waiter { get; set; }

		[TableMappingAttribute(FieldName="begin_time")]
		public DateTime BeginTime { get; set; }

		[TableMappingAttribute(FieldName="end_time")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// 点菜类型：0为正常点菜；1为快餐点餐
		/// </summary>
		[TableMappingAttribute(FieldName="snack_type")]
		public int SnackType { get; set; }

		/// <summary>
		/// SnackType's listed values are 0 and 1, but the property is an int and accepts any value.
		/// </summary>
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
		[TableMappingAttribute(FieldName="is_empty_consumption")]
		public int IsEmptyConsumption { get; set; }

		/// <summary>
		/// 暂时没用，虚拟座位号配置
		/// </summary>
		[TableMappingAttribute(FieldName="virtual_table_serial")]
		public int VirtualTableSerial { get; set; }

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

		/// <summary>
		/// OtherPreferentialAmount and ReturnDishAmount are plain decimals as well, so
		/// GetEncodeAmount returns -1 for their column names.
		/// </summary>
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
		/// ManPeopleNum and LadyPeopleNum are stored independently of PeopleNum; nothing in this
		/// class keeps their sum equal to it.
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
    }
}
