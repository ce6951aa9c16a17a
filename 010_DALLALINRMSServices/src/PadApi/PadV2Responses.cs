/*
 * Response view models for the pad API: pre-settlement, table detail, reservation, order-page
 * initialisation, temporary member card and base-data payloads. The types only hold properties.
 * The one step with behaviour is the reservation response constructor, which builds its parts and
 * tags the order as coming from the pad app. GetBaseDataVModel gathers lists whose element types
 * are mostly nested classes of BaseDataViewModels. GetBaseDataResponse pairs that payload with the
 * PadV2Requests request object that produced it.
 */
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// Serves only as a sealed container, so its response types are referenced as nested names such
    /// as PadV2Responses.SettleDataVModel.
    /// </summary>
    public sealed class PadV2Responses
    {
        #region 预结账响应类

        /// <summary>
        /// Pre-settlement result for one checkout. There is no constructor, so every list and
        /// object here stays null until the producer assigns it. Consumers must not assume empty
        /// collections.
        /// </summary>
        public class SettleDataVModel
        {
            public string FlagId { get; set; }
            /// <summary>
            /// Display rows for the settlement screen. Each row carries a caption and an amount
            /// already rendered as text (see SettleDataAmountInfoVModel).
            /// </summary>
            public List<SettleDataAmountInfoVModel> AmountDesc { get; set; }

            /// <summary>
            /// 应付总额
            /// </summary>
            public decimal TotalPayableAmount { get; set; }

            /// <summary>
            /// 已收金额
            /// </summary>
            public decimal ReceivedAmount { get; set; }

            /// <summary>
            /// 未付金额
            /// </summary>
            public decimal TotalObligationAmount { get; set; }

            /// <summary>
            /// 订单信息
            /// </summary>
            public List<SettleDataOrderVModel> Orders { get; set; }

            /// <summary>
            /// 买单订单Id
            /// </summary>
            public long EnterOrderId { get; set; }

            /// <summary>
            /// 会员卡信息
            /// </summary>
            public MemberCardViewModel MemberCard { get; set; }

            /// <summary>
            /// 支付信息
            /// </summary>
            public List<SettlePayment> PaymentItems { get; set; }

            /// <summary>
            /// 结账统计扩展属性
            /// </summary>
            public ConsumptionInfo Consumption { get; set; }

            /// <summary>
            /// 是否免茶位费
            /// </summary>
            public bool IsFreeTea { get; set; }

            /// <summary>
            /// 是否有茶位费
            /// </summary>
            public bool HasTea { get; set; }

            /// <summary>
            /// 允许手工抹零金额
            /// </summary>
            public decimal AllowManualCutAmount { get; set; }

            /// <summary>
            /// 原始计算所得金额
            /// </summary>
            public decimal TotalPayableAmountNotForManualCutAmount { get; set; }

            /// <summary>
            /// 抵用金额
            /// </summary>
            public decimal VoucherAmount { get; set; }

            /// <summary>
            /// 可开发票金额
            /// </summary>
            public decimal CanInvoiceMoney { get; set; }

            /// <summary>
            /// 由设置决定 可开发票最大金额
            /// </summary>
            public decimal MaxMoney { get; set; }

            /// <summary>
            /// 存在需要称重的菜品
            /// </summary>
            public bool HasNeedConfirmWeighted { get; set; }

            public decimal ChangeAmount { get; set; }

            /// <summary>
            /// 存在尚未完成的临时菜
            /// </summary>
            public bool ExistsUndoneDish { get; set; }
        }


        /// <summary>
        /// One entry of SettleDataVModel.Orders, joining an order with its table, dishes and
        /// timers.
        /// </summary>
        public class SettleDataOrderVModel
        {
            /// <summary>
            /// 订单信息
            /// </summary>
            public DiningOrderInfo Order { get; set; }

            /// <summary>
            /// 台位信息
            /// </summary>
            public DiningTableViewModel Table { get; set; }

            /// <summary>
            /// 菜品信息
            /// </summary>
            public List<OrderDishViewModel> Dishes { get; set; }

            /// <summary>
            /// 键控计时器信息
            /// </summary>
            public List<DiningOrderTimerInfo> OrderTimers { get; set; } = new List<DiningOrderTimerInfo>();
        }

        /// <summary>
        /// Amount is a string meant to hold a value with two decimal places. Use it for display
        /// rather than arithmetic; parsing it back would be needed to compute.
        /// </summary>
        public class SettleDataAmountInfoVModel
        {
            /// <summary>
            /// 金额描述
            /// </summary>
            public string AmountName { get; set; }

            /// <summary>
            /// 金额,精确至小数点保留两位
            /// </summary>
            public string Amount { get; set; }
        }

        #endregion


        #region 获取台位详情响应类

        /// <summary>
        /// Table detail payload. Unlike SettleDataOrderVModel, OrderTimers has no initializer here,
        /// so it is null unless filled.
        /// </summary>
        public class GetTableDetailInfoResponse
        {
            public DiningOrderInfo Order { get; set; }
            public List<OrderDishViewModel> Dishes { get; set; }
            public decimal DiscountMoney { get; set; }
            public decimal SummaryAmount { get; set; }
            public decimal TotalAmount { get; set; }

            /// <summary>
            /// 键控计时器信息
            /// </summary>
            public List<DiningOrderTimerInfo> OrderTimers { get; set; }
        }

        #endregion 获取台位详情响应类

        #region 预约响应类

        /// <summary>
        /// Reservation payload built ready to edit. The constructor fills every member except
        /// BookAmountPayment and IsNeedSelectTableForBookToOrder.
        /// </summary>
        public class GetReservationVModelResponse
        {
            /// <summary>
            /// Creating the objects and lists up front lets callers add dishes or tables without
            /// null checks.
            /// </summary>
            public GetReservationVModelResponse()
            {
                Dishes = new List<OrderDishViewModel>();
                Order = new OlOnlineOrderInfo();
                BookInfo = new OlBookInfo();
                Tables = new List<OlBookTableInfo>();
                BookAmountInfo = new OlBookDepositInfo();
                EditTables = new List<OlBookTableInfo>();
                // Marks the new order as coming from the pad app. If Order is later replaced with
                // another instance, this tag is not carried over.
                Order.OrderPlatform = (int)OrderPlatformEnum.PAD_APP;
            }

            public List<OrderDishViewModel> Dishes { get; set; }
            public OlOnlineOrderInfo Order { get; set; }
            public OlBookInfo BookInfo { get; set; }
            public List<OlBookTableInfo> Tables { get; set; }
            public List<OlBookTableInfo> EditTables { get; set; }
            public OlBookDepositInfo BookAmountInfo { get; set; }
            /// <summary>
            /// The constructor does not create this, so it stays null until a payment pattern is
            /// assigned.
            /// </summary>
            public PaymentPatternInfo BookAmountPayment { get; set; }
            public bool IsNeedSelectTableForBookToOrder { get; set; }
        }

        #endregion

        #region 订单初始化菜品响应类

        /// <summary>
        /// 订单初始化接口
        /// </summary>
        public class OrderDishPageInitResponse
        {
            /// <summary>
            /// None of these members has an initializer, so each list is null until the producer
            /// sets it.
            /// </summary>
            public DiningOrderInfo Order { get; set; }
            public List<OrderDishViewModel> OrderDishes { get; set; }
            public bool CanUseMemberPreferential { get; set; }
            public List<DishSaleOutInfo> ListSaleOutDishes { get; set; }
            public List<DishSaleOutPortionsInfo> ListSaleOutPortionsDishes { get; set; }
            public MemberCardViewModel MemberCard { get; set; }
            /// <summary>
            /// Each entry pairs a promotion detail Id with a quantity, using the nested
            /// PromotionHasGiveQtyDataVModel type.
            /// </summary>
            public List<PromotionHasGiveQtyDataVModel> PromotionHasGiveQtyDatas { get; set; }
            /// <summary>
            /// 键控计时器信息
            /// </summary>
            public List<DiningOrderTimerInfo> OrderTimers { get; set; }

            /// <summary>
            /// 挂起菜品
            /// </summary>
            public List<HangOrderDishInfo> HangOrders { get; set; }

            /// <summary>
            /// Nested inside OrderDishPageInitResponse, so outside code names it
            /// OrderDishPageInitResponse.PromotionHasGiveQtyDataVModel.
            /// </summary>
            public class PromotionHasGiveQtyDataVModel
            {
                public long DetailId { get; set; }
                /// <summary>
                /// Decimal rather than int, so fractional quantities can be carried.
                /// </summary>
                public decimal Qty { get; set; }
            }
        }

        #endregion

        #region  营销赠送响应类

        /// <summary>
        /// SettleData travels as an opaque string alongside the flag. The flag's own comment says
        /// the front end redraws the checkout screen from it.
        /// </summary>
        public class ApplyTempMemberCardResponse
        {
            /// <summary>
            /// 请求的共享参数
            /// </summary>
            public string SettleData { get; set; }

            /// <summary>
            /// 是否可以使用会员优惠（前端根据此标识重绘结账界面）
            /// </summary>
            public bool CanUseMemberPreferential { get; set; }
        }

        #endregion


        #region 获取基础数据响应类

        /// <summary>
        /// Returns the request object together with its result, so the caller receives both in one
        /// payload.
        /// </summary>
        public class GetBaseDataResponse
        {
            /// <summary>
            /// The type comes from PadV2Requests, so changes to that request class also change the
            /// shape of this response.
            /// </summary>
            public PadV2Requests.PadGetBaseDataRequest Request { get; set; }
            public GetBaseDataVModel Response { get; set; }
        }

        /// <summary>
        /// Aggregated base data for the pad. Element types are mostly nested in BaseDataViewModels;
        /// the others, such as SystemConfigInfo and the price scheme models, come from other
        /// namespaces. There is no constructor, so any list the producer does not fill stays null.
        /// </summary>
        public class GetBaseDataVModel
        {
            /// <summary>
            /// pad端配置
            /// </summary>
            public List<SystemConfigInfo> SystemConfigs { get; set; }

            /// <summary>
            /// Each tea fee entry links a dish and portion Id to a business timespan and table
            /// type, with a default flag and a serving count.
            /// </summary>
            public List<BaseDataViewModels.TeaFeeInfoView> TeaFees { get; set; }

            /// <summary>
            /// StaffInfoView exposes a read-only StaffDisplayName built as serial followed by name
            /// in brackets. For example, serial "12" and name "Cashier" give "12[Cashier]"; a null
            /// part becomes an empty string in the format.
            /// </summary>
            public List<BaseDataViewModels.StaffInfoView> Staffs { get; set; }

            /// <summary>
            /// A single settings object, not a list, unlike the other members of this payload.
            /// </summary>
            public PrintParamSettingVModel PrintParamSetting { get; set; }

            /// <summary>
            /// 厨打归类
            /// </summary>
            public List<BaseDataViewModels.RequestInfoView> Cookings { get; set; }

            /// <summary>
            /// 台位
            /// </summary>
            public List<BaseDataViewModels.DiningTableInfoView> Tables { get; set; }

            /// <summary>
            /// 菜品档案
            /// </summary>
            public List<BaseDataViewModels.DishInfoView> Dishes { get; set; }

            /// <summary>
            /// 菜品类别
            /// </summary>
            public List<BaseDataViewModels.DishTypeInfoView> DishTypes { get; set; }

            /// <summary>
            /// 菜品包装
            /// </summary>
            public List<BaseDataViewModels.DishPortionsInfoView> Units { get; set; }

            /// <summary>
            /// 菜品包装映射
            /// </summary>
            public List<BaseDataViewModels.DishPortionsMappingInfoView> DishPortionsMappings { get; set; }

            /// <summary>
            /// 退菜理由
            /// </summary>
            public List<BaseDataViewModels.ReasonInfoView> Reasons { get; set; }

            /// <summary>
            /// 部门档案-入账部门
            /// </summary>
            public List<BaseDataViewModels.BiDepartmentArchivesInfoView> DepartmentArchives { get; set; }

            /// <summary>
            /// 系统字典表
            /// </summary>
            public List<BaseDataViewModels.DictionaryDataInfoView> ConfigDatas { get; set; }

            /// <summary>
            /// 营业时段
            /// </summary>
            public List<BaseDataViewModels.BusinessTimespanInfoView> BusinessTimespans { get; set; }

            /// <summary>
            /// 节假日
            /// </summary>
            public List<BaseDataViewModels.HolidaysSettingInfoView> Holidays { get; set; }

            /// <summary>
            /// 台位类别
            /// </summary>
            public List<BaseDataViewModels.DiningTableTypeInfoView> TableTypes { get; set; }

            /// <summary>
            /// 付款方式
            /// </summary>
            public List<BaseDataViewModels.PaymentPatternInfoView> PaymentTypes { get; set; }

            /// <summary>
            /// 计时收费方案
            /// </summary>
            public List<BaseDataViewModels.TimeChargeOfferDTO> TimeChargeOffers { get; set; }

            /// <summary>
            /// 区域设置-区域楼层映射表
            /// </summary>
            public List<BaseDataViewModels.FloorSettingInfoView> Areas { get; set; }

            /// <summary>
            /// 区域策略表
            /// </summary>
            public List<BaseDataViewModels.BmFloorStrategyMapInfoView> FloorStrategyMaps { get; set; }

            /// <summary>
            /// 价格方案表-会员折扣
            /// </summary>
            public List<SalePriceSchemeModel> SalePriceSchemes { get; set; }

            /// <summary>
            /// 特价方案表-特价折扣
            /// </summary>
            public List<SpecialPriceSchemeModel> SpecialPriceSchemes { get; set; }

            /// <summary>
            /// 折扣方案表-一口价折扣
            /// </summary>
            public List<FixedPriceSchemeModel> FixedPriceSchemes { get; set; }

            /// <summary>
            /// 菜品套餐
            /// </summary>
            public List<BaseDataViewModels.DishPackageInfoView> DishPackages { get; set; }

            /// <summary>
            /// 菜品套餐替代
            /// </summary>
            public List<BaseDataViewModels.DishPackageReplaceInfoView> DishPackageReplaces { get; set; }

            /// <summary>
            /// 菜品套餐组
            /// </summary>
            public List<BaseDataViewModels.DishPackageGroupInfoView> DishPackageGroups { get; set; }

            /// <summary>
            /// 会员优惠券信息
            /// </summary>
            public List<MemberPriceSchemeModel> MemberCouponSchemes { get; set; }

            /// <summary>
            /// 菜品套餐
            /// </summary>
            public List<BaseDataViewModels.ResPackageView> AllPackageList { get; set; }

            /// <summary>
            /// 终端配置表
            /// </summary>
            public List<BaseDataViewModels.BiTerminalInfoView> Terminals { get; set; }

            /// <summary>
            /// 终端绑定表
            /// </summary>
            public List<BaseDataViewModels.BiTerminalBinderInfoView> TerminalBinders { get; set; }

            /// <summary>
            /// 厨显菜品样式映射表
            /// </summary>
            public List<BaseDataViewModels.DishCookieMappingInfoView> DishCookieMapping { get; set; }

            /// <summary>
            /// 厨显菜品类型样式映射表
            /// </summary>
            public List<BaseDataViewModels.DishTypeCookieMappingInfoView> DishTypeCookieMapping { get; set; }

            /// <summary>
            /// 厨显样式打印归类类型
            /// </summary>
            public List<BaseDataViewModels.RequestTypeInfoView> CookingTypes { get; set; }

            /// <summary>
            /// 菜品关联菜映射
            /// </summary>
            public List<BaseDataViewModels.DishMultiMappingInfoView> DishMultiMappings { get; set; }

            /// <summary>
            /// 菜品特色包装
            /// </summary>
            public List<BaseDataViewModels.BiDishUnitSpecialMapInfoView> DishUnitSpecialMaps { get; set; }

            /// <summary>
            /// 折扣策略
            /// </summary>
            public List<BaseDataViewModels.DiscountPriceSchemeViewModel> DiscountPriceSchemes { get; set; }

            /// <summary>
            /// 菜品图片配置
            /// </summary>
            public List<BaseDataViewModels.BiImageInfoView> DishImages { get; set; }

            /// <summary>
            /// POS打印格式模板
            /// </summary>
            public List<BaseDataViewModels.PosPrintFormatMasterInfoView> PrintFormats { get; set; }
            /// <summary>
            /// 电子餐牌项目
            /// </summary>
            public List<BaseDataViewModels.EMenuProjectInfoView> EMenuProjects { get; set; }
            /// <summary>
            /// 电子餐牌配置
            /// </summary>
            public List<BaseDataViewModels.EMenuConfigView> EMenuConfig { get; set; }
            /// <summary>
            /// 电子餐牌策略
            /// </summary>
            public List<BaseDataViewModels.EMenuDishStrategyInfoView> EMenuDishStrategies { get; set; }
            /// <summary>
            /// 电子餐牌策略明细
            /// </summary>
            public List<BaseDataViewModels.EMenuDishStrategyDetailInfoView> EMenuDishStrategyDetails { get; set; }
        }

        #endregion
    }
}
