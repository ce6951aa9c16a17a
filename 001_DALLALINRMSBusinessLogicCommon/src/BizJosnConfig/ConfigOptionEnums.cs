namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;

/// <summary>
/// 扫码点餐业务开关
/// </summary>
public enum DineInOrderingBusinessSwitchEnums
{
    /// <summary>
    /// 扫码点餐设置
    /// </summary>
    ScanCodeOrderingSecondarySetting = 1
}

/// <summary>
/// 堂食扫码点餐模式
/// </summary>
public enum DineInOrderingModeEnums
{
    /// <summary>
    /// 堂食扫码点餐
    /// </summary>
    DineInQrCodeOrdering = 1
}

/// <summary>
/// 线上支付使用限制
/// </summary>
public enum OnlinePaymentUsageRestrictionEnums
{
    /// <summary>
    /// 允许支付
    /// </summary>
    AllowPayment = 1
}

/// <summary>
/// 允许点单时段类型
/// </summary>
public enum AllowedOrderingTimeSlotTypeEnums
{
    /// <summary>
    /// 仅营业时间限制
    /// </summary>
    RestrictedOnlyDuringOperatingHours = 1
}

/// <summary>
/// 允许自助点单就餐人数
/// </summary>
public enum DinerCountSelectionSwitchEnums
{
    /// <summary>
    /// 显示就餐人数选择
    /// </summary>
    ShowDinerCountSelection = 1
}

/// <summary>
/// 就餐方式选择
/// </summary>
public enum DiningMethodSelectionSwitchEnums
{
    /// <summary>
    /// 自助
    /// </summary>
    Buffet = 1
}

/// <summary>
/// 堂食页面展示菜品打包
/// </summary>
public enum PartialDishTakeoutSwitchEnums
{
    /// <summary>
    /// 显示部分菜品打包
    /// </summary>
    ShowPartialDishTakeout = 1
}

/// <summary>
/// 在门店销券
/// </summary>
public enum OnlineGroupPurchaseVerificationSwitchEnums
{
    /// <summary>
    /// 在门店核销团购券
    /// </summary>
    ValidateGroupBuyingVoucherAtStore = 1
}

/// <summary>
/// 允许餐桌点单扫码距离限制
/// </summary>
public enum OrderingDistanceLimitTypeEnums
{
    /// <summary>
    /// 不限制点单距离
    /// </summary>
    NoLimitOnOrderingDistance = 0
}

/// <summary>
/// 在确认单页面可选会员选项
/// </summary>
public enum OrderConfirmPageMemberGuideEnums
{
    /// <summary>
    /// 隐藏登录会员
    /// </summary>
    HideLoginMember = 0
}

/// <summary>
/// 结账页面能选会员
/// </summary>
public enum PaymentOrderPageQuickMemberRegistrationEnums
{
    /// <summary>
    /// 隐藏登录会员
    /// </summary>
    HideLoginMember = 0
}

/// <summary>
/// 订单备注开关
/// </summary>
public enum OrderRemarksSwitchEnums
{
    /// <summary>
    /// 显示订单备注
    /// </summary>
    ShowOrderRemarks = 1
}

/// <summary>
/// 菜品备注开关
/// </summary>
public enum DishRemarksSwitchEnums
{
    /// <summary>
    /// 显示菜品备注
    /// </summary>
    ShowDishRemarks = 1
}

/// <summary>
/// 订单接收方式
/// </summary>
public enum OrderReceivingMethodEnums
{
    /// <summary>
    /// 开启接单
    /// </summary>
    EnableOrderReceiving = 1
}

/// <summary>
/// 订单结果页确认方式
/// </summary>
public enum OrderConfirmationTypeEnums
{
    /// <summary>
    /// 完成后显示确认
    /// </summary>
    ConfirmationDisplayedUponCompletion = 1
}

/// <summary>
/// 验证码使用方式
/// </summary>
public enum VerifyCodeUsageMethodEnums
{
    /// <summary>
    /// 不校验
    /// </summary>
    NoChecking = 0
}

/// <summary>
/// 确认点单门店类型
/// </summary>
public enum ConfirmOrderingStoreTypeEnums
{
    /// <summary>
    /// 全部
    /// </summary>
    All = 0
}

/// <summary>
/// 点单时菜品价格展示方式
/// </summary>
public enum OrderingDishPriceShowMethodEnums
{
    /// <summary>
    /// 展示优惠计算逻辑
    /// </summary>
    ShowDiscountCalculationLogic = 1
}

/// <summary>
/// 首页标签分类显示类型
/// </summary>
public enum SalesTagCategoriesOnHomepageTypeEnums
{
    /// <summary>
    /// 热销与推荐
    /// </summary>
    HotSalesAndRecommendation = 1
}

/// <summary>
/// 售罄菜品展示方式
/// </summary>
public enum SoldOutDishDisplayMethodEnums
{
    /// <summary>
    /// 标记为售罄
    /// </summary>
    MarkedAsOutOfStock = 1
}

/// <summary>
/// 确认单页面推荐菜
/// </summary>
public enum ShowRecommendedDishesOnConfirmPageSwitchEnums
{
    /// <summary>
    /// 关闭
    /// </summary>
    Disable = 0
}

/// <summary>
/// 推荐位来源
/// </summary>
public enum RecommendedDishSourceEnums
{
    /// <summary>
    /// 预订定金套餐
    /// </summary>
    ReservationDepositPackage = 1
}

/// <summary>
/// 叫号通知终端
/// </summary>
public enum CallNotificationPage
{
    /// <summary>
    /// 厨显
    /// </summary>
    KitchenDisplayScreen = 1
}

/// <summary>
/// 押金应用模块
/// </summary>
public enum ModuleTypeEnum
{
    /// <summary>
    /// 其他订单
    /// </summary>
    OtherOrder = 1,
    /// <summary>
    /// 套餐订单
    /// </summary>
    PackageOrder = 2
}

/// <summary>
/// 客看单打印方式
/// </summary>
public enum CustomerViewOrderPrintTypeEnums
{
    /// <summary>
    /// 默认打印未打印的菜品
    /// </summary>
    DefaultUnprintedItemsPrinting = 1
}

/// <summary>
/// 厨打单打印方式
/// </summary>
public enum KitchenOrderPrintTypeEnums
{
    /// <summary>
    /// 打印新加菜品
    /// </summary>
    PrintNewItems = 1
}

/// <summary>
/// 电子发票平台
/// </summary>
public enum ElectronicInvoicePlatformType
{
    /// <summary>
    /// 高灯
    /// </summary>
    GD = 1
}

/// <summary>
/// 开票方式
/// </summary>
public enum ElectronicInvoiceOpenType
{
    /// <summary>
    /// 手工开票
    /// </summary>
    Manual = 1
}

/// <summary>
/// 税收编码校验
/// </summary>
public enum ElectronicInvoiceCodeValidateEnum
{
    /// <summary>
    /// 校验
    /// </summary>
    Validate = 1
}
