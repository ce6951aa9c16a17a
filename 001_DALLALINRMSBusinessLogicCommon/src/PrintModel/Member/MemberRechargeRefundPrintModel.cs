/*
 * Describes a stored-value refund slip, reusing the amount-block and payment-row types declared in
 * MemberRechargePrintModel. SetPrintModelData fills this instance by copying every public settable
 * property from another MemberRechargeRefundPrintModel in PrintData by reflection. The refund's
 * before/change/after amounts and its refund payment rows therefore arrive fully prepared in that
 * source object.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;

public class MemberRechargeRefundPrintModel : BasePrintModel
{
    [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "储值退款单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
    public string OrgName { get; set; }

    [TicketItemParam(300, "退款单号", "基础信息", TicketCellType.TitleValue, "退款单号：", "45612315674")]
    public string RefundOrderNo { get; set; }
    
    [TicketItemParam(400, "退款时间", "基础信息", TicketCellType.TitleValue, "退款时间：", "2025-08-20 18:50:33")]
    public string RefundTime { get; set; }

    [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
    public MemberInfo MemberInfoData { get; set; }
    
    /// <summary>
    /// Same before/change/after layout as a top-up. The Change row caption set by the producer is
    /// what tells the two slips apart on paper.
    /// </summary>
    [TicketItemParam(20100, "储值退款明细", "退款信息", TicketCellType.Custom, "", "")]
    public MemberRechargePrintModel.RechargeAmountInfo RechargeDetail { get; set; }
    
       
    [TicketItemParam(20300, "退款明细", "退款信息", TicketCellType.Custom, "", "")]
    public List<MemberRechargePrintModel.RechargePaymentDetail> RefundPaymentDetails {get;set;}
   
    [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    public override void SetPrintModelData()
    {
        // A source of any other type makes model null, and the first GetValue call then throws.
        var model = PrintData as MemberRechargeRefundPrintModel;
        var properties = this.GetType().GetProperties();
        foreach (var prop in properties)
        {
            if (prop.CanWrite)
            {
                var value = prop.GetValue(model);
                // The member info, amount block and refund rows are shared by reference with the
                // source, not duplicated.
                prop.SetValue(this, value);
            }
        }
    }
}
