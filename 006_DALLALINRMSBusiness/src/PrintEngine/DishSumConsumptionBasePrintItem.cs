/*
 * Sums CalSumBaseMoney over every dish in every list of DicOrderDish, instead of looking up the
 * key.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 基础消费合计
    /// </summary>
    public class DishSumConsumptionBasePrintItem : BasePrintItem
    {

        public override string ItemKey => "DishSumConsumptionBase";

        public DishSumConsumptionBasePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {

        }

        protected override object GetOriginalValue()
        {
            var list = this.PrintPage.DataSource.DicOrderDish;
            // A missing dictionary yields 0. For example, lists of dishes worth 10 and of 5 and 3
            // give 18.
            if (list == null)
            {
                return 0;
            }

            return list.Values.Sum(listOrder => listOrder.Sum(o => o.CalSumBaseMoney()));
        }
    }
}
