/*
 * Fills a whole-order refund ticket from an order. Each public property is one ticket cell,
 * described by a TicketItemParam attribute with its group, cell type, caption and example value.
 * SetPrintModelData reads the order inside the inherited PrintData and copies the header fields
 * and times. It builds the dish grid from all items and counts quantities over dish-type items
 * only. The refund payment lines come from the order logic object, and the refund reason comes
 * from the order's cancel reason. OperatorName and PrintTime are declared again here to carry
 * attributes, but they still read and write the base class values.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// SetPrintModelData never sets TicketName or CustomText, so they keep whatever value they
    /// already had.
    /// </summary>
    public class RefundOrderPrintModel : BasePrintModel
    {
        /// <summary>
        /// 票据名称（加粗显示、字体最大，居中）
        /// </summary>
        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "退单", "")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
        public string OrgName { get; set; }

        /// <summary>
        /// 桌号
        /// </summary>
        [TicketItemParam(300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
        public string TableNo { get; set; }

        /// <summary>
        /// 订单流水号
        /// </summary>
        [TicketItemParam(400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
        public string FlowNo { get; set; }

        /// <summary>
        /// 取餐号
        /// </summary>
        [TicketItemParam(500, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
        public string TakeNumber { get; set; }

        /// <summary>
        /// 牌号（马上提醒菜代客下单用）手牌
        /// </summary>
        [TicketItemParam(550, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "456789")]
        public string BrandNo { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [TicketItemParam(600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "123456")]
        public string OrderNo { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        [TicketItemParam(700, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
        public string PeopleNum { get; set; }

        /// <summary>
        /// 桌台备注
        /// </summary>
        [TicketItemParam(750, "桌台备注", "基础信息", TicketCellType.TitleValue, "桌台备注：", "这是桌台备注")]
        public string TableMemo { get; set; }

        /// <summary>
        /// 订单类型 - 堂食，外带，外卖，点心快餐
        /// </summary>
        [TicketItemParam(800, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
        public string OrderType { get; set; }

        /// <summary>
        /// 结单时间
        /// </summary>
        [TicketItemParam(850, "结账时间", "基础信息", TicketCellType.TitleValue, "结账时间：", "2025-08-20 18:30:33")]
        public string BillDate { get; set; }

        #region 菜品信息

        /// <summary>
        /// 菜品明细
        /// </summary>
        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel> DishItems { get; set; }


        /// <summary>
        /// 菜品数量合计（数量累加）
        /// </summary>
        [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
        public string DishCountTotal { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        [TicketItemParam(100800, "退款金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<RefundPaymentRecord> RefundAmount { get; set; }

        /// <summary>
        /// 退单原因
        /// </summary>
        [TicketItemParam(900, "退单原因", "菜品信息", TicketCellType.TitleValue, "退单原因：", "这是退菜原因")]
        public string RefundOrderReason { get; set; }

        /// <summary>
        /// 菜品原价合计
        /// </summary>
        [TicketItemParam(100400, "菜品原价", "菜品信息", TicketCellType.Custom, "", "")]
        public string DishOriginAmount { get; set; }
        #endregion



        #region  底部信息

        /// <summary>
        /// The new keyword hides the base member only so the attribute can be attached; both
        /// accessors forward to base.OperatorName, so either name sets the same value.
        /// </summary>
        [TicketItemParam(1100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(1200, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "李四")]
        public string OpenOrderOperatorName { get; set; }
        [TicketItemParam(1300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 18:30:33")]
        public string OpenOrderTime { get; set; }
        /// <summary>
        /// This property is read-only and always returns base.PrintTime, so this class cannot
        /// change the printed time.
        /// </summary>
        [TicketItemParam(1400, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(1500, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        #endregion

        /// <summary>
        /// Call this after PrintData is set. Each call reassigns all the fields below, except
        /// DishCountTotal when there are no dish-type items.
        /// </summary>
        public override void SetPrintModelData()
        {
            // PrintData must be a PrintOrderModel. Otherwise the as-cast returns null and reading
            // Logic on the next line throws NullReferenceException.
            var printData = PrintData as PrintOrderModel;
            // The logic object is used later to supply the refund payment records.
            var logic = printData.Logic;
            var orderModel = printData.OrderModel;
            var order = orderModel.Order;
            TableNo = order.DisplayTableName;
            OrderType = order.OrderType.GetDescription();
            // Adds the unit 人 to the count, so 6 becomes "6人".
            PeopleNum = order.PeopleNum + "人";
            TableMemo = order.TableRemark;
            OrgName = order.ShopName;
            OrderNo = order.SerialNumber;
            BrandNo = order.BrandNo;
            FlowNo = order.FlowNo;
            TakeNumber = order.SnackTakeNumber;
            // The grid covers every order item, while the quantity total below counts dish-type
            // items only.
            DishItems = DishGridPrintModels(orderModel.OrderItems);
            OpenOrderTime = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            OpenOrderOperatorName = order.CreatedName;
            // This query is deferred, so Any and Sum each enumerate OrderItems separately.
            var tmpItems = orderModel.OrderItems.Where(b => b.ItemType == OrderDishItemType.Dish);
            // If the order has no dish-type items, DishCountTotal stays unassigned and is null on
            // a new instance.
            if (tmpItems.Any())
            {
                // Adds up the dish quantities, for example 1 + 2 = 3, and ToNumberString then
                // formats the total.
                DishCountTotal = tmpItems.Sum(b => b.ItemNum).ToNumberString();
            }

            // The refund payment lines are fetched through the logic object rather than built from
            // the order items.
            RefundAmount = GetRefundPaymentRecordData(logic);
            // The reason is taken from the order as a whole, unlike the refund-dish ticket, which
            // joins the reasons of its items.
            RefundOrderReason = order.CancelReason;
            DishOriginAmount = order.ItemOriginSaleAmount.ToNumberString();
            // Formats the settlement time with the same 24-hour pattern as the opening time, so
            // both print the same way.
            BillDate = order.BillDate.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
