using KellermanSoftware.CompareNetObjects;
using Mapster;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费主体entity
    /// </summary>
    [GenerateMapper]
    public class ConsumptionData
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Int64 Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        public Int64 BrandId { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public Int64 OrgId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public String ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public String ShopName { get; set; }

        /// <summary>
        /// 主订单号
        /// </summary>
        public Int64 MainOrderId { get; set; }

        /// <summary>
        /// 子订单数
        /// </summary>
        public Int32 OrderNum { get; set; }

        /// <summary>
        /// 订单号集合
        /// </summary>
        public String OrderIds { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public String SerialNumber { get; set; }

        /// <summary>
        /// 零售取餐号（通用于【原单外卖、原单自提、热点、热点自提、热点自提2】）
        /// SnackBrandNoType 样本类型：长度2位，01-4位取餐号,02-3位取餐号，
        /// 当 零售取餐号时， 零售取餐号 == 品牌 + 日期 + 序号。日期：格式 yyMMdd
        /// </summary>
        public String SnackTakeNumber { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        public String TableIds { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public String TableNames { get; set; }

        /// <summary>
        /// 楼层Id
        /// </summary>
        public String FloorIds { get; set; }

        /// <summary>
        /// 楼层名称
        /// </summary>
        public String FloorNames { get; set; }

        /// <summary>
        /// 桌卡号
        /// </summary>
        public String TableCardNos { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Remark { get; set; }

        /// <summary>
        /// 点击人数
        /// </summary>
        public Int32 PeopleNum { get; set; }

        /// <summary>
        /// 制单时间
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 结账人id
        /// </summary>
        public Int64 CheckoutStaffId { get; set; }

        /// <summary>
        /// 结账人名称
        /// </summary>
        public String CheckoutStaffName { get; set; }

        /// <summary>
        /// 最后结账人id
        /// </summary>
        public Int64 LastCheckoutStaffId { get; set; }

        /// <summary>
        /// 最后结账人名称
        /// </summary>
        public String LastCheckoutStaffName { get; set; }

        /// <summary>
        /// 营业时段ID
        /// </summary>
        public Int64 BusinessTimespanId { get; set; }

        /// <summary>
        /// 营业时段名称
        /// </summary>
        public String BusinessTimespanName { get; set; }

        /// <summary>
        /// 是否计时|首轮订单对应的桌位是否计时：0不计时 1计时
        /// </summary>
        public Int32 HasTimerCharge { get; set; }

        /// <summary>
        /// 计时桌位开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 计时结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 总占台时长
        /// </summary>
        public Int32 TotalMinutes { get; set; }

        /// <summary>
        /// 异常标记:多个用逗号分隔|ConsumptionExceptionFlag
        /// </summary>
        public String ExceptionFlag { get; set; }

        /// <summary>
        /// 会员id
        /// </summary>
        public Int64 MemberId { get; set; }

        /// <summary>
        /// 会员会员卡id
        /// </summary>
        public Int64 CardId { get; set; }

        /// <summary>
        /// 会员会员卡类型id
        /// </summary>
        public Int64 CardTypeId { get; set; }

        /// <summary>
        /// 会员卡类型名称
        /// </summary>
        public String CardTypeName { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        public String MemberName { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public String CardNo { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public String MemberMobile { get; set; }

        /// <summary>
        /// 会员卡拓展字段
        /// </summary>
        public String CardExtra { get; set; }

        /// <summary>
        /// 消费获得的积分
        /// </summary>
        public Decimal Score { get; set; }

        /// <summary>
        /// 积分交易流水号
        /// </summary>
        public String ScoreTradeNo { get; set; }

        /// <summary>
        /// 允许使用积分支付：0不允许 1允许
        /// </summary>
        public Int32 AllowScore { get; set; }

        /// <summary>
        /// 卡交易的会员数据
        /// </summary>
        public String CardAfterTradeData { get; set; }

        /// <summary>
        /// 反结账次数
        /// </summary>
        public Int32 ResettleCount { get; set; }

        /// <summary>
        /// 最后反结账时间
        /// </summary>
        public DateTime LastResettleTime { get; set; }

        /// <summary>
        /// 预结单次数
        /// </summary>
        public Int32 PreBillCount { get; set; }

        /// <summary>
        /// 打印预结单次数
        /// </summary>
        public Int32 PreBillPrintCount { get; set; }

        /// <summary>
        /// 最后操作人Id
        /// </summary>
        public Int64 LastPreBillStaffId { get; set; }

        /// <summary>
        /// 最后营业员名字
        /// </summary>
        public String LastPreBillStaff { get; set; }

        /// <summary>
        /// 打印结账单次数
        /// </summary>
        public Int32 SettlePrintCount { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        public Decimal InvoiceMoney { get; set; }

        /// <summary>
        /// 发票备注
        /// </summary>
        public String InvoiceRemark { get; set; }

        /// <summary>
        /// 开票结果
        /// </summary>
        public String InvoiceResult { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public Decimal PresentAmount { get; set; }

        /// <summary>
        /// 账单退菜金额
        /// </summary>
        public Decimal ReturnDishAmount { get; set; }

        /// <summary>
        /// 商品原价金额
        /// </summary>
        public Decimal ItemOriginSaleAmount { get; set; }

        /// <summary>
        /// 商品应付金额
        /// </summary>
        public Decimal ItemActualAmount { get; set; }

        /// <summary>
        /// 商品优惠金额
        /// </summary>
        public Decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 商品总优惠金额
        /// </summary>
        public Decimal ItemTotalPromoAmount { get; set; }

        /// <summary>
        /// 商品实收金额
        /// </summary>
        public Decimal ItemIncomeAmount { get; set; }

        /// <summary>
        /// 服务费原价金额
        /// </summary>
        public Decimal ServiceOriginAmount { get; set; }

        /// <summary>
        /// 服务费优惠金额
        /// </summary>
        public Decimal ServicePromoAmount { get; set; }

        /// <summary>
        /// 服务费应收金额
        /// </summary>
        public Decimal ServiceActualAmount { get; set; }

        /// <summary>
        /// 服务费总优惠金额
        /// </summary>
        public Decimal ServiceTotalPromoAmount { get; set; }

        /// <summary>
        /// 服务费实收金额
        /// </summary>
        public Decimal ServiceIncomeAmount { get; set; }

        /// <summary>
        /// 直接计算的抹零金额
        /// </summary>
        public Decimal AutoRoundoffAmount { get; set; }

        /// <summary>
        /// 订单总原价金额
        /// </summary>
        public Decimal TotalOriginAmount { get; set; }

        /// <summary>
        /// 账单总应付金额
        /// </summary>
        public Decimal TotalActualAmount { get; set; }

        /// <summary>
        /// 订单总优惠金额(除去第三方优惠)
        /// </summary>
        public Decimal TotalPromoAmountExcludeOther { get; set; }

        /// <summary>
        /// 订单总优惠金额
        /// </summary>
        public Decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 账单总实收金额
        /// </summary>
        public Decimal TotalIncomeAmount { get; set; }

        /// <summary>
        /// 账单原支付金额
        /// </summary>
        public Decimal OriginPayAmount { get; set; }

        /// <summary>
        /// 账单所有服务费总额|json|serviceFee
        /// </summary>
        public String ServiceFeeExtra { get; set; }

        /// <summary>
        /// 已付款金额
        /// </summary>
        public Decimal PaidAmount { get; set; }

        /// <summary>
        /// 已付款优惠金额|三方优惠在此
        /// </summary>
        public Decimal PaidPromoAmount { get; set; }

        /// <summary>
        /// 已付款实收金额
        /// </summary>
        public Decimal PaidIncomeAmount { get; set; }

        /// <summary>
        /// 已付款说明
        /// </summary>
        public String PaidDesc { get; set; }

        /// <summary>
        /// 存在线上支付：0无 1有
        /// </summary>
        public Int32 ExistsOnlinePay { get; set; }

        /// <summary>
        /// 原始菜品税金
        /// </summary>
        public Decimal OriginalTaxAmount { get; set; }

        /// <summary>
        /// 最终菜品税金
        /// </summary>
        public Decimal FinalTaxAmount { get; set; }

        /// <summary>
        /// 是否取餐通知：0否1是
        /// </summary>
        public Int32 IsPickupNotice { get; set; }

        /// <summary>
        /// 线上订单号
        /// </summary>
        public String OnlineOrderIds { get; set; }

        /// <summary>
        /// 业务拓展数据
        /// </summary>
        public String BusinessExtra { get; set; }

        /// <summary>
        /// 测试标识
        /// </summary>
        public Int32 IsTest { get; set; }

        /// <summary>
        /// 业务状态
        /// </summary>
        public Int32 StatusCode { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public Int64 CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        public String CreatedName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 终端Id
        /// </summary>
        public Int64 TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        public String TerminalName { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        public Int32 SyncStatus { get; set; }

        /// <summary>
        /// 商品付款优惠及赠送总金额
        /// </summary>
        public Decimal ItemPayPromoAmount { get; set; }

        /// <summary>
        /// 服务费付款优惠及赠送总金额
        /// </summary>
        public Decimal ServicePayPromoAmount { get; set; }

        /// <summary>
        /// 是否宴席:1是;0否
        /// </summary>
        public Int32 IsBanquet { get; set; }

        /// <summary>
        /// 会员等级Id
        /// </summary>
        public Int64 LevelId { get; set; }

        /// <summary>
        /// 会员等级名称
        /// </summary>
        public String LevelName { get; set; }

        /// <summary>
        /// 取消原因
        /// </summary>
        public String CancelReason { get; set; }

        /// <summary>
        /// 取消原因ID
        /// </summary>
        public Int64 CancelReasonId { get; set; }

        /// <summary>
        /// 取消扩展信息
        /// </summary>
        public String CancelExtra { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 宴席类型
        /// </summary>
        public Int64 BanquetType { get; set; }

        /// <summary>
        /// 宴席类型名称
        /// </summary>
        public String BanquetTypeName { get; set; }

        /// <summary>
        /// 同台宴席标记数(仅客户端开台后记录)
        /// </summary>
        public Int32 TableBanquetNum { get; set; }

        /// <summary>
        /// 最后一次修改时间
        /// </summary>
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 权益卡id
        /// </summary>
        public Int64 EquitiesCardId { get; set; }

        /// <summary>
        /// 权益卡名称 
        /// </summary>
        public String EquitiesCardName { get; set; }

        /// <summary>
        /// 最后预结单操作时间
        /// </summary>
        public DateTime LastPreBillTime { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public String FlowNo { get; set; }

        /// <summary>
        /// 餐友配送品牌
        /// </summary>
        public String SnackBrand { get; set; }

        /// <summary>
        /// 餐友品牌编码
        /// </summary>
        public String BrandNo { get; set; }

        /// <summary>
        /// 账单操作时间戳
        /// </summary>
        public Int32 CreatePointTime { get; set; }

        /// <summary>
        /// 账单单结时间戳
        /// </summary>
        public Int32 CheckoutPointTime { get; set; }

        /// <summary>
        /// 动线单结操作终端Id
        /// </summary>
        public Int64 CheckoutTerminalId { get; set; }

        /// <summary>
        /// 动线单结操作终端Name
        /// </summary>
        public String CheckoutTerminalName { get; set; }

        /// <summary>
        /// 是否跨天支付
        /// </summary>
        public Int32 IsCrossDayPay { get; set; }

        /// <summary>
        /// 发票状态
        /// </summary>
        public Int32 InvoiceStatus { get; set; }

        /// <summary>
        /// 开票类型,见业务枚举 OpenInvoiceStatus
        /// </summary>
        public Int32 InvoiceType { get; set; }

        /// <summary>
        /// 开票员工ID
        /// </summary>
        public Int64 OpenInvoiceStaffId { get; set; }

        /// <summary>
        /// 开票员工名称
        /// </summary>
        public String OpenInvoiceStaffName { get; set; }

        /// <summary>
        /// 发票申请时间
        /// </summary>
        public DateTime OpenInvoiceTime { get; set; }

        /// <summary>
        /// 是否跨天反结账
        /// </summary>
        public Int32 IsCrossDayResettle { get; set; }

        /// <summary>
        /// 结账营业时间
        /// </summary>
        public DateTime CheckoutBusinessDate { get; set; }

        /// <summary>
        /// 结账营业时段名称
        /// </summary>
        public String CheckoutBusinessTimespanName { get; set; }

        /// <summary>
        /// 超收金额
        /// </summary>
        public Decimal OverflowIncomeAmount { get; set; }

        /// <summary>
        /// 备餐费
        /// </summary>
        public Decimal PrepareAmount { get; set; }

        /// <summary>
        /// 是否对账单生成|0未生成,1已生成
        /// </summary>
        public Int32 IsReconciliation { get; set; }

        /// <summary>
        /// 退单状态
        /// </summary>
        public Int32 ReturnStatus { get; set; }

        /// <summary>
        /// 渠道类型
        /// </summary>
        public ChannelType ChannelType { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderPropertyType OrderProperty { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        /// <remarks>DiningOrderStatus </remarks>
        public DiningOrderStatus ConsumptionStatus { get; set; }

        /// <summary>
        /// 外带买买取餐号取号类型
        /// </summary>
        public SnackBrandNoType BrandNoType { get; set; }

        /// <summary>
        /// 点单来源类型：0未知 10 POS 20 掌柜 30 扫码点餐 31 服务员点餐 40 窗口点餐 50 自助餐
        /// </summary>
        public OrderSourceType OrderSource { get; set; }

        /// <summary>
        /// Cache for the parsed CancelExtra JSON. Null means "not parsed yet", so the getter parses
        /// it on the next read. Anything that replaces CancelExtra must also reset this field to
        /// null, or readers will keep getting the old object.
        /// </summary>
        private BusinessParams.CancelOrderExtraVModel? _cancelOrderExtraVm = null;

        /// <summary>
        /// 取消操作信息
        /// </summary>
        [CompareIgnore]
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public CancelOrderExtraVModel CancelOrderExtraVm
        {
            // Parses lazily and never returns null. After the first read, the same instance is
            // returned until RefreshCancelOrderExtra clears the cache. Changes made to that
            // instance stay in memory only; they reach CancelExtra only once it is serialized
            // back.
            get
            {
                // Changing CancelExtra directly does not clear this cache. If the view has already
                // been read, it keeps returning the object parsed from the old text.
                if (_cancelOrderExtraVm == null)
                {
                    // A null, empty or whitespace-only CancelExtra skips parsing and leaves the
                    // cache null for the fallback below. An empty view is created instead of
                    // attempting to parse blank text.
                    if (!string.IsNullOrWhiteSpace(CancelExtra))
                    {
                        // If the JSON is the literal "null", the result is null and is replaced
                        // with an empty model here. Malformed JSON is not caught here, so whatever
                        // the deserializer does with it reaches the caller.
                        _cancelOrderExtraVm = SystemJsonConvert.Deserialize<CancelOrderExtraVModel>(CancelExtra) ?? new CancelOrderExtraVModel();
                    }
                    // This covers the blank-text case, because that branch never assigns the
                    // cache. It also keeps the getter from returning null.
                    if (_cancelOrderExtraVm == null)
                    {
                        _cancelOrderExtraVm = new CancelOrderExtraVModel();
                    }
                }
                // Callers receive the cached instance itself, not a copy. Two reads return the
                // same object, so an edit through one read shows up in the other.
                return _cancelOrderExtraVm;
            }
        }

        /// <summary>
        /// 刷新取消操作信息
        /// </summary>
        public void RefreshCancelOrderExtra(CancelOrderExtraVModel model)
        {
            // The model is written back as JSON text so that CancelExtra, the stored column, holds
            // the change. Serializing before clearing the cache means the next read sees the text
            // just written.
            CancelExtra = SystemJsonConvert.Serialize(model);
            // Clearing the cache makes the next CancelOrderExtraVm read re-parse the new text. It
            // therefore returns a fresh instance, not the model passed in here.
            _cancelOrderExtraVm = null;
        }

        /// <summary>
        /// Cache for the parsed BusinessExtra JSON. It works like the cancel cache: null means
        /// "parse on next read", and it must be reset whenever BusinessExtra is replaced.
        /// </summary>
        private ConsumptionBizExtraVModel? _bizExtraVm = null;

        /// <summary>
        /// 消费-业务拓展数据
        /// </summary>
        [CompareIgnore]
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public ConsumptionBizExtraVModel BizExtraVm
        {
            // Parses lazily and never returns null. The same instance is returned until
            // RefreshBizExtra clears the cache, and edits to it are not written into BusinessExtra
            // on their own.
            get
            {
                // Setting BusinessExtra directly does not reset this cache. A view that was read
                // before the change keeps showing the previous data.
                if (_bizExtraVm == null)
                {
                    // Blank or whitespace-only text is never parsed. The fallback below supplies
                    // an empty model.
                    if (!string.IsNullOrWhiteSpace(BusinessExtra))
                    {
                        // There is no "?? new" here as in the other two getters. A null result
                        // from parsing the JSON "null" is covered by the check that follows
                        // instead.
                        _bizExtraVm = SystemJsonConvert.Deserialize<ConsumptionBizExtraVModel>(BusinessExtra);
                    }
                    // This single check covers both blank text and a null parse result, so the
                    // getter always returns a model.
                    if (_bizExtraVm == null)
                    {
                        _bizExtraVm = new ConsumptionBizExtraVModel();
                    }
                }
                // Returns the shared cached object, so edits made through it are visible to every
                // later read until the cache is cleared.
                return _bizExtraVm;
            }
        }

        /// <summary>
        /// 刷新拓展信息
        /// </summary>
        public void RefreshBizExtra(ConsumptionBizExtraVModel model)
        {
            // The model is persisted into BusinessExtra first, so the stored text is the source of
            // truth. The cache is then dropped.
            BusinessExtra = SystemJsonConvert.Serialize(model);
            // The next BizExtraVm read re-parses BusinessExtra and returns a new instance, not the
            // model argument.
            _bizExtraVm = null;
        }

        /// <summary>
        /// Cache for the parsed ServiceFeeExtra JSON. Null means "not parsed yet". It must be
        /// cleared whenever ServiceFeeExtra is replaced, as RefreshExtra does.
        /// </summary>
        private ExtraVModels.ServiceFeeExtraVModel? _serviceFeeExtraVm = null;

        /// <summary>
        /// 服务费Extra
        /// </summary>
        [CompareIgnore]
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public ExtraVModels.ServiceFeeExtraVModel ServiceFeeExtraVm
        {
            // Parses lazily and never returns null. The instance is reused until RefreshExtra, and
            // changes to it reach ServiceFeeExtra only by serializing them back.
            get
            {
                // Assigning ServiceFeeExtra directly leaves this cache alone. A view that was
                // already read stays stale.
                if (_serviceFeeExtraVm == null)
                {
                    // Only non-blank text is parsed. Null, empty or whitespace text falls through
                    // to the empty-model fallback.
                    if (!string.IsNullOrWhiteSpace(ServiceFeeExtra))
                    {
                        // The JSON "null" parses to null and becomes an empty model here.
                        // Malformed text is not handled in this getter.
                        _serviceFeeExtraVm = SystemJsonConvert.Deserialize<ExtraVModels.ServiceFeeExtraVModel>(ServiceFeeExtra) ?? new ExtraVModels.ServiceFeeExtraVModel();
                    }
                    // Needed for blank text, since the branch above assigns nothing in that case.
                    if (_serviceFeeExtraVm == null)
                    {
                        _serviceFeeExtraVm = new ExtraVModels.ServiceFeeExtraVModel();
                    }
                }
                // Returns the cached instance shared by every reader until the cache is cleared.
                return _serviceFeeExtraVm;
            }
        }

        /// <summary>
        /// 刷新Extra
        /// </summary>
        public void RefreshExtra(ServiceFeeExtraVModel model)
        {
            // The service fee view is written back as JSON into ServiceFeeExtra. Even though the
            // method is named RefreshExtra, it touches only this field and its cache.
            ServiceFeeExtra = SystemJsonConvert.Serialize(model);
            // Clearing the cache forces the next ServiceFeeExtraVm read to parse the text that was
            // just stored.
            _serviceFeeExtraVm = null;
        }

    }
}
