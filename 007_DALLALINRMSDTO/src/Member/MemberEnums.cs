using DALLALIN.RMS.Infrastructure;
using System;
using System.ComponentModel;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no sale status.
    /// </summary>
    public enum SaleStatusType
    {
        UnSold = 1,
        Sold = 2,
        UnMade = 3
    }

    /// <summary>
    /// 角色标识
    /// </summary>
    public enum StaffRoleFlag
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 0,
        /// <summary>
        /// 采购
        /// </summary>
        [Description("采购")]
        Purchase = 1,
        /// <summary>
        /// 领料
        /// </summary>
        [Description("领料")]
        Receive = 2,
        /// <summary>
        /// 送餐
        /// </summary>
        [Description("送餐")]
        SendFood = 3,
        /// <summary>
        /// 业务员
        /// </summary>
        [Description("业务员")]
        Salesman = 4

    }

    /// <summary>
    /// 会员卡状态
    /// </summary>
    public enum CardStatusType
    {
        /// <summary>
        /// 启用
        /// </summary>
        [EnumDescription("启用")]
        Using = 1,
        /// <summary>
        /// 停用
        /// </summary>
        [EnumDescription("停用")]
        blockUp,
        /// <summary>
        /// 挂失
        /// </summary>
        [EnumDescription("挂失")]
        ReportLost,
        /// <summary>
        /// 废止
        /// </summary>
        [EnumDescription("废止")]
        Abolish
    }

    /// <summary>
    /// Value 1 is skipped; All = 0 is a query filter rather than a ticket state.
    /// </summary>
    public enum MemberTicketStatusType
    {
        [EnumDescription("全部")]
        All = 0,
        /// <summary>
        /// 未使用
        /// </summary>
        [EnumDescription("未使用")]
        Sale = 2,
        /// <summary>
        /// 已使用
        /// </summary>
        [EnumDescription("已使用")]
        Used = 3,
        /// <summary>
        /// 已作废
        /// </summary>
        [EnumDescription("已作废")]
        Cancel = 4,
        Using = 1,
    }

    /// <summary>
    /// None = 0 is the default value, so an unset coupon type reads as no member pricing.
    /// </summary>
    public enum MemberCouponType
    {
        /// <summary>
        /// 无
        /// </summary>
        [EnumDescription("无")]
        None = 0,
        /// <summary>
        /// 折扣
        /// </summary>
        [EnumDescription("会员折扣")]
        Discount = 1,
        /// <summary>
        /// 会员价
        /// </summary>
        [EnumDescription("会员价")]
        VipPrice = 2
    }

    /// <summary>
    /// Numbered 1 to 3 and kept separate from MemberAccountOperationType, where RePayment is 8 and
    /// the return-goods value is 9, so the two numberings must not be mixed.
    /// </summary>
    public enum MemberAccountOperatingType
    {
        /// <summary>
        /// 结账
        /// </summary>
        [EnumDescription("结账")]
        Payment = 1,
        /// <summary>
        /// 反结账
        /// </summary>
        [EnumDescription("反结账")]
        RePayment = 2,
        /// <summary>
        /// 退货
        /// </summary>
        [EnumDescription("退货")]
        FoodBack = 3
    }

    /// <summary>
    /// 会员账目操作类型
    /// </summary>
    public enum MemberAccountOperationType
    {
        /// <summary>
        /// 发卡
        /// </summary>
        [EnumDescription("发卡")]
        PutCard = 1,
        /// <summary>
        /// 充值
        /// </summary>
        [EnumDescription("充值")]
        Recharge,
        /// <summary>
        /// 积分转储值
        /// </summary>
        [EnumDescription("积分转储值")]
        ScoreTransfer,
        /// <summary>
        /// 付款
        /// </summary>
        [EnumDescription("付款")]
        PayMoney,
        /// <summary>
        /// 扣款
        /// </summary>
        [EnumDescription("扣款")]
        DeductMoney,
        /// <summary>
        /// 退卡
        /// </summary>
        [EnumDescription("退卡")]
        ReturnCard,
        /// <summary>
        /// 会员还款
        /// </summary>
        [EnumDescription("会员还款")]
        MemberRefund,
        /// <summary>
        /// 反结账
        /// </summary>
        [EnumDescription("反结账")]
        Repayment,
        /// <summary>
        /// 退货
        /// </summary>
        [EnumDescription("退货")]
        ReturnDish,
    }

    /// <summary>
    /// 会员账目标记类型
    /// </summary>
    public enum MemberAccountOperationFlagType
    {
        /// <summary>
        /// 收入
        /// </summary>
        [Description("收入")]
        Income = 1,
        /// <summary>
        /// 支出
        /// </summary>
        [Description("支出")]
        Pay
    }

    /// <summary>
    /// 会员操作类型
    /// </summary>
    public enum MemberCardOPerationType
    {
        /// <summary>
        /// 锁定
        /// </summary>
        [Description("锁定")]
        Lock = 1,
        /// <summary>
        /// 解锁
        /// </summary>
        [Description("解锁")]
        UnLock,
        /// <summary>
        /// 挂失
        /// </summary>
        [Description("挂失")]
        Loss,
        /// <summary>
        /// 解挂
        /// </summary>
        [Description("解挂")]
        UnLoss,
        /// <summary>
        /// 类型 5
        /// </summary>
        [Description("换卡")]
        ChangeCard,
        /// <summary>
        /// 退卡
        /// </summary>
        [Description("退卡")]
        ReturnCard,
        /// <summary>
        /// 回收清零
        /// </summary>
        [Description("回收清零")]
        Clear,
        /// <summary>
        /// 修改密码
        /// </summary>
        [Description("修改密码")]
        ModifyPwd

    }

    /// <summary>
    /// 卡类型
    /// </summary>
    public enum MemberCardType
    {
        /// <summary>
        /// 磁卡
        /// </summary>
        [Description("磁条卡")]
        MagneticCard=1,
        /// <summary>
        /// IC卡
        /// </summary>
        [Description("IC卡")]
        ICCard,
        /// <summary>
        /// ID卡
        /// </summary>
        [Description("ID卡")]
        IDCard
    }

    /// <summary>
    /// 会员充值模式
    /// </summary>
    public enum MemberRechargeMode
    {
        /// <summary>
        /// 充值方案
        /// </summary>
        [Description("充值方案模式")]
        RechargeStrategyMode=1,
        /// <summary>
        /// 充值奖励
        /// </summary>
        [Description("充值奖励模式")]
        RechargeRewardMode
    }

    /// <summary>
    /// Lottery = 1 and WxTicket = 3 are marked Obsolete, so using them gives a compiler warning,
    /// but their numbers stay reserved and must not be reused.
    /// </summary>
    public enum RewardWayEnum
    {
        /// <summary>
        /// None = 0 is the default value, so an unset reward way means no reward.
        /// </summary>
        [Description("无奖励")]
        None = 0,
        /// <summary>
        /// Kept so that stored value 1 still maps to a name.
        /// </summary>
        [Obsolete]
        [Description("抽奖")]
        Lottery = 1,
        /// <summary>
        /// Numbers are explicit, so reordering the members does not change stored values.
        /// </summary>
        [Description("票券")]
        Ticket = 2,
        /// <summary>
        /// Kept so that stored value 3 still maps to a name.
        /// </summary>
        [Obsolete]
        [Description("微信票券")]
        WxTicket = 3,
        /// <summary>
        /// Stored-value reward; its number stays 4 even though the obsolete members still sit
        /// before it.
        /// </summary>
        [Description("储值")]
        StoredValue = 4,
        /// <summary>
        /// Points reward, value 5.
        /// </summary>
        [Description("积分")]
        Scores = 5,
        /// <summary>
        /// Coupon package reward, value 6.
        /// </summary>
        [Description("券包")]
        TicketPackage = 6,
    }

    /// <summary>
    /// Values go up in steps of 10, which leaves room for new items between existing ones without
    /// renumbering.
    /// </summary>
    public enum MemberFormatItemType
    {
        /// <summary>
        /// Member identity fields take values 10 to 80.
        /// </summary>
        [EnumDescription("会员类型")]
        MemberType = 10,

        /// <summary>
        /// The internal member number is a separate item from the number printed on the card face.
        /// </summary>
        [EnumDescription("会员卡号")]
        MemberNo = 20,
        /// <summary>
        /// The number printed on the card face, value 30.
        /// </summary>
        [EnumDescription("卡面卡号")]
        MemberCardNo = 30,
        /// <summary>
        /// Member name, value 40.
        /// </summary>
        [EnumDescription("会员姓名")]
        MemberName = 40,
        /// <summary>
        /// Card balance, value 50.
        /// </summary>
        [EnumDescription("会员余额")]
        MemberBalance = 50,
        /// <summary>
        /// Current points, value 60.
        /// </summary>
        [EnumDescription("会员积分")]
        Score = 60,
        /// <summary>
        /// Amount refunded when a card is returned, value 70.
        /// </summary>
        [EnumDescription("退卡金额")]
        ReturnAmount = 70,
        /// <summary>
        /// Card expiry date, value 80.
        /// </summary>
        [EnumDescription("卡有效期")]
        Validity = 80,

        /// <summary>
        /// Items for the current consumption take values 90 to 110.
        /// </summary>
        [EnumDescription("本次消费积分")]
        CurrentConsumeScore = 90,
        /// <summary>
        /// Time of the current consumption, value 100.
        /// </summary>
        [EnumDescription("本次消费时间")]
        CurrentConsumeTime = 100,
        /// <summary>
        /// Amount due for the current consumption, value 110.
        /// </summary>
        [EnumDescription("本次应收金额")]
        CurrentConsumeAmount = 110,

        /// <summary>
        /// Items for the current recharge take values 120 to 140.
        /// </summary>
        [EnumDescription("本次充值时间")]
        CurrentRechargeTime = 120,
        /// <summary>
        /// Amount of the current recharge, value 130.
        /// </summary>
        [EnumDescription("本次充值金额")]
        CurrentRechargeAmount = 130,
        /// <summary>
        /// Bonus amount given with the current recharge, value 140.
        /// </summary>
        [EnumDescription("本次赠送金额")]
        CurrentFreeAmount = 140,

        /// <summary>
        /// Running totals and card, invoice and shop items take values 150 to 220.
        /// </summary>
        [EnumDescription("累计订单金额")]
        TotalConsumeAmount = 150,
        /// <summary>
        /// Total recharged to date, value 160.
        /// </summary>
        [EnumDescription("累计充值金额")]
        TotalRechargeAmount = 160,
        /// <summary>
        /// Total points to date, value 170.
        /// </summary>
        [EnumDescription("累计积分")]
        TotalScore = 170,
        /// <summary>
        /// Card status, value 180.
        /// </summary>
        [EnumDescription("卡状态")]
        CardStatus = 180,
        /// <summary>
        /// Reason for the card status, value 190.
        /// </summary>
        [EnumDescription("卡状态原因")]
        CardStatusReason = 190,
        /// <summary>
        /// Invoice status, value 200.
        /// </summary>
        [EnumDescription("发票状态")]
        InvoiceStatus = 200,
        /// <summary>
        /// Invoice amount, value 210.
        /// </summary>
        [EnumDescription("发票金额")]
        InvoiceAmount = 210,
        /// <summary>
        /// Shop name, value 220.
        /// </summary>
        [EnumDescription("店铺名称")]
        ShopName = 220,
        /// <summary>
        /// Custom text is 0, the default value, so an unset item type reads as custom text.
        /// </summary>
        [EnumDescription("自定义文本")]
        CustomText = 0
    }

    /// <summary>
    /// 查询会员一天每小时的统计数据
    /// </summary>
    public enum MemberDataQueryType
    {
        /// <summary>
        /// Starts at 0 and the rest follow implicitly, numbered 1 to 4.
        /// </summary>
        [EnumDescription("卡操作")]
        CardOperation = 0,
        /// <summary>
        /// Recharge details, value 1.
        /// </summary>
        [EnumDescription("充值明细")]
        RechargeDetail,
        /// <summary>
        /// Card balance changes, value 2.
        /// </summary>
        [EnumDescription("卡余额变动")]
        CardMoneyChangeDetai,
        /// <summary>
        /// Points details, value 3.
        /// </summary>
        [EnumDescription("积分明细")]
        ScoreDetail,
        /// <summary>
        /// Redemption details, value 4.
        /// </summary>
        [EnumDescription("兑换明细")]
        ConvertDetail,
    }

    /// <summary>
    /// 会员二级页面挂账信息查询类型
    /// </summary>
    public enum CreditDataQueryType
    {
        /// <summary>
        /// Credit records are 1; repayment records follow implicitly as 2.
        /// </summary>
        [EnumDescription("挂账记录")]
        Credit = 1,
        /// <summary>
        /// Credit repayment records, value 2.
        /// </summary>
        [EnumDescription("挂账还款记录")]
        Paid
    }
}
