using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品销售统计
    /// </summary>
    public class DishSalesSummaryLine
    {
        /// <summary>
        /// 收银员姓名
        /// </summary>
        public string CashierName { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 大类
        /// </summary>
        public string BigTypeName { get; set; }
        /// <summary>
        /// 小类
        /// </summary>
        public string SmallTypeName { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal Count { get; set; }

        /// <summary>
        /// 菜品原销售金额
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }

        /// <summary>
        /// 菜品优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 是否退菜
        /// </summary>
        public bool IsReturn { get; set; }

        /// <summary>
        /// 是否赠菜
        /// </summary>
        public bool IsGift { get; set; }
        /// <summary>
        /// 菜品实收金额
        /// </summary>
        public decimal DishSaleAmount { get; set; }
        /// <summary>
        /// 菜品成本金额
        /// </summary>
        public decimal ActualIncome { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 下单员
        /// </summary>
        public string CreatedBy { get; set; }
        /// <summary>
        /// 退菜原因
        /// </summary>
        public string DishReturnReason { get; set; }
        /// <summary>
        /// 赠送原因
        /// </summary>
        public string DishPresentReason { get; set; }
        /// <summary>
        /// 餐台
        /// </summary>
        public string DiningTableId { get; set; }
        /// <summary>
        /// 餐台名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 员工名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 是否在合单消费中生成的数据
        /// </summary>
        public bool IsMergedDish { get; set; }
    }
}
