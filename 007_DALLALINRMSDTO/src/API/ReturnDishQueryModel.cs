/*
 * Three request shapes about returning dishes and setting or clearing free dishes, each built on
 * LoginNameModel. ReturnDishQueryModel and SetOrCanelFreeDishQueryModel name the dish line by a
 * long OrderDishId. CheckSetOrCanelFreeDishRightQueryModel instead carries the dish as a string
 * plus a bool IsPresent.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ReturnDishQueryModel : LoginNameModel
    {
        public long DiningOrderId { get; set; }

        public long OrderDishId { get; set; }

        /// <summary>
        /// Decimal, so part of a line can be returned.
        /// </summary>
        public decimal DishNum { get; set; }

        public string DishReturnReason { get; set; }

        public int DishReturnReasonId { get; set; }

        /// <summary>
        /// IsLostMaterial and IsPrintKit are int flags, not bools.
        /// </summary>
        public int IsLostMaterial { get; set; }

        public int IsPrintKit { get; set; }
        /// <summary>
        /// 餐台账单ID
        /// </summary>
        public int TableBillId { get; set; }
    }

    public class CheckSetOrCanelFreeDishRightQueryModel : LoginNameModel
    {
        public long DiningOrderId { get; set; }

        public string Dish { get; set; }

        /// <summary>
        /// A real bool, unlike the int flags in the other two classes.
        /// </summary>
        public bool IsPresent { get; set; }

        public decimal DishNum { get; set; }

        public int DishFreeReasonId { get; set; }

        public string DishFreeReason { get; set; }
    }

    public class SetOrCanelFreeDishQueryModel : LoginNameModel
    {
        public long OrderDishId { get; set; }

        public long DiningOrderId { get; set; }

        public decimal DishNum { get; set; }

        public int DishFreeReasonId { get; set; }
    }
}
