/*
 * Describes the equity card purchase and refund receipts as print models, each property tagged
 * with a TicketItemParam attribute holding an id, display name, group, cell type, title and sample
 * text. Besides the shared header and footer rows, both carry the card name, tier and validity
 * period as ready-made strings. Both also carry a payment detail list that reuses the recharge
 * receipt's RechargePaymentDetail type. SetPrintModelData copies every writable property by
 * reflection from the same-class object in PrintData onto this instance.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Collections.Generic;
using System.Text.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member
{
    /// <summary>
    /// 权益卡购买打印
    /// </summary>
    public class EquityCardBuyPrintModel : BasePrintModel
    {

        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "权益卡购买单")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
        public string OrgName { get; set; }

        [TicketItemParam(300, "单号", "基础信息", TicketCellType.TitleValue, "单号：", "45612315674")]
        public string OrderNo { get; set; }

        [TicketItemParam(400, "购买时间", "基础信息", TicketCellType.TitleValue, "购买时间：", "2025-08-20 18:50:33")]
        public string BuyTime { get; set; }


        [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
        public MemberInfo? MemberInfoData { get; set; }

        [TicketItemParam(1000, "权益卡名称", "购买信息", TicketCellType.TitleValue, "权益卡名称：", "2025-08-20 18:50:33")]
        public string EquityCardName { get; set; }

        [TicketItemParam(1100, "权益卡档位", "购买信息", TicketCellType.TitleValue, "权益卡档位：", "普通权益卡")]
        public string EquityCardGear { get; set; }

        /// <summary>
        /// Printed as a single prebuilt string; the sample shows the start and end dates joined by
        /// 至, so the caller must format the range before assigning it.
        /// </summary>
        [TicketItemParam(1200, "权益卡有效期", "购买信息", TicketCellType.TitleValue, "权益卡有效期：", "2026-4-1至2028-4-1")]
        public string EquityCardValidityPeriod { get; set; }

        /// <summary>
        /// SetValue assigns the list by reference during the copy, so the printed model and the
        /// source share the same list and the same items.
        /// </summary>
        [TicketItemParam(20300, "支付明细", "购买信息", TicketCellType.Custom, "", "")]
        public List<MemberRechargePrintModel.RechargePaymentDetail>? PaymentDetails { get; set; }

        [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // If PrintData is not an EquityCardBuyPrintModel, the as cast yields null and GetValue
            // on the first writable property throws.
            var p = PrintData as EquityCardBuyPrintModel;
            var props = this.GetType().GetProperties();
            foreach (var item in props)
            {
                // Read-only properties such as PrintTime are skipped here, because SetValue on a
                // property without a setter would throw an ArgumentException.
                if (item.CanWrite)
                {
                    var v = item.GetValue(p);
                    item.SetValue(this, v);
                }
            }

        }

    }

    /// <summary>
    /// 权益卡退款打印
    /// </summary>
    public class EquityCardBuyRefundPrintModel : BasePrintModel
    {

        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "权益卡退款单")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
        public string OrgName { get; set; }

        [TicketItemParam(300, "单号", "基础信息", TicketCellType.TitleValue, "单号：", "45612315674")]
        public string OrderNo { get; set; }

        [TicketItemParam(400, "退款时间", "基础信息", TicketCellType.TitleValue, "退款时间：", "2025-08-20 18:50:33")]
        public string RefundTime { get; set; }


        [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
        public MemberInfo? MemberInfoData { get; set; }

        [TicketItemParam(1000, "权益卡名称", "购买信息", TicketCellType.TitleValue, "权益卡名称：", "2025-08-20 18:50:33")]
        public string EquityCardName { get; set; }

        [TicketItemParam(1100, "权益卡档位", "购买信息", TicketCellType.TitleValue, "权益卡档位：", "普通权益卡")]
        public string EquityCardGear { get; set; }

        [TicketItemParam(1200, "权益卡有效期", "购买信息", TicketCellType.TitleValue, "权益卡有效期：", "2026-4-1至2028-4-1")]
        public string EquityCardValidityPeriod { get; set; }

        /// <summary>
        /// Labelled 退款明细 but, like the card rows above, grouped under the purchase group name, and
        /// typed as recharge payment details.
        /// </summary>
        [TicketItemParam(20300, "退款明细", "购买信息", TicketCellType.Custom, "", "")]
        public List<MemberRechargePrintModel.RechargePaymentDetail>? PaymentDetails { get; set; }

        [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // Same copy as the purchase model with this refund class as the cast target, so the
            // two classes are not interchangeable in PrintData.
            var p = PrintData as EquityCardBuyRefundPrintModel;
            var props = this.GetType().GetProperties();
            foreach (var item in props)
            {
                if (item.CanWrite)
                {
                    var v = item.GetValue(p);
                    item.SetValue(this, v);
                }
            }

        }

    }
}
