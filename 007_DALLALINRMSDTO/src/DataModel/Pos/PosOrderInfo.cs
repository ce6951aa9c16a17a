using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_order表的实体类：消费订单（列与OrderData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_order")]
    public class PosOrderInfo : Model
    {
        /// <summary>
        /// 营业Id
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        [TableMapping(FieldName = "shop_code")]
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TableMapping(FieldName = "shop_name")]
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 长单Id
        /// </summary>
        [TableMapping(FieldName = "whole_bill_id")]
        public long WholeBillId { get; set; }

        /// <summary>
        /// 长单号
        /// </summary>
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 消费Id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 零食牌叫号
        /// </summary>
        [TableMapping(FieldName = "snack_take_number")]
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 该单是否清台（1清 0 未空）
        /// </summary>
        [TableMapping(FieldName = "is_clear_table")]
        public int IsClearTable { get; set; }

        /// <summary>
        /// 是否团台主单（1 主 0 子）
        /// </summary>
        [TableMapping(FieldName = "is_group_main")]
        public int IsGroupMain { get; set; }

        /// <summary>
        /// 团台序号
        /// </summary>
        [TableMapping(FieldName = "group_serial")]
        public int GroupSerial { get; set; }

        /// <summary>
        /// 台位中的宴会人数
        /// </summary>
        [TableMapping(FieldName = "table_banquet_num")]
        public int TableBanquetNum { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        [TableMapping(FieldName = "table_id")]
        public long TableId { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        [TableMapping(FieldName = "table_name")]
        public string TableName { get; set; }

        /// <summary>
        /// 是否零食牌
        /// </summary>
        [TableMapping(FieldName = "is_snack_brand")]
        public int IsSnackBrand { get; set; }

        /// <summary>
        /// 零食牌号
        /// </summary>
        [TableMapping(FieldName = "snack_brand")]
        public string SnackBrand { get; set; }

        /// <summary>
        /// 块Id
        /// </summary>
        [TableMapping(FieldName = "floor_id")]
        public long FloorId { get; set; }

        /// <summary>
        /// 块名称
        /// </summary>
        [TableMapping(FieldName = "floor_name")]
        public string FloorName { get; set; }

        /// <summary>
        /// 台卡号
        /// </summary>
        [TableMapping(FieldName = "table_card_no")]
        public string TableCardNo { get; set; }

        /// <summary>
        /// 桌台序号
        /// </summary>
        [TableMapping(FieldName = "virtual_table_serial")]
        public int VirtualTableSerial { get; set; }

        /// <summary>
        /// 展示桌台名称：优先级：根据长单需求更改为 2 虚拟台位名称(宴会名称) -1 桌台别名(虚拟台位序列号）-3 可用语序设置的虚拟台位名称  -4 语序桌台名称 -5 默认虚拟台位名称
        /// </summary>
        [TableMapping(FieldName = "display_table_name")]
        public string DisplayTableName { get; set; }

        /// <summary>
        /// 台位备注
        /// </summary>
        [TableMapping(FieldName = "table_remark")]
        public string TableRemark { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "order_remark")]
        public string OrderRemark { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        [TableMapping(FieldName = "people_num")]
        public int PeopleNum { get; set; }

        /// <summary>
        /// 账单日期
        /// </summary>
        [TableMapping(FieldName = "bill_date")]
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 挂账员工Id
        /// </summary>
        [TableMapping(FieldName = "checkout_staff_id")]
        public long CheckoutStaffId { get; set; }

        /// <summary>
        /// 挂账员工名称
        /// </summary>
        [TableMapping(FieldName = "checkout_staff_name")]
        public string CheckoutStaffName { get; set; }

        /// <summary>
        /// 上次挂账员工Id
        /// </summary>
        [TableMapping(FieldName = "last_checkout_staff_id")]
        public long LastCheckoutStaffId { get; set; }

        /// <summary>
        /// 上次挂账员工名称
        /// </summary>
        [TableMapping(FieldName = "last_checkout_staff_name")]
        public string LastCheckoutStaffName { get; set; }

        /// <summary>
        /// 点单员Id
        /// </summary>
        [TableMapping(FieldName = "waiter_id")]
        public long WaiterId { get; set; }

        /// <summary>
        /// 点单员名称
        /// </summary>
        [TableMapping(FieldName = "waiter_name")]
        public string WaiterName { get; set; }

        /// <summary>
        /// 营业时段Id
        /// </summary>
        [TableMapping(FieldName = "business_timespan_id")]
        public long BusinessTimespanId { get; set; }

        /// <summary>
        /// 营业时段名称
        /// </summary>
        [TableMapping(FieldName = "business_timespan_name")]
        public string BusinessTimespanName { get; set; }

        /// <summary>
        /// 是否计时(1-是 0-否)
        /// </summary>
        [TableMapping(FieldName = "has_timer_charge")]
        public int HasTimerCharge { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [TableMapping(FieldName = "begin_time")]
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [TableMapping(FieldName = "end_time")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 总时长(分钟)
        /// </summary>
        [TableMapping(FieldName = "total_minutes")]
        public int TotalMinutes { get; set; }

        /// <summary>
        /// 创建积分赠送次数
        /// </summary>
        [TableMapping(FieldName = "create_point_time")]
        public int CreatePointTime { get; set; }

        /// <summary>
        /// 挂账积分赠送次数
        /// </summary>
        [TableMapping(FieldName = "checkout_point_time")]
        public int CheckoutPointTime { get; set; }

        /// <summary>
        /// 粉丝Id
        /// </summary>
        [TableMapping(FieldName = "fans_id")]
        public long FansId { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public long MemberId { get; set; }

        /// <summary>
        /// 会员卡Id
        /// </summary>
        [TableMapping(FieldName = "card_id")]
        public long CardId { get; set; }

        /// <summary>
        /// 卡类型Id
        /// </summary>
        [TableMapping(FieldName = "card_type_id")]
        public long CardTypeId { get; set; }

        /// <summary>
        /// 卡类型名称
        /// </summary>
        [TableMapping(FieldName = "card_type_name")]
        public string CardTypeName { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        [TableMapping(FieldName = "card_no")]
        public string CardNo { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        [TableMapping(FieldName = "member_mobile")]
        public string MemberMobile { get; set; }

        /// <summary>
        /// 储值卡信息
        /// </summary>
        [TableMapping(FieldName = "card_extra")]
        public string CardExtra { get; set; }

        /// <summary>
        /// 重新结算次数
        /// </summary>
        [TableMapping(FieldName = "resettle_count")]
        public int ResettleCount { get; set; }

        /// <summary>
        /// 最后一次结算人ID
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_staff_id")]
        public long LastPreBillStaffId { get; set; }

        /// <summary>
        /// 结算次数
        /// </summary>
        [TableMapping(FieldName = "pre_bill_count")]
        public int PreBillCount { get; set; }

        /// <summary>
        /// 结算账单打印次数
        /// </summary>
        [TableMapping(FieldName = "pre_bill_print_count")]
        public int PreBillPrintCount { get; set; }

        /// <summary>
        /// 餐台下单次数
        /// </summary>
        [TableMapping(FieldName = "order_dish_times")]
        public int OrderDishTimes { get; set; }

        /// <summary>
        /// 应赠送金额
        /// </summary>
        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 退菜金额
        /// </summary>
        [TableMapping(FieldName = "return_dish_amount")]
        public decimal ReturnDishAmount { get; set; }

        /// <summary>
        /// 菜品原价金
        /// </summary>
        [TableMapping(FieldName = "item_origin_sale_amount")]
        public decimal ItemOriginSaleAmount { get; set; }

        /// <summary>
        /// 菜品实价金额
        /// </summary>
        [TableMapping(FieldName = "item_actual_amount")]
        public decimal ItemActualAmount { get; set; }

        /// <summary>
        /// 菜品优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_promo_amount")]
        public decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 菜品总优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_total_promo_amount")]
        public decimal ItemTotalPromoAmount { get; set; }

        /// <summary>
        /// 菜品收入金额
        /// </summary>
        [TableMapping(FieldName = "item_income_amount")]
        public decimal ItemIncomeAmount { get; set; }

        /// <summary>
        /// 服务费原价金额
        /// </summary>
        [TableMapping(FieldName = "service_origin_amount")]
        public decimal ServiceOriginAmount { get; set; }

        /// <summary>
        /// 服务费优惠金额
        /// </summary>
        [TableMapping(FieldName = "service_promo_amount")]
        public decimal ServicePromoAmount { get; set; }

        /// <summary>
        /// 服务费金额
        /// </summary>
        [TableMapping(FieldName = "service_actual_amount")]
        public decimal ServiceActualAmount { get; set; }

        /// <summary>
        /// 服务费总优惠金额
        /// </summary>
        [TableMapping(FieldName = "service_total_promo_amount")]
        public decimal ServiceTotalPromoAmount { get; set; }

        /// <summary>
        /// 服务费收入金额
        /// </summary>
        [TableMapping(FieldName = "service_income_amount")]
        public decimal ServiceIncomeAmount { get; set; }

        /// <summary>
        /// 实收金额舍入值
        /// </summary>
        [TableMapping(FieldName = "auto_roundoff_amount")]
        public decimal AutoRoundoffAmount { get; set; }

        /// <summary>
        /// 总原价金额
        /// </summary>
        [TableMapping(FieldName = "total_origin_amount")]
        public decimal TotalOriginAmount { get; set; }

        /// <summary>
        /// 总实价金额
        /// </summary>
        [TableMapping(FieldName = "total_actual_amount")]
        public decimal TotalActualAmount { get; set; }

        /// <summary>
        /// 不含其他优惠 （其他优惠包含，包吃包喝优惠，退菜赠送累计优惠）
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount_exclude_other")]
        public decimal TotalPromoAmountExcludeOther { get; set; }

        /// <summary>
        /// 总优惠金额
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount")]
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 总收入金额
        /// </summary>
        [TableMapping(FieldName = "total_income_amount")]
        public decimal TotalIncomeAmount { get; set; }

        /// <summary>
        /// 支付后菜品优惠金额
        /// </summary>
        [TableMapping(FieldName = "paid_promo_amount")]
        public decimal PaidPromoAmount { get; set; }

        /// <summary>
        /// 结账金额
        /// </summary>
        [TableMapping(FieldName = "paid_amount")]
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 支付菜品收入金额
        /// </summary>
        [TableMapping(FieldName = "paid_income_amount")]
        public decimal PaidIncomeAmount { get; set; }

        /// <summary>
        /// 服务费额外数据
        /// </summary>
        [TableMapping(FieldName = "service_fee_extra")]
        public string ServiceFeeExtra { get; set; }

        /// <summary>
        /// 原始税额
        /// </summary>
        [TableMapping(FieldName = "original_tax_amount")]
        public decimal OriginalTaxAmount { get; set; }

        /// <summary>
        /// 最终税额
        /// </summary>
        [TableMapping(FieldName = "final_tax_amount")]
        public decimal FinalTaxAmount { get; set; }

        /// <summary>
        /// 集单优惠金额
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 开单终端Id
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public long TerminalId { get; set; }

        /// <summary>
        /// 开单终端名称
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
        public string TerminalName { get; set; }

        /// <summary>
        /// 预定单Id
        /// </summary>
        [TableMapping(FieldName = "book_order_id")]
        public long BookOrderId { get; set; }

        /// <summary>
        /// 最后一次操作订单的人（开台人、上菜员工、点菜员工、加菜员工）（业务逻辑中用到）
        /// </summary>
        [TableMapping(FieldName = "last_lock_staff_id")]
        public long LastLockStaffId { get; set; }

        /// <summary>
        /// 订单锁单状态： 0未锁单 1已锁单 2跟台锁单
        /// </summary>
        [TableMapping(FieldName = "lock_status")]
        public int LockStatus { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 菜品支付优惠
        /// </summary>
        [TableMapping(FieldName = "item_pay_promo_amount")]
        public decimal ItemPayPromoAmount { get; set; }

        /// <summary>
        /// 服务费支付优惠
        /// </summary>
        [TableMapping(FieldName = "service_pay_promo_amount")]
        public decimal ServicePayPromoAmount { get; set; }

        /// <summary>
        /// 厨打方案Id
        /// </summary>
        [TableMapping(FieldName = "cook_menu_id")]
        public long CookMenuId { get; set; }

        /// <summary>
        /// 是否宴会订单(0-不是 1-是)
        /// </summary>
        [TableMapping(FieldName = "is_banquet")]
        public int IsBanquet { get; set; }

        /// <summary>
        /// 营销方案Id
        /// </summary>
        [TableMapping(FieldName = "level_id")]
        public long LevelId { get; set; }

        /// <summary>
        /// 原因备注
        /// </summary>
        [TableMapping(FieldName = "cancel_reason")]
        public string CancelReason { get; set; }

        /// <summary>
        /// 取消原因Id
        /// </summary>
        [TableMapping(FieldName = "cancel_reason_id")]
        public long CancelReasonId { get; set; }

        /// <summary>
        /// 取消额外数据
        /// </summary>
        [TableMapping(FieldName = "cancel_extra")]
        public string CancelExtra { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        [TableMapping(FieldName = "cancel_time")]
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 宴会类型Id
        /// </summary>
        [TableMapping(FieldName = "banquet_type")]
        public long BanquetType { get; set; }

        /// <summary>
        /// 权益卡Id
        /// </summary>
        [TableMapping(FieldName = "equities_card_id")]
        public long EquitiesCardId { get; set; }

        /// <summary>
        /// 最后一次结算人
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_staff")]
        public string LastPreBillStaff { get; set; }

        /// <summary>
        /// 最后一次结算时间
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_time")]
        public DateTime LastPreBillTime { get; set; }

        /// <summary>
        /// 台位备注最后一次修改记录
        /// </summary>
        [TableMapping(FieldName = "table_remark_extra")]
        public string TableRemarkExtra { get; set; }

        /// <summary>
        /// 订单流水号 需跟随订单，以保证多终端中能对应上
        /// </summary>
        [TableMapping(FieldName = "flow_no")]
        public string FlowNo { get; set; }

        /// <summary>
        /// 挂账终端Id
        /// </summary>
        [TableMapping(FieldName = "checkout_terminal_id")]
        public long CheckoutTerminalId { get; set; }

        /// <summary>
        /// 是否跨天结账（0-否；1-是）
        /// </summary>
        [TableMapping(FieldName = "is_cross_day_pay")]
        public int IsCrossDayPay { get; set; }

        /// <summary>
        /// 是否测试单
        /// </summary>
        [TableMapping(FieldName = "is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 挂账营业日期
        /// </summary>
        [TableMapping(FieldName = "checkout_business_date")]
        public DateTime CheckoutBusinessDate { get; set; }

        /// <summary>
        /// 多余收银金额（借温收银）
        /// </summary>
        [TableMapping(FieldName = "overflow_income_amount")]
        public decimal OverflowIncomeAmount { get; set; }

        /// <summary>
        /// 备料金
        /// </summary>
        [TableMapping(FieldName = "prepare_amount")]
        public decimal PrepareAmount { get; set; }

        /// <summary>
        /// 是否已日结
        /// </summary>
        [TableMapping(FieldName = "is_reconciliation")]
        public int IsReconciliation { get; set; }

        /// <summary>
        /// 是否退备料金  0是否 1已退 2退备料金
        /// </summary>
        [TableMapping(FieldName = "return_status")]
        public int ReturnStatus { get; set; }

        /// <summary>
        /// 订单渠道类型
        /// </summary>
        [TableMapping(FieldName = "channel_type")]
        public int ChannelType { get; set; }

        /// <summary>
        /// 订单来源（当前订单是从哪里过来的）
        /// </summary>
        [TableMapping(FieldName = "order_source")]
        public int OrderSource { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        [TableMapping(FieldName = "order_type")]
        public int OrderType { get; set; }

        /// <summary>
        /// 订单属性
        /// </summary>
        [TableMapping(FieldName = "order_property")]
        public int OrderProperty { get; set; }

        /// <summary>
        /// 确认重量状态
        /// </summary>
        [TableMapping(FieldName = "dish_confirm_weight_status")]
        public int DishConfirmWeightStatus { get; set; }

        /// <summary>
        /// 叫号状态
        /// </summary>
        [TableMapping(FieldName = "dish_wait_call_status")]
        public int DishWaitCallStatus { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }

        /// <summary>
        /// 当前品牌类型
        /// </summary>
        [TableMapping(FieldName = "brand_no_type")]
        public int BrandNoType { get; set; }

        /// <summary>
        /// 厨打方案（1-普通厨打  2-宴会厨打）
        /// </summary>
        [TableMapping(FieldName = "cook_menu_type")]
        public int CookMenuType { get; set; }
    }
}
