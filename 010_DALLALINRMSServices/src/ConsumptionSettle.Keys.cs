/*
 * Provides two small immutable generic types. fd holds an index and an amount that are set once in
 * the constructor. FBDishInfo is a dish-plus-unit key whose equality and hash code compare both
 * IDs, so it can serve as a dictionary or GroupBy key.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 付款方式及其合计金额（按付款方式分组的结果）
    /// </summary>
    public class fd<TIndex, TAmount>
    {
        public fd(TIndex index, TAmount amount)
        {
            Index = index;
            Amount = amount;
        }

        /// <summary>
        /// 付款方式ID
        /// </summary>
        public TIndex Index { get; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public TAmount Amount { get; }
    }

    /// <summary>
    /// 菜品与规格组成的分组键：菜品ID和规格ID都相同即为同一个键
    /// </summary>
    public class FBDishInfo<TDishId, TUnitId>
    {
        public FBDishInfo(TDishId dishId, TUnitId unitId)
        {
            DishId = dishId;
            UnitId = unitId;
        }

        public TDishId DishId { get; }

        public TUnitId UnitId { get; }

        public override bool Equals(object obj)
        {
            // The as cast gives null for any other type, including FBDishInfo with other type
            // arguments, so those never compare equal. Null IDs are handled by the default
            // comparers.
            var other = obj as FBDishInfo<TDishId, TUnitId>;
            return other != null
                && EqualityComparer<TDishId>.Default.Equals(DishId, other.DishId)
                && EqualityComparer<TUnitId>.Default.Equals(UnitId, other.UnitId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 before the XOR keeps swapped pairs such as (1,2) and (2,1)
                // apart. unchecked lets the product wrap on overflow even in a checked build.
                return (EqualityComparer<TDishId>.Default.GetHashCode(DishId) * 397)
                    ^ EqualityComparer<TUnitId>.Default.GetHashCode(UnitId);
            }
        }
    }
}
