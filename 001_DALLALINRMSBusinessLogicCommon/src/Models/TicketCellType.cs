namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 票据行元素类型
    /// </summary>
    public enum TicketCellType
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
        /// 【字段】【值】居中
        /// </summary>
        FiedCenterLineValue = 5,

        /// <summary>
        /// 【标题行】【值】居中
        /// </summary>
        CenterLineValue = 6,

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
        /// 自定义
        /// </summary>
        Custom = 999,

        /// <summary>
        /// 测试
        /// </summary>
        Test = 1000
    }
}
