using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;
using Mapster;
using MessagePack;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 订单数据模型
    /// </summary>
    [Mapster.GenerateMapper]
    public class OrderData
    {
        /// <summary>
        /// 营业Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 长单Id
        /// </summary>
        public long WholeBillId { get; set; }

        /// <summary>
        /// 长单号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 消费Id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 零食牌叫号
        /// </summary>
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 该单是否清台（1清 0 未空）
        /// </summary>
        public int IsClearTable { get; set; }

        /// <summary>
        /// 是否团台主单（1 主 0 子）
        /// </summary>
        public int IsGroupMain { get; set; }

        /// <summary>
        /// 团台序号
        /// </summary>
        public int GroupSerial { get; set; }

        /// <summary>
        /// 团台名称
        /// </summary>
        public string? GroupName { get; set; }

        /// <summary>
        /// 台位中的宴会人数
        /// </summary>
        public int TableBanquetNum { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        public long TableId { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 是否零食牌
        /// </summary>
        public int IsSnackBrand { get; set; }

        /// <summary>
        /// 零食牌号
        /// </summary>
        public string SnackBrand { get; set; }

        /// <summary>
        /// 块Id
        /// </summary>
        public long FloorId { get; set; }

        /// <summary>
        /// 块名称
        /// </summary>
        public string FloorName { get; set; }

        /// <summary>
        /// 台卡号
        /// </summary>
        public string TableCardNo { get; set; }

        /// <summary>
        /// 桌台序号
        /// </summary>
        public int VirtualTableSerial { get; set; }

        /// <summary>
        /// 展示桌台名称：优先级：根据长单需求更改为 2 虚拟台位名称(宴会名称) -1 桌台别名(虚拟台位序列号）-3 可用语序设置的虚拟台位名称  -4 语序桌台名称 -5 默认虚拟台位名称
        /// </summary>
        public string DisplayTableName { get; set; }

        /// <summary>
        /// 台位备注
        /// </summary>
        public string TableRemark { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string OrderRemark { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 账单日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 挂账员工Id
        /// </summary>
        public long CheckoutStaffId { get; set; }

        /// <summary>
        /// 挂账员工名称
        /// </summary>
        public string CheckoutStaffName { get; set; }

        /// <summary>
        /// 上次挂账员工Id
        /// </summary>
        public long LastCheckoutStaffId { get; set; }

        /// <summary>
        /// 上次挂账员工名称
        /// </summary>
        public string LastCheckoutStaffName { get; set; }

        /// <summary>
        /// 点单员Id
        /// </summary>
        public long WaiterId { get; set; }

        /// <summary>
        /// 点单员名称
        /// </summary>
        public string WaiterName { get; set; }

        /// <summary>
        /// 营业时段Id
        /// </summary>
        public long BusinessTimespanId { get; set; }

        /// <summary>
        /// 营业时段名称
        /// </summary>
        public string BusinessTimespanName { get; set; }

        /// <summary>
        /// 是否计时(1-是 0-否)
        /// </summary>
        public int HasTimerCharge { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 总时长(分钟)
        /// </summary>
        public int TotalMinutes { get; set; }

        /// <summary>
        /// 异常标识
        /// </summary>
        public string? ExceptionFlag { get; set; }

        /// <summary>
        /// 创建积分赠送次数
        /// </summary>
        public int CreatePointTime { get; set; }

        /// <summary>
        /// 挂账积分赠送次数
        /// </summary>
        public int CheckoutPointTime { get; set; }

        /// <summary>
        /// 粉丝Id
        /// </summary>
        public long FansId { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        public long MemberId { get; set; }

        /// <summary>
        /// 会员卡Id
        /// </summary>
        public long CardId { get; set; }

        /// <summary>
        /// 卡类型Id
        /// </summary>
        public long CardTypeId { get; set; }

        /// <summary>
        /// 卡类型名称
        /// </summary>
        public string CardTypeName { get; set; }

        /// <summary>
        /// 会员名
        /// </summary>
        public string? MemberName { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string MemberMobile { get; set; }

        /// <summary>
        /// 储值卡信息
        /// </summary>
        public string CardExtra { get; set; }

        /// <summary>
        /// 重新结算次数
        /// </summary>
        public int ResettleCount { get; set; }

        /// <summary>
        /// 最后一次结算人ID
        /// </summary>
        public long LastPreBillStaffId { get; set; }

        /// <summary>
        /// 结算次数
        /// </summary>
        public int PreBillCount { get; set; }

        /// <summary>
        /// 结算账单打印次数
        /// </summary>
        public int PreBillPrintCount { get; set; }

        /// <summary>
        /// 餐台下单次数
        /// </summary>
        public int OrderDishTimes { get; set; }

        /// <summary>
        /// 应赠送金额
        /// </summary>
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 退菜金额
        /// </summary>
        public decimal ReturnDishAmount { get; set; }

        /// <summary>
        /// 菜品原价金
        /// </summary>
        public decimal ItemOriginSaleAmount { get; set; }

        /// <summary>
        /// 菜品实价金额
        /// </summary>
        public decimal ItemActualAmount { get; set; }

        /// <summary>
        /// 菜品优惠金额
        /// </summary>
        public decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 菜品总优惠金额
        /// </summary>
        public decimal ItemTotalPromoAmount { get; set; }

        /// <summary>
        /// 菜品收入金额
        /// </summary>
        public decimal ItemIncomeAmount { get; set; }

        /// <summary>
        /// 服务费原价金额
        /// </summary>
        public decimal ServiceOriginAmount { get; set; }

        /// <summary>
        /// 服务费优惠金额
        /// </summary>
        public decimal ServicePromoAmount { get; set; }

        /// <summary>
        /// 服务费金额
        /// </summary>
        public decimal ServiceActualAmount { get; set; }

        /// <summary>
        /// 服务费总优惠金额
        /// </summary>
        public decimal ServiceTotalPromoAmount { get; set; }

        /// <summary>
        /// 服务费收入金额
        /// </summary>
        public decimal ServiceIncomeAmount { get; set; }

        /// <summary>
        /// 实收金额舍入值
        /// </summary>
        public decimal AutoRoundoffAmount { get; set; }

        /// <summary>
        /// 总原价金额
        /// </summary>
        public decimal TotalOriginAmount { get; set; }

        /// <summary>
        /// 总实价金额
        /// </summary>
        public decimal TotalActualAmount { get; set; }

        /// <summary>
        /// 不含其他优惠 （其他优惠包含，包吃包喝优惠，退菜赠送累计优惠）
        /// </summary>
        public decimal TotalPromoAmountExcludeOther { get; set; }

        /// <summary>
        /// 总优惠金额
        /// </summary>
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 总收入金额
        /// </summary>
        public decimal TotalIncomeAmount { get; set; }

        /// <summary>
        /// 支付后菜品优惠金额
        /// </summary>
        public decimal PaidPromoAmount { get; set; }

        /// <summary>
        /// 结账金额
        /// </summary>
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 支付菜品收入金额
        /// </summary>
        public decimal PaidIncomeAmount { get; set; }

        /// <summary>
        /// 服务费额外数据
        /// </summary>
        public string ServiceFeeExtra { get; set; }

        /// <summary>
        /// 原始税额
        /// </summary>
        public decimal OriginalTaxAmount { get; set; }

        /// <summary>
        /// 最终税额
        /// </summary>
        public decimal FinalTaxAmount { get; set; }

        /// <summary>
        /// 集单优惠金额
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 开单终端Id
        /// </summary>
        public long TerminalId { get; set; }

        /// <summary>
        ///开单终端名称
        /// </summary>
        public string TerminalName { get; set; }

        /// <summary>
        /// 线上ID（外卖、小程序、abq用餐码）
        /// </summary>
        public string? OnlineOrderIds { get; set; }

        /// <summary>
        /// 预定单Id
        /// </summary>
        public long BookOrderId { get; set; }

        /// <summary>
        /// 预订单额外数据
        /// </summary>
        public string? BookOrderExtra { get; set; }

        /// <summary>
        /// 第三方订单额外数据
        /// </summary>
        public string? ThirdOrderExtra { get; set; }

        /// <summary>
        /// 第三方单号
        /// </summary>
        public string? ThirdOrderId { get; set; }

        /// <summary>
        /// 最后一次操作订单的人（开台人、上菜员工、点菜员工、加菜员工）（业务逻辑中用到）
        /// </summary>
        public long LastLockStaffId { get; set; }

        /// <summary>
        /// 业务额外数据(存储状态等信息，主要用于业务判断，格式：JSON)
        /// </summary>
        public string? BusinessExtra { get; set; }

        /// <summary>
        /// 订单锁单状态： 0未锁单 1已锁单 2跟台锁单
        /// </summary>
        public int LockStatus { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 菜品支付优惠
        /// </summary>
        public decimal ItemPayPromoAmount { get; set; }

        /// <summary>
        /// 服务费支付优惠
        /// </summary>
        public decimal ServicePayPromoAmount { get; set; }

        /// <summary>
        /// 厨打方案Id
        /// </summary>
        public long CookMenuId { get; set; }

        /// <summary>
        /// 厨打方案名称
        /// </summary>
        public string? CookMenuName { get; set; }

        /// <summary>
        /// 是否宴会订单(0-不是 1-是)
        /// </summary>
        public int IsBanquet { get; set; }

        /// <summary>
        /// 营销方案Id
        /// </summary>
        public long LevelId { get; set; }

        /// <summary>
        /// 营销方案名称
        /// </summary>
        public string? LevelName { get; set; }

        /// <summary>
        /// 原因备注
        /// </summary>
        public string CancelReason { get; set; }

        /// <summary>
        /// 取消原因Id
        /// </summary>
        public long CancelReasonId { get; set; }

        /// <summary>
        /// 取消额外数据
        /// </summary>
        public string CancelExtra { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 宴会类型Id
        /// </summary>
        public long BanquetType { get; set; }

        /// <summary>
        /// 宴会类型名称
        /// </summary>
        public string? BanquetTypeName { get; set; }

        /// <summary>
        /// 权益卡Id
        /// </summary>
        public long EquitiesCardId { get; set; }

        /// <summary>
        /// 权益卡名称
        /// </summary>
        public string? EquitiesCardName { get; set; }

        /// <summary>
        /// 最后一次结算人
        /// </summary>
        public string LastPreBillStaff { get; set; }

        /// <summary>
        /// 最后一次结算时间
        /// </summary>
        public DateTime LastPreBillTime { get; set; }

        /// <summary>
        /// 台位备注最后一次修改记录
        /// </summary>
        public string TableRemarkExtra { get; set; }

        /// <summary>
        /// 换台Extra信息
        /// </summary>
        public string? ChangeTableExtra { get; set; }

        /// <summary>
        /// 订单流水号 需跟随订单，以保证多终端中能对应上
        /// </summary>
        public string FlowNo { get; set; }

        /// <summary>
        /// 品牌/门店业态编号
        /// </summary>
        public string? BrandNo { get; set; }

        /// <summary>
        /// 挂账终端Id
        /// </summary>
        public long CheckoutTerminalId { get; set; }

        /// <summary>
        /// 挂账终端名称
        /// </summary>
        public string? CheckoutTerminalName { get; set; }

        /// <summary>
        /// 是否跨天结账（0-否；1-是）
        /// </summary>
        public int IsCrossDayPay { get; set; }

        /// <summary>
        ///是否测试单
        /// </summary>
        public int IsTest { get; set; }

        /// <summary>
        /// 挂账营业日期
        /// </summary>
        public DateTime CheckoutBusinessDate { get; set; }

        /// <summary>
        /// 挂账营业时段名称
        /// </summary>
        public string? CheckoutBusinessTimespanName { get; set; }

        /// <summary>
        /// 多余收银金额（借温收银）
        /// </summary>
        public decimal OverflowIncomeAmount { get; set; }

        /// <summary>
        /// 备料金
        /// </summary>
        public decimal PrepareAmount { get; set; }

        /// <summary>
        /// 是否已日结
        /// </summary>
        public int IsReconciliation { get; set; }

        /// <summary>
        /// 是否退备料金  0是否 1已退 2退备料金
        /// </summary>
        public int ReturnStatus { get; set; }

        /// <summary>
        /// 订单渠道类型
        /// </summary>
        public ChannelType ChannelType { get; set; }

        /// <summary>
        /// 订单来源（当前订单是从哪里过来的）
        /// </summary>
        public OrderSourceType OrderSource { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// 订单属性
        /// </summary>
        public OrderPropertyType OrderProperty { get; set; }

        /// <summary>
        /// 确认重量状态
        /// </summary>
        public OrderDishConfirmWeightStatus DishConfirmWeightStatus { get; set; }

        /// <summary>
        /// 叫号状态
        /// </summary>
        public OrderDishWaitCallStatus DishWaitCallStatus { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public DiningOrderStatus OrderStatus { get; set; }

        /// <summary>
        /// 当前品牌类型
        /// </summary>
        public SnackBrandNoType BrandNoType { get; set; }

        /// <summary>
        /// 厨打方案（1-普通厨打  2-宴会厨打）
        /// </summary>
        public CookMenuType CookMenuType { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        [JsonIgnore]
        [CompareIgnore]
        [AdaptIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<string> RemakList
        {
            // Parsed again on every read, so each call returns a fresh list; edits to it never
            // reach OrderRemark. To add or drop a remark, serialize a new list back into
            // OrderRemark.
            get
            {
                // Null, empty or whitespace-only OrderRemark yields an empty list rather than
                // going to the deserializer.
                if (string.IsNullOrWhiteSpace(OrderRemark))
                {
                    return new List<string>();
                }

                // OrderRemark holds a JSON array of strings, not plain text; a plain-text remark
                // would have to be parsed as JSON here.
                var list = OrderRemark.Deserialize<List<string>>();
                // Blank entries are dropped, so ["a", "", " "] yields ["a"] and leaves no empty
                // gaps for RemakStr to join.
                list.RemoveAll(string.IsNullOrWhiteSpace);
                return list;
            }
        }

        /// <summary>
        ///  订单备注
        /// </summary>
        [JsonIgnore]
        [CompareIgnore]
        [AdaptIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string RemakStr
        {
            get
            {
                // Goes through RemakList, so this also re-parses OrderRemark on each read.
                var list = RemakList;
                if (list?.Count > 0)
                {
                    // Comma-joined in stored order; for example, ["no ice", "less salt"] gives "no
                    // ice,less salt".
                    return string.Join(",", list);
                }

                // An empty list gives an empty string, never null.
                return "";
            }
        }

        /// <summary>
        /// Cache for the parsed view. It is filled on first read and cleared by RefreshExtra; it is
        /// not cleared when ChangeTableExtra is set directly.
        /// </summary>
        private ChangeTableExtraVModel? _changeTableExtraVm;
        /// <summary>
        /// 换台额外数据
        /// </summary>

        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ChangeTableExtraVModel? ChangeTableExtraVm
        {
            // Lazily parsed and cached, so later reads return the same instance. Edits to that
            // instance stay in memory only until RefreshExtra writes them back to
            // ChangeTableExtra.
            get
            {
                // Once cached, later changes made straight to ChangeTableExtra are not seen until
                // RefreshExtra resets the cache.
                if (_changeTableExtraVm == null)
                {
                    if (!string.IsNullOrWhiteSpace(this.ChangeTableExtra))
                    {
                        _changeTableExtraVm =
                            this.ChangeTableExtra.Deserialize<ChangeTableExtraVModel>();

                    }
                    // Covers both a blank source string and a deserializer that yields null, so
                    // callers never need a null check even though the type is nullable.
                    _changeTableExtraVm ??= new ChangeTableExtraVModel();
                }

                return _changeTableExtraVm;
            }
        }
        /// <summary>
        /// 刷新换台额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshExtra(ChangeTableExtraVModel model)
        {
            // Writes the text first and then clears the cache, so the next read re-parses what was
            // stored. The view is then a new instance rather than the model passed in.
            this.ChangeTableExtra = model.Serialize();
            _changeTableExtraVm = null;
        }

        /// <summary>
        /// Same lazy cache rules as the change-table view. It is cleared only by the matching
        /// RefreshExtra overload.
        /// </summary>
        private CancelOrderExtraVModel? _cancelOrderExtraVm;
        /// <summary>
        /// 取消额外数据
        /// </summary>

        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public CancelOrderExtraVModel? CancelOrderExtraVm
        {
            // Parsed once and cached; direct assignment to CancelExtra afterwards does not update
            // this view.
            get
            {
                if (_cancelOrderExtraVm == null)
                {
                    if (!string.IsNullOrWhiteSpace(this.CancelExtra))
                    {
                        _cancelOrderExtraVm =
                            this.CancelExtra.Deserialize<CancelOrderExtraVModel>();

                    }
                    // A blank CancelExtra still yields a usable empty model, so reads do not tell
                    // "never cancelled" apart from "cancelled with no extra data".
                    _cancelOrderExtraVm ??= new CancelOrderExtraVModel();
                }

                return _cancelOrderExtraVm;
            }
        }

        /// <summary>
        /// 刷新取消额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshExtra(CancelOrderExtraVModel model)
        {
            // Overloads are chosen by the argument's type, so each model type updates only its own
            // backing string and cache.
            this.CancelExtra = model.Serialize();
            _cancelOrderExtraVm = null;
        }

        /// <summary>
        /// Cache for BusinessExtra; holds the status flags used in business checks. Reset only
        /// through RefreshExtra(OrderBusinessExtraVModel).
        /// </summary>
        private OrderBusinessExtraVModel? _businessExtraVm;

        /// <summary>
        /// 订单额外数据
        /// </summary>

        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public OrderBusinessExtraVModel? BusinessExtraVm
        {
            // Mutating the returned model without calling RefreshExtra leaves BusinessExtra
            // unchanged. Anything that serializes or stores the order would then miss those
            // changes.
            get
            {

                if (_businessExtraVm == null)
                {
                    if (!string.IsNullOrWhiteSpace(this.BusinessExtra))
                    {
                        _businessExtraVm =
                            this.BusinessExtra.Deserialize<OrderBusinessExtraVModel>();

                    }
                    // Ensures a non-null model even when BusinessExtra is empty or parses to null.
                    _businessExtraVm ??= new OrderBusinessExtraVModel();
                }

                return _businessExtraVm;
            }
        }

        /// <summary>
        /// 刷新额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshExtra(OrderBusinessExtraVModel model)
        {
            // Serialize before clearing the cache; if the order were reversed, a read in between
            // would re-parse stale text.
            this.BusinessExtra = model.Serialize();
            _businessExtraVm = null;
        }

        /// <summary>
        /// Cache for the booking-order view; same rules as the other extra-data caches.
        /// </summary>
        private BookOrderExtraVModel? _bookOrderExtraVm;

        /// <summary>
        /// 预订单额外数据
        /// </summary>

        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public BookOrderExtraVModel? BookOrderExtraVm
        {
            get
            {

                if (_bookOrderExtraVm == null)
                {
                    if (!string.IsNullOrWhiteSpace(this.BookOrderExtra))
                    {
                        _bookOrderExtraVm =
                            this.BookOrderExtra.Deserialize<BookOrderExtraVModel>();

                    }
                    // An order with no booking data still returns an empty BookOrderExtraVModel,
                    // never null.
                    _bookOrderExtraVm ??= new BookOrderExtraVModel();
                }
                return _bookOrderExtraVm;
            }
        }

        /// <summary>
        /// 刷新额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshExtra(BookOrderExtraVModel model)
        {
            this.BookOrderExtra = model.Serialize();
            _bookOrderExtraVm = null;
        }

        /// <summary>
        /// Cache for the third-party order view; same lazy-parse and reset rules.
        /// </summary>
        private ThirdOrderExtraVModel? _thirdOrderExtraVm;
        /// <summary>
        /// 第三方订单额外数据
        /// </summary>

        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ThirdOrderExtraVModel? ThirdOrderExtraVm
        {
            get
            {
                if (_thirdOrderExtraVm is null)
                {
                    if (!string.IsNullOrWhiteSpace(this.ThirdOrderExtra))
                    {
                        _thirdOrderExtraVm =
                            this.ThirdOrderExtra.Deserialize<ThirdOrderExtraVModel>();

                    }
                    // Fallback empty model when ThirdOrderExtra is blank or parses to null.
                    _thirdOrderExtraVm ??= new ThirdOrderExtraVModel();
                }

                return _thirdOrderExtraVm;
            }
        }

        /// <summary>
        /// 刷新额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshExtra(ThirdOrderExtraVModel model)
        {
            this.ThirdOrderExtra = model.Serialize();
            _thirdOrderExtraVm = null;
        }

        /// <summary>
        /// Cache for the service-fee view; same lazy-parse and reset rules.
        /// </summary>
        private ServiceFeeExtraVModel? _serviceFeeExtraVm;

        /// <summary>
        /// 服务费额外数据
        /// </summary>
        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ServiceFeeExtraVModel? ServiceFeeExtraVm
        {
            get
            {
                if (_serviceFeeExtraVm is null)
                {
                    if (!string.IsNullOrWhiteSpace(this.ServiceFeeExtra))
                    {
                        _serviceFeeExtraVm = this.ServiceFeeExtra.Deserialize<ServiceFeeExtraVModel>();
                    }
                    // Fallback empty model when ServiceFeeExtra is blank or parses to null.
                    _serviceFeeExtraVm ??= new ServiceFeeExtraVModel();
                }
                return _serviceFeeExtraVm;
            }
        }
        /// <summary>
        /// Stores the serialized model in ServiceFeeExtra and drops the cache, so the next
        /// ServiceFeeExtraVm read re-parses it.
        /// </summary>
        public void RefreshExtra(ServiceFeeExtraVModel model)
        {
            this.ServiceFeeExtra = model.Serialize();
            _serviceFeeExtraVm = null;
        }
    }
}
