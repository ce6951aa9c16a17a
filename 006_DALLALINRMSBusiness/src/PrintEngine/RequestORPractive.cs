namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 要求是否为加料（RequestInfo.IsRequestNum）
    /// </summary>
    public enum RequestORPractive
    {
        /// <summary>
        /// 加料：带数量，打印为 名称*数量
        /// </summary>
        Reqeust = 1
    }
}
