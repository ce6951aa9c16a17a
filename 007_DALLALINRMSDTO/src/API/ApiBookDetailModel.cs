using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 预定订单详情
    /// </summary>
    public class ApiBookDetailModel :ApiViewModel
    {
        /// <summary>
        /// Ids are strings in this model.
        /// </summary>
        public string DishId { get; set; }

        public string DishTypeId { get; set; }
        /// <summary>
        /// 菜式名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 菜式编码
        /// </summary>
        public string DishSerial { get; set; }
        /// <summary>
        /// 菜式折扣
        /// </summary>
        public int Discount { get; set; }
        /// <summary>
        /// 订单菜式ID
        /// </summary>
        public string OrderDishId { get; set; }

        // 订单菜式信息
        /// <summary>
        /// 关联订单菜式ID
        /// </summary>
        public string BelongOrderDishId { get; set; }
        /// <summary>
        /// 是否套餐菜 0 否  1 是
        /// </summary>
        public int IsPackage { get; set; }
        /// <summary>
        /// 份量
        /// </summary>
        public decimal DishNum { get; set; }
        /// <summary>
        /// 菜类型
        /// </summary>
        public string DishPortions { get; set; }
        /// <summary>
        /// 菜类型Id
        /// </summary>
        public string DishPortionsId { get; set; }

        /// <summary>
        /// The cooking options chosen for this line.
        /// </summary>
        public List<ApiDishCookingViewModel> DishCookingList {get;set; }
        /// <summary>
        /// 菜做法金额
        /// </summary>
        public decimal CookingPrice { get; set; }
        /// <summary>
        /// 菜式单价
        /// </summary>
        public decimal DishPrice { get; set; }
        /// <summary>
        /// 是否招待菜
        /// </summary>
        public int IsFreeDish { get; set; }

        /// <summary>
        /// 菜式金额
        /// </summary>
        public decimal Amount
        {
            // A free dish is always zero. Otherwise the dish price is scaled by Discount, where
            // 100 means full price.
            get
            {
                if ( IsFreeDish != 0)
                {
                    return decimal.Zero;
                }
                // For a counted dish the cooking charge is added for each portion: 2 × 30 × 0.9 +
                // 2 × 5 = 64.
                if (IsConfirmWeight == 0)
                {
                    return DishNum * DishPrice * ((decimal)Discount / 100m) + (DishNum * CookingPrice);
                }
                else
                {
                    return DishNum * DishPrice * ((decimal)Discount / 100m) + CookingPrice;
                }
            }
        }
        /// <summary>
        /// 是否确认重量
        /// </summary>
        public int IsConfirmWeight { get; set; }

        /// <summary>
        /// 最终价格
        /// </summary>
        public decimal LastPrice { get; set; }
        /// <summary>
        /// Links to the offer or promotion that priced this line.
        /// </summary>
        public string SpecialOfferId { get; set; }

        public string PromotionOfferId { get; set; }

        public string PromotionOrderDishId { get; set; }

        public int IsSalesPromotion { get; set; }
        /// <summary>
        ///  是否特价菜
        /// </summary>
        public int IsSpecialPrice { get; set; }
        /// <summary>
        /// 是否替换菜 
        /// </summary>
        public int IsReplaceDish { get; set; }
    }
}
