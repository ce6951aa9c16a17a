/*
 * Wraps a booking's dish lines and works out a portion count and a money total from them each time
 * they are read. Neither total is stored, so both follow the current DishList.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 预定订单详情
    /// </summary>
    public class ApiBookDetailViewModel
    {

        /// <summary>
        /// 实际总份量(重量菜默认单几就算几份)
        /// </summary>
        [DataMember]
        public decimal DishCount
        {
            // DishList must hold a List<ApiBookDetailModel>, because the as-cast gives null for
            // any other IList.
            get
            {
                // The count is an int, so a line with DishNum 2.5 adds only 2.
                int allCount = 0;
                (DishList as List<ApiBookDetailModel>).ForEach(obj => {
                    // Only top-level lines are counted. Lines that have a BelongOrderDishId add
                    // nothing.
                    if (string.IsNullOrWhiteSpace(obj.BelongOrderDishId))
                    {
                        decimal dishNum = obj.DishNum;
                        // Only the value 1 counts a weighed line as one portion; any other value
                        // goes to the else branch.
                        if (obj.IsConfirmWeight == 1)
                        {
                            allCount = allCount + 1;
                        }
                        else
                        {
                            // Example: a dish with DishNum 2 plus a weighed dish with DishNum 1.5
                            // gives 3.
                            allCount = allCount + (int)dishNum;
                        }
                    }
                });
                return allCount;
            }
        }

        /// <summary>
        /// 实际总金额
        /// </summary>
        [DataMember]
        public decimal Amount
        {
            get
            {
                decimal allMoney = 0;
                (DishList as List<ApiBookDetailModel>).ForEach(obj => {
                    // Top-level lines count only when they are not free.
                    if (string.IsNullOrWhiteSpace(obj.BelongOrderDishId)&&obj.IsFreeDish==0)
                    {
                        allMoney = allMoney + obj.Amount;
                    }
                    // Lines with a BelongOrderDishId are always added. A free one still adds zero,
                    // because its own Amount returns zero. Example: a top-level line of 30, a free
                    // top-level line and a child line of 5 give 35.
                    if (!string.IsNullOrWhiteSpace(obj.BelongOrderDishId))
                    {
                        allMoney = allMoney + obj.Amount;
                    }
                });
                return allMoney;
            }
        }

        /// <summary>
        /// 预定单菜品列表
        /// </summary>
        [DataMember]
        public IList<ApiBookDetailModel> DishList { get; set; }

    }
}
