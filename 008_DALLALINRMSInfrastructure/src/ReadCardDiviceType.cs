namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 设备主要分为三种IC卡，Touch IC卡，二维码卡
    /// 设备区分
    /// </summary>
    public enum ReadCardDiviceType
    {
        /// <summary>
        /// IC卡
        /// </summary>
        IC = 1,

        /// <summary>
        /// TouchIC卡
        /// </summary>
        TouchIC = 2,

        /// <summary>
        /// 二维码卡
        /// </summary>
        VisualCard = 3
    }
}
