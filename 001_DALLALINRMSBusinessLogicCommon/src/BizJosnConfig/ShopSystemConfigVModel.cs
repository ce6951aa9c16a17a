/*
 * Holds one shop's settings as mutable properties with two layers of defaults. Property
 * initializers give every instance its starting values. InitializeShopConfig runs when the
 * constructor gets true, or whenever it is called later, and overwrites a fixed subset: ordering,
 * serial numbers, printing, handover, business day, reservations, deposits, and the nested
 * takeout, invoice and table-card colour objects. Anything that method does not touch keeps its
 * current value. For most plain int switches that is 0, and for arrays, lists without initializers
 * and nested objects it is null. VoiceCallContentFormat is the only derived member; it turns
 * VoiceCallContent and the prefix and suffix strings into a pickup call template.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// Instances built without initialization leave ShopTakeoutConfig, ShopElectronicInvoiceConfig
    /// and TableBackgroupCardCustomColor null, so code reading them must handle null unless
    /// InitializeShopConfig has run.
    /// </summary>
    public class ShopSystemConfigVModel
    {
        /// <summary>
        /// A call with no arguments binds to this constructor rather than the optional-parameter
        /// one, because C# prefers a candidate that omits no optional parameter; both paths end
        /// with isInitialize false, so only initializer defaults apply.
        /// </summary>
        public ShopSystemConfigVModel() : this(false)
        {
        }

        /// <summary>
        /// Property initializers run before this body, so when isInitialize is true
        /// InitializeShopConfig overwrites them; for example SerialNumberRangeMax goes from 0 to
        /// 99999 and IsBookNameImmersionTable from false to true.
        /// </summary>
        public ShopSystemConfigVModel(bool isInitialize = false)
        {
            // With false the object keeps initializer defaults only.
            if (isInitialize)
            {
                InitializeShopConfig();
            }
        }
        /// <summary>
        /// 点单方式 设置
        /// </summary>
        public int OrderingMode { get; set; } = 3;
        /// <summary>
        /// 不订不结页面设置菜品用餐时间限制 设置
        /// </summary>
        public int MealTimeLimitDuration { get; set; } = 10;

        /// <summary>
        /// 单品优惠折扣 设置
        /// </summary>
        public int SingleItemDiscount { get; set; } = 1;

        /// <summary>
        /// 单品优惠折扣 是否设置指定固定值，不为0表示指定固定值
        /// </summary>
        public List<decimal> SingleItemDiscountFixedValue { get; set; } = new List<decimal>();

        /// <summary>
        /// 单品优惠减免 设置
        /// </summary>
        public int SingleItemReduction { get; set; } = 1;

        /// <summary>
        /// 单品优惠减免 是否设置指定固定值，不为0表示指定固定值
        /// </summary>
        public List<decimal> SingleItemReductionFixedValue { get; set; } = new List<decimal>();

        /// <summary>
        /// 整单优惠折扣 设置
        /// </summary>
        public int EntireOrderDiscount { get; set; } = 1;

        /// <summary>
        /// 整单优惠折扣 是否设置指定固定值，不为0表示指定固定值
        /// </summary>
        public List<decimal> EntireOrderDiscountFixedValue { get; set; } = new List<decimal>();

        /// <summary>
        /// 整单优惠减免 设置
        /// </summary>
        public int EntireOrderReduction { get; set; } = 1;

        /// <summary>
        /// 整单优惠减免 是否设置指定固定值，不为0表示指定固定值
        /// </summary>
        public List<decimal> EntireOrderReductionFixedValue { get; set; } = new List<decimal>();

        /// <summary>
        /// 结账流水号 跳过指定号码
        /// </summary>
        public int[] SkipSpecifiedNumber { get; set; } = Array.Empty<int>();

        /// <summary>
        /// 结账流水号 跳过尾号
        /// </summary>
        public int[] SkipTheEndingNumber { get; set; } = Array.Empty<int>();

        /// <summary>
        /// 结账流水号规则 设置
        /// </summary>
        public List<SerialNumberRule> SerialNumberRules { get; set; } = new List<SerialNumberRule>();

        /// <summary>
        /// One entry of SerialNumberRules; nothing here checks that RangeMin is at most RangeMax or
        /// that Index values are unique, and InitializeShopConfig neither creates nor clears these
        /// entries.
        /// </summary>
        public class SerialNumberRule
        {
            /// <summary>
            /// 序列号
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// 指定取号单渠道
            /// </summary>
            public int SerialNumberRuleOrderSource { get; set; }

            /// <summary>
            /// 初始化号码
            /// </summary>
            public int InitialNumberType { get; set; }

            /// <summary>
            /// 最小值
            /// </summary>
            public int RangeMin { get; set; }

            /// <summary>
            /// 最大值
            /// </summary>
            public int RangeMax { get; set; }

            /// <summary>
            /// 前缀
            /// </summary>
            public string Prefix { get; set; }
        }

        /// <summary>
        /// 命令库 设置
        /// </summary>
        public List<string> CommandLibrary { get; set; } = new List<string>();

        /// <summary>
        /// 勾选需要同步的外卖平台
        /// </summary>
        public List<ThirdPlatformType> SelectTakeoutPlatformsToSync { get; set; } = new List<ThirdPlatformType>();

        /// <summary>
        /// 随心呼点单号打印设置 设置
        /// </summary>
        public int PlatformTakeoutReservationPickupPrintSettings { get; set; } = 1;

        /// <summary>
        /// 线下支付后反结单退款时限 
        /// </summary>
        public int ReverseCheckoutRefundTimeLimitSettings { get; set; } = 1;

        /// <summary>
        /// 手动标记已取餐 设置
        /// </summary>
        public int ManuallyMarkAsPickedUp { get; set; } = 1;

        /// <summary>
        /// 标记为已接单后多少分钟自动标记为已取餐 设置
        /// </summary>
        public int AutoMarkAsPickedUpAfterAcceptingTime { get; set; } = 30;

        /// <summary>
        /// 叫号通知终端 设置
        /// </summary>
        public int[] CallNotificationTerminal { get; set; } = new int[] { (int)CallNotificationPage.KitchenDisplayScreen };

        /// <summary>
        /// 语音叫号广播内容 设置
        /// </summary>
        public int VoiceCallContent { get; set; } = 1;

        /// <summary>
        /// 叫号广播次数 设置
        /// </summary>
        public int CallNumberBroadcastCount { get; set; } = 3;

        /// <summary>
        /// 订单可显示类型 设置
        /// </summary>
        public int[] DisplayedOrderType { get; set; } = new int[] { 1, 2 };

        /// <summary>
        /// 菜品显示单位 设置
        /// </summary>
        public int DishDisplayUnit { get; set; } = 1;

        /// <summary>
        /// 预计等餐时间计算规则 设置
        /// </summary>
        public int WaitingTimeCalculationRule { get; set; } = 1;

        /// <summary>
        /// 预留时间多久显示包厢标签（分钟）
        /// </summary>
        public int ReservationLabelDisplayTimeBeforeBooking { get; set; } = 30;

        /// <summary>
        /// 预约提醒 提前多久
        /// </summary>
        public int ReminderMinutesBeforeReservation { get; set; } = 30;


        /// <summary>
        /// 预约单超时自动处理 单据超时多久自动失效（单位分钟）
        /// </summary>
        public int ReservationExpireTimeAfterTimeout { get; set; } = 30;


        /// <summary>
        /// 默认的结账方式 设置
        /// </summary>
        public int DefaultCollectionType { get; set; } = 1;

        /// <summary>
        /// 限制POS退剩余金额 设置
        /// </summary>
        public int RestrictPosDepositRefund { get; set; } = 1;

        /// <summary>
        /// 押金应用模块 设置
        /// </summary>
        public int[] DepositApplicationModule { get; set; } = new int[] { (int)ModuleTypeEnum.OtherOrder, (int)ModuleTypeEnum.PackageOrder };

        /// <summary>
        /// 押金收取方式 设置
        /// </summary>
        public int DepositCollectionMethod { get; set; } = 1;

        /// <summary>
        /// 酒存品设置 设置
        /// </summary>
        public int StoredWineProducts { get; set; } = 1;

        /// <summary>
        /// 初始化门店设置
        /// </summary>
        public void InitializeShopConfig()
        {
            #region 点单方式 设置
            // The method is public, so it can run on an instance that has already been changed;
            // this line restores OrderingMode to 3, the same value its initializer gives, and the
            // other repeated values in the method work the same way.
            OrderingMode = 3;
            // Each switch in this block is set to 1; neighbouring settings left out, such as
            // MealTimeLimitReminder, CustomerCannotAddMoreDishesToOrder and
            // DishArrangementPreorder, keep whatever they held, which is 0 on a fresh instance.
            AutoClearTable = 1;
            TableLocking = 1;
            AutoTableLockingSettings = 1;
            TableCardAmountFloorShow = 1;
            SupportTemporaryCookingMethods = 1;
            MultiDeviceOrderingControl = 1;
            DishRemarksDisplay = 1;
            MergeSameDishesWhenAddingToCart = 1;
            // QuickOrderCreateBillSelectDinerCountFirst and GroupOrderedSelectTable, declared
            // between this setting and the banquet ones, are not part of the block and stay
            // untouched.
            ValidateGroupBuyingVoucherWhenOpeningTable = 1;
            // Both banquet switches are turned on together here; the method sets no seat count of
            // its own.
            OrderSupportBanquetSeatsCount = 1;
            AutoMultiplyByBanquetSeatsWhenAddingDishes = 1;
            #endregion

            #region 结账流水号 设置
            // SerialNumberType starts at 1 here; on an instance that was not initialized it is 0.
            SerialNumberType = 1;
            SerialNumberRangeMin = 0;
            // The range becomes 0 to 99999, which is 100000 numbers; without this call both bounds
            // are 0, because SerialNumberRangeMax has no initializer.
            SerialNumberRangeMax = 99999;
            // Each order channel's queue-number setting is set to 1 one by one;
            // IsTakeoutGenerateSerialNumber, declared among them, is not set and stays false on a
            // fresh instance.
            OtherSerialNumberType = 1;
            PosOrderSerialNumberType = 1;
            PosTakeoutSerialNumberType = 1;
            ScanOrderSerialNumberType = 1;
            ScanTakeoutSerialNumberType = 1;
            TakeoutSerialNumberType = 1;
            #endregion

            #region 命令库 设置
            // A new empty list replaces the old one instead of clearing it, so a reference a
            // caller already holds keeps its entries and no longer tracks this object;
            // SerialNumberRules and the skip-number arrays are not reset at all.
            CommandLibrary = new List<string>();
            #endregion
            #region 顾客下单成功后打印单如何设置
            // Bill and customer-menu printing default to 1;
            // DefaultCheckPrintKitchenOrderWhenModifyingWeight is not part of this block and stays
            // 0 on a fresh instance.
            DefaultCheckPrintBill = 1;
            DefaultCheckPrintCustomerMenu = 1;
            // CustomerViewOrderPrintType and KitchenOrderPrintType have no initializers, so
            // without this method they stay null until assigned directly; here each gets a
            // one-element array.
            CustomerViewOrderPrintType = new int[] { (int)CustomerViewOrderPrintTypeEnums.DefaultUnprintedItemsPrinting };
            DefaultCheckPrintKitchenOrder = 1;
            KitchenOrderPrintType = new int[] { (int)KitchenOrderPrintTypeEnums.PrintNewItems };
            #endregion

            #region 收银小票展示
            // Only these three receipt settings are set; CashierReceiptMarkDiscountableDishes and
            // the other printing switches in the property list stay 0 on a fresh instance.
            DiscountableIdentifier = 1;
            PromotionActivityNamePrinting = 1;
            AdditiveQuantityPrintRule = 1;
            #endregion

            // Set to 1 here, while ShouldSyncDishAvailableQuantityToTakeoutPlatforms is not and
            // stays 0 on a fresh instance.
            AutoArrangeSoldOutDishesToEnd = 1;

            #region 手动标记已取餐 设置
            // Repeats the initializer value 1, so a call on a changed instance restores manual
            // pickup marking; AutoMarkAsPickedUpAfterAcceptingTime is not reset and keeps its
            // current minutes.
            ManuallyMarkAsPickedUp = 1;
            #endregion

            #region 跨天反结算订单归属营业日设置
            // Only the business-date attribution is set; ReverseCheckoutRefundTimeSettings and its
            // type keep their current values, which are 0 on a fresh instance.
            CrossDayAntiSettlementOrderBusinessDateAttribution = 1;
            #endregion

            #region 交接班功能 设置
            // Handover is turned on with mode 1; the IsHandover…PayInCludeBusinessPay switches are
            // not touched.
            IsOpenHandover = 1;
            HandoverMode = 1;
            // HandoverType gets 2 while the other handover values here get 1.
            HandoverType = 2;
            // By the property's own note, 1 counts online revenue into offline revenue and 2
            // counts it into online revenue.
            HandoverOnlineBelongMode = 1;
            #endregion

            #region 营业日功能开启 
            // The business day is turned on with DaySettlementMode 2;
            // NotAllowDaySettlementWithNoSettlementOrder, DaySettlementRemindByNewOrder and
            // PostClosureExpiryReminder are left as they are.
            IsOpenDaySettlement = 1;
            DaySettlementMode = 2;
            #endregion

            #region 快消品过期提醒 公告设置
            // Both expiry announcements are set to 1; MaterialRunOutOrLoss is not.
            ExpiringSoonAnnouncement = 1;
            ExpiredAnnouncement = 1;
            #endregion

            #region 预约服务 设置
            // By the property's note, 1 means the reservation service is used and 2 means it is
            // not.
            UseReservationService = 1;
            // Overrides the initializer value false with true.
            IsBookNameImmersionTable = true;
            // This property has no initializer, so it stays null until this array of 1 and 2 is
            // assigned.
            AutoFillTableRemarksWithReservationName = new int[] { 1, 2 };
            // The three booking enums get named members rather than raw numbers;
            // ReservationRequiredInfo and the two SMS text properties are not set.
            DefaultReservationTimeMode = BookingTimeType.BookingTime;
            ShowReservationTableCardFollower = BookingFollowerShowType.NotShow;
            ShowTableNumberInReservationSms = BookingTableTextType.ShowTableAndArea;
            #endregion

            #region 使用押金服务
            // By the property's note, method 1 adds the fee to the table-opening dishes
            // automatically; UseDepositService itself is not set here and stays 0 on a fresh
            // instance.
            FeeCollectionMethod = 1;
            // RemindUseDepositAtCheckout, DepositSettings and DepositCollectionAmount keep their
            // current values; DepositCollectionMethod keeps its own initializer value 1.
            DepositHandlingPolicyForRemainingBalance = 1;
            #endregion

            #region 线上外卖单配置
            // A new object replaces any existing takeout config, with auto accept on and rule 1;
            // its other members take that class's own defaults, for example
            // BookAndSelfPickupOrderPrintTimeRule 1 and ManualAcceptOrderAmount 0.
            ShopTakeoutConfig = new ShopTakeoutConfigVModel()
            {
                IsEnableAutoAccept = true,
                AutoAcceptRule = 1
            };
            #endregion

            #region 电子发票配置

            // A fresh invoice config keeps its own defaults: IsEnable 0, platform and open type
            // from their enum initializers, code validation on the Validate member, and all text
            // fields null.
            ShopElectronicInvoiceConfig = new ShopElectronicInvoiceConfigModel();

            #endregion
            // Sits outside any region and sets the status colours as hex strings, with PrePaid and
            // Book sharing one value; the wallpaper fields and CardColorType keep their defaults.
            TableBackgroupCardCustomColor = new TableBackgroupCardCustomColorVModel()
            {
                NotOrder = "#EC6E1B",
                OrderPlace = "#00A3AD",
                ClearTable = "#8AA2C2",
                PrePaid = "#0665E6",
                Book = "#0665E6",
                Free = "#f0f4f6"
            };
        }
        /// <summary>
        /// 叫号取餐开关
        /// </summary>
        public int CallNumberPickupSwitch { get; set; }

        /// <summary>
        /// 选择“叫号取餐”后,支持叫号的订单来源
        /// </summary>
        public List<int> OrderSource { get; set; }

        /// <summary>
        /// “叫号取餐”开启后 订单取餐展示方式
        /// </summary>
        public int OrderDisplaySorting { get; set; }

        /// <summary>
        /// 叫号超时多久标记为已取餐
        /// </summary>
        public int AutoMarkAsPickedUpAfterCallTimeout { get; set; }
        /// <summary>
        /// 叫号后自动更新订单取餐时间
        /// </summary>
        public int AutoUpdatePickupTimeAfterCallNumber { get; set; } = 0;

        /// <summary>
        /// 叫号取餐按窗口叫号（多窗口情况下）
        /// </summary>
        public int CallNumberByPickupWindow { get; set; }

        /// <summary>
        /// InitializeShopConfig switches this to 1; with initializer defaults only, it is 0.
        /// </summary>
        public int AutoClearTable { get; set; }

        //用餐时长提醒
        public int MealTimeLimitReminder { get; set; }

        //已加入购物车顾客不能继续点菜
        public int CustomerCannotAddMoreDishesToOrder { get; set; }

        //开台锁定单号设置
        public int TableLocking { get; set; }

        //自动锁台设置
        public int AutoTableLockingSettings { get; set; }

        //菜品安排优先排单
        public int DishArrangementPreorder { get; set; }

        //开台就显示餐桌卡片金额
        public int TableCardAmountFloorShow { get; set; }

        //反结单自动打印账单
        public bool OrderRefundAutoPrint { get; set; } = false;
        //支持临时做法
        public int SupportTemporaryCookingMethods { get; set; }

        //不订不结完结反结需提醒
        public int FastFoodSupportsOrderFirstPayLater { get; set; }

        //点菜后不直接进入结算页面
        public int SnackOrderdNotToSettlePage { get; set; }

        //营业日开启后，最新数据产生前，自动加购菜品到电子秤
        public long AutoAddItemsOnScale { get; set; } = 0;

        //允许门店多设备同时操作餐桌点菜
        public int MultiDeviceOrderingControl { get; set; }

        //右侧菜品名称展示余菜备注
        public int DishRemarksDisplay { get; set; }

        //点菜时合并相同菜品
        public int MergeSameDishesWhenAddingToCart { get; set; }

        //开台时校验团购券
        public int ValidateGroupBuyingVoucherWhenOpeningTable { get; set; }

        //开台时先显示人数选择
        public int QuickOrderCreateBillSelectDinerCountFirst { get; set; }

        //允许多人开单
        public int GroupOrderedSelectTable { get; set; }

        //宴会开台增加宴会席位数
        public int OrderSupportBanquetSeatsCount { get; set; }

        //点菜时自动乘宴会席位数
        public int AutoMultiplyByBanquetSeatsWhenAddingDishes { get; set; }

        //流水号类型
        public int SerialNumberType { get; set; }

        //流水号类型=自己设置流水号范围时的最小范围
        public int SerialNumberRangeMin { get; set; } = 0;

        //流水号类型=自己设置流水号范围时的最大范围
        public int SerialNumberRangeMax { get; set; }

        //外卖单号自动生成与各关联门店同步 设置
        public bool IsTakeoutGenerateSerialNumber { get; set; }

        //单号对每个门店适用队列号 设置
        public int OtherSerialNumberType { get; set; }

        //PC点单 单号对每个门店适用队列号 设置
        public int PosOrderSerialNumberType { get; set; }

        //PC开启外卖订单 单号对每个门店适用队列号 设置
        public int PosTakeoutSerialNumberType { get; set; }

        //扫码点单 单号对每个门店适用队列号 设置
        public int ScanOrderSerialNumberType { get; set; }

        //扫码开外卖订单 单号对每个门店适用队列号 设置
        public int ScanTakeoutSerialNumberType { get; set; }

        //开启外卖 单号对每个门店适用队列号 设置
        public int TakeoutSerialNumberType { get; set; }

        //取餐确认码校验方式
        public int MealPickupMode { get; set; }

        //未叫号取餐提醒
        public int NotMealNumberRemind { get; set; }

        //允许录入多个号码
        public bool OrderMultipleNumber { get; set; }

        //【门店结账页面】默认打印单据
        public int DefaultCheckPrintBill { get; set; }

        //修改称重后订单默认打印厨打
        public int DefaultCheckPrintKitchenOrderWhenModifyingWeight { get; set; }

        //【顾客查看订单页面】默认打印单据
        public int DefaultCheckPrintCustomerMenu { get; set; }

        //既签支持多次打印，但未打印菜品首选打印
        public int[] CustomerViewOrderPrintType { get; set; }

        //【门店结账页面】默认厨打
        public int DefaultCheckPrintKitchenOrder { get; set; }

        //厨打类型
        public int[] KitchenOrderPrintType { get; set; }

        //收银小票中打折菜品右上角是否显示“折”标记
        public int CashierReceiptMarkDiscountableDishes { get; set; }

        //单品优惠可打折菜品右上角标识
        public int DiscountableIdentifier { get; set; }

        //厨打打印加催信息为红黑字
        public int PrintKitchenOrderReturnStartUrgeInfoInRedFont { get; set; }

        //计量单位类菜品打印小票和厨打显示规格名称
        public int PrintSpecificationNameForDishUnit { get; set; }

        //计量单位类菜品打印小票和厨打显示规格名称
        public int[] DishUnitPrintSpecNameReceiptType { get; set; }

        //外卖订单打印，使用堂食菜品名称打印
        public int PrintTakeoutDishesByDineInNames { get; set; }

        //外卖订单的菜品会根据堂食菜品名称打印
        public int[] TakeoutDishPrintTypeByDineInName { get; set; }

        //平台的退款订单默认打印
        public int ThirdPartyPlatformsRefundDefaultPrint { get; set; }

        //外卖单支持拼台打印
        public int MergePrintForJoinedTables { get; set; }

        //套餐菜品打印不打印套餐子菜品
        public int DoNotPrintPackageSubDishes { get; set; }


        //不打印子菜品的单据
        public int[] NotPrintPackageSubDishReceiptType { get; set; }

        //套餐菜品打印不打印套餐壳
        public int DoNotPrintPackageShell { get; set; }

        /// <summary>
        /// InitializeShopConfig does not set this, so it is 0 unless assigned directly.
        /// </summary>
        public int BuffetFreeDishPrintSellingPrice { get; set; }//全场兜底菜在单据上显示原始售价

        //产品单一规格名称打印
        public int ProductSingleSpecificationNamePrinting { get; set; }

        //启用外卖全单小票模板
        public int EnableTakeoutBillReceiptTemplate { get; set; }

        //多人点单，促销活动名称打印
        public int PromotionActivityNamePrinting { get; set; }

        //加购数量打印规则
        public int AdditiveQuantityPrintRule { get; set; }

        //菜品点击阈值预警开关
        public int DishNotConfiguredPrintAlert { get; set; }

        //自动将售罄菜品排序至末尾
        public int AutoArrangeSoldOutDishesToEnd { get; set; }

        //是否允许互动平台已发布全部门店售罄菜品的上架
        public int ShouldSyncDishAvailableQuantityToTakeoutPlatforms { get; set; }

        //预约单打印时间
        public int PreOrderPrintTime { get; set; } = 0;

        //自动完单设置
        public int AutoFinishOrder { get; set; }

        //自提单打印时间
        public int SelfPickupOrderPrintTime { get; set; }

        //自动抹零设置
        public int AutoRoundDownRule { get; set; }

        //收银POS端按“立即支付”后，订单状态的状态控制
        public int PosPaymentCompletedNotAutoFinishOrder { get; set; }

        //扫码点餐端下单后，进入已支付页面上的“立即支付”后，订单状态
        public int ScanOrderPaymentCompletedNotAutoFinishOrder { get; set; }

        //扫码点餐端生成预切单，或者门店扫码台扫码后开台，顾客支付成功后订单状态的状态控制
        public int ScanPreBillOrTabletPaymentNotAutoFinishOrder { get; set; }

        //不订不结账单页面，允许直接结账
        public int AllowDirectCheckoutWhenBalancingFastFoodOrderPage { get; set; }

        //反结流水促销折扣解绑  
        public int CashFlashPayment { get; set; }

        ////开启反结账控制：结账后（反结剧校验）
        public int ReverseCheckoutRefundTimeSettings { get; set; }

        ////时间类型1反结后时限2当天有效
        public int ReverseCheckoutRefundTimeSettingsType { get; set; }

        //跨天反结算订单归属营业日设置
        public int CrossDayAntiSettlementOrderBusinessDateAttribution { get; set; }

        //扫一扫动态付款码查询会员信息与登录会员
        public int ScanPaymentCodeQueryAndLoginMember { get; set; }

        //【门店收银】结账时默认带入发票
        public int CheckoutDefaultCheckInvoice { get; set; }

        ////开启交接班
        public int IsOpenHandover { get; set; }

        //交接班模式
        public int HandoverMode { get; set; }

        //交接班类型：连续交接班/独立交接班
        public int HandoverType { get; set; }

        ////刷卡支付将统计到营收报表中
        public int IsHandoverCardPayInCludeBusinessPay { get; set; }

        ////信用卡支付将统计到营收报表中
        public int IsHandoverCreditPayInCludeBusinessPay { get; set; }

        ////押金支付将统计到营收报表中
        public int IsHandoverDepositPayInCludeBusinessPay { get; set; }

        ////礼品卡支付将统计到营收报表中
        public int IsHandoverGiftCardPayInCludeBusinessPay { get; set; }

        ////1线上营收计入线下  2线上营收计入线上
        public int HandoverOnlineBelongMode { get; set; }

        ////营业日功能开启 
        public int IsOpenDaySettlement { get; set; }

        ////尚未营业日日结不允许日结
        public int NotAllowDaySettlementWithNoSettlementOrder { get; set; }

        ////营业日模式
        public int DaySettlementMode { get; set; }

        ////开启新的单据提醒
        public int DaySettlementRemindByNewOrder { get; set; }

        ////营业日日结隔天提醒
        public int PostClosureExpiryReminder { get; set; }

        ////消耗品物料损耗食材板块控制是否允许保存小于当日理论用量
        public int MaterialRunOutOrLoss { get; set; }

        ////临期提醒公告
        public int ExpiringSoonAnnouncement { get; set; }

        ////过期提醒公告
        public int ExpiredAnnouncement { get; set; }

        //POS营业状态同步
        public int PosOrderStatusSync { get; set; }

        //语音叫号头部内容
        public string VoiceCallContentPrefix { get; set; }

        //语音叫号尾部内容
        public string VoiceCallContentSuffix { get; set; }

        //语音叫号取餐内容
        public string VoiceCallContentFormat
        {
            // Computed on every read and has no setter, so it holds no state; the {0} placeholder
            // is left for a composite format call. For example,
            // string.Format(VoiceCallContentFormat, 25) with VoiceCallContent 2 gives the case 2
            // text with 25 in place of {0}.
            get
            {
                // VoiceCallContent is 1 through its initializer, and InitializeShopConfig does not
                // change it.
                switch (VoiceCallContent)
                {
                    // Value 1 gives the fixed pickup-window call text.
                    case 1:
                        return "请{0}号顾客到取餐口取餐";
                    // Value 2 gives the second fixed call text.
                    case 2:
                        return "{0}号顾客请您用餐啦";
                    // Value 3 builds the template from VoiceCallContentPrefix, the placeholder and
                    // VoiceCallContentSuffix; neither string has an initializer, and a null one
                    // concatenates as empty, so with neither set the result is just {0}.
                    case 3:
                        // Braces inside the prefix or suffix become part of the format string, so
                        // a later format call reads them as format syntax.
                        return VoiceCallContentPrefix + "{0}" + VoiceCallContentSuffix;
                    // Every other value, including 0 and negative numbers, falls back to the case
                    // 1 text.
                    default:
                        return "请{0}号顾客到取餐口取餐";
                }
            }
        }

        //“叫号取餐”后自动标记得订单状态
        public int PickupStatus { get; set; }

        //取餐进度
        public int MealPickupProgress { get; set; }

        //取餐进度 触发条件
        public int PickupProgressDisplayRuleTriggerTime { get; set; }

        //取餐进度 打印位置
        public int PickupProgressDisplayRuleWhereToShow { get; set; }

        //取餐进度 备注文案
        public int PickupProgressDisplayRuleInfo { get; set; }

        //菜品显示单位 自定义单位
        public string DishDisplayCustomUnit { get; set; }

        //预计等餐时间按每个菜的平均烹饪时间计算
        public int CalculateByAverageCookingTimePerDish { get; set; }

        //暂不开放，不做展示
        public int AutoMarkDishAsPrepared { get; set; } = 0;

        //划菜设置 设置
        public int AutoUpdateOrderItemsAsCompletedAfterSetTime { get; set; } = 0;

        /// <summary>
        /// 是否使用预约服务：1使用；2：不使用
        /// </summary>
        public int UseReservationService { get; set; }

        /// <summary>
        /// 宴会开台前多久提醒对方联系
        /// </summary>
        public int BanquetReminderContactTimeBeforeEvent { get; set; } = 0;

        /// <summary>
        /// 宴会提前多久通知后厨（分钟数）
        /// </summary>
        public int MinutesBeforeBanquetToNotifyKitchen { get; set; }

        /// <summary>
        /// 押金远程收取失败是否取消预约
        /// </summary>
        public int CancelReservationAfterFailedRemoteDeposit { get; set; }

        /// <summary>
        /// 预约席位继承预约姓名是否沉浸式点菜
        /// </summary>
        public bool IsBookNameImmersionTable { get; set; } = false;

        /// <summary>
        /// 预约姓名自动填入餐桌备注
        /// </summary>
        public int[] AutoFillTableRemarksWithReservationName { get; set; }

        /// <summary>
        /// 预约必填信息
        /// </summary>
        public int ReservationRequiredInfo { get; set; }

        /// <summary>
        /// 默认预约时间方式
        /// </summary>
        public BookingTimeType DefaultReservationTimeMode { get; set; }

        /// <summary>
        /// 预约台卡显示跟进人
        /// </summary>
        public BookingFollowerShowType ShowReservationTableCardFollower { get; set; }

        /// <summary>
        /// 预约短信中显示桌号
        /// </summary>
        public BookingTableTextType ShowTableNumberInReservationSms { get; set; }

        /// <summary>
        /// 预约通知短信
        /// </summary>
        public string ReservationNotificationSms { get; set; }

        /// <summary>
        /// 预约到期提醒短信
        /// </summary>
        public string ReservationExpiryReminderSms { get; set; }

        /// <summary>
        /// 使用押金服务
        /// </summary>
        public int UseDepositService { get; set; }

        /// <summary>
        /// 收取方式:1自动加到开台菜品里；2开台第一步-收取
        /// </summary>
        public int FeeCollectionMethod { get; set; }

        /// <summary>
        /// 合并多次收押金的余款 设置
        /// </summary>
        public int RemindUseDepositAtCheckout { get; set; }

        /// <summary>
        /// 提交订单后 天后收押金 设置
        /// </summary>
        public int DaysUntilDepositCollection { get; set; }

        /// <summary>
        /// 押金用完处理方式
        /// </summary>
        public int DepositHandlingPolicyForRemainingBalance { get; set; }

        /// <summary>
        /// 押金设置 设置
        /// </summary>
        public int DepositSettings { get; set; }

        /// <summary>
        /// 提交订单后 收取押金 设置
        /// </summary>
        public decimal DepositCollectionAmount { get; set; }

        /// <summary>
        /// 加价方式 设置
        /// </summary>
        public int AutoAddToOrder { get; set; }

        /// <summary>
        /// 开台第一步 收取押金 设置
        /// </summary>
        public int CollectDepositFirstOnTableOpening { get; set; }

        /// <summary>
        /// 结账前提醒退押金 设置
        /// </summary>
        public int RemindDepositRefundBeforeCheckout { get; set; }

        /// <summary>
        /// 酒存开关 设置
        /// </summary>
        public int WineStorageSettings { get; set; }

        /// <summary>
        /// 存酒/取酒成功短信通知 设置
        /// </summary>
        public int SendSmsForStorageOrRetrieval { get; set; }

        /// <summary>
        /// 存取酒短信通知类型 设置
        /// </summary>
        public int[] SmsNotificationTypeForStorageRetrieval { get; set; }

        /// <summary>
        /// 临期提前多久短信提醒（分钟数）
        /// </summary>
        public int AdvanceSmsNotificationTime { get; set; }

        /// <summary>
        /// 营业开始时间
        /// </summary>
        public TimeSpan? BusinessBeginTime { get; set; }

        /// <summary>
        /// 营业结束时间
        /// </summary>
        public TimeSpan? BusinessEndTime { get; set; }

        /// <summary>
        /// 是否支持扫码点餐,此参数只在planb启动后会赋值，集成端会自己计算判断
        /// </summary>
        public bool? IsScanOrder { get; set; }

        /// <summary>
        /// 线上外卖订单配置
        /// </summary>
        public ShopTakeoutConfigVModel ShopTakeoutConfig { get; set; }

        /// <summary>
        /// 电子发票配置
        /// </summary>
        public ShopElectronicInvoiceConfigModel ShopElectronicInvoiceConfig { get; set; }

        /// <summary>
        /// 门店台卡自定颜色 设置
        /// </summary>
        public TableBackgroupCardCustomColorVModel TableBackgroupCardCustomColor { get; set; }
    }
}
