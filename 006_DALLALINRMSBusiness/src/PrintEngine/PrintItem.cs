/*
 * Declares print items that differ only in the key they report. Nearly all of them derive from
 * BasePrintItem, add an empty constructor and a constant ItemKey, and leave Value to the base
 * class. The last three derive from BaseLoopPrintItem instead. They receive a per-row object, and
 * their constructors fill Value once from CurrentOrderDish, which they rely on the base
 * constructor to set from that object.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Business.PrintEngine
{

    /// <summary>
    /// Only the key is defined here; nothing in this class touches Value.
    /// </summary>
    public class TableBarcodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TableBarcode"; }
        }
        public TableBarcodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// Same shape as TableBarcodePrintItem, differing only in its key.
    /// </summary>
    public class TranFlowNoBarcodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TranFlowNoBarcode"; }
        }
        public TranFlowNoBarcodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item whose empty constructor body leaves Value as the base constructor sets it.
    /// </summary>
    public class ProductBarcodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ProductBarcode"; }
        }
        public ProductBarcodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; OperatorNamePrintItem below is a separate class with its own key.
    /// </summary>
    public class OperatorPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "Operator"; }
        }
        public OperatorPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, distinct from OperatorPrintItem only by its key.
    /// </summary>
    public class OperatorNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OperatorName"; }
        }
        public OperatorNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; no value is computed here.
    /// </summary>
    public class OrderDisherPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OrderDisher"; }
        }
        public OrderDisherPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }


    /// <summary>
    /// A key-only item that shares no code with OrderDisherPrintItem beyond the common base.
    /// </summary>
    public class OrderDisherNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OrderDisherName"; }
        }
        public OrderDisherNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; every behaviour other than the key comes from BasePrintItem.
    /// </summary>
    public class OperatorPersonNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OperatorPersonNo"; }
        }
        public OperatorPersonNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class OperatorPersonNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OperatorPersonName"; }
        }
        public OperatorPersonNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value is left to the base class.
    /// </summary>
    public class WaiterNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "WaiterNo"; }
        }
        public WaiterNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, separate from WaiterNoPrintItem.
    /// </summary>
    public class WaiterNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "WaiterName"; }
        }
        public WaiterNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }


    /// <summary>
    /// A key-only item; ItemKey is the only member it overrides.
    /// </summary>
    public class CashierNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "CashierNo"; }
        }
        public CashierNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, separate from CashierNoPrintItem.
    /// </summary>
    public class CashierNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "CashierName"; }
        }
        public CashierNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with no value logic of its own.
    /// </summary>
    public class SendManNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SendManNo"; }
        }
        public SendManNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, separate from SendManNoPrintItem.
    /// </summary>
    public class SendManNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SendManName"; }
        }
        public SendManNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; this class does no time formatting and only defines the key.
    /// </summary>
    public class OpenTableTimePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OpenTableTime"; }
        }
        public OpenTableTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; its Value comes from the base class.
    /// </summary>
    public class TableNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TableName"; }
        }
        public TableNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class TimeChargeOfferNameForHeadPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TimeChargeOfferNameForHead"; }
        }
        public TimeChargeOfferNameForHeadPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; it overrides nothing beyond the key.
    /// </summary>
    public class TableCardNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TableCardNo"; }
        }
        public TableCardNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; no text processing happens in this class.
    /// </summary>
    public class DiningRemarkPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DiningRemark"; }
        }
        public DiningRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value is left to BasePrintItem.
    /// </summary>
    public class TimeSpanNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TimeSpanName"; }
        }
        public TimeSpanNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with no value logic.
    /// </summary>
    public class OpenTableNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OpenTableNo"; }
        }
        public OpenTableNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; no numeric handling is done here.
    /// </summary>
    public class PersonNumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "PersonNum"; }
        }
        public PersonNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value is left to the base class.
    /// </summary>
    public class SerialNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SerialNo"; }
        }
        public SerialNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class SnackBillTypePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SnackBillType"; }
        }
        public SnackBillTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; it overrides nothing beyond the key.
    /// </summary>
    public class SnackTranFlowNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SnackTranFlowNo"; }
        }
        public SnackTranFlowNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, unrelated in code to the loop-based DishCodePrintItem below.
    /// </summary>
    public class DishSerialNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DishSerialNo"; }
        }
        public DishSerialNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    #region 快划菜优化

    /// <summary>
    /// 快划菜条码    
    /// 快划菜需求:给各品牌的“系统”、“外卖单”打印模板添加快划菜条码、快划菜徼信二维码打印项  
    /// </summary>
    public class CrossDishBarCodePrintItem : BasePrintItem
    {
        /// <summary>
        /// A key-only item; the constructor below adds nothing to the base constructor.
        /// </summary>
        public override string ItemKey
        {
            get { return "CrossDishBarCode"; }
        }
        public CrossDishBarCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// 快划菜微信二维码
    /// </summary>
    public class CrossDishQRCodePrintItem : BasePrintItem
    {
        /// <summary>
        /// A key-only item; unlike the QR items in AutoQRCodePrintItem.cs, it does no URL
        /// normalisation.
        /// </summary>
        public override string ItemKey
        {
            get { return "CrossDishQRCode"; }
        }
        public CrossDishQRCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    
    /// <summary>
    /// A key-only item; Value is left to the base class.
    /// </summary>
    public class CrossDishSerialPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "CrossDishSerial"; }
        }
        public CrossDishSerialPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; this class does no time formatting.
    /// </summary>
    public class CrossTimePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "CrossTime"; }
        }
        public CrossTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; no counting is done in this class.
    /// </summary>
    public class CrossTotalDishCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "CrossTotalDishCount"; }
        }
        public CrossTotalDishCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    #endregion
    /// <summary>
    /// A key-only item with no value logic of its own.
    /// </summary>
    public class ElapsedTimePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ElapsedTime"; }
        }
        public ElapsedTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
    /// <summary>
    /// A key-only item; no counting is done in this class.
    /// </summary>
    public class DishTotalCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DishTotalCount"; }
        }
        public DishTotalCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class OrderIsAddDishPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "OrderIsAddDish"; }
        }
        public OrderIsAddDishPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value is left to BasePrintItem.
    /// </summary>
    public class TicketExchangeNumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TicketExchangeNum"; }
        }
        public TicketExchangeNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, separate from TakeoutLongNoPrintItem.
    /// </summary>
    public class TakeoutNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TakeoutNo"; }
        }
        public TakeoutNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, separate from TakeoutNoPrintItem.
    /// </summary>
    public class TakeoutLongNoPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TakeoutLongNo"; }
        }
        public TakeoutLongNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; it overrides nothing beyond the key.
    /// </summary>
    public class TakeoutBarCodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TakeoutBarCode"; }
        }
        public TakeoutBarCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class MeiTuanBarCodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "MeiTuanBarCode"; }
        }
        public MeiTuanBarCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with an empty constructor body.
    /// </summary>
    public class ElemeBarCodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ElemeBarCode"; }
        }
        public ElemeBarCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; this class does no date formatting.
    /// </summary>
    public class TakeoutCreatedOnPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TakeoutCreatedOn"; }
        }
        public TakeoutCreatedOnPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value is left to the base class.
    /// </summary>
    public class TakeoutSourcePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "TakeoutSource"; }
        }
        public TakeoutSourcePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item with no value logic of its own.
    /// </summary>
    public class ExpectedArrivalPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ExpectedArrival"; }
        }
        public ExpectedArrivalPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item; Value comes from BasePrintItem.
    /// </summary>
    public class AreaNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "AreaName"; }
        }
        public AreaNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A key-only item, the last of the non-loop items in this file.
    /// </summary>
    public class SelfTakenMethodPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SelfTakenMethod"; }
        }
        public SelfTakenMethodPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }

    /// <summary>
    /// A loop item whose order number is copied from the row's OrderDish once, in the constructor,
    /// so later changes to the dish are not reflected. The passed object has to leave
    /// CurrentOrderDish non-null.
    /// </summary>
    public class OrderNumPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "OrderNum"; }
        }
        public OrderNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, Object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = CurrentOrderDish.OrderNum;
        }

    }

    public class DishCodePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishCode"; }
        }
        public DishCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, Object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // A row with no Dish prints an empty code rather than failing; otherwise the dish's
            // serial is used.
            Value = CurrentOrderDish.Dish == null ? "" : CurrentOrderDish.Dish.DishSerial;
        }
    }

    public class DishNamePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishName"; }
        }
        public DishNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, Object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {

            // Package and multi-dish children get " *" in front of the name, so "Rice" becomes "
            // *Rice"; other rows print the bare name.
            var childTag = CurrentOrderDish.IsPackageChild || CurrentOrderDish.IsMultiDishChild ? " *" : "";
            Value = childTag + CurrentOrderDish.DishName;
        }
    }
}
