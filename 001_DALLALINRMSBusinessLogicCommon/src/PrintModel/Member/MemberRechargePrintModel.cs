/*
 * Describes a member top-up slip and declares the nested balance, gift and payment row types. The
 * refund and stored-value consumption slips reuse those nested types. SetPrintModelData copies
 * every public settable property from another MemberRechargePrintModel in PrintData by reflection.
 * Reference-typed values such as MemberInfoData, RechargeDetail and PaymentDetails are assigned,
 * not cloned, so the source and this instance share the same objects.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;

public class MemberRechargePrintModel : BasePrintModel
{
    [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "充值单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
    public string OrgName { get; set; }

    [TicketItemParam(300, "充值单号", "基础信息", TicketCellType.TitleValue, "充值单号：", "45612315674")]
    public string RechargeOrderNo { get; set; }
    
    [TicketItemParam(400, "充值时间", "基础信息", TicketCellType.TitleValue, "充值时间：", "2025-08-20 18:50:33")]
    public string RechargeTime { get; set; }

    [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
    public MemberInfo MemberInfoData { get; set; }



    [TicketItemParam(1000, "充值类型", "储值信息", TicketCellType.TitleValue, "充值类型：", "自定义充值")]
    public string RechargeType { get; set; }

    /// <summary>
    /// A single before/change/after block, while the consumption slip holds a list of the same
    /// type.
    /// </summary>
    [TicketItemParam(20100, "储值明细", "储值信息", TicketCellType.Custom, "", "")]
    public RechargeAmountInfo RechargeDetail { get; set; }

    [TicketItemParam(20200, "储值赠品", "储值信息", TicketCellType.Custom, "", "")]
    public RechargeGiftInfo RechargeGift { get; set; }

    [TicketItemParam(20300, "支付明细", "储值信息", TicketCellType.Custom, "", "")]
    public List<RechargePaymentDetail> PaymentDetails { get; set; }

    [TicketItemParam(1999, "理由", "储值信息", TicketCellType.TitleValue, "理由：", "调整")]
    public string Remark { get; set; }
    
    [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    public override void SetPrintModelData()
    {
        var model = PrintData as MemberRechargePrintModel;
        // A new public settable property added to this class is copied automatically. No change to
        // this method is needed for it.
        var properties = this.GetType().GetProperties();
        foreach (var prop in properties)
        {
            // PrintTime has only a getter, so it is never copied and always reflects the base
            // class.
            if (prop.CanWrite)
            {
                var value = prop.GetValue(model);
                // For list and object properties this assigns the source's reference. Later edits
                // to one slip's lists show in the other.
                prop.SetValue(this, value);
            }
        }
    }

    // 储值明细
    public class RechargeAmountInfo
    {
        // 充值前
        public string PreBalanceName { get; set; }
        /// <summary>
        /// All amounts are stored as preformatted strings. Self is the paid-in part, Give the
        /// gifted part, and Total is what callers print as their sum, so a printer does no
        /// arithmetic.
        /// </summary>
        public string PreSelfBalance { get; set; }
        public string PreGiveBalance { get; set; }
        public string PreTotalBalance { get; set; }

        // 变化金额
        public string ChangeAmountName { get; set; }
        /// <summary>
        /// The Change row's caption comes from ChangeAmountName, so the same three-row layout
        /// serves top-up, refund and consumption with different captions.
        /// </summary>
        public string ChangeSelfAmount { get; set; }
        public string ChangeGiveAmount { get; set; }
        public string ChangeTotalAmount { get; set; }

        // 充值后
        public string AfterBalanceName { get; set; }
        /// <summary>
        /// For consistent slips, After equals Pre plus Change on a top-up: Pre 100 plus Change 50
        /// gives After 150.
        /// </summary>
        public string AfterSelfBalance { get; set; }
        public string AfterGiveBalance { get; set; }
        public string AfterTotalBalance { get; set; }
    }

    // 赠品及优惠券的内部类
    public class RechargeGiftInfo
    {
        public string GiftScore { get; set; }
        public string GiftCoupon { get; set; }
        /// <summary>
        /// Each gifted coupon type is one entry carrying its name and its count as text. GiftCoupon
        /// and Desc hold any summary text separately.
        /// </summary>
        public List<RechargeGiftCouponInfo> CouponInfos { get; set; }
        public string Desc { get; set; }
    }

    public class RechargeGiftCouponInfo
    {
        public string CouponName { get; set; }
        public string CouponCount { get; set; }
    }

    //支付明细的内部类
    public class RechargePaymentDetail
    {
        /// <summary>
        /// One row per payment method. PayTotalAmount sits on every row, next to that row's own
        /// PayAmount.
        /// </summary>
        public string PayTotalAmount { get; set; }
        public string PaymentPatternName { get; set; }
        public string PayAmount { get; set; }
    }
}
