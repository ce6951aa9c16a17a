using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 餐台茶位ViewModle
    /// </summary>
    [Serializable]
    public class TeaFeeViewModel
    {
        /// <summary>
        /// 餐台茶位关系组ID
        /// </summary>
        public int GroupId
        {
            get;
            set;
        }

        /// <summary>
        /// 营业时间段ID
        /// </summary>
        public int BusinessTimeId
        {
            get;
            set;
        }

        /// <summary>
        /// 营业时间段
        /// </summary>
        public string BusinessTime
        {
            get;
            set;
        }
        /// <summary>
        /// 餐位类型ID
        /// </summary>
        public int TableTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// 餐位类型名称
        /// </summary>
        public string TableType
        {
            get;
            set;
        }
        /// <summary>
        /// 关联的菜品列表
        /// </summary>
        public List<TeaFeeDish> LstDish
        {
            get
            {
                // The list is created up front, so a new instance never returns null unless null
                // is assigned.
                return _lstDish;
            }
            set
            {
                _lstDish = value;
            }
        }
        /// <summary>
        /// Backing field initialised here, so serialization or construction starts with an empty
        /// list.
        /// </summary>
        List<TeaFeeDish> _lstDish = new List<TeaFeeDish>();
    }

    /// <summary>
    /// 关联的菜品
    /// </summary>
    [Serializable]
    public class TeaFeeDish
    {
        /// <summary>
        /// 营业时段名称
        /// </summary>
        public string BusinessTime
        {
            get;
            set;
        }

        /// <summary>
        /// 餐位类型名称
        /// </summary>
        public string TableType
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品-规格-餐位类型ID
        /// </summary>
        public string ID
        {
            // Composite key string for dish, portion and table type, not a numeric id.
            get;
            set;
        }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public string DishCode
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品类别名称
        /// </summary>
        public string DishType
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品规格名称
        /// </summary>
        public string DishPortion
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品单位
        /// </summary>
        public string DishUnit
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public string Price
        {
            // Price, Type and IsDefault are strings for display, so convert them before any
            // arithmetic.
            get;
            set;
        }

        /// <summary>
        /// 菜品类型：1、单次 2、按人 3、按人头数 
        /// </summary>
        public string Type
        {
            get;
            set;
        }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 菜品规格ID
        /// </summary>
        public int DishPortionId { get; set; }
        /// <summary>
        /// 菜品类别ID
        /// </summary>
        public int DishTypeId { get; set; }
        /// <summary>
        /// 是否是系统默认
        /// </summary>
        public string IsDefault { get; set; }
    }
}
