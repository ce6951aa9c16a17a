/*
 * Defines whole-report print items for card-terminal and BM credit-card payments, member
 * recharges, card issuing and balance adjustments. Each class returns one constant ItemKey and
 * hands the format detail to BasePrintItem with no other work, so none of them computes or assigns
 * a Value. The count, amount and bonus figures for one activity are separate classes with separate
 * keys, for example DrpAdjustCount, DrpAdjustAmout and DrpAdjustPresentAmount.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{

    /// <summary>
    /// 餐厅_POS信用卡笔数
    /// </summary>
    public class DrpPayPOSCreditCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The terminal credit-card count and amount are separate keys, and nothing here derives
        /// one from the other.
        /// </summary>
        public override string ItemKey { get { return "DrpPayPOSCreditCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPayPOSCreditCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_POS信用卡收款
    /// </summary>
    public class DrpPayPOSCreditAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Amount counterpart of the terminal credit-card count; it assigns no Value in this class.
        /// </summary>
        public override string ItemKey { get { return "DrpPayPOSCreditAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPayPOSCreditAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_百名信用卡笔数
    /// </summary>
    public class DrpPayBMCreditCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The BM credit items parallel the terminal credit items but report their own keys, which
        /// keeps the two payment channels apart.
        /// </summary>
        public override string ItemKey { get { return "DrpPayBMCreditCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPayBMCreditCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_百名信用卡收款
    /// </summary>
    public class DrpPayBMCreditAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpPayBMCreditAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPayBMCreditAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_充值笔数
    /// </summary>
    public class DrpRechargeCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// DrpRechargeCount is a whole-report figure that takes no row. By contrast, DrpChargeCount
        /// reads one card-type charge row per item.
        /// </summary>
        public override string ItemKey { get { return "DrpRechargeCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpRechargeCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_充值金额
    /// </summary>
    public class DrpRechargeAmoutPrintItem : BasePrintItem
    {
        /// <summary>
        /// The key is returned exactly as written, DrpRechargeAmout, so anything that compares keys
        /// must use this same text.
        /// </summary>
        public override string ItemKey { get { return "DrpRechargeAmout"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpRechargeAmoutPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_充值赠送
    /// </summary>
    public class DrpRechargePresentAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The bonus credited on a recharge has its own key, separate from the recharge amount.
        /// </summary>
        public override string ItemKey { get { return "DrpRechargePresentAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpRechargePresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_充值成本
    /// </summary>
    public class DrpRechargeCostAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Recharge cost is a further independent key; this class computes no relation to the
        /// amount or the bonus.
        /// </summary>
        public override string ItemKey { get { return "DrpRechargeCostAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpRechargeCostAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_发卡笔数
    /// </summary>
    public class DrpSendCardCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The card-issuing count, amount and bonus follow the same three-key pattern as recharges.
        /// </summary>
        public override string ItemKey { get { return "DrpSendCardCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpSendCardCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_发卡金额
    /// </summary>
    public class DrpSendCardAmoutPrintItem : BasePrintItem
    {
        /// <summary>
        /// The key text DrpSendCardAmout is returned as written.
        /// </summary>
        public override string ItemKey { get { return "DrpSendCardAmout"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpSendCardAmoutPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_发卡赠送
    /// </summary>
    public class DrpSendCardPresentAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpSendCardPresentAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpSendCardPresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
    /// <summary>
    /// 餐厅_调整笔数
    /// </summary>
    public class DrpAdjustCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Adjustment items also come as count, amount and bonus, each with an empty-bodied
        /// constructor over BasePrintItem.
        /// </summary>
        public override string ItemKey { get { return "DrpAdjustCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpAdjustCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_调整金额
    /// </summary>
    public class DrpAdjustAmoutPrintItem : BasePrintItem
    {
        /// <summary>
        /// As with the other amount keys, the exact text DrpAdjustAmout is what this class reports.
        /// </summary>
        public override string ItemKey { get { return "DrpAdjustAmout"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpAdjustAmoutPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_调整赠送
    /// </summary>
    public class DrpAdjustPresentAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The bonus part of an adjustment is reported under its own key, apart from the adjustment
        /// amount.
        /// </summary>
        public override string ItemKey { get { return "DrpAdjustPresentAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpAdjustPresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
