namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Bundles a regular sale price scheme header with its dish prices, weekdays and dish discounts
    /// so the whole scheme moves between layers as one object. [Serializable] covers the backing
    /// fields of every property, so any type added here must also be serializable or binary
    /// serialization of the bundle fails.
    /// </summary>
    [Serializable]
    public class SalePriceSchemeModel
    {
        #region 属性
        /// <summary>
        /// Header row. The detail lists below carry their own PriceSchemeId, and nothing here
        /// forces those ids to match this header's PriceSchemeId.
        /// </summary>
        public BiPriceSchemeModel PriceScheme { get; set; }
        /// <summary>
        /// No initializer, so this is null until assigned. Callers must check for null, not just
        /// for an empty list.
        /// </summary>
        public List<BiPriceSchemeDishDetailModel> PriceSchemeDetails { get; set; }
        /// <summary>
        /// WeekDay values in these rows follow the 1-7 range noted on BiPriceSchemeWeekModel.
        /// </summary>
        public List<BiPriceSchemeWeekModel> PriceSchemeWeeks { get; set; }
        /// <summary>
        /// Discount rows are keyed by dish, portion and dish type. Only this sale price bundle
        /// carries them; the special offer bundle does not.
        /// </summary>
        public List<BiDiscountSchemeDishDetailModel> DiscountSchemeDetails { get; set; }
        #endregion
    }

    /// <summary>
    /// 特价方案实体
    /// </summary>
    [Serializable]
    public class SpecialPriceSchemeModel
    {
        #region 属性
        /// <summary>
        /// Special offer bundle. It shares the header, dish detail and weekday types with the sale
        /// price bundle but carries card type mappings instead of dish discounts.
        /// </summary>
        public BiPriceSchemeModel PriceScheme { get; set; }
        /// <summary>
        /// Null unless assigned, like every list in these models.
        /// </summary>
        public List<BiPriceSchemeDishDetailModel> PriceSchemeDetails { get; set; }
        public List<BiPriceSchemeWeekModel> PriceSchemeWeeks { get; set; }
        /// <summary>
        /// Card type rows hold only PriceSchemeId and MemberTypeId, with no row key of their own.
        /// Duplicate pairs can therefore coexist in this list.
        /// </summary>
        public List<BiPriceSchemeMemberTypeMapModel> CardTypeMaps { get; set; }
        #endregion

    }

    /// <summary>
    /// Member price bundle built from the coupon strategy types rather than the Bi price scheme
    /// types. Its child rows link back through StrategyId or CouponStrategyId plus a type field.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 会员价方案实体
    /// </summary>
    public class MemberPriceSchemeModel
    {
        #region 属性
        /// <summary>
        /// 会员价方案
        /// </summary>
        public MemberCouponStrategyModel PriceScheme { get; set; }
        /// <summary>
        /// 会员价方案明细
        /// </summary>
        public List<MemberCouponStrategyDetailModel> PriceSchemeDetails { get; set; }
        /// <summary>
        /// 会员价方案周使用
        /// </summary>
        public List<MemberCouponWeekMapModel> PriceSchemeWeeks { get; set; }
        /// <summary>
        /// 会员价方案月日使用
        /// </summary>
        public List<MemberCouponDayMapModel> PriceSchemeDays { get; set; }
        /// <summary>
        /// 会员价方案对应会员卡类型
        /// </summary>
        public List<MemberCouponCardTypeMapModel> PriceSchemeMemberTypeMappings { get; set; }
        /// <summary>
        /// 会员价方案对应的餐桌类型
        /// </summary>
        public List<MemberCouponDiningTableTypeMapModel> PriceSchemeDiningTableTypes { get; set; }
        /// <summary>
        /// 会员价方案对应的支付方式
        /// </summary>
        public List<MemStrategyPaymentPatternModel> PaymentPatterns { get; set; }
        #endregion
    }

    /// <summary>
    /// Links a strategy to an allowed payment method. The pair StrategyId and StrategyType
    /// identifies the owning strategy, so a row matched on StrategyId alone can belong to a
    /// different strategy type.
    /// </summary>
    [Serializable]
    public class MemStrategyPaymentPatternModel {
        /// <summary>
        /// 价格方案和支付方式的主键
        /// </summary>
        public int StrategyPaymentPatternId { get; set; }

        /// <summary>
        /// 价格方案主键
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// 价格方案类型
        /// </summary>
        public int StrategyType { get; set; }

        /// <summary>
        /// 支付方式主键
        /// </summary>
        public int PaymentPatternId { get; set; }
    }
    /// <summary>
    /// Links a strategy to a member card type. The owner is identified by StrategyId together with
    /// StrategyType, as in the payment method rows.
    /// </summary>
    [Serializable]
    public class MemberCouponCardTypeMapModel {
        /// <summary>
        /// 会员优惠券方案使用会员卡类型主键
        /// </summary>
        public int StrategyCardtypeMapId { get; set; }

        /// <summary>
        /// 会员优惠券方案主键
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// 会员优惠券类型
        /// </summary>
        public int StrategyType { get; set; }

        /// <summary>
        /// 适用会员卡类型主键
        /// </summary>
        public int MemberTypeId { get; set; }

    }
    /// <summary>
    /// Every key here is uint while the sibling mapping models use int. Copying between them needs
    /// an explicit conversion, and a negative int id cannot be represented here.
    /// </summary>
    [Serializable]
    public class MemberCouponDiningTableTypeMapModel {
        /// <summary>
        /// 会员价方案餐台类型主键
        /// </summary>
        public uint StrategyDiningTableTypeId { get; set; }

        /// <summary>
        /// 会员价方案主键
        /// </summary>
        public uint StrategyId { get; set; }

        /// <summary>
        /// 会员价方案类型
        /// </summary>
        public uint StrategyType { get; set; }

        /// <summary>
        /// 餐台类型主键
        /// </summary>
        public uint DiningTableTypeId { get; set; }
    }
    /// <summary>
    /// Weekday usage row for a coupon strategy. The range of WeekDay is not constrained here; the
    /// Bi weekday model documents 1-7.
    /// </summary>
    [Serializable]
    public class MemberCouponWeekMapModel {
        /// <summary>
        /// 会员优惠券方案使用周主键
        /// </summary>
        public int StrategyWeekId { get; set; }

        /// <summary>
        /// 会员优惠券方案主键
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// 会员优惠券类型
        /// </summary>
        public int StrategyType { get; set; }

        /// <summary>
        /// 周日期
        /// </summary>
        public int WeekDay { get; set; }
    }
    /// <summary>
    /// Month day usage row. MonthDay is a plain int, so no check against 1-31 or against the length
    /// of a given month happens in this type.
    /// </summary>
    [Serializable]
    public class MemberCouponDayMapModel {
        /// <summary>
        /// 会员优惠券方案使用月日主键
        /// </summary>
        public int StrategyDayId { get; set; }

        /// <summary>
        /// 会员优惠券方案主键
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// 会员优惠券类型
        /// </summary>
        public int StrategyType { get; set; }

        /// <summary>
        /// 月日期
        /// </summary>
        public int MonthDay { get; set; }
    }
    /// <summary>
    /// Coupon or member price strategy header. DateTime properties are non-nullable, so an unset
    /// ValidBeginDate, ValidEndDate or AuditTime holds DateTime.MinValue rather than null. Code
    /// that tests for "no audit yet" has to compare against that value.
    /// </summary>
    [Serializable]
    public class MemberCouponStrategyModel {
        /// <summary>
        /// 会员优惠券方案主键
        /// </summary>
        public int CouponStrategyId { get; set; }

        /// <summary>
        /// 方案编码
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 方案类型:1 折扣 2 折让
        /// </summary>
        public int CouponType { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }

        /// <summary>
        /// 有效时间
        /// </summary>
        public List<MemberCouponValidTimeSpan> ValidTimes { get; set; }

        /// <summary>
        /// 有限制
        /// </summary>
        public bool IsLimitPayway { get; set; }

        /// <summary>
        /// 是否可双重折扣
        /// </summary>
        public bool IsDoubleDiscount { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        public int DiscountType { get; set; }

        /// <summary>
        /// 指定优惠
        /// </summary>
        public decimal AssignDiscount { get; set; }

        /// <summary>
        /// 全场商品优惠力度 1.不打折  2.打折
        /// </summary>
        public int CouponDetailType { get; set; }

        /// <summary>
        /// IsAllMemberType
        /// </summary>
        public bool IsAllMemberType { get; set; }

        /// <summary>
        /// IsAllDiningTableType
        /// </summary>
        public bool IsAllDiningTableType { get; set; }

        /// <summary>
        /// 允许元旦、春节、清明、端午节、中秋节、国际劳动节、国庆节
        /// </summary>
        public bool IsHolidayEnable { get; set; }

        /// <summary>
        /// 会员优惠券方案审核时间
        /// </summary>
        public DateTime AuditTime { get; set; }

        /// <summary>
        /// 会员价方案名
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public int MemberType { get; set; }
    }

    /// <summary>
    /// One daily time window, held as text rather than TimeSpan. Any format rule and the comparison
    /// of begin against end are left to the code that reads it. The property name BeingTime must
    /// stay as written because serialized data is keyed by member name.
    /// </summary>
    [Serializable]
    public class MemberCouponValidTimeSpan {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeingTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
    }

    /// <summary>
    /// Per-dish row of a coupon strategy, keyed by ItemId and PortionsId. It holds both a
    /// DiscountRate and a fixed Price, so a consumer has to decide which of the two applies.
    /// </summary>
    [Serializable]
    public class MemberCouponStrategyDetailModel {
        /// <summary>
        /// 会员优惠券方案明细主键
        /// </summary>
        public int CouponStrategyDetailId { get; set; }

        /// <summary>
        /// 会员优惠券方案主键
        /// </summary>
        public int CouponStrategyId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// 菜品规格ID
        /// </summary>
        public int PortionsId { get; set; }

        /// <summary>
        /// 折扣力度
        /// </summary>
        public int DiscountRate { get; set; }

        /// <summary>
        /// 直接设置会员价格不折扣
        /// FinalPrice
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 菜品包间价格1
        /// </summary>
        public decimal RoomPrice1 { get; set; }

        /// <summary>
        /// 菜品包间价格2
        /// </summary>
        public decimal RoomPrice2 { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public int CouponType { get; set; }
    }
    /// <summary>
    /// 实体类
    /// </summary>
    [Serializable]
    public class BiPriceSchemeModel
    {
        /// <summary>
        /// 价格方案主键
        /// </summary>
        public int PriceSchemeId { get; set; }

        /// <summary>
        /// 价格方案编号
        /// </summary>
        public string SchemeSerial { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName { get; set; }

        /// <summary>
        /// 商标外键
        /// </summary>
        public int TrademarkId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int SchemeStatus { get; set; }

        /// <summary>
        /// 有效开始日期
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效结束日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string ValidBeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string ValidEndTime { get; set; }

        /// <summary>
        /// 是否全门店通用
        /// </summary>
        public int IsAllShop { get; set; }

        /// <summary>
        /// 方案说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 是否是所有会员类型
        /// </summary>
        public int IsAllMemberType { get; set; }

        /// <summary>
        /// 价格方案类型 1、时价2、会员价3、特价方案 
        /// </summary>
        public int PriceSchemeType { get; set; }

        /// <summary>
        /// 优惠类型  1：折扣 2：折让
        /// </summary>
        public int DiscountType { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime AuditTime { get; set; }

        /// <summary>
        /// 是否适用节假日  0:不是 1：是
        /// </summary>
        public int IsHolidayEnable { get; set; }

        /// <summary>
        /// 使用优惠类型： 0折扣优惠 1零售价优惠
        /// </summary>
        public int IsDiscount { get; set; }

        /// <summary>
        /// 节假日优先级 0:方案  1：节假日
        /// </summary>
        public int HolidayPriority { get; set; }

        /// <summary>
        /// 适用的会员类型
        /// </summary>
        public int ApplyMemberType { get; set; }
    }

    /// <summary>
    /// 价格方案整份折扣方案明细表
    /// </summary>
    [Serializable]
    public class BiPriceSchemeDishDetailModel
    {
        /// <summary>
        /// 价格方案整份折扣方案明细主键
        /// </summary>
        public int PriceSchemeDishDetailId { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 份类型
        /// </summary>
        public int PortionsId { get; set; }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 菜品包间价格1
        /// </summary>
        public decimal RoomPrice1 { get; set; }

        /// <summary>
        /// 菜品包间价格2
        /// </summary>
        public decimal RoomPrice2 { get; set; }

        /// <summary>
        /// 价格方案编码
        /// </summary>
        public int PriceSchemeId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int DetailStatus { get; set; }
    }

    /// <summary>
    /// 折扣方案细节表
    /// </summary>
    [Serializable]
    public class BiDiscountSchemeDishDetailModel
    {
        /// <summary>
        /// 折扣方案明细主键
        /// </summary>
        public int DiscountSchemeDishDetailId { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 菜品份类型
        /// </summary>
        public int PortionsId { get; set; }

        /// <summary>
        /// 菜品类型
        /// </summary>
        public int DishTypeId { get; set; }

        /// <summary>
        /// 折扣力度
        /// </summary>
        public int Discount { get; set; }

        /// <summary>
        /// 价格方案外键
        /// </summary>
        public int PriceSchemeId { get; set; }
    }

    /// <summary>
    /// 价格方案每周使用表
    /// </summary>
    [Serializable]
    public class BiPriceSchemeWeekModel
    {
        /// <summary>
        /// 价格方案使用星期日期主键
        /// </summary>
        public int PriceSchemeWeekId { get; set; }

        /// <summary>
        /// 价格方案主键
        /// </summary>
        public int PriceSchemeId { get; set; }

        /// <summary>
        /// 使用的周期 1-7 表示每周7天
        /// </summary>
        public int WeekDay { get; set; }
    }

    /// <summary>
    /// 价格方案会员关系表
    /// </summary>
    [Serializable]
    public class BiPriceSchemeMemberTypeMapModel
    {
        /// <summary>
        /// 价格方案主键
        /// </summary>
        public int PriceSchemeId { get; set; }

        /// <summary>
        /// 卡类型主键
        /// </summary>
        public int MemberTypeId { get; set; }
    }

    /// <summary>
    /// 商户的会员价格实体
    /// </summary>
    [Serializable]
    public class MemberPriceOrgModel
    {
        /// <summary>
        /// Organisation id is uint, matching the uint keys of the dining table type mapping rather
        /// than the int keys elsewhere.
        /// </summary>
        public uint OrgId { get; set; }
        /// <summary>
        /// 微信会员价开关
        /// </summary>
        public bool WxPayIsOpen { get; set; }

        /// <summary>
        /// 会员卡会员价开关
        /// </summary>
        public bool CardPayIsOpen { get; set; }
    }
}
