using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 菜单列表对象
	/// </summary>
	public class ApiDishMenusViewModel
    {
        /// <summary>
        /// 菜单Id
        /// </summary>
        [DataMember]
        public int MenuId { get; set; }
        /// <summary>
        /// 菜单编号
        /// </summary>
        [DataMember]
        public string MenuNum { get; set; }
        /// <summary>
        /// 持有人名称
        /// </summary>
        [DataMember]
        public string MenuOwner { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        [DataMember]
        public string Phone { get; set; }

        /// <summary>
        /// 客户类型  0宾客 1 员工 2 包房客户
        /// </summary>
        [DataMember]
        public string CustomerType { get; set; }

        /// <summary>
        /// 消费总金额/消费总份量
        /// </summary>
        [DataMember]
        public string DishAmountAndNum { get; set; }

        /// <summary>
        /// 消费时间
        /// </summary>
        [DataMember]
        public string OrderTime { get; set; }

        /// <summary>
        /// 菜单菜式信息
        /// </summary>
        [DataMember]
        public IList<MenuDishInfo> DishInfos { get; set; }

        /// <summary>
        /// 菜单菜式信息
        /// </summary>
        [DataMember]
        public IList<ValidateDishInfo> ValidateDishs { get; set; }

        /// <summary>
        /// A dish checked against the menu, with its portion and cooking options.
        /// </summary>
        public class ValidateDishInfo
        {
            /// <summary>
            /// 菜式ID
            /// </summary>
            [DataMember]
            public int DishId { get; set; }

            /// <summary>
            /// 菜式名称
            /// </summary>
            [DataMember]
            public string DishName { get; set; }
            /// <summary>
            /// 份量类型
            /// </summary>
            [DataMember]
            public int DishPortionsId { get; set; }

            [DataMember]
            public List<ApiDishCookingViewModel> DishCookies { get; set; }
        }

        /// <summary>
        /// One line as shown on the menu summary.
        /// </summary>
        public class MenuDishInfo
        {
            /// <summary>
            /// 菜式名称
            /// </summary>
            [DataMember]
            public string DishName { get; set; }
            /// <summary>
            /// 菜式数量
            /// </summary>
            [DataMember]
            public decimal DishNum { get; set; }
            /// <summary>
            /// 菜式金额
            /// </summary>
            [DataMember]
            public decimal Amount { get; set; }
        }

    }
}
