/*
 * Describes the paid coupon package purchase and refund receipts as print models. Each public
 * property carries a TicketItemParam attribute giving an id, a display name, a group (basic,
 * purchase or refund, footer), a cell type, a title and sample text, and the title rows also carry
 * a TicketItemStyle. SetPrintModelData copies the data model held in PrintData onto the instance
 * being printed, one property at a time through reflection. It therefore expects PrintData to be
 * an object of the same class as the receiving model.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Collections.Generic;
using System.Text.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member
{
    /// <summary>
    /// 付费券包购买打印
    /// </summary>
    public class CouponPackageBuyPrintModel : BasePrintModel
    {

        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "付费券包购买单")]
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

        [TicketItemParam(1000, "券包名称", "购买信息", TicketCellType.TitleValue, "券包名称：", "普通券包")]
        public string CouponPackageName { get; set; }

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
            // This is an as cast: if PrintData is null or another type, p is null and the first
            // GetValue call below throws a TargetException, since these are instance properties.
            var p = PrintData as CouponPackageBuyPrintModel;
            // GetProperties returns the public properties, inherited ones included. Each writable
            // one is overwritten from the source, TicketName and null values included.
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

    /// <summary>
    /// 付费券包退款打印
    /// </summary>
    public class CouponPackageBuyRefundPrintModel : BasePrintModel
    {

        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "付费券包退款单")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.TitleValue, "门店名称：", "门店名称")]
        public string OrgName { get; set; }

        [TicketItemParam(300, "单号", "基础信息", TicketCellType.TitleValue, "单号：", "45612315674")]
        public string OrderNo { get; set; }

        [TicketItemParam(400, "退款时间", "基础信息", TicketCellType.TitleValue, "退款时间：", "2025-08-20 18:50:33")]
        public string Refundime { get; set; }


        [TicketItemParam(101100, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
        public MemberInfo? MemberInfoData { get; set; }


        [TicketItemParam(1000, "券包名称", "退款信息", TicketCellType.TitleValue, "券包名称：", "普通券包")]
        public string CouponPackageName { get; set; }

        [TicketItemParam(20300, "退款明细", "退款信息", TicketCellType.Custom, "", "")]
        public List<MemberRechargePrintModel.RechargePaymentDetail>? PaymentDetails { get; set; }

        [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // Same copy as the purchase model, but the cast target must match this refund class: a
            // purchase model in PrintData makes p null and GetValue throw.
            var p = PrintData as CouponPackageBuyRefundPrintModel;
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
