namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 价格项的Extra存储类
    /// </summary>
    public class PriceItemExtraVModel
    {
        /// <summary>
        /// 原始菜价（描述特殊价格来源）
        /// </summary>
        public decimal OriginPrice { get; set; }

        /// <summary>
        /// 点菜单位
        /// </summary>
        public long PackingBoxId { get; set; }

        /// <summary>
        /// 点菜数
        /// </summary>
        public decimal PackingBoxNum { get; set; }

        /// <summary>
        /// 起点菜数量
        /// </summary>
        public decimal StartNum { get; set; }

        /// <summary>
        /// 需补的点菜数量
        /// </summary>
        public decimal StepNum { get; set; }

        /// <summary>
        /// 菜单Id
        /// </summary>
        public long MenuId { get; set; }

        /// <summary>
        /// 菜单快照数据（套餐固化等情况下,用于判断原始数据菜单重新定位）
        /// </summary>
        public string MenuName { get; set; }
    }
}
