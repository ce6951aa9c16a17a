using System;

namespace DALLALIN.RMS.DTO {
    /// <summary>
    /// Header totals for the daily takings report. Each field feeds one cell of the printed
    /// summary.
    /// </summary>
    public class DailySummaryDataSource : BaseDataSource {
        #region header field

         /// <summary>
        /// 标题
        /// </summary>
        public String DrpTitle { get; set; }
        /// <summary>
        /// 营业日
        /// </summary>
        public String DrpBusinessDay { get; set; }
          /// <summary>
        /// 操作员
        /// </summary>
        public String DrpOperator { get; set; }
          /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime DrpCurrentTime { get; set; }
          /// <summary>
        /// 总金额
        /// </summary>
        public Decimal DrpTotalAmount { get; set; }
          /// <summary>
        /// 特殊优惠金额
        /// </summary>
        public Decimal DrpSpecailPreferentialAmount { get; set; }
          /// <summary>
        /// 会员优惠金额
        /// </summary>
        public Decimal DrpMemberPreferentialAmount { get; set; }
          /// <summary>
        /// 优惠金额
        /// </summary>
        public Decimal DrpPreferentialAmount { get; set; }
        /// <summary>
        /// Discounts that are neither special nor member discounts.
        /// </summary>
        public Decimal DrpOtherPreferentialAmount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public Decimal DrpPresentAmount { get; set; }
          /// <summary>
        /// 挂账折扣优惠
        /// </summary>
        public Decimal DrpDiscountAmount { get; set; }
          /// <summary>
        /// 手动抹数
        /// </summary>
        public Decimal DrpManualCutMoney { get; set; }
          /// <summary>
        /// 抹分金额
        /// </summary>
        public Decimal DrpSmallAmount { get; set; }
          /// <summary>
        /// 已开发票金额
        /// </summary>
        public Decimal DrpHasInvoiceAmount { get; set; }
          /// <summary>
        /// 服务费用
        /// </summary>
        public Decimal DrpServiceFee { get; set; }
          /// <summary>
        /// 免收的服务费用
        /// </summary>
        public Decimal DrpDiscountServiceFee { get; set; }
          /// <summary>
        /// 低消补收
        /// </summary>
        public Decimal DrpFillMinimumCharge { get; set; }
          /// <summary>
        /// 免补低消的补收
        /// </summary>
        public Decimal DrpFreeFillMinimumCharge { get; set; }
          /// <summary>
        /// 应收金额
        /// </summary>
        public Decimal DrpSettleAmount { get; set; }
          /// <summary>
        /// 实付金额
        /// </summary>
        public Decimal DrpFactAmount { get; set; }

        /// <summary>
        /// The gap between the amount due and the amount actually paid. It is worked out on each
        /// read and never stored. For example, a due amount of 100.00 with 92.50 paid gives 7.50.
        /// </summary>
        public Decimal DrpVirtualAmount => DrpSettleAmount - DrpFactAmount;

        #region 极简模式应收金额
    
            /// <summary>
            /// Totals for the simple mode: the amount received overall, by card, by spending, and
            /// without card payments.
            /// </summary>
            public Decimal DrpTotalFactAmount { get; set; }
        
            public Decimal DrpCardFactAmount { get; set; }

        
            public Decimal DrpConsumptionFactAmount { get; set; }

        
            public Decimal DrpFactSumAmountNoCard { get; set; }
          /// <summary>
        /// 会员有效部分（余额）
        /// </summary>
        public Decimal DrpMemberConsumeSelfMoneySum { get; set; }
          /// <summary>
        /// 会员赠送部分（赠送余额）
        /// </summary>
        public Decimal DrpMemberConsumeGiveMoneySum { get; set; }
        
            /// <summary>
            /// Amounts received on account and from bookings in the simple mode.
            /// </summary>
            public Decimal SltCreditFactSumAmount { get; set; }

            public Decimal SltBookFactSumAmount { get; set; }
    
        #endregion

