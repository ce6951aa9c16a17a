using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Role
{
    /// <summary>
    /// POS操作枚举
    /// </summary>
    public enum PosOperateType
    {
        #region 桌台

        /// <summary>
        /// 开台
        /// </summary>
        [Description("开台")]
        Table_Table_Open = 101,

        /// <summary>
        /// 解除桌台锁台
        /// </summary>
        [Description("解除桌台锁台")]
        Table_Table_ReleaseTheTableLock = 103,

        /// <summary>
        /// 换台
        /// </summary>
        [Description("换台")]
        Table_Table_Turntable = 104,

        /// <summary>
        /// 并台
        /// </summary>
        [Description("并台")]
        Table_Table_MergeOrder = 105,

        /// <summary>
        /// 联台
        /// </summary>
        [Description("联台")]
        Table_Table_Liantai = 106,

        /// <summary>
        /// 拼桌
        /// </summary>
        [Description("拼桌")]
        Table_Table_Share = 107,

        #endregion

        #region 点单

        /// <summary>
        /// 下单
        /// </summary>
        [Description("下单")]
        Table_Order_OrderButton = 201,

        /// <summary>
        /// 退菜
        /// </summary>
        [Description("退菜")]
        Table_Order_ReturnButton = 202,

        /// <summary>
        /// 赠菜
        /// </summary>
        [Description("赠菜")]
        Table_Order_GiftDishes = 203,

        /// <summary>
        /// 免单
        /// </summary>
        [Description("免单")]
        Table_Order_FreeShipping = 204,

        /// <summary>
        /// 修改菜品提成人
        /// </summary>
        [Description("修改菜品提成人")]
        Table_Order_ModifyTheDishToAdultLevel = 205,

        /// <summary>
        /// 下单后修改菜品重量
        /// </summary>
        [Description("下单后修改菜品重量")]
        Table_Order_ConfirmDishWeight = 206,

        /// <summary>
        /// 手动单品打折
        /// </summary>
        [Description("手动单品打折")]
        Table_Order_ManualSingleItemDiscount = 207,

        /// <summary>
        /// 手动单品减免
        /// </summary>
        [Description("手动单品减免")]
        Table_Order_ManualSingleItemReduction = 208,

        /// <summary>
        /// 手动整单打折
        /// </summary>
        [Description("手动整单打折")]
        Table_Order_ManualWholeOrderDiscount = 209,

        /// <summary>
        /// 手动整单减免
        /// </summary>
        [Description("手动整单减免")]
        Table_Order_ManualWholeOrderReduction = 210,

        /// <summary>
        /// 菜品改价
        /// </summary>
        [Description("菜品改价")]
        Table_Order_PriceAdjustmentOfDishes = 212,

        /// <summary>
        /// 可点非时段售卖菜品
        /// </summary>
        [Description("可点非时段售卖菜品")]
        Table_Order_CanOrderNonTimeSlotSellingDishes = 213,

        /// <summary>
        /// 预结
        /// </summary>
        [Description("预结")]
        Table_Order_PrintPreStatement = 214,

        /// <summary>
        /// 修改服务费
        /// </summary>
        [Description("修改服务费")]
        Table_Order_ModifyServiceFee = 216,

        /// <summary>
        /// 下单后打印厨打
        /// </summary>
        [Description("打印后厨单勾选按钮")]
        Table_Order_CheckButtonForPrintingKitchenMenu = 217,

        /// <summary>
        /// 下单后打印留台单
        /// </summary>
        [Description("打印留台单勾选按钮")]
        Table_Order_PrintCustomerViewingOrderCheckButton = 218,

        /// <summary>
        /// 允许下单非本账号本设备所点菜品
        /// </summary>
        [Description("允许下单非本账号本设备所点菜品")]
        Table_Order_AllowOrderingDishesThatAreNotOrderedByThisAccountOrDevice = 219,

        /// <summary>
        /// 就餐超时允许下单
        /// </summary>
        [Description("就餐超时允许下单")]
        Table_Order_MealTimeoutAllowsOrdering = 220,

        /// <summary>
        /// 添加临时做法
        /// </summary>
        [Description("添加临时做法")]
        Table_Order_AddTemporaryMeasures = 222,

        /// <summary>
        /// 取消退菜
        /// </summary>
        [Description("取消退菜")]
        Table_Order_CancelReturns = 226,

        /// <summary>
        /// 会员登录
        /// </summary>
        [Description("会员登录")]
        Table_Order_MemberLogin = 227,

        /// <summary>
        /// 会员免密支付
        /// </summary>
        [Description("会员免密支付")]
        Table_Order_MembershipFreePayment = 228,

        /// <summary>
        /// 退菜打印后厨单设置
        /// </summary>
        [Description("退菜打印后厨单设置")]
        Table_Order_ChangeReturnItemPrint = 229,

        /// <summary>
        /// 撤台作废
        /// </summary>
        [Description("撤台作废")]
        Table_Order_CancelOrder = 230,

        /// <summary>
        /// 移菜
        /// </summary>
        [Description("移菜")]
        Table_Order_MovingVegetables = 231,

        /// <summary>
        /// 挂单/取单
        /// </summary>
        [Description("挂单/取单")]
        Table_Order_HangingAnOrder_PickingUpAnOrder = 234,

        /// <summary>
        /// 清空购物车
        /// </summary>
        [Description("清空购物车")]
        Table_Order_EmptyCart = 235,

        /// <summary>
        /// 删除挂单
        /// </summary>
        [Description("删除挂单")]
        Table_Order_DeletePendingOrders = 236,

        /// <summary>
        /// 删除未下单菜品
        /// </summary>
        [Description("删除未下单菜品")]
        Table_Order_DeleteUnorderedItems = 237,

        /// <summary>
        /// 允许修改他人创建的排菜单
        /// </summary>
        [Description("允许修改他人创建的排菜单")]
        Table_Order_EditOtherStaffPreOrderMenu = 239,

        /// <summary>
        /// 创建排菜单
        /// </summary>
        [Description("创建排菜单")]
        Table_Order_CreatePreOrderMenu = 240,

        /// <summary>
        /// 编辑排菜单
        /// </summary>
        [Description("编辑排菜单")]
        Table_Order_EditPreOrderMenu = 241,

        /// <summary>
        /// 删除排菜单
        /// </summary>
        [Description("删除排菜单")]
        Table_Order_DeletePreOrderMenu = 243,

        /// <summary>
        /// 排菜开台下单
        /// </summary>
        [Description("排菜开台下单")]
        Table_Order_PreOrderMenuOrderDish = 242,

        /// <summary>
        /// 下单后修改重量打印后厨勾选
        /// </summary>
        [Description("修改重量打印后厨单勾选")]
        Table_Order_ChangeConfirmDishWeightPrint = 246,

        #endregion

        #region 结账

        /// <summary>
        /// 结账
        /// </summary>
        [Description("结账")]
        Table_Checkout_Checkout = 401,

        /// <summary>
        /// 现金支付
        /// </summary>
        [Description("现金支付")]
        Table_Checkout_CashPay = 410,

        /// <summary>
        /// 会员卡支付
        /// </summary>
        [Description("会员卡支付")]
        Table_Checkout_MemberCardPay = 411,

        /// <summary>
        /// 积分抵现
        /// </summary>
        [Description("积分抵现")]
        Table_Checkout_MemberScorePay = 412,

        /// <summary>
        /// 礼品卡支付
        /// </summary>
        [Description("礼品卡支付")]
        Table_Checkout_EntityCardPay = 413,

        /// <summary>
        /// 银行卡支付
        /// </summary>
        [Description("银行卡支付")]
        Table_Checkout_BankCardPay = 414,

        /// <summary>
        /// 挂账支付
        /// </summary>
        [Description("挂账支付")]
        Table_Checkout_CreditPay = 415,

        /// <summary>
        /// 扫码支付
        /// </summary>
        [Description("扫码支付")]
        Table_Checkout_ScanPay = 416,

        /// <summary>
        /// 订金支付
        /// </summary>
        [Description("订金支付")]
        Table_Checkout_DepositPay = 417,

        /// <summary>
        /// 抵用券支付
        /// </summary>
        [Description("抵用券支付")]
        Table_Checkout_CashCouponPay = 418,

        /// <summary>
        /// 团购券支付
        /// </summary>
        [Description("团购券支付")]
        Table_Checkout_GroupCouponPay = 419,

        /// <summary>
        /// 自定义支付
        /// </summary>
        [Description("自定义支付")]
        Table_Checkout_CustomPay = 420,

        /// <summary>
        /// 手动抹零
        /// </summary>
        [Description("手动抹零")]
        Table_Checkout_ManualZeroing = 402,

        /// <summary>
        /// 开钱箱
        /// </summary>
        [Description("开钱箱")]
        Table_Checkout_OpenTheCashBox = 403,

        /// <summary>
        /// 自定义抹零
        /// </summary>
        [Description("自定义抹零")]
        Table_Checkout_CustomZeroing = 404,

        /// <summary>
        /// 押金修改
        /// </summary>
        [Description("押金修改")]
        Table_Checkout_DepositModification = 405,

        /// <summary>
        /// 打印结账单勾选按钮
        /// </summary>
        [Description("打印结账单勾选按钮")]
        Table_Checkout_PrintCheckoutCheckButton = 406,

        /// <summary>
        /// 撤销收款
        /// </summary>
        [Description("撤销收款")]
        Table_Checkout_RevokePayment = 407,

        /// <summary>
        /// 订金换桌
        /// </summary>
        [Description("订金换桌")]
        Table_Checkout_DepositChangeTable = 409,

        #endregion

        #region 会员

        /// <summary>
        /// 会员充值
        /// </summary>
        [Description("会员充值")]
        Member_MemberRecharge = 1001,

        /// <summary>
        /// 积分调整
        /// </summary>
        [Description("积分调整")]
        Member_PointsSupplementaryRecordingAndDeduction = 1002,

        /// <summary>
        /// 余额调整
        /// </summary>
        [Description("余额调整")]
        Member_RechargeAndDeductionOfStoredValue = 1003,

        /// <summary>
        /// 发优惠券
        /// </summary>
        [Description("发优惠券")]
        Member_SendCoupons = 1004,

        /// <summary>
        /// 储值退款
        /// </summary>
        [Description("储值退款")]
        Member_RefundOfStoredValue = 1005,

        /// <summary>
        /// 修改会员等级
        /// </summary>
        [Description("修改会员等级")]
        Member_ModifyMembershipLevel = 1007,

        /// <summary>
        /// 会员编辑
        /// </summary>
        [Description("会员编辑")]
        Member_MemberEditor = 1009,

        /// <summary>
        /// 注册会员
        /// </summary>
        [Description("注册会员")]
        Member_RegisterAsAMember = 1010,

        /// <summary>
        /// 权益卡购买
        /// </summary>
        [Description("权益卡购买")]
        Member_PurchaseOfEquityCard = 1011,

        /// <summary>
        /// 会员查询
        /// </summary>
        [Description("会员查询")]
        Member_MemberInquiry = 1012,

        /// <summary>
        /// 储值订单查看
        /// </summary>
        [Description("储值订单查看")]
        Member_ViewStoredValueOrders = 1013,

        /// <summary>
        /// 权益卡退款
        /// </summary>
        [Description("权益卡退款")]
        Member_EquityCardRefund = 1014,

        /// <summary>
        /// 自定义储值
        /// </summary>
        [Description("自定义储值")]
        Member_CustomStoredValue = 1015,

        /// <summary>
        /// 储值开票/作废
        /// </summary>
        [Description("储值开票/作废")]
        Member_StoredValueInvoicing_Void = 1016,

        /// <summary>
        /// 礼品卡卡号查询
        /// </summary>
        [Description("礼品卡卡号查询")]
        Member_GiftCardNumberInquiry = 1018,

        /// <summary>
        /// 礼品卡绑定手机号
        /// </summary>
        [Description("礼品卡绑定手机号")]
        Member_GiftCardModification_BindPhoneNumber = 1021,

        /// <summary>
        /// 优惠券券包购买
        /// </summary>
        [Description("优惠券券包购买")]
        Member_PurchaseOfCouponPackage = 1022,

        /// <summary>
        /// 优惠券券包退款
        /// </summary>
        [Description("优惠券券包退款")]
        Member_CouponPackageRefund = 1023,

        /// <summary>
        /// 修改储值赠送金额
        /// </summary>
        [Description("修改储值赠送金额")]
        Member_ChangeStoredValueGiftAmount = 1024,

        #endregion

        #region 订单

        /// <summary>
        /// 当前营业日反结账
        /// </summary>
        [Description("当前营业日反结账")]
        Order_ReverseCheckoutOnCurrentBusinessDay = 2001,

        /// <summary>
        /// 退单
        /// </summary>
        [Description("退单")]
        Order_ReturnOrder = 2004,

        /// <summary>
        /// 补打结账单
        /// </summary>
        [Description("补打结账单")]
        Order_RePrintStatement = 2005,

        /// <summary>
        /// 补打厨总单
        /// </summary>
        [Description("补打厨总单")]
        Order_RePrintKitchenTotal = 2014,

        /// <summary>
        /// 补打厨打单
        /// </summary>
        [Description("补打厨打单")]
        Order_RePrintKitchen = 2015,

        /// <summary>
        /// 补打菜品标签
        /// </summary>
        [Description("补打菜品标签")]
        Order_RePrintDishLabel = 2016,

        /// <summary>
        /// 补打留台单
        /// </summary>
        [Description("补打留台单")]
        Order_RePrintTableBill = 2017,

        /// <summary>
        /// 补打预结单
        /// </summary>
        [Description("补打预结单")]
        Order_RePrintPreSettlement = 2018,

        /// <summary>
        /// 快速退菜
        /// </summary>
        [Description("部分退菜")]
        Order_QuickPartialReturnOfVegetables = 2006,

        /// <summary>
        /// 查看订单操作日志
        /// </summary>
        [Description("查看订单操作日志")]
        Order_ViewOrderOperationLogs = 2009,

        /// <summary>
        /// 退单打印后厨单设置
        /// </summary>
        [Description("退单打印后厨单设置")]
        Order_ChangeReturnOrderPrint = 2010,

        /// <summary>
        /// 跨营业日反结账
        /// </summary>
        [Description("跨营业日反结账")]
        Order_CrossBusinessDayReverseSettlement = 2012,

        /// <summary>
        /// 测试单管理
        /// </summary>
        [Description("测试单管理")]
        Order_TestOrderManagement = 2013,
        #endregion

        #region  沽清
        /// <summary>
        /// 沽清设置
        /// </summary>
        [Description("沽清设置")]
        SaleOut_Setting = 3001,
        /// <summary>
        /// 修改余量
        /// </summary>
        [Description("修改余量")]
        SaleOut_ModifyMargin = 3002,
        /// <summary>
        /// 修改限售数量
        /// </summary>
        [Description("修改限售数量")]
        SaleOut_ModifyTheRestrictedQuantity = 3003,
        #endregion

        #region 预订

        /// <summary>
        /// 创建预订
        /// </summary>
        [Description("创建预订")]
        Book_Create = 4001,

        /// <summary>
        /// 取消预订
        /// </summary>
        [Description("取消预订")]
        Book_Cancel = 4002,

        /// <summary>
        /// 修改预订单
        /// </summary>
        [Description("修改预订单")]
        Book_Edit = 4003,

        /// <summary>
        /// 确认到店
        /// </summary>
        [Description("确认到店")]
        Book_ConfirmToStore = 4004,

        /// <summary>
        /// 预订开台
        /// </summary>
        [Description("预订开台")]
        Book_BookingOpening = 4005,

        /// <summary>
        /// 修改预订提成人
        /// </summary>
        [Description("修改预订提成人")]
        Book_ModifyTheBookingToTheDesignatedPerson = 4006,

        /// <summary>
        /// 预订人手机号完整展示
        /// </summary>
        [Description("预订人手机号完整展示")]
        Book_CompleteDisplayOfPhoneNumber = 4007,

        /// <summary>
        /// 允许编辑他人创建的预订单
        /// </summary>
        [Description("允许编辑他人创建的预订单")]
        Book_AllowEditingPreOrdersCreatedByOthers = 4008,

        /// <summary>
        /// 允许忽略冲突创建预订单
        /// </summary>
        [Description("允许忽略冲突创建预订单")]
        Book_AllowToIgnoreConflictsAndCreatePreOrders = 4009,

        #endregion

        #region 报表

        /// <summary>
        /// 查看营业概况
        /// </summary>
        [Description("查看营业概况")]
        Report_BusinessOverview_View = 5101,

        /// <summary>
        /// 查看营业收入统计
        /// </summary>
        [Description("查看营业收入统计")]
        Report_RevenueStatistics_View = 5201,

        /// <summary>
        /// 查看综合收款统计
        /// </summary>
        [Description("查看综合收款统计")]
        Report_ComprehensiveCollectionStatistics_View = 5301,

        /// <summary>
        /// 修改营业收入计入规则
        /// </summary>
        [Description("修改营业收入计入规则")]
        Report_TheRulesForRecordingOperatingIncome_Modify = 5302,

        /// <summary>
        /// 查看团购对账报表
        /// </summary>
        [Description("查看团购对账报表")]
        Report_GroupPurchaseReconciliationReport_View = 5401,

        /// <summary>
        /// 查看菜品综合统计
        /// </summary>
        [Description("查看菜品综合统计")]
        Report_ComprehensiveStatisticsOfDishes_View = 5501,

        /// <summary>
        /// 查看菜品综合统计
        /// </summary>
        [Description("查看菜品综合统计")]
        Report_ReturnVegetableStatistics_View = 5601,

        /// <summary>
        /// 查看赠菜统计
        /// </summary>
        [Description("查看赠菜统计")]
        Report_GiftStatistics_View = 5701,

        /// <summary>
        /// 查看菜品敏感操作
        /// </summary>
        [Description("查看菜品敏感操作")]
        Report_SensitiveHandlingOfDishes_View = 5801,

        /// <summary>
        /// 查看订单敏感操作
        /// </summary>
        [Description("查看订单敏感操作")]
        Report_OrderSensitiveOperations_View = 5901,

        /// <summary>
        /// 查看收入优惠明细
        /// </summary>
        [Description("查看收入优惠明细")]
        Report_DetailsOfIncomeDiscounts_View = 6001,

        /// <summary>
        /// 查看时段营业统计
        /// </summary>
        [Description("查看时段营业统计")]
        Report_TimePeriodBusinessStatistics_View = 6101,

        /// <summary>
        /// 查看异常收款订单
        /// </summary>
        [Description("查看异常收款订单")]
        Report_AbnormalPaymentOrder_View = 6201,

        /// <summary>
        /// 查看区域桌台统计
        /// </summary>
        [Description("查看区域桌台统计")]
        Report_RegionalTableStatistics_View = 6301,

        /// <summary>
        /// 查看综合营业统计
        /// </summary>
        [Description("查看综合营业统计")]
        Report_DailyBusinessDetails_View = 6401,

        /// <summary>
        /// 查看部门销售统计
        /// </summary>
        [Description("查看部门销售统计")]
        Report_DepartmentalSalesStatistics_View = 6501,

        /// <summary>
        /// 查看规格销售统计
        /// </summary>
        [Description("查看规格销售统计")]
        Report_SpecificationSalesStatistics_View = 6601,

        /// <summary>
        /// 查看加料销售统计
        /// </summary>
        [Description("查看加料销售统计")]
        Report_AdditiveSalesStatistics_View = 6701,

        /// <summary>
        /// 查看菜品沽清统计
        /// </summary>
        [Description("查看菜品沽清统计")]
        Report_SellingOutStatisticsOfDishes_View = 6801,

        /// <summary>
        /// 查看储值明细
        /// </summary>
        [Description("查看储值明细")]
        Report_StoredValueDetails_View = 6901,

        /// <summary>
        /// 查看储值余额
        /// </summary>
        [Description("查看储值余额")]
        Report_StoredValueBalance_View = 7001,

        /// <summary>
        /// 查看套餐统计
        /// </summary>
        [Description("查看套餐统计")]
        Report_PackageStatistics_View = 7101,

        #endregion

        #region 挂账还款

        /// <summary>
        /// 挂账还款
        /// </summary>
        [Description("挂账还款")]
        CreditRepayment_Repayment = 8001,

        /// <summary>
        /// 撤销还款
        /// </summary>
        [Description("撤销还款")]
        CreditRepayment_Revoke = 8002,

        /// <summary>
        /// 新增挂账客户
        /// </summary>
        [Description("新增挂账客户")]
        CreditRepayment_AddCustomer = 8003,

        #endregion

        #region 打印

        /// <summary>
        /// 打印机配置
        /// </summary>
        [Description("打印机配置")]
        Print_Setting = 9001,

        /// <summary>
        /// 点单打印设置
        /// </summary>
        [Description("点单打印设置")]
        Print_OrderSetting = 9002,

        /// <summary>
        /// 打印方案配置
        /// </summary>
        [Description("打印方案配置")]
        Print_TicketIssuingPortConfiguration = 9003,

        /// <summary>
        /// 票据补打
        /// </summary>
        [Description("票据补打")]
        Print_SupplementaryIssuanceOfBills = 9004,

        #endregion
        #region 效期管理
        /// <summary>
        /// 打印
        /// </summary>
        [Description("打印")]
        ValidityManagement_Print = 11001,
        /// <summary>
        /// 清理
        /// </summary>
        [Description("清理")]
        ValidityManagement_Clean = 11002,
        /// <summary>
        /// 清理并打印
        /// </summary>
        [Description("清理并打印")]
        ValidityManagement_CleanAndPrint = 11003,
        #endregion
        #region 订金
        /// <summary>
        /// 收取订金
        /// </summary>
        [Description("收取订金")]
        Deposit_CollectDeposit = 12001,
        /// <summary>
        /// 订金退款
        /// </summary>
        [Description("订金退款")]
        Deposit_DepositRefund = 12003,

        /// <summary>
        /// 订金结转
        /// </summary>
        [Description("订金结转")]
        Deposit_DepositTransfer = 12004,
        #endregion
        #region 日结
        /// <summary>
        /// 查看日结
        /// </summary>
        [Description("查看日结")]
        DailySettlement_View = 13001,
        #endregion
        #region 存取酒
        /// <summary>
        /// Wine storage and retrieval codes sit in the 14000 range, matching
        /// PosParentOperateType.Wine, and carry only a display label.
        /// </summary>
        [Description("存酒")]
        SaveWine = 14001,
        /// <summary>
        /// Pairs with SaveWine; both codes fall in the 14000 block.
        /// </summary>
        [Description("取酒")]
        FetchWine = 14002,
        #endregion
        #region 菜品管理
        /// <summary>
        /// Dish management codes sit in the 15000 range, matching PosParentOperateType.DishMange.
        /// </summary>
        [Description("新建菜品")]
        DishMangeAdd = 15001,
        /// <summary>
        /// Pairs with DishMangeAdd in the 15000 block.
        /// </summary>
        [Description("编辑菜品")]
        DishMangeEdit = 15002,
        #endregion
    }
}
