/*
 * Fills a deposit ticket from an order. SetPrintModelData reads the order inside PrintData and
 * takes the deposit total from the deposit-type fees in the order logic. It picks one identifying
 * number for the table cell by falling back through three fields. It also turns the order's
 * consumption id into the barcode string that is printed as a QR code. OperatorName and PrintTime
 * forward to the base class, so assigning OperatorName here changes the base value.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 押金单
    /// </summary>
    public class SecurityDepositPrintModel : BasePrintModel
    {
        /// <summary>
        /// This id has no TicketItemParam, so it is not a ticket cell; it only stores the id that
        /// feeds the QR code.
        /// </summary>
        public long DespositId { get; set; }

        /// <summary>
        /// 票据名称（加粗显示、字体最大，居中）
        /// </summary>
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "押金单", "")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }


        /// <summary>
        /// 门店名称
        /// </summary>
        [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店")]
        public string OrgName { get; set; }


        /// <summary>
        /// 桌台号/取餐号/号牌
        /// </summary>
        [TicketItemParam(10300, "桌台号/取餐号/号牌", "基础信息", TicketCellType.TitleValue, "桌台号/取餐号/号牌：", "A1")]
        public string TableNo { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "ZT0001")]
        public string OrderFlowNo { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "10人")]
        public string PeopleNum { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [TicketItemParam(10600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "ZT0001")]
        public string OrderNo { get; set; }


        #region 菜品信息

        /// <summary>
        /// 支付总额
        /// </summary>
        [TicketItemParam(30100, "支付合计", "结算信息", TicketCellType.Custom, "", "")]
        public string PaymentAmount { get; set; }

        /// <summary>
        /// 押金二维码
        /// </summary>
        [TicketItemParam(30200, "押金二维码", "结算信息", TicketCellType.QRCode, "押金二维码", "")]
        public string PaymentAmountQRcode { get; set; }

        #endregion


        #region  底部信息

        /// <summary>
        /// Both accessors forward to base.OperatorName; SetPrintModelData fills it from the waiter
        /// name through this setter.
        /// </summary>
        [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
        public string OrderCreateTime { get; set; }

        [TicketItemParam(40400, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "王五")]
        public string OrderCreator { get; set; }






        [TicketItemParam(40500, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        #endregion

        /// <summary>
        /// Call this after PrintData is set; it reassigns every data field except TicketName and
        /// CustomText.
        /// </summary>
        public override void SetPrintModelData()
        {
            // PrintData must be a PrintOrderModel, or the cast returns null and the following
            // lines throw.
            var printData = PrintData as PrintOrderModel;

            var orderModel = printData.OrderModel;
            // Adds up OriginAmount over the DepositFee entries only, so fees of 50 and 30 give 80,
            // and no deposit fees give 0.
            var payAmount = printData.Logic.OrderFees.Where(b => b.FeeType == OrderFeeType.DepositFee).Sum(b => b.OriginAmount);
            OrgName = orderModel.Order.ShopName;
            // This file uses TableName, not DisplayTableName, as the first choice for the shared
            // cell.
            TableNo = orderModel.Order.TableName;
            // A blank or whitespace table name falls back to the hand-plate number.
            if (string.IsNullOrWhiteSpace(TableNo))
            {
                TableNo = orderModel.Order.BrandNo;
            }
            // If that is still blank, the snack take number is used instead. For example,
            // TableName "", BrandNo "" and SnackTakeNumber "88" give "88". If all three are blank,
            // the last blank value stays.
            if (string.IsNullOrWhiteSpace(TableNo))
            {
                TableNo = orderModel.Order.SnackTakeNumber;
            }
            OrderFlowNo = orderModel.Order.FlowNo;
            PeopleNum = $"{orderModel.Order.PeopleNum}人";
            OrderNo = orderModel.Order.SerialNumber;
            // The order's ConsumptionId is used as the deposit id, and the QR code below is
            // encoded from it.
            DespositId = orderModel.Order.ConsumptionId;
            PaymentAmount = payAmount.ToNumberString();
            // The waiter name, not a separately supplied operator, fills the operator cell.
            OperatorName = orderModel.Order.WaiterName;
            OrderCreateTime = orderModel.Order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            OrderCreator = orderModel.Order.CreatedName;
            // Must run after DespositId is set. The barcode rule is built from that id, and its
            // DespositBarcode string becomes the QR content.
            var qrCode = new EncodeBarcodeRule(DespositId).DespositBarcode;
            PaymentAmountQRcode = qrCode;
        }
    }
}
