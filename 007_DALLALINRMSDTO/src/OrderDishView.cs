/*
 * Shapes online-order dishes for display and carries customer identity data. OrderDishView pairs
 * one main dish record with its sub-dishes and its dish requests. CustomerAndTypeModel holds the
 * customer's type, id, name, phone, gender and a list of bound addresses.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class OrderDishView
    {
        /// <summary>
        /// Both lists are created here so callers can add to them at once without a null check.
        /// Dish is not set, so it stays null until assigned.
        /// </summary>
        public OrderDishView()
        {
            SubDishs = new List<OlOnlineOrderDishInfo>();
            DishRequests = new List<OlOnlineOrderDishRequestMappingInfo>();
        }
        /// <summary>
        /// 菜品
        /// </summary>
        public OlOnlineOrderDishInfo Dish { get; set; }
        /// <summary>
        /// 子菜
        /// </summary>
        public List<OlOnlineOrderDishInfo> SubDishs { get; set; }
        /// <summary>
        /// 菜品需求
        /// </summary>
        public List<OlOnlineOrderDishRequestMappingInfo> DishRequests { get; set; }
    }
    /// <summary>
    /// CustomerAddress is not initialized, so it is null until a caller assigns a list.
    /// </summary>
    public class CustomerAndTypeModel
    {
        public OrderUserType UserType { get; set; }
        public int UserId { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public int Gender { get; set; }
        /// <summary>
        /// 绑定地址
        /// </summary>
        public List<CustomerAddressViewModel> CustomerAddress { get; set; }
    }
}
