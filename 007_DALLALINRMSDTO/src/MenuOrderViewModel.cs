/*
 * Holds an online order being assembled on the menu screen together with its dish lines, and
 * totals them. DishAmount and DishNum are recomputed from OrderDishList on every read and skip
 * lines flagged deleted, disabled or sold out.
 */
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    public class MenuOrderViewModel
    {
        public MenuOrderViewModel()
        {
            OrderDishList = new List<MenuOrderDishViewModel>();
        }

        //微信订单

        public OnlineOrderVModel ImportOnlineOrder { get; set; }

        public OnlineOrderModel Order { get; set; }

        public List<MenuOrderDishViewModel> OrderDishList { get; set; }


        /// <summary>
        /// 菜品合计金额
        /// </summary>
        public decimal DishAmount
        {
            get
            {
                if (OrderDishList == null || OrderDishList.Count == 0)
                {
                    return decimal.Zero;
                }
                // Package child lines are left out of the amount so a package is counted once
                // through its own line; e.g. a package line at 50 with two children at 20 each
                // sums to 50.
                return OrderDishList.Sum(d => (d.IsDelete == false && d.IsDisable == false && !d.IsSaleOut && !d.OrderDish.IsPackageDishChild) ? d.OrderDish.DishSaleAmount : decimal.Zero);
            }
        }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum
        {
            get
            {
                if (OrderDishList == null || OrderDishList.Count == 0)
                {
                    return decimal.Zero;
                }
                // Here lines with DishProperty 2 are excluded instead of package children, so
                // count and amount can cover different lines.
                return OrderDishList.Sum(d => (d.IsDelete == false && d.IsDisable == false && !d.IsSaleOut && d.OrderDish.DishProperty != 2) ? d.OrderDish.DishNum : decimal.Zero);
            }
        }
    }

    public class MenuOrderDishViewModel
    {
        /// <summary>
        /// 点菜的条目
        /// </summary>
        public OrderDishViewModel OrderDish { get; private set; }

        /// <summary>
        /// 已删除
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// 已沽清
        /// </summary>
        public bool IsSaleOut { get; set; }

        /// <summary>
        /// 已停用
        /// </summary>
        public bool IsDisable { get; set; }

        /// <summary>
        /// Null is rejected because both sums read OrderDish on every line; the private setter
        /// keeps it fixed after construction.
        /// </summary>
        public MenuOrderDishViewModel(OrderDishViewModel orderDish)
        {
            if (orderDish == null)
            {
                throw new System.ArgumentNullException("orderDish");
            }
            this.OrderDish = orderDish;
        }

    }
}
