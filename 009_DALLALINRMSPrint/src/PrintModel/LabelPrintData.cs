/*
 * Plain data for label printing. LabelPrintData extends BasePrintData with an ordered list of
 * rows, and each LabelPrintRowData fixes one row's box, alignment, colour, font and reverse flags,
 * and its content as text or as an image, barcode or QR code. PrintRows stays null until assigned.
 */
namespace DALLALIN.RMS.Print.PrintModel
{
    /// <summary>
    /// 标签打印数据
    /// </summary>
    public class LabelPrintData : BasePrintData
    {
        /// <summary>
        /// 标签上要画的各行
        /// </summary>
        public List<LabelPrintRowData> PrintRows { get; set; }
    }

    /// <summary>
    /// 标签的一行：位置、大小、样式和内容，坐标与宽高单位为点
    /// </summary>
    public class LabelPrintRowData
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// 0 居左，1 居中，2 居右
        /// </summary>
        public int Align { get; set; }

        /// <summary>
        /// 2 红色，其余黑色
        /// </summary>
        public int FontColor { get; set; }

        public int FontSize { get; set; }

        public int IsBold { get; set; }

        /// <summary>
        /// 1 反色（色底白字）
        /// </summary>
        public int IsReverseColor { get; set; }

        public string Title { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// 要画的文字
        /// </summary>
        public string PrintText { get; set; }

        public string ImgUrl { get; set; }

        /// <summary>
        /// The content kinds are bool flags, while the style switches above are int codes.
        /// </summary>
        public bool IsImage { get; set; }

        public bool IsBarcode { get; set; }

        public bool IsQrcode { get; set; }

        public bool IsBase64Image { get; set; }

        public int PrintLocation { get; set; }

        /// <summary>
        /// 1 超出行宽时先改用小号字体
        /// </summary>
        public int ExceedWidth { get; set; }
    }
}
