/*
 * Builds an expiry label for a material by copying its fields from another ExpiryLabelPrintModel
 * supplied as PrintData. Each displayed property carries a LabelTicketItemParam attribute with its
 * row type, group and sample. OperatorName and MerchantAddress forward to base-class storage,
 * while PrintTime is a separate auto-property that hides the base one. SetPrintModelData copies
 * only the material, shelf life, barcode, rule, time and address fields. The other properties keep
 * whatever this instance already holds.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class ExpiryLabelPrintModel : BasePrintModel
    {
        /// <summary>
        /// 效期标签
        /// </summary>
        [LabelTicketItemParam(100, "票据名称", "基础信息", Models.LabelTicketRowType.Title, "效期标签", "", 1)]
        public string TicketName { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        [LabelTicketItemParam(200, "门店名称", "基础信息", Models.LabelTicketRowType.TitleValue, "门店名称:", "门店名称", 1)]
        public string OrgName { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        [LabelTicketItemParam(300, "打印时间", "基础信息", Models.LabelTicketRowType.TitleValue, "打印时间：", "2025-08-20 18:50", 0)]
        public string PrintTime { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelTicketItemParam(1000, "物料名", "菜品信息", Models.LabelTicketRowType.TitleValue, "物料:", "柠檬汁", 0)]
        public string MaterialName { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        [LabelTicketItemParam(1100, "保质期", "菜品信息", Models.LabelTicketRowType.TitleValue, "保质期:", "6个月", 0)]
        public string ShelfLife { get; set; }
        /// <summary>
        /// 条形码
        /// </summary>
        [LabelTicketItemParam(1200, "物料一维码", "菜品信息", Models.LabelTicketRowType.BarCode, "", "123456", 1)]
        public string MaterialBarcode { get; set; }
        /// <summary>
        /// 规则名称
        /// </summary>
        [LabelTicketItemParam(1300, "效期规则", "菜品信息", Models.LabelTicketRowType.TitleValue, "规则:", "常温保存", 1)]
        public string RuleName { get; set; }
        /// <summary>
        /// 到期时间
        /// </summary>
        [LabelTicketItemParam(1400, "到期时间", "菜品信息", Models.LabelTicketRowType.TitleValue, "到期时间:", "2025-10-22 11:25", 0)]
        public string ExpirationTime { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        [LabelTicketItemParam(1500, "操作员", "菜品信息", Models.LabelTicketRowType.TitleValue, "操作员:", "小李", 0)]
        public new string OperatorName
        {
            // Both accessors use base.OperatorName, so the label shows whatever the base holds.
            // SetPrintModelData does not assign it.
            get
            {
                return base.OperatorName;
            }
            set
            {
                base.OperatorName = value;
            }
        }
        /// <summary>
        /// 到期提醒时间
        /// </summary>
        [LabelTicketItemParam(1600, "到期提醒时间", "菜品信息", Models.LabelTicketRowType.TitleValue, "提醒时间:", "2025-10-20 18:25", 0)]
        public string ReminderTime { get; set; }
        /// <summary>
        /// 商户地址
        /// </summary>
        [LabelTicketItemParam(1700, "商户地址", "菜品信息", Models.LabelTicketRowType.TitleValue, "", "深圳市南山区粤海街道", 1)]
        public new string MerchantAddress
        {
            // Because this forwards to the base property, the MerchantAddress assignment in
            // SetPrintModelData stores into base.MerchantAddress.
            get
            {
                return base.MerchantAddress;
            }
            set
            {
                base.MerchantAddress = value;
            }
        }

        /// <summary>
        /// 自定义文案
        /// </summary>
        [LabelTicketItemParam(3000, "自定义文案", "自定义信息", Models.LabelTicketRowType.Title, "", "自定义文案", 1)]
        public string CustomText { get; set; }
        /// <summary>
        /// 自定义图片url
        /// </summary>
        [LabelTicketItemParam(3100, "自定义图片", "自定义信息", Models.LabelTicketRowType.Image, "", "", 1)]
        public string CustomImageUrl { get; set; }

        public override void SetPrintModelData()
        {
            // PrintData must be an ExpiryLabelPrintModel. Any other type makes the as-cast null,
            // and the next line throws NullReferenceException.
            var printData = this.PrintData as ExpiryLabelPrintModel;
            this.MaterialName = printData.MaterialName;
            this.ShelfLife = printData.ShelfLife;
            this.MaterialBarcode = printData.MaterialBarcode;
            this.RuleName = printData.RuleName;
            this.ExpirationTime = printData.ExpirationTime;
            this.ReminderTime = printData.ReminderTime;
            // This goes through the forwarding setter, so base.MerchantAddress receives the copied
            // address.
            this.MerchantAddress = printData.MerchantAddress;
            // This sets the hiding PrintTime on this type only and leaves base.PrintTime
            // unchanged.
            this.PrintTime = printData.PrintTime;
        }
    }
}
