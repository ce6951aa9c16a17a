/*
 * Fills a voided-order ticket from a PrintOrderModel. SetPrintModelData reads the order header for
 * type, table, people count, serial and flow numbers, cancel reason and creation time. It also
 * passes the order items to the base DishGridPrintModels to build the dish grid. Properties carry
 * TicketItemParam attributes with their cell type, group and sample. OperatorName and the
 * read-only PrintTime use the base class's storage, and TicketName and CustomText are not filled
 * from the order.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 订单作废打印模型
    /// </summary>
    public class InvalidPrintModel : BasePrintModel
    {
        /// <summary>
        /// 票据名称
        /// </summary>
        [TicketItemParam(10100, "票据名称", "基础信息", Models.TicketCellType.Title, "作废单", "")]
        [TicketItemStyle(LargeWidth = 2)]
        public string TicketName { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        [TicketItemParam(10200, "订单类型", "基础信息", Models.TicketCellType.Value, "订单类型：", "收银POS-堂食")]
        public string OrderType { get; set; }
        /// <summary>
        /// 桌台号
        /// </summary>
        [TicketItemParam(10300, "桌台号", "基础信息", Models.TicketCellType.TitleValue, "桌台号：", "A1")]
        public string TableNo { get; set; }
        /// <summary>
        /// 取餐号
        /// </summary>
        [TicketItemParam(10450, "取餐号", "基础信息", Models.TicketCellType.TitleValue, "取餐号：", "123")]
        public string TakeNumber { get; set; }
        /// <summary>
        /// 牌号
        /// </summary>
        [TicketItemParam(10460, "牌号", "基础信息", Models.TicketCellType.TitleValue, "牌号：", "123")]
        public string BrandNo { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        [TicketItemParam(10400, "流水号", "基础信息", Models.TicketCellType.TitleValue, "流水号：", "ZT0001")]
        public string FlowNo { get; set; }
        /// <summary>
        /// 总人数
        /// </summary>
        [TicketItemParam(10500, "人数", "基础信息", Models.TicketCellType.TitleValue, "人数：", "10人")]
        public string PeopleNum { get; set; }

        /// <summary>
        /// 菜品
        /// </summary>
        [TicketItemParam(100100, "菜品", "菜品信息", Models.TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel> DishItems { get; set; }

        /// <summary>
        /// 作废原因
        /// </summary>
        [TicketItemParam(20200, "作废原因", "菜品信息", Models.TicketCellType.TitleValue, "作废原因：", "不想要了，作废")]
        public string Reason { get; set; }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        [TicketItemParam(40100, "操作员", "底部信息", Models.TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName
        {
            // Both accessors use base.OperatorName, so the operator printed here is whatever the
            // base holds. This type stores no copy of its own.
            get
            {
                return base.OperatorName;
            }
            set
            {
                base.OperatorName = value;
            }
        }
        /// <summary>
        /// 打印时间
        /// </summary>
        [TicketItemParam(40200, "打印时间", "底部信息", Models.TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
        public new string PrintTime => base.PrintTime;
        /// <summary>
        /// 开单时间
        /// </summary>
        [TicketItemParam(40300, "开单时间", "底部信息", Models.TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
        public string OrderCreateTime { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        [TicketItemParam(40400, "订单号", "底部信息", Models.TicketCellType.TitleValue, "订单号：", "ZT0001")]
        public string OrderNo { get; set; }

        /// <summary>
        /// 顾客自定义文本
        /// </summary>
        [TicketItemParam(40500, "自定义文本", "底部信息", Models.TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }


        public override void SetPrintModelData()
        {
            // PrintData must be a PrintOrderModel. With any other type the as-cast gives null, and
            // the .OrderModel access throws NullReferenceException.
            var orderModel = (this.PrintData as PrintOrderModel).OrderModel;
            var orderData = orderModel.Order;
            this.OrderType = orderData.OrderType.GetDescription();
            this.TableNo = orderData.TableCardNo;
            // The people count gets a 人 suffix: 4 gives "4人", and a zero count still prints "0人".
            this.PeopleNum = orderData.PeopleNum.ToString() + "人";
            // OrderNo takes SerialNumber, while FlowNo below takes the order's FlowNo, so these
            // two rows print different order fields.
            this.OrderNo = orderData.SerialNumber;
            this.BrandNo = orderData.BrandNo;
            // The whole OrderItems list is handed to the base DishGridPrintModels. The dish label,
            // by contrast, reads only the first item.
            this.DishItems = DishGridPrintModels(orderModel.OrderItems);
            this.Reason = orderData.CancelReason;
            this.FlowNo = orderData.FlowNo;
            // CreatedOn prints with a 24-hour clock and seconds, e.g. 2025-08-20 14:50:00.
            this.OrderCreateTime = orderData.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            this.TakeNumber = orderData.SnackTakeNumber;
        }
    }
}
