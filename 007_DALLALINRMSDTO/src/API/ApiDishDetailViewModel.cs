namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// Dish details shown on one dish's page.
    /// </summary>
    public class ApiDishDetailViewModel
    {
        /// <summary>
        /// 菜式名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 菜式名称2
        /// </summary>
        public string DishName2 { get; set; }
        /// <summary>
        /// 菜式编码
        /// </summary>
        public string DishSerial { get; set; }
        /// <summary>
        /// 菜式图片
        /// </summary>
        public string BigImage { get; set; }
        /// <summary>
        /// Image sizes in the same form as BigImage.
        /// </summary>
        public string MidImage { get; set; }
        public string SmallImage { get; set; }
        /// <summary>
        /// 菜式价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 菜式介绍
        /// </summary>
        public string Introduction { get; set; }
        /// <summary>
        /// 是否确认重量
        /// </summary>
        public int IsConfirmWeight { get; set; }

    }
}
