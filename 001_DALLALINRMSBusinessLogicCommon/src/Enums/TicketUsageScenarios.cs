namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 小票使用场景可用场景
    /// </summary>
    public enum TicketUsageScenarios
    {
        /// <summary>
        /// 0 allows every scenario and 3 blocks every scenario. 1 and 2 each block a single
        /// channel.
        /// </summary>
        UseAll = 0,//全场景
        NotUsePOS = 1,//POS不可用
        NotUseWXR = 2,//微信菜谱不可用
        NotAllowed = 3//全场景禁用
    }
}
