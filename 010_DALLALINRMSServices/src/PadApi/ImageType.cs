namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// 头像大小
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Numeric values may be sent to clients, so keep them unchanged.
        /// </summary>
        Big=1,//大图
        Mid=2,//中图
        Small=3//小图
    }
}
