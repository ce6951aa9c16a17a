/*
 * Fills a print data object for a reservation slip from a DiningBookOrderViewModel. One overload
 * copies the header fields and takes the dish count straight from the view model. The other also
 * copies a dish list into ListOrderDish, numbers its top-level rows and recounts the dishes from
 * them. One of the two must run before printing, since the constructor leaves every property at
 * its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预约单打印数据对象
    /// </summary>
    public class BookOrderDataSource : BaseDataSource
    {
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 到达时间  预计到达时间
        /// </summary>
        public DateTime ArriveTime { get; set; }

        /// <summary>
        /// 台位，桌台名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 预约台数
        /// </summary>
        public int TableNum { get; set; }

        /// <summary>
        /// 预约人数
        /// </summary>
        public decimal PersonNum { get; set; }

        /// <summary>
        /// 预约单号
        /// </summary>
        public string BookOrderNo { get; set; }

        /// <summary>
        /// 客户备注信息
        /// </summary>
        public string CustomerMsg { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        ///  预约时间
        /// </summary>
        public DateTime BookOrderTime { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string PaymentMethod { get; set; }
        /// <summary>
        /// 消费金额(菜品合计金额)
        /// </summary>
        public decimal ConsumptionAmount { get; set; }
        /// <summary>
        /// 菜品总金额 
        /// </summary>
        public decimal DishSumCount { get; set; }

        /// <summary>
        /// 预约金额
        /// </summary>
        public decimal BookMoney { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public BookOrderDataSource()
        {
        }

        /// <summary>
        /// 初始化预约信息
        /// </summary>
        /// <param name="bookOrder"></param>
        public void InitBookOrderDataSource(DiningBookOrderViewModel bookOrder)
        {
            // Copies header fields only: ListOrderDish is left as it was, and DishSumCount comes
            // from OrderDishCount instead of being counted.
            this.CustomerName = bookOrder.BookUsername;  
            this.ArriveTime = bookOrder.BookBeginDate;
            this.TableName = bookOrder.TableName;
            this.PersonNum = bookOrder.PeopleNum; 
            this.BookOrderNo = bookOrder.BookSerialNum;
            this.CustomerMsg = bookOrder.Remark;
            this.Telephone = bookOrder.BookTel;
            this.BookOrderTime = bookOrder.CreatedOn;
            this.ConsumptionAmount = bookOrder.TotalAmount;
            this.DishSumCount = bookOrder.OrderDishCount;
            this.BookMoney = bookOrder.BookMoney;
            this.PaymentMethod = bookOrder.PaymentMethod;
            this.TableNum = bookOrder.TableNum;
        }
        /// <summary>
        /// 填充预约点餐信息
        /// </summary>
        /// <param name="bookOrder"></param>
        /// <param name="lstDish"></param>
        public void InitBookOrderDataSource(DiningBookOrderViewModel bookOrder,List<OrderDish> lstDish)
        {
            // A new list is built, but it holds the caller's OrderDish objects, so the numbering
            // below also changes them in lstDish. A null lstDish throws here, before any field is
            // set.
            this.ListOrderDish = new List<OrderDish>(lstDish.ToArray());
            this.CustomerName = bookOrder.BookUsername;
            this.ArriveTime = bookOrder.BookBeginDate;
            this.TableName = bookOrder.TableName;
            this.PersonNum = bookOrder.PeopleNum;
            this.BookOrderNo = bookOrder.BookSerialNum;
            this.CustomerMsg = bookOrder.Remark;
            this.Telephone = bookOrder.BookTel;
            this.BookOrderTime = bookOrder.CreatedOn;
            this.ConsumptionAmount = bookOrder.TotalAmount;
            // Placeholder only; the real count is assigned at the end from the copied dishes.
            this.DishSumCount = 0;
            this.BookMoney = bookOrder.BookMoney;
            this.PaymentMethod = bookOrder.PaymentMethod;
            this.TableNum = bookOrder.TableNum;
            // The counter is local, so numbering restarts at 1 on every call.
            var orderNumber = 0;
            foreach (var item in ListOrderDish)
            {
                // Only rows with BelongOrderDishId 0 get a running number. For rows A(0), B(5),
                // C(0), A gets "1", C gets "2" and B keeps its OrderNum.
                if (item.BelongOrderDishId == 0)
                {
                    orderNumber++;
                    item.OrderNum = orderNumber.ToString();
                }
                item.DishPrice = item.DishPrice;
                item.DishSaleAmount = item.DishSaleAmount;
            }
            // Sums the quantities of rows that are neither package children nor returned. A row
            // with DishNum 2, a package child of 1 and a returned row of 3 give 2.
            this.DishSumCount = ListOrderDish.Sum(o => !o.IsPackageChild && !o.IsReturn ? o.DishNum : 0);
        }
    }
}
