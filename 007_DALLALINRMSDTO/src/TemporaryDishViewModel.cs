namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 临时菜品实体
    /// </summary>
    public class TemporaryDishViewModel
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public string DishId
        {
            // All ids here are strings, as they come from the temporary dish form. Parse them
            // before using them as keys.
            get;
            set;
        }

        /// <summary>
        /// 菜品编号
        /// </summary>
        public string DishSerial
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
        /// 菜品别名
        /// </summary>
        public string DishName2
        {
            get;
            set;
        }

        /// <summary>
        /// 类别ID
        /// </summary>
        public string DishTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string DishTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 出品部门ID
        /// </summary>
        public string DepartmentId
        {
            get;
            set;
        }

        /// <summary>
        /// 出品部门名称
        /// </summary>
        public string DepartmentName
        {
            get;
            set;
        }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal Price
        {
            // Price is the only numeric field in this model.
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
        /// 菜品拼音
        /// </summary>
        public string DishSpell
        {
            get;
            set;
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatedBy
        {
            get;
            set;
        }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifiedBy
        {
            get;
            set;
        }
    }
}
