/*
 * Keeps a running total of special-price dishes on one bill and refuses the dish that would take
 * it past the per-table limit. The constructor reads the on/off flag and the limit from the
 * order-dish settings once. A caller may seed the total through CurrentNums, then calls
 * AddSpecialDish for each dish. Each accepted special adds to the shared total.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using OrderDishPriceType = DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 每桌特价菜数量限制（点菜设置 IS_MAX_SPECIAL_NUM_PER_TABLE / MAX_SPECIAL_NUM_PER_TABLE）。
    /// 依次加入账单上的菜品，特价菜的有效数量（点菜数减退菜数）累计超过每桌上限时，拒绝加入的那一道。
    /// </summary>
    public class SpecialOrderDishConfig
    {
        private readonly bool _isRestrict;
        private readonly decimal _maxSpecialNum;
        private decimal _specialNum;

        public SpecialOrderDishConfig()
        {
            var config = new OrderDishConfigKeyValueCollect();
            // Only a setting that converts to 1 turns the limit on; with any other value, specials
            // are still counted but never refused.
            _isRestrict = TryConvertUtil.ToInt(config["IS_MAX_SPECIAL_NUM_PER_TABLE"]) == 1;
            _maxSpecialNum = TryConvertUtil.ToDecimal(config["MAX_SPECIAL_NUM_PER_TABLE"]);
        }

        /// <summary>
        /// 已计入的特价菜数量
        /// </summary>
        public decimal SpecialNum
        {
            get { return _specialNum; }
        }

        /// <summary>
        /// 当前已点的特价菜数量；调用方可先加上账单外已点的数量（如线上单已点的特价菜），再逐道加入菜品
        /// </summary>
        public decimal CurrentNums
        {
            get { return _specialNum; }
            set { _specialNum = value; }
        }

        /// <summary>
        /// 加入一道菜；不是特价菜时总是接受。特价菜超出每桌上限时返回 false，且不计入数量。
        /// </summary>
        public bool AddSpecialDish(OrderDishInfo dish)
        {
            if (dish == null || dish.PriceType != (int)OrderDishPriceType.Special)
            {
                return true;
            }
            decimal num = dish.DishNum - dish.DishReturnCount;
            if (num <= 0)
            {
                return true;
            }
            // Example: the limit is 5 and the total is 3, and a dish has 3 ordered and 1 returned,
            // so num is 2. Then 3+2=5 is not above 5, so the dish is accepted. A later special of
            // 1 would make 6 and is refused, and the total is left unchanged.
            if (_isRestrict && _specialNum + num > _maxSpecialNum)
            {
                return false;
            }
            _specialNum += num;
            return true;
        }
    }
}
