using DALLALIN.RMS.BusinessLogicCommon.Enums.Basic;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// Per-dish settings attached to an order line, covering pricing, printing and refund options.
    /// </summary>
    public class OrderDishExtraConfig
    {
        /// <summary>
        /// 是否时价
        /// </summary>
        public bool IsCurrentPrice { get; set; }

        /// <summary>
        /// 是否允许厨打
        /// </summary>
        public bool AllowKitPrint { get; set; }

        /// <summary>
        /// 是否允许打印标签，true-允许；false-不允许；
        /// </summary>
        public bool AllowPrintLabel { get; set; }

        /// <summary>
        /// 是否允许调整价格
        /// </summary>
        public bool IsAllowModifyPrice { get; set; }

        /// <summary>
        /// 套餐子项原价(产生压价后记录原价)
        /// </summary>
        public decimal PackageChildOriginPrice { get; set; }

        /// <summary>
        /// 套餐子项金额分摊类型(计算分摊后记录分摊金额)
        /// </summary>
        public int PackageAmountApportionmentType { get; set; }

        /// <summary>
        /// 套餐子项金额分摊占比(计算分摊后记录分摊金额)
        /// </summary>
        public decimal PackageSubShareRate { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// "菜品是否多规格；0-无；1-有；"
        /// </summary>
        public int IsMultiSpec { get; set; }

        /// <summary>
        /// 备餐份数
        /// </summary>
        public int RequestNumWithDish { get; set; }

        /// <summary>
        /// 是否打印购物清单
        /// </summary>
        public bool IsPrintTableBill { get; set; }

        /// <summary>
        /// 是否打印结账单
        /// </summary>
        public int IsPrintSettleBill { get; set; }

        /// <summary>
        /// 预结账
        /// </summary>
        public int IsPrintPreSettleBill { get; set; }

        /// <summary>
        /// 是否允许手动退菜
        /// </summary>
        public int IsModifyNum { get; set; }

        /// <summary>
        /// 是否允许手动优惠
        /// </summary>
        public bool IsManualDiscount { get; set; } = true;

        /// <summary>
        /// No description is given here; the meaning comes from EatMoreTypeEnum.
        /// </summary>
        public EatMoreTypeEnum EatMoreType { get; set; }
    }
}
