using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero is the text type, so an unset value is read as text.
    /// </summary>
    public enum DataFormatType
    {
        /// <summary>
        /// 字符串类型 
        /// </summary>
        [EnumDescription("文本")]
        StringType = 0,

        /// <summary>
        /// 数值类型 
        /// </summary>
        [EnumDescription("数字")]
        DecimalType = 1,

        /// <summary>
        /// 日期类型
        /// </summary>
        [EnumDescription("日期")]
        DateType = 2,

        /// <summary>
        /// 分隔线类型
        /// </summary>
        [EnumDescription("分隔线")]
        SplitLineType = 3,

        /// <summary>
        /// 图片类型
        /// </summary>
        [EnumDescription("图片")]
        PicType = 4,

        /// <summary>
        /// 条码
        /// </summary>
        [EnumDescription("条码")]
        BarcodeType = 5,

        /// <summary>
        /// 二维码
        /// </summary>
        [EnumDescription("二维码")]
        QRCode = 6,

        /// <summary>
        /// 打印机指令
        /// </summary>
        [EnumDescription("打印机指令")]
        PrintEsc = 7,
        /// <summary>
        /// 整数类型
        /// </summary>
        [EnumDescription("整数")]
        Integeter = 8,

    }
}
