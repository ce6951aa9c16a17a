/*
 * Holds the header data printed on a label or snack ticket: barcode, serial, cashier, settlement
 * time, table, print count, dish position and count, and takeout details. DeepCopyExceptDish
 * builds a new instance from these values so each ticket in a batch can then be adjusted
 * separately.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class TagDataSource : BaseDataSource
    {
        public string ProductBarcode { get; set; }
        public string SerialNo { get; set; }
        public string CashierNo { get; set; }
        public string CashierName { get; set; }
        public DateTime SettleTime { get; set; }
        public string BrandNo { get; set; }
        public string TableName { get; set; }
        public int PrintCount { get; set; }
        /// <summary>
        /// Type: 0=正常单，1=单品小票，2=标签
        /// </summary>
        public string SnackBillType { get; set; }
        public int DishSerialNo { get; set; }
        public int DishTotalCount { get; set; }
        public decimal DishCount { get; set; }
        public string OpenTableNo { get; set; }
        public string TakeoutArrival { get; set; }
        public string SnackTakeNumber { get; set; }
        public string TakeoutNo { get; set; }
        public string TakeoutSource { get; set; }

        /// <summary>
        /// 深拷贝除菜品信息
        /// </summary>
        /// <returns></returns>
        public TagDataSource DeepCopyExceptDish()
        {
            // Copies every property declared here plus KitPrintType and ListPaymentPattern from
            // the base class. Any other base member keeps its default in the copy, and a property
            // added to this class is left out until it is listed here too.
            return new TagDataSource
            {
                ProductBarcode = this.ProductBarcode,
                SerialNo = this.SerialNo,
                CashierNo = this.CashierNo,
                CashierName = this.CashierName,
                SettleTime = this.SettleTime,
                BrandNo = this.BrandNo,
                TableName = this.TableName,
                PrintCount = this.PrintCount,
                SnackBillType = this.SnackBillType,
                KitPrintType = this.KitPrintType,
                ListPaymentPattern = this.ListPaymentPattern,
                DishSerialNo = this.DishSerialNo,
                DishTotalCount = this.DishTotalCount,
                DishCount = this.DishCount,
                OpenTableNo = this.OpenTableNo,
                TakeoutArrival = this.TakeoutArrival,
                SnackTakeNumber = this.SnackTakeNumber,
                TakeoutNo = this.TakeoutNo,
                TakeoutSource = this.TakeoutSource
            };
        }
    }
}
