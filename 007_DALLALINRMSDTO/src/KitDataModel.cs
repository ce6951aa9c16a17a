/*
 * Holds the values printed on kitchen tickets, table bills and total bills, and copies them into
 * the inherited PrintItemKeysAndValues collection, where each value can be looked up by a key
 * string. BaseKitDataSource carries the header fields shared by the kitchen-side documents.
 * TableBillDataSource, HuangOrderBillDataSource and TotalBillDataSource each add fields of their
 * own and override SaveToPrintItemKeysAndValues to write both their own keys and the shared ones.
 * Callers must set the properties before calling SaveToPrintItemKeysAndValues, because the keys
 * only receive the values present at that moment. InvoiceBillDataSource stands apart: it derives
 * directly from BaseDataSource, adds invoice fields, and declares no override.
 */
using System;
using System.Drawing;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Header fields shared by the kitchen and bill documents. This class writes nothing to
    /// PrintItemKeysAndValues itself, so each subclass override has to list every base property it
    /// wants exposed. A property added here reaches a key only after a line for it is added to
    /// those overrides.
    /// </summary>
    public class BaseKitDataSource : BaseDataSource
    {
        //打印补打的附加标题
        public string ExtendTitle { get; set; }

        public string MerchantName { get; set; }

        public string Operator { get; set; }

        public string OperatorName { get; set; }

        //字段解释：合并操作：被合并的台位号(操作人的tablelocationno)；
        //     转台操作：被转台的台位号(操作人TableLocationNo)；
        //     退菜操作：此字段为被退菜品打印机配置 orderdish.printerconfigno；
        public string OrderDisher { get; set; }

        public string OrderDisherName { get; set; }
        // 操作人工号
        public string OperatorPersonNo { get; set; }
        // 操作人姓名
        public string OperatorPersonName { get; set; }

        /// <summary>
        /// OperatorTime, OpenTableTime and OrderDishTime are value types. If never assigned, they
        /// stay at DateTime.MinValue, and the overrides still write them. An unset time therefore
        /// appears under its key as that minimum value rather than being left out.
        /// </summary>
        public DateTime OperatorTime { get; set; }

        public string WaiterNo { get; set; }

        public string WaiterName { get; set; }

        public DateTime OpenTableTime { get; set; }

        public string TableName { get; set; }

        public string TableCardNo { get; set; }

        public string DiningRemark { get; set; }

        public string TargetTableName { get; set; }

        public string OpenTableNo { get; set; }

        /// <summary>
        /// 如果是非堂食单的话人数是0， 显示 "/"
        /// </summary>
        public decimal PersonNum { get; set; }

        public string BrandNo { get; set; }

        public string OrderIsAddDish { get; set; }

        public string CustomerAddr { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPhone { get; set; }

        public string CustomerMessage { get; set; }

        /// <summary>
        /// Bitmap wraps GDI+ resources. None of the classes here dispose it, so its lifetime
        /// belongs to whoever assigns it, and it has to outlive any use of the print keys that
        /// reference it.
        /// </summary>
        public Bitmap Picture { get; set; }

        public DateTime OrderDishTime { get; set; }

        public string TakeoutNo { get; set; }

        public string TakeoutSource { get; set; }

        public string TakeoutArrival { get; set; }
        // 2016.05.13-增加
        public string BillSourceType { get; set; }

        // 2016.05.13-增加
        public string SnackTakeNumber { get; set; }

        // 2016.05.17-增加
        public string TimeSpanName { get; set; }

        // 2016.09.06-增加
        public string TakeoutDeliveryType { get; set; }

        // 2016.09.07-增加
        public string AreaName { get; set; }

        // 2017.03.21-增加
        public string SelfTakenMethod { get; set; }

        // 2017.03.21-增加
        public string SnackTranFlowNo { get; set; }
    }

    /// <summary>
    /// Table bill values. On top of the shared header it adds consumption amounts, a table barcode,
    /// a member QR string, discount descriptions, a service charge and discount totals. Its
    /// override writes the largest key set of the three overrides in this file.
    /// </summary>
    public class TableBillDataSource : BaseKitDataSource
    {
        public decimal ConsumptionAmount { get; set; }

        public decimal ConsumptionAmountAllDish { get; set; }

        public string TableBarcode { get; set; }

        public string QRCodeBeMember { get; set; }

        //优惠类型描述
        public string DiscountDesc { get; set; }

        //挂账优惠类型描述
        public string ConDiscountDesc { get; set; }

        //服务费
        public decimal ServiceCost { get; set; }

        //合计优惠
        public decimal TotalDiscountAmount { get; set; }

        //其他优惠
        public decimal OtherPreferentialAmount { get; set; }

        /// <summary>
        /// Writes in a fixed order: first this class's amount, barcode and QR fields, then the
        /// shared BaseKitDataSource header, then the counts and collections inherited from
        /// BaseDataSource (ListOrderDish, DicOrderDish, the Cash lists and so on), and finally the
        /// discount and service-cost fields. Each key string is spelled the same as its property.
        /// Renaming a property therefore leaves the key unchanged until the string literal is
        /// edited too.
        /// </summary>
        public override void SaveToPrintItemKeysAndValues()
        {
            PrintItemKeysAndValues["ConsumptionAmount"] = ConsumptionAmount;
            PrintItemKeysAndValues["ConsumptionAmountAllDish"] = ConsumptionAmountAllDish;
            PrintItemKeysAndValues["TableBarcode"] = TableBarcode;
            PrintItemKeysAndValues["QRCodeBeMember"] = QRCodeBeMember;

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
            // Written as a raw decimal. The 0 used for non-dine-in bills reaches the key as a
            // number, and any substitution for display happens wherever the value is read, not
            // here.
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
            PrintItemKeysAndValues["DrpDishSmallTypeSaleList"] = DrpDishSmallTypeSaleList;
            PrintItemKeysAndValues["ReturnDishList"] = ReturnDishList;
            PrintItemKeysAndValues["PersentDishList"] = PersentDishList;

            // Of these five keys, HuangOrderBillDataSource writes only the first three, and
            // TotalBillDataSource writes none.
            PrintItemKeysAndValues["DiscountDesc"] = DiscountDesc;
            PrintItemKeysAndValues["ConDiscountDesc"] = ConDiscountDesc;
            PrintItemKeysAndValues["ServiceCost"] = ServiceCost;
            PrintItemKeysAndValues["TotalDiscountAmount"] = TotalDiscountAmount;
            PrintItemKeysAndValues["OtherPreferentialAmount"] = OtherPreferentialAmount;
        }
    }

	/// <summary>
	/// Same shape as TableBillDataSource, but without TableBarcode, QRCodeBeMember,
	/// TotalDiscountAmount and OtherPreferentialAmount. Its override therefore never writes keys
	/// for those four.
	/// </summary>
	public class HuangOrderBillDataSource : BaseKitDataSource
	{
		public decimal ConsumptionAmount { get; set; }

		public decimal ConsumptionAmountAllDish { get; set; }

		//优惠类型描述
		public string DiscountDesc { get; set; }

		//挂账优惠类型描述
		public string ConDiscountDesc { get; set; }

		//服务费
		public decimal ServiceCost { get; set; }


		/// <summary>
		/// The keys and their order match TableBillDataSource's override except for the four fields
		/// this class lacks. A change to the shared header block needs to be made in both
		/// overrides, and in TotalBillDataSource's as well.
		/// </summary>
		public override void SaveToPrintItemKeysAndValues()
		{
			PrintItemKeysAndValues["ConsumptionAmount"] = ConsumptionAmount;
			PrintItemKeysAndValues["ConsumptionAmountAllDish"] = ConsumptionAmountAllDish;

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
			PrintItemKeysAndValues["DrpDishSmallTypeSaleList"] = DrpDishSmallTypeSaleList;
			PrintItemKeysAndValues["ReturnDishList"] = ReturnDishList;
			PrintItemKeysAndValues["PersentDishList"] = PersentDishList;


			PrintItemKeysAndValues["DiscountDesc"] = DiscountDesc;
			PrintItemKeysAndValues["ConDiscountDesc"] = ConDiscountDesc;
			PrintItemKeysAndValues["ServiceCost"] = ServiceCost;
		}
	}

	/// <summary>
	/// Derives from BaseDataSource rather than BaseKitDataSource, so none of the kitchen header
	/// fields exist on it. It declares no SaveToPrintItemKeysAndValues override of its own.
	/// </summary>
	public class InvoiceBillDataSource : BaseDataSource
    {
        //关联的发票代码
        public string InvoiceQRCode { get; set; }

        public string MerchantName { get; set; }

        public string OperatorPersonNo { get; set; }

        public string OperatorPersonName { get; set; }

        public string TranFlowNo { get; set; }

        //发票金额
        public decimal ShowPayAmount { get; set; }

        //开票金额
        public decimal InvoiceMoney { get; set; }

        /// <summary>
        /// Set from the local clock when the object is constructed, not when it is printed. An
        /// object built at 12:00 and printed at 12:05 still carries 12:00 unless PrintTime is
        /// reassigned.
        /// </summary>
        public DateTime PrintTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Adds a returned-dish reason, a serial string and a numeric bill number. Unlike the two bill
    /// types above, its override writes no consumption-amount, discount or service-cost keys.
    /// </summary>
    public class TotalBillDataSource : BaseKitDataSource
    {
        public string DishReturnReson { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// A long, so it is 0 whenever the caller does not assign it, and that 0 is still written
        /// under the BillNo key.
        /// </summary>
        public long BillNo { get; set; }

        /// <summary>
        /// Own fields first, then the shared header. Of the BaseKitDataSource properties declared
        /// after TakeoutArrival, TakeoutDeliveryType is the only one written to a key by any
        /// override in this file, and only here, placed among the customer keys.
        /// </summary>
        public override void SaveToPrintItemKeysAndValues()
        {
            PrintItemKeysAndValues["DishReturnReson"] = DishReturnReson;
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
        }
    }
}