        /// <summary>
        /// 账单数
        /// </summary>
        public Decimal DrpBillCount { get; set; }
          /// <summary>
        /// 堂食消费金额
        /// </summary>
        public Decimal DrpRoomEatAmount { get; set; }
          /// <summary>
        /// 堂食人数
        /// </summary>
        public Decimal DrpRoomEatCount { get; set; }
          /// <summary>
        /// 人均账单
        /// </summary>
        public Decimal DrpPerBillAmount { get; set; }
          /// <summary>
        /// 人均账单贡献利润
        /// </summary>
        public Decimal DrpPerBillFactAmount { get; set; }
          /// <summary>
        /// 人均消费
        /// </summary>
        public Decimal DrpPerCapitaAmount { get; set; }
          /// <summary>
        /// 人均消费贡献利润
        /// </summary>
        public Decimal DrpPerCapitaFactAmount { get; set; }
          /// <summary>
        /// 用餐人数
        /// </summary>
        public Decimal DrpPersonCount { get; set; }
          /// <summary>
        /// 外卖消费金额
        /// </summary>
        public Decimal DrpTakeOutAmount { get; set; }
          /// <summary>
        /// 外卖人数
        /// </summary>
        public Decimal DrpTakeOutPersonCount { get; set; }
          /// <summary>
        /// 外卖单数
        /// </summary>
        public Decimal DrpTakeOutCount { get; set; }
         /// <summary>
        /// 打包单数
        /// </summary>
        public Int32 DrpPackTakeOutCount { get; set; }
          /// <summary>
        /// 打包总价
        /// </summary>
        public Decimal DrpPackTakeOutAmount { get; set; }
          /// <summary>
        /// 人均消费
        /// </summary>
        public Decimal DrpPerTakeOutAmount { get; set; }
          /// <summary>
        /// 人均消费贡献利润
        /// </summary>
        public Decimal DrpPerTakeOutFactAmount { get; set; }
          /// <summary>
        /// 外卖人均消费
        /// </summary>
        public Decimal DrpPerTakeOutCapitaAmount { get; set; }
          /// <summary>
        /// 外卖人均消费贡献利润
        /// </summary>
        public Decimal DrpPerTakeOutCapitaFactAmount { get; set; }
          /// <summary>
        /// POS机刷卡单数
        /// </summary>
        public Decimal DrpPayPOSCreditCount { get; set; }
          /// <summary>
        /// POS机刷卡金额
        /// </summary>
        public Decimal DrpPayPOSCreditAmount { get; set; }
          /// <summary>
        /// 银行卡（刷卡）单数
        /// </summary>
        public Decimal DrpPayBMCreditCount { get; set; }
          /// <summary>
        /// 银行卡（刷卡）金额
        /// </summary>
        public Decimal DrpPayBMCreditAmount { get; set; }
          /// <summary>
        /// 会员充值单数
        /// </summary>
        public Decimal DrpRechargeCount { get; set; }
          /// <summary>
        /// 会员充值金额
        /// </summary>
        public Decimal DrpRechargeAmout { get; set; }
          /// <summary>
        /// 会员充值赠送金额
        /// </summary>
        public Decimal DrpRechargePresentAmount { get; set; }
          /// <summary>
        /// 送卡人数
        /// </summary>
        public Decimal DrpSendCardCount { get; set; }
          /// <summary>
        /// 送卡金额
        /// </summary>
        public Decimal DrpSendCardAmout { get; set; }
          /// <summary>
        /// 送卡赠送金额
        /// </summary>
        public Decimal DrpSendCardPresentAmount { get; set; }
          /// <summary>
        /// 调账单数
        /// </summary>
        public Decimal DrpAdjustCount { get; set; }
          /// <summary>
        /// 调账金额
        /// </summary>
        public Decimal DrpAdjustAmout { get; set; }
          /// <summary>
        /// 调账赠送金额
        /// </summary>
        public Decimal DrpAdjustPresentAmount { get; set; }
          /// <summary>
        /// 充值成本金额
        /// </summary>
        public Decimal DrpRechargeCostAmount { get; set; }
          /// <summary>
        /// 支取定金单数
        /// </summary>
        public Decimal DrpDownPaymentCount { get; set; }
        /// <summary>
        /// 开台数
        /// </summary>
        public Int32 OpenTableCount { get; set; }
          /// <summary>
        /// 支取定金金额
        /// </summary>
        public Decimal DrpDownPaymentAmount { get; set; }
          /// <summary>
        /// 支取定金退款
        /// </summary>
        public Decimal DrpDownPaymentReturnAmount { get; set; }
          /// <summary>
        /// 退卡人数
        /// </summary>
        public Decimal DrpReturnCardCount { get; set; }
          /// <summary>
        /// 退卡金额
        /// </summary>
        public Decimal DrpReturnCardAmount { get; set; }
          /// <summary>
        /// 兑换卷单数
        /// </summary>
        public Decimal DrpTicketCount { get; set; }
          /// <summary>
        /// 兑换卷金额
        /// </summary>
        public Decimal DrpTicketAmount { get; set; }
          /// <summary>
        /// 退菜菜品数量
        /// </summary>
        public Decimal DrpReturnDishSumNum { get; set; }
          /// <summary>
        /// 退菜菜品金额
        /// </summary>
        public Decimal DrpReturnDishSumAmount { get; set; }
          /// <summary>
        /// 赠菜菜品数量
        /// </summary>
        public Decimal DrpPresentDishSumNum { get; set; }
          /// <summary>
        /// 赠菜菜品金额
        /// </summary>
        public Decimal DrpPresentDishSumAmount { get; set; }
        /// <summary>
        /// 时段名称
        /// </summary>
        public String TimeSpanName { get; set; }

