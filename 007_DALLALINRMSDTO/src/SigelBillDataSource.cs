/*
 * Defines kitchen-print data objects that inherit from BaseKitDataSource. The two classes with
 * bodies add per-dish fields. Their SaveToPrintItemKeysAndValues overrides copy inherited and own
 * properties into the PrintItemKeysAndValues dictionary, under keys spelled exactly like the
 * property names, so templates read values by those strings. Properties are read at call time, so
 * the override must run after they are filled. Int and DateTime entries are boxed copies, so later
 * property changes do not reach the dictionary. The four empty classes keep the base behaviour
 * unchanged.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 大份菜明细单（单品）数据源
    /// </summary>
    public class SigelBillDataSource : BaseKitDataSource
    {
        public string SerialNo { get; set; }

        /// <summary>
        /// Declared as int, so its dictionary entry is a boxed number rather than text like
        /// SerialNo.
        /// </summary>
        public int BillNo { get; set; }

        public int DishSerialNo { get; set; }
        public int DishTotalCount { get; set; }
        /// <summary>
        /// Barcode and QR code text for the dish; both go into the dictionary under their property
        /// names.
        /// </summary>
        public string CrossDishBarCode { get; set; }
        public string CrossDishQRCode { get; set; }
        /// <summary>
        /// Each indexer assignment adds the key or replaces its value, so a second call is harmless
        /// and the last call wins. Besides the shared keys, this writes BillNo, DishSerialNo,
        /// DishTotalCount, the two dish codes, TakeoutDeliveryType and DrpDishSmallTypeSaleList;
        /// the CrossDishBillDataSource override writes none of the last two.
        /// </summary>
        public override void SaveToPrintItemKeysAndValues()
        {
            PrintItemKeysAndValues["SerialNo"] = SerialNo;
            PrintItemKeysAndValues["BillNo"] = BillNo;
            PrintItemKeysAndValues["ExtendTitle"] = ExtendTitle;
            PrintItemKeysAndValues["MerchantName"] = MerchantName;
            PrintItemKeysAndValues["Operator"] = Operator;
            PrintItemKeysAndValues["OperatorName"] = OperatorName;
            PrintItemKeysAndValues["OrderDisher"] = OrderDisher;
            PrintItemKeysAndValues["OrderDisherName"] = OrderDisherName;
            PrintItemKeysAndValues["OperatorPersonNo"] = OperatorPersonNo;
            PrintItemKeysAndValues["OperatorPersonName"] = OperatorPersonName;
            PrintItemKeysAndValues["OperatorTime"] = OperatorTime;
            PrintItemKeysAndValues["WaiterNo"] = WaiterNo;
            PrintItemKeysAndValues["WaiterName"] = WaiterName;
            PrintItemKeysAndValues["OpenTableTime"] = OpenTableTime;
            PrintItemKeysAndValues["TableName"] = TableName;
            PrintItemKeysAndValues["TableCardNo"] = TableCardNo;
            PrintItemKeysAndValues["TargetTableName"] = TargetTableName;
            PrintItemKeysAndValues["OpenTableNo"] = OpenTableNo;
            PrintItemKeysAndValues["PersonNum"] = PersonNum;
            PrintItemKeysAndValues["BrandNo"] = BrandNo;
            PrintItemKeysAndValues["OrderIsAddDish"] = OrderIsAddDish;
            PrintItemKeysAndValues["CustomerAddr"] = CustomerAddr;
            PrintItemKeysAndValues["CustomerName"] = CustomerName;
            PrintItemKeysAndValues["TakeoutDeliveryType"] = TakeoutDeliveryType;
            PrintItemKeysAndValues["CustomerPhone"] = CustomerPhone;
            PrintItemKeysAndValues["CustomerMessage"] = CustomerMessage;
            PrintItemKeysAndValues["Picture"] = Picture;
            PrintItemKeysAndValues["OrderDishTime"] = OrderDishTime;
            PrintItemKeysAndValues["DishSumCount"] = DishSumCount;
            PrintItemKeysAndValues["AllDishSumCount"] = AllDishSumCount;
            PrintItemKeysAndValues["ListOrderDish"] = ListOrderDish;
            PrintItemKeysAndValues["DicOrderDish"] = DicOrderDish;
            PrintItemKeysAndValues["KitPrintType"] = KitPrintType;
            PrintItemKeysAndValues["ListPaymentPattern"] = ListPaymentPattern;
            PrintItemKeysAndValues["ListPreparePaymentPattern"] = ListPreparePaymentPattern;
            PrintItemKeysAndValues["CashSummaryList"] = CashSummaryList;
            PrintItemKeysAndValues["CashConsumptionList"] = CashConsumptionList;
            PrintItemKeysAndValues["CashRechargeList"] = CashRechargeList;
            PrintItemKeysAndValues["CashCreditList"] = CashCreditList;
            PrintItemKeysAndValues["CashBookList"] = CashBookList;
            PrintItemKeysAndValues["DepartmentList"] = DepartmentList;

            PrintItemKeysAndValues["DrpDishTypeSaleList"] = DrpDishTypeSaleList;
            PrintItemKeysAndValues["DrpDishSmallTypeSaleList"] = DrpDishSmallTypeSaleList;
            PrintItemKeysAndValues["ReturnDishList"] = ReturnDishList;
            PrintItemKeysAndValues["PersentDishList"] = PersentDishList;
            // Per-dish int keys: values of 3 and 5 stored here stay 3 and 5 in the dictionary even
            // if the properties change after this call.
            PrintItemKeysAndValues["DishSerialNo"] = DishSerialNo;
            PrintItemKeysAndValues["DishTotalCount"] = DishTotalCount;
            PrintItemKeysAndValues["CrossDishBarCode"] = CrossDishBarCode;
            PrintItemKeysAndValues["CrossDishQRCode"] = CrossDishQRCode;
        }
    }

    /// <summary>
    /// Follows the same copying pattern as SigelBillDataSource with its own per-dish fields.
    /// SerialNo, DishTotalCount and the dish codes are declared again here because the two classes
    /// share only BaseKitDataSource.
    /// </summary>
    public class CrossDishBillDataSource : BaseKitDataSource
    {
        public string SerialNo { get; set; }
        public int DishTotalCount { get; set; }
        public int CrossDishSerial { get; set; }
        /// <summary>
        /// 菜品序列号
        /// </summary>
        public int DishSerialNo { get; set; }
        /// <summary>
        /// 订单所有菜品数量
        /// </summary>
        public int CrossTotalDishCount { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime CrossTime { get; set; }
        /// <summary>
        /// 下单经过时间
        /// </summary>
        public int ElapsedTime { get; set; }
        /// <summary>
        /// 菜品条形码
        /// </summary>
        public string CrossDishBarCode { get; set; }
        /// <summary>
        /// 菜品二维码
        /// </summary>
        public string CrossDishQRCode { get; set; }
        /// <summary>
        /// Writes the shared header and list keys first, then the cross-dish keys, then the takeout
        /// keys. Because the indexer overwrites, the later CustomerAddr, CustomerMessage,
        /// CustomerName and CustomerPhone writes leave those keys holding the values written
        /// earlier.
        /// </summary>
        public override void SaveToPrintItemKeysAndValues()
        {
            PrintItemKeysAndValues["SerialNo"] = SerialNo;
            PrintItemKeysAndValues["ExtendTitle"] = ExtendTitle;
            PrintItemKeysAndValues["MerchantName"] = MerchantName;
            PrintItemKeysAndValues["Operator"] = Operator;
            PrintItemKeysAndValues["OperatorName"] = OperatorName;
            PrintItemKeysAndValues["OrderDisher"] = OrderDisher;
            PrintItemKeysAndValues["OrderDisherName"] = OrderDisherName;
            PrintItemKeysAndValues["OperatorPersonNo"] = OperatorPersonNo;
            PrintItemKeysAndValues["OperatorPersonName"] = OperatorPersonName;
            PrintItemKeysAndValues["OperatorTime"] = OperatorTime;
            PrintItemKeysAndValues["WaiterNo"] = WaiterNo;
            PrintItemKeysAndValues["WaiterName"] = WaiterName;
            PrintItemKeysAndValues["OpenTableTime"] = OpenTableTime;
            PrintItemKeysAndValues["TableName"] = TableName;
            PrintItemKeysAndValues["TableCardNo"] = TableCardNo;
            PrintItemKeysAndValues["TargetTableName"] = TargetTableName;
            PrintItemKeysAndValues["OpenTableNo"] = OpenTableNo;
            PrintItemKeysAndValues["PersonNum"] = PersonNum;
            PrintItemKeysAndValues["BrandNo"] = BrandNo;
            PrintItemKeysAndValues["OrderIsAddDish"] = OrderIsAddDish;
            PrintItemKeysAndValues["CustomerAddr"] = CustomerAddr;
            PrintItemKeysAndValues["CustomerName"] = CustomerName;
            PrintItemKeysAndValues["CustomerPhone"] = CustomerPhone;
            PrintItemKeysAndValues["CustomerMessage"] = CustomerMessage;
            PrintItemKeysAndValues["Picture"] = Picture;
            PrintItemKeysAndValues["OrderDishTime"] = OrderDishTime;
            PrintItemKeysAndValues["DishSumCount"] = DishSumCount;
            PrintItemKeysAndValues["AllDishSumCount"] = AllDishSumCount;
            PrintItemKeysAndValues["ListOrderDish"] = ListOrderDish;
            PrintItemKeysAndValues["DicOrderDish"] = DicOrderDish;
            PrintItemKeysAndValues["KitPrintType"] = KitPrintType;
            PrintItemKeysAndValues["ListPaymentPattern"] = ListPaymentPattern;
            PrintItemKeysAndValues["ListPreparePaymentPattern"] = ListPreparePaymentPattern;
            PrintItemKeysAndValues["CashSummaryList"] = CashSummaryList;
            PrintItemKeysAndValues["CashConsumptionList"] = CashConsumptionList;
            PrintItemKeysAndValues["CashRechargeList"] = CashRechargeList;
            PrintItemKeysAndValues["CashCreditList"] = CashCreditList;
            PrintItemKeysAndValues["CashBookList"] = CashBookList;
            PrintItemKeysAndValues["DepartmentList"] = DepartmentList;

            PrintItemKeysAndValues["DrpDishTypeSaleList"] = DrpDishTypeSaleList;
            PrintItemKeysAndValues["ReturnDishList"] = ReturnDishList;
            PrintItemKeysAndValues["PersentDishList"] = PersentDishList;
            // Cross-dish keys: CrossDishSerial and CrossTotalDishCount are ints and CrossTime is a
            // DateTime, all stored as boxed snapshots. ElapsedTime is passed through as the int
            // the property holds and is not derived from CrossTime here.
            PrintItemKeysAndValues["DishTotalCount"] = DishTotalCount;
            PrintItemKeysAndValues["CrossDishSerial"] = CrossDishSerial;
            PrintItemKeysAndValues["CrossTotalDishCount"] = CrossTotalDishCount;
            PrintItemKeysAndValues["CrossTime"] = CrossTime;
            PrintItemKeysAndValues["ElapsedTime"] = ElapsedTime;

            // TakeoutSource, TakeoutNo and TakeoutArrival are inherited and are written by this
            // override but not by SigelBillDataSource's.
            PrintItemKeysAndValues["TakeoutSource"] = TakeoutSource;
            PrintItemKeysAndValues["TakeoutNo"] = TakeoutNo;
            PrintItemKeysAndValues["TakeoutArrival"] = TakeoutArrival;
            PrintItemKeysAndValues["CustomerAddr"] = CustomerAddr;
            PrintItemKeysAndValues["CustomerMessage"] = CustomerMessage;
            PrintItemKeysAndValues["CustomerName"] = CustomerName;
            PrintItemKeysAndValues["CustomerPhone"] = CustomerPhone;
        }
    }

    /// <summary>
    /// Declares no members and uses the base SaveToPrintItemKeysAndValues. That base method must
    /// have a body, since a non-abstract class cannot leave an abstract member unimplemented.
    /// </summary>
    public class SwapTableBillDataSource : BaseKitDataSource
    {

    }
    /// <summary>
    /// An empty subclass whose data and key copying come entirely from BaseKitDataSource.
    /// </summary>
    public class MergeTableBillDataSource : BaseKitDataSource
    {

    }
    /// <summary>
    /// Adds nothing, so printing it yields exactly the keys the base implementation writes.
    /// </summary>
    public class CallUpAllBillDataSource : BaseKitDataSource
    {

    }
    /// <summary>
    /// Another member-less subclass relying wholly on BaseKitDataSource for its fields and
    /// dictionary filling.
    /// </summary>
    public class ChangeDishTableBillDataSource : BaseKitDataSource
    {

    }
}
