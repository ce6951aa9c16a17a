/*
 * Prints a production timestamp for the dish, taken from the RMSDateTime clock when the item is
 * constructed rather than from any order time.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishProductionDatePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishProductionDate"; }
        }

        /// <summary>
        /// 菜品生产日期
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public DishProductionDatePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // HH gives a 24-hour clock, so two in the afternoon prints 14 in the hour position.
            Value = RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