        #region 美团
        /// <summary>
        /// 美团单数
        /// </summary>
        public Int32 MeituanOrderCount { get; set; }
        /// <summary>
        /// 美团配送费
        /// </summary>
        public Decimal MeituanDeliveryFee { get; set; }
        /// <summary>
        /// 美团活动金额
        /// </summary>
        public Decimal MeituanTotalActivityAmount { get; set; }
        /// <summary>
        /// 美团销售金额
        /// </summary>
        public Decimal MeituanAmount { get; set; }
        /// <summary>
        /// 美团佣金
        /// </summary>
        public Decimal MeituanCommisionAmount { get; set; }
        /// <summary>
        /// 美团实收金额
        /// </summary>
        public Decimal MeituanSettleAmount { get; set; }
        /// <summary>
        /// 美团实收金额1
        /// </summary>
        public Decimal MeituanSettleAmount1 { get; set; }
        /// <summary>
        /// 美团实收金额2
        /// </summary>
        public Decimal MeituanSettleAmount2 { get; set; }
        /// <summary>
        /// 美团菜品金额（菜品结算价总和）
        /// </summary>
        public Decimal MeituanProductAmount { get; set; }
        #endregion

        #region 饿了么
        /// <summary>
        /// 饿了么单数.
        /// </summary>
        public Int32 ElmOrderCount { get; set; }

        /// <summary>
        /// 饿了么配送费.
        /// </summary>
        public Decimal ElmDeliveryFee { get; set; }

        /// <summary>
        /// 饿了么活动金额.
        /// </summary>
        public Decimal ElmTotalActivityAmount { get; set; }

        /// <summary>
        /// 饿了么销售金额.
        /// </summary>
        public Decimal ElmAmount { get; set; }

        /// <summary>
        /// 饿了么佣金.
        /// </summary>
        public Decimal ElmCommisionAmount { get; set; }

        /// <summary>
        /// 饿了么实收金额.
        /// </summary>
        public Decimal ElmSettleAmount { get; set; }

        /// <summary>
        /// 饿了么实收金额1.
        /// </summary>
        public Decimal ElmSettleAmount1 { get; set; }

        /// <summary>
        /// 饿了么实收金额2.
        /// </summary>
        public Decimal ElmSettleAmount2 { get; set; }

        /// <summary>
        /// 饿了么菜品金额（菜品结算价总和）.
        /// </summary>
        public Decimal ElmProductAmount { get; set; }
        #endregion

        #region 电话及微信外卖
        /// <summary>
        /// 电话外卖单数
        /// </summary>
        public Int32 TelWMOrderCount { get; set; }
        /// <summary>
        /// 电话外卖配送费
        /// </summary>
        public Decimal TelWMDeliveryFee { get; set; }
        /// <summary>
        /// 电话外卖优惠金额
        /// </summary>
        public Decimal TelWMCouponAmt { get; set; }
        /// <summary>
        /// 电话外卖销售金额
        /// </summary>
        public Decimal TelWMAmount { get; set; }
        /// <summary>
        /// 微信外卖单数
        /// </summary>
        public Int32 WxWMOrderCount { get; set; }
        /// <summary>
        /// 微信外卖配送费
        /// </summary>
        public Decimal WxWMDeliveryFee { get; set; }
        /// <summary>
        /// 微信外卖优惠金额
        /// </summary>
        public Decimal WxWMCouponAmt { get; set; }
        /// <summary>
        /// 微信外卖销售金额
        /// </summary>
        public Decimal WxWMAmount { get; set; }
        #endregion

        #region 已结提醒

        /// <summary>
        /// Count of orders that were settled again after their first settlement.
        /// </summary>
        public Int32 ReSettleOrderCount { get; set; }

        #endregion

        #region 挂账信息
        /// <summary>
        /// 账户挂账 笔数
        /// </summary>
        public Int32 DrpCreditCustomerTotalNum { get; set; }
          /// <summary>
        /// 账户挂账 金额
        /// </summary>
        public Decimal DrpCreditCustomerTotalAmount { get; set; }
          /// <summary>
        /// 客户挂账 笔数
        /// </summary>
        public Int32 DrpCreditMemberTotalNum { get; set; }
          /// <summary>
        /// 客户挂账 金额
        /// </summary>
        public Decimal DrpCreditMemberTotalAmount { get; set; }
        #endregion

        #endregion
    }

