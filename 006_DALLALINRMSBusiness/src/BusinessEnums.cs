namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 语音消息类型（voice_message.message_type）
    /// </summary>
    public enum VoiceMessageType
    {
        /// <summary>
        /// 预订到店提醒
        /// </summary>
        BOOK_ARRIVE = 1
    }

    /// <summary>
    /// 定价方案的使用周期
    /// </summary>
    public enum UsePeriodType
    {
        Everyday = 1,
        Weekly = 2,
        Monthly = 3
    }

    /// <summary>
    /// 外卖单用户申请取消状态（user_require_cancel）
    /// </summary>
    public enum OnlineOrderUserRequestCancelType
    {
        None = 0,
        Requested = 1
    }

    /// <summary>
    /// 定价方案明细的数据类型
    /// </summary>
    public enum DishPriceSchemeRuleDataType
    {
        DishType = 1,
        Dish = 2,
        CombinationDish = 3
    }

    /// <summary>
    /// 账单/订单属性：就餐消费、取餐
    /// </summary>
    public enum ConsumptionOrderProperty
    {
        Consume = 1,
        TakeFood = 3
    }

    /// <summary>
    /// 积分策略的明细方式
    /// </summary>
    public enum ScoreDetailType
    {
        /// <summary>
        /// 按菜品积分比例
        /// </summary>
        DishScoreRate = 1,
        /// <summary>
        /// 按菜类积分比例
        /// </summary>
        GoodsTypeScoreRate = 2,
        /// <summary>
        /// 菜品与菜类都按积分比例
        /// </summary>
        DishAndDishTypeScore = 3
    }

    /// <summary>
    /// 会员策略关联表的策略类型（strategy_type）
    /// </summary>
    public enum EnumServerStrategyType
    {
        Member = 1
    }

    /// <summary>
    /// 出品部门关联的数据类型
    /// </summary>
    public enum BiDishRelateDepartmentType
    {
        菜品 = 1,
        菜类 = 2
    }

    /// <summary>
    /// 部门档案的使用方式（using_type）
    /// </summary>
    public enum BiDepartmentUsingType
    {
        本地 = 1
    }

    /// <summary>
    /// 券策略的有效时段方式
    /// </summary>
    public enum EnumValidTimeType
    {
        AllDay = 0,
        Timespan = 1
    }

    /// <summary>
    /// 券策略在节假日是否可用
    /// </summary>
    public enum EnumValidHolidayType
    {
        AllDisable = 0,
        AllEnable = 1
    }

    /// <summary>
    /// 茶位费的上下（台位费菜品的下茶标志）
    /// </summary>
    public enum DishTeaType
    {
        None = 0,
        TeaUp = 1,
        TeaDown = 2,
        /// <summary>
        /// 赠送的茶位
        /// </summary>
        Gift = 3
    }

    /// <summary>
    /// 单独存放在字典表里、以自身名称为键的设置项（值即字典类型）
    /// </summary>
    public enum DictionaryDataType
    {
        /// <summary>
        /// 外卖自动接单
        /// </summary>
        TakeoutAutoConfirm = 1001
    }

    /// <summary>
    /// 业务层常量
    /// </summary>
    public static class BLLAssit
    {
        /// <summary>
        /// 角色限额：-1 表示不限
        /// </summary>
        public static class RoleLimitValues
        {
            public const decimal MinusOne = -1M;
        }
    }
}

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 支付方式与台位对应关系的适用场景
    /// </summary>
    public enum Scene
    {
        /// <summary>
        /// 堂食
        /// </summary>
        Dine = 1
    }

    /// <summary>
    /// 线上订单的下单端（ol_online_order.order_platform：1-微分销；2-微点餐；3微会员；4-小程序；5-掌厨男仆；6-微包厢；7-线下；8-闪电计数）
    /// </summary>
    public enum OlOrderTerminal
    {
        /// <summary>
        /// 电话等线下录入的订单
        /// </summary>
        PhoneOrder = 7
    }
}

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 会员开卡/充值记录的来源（source）
    /// </summary>
    public enum AddCardSources
    {
        /// <summary>
        /// 线上（公众号、小程序等）
        /// </summary>
        ET = 2
    }

    /// <summary>
    /// 线上预订单的状态：大于 CannotCancel 的状态对前台都显示为待处理
    /// </summary>
    public enum BookStatus
    {
        CannotCancel = 2
    }

    /// <summary>
    /// 前台显示的预订处理状态
    /// </summary>
    public enum PendingStatus
    {
        Pending = 1
    }

    /// <summary>
    /// 线上订单的内容类型（ol_online_order.content_type）：只有点菜，或另带预订/外卖
    /// </summary>
    public enum OlOnlineContentType
    {
        OrderOnly = 1
    }

    /// <summary>
    /// 短信服务商（系统设置 sms_supplier：1 为 MoQi，其它为 YiMeng）
    /// </summary>
    public enum SmsSupplier
    {
        MoQi = 1,
        YiMeng = 2
    }
}
