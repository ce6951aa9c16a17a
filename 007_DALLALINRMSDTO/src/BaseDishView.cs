/*
 * Bundles a dish with its category, parent category, image, portions and portion mappings, and
 * derives the default portion from them. DefaultDishExtended picks the mapping flagged as default,
 * and DefaultPortion resolves it to the portion with the same id. The virtual Current members
 * return those defaults so that derived views can substitute another portion. DishView adds
 * department and cooking methods and can copy the base parts from another view.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品视图：菜品、所属类别、规格及规格价格
    /// </summary>
    [Serializable]
    public class BaseDishView
    {
        /// <summary>
        /// 菜品
        /// </summary>
        public DishInfo Dish { get; set; }

        /// <summary>
        /// 菜品类别
        /// </summary>
        public DishTypeInfo DishCategory { get; set; }

        /// <summary>
        /// 上级菜品类别
        /// </summary>
        public DishTypeInfo ParentDishCategory { get; set; }

        /// <summary>
        /// 菜品图片
        /// </summary>
        public BiImageInfo Image { get; set; }

        /// <summary>
        /// 菜品的规格
        /// </summary>
        public List<DishPortionsInfo> PortionsList { get; set; }

        /// <summary>
        /// 菜品与规格的对应（规格价格）
        /// </summary>
        public List<DishPortionsMappingInfo> DishExtendedList { get; set; }

        /// <summary>
        /// 默认规格的对应（IsDefault为1）
        /// </summary>
        public DishPortionsMappingInfo DefaultDishExtended
        {
            get
            {
                // Only the first mapping with IsDefault equal to 1 is used. When there is none, or
                // the list is null, the result is null, and DefaultPortion is then null too.
                return DishExtendedList == null ? null : DishExtendedList.Find(e => e.IsDefault == 1);
            }
        }

        /// <summary>
        /// 默认规格
        /// </summary>
        public DishPortionsInfo DefaultPortion
        {
            get
            {
                var extended = DefaultDishExtended;
                if (extended == null || PortionsList == null)
                {
                    return null;
                }
                // A default mapping whose DishPortionsId has no match in PortionsList also gives
                // null.
                return PortionsList.Find(p => p.DishPortionsId == extended.DishPortionsId);
            }
        }

        /// <summary>
        /// 当前规格，菜品视图取默认规格
        /// </summary>
        public virtual DishPortionsInfo CurrentDishPortion
        {
            get { return DefaultPortion; }
        }

        /// <summary>
        /// 当前规格的对应，菜品视图取默认规格的对应
        /// </summary>
        public virtual DishPortionsMappingInfo CurrentDishExtended
        {
            get { return DefaultDishExtended; }
        }
    }

    /// <summary>
    /// 带出品部门和做法的菜品视图
    /// </summary>
    [Serializable]
    public class DishView : BaseDishView
    {
        /// <summary>
        /// 出品部门
        /// </summary>
        public BiDepartmentArchivesInfo Department { get; set; }

        /// <summary>
        /// 菜品做法
        /// </summary>
        public List<DishCookieMappingInfo> DishCookieList { get; set; }

        /// <summary>
        /// 取另一菜品视图的菜品、类别、图片和规格
        /// </summary>
        public void ApplyThis(BaseDishView view)
        {
            // These lines assign references, not copies, so both views share the same objects and
            // lists afterwards; Department and DishCookieList are left as they were. A null view
            // throws NullReferenceException.
            Dish = view.Dish;
            DishCategory = view.DishCategory;
            ParentDishCategory = view.ParentDishCategory;
            Image = view.Image;
            PortionsList = view.PortionsList;
            DishExtendedList = view.DishExtendedList;
        }
    }
}
