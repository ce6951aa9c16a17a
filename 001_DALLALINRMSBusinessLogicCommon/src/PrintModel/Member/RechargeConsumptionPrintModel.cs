/*
 * Builds a stored-value consumption slip in one of two ways, chosen by the runtime type of
 * PrintData. If PrintData is a PrintOrderModel, the slip is derived from the order's consumption
 * record and its first payment: member details come from the card JSON, and balance rows come from
 * the card trade records. If PrintData is anything else, it must be another
 * RechargeConsumptionPrintModel, and every public settable property is copied by reflection.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;

public class RechargeConsumptionPrintModel : BasePrintModel
{
    [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "储值消费单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
    public string OrgName { get; set; }

    [TicketItemParam(300, "单号", "基础信息", TicketCellType.TitleValue, "单号：", "45612315674")]
    public string ConsumptionOrderNo { get; set; }
    
    [TicketItemParam(400, "消费时间", "基础信息", TicketCellType.TitleValue, "消费时间：", "2025-08-20 18:50:33")]
    public string ConsumptionTime { get; set; }

    [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
    public MemberInfo MemberInfoData { get; set; }

    [TicketItemParam(30400, "储值消费明细", "支付信息", TicketCellType.Custom, "", "")]
    public List<MemberRechargePrintModel.RechargeAmountInfo> RechargeConsumptionDetail { get; set; }
    
    [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    public override void SetPrintModelData()
    {
        var orderModel = PrintData as PrintOrderModel;
        // A null result means PrintData is not an order, so the prepared-model copy path below is
        // taken.
        if (orderModel == null)
        {
            // Same reflection copy as the other member slips. PrintData must be a
            // RechargeConsumptionPrintModel, or GetValue throws.
            var model = PrintData as RechargeConsumptionPrintModel;
            var properties = this.GetType().GetProperties();
            foreach (var prop in properties)
            {
                if (prop.CanWrite)
                {
                    var value = prop.GetValue(model);
                    prop.SetValue(this, value);
                }
            }
        }
        else
        {
            var logic = orderModel.Logic;
            var consumption = logic.Consumption;
            // Only the first payment is read, and its card data feeds the member block. An order
            // with no payments throws here.
            var pay = logic.Pays[0].Pay;
            ConsumptionOrderNo = consumption.SerialNumber;
            ConsumptionTime = consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss");
            // CardExtra is JSON text deserialized into a CardVModel, so the card balances shown
            // are whatever that JSON held.
            var card = JsonConvert.DeserializeObject<CardVModel>(pay.CardExtra);
            // Each entry in this collection becomes one balance block below, in the same order. An
            // empty collection leaves the detail list empty, not null.
            var cardInfos = pay.BizExtraInfo.CardTradeExtraInfo;
            MemberInfoData = new MemberInfo()
            {
                MemberCardNo = card.CardFaceNo,
                MemberName = card.MemberName,
                MemberPhone = card.Mobile,
                MemberLevel = card.LevelName,
                TotalBalance = card.TotalMoney.ToNumberString(),
                GiveBalance = card.PresentMoney.ToNumberString(),
                SelfBalance = card.Money.ToNumberString(),
                Score = card.Score.ToNumberString()
            };
            // A fresh list is created on every call, so calling the method again replaces the
            // previous rows instead of appending to them.
            RechargeConsumptionDetail = new();
            foreach (var info in cardInfos)
            {
                // Totals are computed here as gift plus principal. With pre amounts of 20 gift and
                // 100 principal, 5 gift and 30 principal paid, and after amounts of 15 and 70, the
                // rows read 120, then 35, then 85.
                RechargeConsumptionDetail.Add(new MemberRechargePrintModel.RechargeAmountInfo()
                {
                    PreBalanceName = "消费前余额",
                    PreGiveBalance = info.PreGiftAmount.ToNumberString(),
                    PreSelfBalance = info.PrePrincipalAmount.ToNumberString(),
                    PreTotalBalance = (info.PreGiftAmount + info.PrePrincipalAmount).ToNumberString(),
                    ChangeAmountName = "本次消费金额",
                    ChangeGiveAmount = info.GiftPaidAmount.ToNumberString(),
                    ChangeSelfAmount = info.PrincipalPaidAmount.ToNumberString(),
                    ChangeTotalAmount = (info.PrincipalPaidAmount + info.GiftPaidAmount).ToNumberString(),
                    AfterBalanceName = "消费后余额",
                    AfterGiveBalance = info.AfterGiftAmount.ToNumberString(),
                    AfterSelfBalance = info.AfterPrincipalAmount.ToNumberString(),
                    AfterTotalBalance = (info.AfterGiftAmount + info.AfterPrincipalAmount).ToNumberString()
                });
            }
        }
    }
}
