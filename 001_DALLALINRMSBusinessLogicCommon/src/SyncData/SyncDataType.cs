namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 本地基础资料同步数据类型
    /// </summary>
    public enum SyncDataType
    {
        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 1,

        /// <summary>
        /// 菜品分类
        /// </summary>
        DishType = 2,

        /// <summary>
        /// 菜品规格
        /// </summary>
        Spec = 3,

        /// <summary>
        /// 做法类型
        /// </summary>
        RequestType = 4,

        /// <summary>
        /// 做法明细
        /// </summary>
        Request = 5,

        /// <summary>
        /// 营业时段
        /// </summary>
        BusinessTimespan = 13,

        /// <summary>
        /// 部门
        /// </summary>
        Department = 14,

        /// <summary>
        /// 桌位
        /// </summary>
        DiningTable = 15,

        /// <summary>
        /// 楼层分区
        /// </summary>
        Floor = 18,

        /// <summary>
        /// 节假日
        /// </summary>
        Holidays = 19,

        /// <summary>
        /// 收款科目
        /// </summary>
        IncomeSubject = 20,

        /// <summary>
        /// 门店
        /// </summary>
        Organization = 21,

        /// <summary>
        /// 支付方式
        /// </summary>
        PaymentPattern = 22,

        /// <summary>
        /// 原因
        /// </summary>
        Reason = 23,

        /// <summary>
        /// 角色
        /// </summary>
        Role = 24,

        /// <summary>
        /// 员工
        /// </summary>
        Staff = 25,

        /// <summary>
        /// 设备
        /// </summary>
        Terminal = 28,

        /// <summary>
        /// 菜谱
        /// </summary>
        Menu = 32,

        /// <summary>
        /// 门店配置
        /// </summary>
        ShopConfig = 36,

        /// <summary>
        /// Em项目
        /// </summary>
        EmProject = 38,

        /// <summary>
        /// 菜品多重
        /// </summary>
        DishMutil = 39,

        /// <summary>
        /// 套餐
        /// </summary>
        DishPackage = 40,

        /// <summary>
        /// 套餐组
        /// </summary>
        DishPackageGroup = 41,

        /// <summary>
        /// 套餐替换
        /// </summary>
        DishPackageReplace = 42,

        /// <summary>
        /// 菜品规格关联
        /// </summary>
        DishSpecMap = 43,

        /// <summary>
        /// 菜品做法类型关联
        /// </summary>
        DishRequestMap = 44,

        /// <summary>
        /// 支付账户设置
        /// </summary>
        PaymentAccount = 45,

        /// <summary>
        /// 角色员工关系
        /// </summary>
        StaffRoleMap = 46,

        /// <summary>
        /// 优惠活动
        /// </summary>
        MemPromoActivity = 57,

        /// <summary>
        /// 菜品做法类型关系
        /// </summary>
        DishRequestTypeMap = 58,

        /// <summary>
        /// 必点方案
        /// </summary>
        MustOrderPlan = 59,

        /// <summary>
        /// 服务费方案
        /// </summary>
        ServiceFeePlan = 60,

        /// <summary>
        /// 菜品显示方案
        /// </summary>
        DishShowPlan = 61,

        /// <summary>
        /// 支付账户设置方案
        /// </summary>
        PaymentAccountSetting = 62,

        /// <summary>
        /// 小票格式
        /// </summary>
        TicketStyle = 63,

        /// <summary>
        /// 小票出品设置
        /// </summary>
        TicketOut = 64,

        /// <summary>
        /// 促销规则
        /// </summary>
        PromoRule = 65,

        /// <summary>
        /// 优惠券模板
        /// </summary>
        CouponTemplate = 66,

        /// <summary>
        /// 预订宴请类型
        /// </summary>
        BookingBanquetType = 67,

        /// <summary>
        /// 会员等级
        /// </summary>
        CardLevel = 68,

        /// <summary>
        /// 会员卡类型消费规则
        /// </summary>
        CardTypeConsumeRule = 69,

        /// <summary>
        /// 员工提成方案
        /// </summary>
        StaffCommissionPlan = 70,

        /// <summary>
        /// 单位
        /// </summary>
        Unit = 71,

        /// <summary>
        /// 交接班次
        /// </summary>
        HandoverShift = 72,

        /// <summary>
        /// 出餐终端
        /// </summary>
        Printer = 73,

        /// <summary>
        /// 设备终端票据分配
        /// </summary>
        PrinterTicketOutMap = 74,

        /// <summary>
        /// 抵扣券
        /// </summary>
        DeductionCoupon = 75,

        /// <summary>
        /// 第二屏设置方案
        /// </summary>
        SecondScreenSettingPlan = 76,
        /// <summary>
        /// 门店档案
        /// </summary>
        ShopArchive = 77,
        /// <summary>
        /// 菜品标签
        /// </summary>
        Label = 78,
        /// <summary>
        /// 菜品标签菜品关联数据
        /// </summary>
        DishLabelMap = 79
    }
}
