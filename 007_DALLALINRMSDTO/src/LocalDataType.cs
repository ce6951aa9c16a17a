namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 数据分类
    /// </summary>
    public enum LocalDataType
    {

        #region 边菜单
        /// <summary>
        /// 楼面信息
        /// </summary>
        Floor = 100,

        /// <summary>
        /// 餐台类型
        /// </summary>
        DiningTableType = 101,

        /// <summary>
        /// 餐台
        /// </summary>
        DiningTable = 102,

        /// <summary>
        /// 原因
        /// </summary>
        Reason = 103,
        #endregion

        #region 基础菜单
        /// <summary>
        /// 用户
        /// </summary>
        User = 104,

        /// <summary>
        /// 菜品类型
        /// </summary>
        DishType = 106,

        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 107,

        /// <summary>
        /// 做法类型
        /// </summary>
        CookingType = 108,

        /// <summary>
        /// 做法
        /// </summary>
        Cooking = 109,
        #endregion

        #region 半月菜单

        /// <summary>
        /// 菜品特价设置
        /// </summary>
        DishDeal = 110,

        /// <summary>
        /// 菜品份数映射
        /// </summary>
        DishPortionsMapping = 111,

        /// <summary>
        /// 菜类别做法映射
        /// </summary>
        DishTypeCookieMapping = 112,

        /// <summary>
        /// 菜做法映射
        /// </summary>
        DishCookieMappping = 113,

        /// <summary>
        /// 用餐设置
        /// </summary>
        DiningConfig = 114,

        /// <summary>
        /// 公共信息设置
        /// </summary>
        DictionaryData = 115,

        /// <summary>
        /// 茶位费
        /// </summary>
        TeaFee = 116,

        /// <summary>
        /// 营业时间段
        /// </summary>
        BusinessTimespan = 117,

        /// <summary>
        /// 支付方式
        /// </summary>
        PaymentType = 118,

        /// <summary>
        /// 售价方案
        /// </summary>
        SalePriceScheme = 119,

        /// <summary>
        /// 特价方案
        /// </summary>
        SpecialPriceScheme = 120,

        /// <summary>
        /// 折扣方案
        /// </summary>
        DiscountPriceScheme = 121,

        /// <summary>
        /// 会员方案
        /// </summary>
        MemberPriceScheme = 122,

        /// <summary>
        /// 节假日
        /// </summary>
        Holidays = 123,

        /// <summary>
        /// 员工
        /// </summary>
        Staff = 105,
        #endregion
    }
}
