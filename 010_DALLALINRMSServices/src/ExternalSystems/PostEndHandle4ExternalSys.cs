namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 香港广场的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4HKPlaza : DefaultPostStatusHandle
    {
    }

    /// <summary>
    /// COCOCity的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4COCOCity : DefaultPostStatusHandle
    {
    }

    /// <summary>
    /// 威骏广场的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4ViCity : DefaultPostStatusHandle
    {
    }

    /// <summary>
    /// 东海广场的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4TaldeNix : DefaultPostStatusHandle
    {
    }

    /// <summary>
    /// ShanYi的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4ShanYi : DefaultPostStatusHandle
    {
    }

    /// <summary>
    /// KKv332的账单推送处理接口
    /// </summary>
    class PostEndHandle4ExternalSys4KKv332 : DefaultPostStatusHandle
    {
    }
}
