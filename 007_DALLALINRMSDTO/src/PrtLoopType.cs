namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印循环类型
    /// </summary>
    public enum PrtLoopType
    {
        /// <summary>
        /// 没有循环
        /// </summary>
        None = 0,

        /// <summary>
        /// 点菜循环
        /// </summary>
        OrderDishLoop = 1,

        /// <summary>
        /// 结算方式明细的数据
        /// </summary>
        PayPatternLoop = 2,

        /// <summary>
        /// 外卖单的数据
        /// </summary>
        SendTicketLoop = 3,

        /// <summary>
        /// 现金收入汇总信息
        /// </summary>
        CashSummaryLoop = 20,

        /// <summary>
        /// 部门汇总信息
        /// </summary>
        DepartmentSummaryLoop = 21,

        /// <summary>
        /// 商品分类情况
        /// </summary>
        DishTypeLoop = 22,

        /// <summary>
        /// 商品退货
        /// </summary>
        DishReturnLoop = 23,

        /// <summary>
        /// 商品赠送
        /// </summary>
        DishPresentLoop = 24,

        /// <summary>
        /// 现金交班金额
        /// </summary>
        CashShiftAmountLoop = 25,

        /// <summary>
        /// 现金消费金额
        /// </summary>
        CashConsumptionAmountLoop = 26,

        /// <summary>
        /// 现金充值金额
        /// </summary>
        CashRechargeAmountLoop = 27,

        /// <summary>
        /// 现金挂账金额
        /// </summary>
        CashCreditAmountLoop = 28,

        /// <summary>
        /// 现金订金金额
        /// </summary>
        CashBookAmountLoop = 29,

        /// <summary>
        /// 银行卡，支付宝 微信等
        /// </summary>
        PreparePaymentLoop = 30,

        /// <summary>
        /// 沽清
        /// </summary>
        DirectDishSaleLoop = 31,

        /// <summary>
        /// 商品分类情况（小类）
        /// </summary>
        DishSmallTypeLoop = 32,

        /// <summary>
        /// 卡类型充值汇总
        /// </summary>
        CardTypeChargeLoop = 35,

        /// <summary>
        /// 存酒收银小票
        /// </summary>
        WineStoreSaveDetailLoop = 33,

        /// <summary>
        /// 取酒收银小票
        /// </summary>
        WineStoreFetchDetailLoop = 34,

        /// <summary>
        /// 实收金额列表
        /// </summary>
        CashFactSummaryLoop = 36,

        /// <summary>
        /// 虚收金额列表
        /// </summary>
        CashVritualSummaryLoop = 37,

        /// <summary>
        /// 实收金额列表
        /// </summary>
        CashFactConsumptionLoop = 38,

        /// <summary>
        /// 虚收金额列表
        /// </summary>
        CashVritualConsumptionLoop = 39,

        /// <summary>
        /// 押金消费
        /// </summary>
        DepositPayLoop = 40,

        /// <summary>
        /// 计时消费项目
        /// </summary>
        TimeChargeItmsLoop = 41,
        /// <summary>
        /// 挂账客户金额列表
        /// </summary>
        CreditCustomerLoop = 42,

        /// <summary>
        /// 会员挂账金额列表
        /// </summary>
        CreditMemberLoop = 43,
        /// <summary>
        /// 优惠方案
        /// </summary>
        DiscountSchemeLoop = 44,
        /// <summary>
        /// 账单优惠明细
        /// </summary>
        BillDiscount = 45,
    }
}
