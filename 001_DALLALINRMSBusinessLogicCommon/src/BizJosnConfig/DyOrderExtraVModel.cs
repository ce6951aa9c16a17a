namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 抖音虚拟订单信息
/// </summary>
public class DyOrderExtraVModel
{
    /// <summary>
    /// 省
    /// </summary>
    public string Province { get; set; }

    /// <summary>
    /// 市
    /// </summary>
    public string City { get; set; }

    /// <summary>
    /// 区
    /// </summary>
    public string District { get; set; }

    /// <summary>
    /// 街道
    /// </summary>
    public string Town { get; set; }

    /// <summary>
    /// 详细地址
    /// </summary>
    public string LocationAddress { get; set; }

    /// <summary>
    /// 留言
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 收货人姓名
    /// </summary>
    public string ReceiverName { get; set; }
    /// <summary>
    /// 收货人手机号
    /// </summary>
    public string ReceiverPhone { get; set; }

    /// <summary>
    /// 预约份数
    /// </summary>
    public int ShopNumber { get; set; }

    /// <summary>
    /// 是否预约
    /// </summary>
    public int IsBook { get; set; }

    /// <summary>
    /// 期望送达时间
    /// </summary>
    public string SysExpectTime { get; set; }
}
