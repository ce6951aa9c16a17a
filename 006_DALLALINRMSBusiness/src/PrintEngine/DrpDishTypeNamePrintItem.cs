/*
 * Defines the dish-level print items of a restaurant report: per-category sales figures, per-line
 * returned-dish and complimentary-dish details, and overall totals for returned and complimentary
 * dishes. Row items pass their object argument to one of three loop base classes. Once the base
 * constructor has run, each copies a single field from CurrentDrpDishTypeSale,
 * CurrentDrpDishReturnLine or CurrentDrpDishPresentLine into Value. Several row items instead set
 * Value to string.Empty without reading their row, so their Value starts empty whatever row is
 * given. The sum items take only the format detail and assign no Value in their own code.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_菜品类别名称
    /// </summary>
    public class DrpDishTypeNamePrintItem : BaseLoopDrpDishTypePrintItem
    {
        /// <summary>
        /// Constant key for the category name. The five category items share
        /// BaseLoopDrpDishTypePrintItem and differ only in their key and in the field they copy.
        /// </summary>
        public override string ItemKey { get { return "DrpDishTypeName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishTypeSale">餐厅_菜品类型销售统计</param>
        public DrpDishTypeNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale) : base(printFormatDetailInfo, drpDishTypeSale)
        {
            // Reads CurrentDrpDishTypeSale after the base constructor has received
            // drpDishTypeSale. If the current row is null, this access throws
            // NullReferenceException.
            Value = CurrentDrpDishTypeSale.DrpDishTypeName;
        }
    }

    /// <summary>
    /// 餐厅_菜品类别数量
    /// </summary>
    public class DrpDishTypeCountPrintItem : BaseLoopDrpDishTypePrintItem
    {
        public override string ItemKey { get { return "DrpDishTypeCount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishTypeSale">餐厅_菜品类型销售统计</param>
        public DrpDishTypeCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale) : base(printFormatDetailInfo, drpDishTypeSale)
        {
            // Copies the count exactly as the row holds it. No conversion happens here, so its
            // type and format follow the DrpDishTypeCount property.
            Value = CurrentDrpDishTypeSale.DrpDishTypeCount;
        }
    }

    /// <summary>
    /// 餐厅_菜品类别销售金额
    /// </summary>
    public class DrpDishTypeSaleAmountPrintItem : BaseLoopDrpDishTypePrintItem
    {
        public override string ItemKey { get { return "DrpDishTypeSaleAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishTypeSale">餐厅_菜品类型销售统计</param>
        public DrpDishTypeSaleAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale) : base(printFormatDetailInfo, drpDishTypeSale)
        {
            // Sale amount, fact amount and actual-income amount are three separate row fields.
            // Each item copies exactly one of them, and nothing in these classes relates the three
            // to each other.
            Value = CurrentDrpDishTypeSale.DrpDishTypeSaleAmount;
        }
    }

    /// <summary>
    /// 餐厅_菜品类别实收金额
    /// </summary>
    public class DrpDishTypeFactAmountPrintItem : BaseLoopDrpDishTypePrintItem
    {
        public override string ItemKey { get { return "DrpDishTypeFactAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishTypeSale">餐厅_菜品类型销售统计</param>
        public DrpDishTypeFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale) : base(printFormatDetailInfo, drpDishTypeSale)
        {
            // Copied as is from DrpDishTypeFactAmount; this class does not derive it from the sale
            // amount.
            Value = CurrentDrpDishTypeSale.DrpDishTypeFactAmount;
        }
    }

    /// <summary>
    /// 餐厅_菜品类别实际收入金额
    /// </summary>
    public class DrpDishTypeActualIncomeAmountPrintItem : BaseLoopDrpDishTypePrintItem
    {
        /// <summary>
        /// Last of the category keys. Adding another category field would follow the same shape: a
        /// new key plus one assignment from CurrentDrpDishTypeSale.
        /// </summary>
        public override string ItemKey { get { return "DrpDishTypeActualIncomeAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishTypeSale">餐厅_菜品类型销售统计</param>
        public DrpDishTypeActualIncomeAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale) : base(printFormatDetailInfo, drpDishTypeSale)
        {
            // Copies the actual-income figure unchanged from the current category row, once, at
            // construction.
            Value = CurrentDrpDishTypeSale.DrpDishTypeActualIncomeAmount;
        }
    }

    /// <summary>
    /// 餐厅_退菜合计数量
    /// </summary>
    public class DrpReturnDishSumNumPrintItem : BasePrintItem
    {
        /// <summary>
        /// The return totals derive directly from BasePrintItem and take no row object, unlike the
        /// per-line return items further on.
        /// </summary>
        public override string ItemKey { get { return "DrpReturnDishSumNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpReturnDishSumNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_退菜合计金额
    /// </summary>
    public class DrpReturnDishSumAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Like the sum-count item, this class assigns no Value of its own.
        /// </summary>
        public override string ItemKey { get { return "DrpReturnDishSumAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpReturnDishSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// DrpReturnDishName
    /// </summary>
    public class DrpReturnDishNamePrintItem : BaseLoopDrpDishReturnPrintItem
    {
        /// <summary>
        /// Per-line returned-dish items use BaseLoopDrpDishReturnPrintItem. Of these, only the
        /// name, number and amount items read from the row.
        /// </summary>
        public override string ItemKey { get { return "DrpReturnDishName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishReturnLine">餐厅退菜信息</param>
        public DrpReturnDishNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine) : base(printFormatDetailInfo, drpDishReturnLine)
        {
            // Copies the name from CurrentDrpDishReturnLine. That property is available because
            // the base constructor has already run with drpDishReturnLine.
            Value = CurrentDrpDishReturnLine.DrpReturnDishName;
        }

    }

    /// <summary>
    /// DrpReturnDishNum
    /// </summary>
    public class DrpReturnDishNumPrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishNum"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishReturnLine">餐厅退菜信息</param>
        public DrpReturnDishNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine) : base(printFormatDetailInfo, drpDishReturnLine)
        {
            // Copies the number of returned units as stored on the row, once, at construction.
            Value = CurrentDrpDishReturnLine.DrpReturnDishNum;
        }
    }

    /// <summary>
    /// DrpReturnDishAmount
    /// </summary>
    public class DrpReturnDishAmountPrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishReturnLine">餐厅退菜信息</param>
        public DrpReturnDishAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine) : base(printFormatDetailInfo, drpDishReturnLine)
        {
            // Copies the returned amount unchanged, with no rounding or formatting in this class.
            Value = CurrentDrpDishReturnLine.DrpReturnDishAmount;
        }
    }

    /// <summary>
    /// DrpReturnDishCreatedBy
    /// </summary>
    public class DrpReturnDishCreatedByPrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishCreatedBy"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishReturnLine">餐厅退菜信息</param>
        public DrpReturnDishCreatedByPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine) : base(printFormatDetailInfo, drpDishReturnLine)
        {
            // Sets Value to an empty string without reading the row, so this key starts empty for
            // every returned line.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// DrpReturnDishCreatedName
    /// </summary>
    public class DrpReturnDishCreatedNamePrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishCreatedName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishReturnLine">餐厅退菜信息</param>
        public DrpReturnDishCreatedNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine) : base(printFormatDetailInfo, drpDishReturnLine)
        {
            // Like the created-by item, this starts empty regardless of which row is passed.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// DrpReturnDishCreatedOn
    /// </summary>
    public class DrpReturnDishCreatedOnPrintItem : BaseLoopDrpDishReturnPrintItem
    {
        /// <summary>
        /// The constructor names its argument orderDish, but it passes that argument to the same
        /// return-line base as the other return items.
        /// </summary>
        public override string ItemKey { get { return "DrpReturnDishCreatedOn"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="orderDish">订单明细信息</param>
        public DrpReturnDishCreatedOnPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish) : base(printFormatDetailInfo, orderDish)
        {
            // Empty string; the row object is not read.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// DrpReturnDishReason
    /// </summary>
    public class DrpReturnDishReasonPrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishReason"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="orderDish">订单明细信息</param>
        public DrpReturnDishReasonPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish) : base(printFormatDetailInfo, orderDish)
        {
            // Empty string, the same for every return line passed in.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// DrpReturnDishTableName
    /// </summary>
    public class DrpReturnDishTableNamePrintItem : BaseLoopDrpDishReturnPrintItem
    {
        public override string ItemKey { get { return "DrpReturnDishTableName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="orderDish">订单明细信息</param>
        public DrpReturnDishTableNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish) : base(printFormatDetailInfo, orderDish)
        {
            // Empty string; the table name is not taken from the row here.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// 餐厅_赠菜合计数量
    /// </summary>
    public class DrpPresentDishSumNumPrintItem : BasePrintItem
    {
        /// <summary>
        /// Complimentary-dish totals, like the return totals, take only the format detail and set
        /// no Value.
        /// </summary>
        public override string ItemKey { get { return "DrpPresentDishSumNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPresentDishSumNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_赠菜合计金额
    /// </summary>
    public class DrpPresentDishSumAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Assigns no Value in this class; the figure for this key comes from outside it.
        /// </summary>
        public override string ItemKey { get { return "DrpPresentDishSumAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPresentDishSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_赠送菜品名称
    /// </summary>
    public class DrpPresentDishNamePrintItem : BaseLoopDrpDishPresenPrintItem
    {
        /// <summary>
        /// Per-line complimentary-dish items share BaseLoopDrpDishPresenPrintItem and read through
        /// CurrentDrpDishPresentLine.
        /// </summary>
        public override string ItemKey { get { return "DrpPresentDishName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Runs after the base constructor has taken drpDishPresentLine. If the current line is
            // null, this access throws NullReferenceException.
            Value = CurrentDrpDishPresentLine.DrpPresentDishName;
        }
    }

    /// <summary>
    /// 餐厅_赠送菜品数量
    /// </summary>
    public class DrpPresentDishNumPrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishNum"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Copies the quantity from the current complimentary line unchanged.
            Value = CurrentDrpDishPresentLine.DrpPresentDishNum;
        }
    }

    /// <summary>
    /// 餐厅_赠送菜品金额
    /// </summary>
    public class DrpPresentDishAmountPrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Copies the amount from the current complimentary line as provided, without any
            // calculation here.
            Value = CurrentDrpDishPresentLine.DrpPresentDishAmount;
        }
    }

    /// <summary>
    /// 餐厅_赠菜_赠送人
    /// </summary>
    public class DrpPresentDishCreatedByPrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishCreatedBy"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishCreatedByPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // The giver, giver name, time, reason and table items all fix Value to string.Empty
            // and ignore their line object.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// 餐厅_赠菜_赠送人_名字
    /// </summary>
    public class DrpPresentDishCreatedNamePrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishCreatedName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishCreatedNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Empty string, whatever line is passed in.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// 餐厅_赠菜_赠送时间
    /// </summary>
    public class DrpPresentDishCreatedOnPrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishCreatedOn"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishCreatedOnPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Empty string; no time is read from the row.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// 餐厅_赠菜_赠菜原因
    /// </summary>
    public class DrpPresentDishReasonPrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishReason"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishReasonPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Empty string; no reason is read from the row.
            Value = string.Empty;
        }
    }

    /// <summary>
    /// 餐厅_赠菜_桌台名称
    /// </summary>
    public class DrpPresentDishTableNamePrintItem : BaseLoopDrpDishPresenPrintItem
    {
        public override string ItemKey { get { return "DrpPresentDishTableName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="drpDishPresentLine">餐厅赠菜信息</param>
        public DrpPresentDishTableNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine) : base(printFormatDetailInfo, drpDishPresentLine)
        {
            // Empty string; no table is read from the row.
            Value = string.Empty;
        }
    }
}
