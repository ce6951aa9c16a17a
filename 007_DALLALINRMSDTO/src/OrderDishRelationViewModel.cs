/*
 * Groups a flat list of ordered dishes into display units: each top-level dish alone, or a package
 * main or multi-unit main with the child dishes found for it. ConvertToOrderDishRelation walks the
 * list once and CreateOrderDishRelations builds each group, adding the IDs of taken children to a
 * shared list so they do not start groups of their own. Dishes are copied through
 * ObjectCopyUtil.DeepClone rather than referenced.
 */
using DALLALIN.RMS.DTO.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品主副以及多单位之间的关系
    /// </summary>
    [Serializable]
    public class OrderDishRelationViewModel
    {
        /// <summary>
        /// 菜品
        /// </summary>
        public OrderDishViewModel Dish { get; set; }
        /// <summary>
        /// 子菜品
        /// </summary>
        public List<OrderDishViewModel> SubDishes { get; set; }
        /// <summary>
        /// 相关菜品,比如多单位菜品间的关系
        /// </summary>
        public OrderDishRelationViewModel RelationDish { get; set; }
        /// <summary>
        /// 根据菜品列表生成套餐与子菜品的组合,多单位菜品会看做不同菜品展示
        /// </summary>
        /// <param name="dishes">菜品列表</param>
        /// <returns></returns>
        public static List<OrderDishRelationViewModel> ConvertToOrderDishRelation(List<OrderDishViewModel> dishes)
        {
            // Null input gives null, while an empty list gives an empty list.
            if (dishes == null)
            {
                return null;
            }
            List<OrderDishRelationViewModel> relationViews = new List<OrderDishRelationViewModel>();
            List<long> ids = new List<long>();
            foreach (OrderDishViewModel info in dishes)
            {
                // Dishes with a positive BelongOrderDishId never start a group, and ids stops a
                // dish already taken as a child of an earlier main from doing so; this relies on
                // the main coming before such a child in the list.
                if (!ids.Contains(info.OrderDishId) && info.BelongOrderDishId <= 0)
                {
                    OrderDishRelationViewModel relation = CreateOrderDishRelations(dishes, ids, info);
                    if (relation.Dish != null)
                    {
                        relationViews.Add(relation);
                    }
                }
            }
            return relationViews;
        }

        private static OrderDishRelationViewModel CreateOrderDishRelations(List<OrderDishViewModel> dishes, List<long> listIds, OrderDishViewModel info)
        {
            OrderDishRelationViewModel relation = new OrderDishRelationViewModel();
            // IsMainPackage takes precedence when both flags are set, choosing package children
            // over multi-unit children.
            if (info.IsMainPackage || info.IsMultiMain)
            {
                relation.Dish = BusinessLogicCommon.ObjectCopyUtil.DeepClone<OrderDishViewModel>(info);
                relation.SubDishes = new List<OrderDishViewModel>();
                List<OrderDishViewModel> subDishList = new List<OrderDishViewModel>();
                if (info.IsMainPackage)
                {
                    subDishList = dishes.GetPackageChildDishes(info.OrderDishId);
                }
                else
                {
                    subDishList = dishes.GetMultiDishChildDishes(info.OrderDishId);
                }
                relation.SubDishes = BusinessLogicCommon.ObjectCopyUtil.DeepClone<List<OrderDishViewModel>>(subDishList);
                // Child IDs go into the caller's list, so later iterations of the loop skip these
                // dishes.
                subDishList.ForEach(o => listIds.Add(o.OrderDishId));
                return relation;
            }
            // Plain dishes get an empty, non-null SubDishes list, so callers can iterate it
            // without a null check; RelationDish is left unset here.
            relation.Dish = BusinessLogicCommon.ObjectCopyUtil.DeepClone<OrderDishViewModel>(info);
            relation.SubDishes = new List<OrderDishViewModel>();
            return relation;
        }
    }
}