    #region body line

    #region 餐厅菜类销售统计

    /// <summary>
    /// 餐厅菜类销售统计
    /// </summary>
    [Serializable]
    public class DrpDishTypeSale {
        /// <summary>
        /// 菜类名称
        /// </summary>
        public String DrpDishTypeName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal DrpDishTypeCount { get; set; }
        /// <summary>
        /// 销售金额
        /// </summary>
        public Decimal DrpDishTypeSaleAmount { get; set; }
              /// <summary>
        /// 贡献利润
        /// </summary>
        public Decimal DrpDishTypeFactAmount { get; set; }

        /// <summary>
        /// 实收利润
        /// </summary>
        public decimal DrpDishTypeActualIncomeAmount { get; set; }
    }

    #endregion

    #region 会员卡充值销售统计

    /// <summary>
    /// 会员卡充值销售统计
    /// </summary>
    [Serializable]
    public class DrpCardTypeChargeSale {
        /// <summary>
        /// 会员卡类型
        /// </summary>
        public String DrpCardType { get; set; }
        /// <summary>
        /// 充值数量
        /// </summary>
        public Decimal DrpChargeCount { get; set; }
        /// <summary>
        /// 充值金额（余额）
        /// </summary>
        public Decimal DrpChargeAmount { get; set; }
        /// <summary>
        /// 充值赠送金额
        /// </summary>
        public Decimal DrpChargeGiveAmount { get; set; }
    }

    #endregion

    #region 退菜统计报表菜品行

    /// <summary>
    /// One dish line of the returned-dishes report: dish name, quantity and amount.
    /// </summary>
    [Serializable]
    public class DrpDishReturnLine {

        public String DrpReturnDishName {
            get;
            set;
        }

        public Decimal DrpReturnDishNum {
            get;
            set;
        }

        public Decimal DrpReturnDishAmount {
            get;
            set;
        }
    }

    #endregion

    #region 赠菜统计报表菜品行

    /// <summary>
    /// One dish line of the free-dishes report: dish name, quantity and amount.
    /// </summary>
    [Serializable]
    public class DrpDishPresentLine {

        public String DrpPresentDishName {
            get;
            set;
        }

        public Decimal DrpPresentDishNum {
            get;
            set;
        }
        public Decimal DrpPresentDishAmount {
            get;
            set;
        }
    }
    #endregion

    #region 挂账统计画端-客户行
    /// <summary>
    /// 挂账统计画端-客户行
    /// </summary>
    [Serializable]
    public class DrpCreditCustomerLine {
        /// <summary>
        /// 客户名称
        /// </summary>
        public String DrpCreditCustomerName {
            get;
            set;
        }
        /// <summary>
        /// 笔数
        /// </summary>
        public Int32 DrpCreditCustomerNum {
            get;
            set;
        }

        /// <summary>
        /// 金额
        /// </summary>
        public Decimal DrpCreditCustomerAmount {
            get;
            set;
        }
    }
    #endregion

    #region 挂账统计报表-会员行
    /// <summary>
    /// 挂账统计报表-会员行
    /// </summary>
    [Serializable]
    public class DrpCreditMemberLine {
        /// <summary>
        /// 客户名称
        /// </summary>
        public String DrpCreditMemberName {
            get;
            set;
        }
        /// <summary>
        /// 笔数
        /// </summary>
        public Int32 DrpCreditMemberNum {
            get;
            set;
        }

        /// <summary>
        /// 金额
        /// </summary>
        public Decimal DrpCreditMemberAmount {
            get;
            set;
        }
    }
    #endregion

    #region 折扣统计报表-优惠方案行

    /// <summary>
    /// 折扣统计报表-优惠方案行
    /// </summary>
    [Serializable]
    public class DrpDiscountSchemeLine {
        /// <summary>
        /// 方案名称
        /// </summary>
        public String DrpDiscountSchemeName {
            get;
            set;
        }
        /// <summary>
        /// 笔数
        /// </summary>
        public Int32 DrpDiscountSchemeNum {
            get;
            set;
        }

        /// <summary>
        /// 金额
        /// </summary>
        public Decimal DrpDiscountSchemeAmount {
            get;
            set;
        }
    }

    #endregion
    #region 打印机打印结果返回类
    /// <summary>
    /// Result of a local print. It carries the print mode and the text that was sent to the
    /// printer.
    /// </summary>
    [Serializable]
    public class LocalPrintReturnResult {
        /// <summary>
        /// 打印机类型：本地
        /// </summary>
        public KitPrintWayType Type { get; set; }

        /// <summary>
        /// 本地打印的打印内容
        /// </summary>
        public String PrintContent { get; set; }
    }
    #endregion
    #endregion
}
