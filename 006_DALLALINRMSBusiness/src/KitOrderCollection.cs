/*
 * Groups the kitchen or front-desk print orders for one print request, together with the print
 * type, the operator and terminal read from the current service context, and flags for which bill
 * kinds to print. Callers create it with a print type and fill it through Add. They may then
 * filter dish lines, stamp a reprint type on every order, merge all orders into one combined
 * order, or deep-clone the whole collection.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Print;
namespace DALLALIN.RMS.Business
{
    //打印工单集合对象
    [Serializable]
    public class KitOrderCollection
    {
        /// <summary>
        /// 打印类型，是前台打印账单 还是厨房打印制作单
        /// </summary>
        public KitPrintType KitPrintType { get; set; }

        //工单对象
        public List<KitOrderInfo> ListKitOrders { get; set; }

        /// <summary>
        /// The constructor sets this and the other two bill flags to true, and DeepClone copies all
        /// three.
        /// </summary>
        public bool IsPrintSingelBill { get; set; }

        public bool IsPrintTotalBill { get; set; }

        public bool IsPrintTableBill { get; set; }

        public int OperaterPersonUserId { get; set; } //打印人

        public int TerminalId { get; set; }

        public KitOrderCollection(KitPrintType kitPrintType)
        {
            this.KitPrintType = kitPrintType;
            this.ListKitOrders = new List<KitOrderInfo>();
            // Any exception while reading the context user or staff id is swallowed, and the
            // operator id falls back to 0.
            try
            {
                this.OperaterPersonUserId = (int)ServiceContext.Current.User.StaffId;
            }
            catch
            {
                this.OperaterPersonUserId = 0;
            }

            // A missing request terminal likewise leaves the terminal id at 0 instead of failing
            // construction.
            try
            {
                this.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;
            }
            catch
            {
                this.TerminalId = 0;
            }

            IsPrintSingelBill = true;
            IsPrintTotalBill = true;
            IsPrintTableBill = true;
        }

        public KitOrderInfo Add(long orderId, List<long> orderDishIds, string targetTabName = "", bool isMainTable = false)
        {
            // Each new order takes the collection's current print type and operator id, so a later
            // change to either does not reach orders already added.
            KitOrderInfo kitOrderInfo = new KitOrderInfo(KitPrintType, orderId, orderDishIds, OperaterPersonUserId, targetTabName, isMainTable);
            ListKitOrders.Add(kitOrderInfo);
            return kitOrderInfo;
        }

        public KitOrderInfo MergeListKitOrders()
        {
            // A single order is returned as is, not cloned. An empty list reaches the index at the
            // fallback below and throws.
            if (this.ListKitOrders.Count == 1)
            {
                return this.ListKitOrders[0];
            }

            // The order flagged IsMain == 1 supplies the base fields of the merged result. Without
            // one, the first order is used.
            KitOrderInfo mainKitOrderInfo = this.ListKitOrders.Find(o => o.OrderInfo.IsMain == 1);
            if (mainKitOrderInfo == null)
            {
                mainKitOrderInfo = this.ListKitOrders[0];
            }

            // Merged names and lines are written onto this clone rather than onto the chosen base
            // order itself.
            KitOrderInfo kitOrderInfo = mainKitOrderInfo.DeepClone();

            string tableName = string.Empty;
            string serialNumber = string.Empty;
            string customSerialNumber = string.Empty;
            var listOrderLine = new List<OrderDish>();
            var listAllOrderLine = new List<OrderDish>();

            this.ListKitOrders.ForEach(eachKitOrder =>
            {
                // Every order appends its name and a comma, so tables "A1" and "A2" build "A1,A2,"
                // and the trim below yields "A1,A2". Serial numbers are joined the same way.
                tableName = tableName + eachKitOrder.TableName + ",";
                serialNumber = serialNumber + eachKitOrder.OrderInfo.SerialNumber + ",";
                listOrderLine.AddRange(eachKitOrder.ListOrderLine);
                listAllOrderLine.AddRange(eachKitOrder.ListAllOrderLine);
            });

            kitOrderInfo.TableName = tableName.TrimEnd(new char[] { ',' });
            kitOrderInfo.OrderInfo.SerialNumber = serialNumber.TrimEnd(new char[] { ',' });
            kitOrderInfo.ListOrderLine = listOrderLine;
            kitOrderInfo.ListAllOrderLine = listAllOrderLine;

            kitOrderInfo.MergeOrderList(this.ListKitOrders[this.ListKitOrders.Count - 1].ListOrderLine);

            return kitOrderInfo;
        }

        public void MergeTableWithKitOrders()
        {
            int orderCount = ListKitOrders.Count;
        }


        /// <summary>
        /// 只保留未退菜、有效数量大于0且状态为点菜的菜品
        /// </summary>
        public void FilterCallUpAllWithoutReturnAndDone()
        {
            ListKitOrders.ForEach(order =>
            {
                // Each order's ListOrderLine is replaced by a new filtered list, while
                // ListAllOrderLine is left untouched.
                order.ListOrderLine = order.ListOrderLine.FindAll(o => o.IsReturn == false && o.ValidateQuantity > 0 && o.OrderDishStatus == (int)OrderDishStatusType.Undone);
            });
        }

        public void SetRePrintType(RePrintType rePrintType)
        {
            // Overwrites the reprint type on every order, whatever value each had before.
            ListKitOrders.ForEach
                (
                    order => order.RePrintType = rePrintType
                );
        }

        public KitOrderCollection DeepClone()
        {
            // The constructor reads the service context again, so the clone's operator and
            // terminal ids come from the caller's context, not from this instance.
            KitOrderCollection model = new KitOrderCollection(this.KitPrintType);
            model.IsPrintSingelBill = this.IsPrintSingelBill;
            model.IsPrintTableBill = this.IsPrintTableBill;
            model.IsPrintTotalBill = this.IsPrintTotalBill;
            // A null order list stays null in the clone. Otherwise each order is cloned one by
            // one.
            if (this.ListKitOrders != null)
            {
                model.ListKitOrders = new List<KitOrderInfo>();
                ListKitOrders.ForEach(
                    o => {
                        model.ListKitOrders.Add(o.DeepClone());
                    }
                );
            }
            else
            {
                model.ListKitOrders = null;
            }
            return model;
        }
    }
}
