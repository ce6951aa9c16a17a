/*
 * Builds the kitchen ticket from an order. SetPrintModelData reads the order held in PrintData,
 * which must be a PrintOrderModel, and fills the properties that the ticket attributes describe.
 * Header fields come from the order record, dish rows and totals come from its item list, and the
 * print scheme name comes from TicketOutVModel. Only orders with a non-blank third-party order id
 * also get a meal barcode and QR code. The base class supplies operator name and print time, which
 * are re-exposed here so they can carry ticket attributes.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 厨打单
    /// </summary>
    public class KitchenPrintModel : BasePrintModel
    {
        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "厨打单")]
        [TicketItemStyle(FontSizeMagnification = 2, HeightMagnification = 1, WordSpacing = 0, Bold = 1)]
        public string TicketName { get; set; }

        [TicketItemParam(300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
        public string TableNo { get; set; }
        [TicketItemParam(400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
        public string FlowNo { get; set; }
        [TicketItemParam(450, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "123456")]
        public string BrandNo { get; set; }
        [TicketItemParam(500, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
        public string TakeNumber { get; set; }
        [TicketItemParam(700, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
        public string PeopleNum { get; set; }
        [TicketItemParam(800, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
        public string OrderType { get; set; }

        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom)]
        public List<DishGridPrintModel> DishItems { get; set; }
        [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom)]
        public string DishCountTotal { get; set; }
        [TicketItemParam(101000, "价格合计", "菜品信息", TicketCellType.Custom)]
        public string PriceTotal { get; set; }

        [TicketItemParam(1000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
        public string OrderMemo { get; set; }

        [TicketItemParam(1100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }
        [TicketItemParam(1300, "下单时间", "底部信息", TicketCellType.TitleValue, "下单时间：", "2025-08-20 18:30:33")]
        public string PlaceOrderTime { get; set; }
        [TicketItemParam(1400, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime { get => base.PrintTime; }
        [TicketItemParam(1450, "打印方案名称", "底部信息", TicketCellType.TitleValue, "打印方案名称：", "后厨打印方案")]
        public string TicketOutName { get; set; }
        [TicketItemParam(1460, "出餐条形码", "底部信息", TicketCellType.BarCode)]
        public string MealBarcode { get; set; }
        [TicketItemParam(1470, "出餐二维码", "底部信息", TicketCellType.QRCode)]
        public string MealQRcode { get; set; }

        [TicketItemParam(1500, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // The as cast yields null for any other PrintData type, and the OrderModel access then
            // throws, so callers must pass a PrintOrderModel.
            var orderModel = (PrintData as PrintOrderModel).OrderModel;
            var orderData = orderModel.Order;

            // The null-conditional Count is null when OrderItems is null, and null > 0 is false,
            // so a missing or empty list gives an empty string. Otherwise the first item's
            // CreatedOn is used, formatted like 2025-08-20 18:30:33.
            PlaceOrderTime = orderModel.OrderItems?.Count > 0 ? orderModel.OrderItems[0].CreatedOn.ToString("yyyy-MM-dd HH:mm:ss") : "";

            DishItems = DishGridPrintModels(orderModel.OrderItems);
            // These sums dereference OrderItems without the null check used for the order time, so
            // the list must be non-null here; an empty list sums to zero.
            DishCountTotal = orderModel.OrderItems.Sum(b => b.ItemNum).ToNumberString();

            FlowNo = orderData.FlowNo;
            PeopleNum = orderData.PeopleNum.ToString();
            OrderMemo = orderData.RemakStr;
            BrandNo = orderData.BrandNo;
            OrderType = orderData.OrderType.GetDescription();
            TableNo = orderData.DisplayTableName;
            // Requires TicketOutVModel and its TicketOut to be set before this method runs.
            TicketOutName = TicketOutVModel.TicketOut.TicketOutName;
            PriceTotal = orderModel.OrderItems.Sum(b => b.TotalOriginAmount).ToNumberString();
            TakeNumber = orderData.SnackTakeNumber;

            #region 厨打单特有数据设定处理

            // 如果是三方订单,则追加赋值出菜条码以及出菜二维码
            if (!string.IsNullOrWhiteSpace(orderData.ThirdOrderId))
            {
                // One value fills both codes. Orders without a third-party id get neither assigned
                // here, so both keep their previous values.
                MealQRcode = GetMealBarcode(orderModel);
                MealBarcode = MealQRcode;
            }

            #endregion
        }
    }

}
