/*
 * Describes a dish code label as a set of string properties. Each property is tagged with a
 * LabelTicketItemParam that gives an id, a display name, a group, a row type, a title prefix and a
 * sample value. Ids run from 100 to 1300 for basic info, 2000 to 2200 for dish info and 3500 to
 * 3600 for custom info. Barcode and QR code contents are plain strings, and CustomImageUrl holds
 * its image reference as text. SetPrintModelData adds no data of its own.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// MerchantAddress and Phone are redeclared with new and forward to the base class's
    /// properties. The label attributes therefore sit on them while the value stays in the base
    /// property, so code that reads through a BasePrintModel reference sees the same text. The last
    /// attribute argument is 0 for ProductionDate, Producer, DishPrice and ShelfLife, and 1 for
    /// every other property.
    /// </summary>
    public class DishCodeLabelPrintModel : BasePrintModel
    {
        #region 基础信息

        /// <summary>
        /// 菜品名称
        /// </summary>
        [LabelTicketItemParam(100, "菜品名称", "基础信息", LabelTicketRowType.Value, "", "小炒肉", 1)]
        public string DishName { get; set; }

        /// <summary>
        /// 菜品描述
        /// </summary>
        [LabelTicketItemParam(200, "菜品描述", "基础信息", LabelTicketRowType.Value, "", "菜品描述", 1)]
        public string DishDescription { get; set; }

        /// <summary>
        /// 打印日期
        /// </summary>
        [LabelTicketItemParam(300, "打印日期", "基础信息", LabelTicketRowType.TitleValue, "打印日期:", "11-10 18:30", 1)]
        public string PrintTime { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        [LabelTicketItemParam(400, "生产日期", "基础信息", LabelTicketRowType.TitleValue, "生产日期:", "11-10 18:30", 0)]
        public string ProductionDate { get; set; }

        /// <summary>
        /// 制作人
        /// </summary>
        [LabelTicketItemParam(500, "制作人", "基础信息", LabelTicketRowType.TitleValue, "制作人:", "小红", 0)]
        public string Producer { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [LabelTicketItemParam(600, "门店名称", "基础信息", LabelTicketRowType.Value, "", "门店名称", 1)]
        public string OrgName { get; set; }

        /// <summary>
        /// 商户地址
        /// </summary>
        [LabelTicketItemParam(700, "商户地址", "基础信息", LabelTicketRowType.TitleValue, "", "深圳市南山区粤海街道", 1)]
        public new string MerchantAddress { get => base.MerchantAddress; set => base.MerchantAddress = value; }

        /// <summary>
        /// 联系电话
        /// </summary>
        [LabelTicketItemParam(800, "联系电话", "基础信息", LabelTicketRowType.TitleValue, "联系电话:", "13000000000", 1)]
        public new string Phone { get => base.Phone; set => base.Phone = value; }

        /// <summary>
        /// 菜品条形码
        /// </summary>
        [LabelTicketItemParam(900, "菜品条形码", "基础信息", LabelTicketRowType.BarCode, "", "123456", 1)]
        public string DishBarcode { get; set; }

        /// <summary>
        /// 菜品二维码
        /// </summary>
        [LabelTicketItemParam(1000, "菜品二维码", "基础信息", LabelTicketRowType.QRCode, "", "123456", 1)]
        public string DishQRcode { get; set; }
        /// <summary>
        /// 条形码编号
        /// </summary>
        [LabelTicketItemParam(1100, "条形码编号", "基础信息", LabelTicketRowType.Value, "", "123456", 1)]
        public string DishBarcodeNumber { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        [LabelTicketItemParam(1200, "售价", "基础信息", LabelTicketRowType.TitleValue, "售价:", "125", 0)]
        public string DishPrice { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        [LabelTicketItemParam(1300, "保质期", "基础信息", LabelTicketRowType.TitleValue, "保质期:", "7天", 0)]
        public string ShelfLife { get; set; }
        #endregion

        #region 菜品信息

        /// <summary>
        /// 原料产地
        /// </summary>
        [LabelTicketItemParam(2000, "原料产地", "菜品信息", LabelTicketRowType.TitleValue, "原料产地:", "云南", 1)]
        public string ProducingArea { get; set; }

        /// <summary>
        /// 成分说明
        /// </summary>
        [LabelTicketItemParam(2100, "成分说明", "菜品信息", LabelTicketRowType.TitleValue, "成分说明:", "水,白砂糖", 1)]
        public string IngredientDescription { get; set; }
        /// <summary>
        /// 产品宣传语
        /// </summary>
        [LabelTicketItemParam(2200, "产品宣传语", "菜品信息", LabelTicketRowType.TitleValue, "产品宣传语:", "无任何添加剂", 1)]
        public string ProductPromotion { get; set; }

        #endregion

        #region 自定义信息

        /// <summary>
        /// 自定义文案
        /// </summary>
        [LabelTicketItemParam(3500, "自定义文案", "自定义信息", LabelTicketRowType.Title, "", "自定义文案", 1)]
        public string CustomText { get; set; }
        /// <summary>
        /// 自定义图片
        /// </summary>
        [LabelTicketItemParam(3600, "自定义图片", "自定义信息", LabelTicketRowType.Image, "", "", 1)]
        public string CustomImageUrl { get; set; }
        #endregion

        /// <summary>
        /// Leaves every property as it is. Unlike DailySettlementPrintModel, nothing here copies
        /// values from PrintData onto this instance.
        /// </summary>
        public override void SetPrintModelData()
        {

        }
    }
}
