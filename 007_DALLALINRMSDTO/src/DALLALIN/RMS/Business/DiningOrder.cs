/*
 * Holds one dining order together with its table, timers and dish lines, and derives totals from
 * those dishes. All dish lines live in one private list. AllDishes exposes that list itself, while
 * Dishes sees only a filtered copy holding the lines whose StatusCode is OrderDishStatusCode.已下单.
 * Every total here is built on Dishes, so AddDishes and RemoveNotDoneDish, which change the
 * underlying list, change the totals read afterwards.
 */
using DALLALIN.RMS.DTO.DataModel;
using DataModel = DALLALIN.RMS.DTO.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 订单业务模型
    /// </summary>
    [Serializable]
    public class DiningOrder
    {
        /// <summary>
        /// 订单信息
        /// </summary>
        public DataModel.DiningOrderInfo Order { get; set; }

        /// <summary>
        /// 桌子信息
        /// </summary>
        public DTO.DiningTableViewModel Table { get; set; }

        /// <summary>
        /// 订单菜品信息
        /// </summary>
        private List<DTO.OrderDishViewModel> _dishes = new List<DTO.OrderDishViewModel>();

        /// <summary>
        /// 订单计时器信息
        /// </summary>
        public List<DataModel.DiningOrderTimerInfo> OrderTimers { get; set; } = new List<DataModel.DiningOrderTimerInfo>();

        public string TimeChargeOfferId { get; set; }

        /// <summary>
        /// 所有不存在套餐下的菜品（套餐明细除外）
        /// </summary>
        public List<DTO.OrderDishViewModel> NotExistsPackageSubDishes
        {
            get
            {
                // Builds on Dishes, so lines in other statuses are already gone before package
                // children are dropped. The result is a new list.
                return Dishes.FindAll(o => !o.IsPackageDishChild);
            }
        }

        /// <summary>
        /// 所有不存在套餐下的菜品优惠总和
        /// </summary>
        public decimal OtherDishPreferentialAmount
        {
            get
            {
                // Example: two ordered, non-child dishes with OtherPreferentialAmount 3 and 5 give
                // 8. An order with no such dishes gives 0.
                return NotExistsPackageSubDishes.Sum(o => o.OtherPreferentialAmount);
            }
        }

        /// <summary>
        /// 追加菜品
        /// </summary>
        /// <param name="dishes"></param>
        public void AddDishes(List<DTO.OrderDishViewModel> dishes)
        {
            // Appends each line whatever its status, without checking for duplicates. Lines that
            // are not in the ordered status are visible only through AllDishes.
            this._dishes.AddRange(dishes);
        }

        /// <summary>
        /// 获取订单中所有菜品（已下单的）
        /// </summary>
        public List<DTO.OrderDishViewModel> Dishes
        {
            get
            {
                // Covers the case where Dishes or AllDishes was set to null by returning a fresh
                // empty list instead.
                if (_dishes == null)
                {
                    return new List<DTO.OrderDishViewModel>();
                }
                // FindAll copies the matching lines into a new list, so adding to or removing from
                // this result leaves the order unchanged.
                return _dishes.FindAll(o => o.StatusCode == (int)DALLALIN.RMS.DTO.DataModel.OrderDataModel.OrderDishStatusCode.已下单);
            }
            set { _dishes = value; }
        }

        /// <summary>
        /// 获取订单中所有菜品（所有状态的）
        /// </summary>
        public List<DTO.OrderDishViewModel> AllDishes
        {
            get
            {
                // Returns the underlying list itself, not a copy, so edits made through it change
                // Dishes and every total.
                return _dishes;
            }
            set { _dishes = value; }
        }

        public decimal ServiceFee { get; set; }
        /// <summary>
        /// 收银切换台桌的时候用来记录上一台桌的服务费
        /// </summary>
        public decimal LastServiceFee { get; set; }
        /// <summary>
        /// 最低消费
        /// </summary>
        public decimal MinimumCharge { get; set; }

        /// <summary>
        /// 最低消费抵扣金额（如果是包厢，最低消费规则选择包厢最低消费，并填充的金额，
        /// 在结账计算的时候，如果抵扣部分大于填充金额，那么抵扣后最低消费部分则为0即不填充；否则需要按差价进行填充）
        /// </summary>
        public decimal MinimumChargeOffsetAmount { get; set; }

        /// <summary>
        /// 补低消费
        /// </summary>
        public decimal MinimumChargeOfFill { get; set; }

        /// <summary>
        /// 收银切换台桌的时候用来记录上一台桌的低消费
        /// </summary>
        public decimal LastMinimumChargeOfFill { get; set; }

        /// <summary>
        /// 总消费金额,用于点一次单计算点单人员的使用百分比
        /// </summary>
        public decimal TotalConsumptionAmount
        {
            get
            {
                  // Requires Order to be set. Example: ordered non-child dishes with
                  // DishOrgSaleAmount 30 and 20, plus SourceFillMinimumCharge 10 and
                  // SourceServiceFee 5, give 65. ServiceFee and MinimumChargeOfFill on this object
                  // are not part of the sum.
                  return this.Dishes.FindAll(o => !o.IsPackageDishChild).Sum(o => o.DishOrgSaleAmount) + this.Order.SourceFillMinimumCharge + this.Order.SourceServiceFee;
            }
        }

        public decimal DiscountAmount
        {
            get
            {
                // Sums DiscountAmount over the same lines as NotExistsPackageSubDishes: ordered
                // lines that are not package children.
                return this.Dishes.FindAll(o => o.StatusCode == (int)DALLALIN.RMS.DTO.DataModel.OrderDataModel.OrderDishStatusCode.已下单 && !o.IsPackageDishChild)
                    .Sum(o => o.DiscountAmount);
            }
        }

        /// <summary>
        /// 定金金额，新增MergeBookOrderAmount会导致定金优先的话，ActualAmount的计算需要定金金额
        /// </summary>
        public decimal BookAmount { get; set; }

        /// <summary>
        /// 预定订单Id，新增MergeBookOrderAmount会导致定金优先的话，后台无法从数据库获取预定单id，所以前台需要传递
        /// </summary>
        public int BookOrderId { get; set; }
        /// <summary>
        /// 菜品份数
        /// </summary>
        public decimal DishCount
        {
            get
            {
                if (this.Dishes == null)
                {
                    return 0.00M;
                }
                // Main package lines count as zero, while their child lines are counted. Example:
                // a package whose two children each have DishNum 1, plus a separate dish with
                // DishNum 3, gives 5.
                return this.Dishes.Sum(o => o.IsMainPackage ? decimal.Zero : o.DishNum);
            }
        }
        /// <summary>
        /// 移除未叫起的菜品
        /// </summary>
        public void RemoveNotDoneDish()
        {
            // Works on the underlying list of all statuses and drops every line whose IsDoneOrder
            // is false.
            this._dishes.RemoveAll(o => !o.IsDoneOrder);
        }
    }
}
