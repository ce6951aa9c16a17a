namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 加料数量是否随菜品数量（RequestInfo.IsRequestNumWithDish）
    /// </summary>
    public enum RequestNumEnum
    {
        /// <summary>
        /// 加料数量随菜品数量成倍
        /// </summary>
        YES = 1
    }
}
