/*
 * Builds the kitchen summary ticket. SetPrintModelData takes the order from PrintData, which must
 * be a PrintOrderModel, and copies header fields from the order record. Dish rows and the count
 * and price totals come from the order's items, and the print scheme name comes from
 * TicketOutVModel. Unlike the kitchen ticket it has no meal barcode or QR code. Operator name and
 * print time are re-exposed from the base class only to carry ticket attributes.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 厨总单
    /// </summary>
    public class KitchenTotalPrintModel : BasePrintModel
    {
        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "厨总单")]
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

        [TicketItemParam(1500, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // A PrintData of any other type makes the as cast null, and the OrderModel access then
            // throws.
            var orderModel = (PrintData as PrintOrderModel).OrderModel;
            var orderData = orderModel.Order;

            // Null or empty item lists yield an empty string, since null > 0 is false; otherwise
            // the first item's CreatedOn is formatted as yyyy-MM-dd HH:mm:ss.
            PlaceOrderTime = orderModel.OrderItems?.Count > 0 ? orderModel.OrderItems[0].CreatedOn.ToString("yyyy-MM-dd HH:mm:ss") : "";

            DishItems = DishGridPrintModels(orderModel.OrderItems);
            // OrderItems is used here without a null check, so it must be non-null; an empty list
            // gives a zero count.
            DishCountTotal = orderModel.OrderItems.Sum(b => b.ItemNum).ToNumberString();

            FlowNo = orderData.FlowNo;
            BrandNo = orderData.BrandNo;
            PeopleNum = orderData.PeopleNum.ToString();
            OrderMemo = orderData.RemakStr;
            OrderType = orderData.OrderType.GetDescription();
            TableNo = orderData.DisplayTableName;
            TicketOutName = TicketOutVModel.TicketOut.TicketOutName;
            // Sums TotalOriginAmount over every item, so two items of 30 and 45 pass 75 to
            // ToNumberString.
            PriceTotal = orderModel.OrderItems.Sum(b => b.TotalOriginAmount).ToNumberString();
            TakeNumber = orderData.SnackTakeNumber;
        }
    }

}
