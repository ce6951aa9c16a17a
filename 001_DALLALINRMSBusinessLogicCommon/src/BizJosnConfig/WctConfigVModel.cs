using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// QR-code ordering settings. The property initializers are the only defaults, and both
    /// construction paths yield the same object.
    /// </summary>
    public class WctConfigVModel
    {
        /// <summary>
        /// Parameterless constructor for serializers. It passes false.
        /// </summary>
        public WctConfigVModel() : this(false)
        {
        }

        /// <summary>
        /// isInitialize is ignored, so true and false produce the same object.
        /// </summary>
        public WctConfigVModel(bool isInitialize)
        {
        }

        /// <summary>
        /// Does nothing. Calling it leaves every current value unchanged.
        /// </summary>
        public void InitializeShopConfig()
        {
        }

        /// <summary>
        /// 扫码点餐业务开关 设置
        /// </summary>
        public int DineInOrderingBusinessSwitch { get; set; } = (int)DineInOrderingBusinessSwitchEnums.ScanCodeOrderingSecondarySetting;//默认扫码点餐设置


        /// <summary>
        /// 堂食扫码点餐模式
        /// </summary>
        public int DineInOrderingMode { get; set; } = (int)DineInOrderingModeEnums.DineInQrCodeOrdering;

        #region 扫码点餐设置
        /// <summary>
        /// 线上支付使用限制 设置
        /// </summary>
        public int OnlinePaymentUsageRestriction { get; set; } = (int)OnlinePaymentUsageRestrictionEnums.AllowPayment;//允许支付

        /// <summary>
        /// 允许的支付方式 设置
        /// </summary>
        public List<long> AllowedPaymentMethods { get; set; } = new List<long>();//允许的支付方式

        /// <summary>
        /// 允许点单时段类型 设置
        /// </summary>
        public int AllowedOrderingTimeSlotType { get; set; } = (int)AllowedOrderingTimeSlotTypeEnums.RestrictedOnlyDuringOperatingHours;//仅营业时间限制

        /// <summary>
        /// 特定点单时段 设置
        /// </summary>
        public List<TimePeriod> OrderingTimespansList { get; set; } = new List<TimePeriod>();

        /// <summary>
        /// 允许自助点单就餐人数 设置
        /// </summary>
        public int DinerCountSelectionSwitch { get; set; } = (int)DinerCountSelectionSwitchEnums.ShowDinerCountSelection;//是

        /// <summary>
        /// 就餐方式选择 设置
        /// </summary>
        public int DiningMethodSelectionSwitch { get; set; } = (int)DiningMethodSelectionSwitchEnums.Buffet;

        #endregion

        #region 共同设置
        /// <summary>
        /// 堂食页面展示菜品打包 设置
        /// </summary>
        public int PartialDishTakeoutSwitch { get; set; } = (int)PartialDishTakeoutSwitchEnums.ShowPartialDishTakeout;

        /// <summary>
        /// 在门店销券
        /// </summary>
        public int OnlineGroupPurchaseVerificationSwitch { get; set; } = (int)OnlineGroupPurchaseVerificationSwitchEnums.ValidateGroupBuyingVoucherAtStore;

        #region 距离
        /// <summary>
        /// 允许餐桌点单扫码距离限制 设置
        /// </summary>
        public int OrderingDistanceLimitType { get; set; } = (int)OrderingDistanceLimitTypeEnums.NoLimitOnOrderingDistance;//不限制点单距离

        /// <summary>
        /// 允许堂食点单距离 设置
        /// </summary>
        public int AllowedOrderingDistance { get; set; }
        #endregion 距离

        /// <summary>
        /// 在确认单页面可选会员选项
        /// </summary>
        public int OrderConfirmPageMemberGuide { get; set; } = (int)OrderConfirmPageMemberGuideEnums.HideLoginMember;

        /// <summary>
        /// 结账页面能选会员
        /// </summary>
        public int PaymentOrderPageQuickMemberRegistration { get; set; } = (int)PaymentOrderPageQuickMemberRegistrationEnums.HideLoginMember;

        /// <summary>
        /// 订单备注开关 设置
        /// </summary>
        public int OrderRemarksSwitch { get; set; } = (int)OrderRemarksSwitchEnums.ShowOrderRemarks;

        /// <summary>
        /// 订单快捷备注
        /// </summary>
        public string QuickOrderRemarks { get; set; } = string.Empty;

        /// <summary>
        /// 菜品备注开关 设置
        /// </summary>
        public int DishRemarksSwitch { get; set; } = (int)DishRemarksSwitchEnums.ShowDishRemarks;

        /// <summary>
        /// 订单接收方式 设置
        /// </summary>
        public int OrderReceivingMethod { get; set; } = (int)OrderReceivingMethodEnums.EnableOrderReceiving;

        /// <summary>
        /// 订单结果页确认方式 设置
        /// </summary>
        public int OrderConfirmationType { get; set; } = (int)OrderConfirmationTypeEnums.ConfirmationDisplayedUponCompletion;

        #region 取验证码方式

        /// <summary>
        /// 验证码使用方式 设置
        /// </summary>
        public int VerifyCodeUsageMethod { get; set; } = (int)VerifyCodeUsageMethodEnums.NoChecking;

        /// <summary>
        /// 固定验证码 设置
        /// </summary>
        public string FixVerifyCode { get; set; }

        /// <summary>
        /// 无需验证码桌台/区域 设置
        /// </summary>
        public List<long> NoVerifyCodeTableAreas { get; set; }

        #endregion 取验证码方式

        #region 需要选择的锅底配置
        /// <summary>
        /// 底部功能区域展示选择锅底入口 设置
        /// </summary>
        public int IsEnableHotpotBroth { get; set; }

        /// <summary>
        /// 锅底菜品和规格信息 设置
        /// </summary>
        public List<WctHotpotBroth> HotpotBrothList { get; set; } = new List<WctHotpotBroth>();

        /// <summary>
        /// 选择锅底菜品和规格id 设置
        /// </summary>
        public List<string> HotpotBrothIds => HotpotBrothList.Select(x => $"{x.DishId},{x.SpecId}").ToList();

        /// <summary>
        /// 需要选择数量 设置
        /// </summary>
        public int HotpotBrothRequiredCount { get; set; }

        /// <summary>
        /// 点单时可跳过 设置
        /// </summary>
        public int IsAllowSkipHotpotBroth { get; set; }

        /// <summary>
        /// 锅底菜品和规格Model
        /// </summary>
        public class WctHotpotBroth
        {
            /// <summary>
            /// 锅底菜品
            /// </summary>
            public long DishId { get; set; }

            /// <summary>
            /// 锅底菜品规格
            /// </summary>
            public long SpecId { get; set; }
        }

        #endregion 需要选择的锅底配置

        /// <summary>
        /// 确认点单门店类型 设置
        /// </summary>
        public int ConfirmOrderingStoreType { get; set; } = (int)ConfirmOrderingStoreTypeEnums.All;

        /// <summary>
        /// 门店点单页面门店公告 设置
        /// </summary>
        public string StoreAnnouncement { get; set; } = string.Empty;

        /// <summary>
        /// 点单时菜品价格展示方式 设置
        /// </summary>
        public int OrderingDishPriceShowMethod { get; set; } = (int)OrderingDishPriceShowMethodEnums.ShowDiscountCalculationLogic;

        /// <summary>
        /// 首页标签分类显示类型 设置
        /// </summary>
        public int SalesTagCategoriesOnHomepageType { get; set; } = (int)SalesTagCategoriesOnHomepageTypeEnums.HotSalesAndRecommendation;

        /// <summary>
        /// 售罄菜品展示方式 设置
        /// </summary>
        public int SoldOutDishDisplayMethod { get; set; } = (int)SoldOutDishDisplayMethodEnums.MarkedAsOutOfStock;

        #region 确认单页面推荐菜
        /// <summary>
        /// 确认单页面推荐菜（提交订单按钮上方推荐位）
        /// </summary>
        public int ShowRecommendedDishesOnConfirmPageSwitch { get; set; } = (int)ShowRecommendedDishesOnConfirmPageSwitchEnums.Disable;

        /// <summary>
        /// 推荐位来源 设置
        /// </summary>
        public int RecommendedDishSource { get; set; } = (int)RecommendedDishSourceEnums.ReservationDepositPackage;

        /// <summary>
        /// 自定义推荐菜 设置
        /// </summary>
        public string CustomRecommendedDishes { get; set; } = string.Empty;
        #endregion 确认单页面推荐菜
        /// <summary>
        /// POS开台不选择位置时先服务员点单
        /// </summary>
        public int PosWaiterOpenTableFirstSwitch { get; set; }

        /// <summary>
        /// 下单后是否通知出品 设置
        /// </summary>
        public int NotifyProductionSwitch { get; set; }

        /// <summary>
        /// 确认门店距离
        /// </summary>
        public decimal ConfirmStoreDistance { get; set; }

        /// <summary>
        /// 晚市会员权益生效方式 设置
        /// </summary>
        public int DinnerMemberEquityEffectiveMethod { get; set; }
        #endregion
    }
}
