/*
 * Per-dish marker print items for receipts and labels. Most print either an empty string or a
 * short bracketed marker chosen by one flag or code on the order dish or its Dish. A format can
 * therefore place several markers side by side, and only the applicable ones show text. The
 * cross-time item looks up records from one of two cross-dish services. The add-dish item asks
 * PrintBiz whether the dish's order log is the order's first.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品砍价标记
    /// </summary>
    public class DishCutPriceTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishCutPriceTag"; }
        }

        public DishCutPriceTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // PriceType is compared to bare codes: 4 here selects the cut-price marker, and
            // DishSpecialTagPrintItem uses 2 for the special-price marker. Other codes print
            // nothing.
            if (CurrentOrderDish.PriceType == 4)
            {
                Value = "(砍)";
            }
        }
    }

    /// <summary>
    /// 菜品赠送标记
    /// </summary>
    public class DishPresentTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishPresentTag"; }
        }

        public DishPresentTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // IsFreeDish is a code, not a flag: 1 prints the gift marker, while
            // DishTicketExchangeTagPrintItem prints the voucher marker for 3.
            if (CurrentOrderDish.IsFreeDish == 1)
            {
                Value = "(赠)";
            }
        }
    }

    /// <summary>
    /// 菜品点菜时间标记
    /// </summary>
    public class OrderDishCreatedOnPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "OrderDishCreatedOn"; }
        }

        public OrderDishCreatedOnPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // The order date is passed through unformatted; no text conversion happens in this
            // item.
            Value = CurrentOrderDish.OrderDate;
        }
    }

    /// <summary>
    /// 菜品过桥时间
    /// </summary>
    public class DishCrossTimePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishCrossTime"; }
        }

        public DishCrossTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // KdsCrossDishBiz.EnabledKds picks which service holds cross records. Only that one
            // service is queried, so records kept by the other are not seen.
            if (KdsCrossDishBiz.EnabledKds)
            {
                // Takes the CrossEndTime of the first record returned; any further records for the
                // same order dish are ignored.
                var kdsCrossOrderDishInfos = KdsCrossDishBiz.Instance.FindByOrderDishId(CurrentOrderDish.OrderDishId);
                if (kdsCrossOrderDishInfos != null && kdsCrossOrderDishInfos.Any())
                {
                    // FirstOrDefault on an empty non-null result returns null, so an empty
                    // result is skipped here.
                    Value = kdsCrossOrderDishInfos.FirstOrDefault().CrossEndTime;
                    return;
                }
                // With no record, Value is null rather than an empty string, unlike the marker
                // items around it.
                Value = null;
            }
            else
            {
                var crossOrderDishInfos = CrossDishBiz.Instance.FindByOrderDishId(CurrentOrderDish.OrderDishId);
                if (crossOrderDishInfos != null && crossOrderDishInfos.Any())
                {
                    Value = crossOrderDishInfos.FirstOrDefault().CrossEndTime;
                    return;
                }
                Value = null;
            }
        }
    }

    /// <summary>
    /// 菜品套餐标记
    /// </summary>
    public class DishPackageTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishPackageTag"; }
        }

        public DishPackageTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // Only the package's main dish gets the marker; its child dishes print nothing.
            if (CurrentOrderDish.IsPackageMain)
            {
                Value = "(套)";
            }
        }
    }

    /// <summary>
    /// 菜品多口味标记
    /// </summary>
    public class DishMultiTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishMultiTag"; }
        }

        public DishMultiTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // Only the main dish of a multi-dish group is marked.
            if (CurrentOrderDish.IsMultiDishMain)
            {
                Value = "(多)";
            }
        }
    }

    /// <summary>
    /// 菜品临时菜标记
    /// </summary>
    public class TemporaryTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "TemporaryTag"; }
        }

        public TemporaryTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // Without a Dish record the temporary flag cannot be read, so the item prints nothing.
            if (CurrentOrderDish.Dish == null)
            {
                Value = "";
                return;
            }
            Value = "";
            // IsTemporary is compared against LogicType.Yes; any other value prints nothing.
            if (CurrentOrderDish.Dish.IsTemporary == (int)DALLALIN.RMS.DTO.LogicType.Yes)
            {
                Value = "(临)";
            }
        }
    }

    /// <summary>
    /// 菜品特价菜标记
    /// </summary>
    public class DishSpecialTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishSpecialTag"; }
        }

        public DishSpecialTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            if (CurrentOrderDish.PriceType == 2)
            {
                Value = "(特)";
            }
        }
    }

    /// <summary>
    /// 菜品退菜标记
    /// </summary>
    public class DishReturnTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishReturnTag"; }
        }

        public DishReturnTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // IsReturn drives both this marker and DishReturnReasonPrintItem's reason text. A
            // returned dish with a blank reason shows the marker alone.
            if (CurrentOrderDish.IsReturn)
            {
                Value = "(退)";
            }
        }
    }

    /// <summary>
    /// 菜品外卖标记
    /// </summary>
    public class DishBuyOutTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishBuyOutTag"; }
        }

        public DishBuyOutTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // Only an IsTakeOut of exactly 1 prints the take-out marker.
            if (CurrentOrderDish.IsTakeOut == 1)
            {
                Value = "(外带)";
            }
        }
    }

    /// <summary>
    /// 菜品服务费标记
    /// </summary>
    public class DishIsServiceTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishIsServiceTag"; }
        }

        public DishIsServiceTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.Dish == null)
            {
                Value = "";
            }
            else
            {
                // Same test and marker as DishServiceCostTagPrintItem; a missing Dish record
                // prints nothing instead of failing.
                Value = CurrentOrderDish.Dish.IsServiceFee == 1 ? "(服)" : "";
            }
        }
    }

    /// <summary>
    /// 套餐子菜中其他菜
    /// </summary>
    public class PackageOtherChildDishPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "PackageOtherChildDish"; }
        }

        public PackageOtherChildDishPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // The value comes from the order dish, but it is printed only when the Dish record is
            // present.
            if (CurrentOrderDish.Dish == null)
            {
                Value = "";
            }
            else
            {
                Value = CurrentOrderDish.PackageOtherChildDish;
            }
        }
    }

    /// <summary>
    /// 菜品是否是劵
    /// </summary>
    public class DishIsTicketTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishIsTicketTag"; }
        }

        public DishIsTicketTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.Dish == null)
            {
                Value = "";
            }
            else
            {
                // IsTicketPay of 1 prints the voucher marker. DishTicketExchangeTagPrintItem
                // prints the same text based on IsFreeDish instead.
                Value = CurrentOrderDish.Dish.IsTicketPay == 1 ? "(券)" : "";
            }
        }
    }

    /// <summary>
    /// 菜品折扣标记
    /// </summary>
    public class DishDiscountTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishDiscountTag"; }
        }

        public DishDiscountTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // A Discount below 100 counts as discounted: 88 prints the marker, while 100 or more
            // prints nothing.
            if (CurrentOrderDish.Discount < 100)
            {
                Value = "(折)";
            }
        }
    }

    /// <summary>
    /// 菜品加菜标记
    /// </summary>
    public class DishIsAddTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishIsAddTag"; }
        }

        public DishIsAddTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // Passes the order id and order-log id to PrintBiz.IsFirstDoOrder. A true result
            // prints nothing, and anything else prints the add-dish marker. The check runs
            // separately for every dish row built.
            if (PrintBiz.Instance.IsFirstDoOrder(CurrentOrderDish.DiningOrderId, CurrentOrderDish.DiningOrderLogId))
            {
                Value = "";
            }
            else
            {
                Value = "(加)";
            }
        }
    }

    /// <summary>
    /// Produces exactly what DishIsServiceTagPrintItem does under a different ItemKey, so formats
    /// using either key print the service-fee marker.
    /// </summary>
    public class DishServiceCostTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishServiceCostTag"; }
        }

        public DishServiceCostTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.Dish == null)
            {
                Value = "";
            }
            else
            {
                Value = CurrentOrderDish.Dish.IsServiceFee == 1 ? "(服)" : "";
            }
        }
    }

    /// <summary>
    /// 菜品兑换券标记，标签识别，IsFreeDish = 3 判定
    /// </summary>
    public class DishTicketExchangeTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishTicketExchangeTag"; }
        }

        public DishTicketExchangeTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = "";
            // Only code 3 prints here; the gift code 1 handled by DishPresentTagPrintItem leaves
            // this item empty.
            if (CurrentOrderDish.IsFreeDish == 3)
            {
                Value = "(券)";
            }
        }
    }

}
