namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// Shares numbers with TicketCellType for 0-4, 10, 20, 30 and 999, but differs at 5: Line here,
    /// FiedCenterLineValue there. Base64Image (31) exists only here. A numeric cast between the two
    /// enums turns Line into FiedCenterLineValue.
    /// </summary>
    public enum LabelTicketRowType
    {
        /// <summary>
        /// 标题头
        /// </summary>
        Title = 0,

        /// <summary>
        /// 字段标题
        /// </summary>
        FiedTitle = 1,

        /// <summary>
        /// 值
        /// </summary>
        Value = 2,

        /// <summary>
        /// 左标题右值
        /// </summary>
        TitleValue = 3,

        /// <summary>
        /// 左字段标题右值
        /// </summary>
        FiedTitleValue = 4,

        /// <summary>
        /// 分割线
        /// </summary>
        Line = 5,

        /// <summary>
        /// 二维码区域
        /// </summary>
        QRCode = 10,

        /// <summary>
        /// 条形码区域
        /// </summary>
        BarCode = 20,

        /// <summary>
        /// 图片
        /// </summary>
        Image = 30,

        /// <summary>
        /// Base64格式的图片
        /// </summary>
        Base64Image = 31,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 999,
    }
}
