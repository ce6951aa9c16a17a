using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_consumption表的实体类：消费记录（列与ConsumptionData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_consumption")]
    public class PosConsumptionInfo : Model
    {
        /// <summary>
        /// 主键
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店ID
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
        /// 主订单号
        /// </summary>
        [TableMapping(FieldName = "main_order_id")]
        public long MainOrderId { get; set; }

        /// <summary>
        /// 子订单数
        /// </summary>
        [TableMapping(FieldName = "order_num")]
        public int OrderNum { get; set; }

        /// <summary>
        /// 订单号集合
        /// </summary>
        [TableMapping(FieldName = "order_ids")]
        public string OrderIds { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 当 零售取餐号时， 零售取餐号 == 品牌 + 日期 + 序号。日期：格式 yyMMdd
        /// </summary>
        [TableMapping(FieldName = "snack_take_number")]
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        [TableMapping(FieldName = "table_ids")]
        public string TableIds { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        [TableMapping(FieldName = "table_names")]
        public string TableNames { get; set; }

        /// <summary>
        /// 楼层Id
        /// </summary>
        [TableMapping(FieldName = "floor_ids")]
        public string FloorIds { get; set; }

        /// <summary>
        /// 楼层名称
        /// </summary>
        [TableMapping(FieldName = "floor_names")]
        public string FloorNames { get; set; }

        /// <summary>
        /// 桌卡号
        /// </summary>
        [TableMapping(FieldName = "table_card_nos")]
        public string TableCardNos { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 点击人数
        /// </summary>
        [TableMapping(FieldName = "people_num")]
        public int PeopleNum { get; set; }

        /// <summary>
        /// 制单时间
        /// </summary>
        [TableMapping(FieldName = "bill_date")]
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 结账人id
        /// </summary>
        [TableMapping(FieldName = "checkout_staff_id")]
        public long CheckoutStaffId { get; set; }

        /// <summary>
        /// 结账人名称
        /// </summary>
        [TableMapping(FieldName = "checkout_staff_name")]
        public string CheckoutStaffName { get; set; }

        /// <summary>
        /// 最后结账人id
        /// </summary>
        [TableMapping(FieldName = "last_checkout_staff_id")]
        public long LastCheckoutStaffId { get; set; }

        /// <summary>
        /// 最后结账人名称
        /// </summary>
        [TableMapping(FieldName = "last_checkout_staff_name")]
        public string LastCheckoutStaffName { get; set; }

        /// <summary>
        /// 营业时段ID
        /// </summary>
        [TableMapping(FieldName = "business_timespan_id")]
        public long BusinessTimespanId { get; set; }

        /// <summary>
        /// 营业时段名称
        /// </summary>
        [TableMapping(FieldName = "business_timespan_name")]
        public string BusinessTimespanName { get; set; }

        /// <summary>
        /// 是否计时|首轮订单对应的桌位是否计时：0不计时 1计时
        /// </summary>
        [TableMapping(FieldName = "has_timer_charge")]
        public int HasTimerCharge { get; set; }

        /// <summary>
        /// 计时桌位开始时间
        /// </summary>
        [TableMapping(FieldName = "begin_time")]
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 计时结束时间
        /// </summary>
        [TableMapping(FieldName = "end_time")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 总占台时长
        /// </summary>
        [TableMapping(FieldName = "total_minutes")]
        public int TotalMinutes { get; set; }

        /// <summary>
        /// 异常标记:多个用逗号分隔|ConsumptionExceptionFlag
        /// </summary>
        [TableMapping(FieldName = "exception_flag")]
        public string ExceptionFlag { get; set; }

        /// <summary>
        /// 会员id
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public long MemberId { get; set; }

        /// <summary>
        /// 会员会员卡id
        /// </summary>
        [TableMapping(FieldName = "card_id")]
        public long CardId { get; set; }

        /// <summary>
        /// 会员会员卡类型id
        /// </summary>
        [TableMapping(FieldName = "card_type_id")]
        public long CardTypeId { get; set; }

        /// <summary>
        /// 会员卡类型名称
        /// </summary>
        [TableMapping(FieldName = "card_type_name")]
        public string CardTypeName { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        [TableMapping(FieldName = "member_name")]
        public string MemberName { get; set; }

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
        /// 会员卡拓展字段
        /// </summary>
        [TableMapping(FieldName = "card_extra")]
        public string CardExtra { get; set; }

        /// <summary>
        /// 消费获得的积分
        /// </summary>
        [TableMapping(FieldName = "score")]
        public decimal Score { get; set; }

        /// <summary>
        /// 积分交易流水号
        /// </summary>
        [TableMapping(FieldName = "score_trade_no")]
        public string ScoreTradeNo { get; set; }

        /// <summary>
        /// 允许使用积分支付：0不允许 1允许
        /// </summary>
        [TableMapping(FieldName = "allow_score")]
        public int AllowScore { get; set; }

        /// <summary>
        /// 卡交易的会员数据
        /// </summary>
        [TableMapping(FieldName = "card_after_trade_data")]
        public string CardAfterTradeData { get; set; }

        /// <summary>
        /// 反结账次数
        /// </summary>
        [TableMapping(FieldName = "resettle_count")]
        public int ResettleCount { get; set; }

        /// <summary>
        /// 最后反结账时间
        /// </summary>
        [TableMapping(FieldName = "last_resettle_time")]
        public DateTime LastResettleTime { get; set; }

        /// <summary>
        /// 预结单次数
        /// </summary>
        [TableMapping(FieldName = "pre_bill_count")]
        public int PreBillCount { get; set; }

        /// <summary>
        /// 打印预结单次数
        /// </summary>
        [TableMapping(FieldName = "pre_bill_print_count")]
        public int PreBillPrintCount { get; set; }

        /// <summary>
        /// 最后操作人Id
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_staff_id")]
        public long LastPreBillStaffId { get; set; }

        /// <summary>
        /// 最后营业员名字
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_staff")]
        public string LastPreBillStaff { get; set; }

        /// <summary>
        /// 打印结账单次数
        /// </summary>
        [TableMapping(FieldName = "settle_print_count")]
        public int SettlePrintCount { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        [TableMapping(FieldName = "invoice_money")]
        public decimal InvoiceMoney { get; set; }

        /// <summary>
        /// 发票备注
        /// </summary>
        [TableMapping(FieldName = "invoice_remark")]
        public string InvoiceRemark { get; set; }

        /// <summary>
        /// 开票结果
        /// </summary>
        [TableMapping(FieldName = "invoice_result")]
        public string InvoiceResult { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 账单退菜金额
        /// </summary>
        [TableMapping(FieldName = "return_dish_amount")]
        public decimal ReturnDishAmount { get; set; }

        /// <summary>
        /// 商品原价金额
        /// </summary>
        [TableMapping(FieldName = "item_origin_sale_amount")]
        public decimal ItemOriginSaleAmount { get; set; }

        /// <summary>
        /// 商品应付金额
        /// </summary>
        [TableMapping(FieldName = "item_actual_amount")]
        public decimal ItemActualAmount { get; set; }

        /// <summary>
        /// 商品优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_promo_amount")]
        public decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 商品总优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_total_promo_amount")]
        public decimal ItemTotalPromoAmount { get; set; }

        /// <summary>
        /// 商品实收金额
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
        /// 服务费应收金额
        /// </summary>
        [TableMapping(FieldName = "service_actual_amount")]
        public decimal ServiceActualAmount { get; set; }

        /// <summary>
        /// 服务费总优惠金额
        /// </summary>
        [TableMapping(FieldName = "service_total_promo_amount")]
        public decimal ServiceTotalPromoAmount { get; set; }

        /// <summary>
        /// 服务费实收金额
        /// </summary>
        [TableMapping(FieldName = "service_income_amount")]
        public decimal ServiceIncomeAmount { get; set; }

        /// <summary>
        /// 直接计算的抹零金额
        /// </summary>
        [TableMapping(FieldName = "auto_roundoff_amount")]
        public decimal AutoRoundoffAmount { get; set; }

        /// <summary>
        /// 订单总原价金额
        /// </summary>
        [TableMapping(FieldName = "total_origin_amount")]
        public decimal TotalOriginAmount { get; set; }

        /// <summary>
        /// 账单总应付金额
        /// </summary>
        [TableMapping(FieldName = "total_actual_amount")]
        public decimal TotalActualAmount { get; set; }

        /// <summary>
        /// 订单总优惠金额(除去第三方优惠)
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount_exclude_other")]
        public decimal TotalPromoAmountExcludeOther { get; set; }

        /// <summary>
        /// 订单总优惠金额
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount")]
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 账单总实收金额
        /// </summary>
        [TableMapping(FieldName = "total_income_amount")]
        public decimal TotalIncomeAmount { get; set; }

        /// <summary>
        /// 账单原支付金额
        /// </summary>
        [TableMapping(FieldName = "origin_pay_amount")]
        public decimal OriginPayAmount { get; set; }

        /// <summary>
        /// 账单所有服务费总额|json|serviceFee
        /// </summary>
        [TableMapping(FieldName = "service_fee_extra")]
        public string ServiceFeeExtra { get; set; }

        /// <summary>
        /// 已付款金额
        /// </summary>
        [TableMapping(FieldName = "paid_amount")]
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 已付款优惠金额|三方优惠在此
        /// </summary>
        [TableMapping(FieldName = "paid_promo_amount")]
        public decimal PaidPromoAmount { get; set; }

        /// <summary>
        /// 已付款实收金额
        /// </summary>
        [TableMapping(FieldName = "paid_income_amount")]
        public decimal PaidIncomeAmount { get; set; }

        /// <summary>
        /// 已付款说明
        /// </summary>
        [TableMapping(FieldName = "paid_desc")]
        public string PaidDesc { get; set; }

        /// <summary>
        /// 存在线上支付：0无 1有
        /// </summary>
        [TableMapping(FieldName = "exists_online_pay")]
        public int ExistsOnlinePay { get; set; }

        /// <summary>
        /// 原始菜品税金
        /// </summary>
        [TableMapping(FieldName = "original_tax_amount")]
        public decimal OriginalTaxAmount { get; set; }

        /// <summary>
        /// 最终菜品税金
        /// </summary>
        [TableMapping(FieldName = "final_tax_amount")]
        public decimal FinalTaxAmount { get; set; }

        /// <summary>
        /// 是否取餐通知：0否1是
        /// </summary>
        [TableMapping(FieldName = "is_pickup_notice")]
        public int IsPickupNotice { get; set; }

        /// <summary>
        /// 线上订单号
        /// </summary>
        [TableMapping(FieldName = "online_order_ids")]
        public string OnlineOrderIds { get; set; }

        /// <summary>
        /// 业务拓展数据
        /// </summary>
        [TableMapping(FieldName = "business_extra")]
        public string BusinessExtra { get; set; }

        /// <summary>
        /// 测试标识
        /// </summary>
        [TableMapping(FieldName = "is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 业务状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 终端Id
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public long TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
        public string TerminalName { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        /// <summary>
        /// 商品付款优惠及赠送总金额
        /// </summary>
        [TableMapping(FieldName = "item_pay_promo_amount")]
        public decimal ItemPayPromoAmount { get; set; }

        /// <summary>
        /// 服务费付款优惠及赠送总金额
        /// </summary>
        [TableMapping(FieldName = "service_pay_promo_amount")]
        public decimal ServicePayPromoAmount { get; set; }

        /// <summary>
        /// 是否宴席:1是;0否
        /// </summary>
        [TableMapping(FieldName = "is_banquet")]
        public int IsBanquet { get; set; }

        /// <summary>
        /// 会员等级Id
        /// </summary>
        [TableMapping(FieldName = "level_id")]
        public long LevelId { get; set; }

        /// <summary>
        /// 会员等级名称
        /// </summary>
        [TableMapping(FieldName = "level_name")]
        public string LevelName { get; set; }

        /// <summary>
        /// 取消原因
        /// </summary>
        [TableMapping(FieldName = "cancel_reason")]
        public string CancelReason { get; set; }

        /// <summary>
        /// 取消原因ID
        /// </summary>
        [TableMapping(FieldName = "cancel_reason_id")]
        public long CancelReasonId { get; set; }

        /// <summary>
        /// 取消扩展信息
        /// </summary>
        [TableMapping(FieldName = "cancel_extra")]
        public string CancelExtra { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        [TableMapping(FieldName = "cancel_time")]
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 宴席类型
        /// </summary>
        [TableMapping(FieldName = "banquet_type")]
        public long BanquetType { get; set; }

        /// <summary>
        /// 宴席类型名称
        /// </summary>
        [TableMapping(FieldName = "banquet_type_name")]
        public string BanquetTypeName { get; set; }

        /// <summary>
        /// 同台宴席标记数(仅客户端开台后记录)
        /// </summary>
        [TableMapping(FieldName = "table_banquet_num")]
        public int TableBanquetNum { get; set; }

        /// <summary>
        /// 最后一次修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 权益卡id
        /// </summary>
        [TableMapping(FieldName = "equities_card_id")]
        public long EquitiesCardId { get; set; }

        /// <summary>
        /// 权益卡名称
        /// </summary>
        [TableMapping(FieldName = "equities_card_name")]
        public string EquitiesCardName { get; set; }

        /// <summary>
        /// 最后预结单操作时间
        /// </summary>
        [TableMapping(FieldName = "last_pre_bill_time")]
        public DateTime LastPreBillTime { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        [TableMapping(FieldName = "flow_no")]
        public string FlowNo { get; set; }

        /// <summary>
        /// 餐友配送品牌
        /// </summary>
        [TableMapping(FieldName = "snack_brand")]
        public string SnackBrand { get; set; }

        /// <summary>
        /// 餐友品牌编码
        /// </summary>
        [TableMapping(FieldName = "brand_no")]
        public string BrandNo { get; set; }

        /// <summary>
        /// 账单操作时间戳
        /// </summary>
        [TableMapping(FieldName = "create_point_time")]
        public int CreatePointTime { get; set; }

        /// <summary>
        /// 账单单结时间戳
        /// </summary>
        [TableMapping(FieldName = "checkout_point_time")]
        public int CheckoutPointTime { get; set; }

        /// <summary>
        /// 动线单结操作终端Id
        /// </summary>
        [TableMapping(FieldName = "checkout_terminal_id")]
        public long CheckoutTerminalId { get; set; }

        /// <summary>
        /// 动线单结操作终端Name
        /// </summary>
        [TableMapping(FieldName = "checkout_terminal_name")]
        public string CheckoutTerminalName { get; set; }

        /// <summary>
        /// 是否跨天支付
        /// </summary>
        [TableMapping(FieldName = "is_cross_day_pay")]
        public int IsCrossDayPay { get; set; }

        /// <summary>
        /// 发票状态
        /// </summary>
        [TableMapping(FieldName = "invoice_status")]
        public int InvoiceStatus { get; set; }

        /// <summary>
        /// 开票类型,见业务枚举 OpenInvoiceStatus
        /// </summary>
        [TableMapping(FieldName = "invoice_type")]
        public int InvoiceType { get; set; }

        /// <summary>
        /// 开票员工ID
        /// </summary>
        [TableMapping(FieldName = "open_invoice_staff_id")]
        public long OpenInvoiceStaffId { get; set; }

        /// <summary>
        /// 开票员工名称
        /// </summary>
        [TableMapping(FieldName = "open_invoice_staff_name")]
        public string OpenInvoiceStaffName { get; set; }

        /// <summary>
        /// 发票申请时间
        /// </summary>
        [TableMapping(FieldName = "open_invoice_time")]
        public DateTime OpenInvoiceTime { get; set; }

        /// <summary>
        /// 是否跨天反结账
        /// </summary>
        [TableMapping(FieldName = "is_cross_day_resettle")]
        public int IsCrossDayResettle { get; set; }

        /// <summary>
        /// 结账营业时间
        /// </summary>
        [TableMapping(FieldName = "checkout_business_date")]
        public DateTime CheckoutBusinessDate { get; set; }

        /// <summary>
        /// 结账营业时段名称
        /// </summary>
        [TableMapping(FieldName = "checkout_business_timespan_name")]
        public string CheckoutBusinessTimespanName { get; set; }

        /// <summary>
        /// 超收金额
        /// </summary>
        [TableMapping(FieldName = "overflow_income_amount")]
        public decimal OverflowIncomeAmount { get; set; }

        /// <summary>
        /// 备餐费
        /// </summary>
        [TableMapping(FieldName = "prepare_amount")]
        public decimal PrepareAmount { get; set; }

        /// <summary>
        /// 是否对账单生成|0未生成,1已生成
        /// </summary>
        [TableMapping(FieldName = "is_reconciliation")]
        public int IsReconciliation { get; set; }

        /// <summary>
        /// 退单状态
        /// </summary>
        [TableMapping(FieldName = "return_status")]
        public int ReturnStatus { get; set; }

        /// <summary>
        /// 渠道类型
        /// </summary>
        [TableMapping(FieldName = "channel_type")]
        public int ChannelType { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        [TableMapping(FieldName = "order_property")]
        public int OrderProperty { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        [TableMapping(FieldName = "order_type")]
        public int OrderType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "consumption_status")]
        public int ConsumptionStatus { get; set; }

        /// <summary>
        /// 外带买买取餐号取号类型
        /// </summary>
        [TableMapping(FieldName = "brand_no_type")]
        public int BrandNoType { get; set; }

        /// <summary>
        /// 点单来源类型：0未知 10 POS 20 掌柜 30 扫码点餐 31 服务员点餐 40 窗口点餐 50 自助餐
        /// </summary>
        [TableMapping(FieldName = "order_source")]
        public int OrderSource { get; set; }

        /// <summary>
        /// 数据版本，每次保存加1
        /// </summary>
        [TableMapping(FieldName = "data_version")]
        public int DataVersion { get; set; }

        /// <summary>
        /// 锁定状态
        /// </summary>
        [TableMapping(FieldName = "lock_status")]
        public int LockStatus { get; set; }
    }
}
